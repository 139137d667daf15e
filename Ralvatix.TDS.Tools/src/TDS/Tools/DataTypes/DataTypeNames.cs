using Ralvatix.WT.Tools;

namespace Ralvatix.TDS.Tools.DataTypes
{
    /// <summary>
    /// Tags of the data types, named as the XmlTextWriter overloads name them.
    /// </summary>
    internal enum ETags
    {
        DataType = EDefault.STypeInfo,
        DataType_AttributeInfo = EDefault.SAttributeInfo,
        Function = EDefault.Function
    }

    /// <summary>
    /// Attributes of the data types, named as the XmlTextWriter overloads name them.
    /// </summary>
    internal enum EProperties
    {
        ID = EDefault.nID,
        Name = EDefault.sName,
        Size = EDefault.nSize,
        Type = EDefault.nType,
        Offset = EDefault.nOffset,
        IsDefault = EDefault.bIsDefault,
        TypeID = EDefault.vID,
        LastAccess = EDefault.nLastAccess,
        ComponentID = EDefault.vComponentID,
        FunctionID = EDefault.nID,
        Authorize = EDefault.Authorize,
        Description = EDefault.sDescription
    }
}
