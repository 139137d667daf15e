using Ralvatix.WT.Tools;

namespace Ralvatix.PPD.DataTypes
{
    /// <summary>
    /// Идентификатор тэга или атрибута запросов к менеджеру типов данных
    /// </summary>
    public struct WData
    {
        private readonly int _nID;

        private WData(int nID)
        {
            _nID = nID;
        }

        public static explicit operator WData(int nID) { return new WData(nID); }
        public static implicit operator int(WData vName) { return vName._nID; }

        public const int Query = EDefault.Query;
        // module and command attributes of a request element, as ClientQueryTools writes them
        public const int sProjectSection = EDefault.Module;
        public const int sSignal = EDefault.Command;
        public const int nQuery = EDefault.nQuery;
        public const int sName = EDefault.sName;
        public const int bIsDefault = EDefault.bIsDefault;
        public const int bSearchLike = EDefault.bSearchLike;
        public const int bExsist = EDefault.IsTypeExsist;
        public const int nErrors = EDefault.Error;
        public const int DataType = EDefault.DataType;
    }

    /// <summary>
    /// Идентификатор тэга или атрибута описания типа данных
    /// </summary>
    public struct NameTag
    {
        private readonly int _nID;

        private NameTag(int nID)
        {
            _nID = nID;
        }

        public static explicit operator NameTag(int nID) { return new NameTag(nID); }
        public static implicit operator int(NameTag vName) { return vName._nID; }

        public const int ID = EDefault.vID;
        public const int UniqueID = EDefault.vDataTypeID;
        public const int Identifier = EDefault.nID;
        public const int Name = EDefault.Name;
        public const int Type = EDefault.nType;
        public const int DataType = EDefault.DataType;
        public const int DataTypeAttribute = EDefault.Attribute;
    }

    /// <summary>
    /// Модуль сервера, которому адресованы запросы
    /// </summary>
    public enum RequestType : byte
    {
        ptDataTypes = 1,
    }

    /// <summary>
    /// Команды менеджера типов данных
    /// </summary>
    public enum RequestSignal : byte
    {
        AddDataType = 1,
        AddComplexType,
        RemoveDataType,
        GetDataType,
        IsTypeExsist,
        EnumRegisteredTypes,
        AddFunction,
        SetFunction,
        GetFunctions,
        GetFunctionByID,
    }
}
