/*
 * Holds the enums, the identity and link structs and the tag collection contracts shared across
 * components. Command values are separate bits so they can be combined. The tag collection
 * contracts look items up by position, name or Guid. ITagArray adds insertion, removal and
 * persistence to XML or an IDataSaver.
 */
using System;
using System.Collections.Generic;
using Ralvatix.WT.Tools;

namespace Ralvatix.TDS.Tools
{
    /// <summary>
    /// None is 0, and TypeChange through TimeForward are powers of two from 1 to 256, so several
    /// can be OR-ed together. User is bit 0x8000, and UserMask 0x7FFF0000 covers bits 16 to 30,
    /// which overlap no other value here.
    /// </summary>
    public enum ECommands
    {
        None = 0,
        TypeChange = 1,
        StartData = 2,
        StopData = 4,
        Start = 8,
        Stop = 16,
        WillBeEdit = 32,
        Removed = 64,
        TimeBack = 128,
        TimeForward = 256,
        User = 0x8000,
        UserMask = 0x7FFF0000
    }

    /// <summary>
    /// NoEdit is 0. XMLDict.XMLConvertEditState maps any unknown name to NoEdit, and the IDataSaver
    /// overload of XMLSaveEditState stores these values as integers (Create 1, Delete 2, Update 3,
    /// Rename 4).
    /// </summary>
    public enum EEditState
    {
        NoEdit,
        Create,
        Delete,
        Update,
        Rename
    }

    /// <summary>
    /// Формат источников данных
    /// </summary>
    public enum ComponentSourceType
    {
        DA = 0,
        HDA = 1,
        Unknown = 2
    }   

    public enum ComponentType
    {
        Source = 0,
        Filter = 1,
        Keeper = 2
    }

    /// <summary>
    /// Undefined is -1, and the values jump from 6 to 100, so they do not form a contiguous range.
    /// </summary>
    public enum EPropertySets
    {
        Undefined = -1,
        ItemCanonicalDataType = 1,
        ItemValue = 2,
        ItemQuality = 3,
        ItemTimestamp = 4,
        ItemAccessRights = 5,
        ServerScanRate = 6,
        EU_Units = 100,
        ItemDescription = 101,
        HighEU = 102,
        LowEU = 103,
        HighInstrumentRange = 104,
        LowInstrumentRange = 105,
        ContactCloseLabel = 106,
        ContactOpenLabel = 107,
        ItemTimezone = 108
    }

    public interface IName
    {
        System.Guid ID { get; set; }

        string Name { get; }
    }

    /// <summary>
    /// IPC and Any are hidden from property browsers by Browsable(false); Any is 0x100, outside the
    /// 0 to 2 range of the specific transports.
    /// </summary>
    public enum ERemotingPortType
    {
        [Resources.LDisplayName("TCPIP")]
        TCPIP = 0,
        [Resources.LDisplayName("HTTP")]
        HTTP = 1,
        [System.ComponentModel.Browsable(false)]
        IPC = 2,
        [System.ComponentModel.Browsable(false)]
        Any = 0x100,
    }

    public enum ESyncState
    {
        [Resources.LDisplayName("NOT_CONNECT")]
        NOT_CONNECT = 0,        // не соединено с важды
        [Resources.LDisplayName("CONNECT_SERVER")]
        CONNECT_SERVER = 0x1,   // соединен с службой, закрыт WT.Server
        [Resources.LDisplayName("FIRST_SYNCHR_FAIL")]
        FIRST_SYNCHR_FAIL = 0x2,// синхронизация не проводилась, В.Д файл не создан
        [Resources.LDisplayName("CREATE_PROJECT")]
        CREATE_PROJECT = 0x3,   // при попытке синхронизации файл не обнаружен
        [Resources.LDisplayName("SYNCHR_FAIL")]
        SYNCHR_FAIL = 0x4,      // при попытке синхронизации ошибка (версия проекта не совпадает)
        [Resources.LDisplayName("SYNCHR_SUCCESS")]
        SYNCHR_SUCCESS = 0x5,   // синхронизация прошла успешно, версия проектов одинаковая
        [Resources.LDisplayName("NEED_SYNCHR")]
        NEED_SYNCHR = 0x6,      // нужна синхронизация (WT.Server был открыт, произошли какие-то изменения)
        [Resources.LDisplayName("SYNCHR_IS_RUN")]
        SYNCHR_IS_RUN = 0x7,    // синхронизация сейчас запущена
    }

    /// <summary>
    /// ParametrTag is fixed at 456, apart from the sequential values 0 to 3.
    /// </summary>
    public enum ETagPolicy
    {
        NoTag,
        Named,
        Unlimited,
        One,
        ParametrTag = 456
    }

    public enum ETagType
    { 
        Output,
        Input,
        Register
    }

    [Serializable]
    public struct SComponentInfo
    { 
        /// <summary>
        /// Имя компонента
        /// </summary>
        public string sName;

        /// <summary>
        /// Тип компонента
        /// </summary>
        public Guid vComponentType;
        
        /// <summary>
        /// ID сессии редактирования
        /// </summary>
        public Guid vEditSession;

        /// <summary>
        /// ID компонента
        /// </summary>
        public Guid vID;

        /// <summary>
        /// ID Родительского компонента, если вверх родителей нет, то Guid.Empty
        /// </summary>
        public Guid vParent;

        public Guid vLastEditUserSessionId;
    }

    [Serializable]
    public struct SLinkInfo
    {
        public Guid vInputID;
        public Guid vOutputID;

        public Guid vInputComponentID;
        public Guid vOutComponentID;
    }

    /// <summary>
    /// Items can be reached by int position, by name or by Guid; ContansItem has matching name and
    /// Guid overloads.
    /// </summary>
    public interface ITagArrayAccess<T>
    {
        IEnumerable<T> GetList();
        T GetTagByName(string sName);
        bool ContansItem(string sName);

        T this[int index] { get; }
        int Count { get; }

        T this[Guid index] { get; }
        bool ContansItem(Guid vName);
    }

    /// <summary>
    /// T must implement IName, so every item carries a Guid ID and a Name. Load receives a
    /// Func&lt;Guid, T&gt; that produces an item for each stored Guid.
    /// </summary>
    public interface ITagArray<T> : ITagArrayAccess<T> where T : IName
    {
        void AddItem(string sAlgName, T pItem);
        void AddItem(string sAlgoName, T pAlgoTag, IDataLoadTag iLoader);
        void AddItems(IDictionary<string, T> pDic);

        void Save(System.Xml.XmlWriter xwriter, string sTag);
        void Save(IDataSaver iSaver, int nTag);
        void Load(IDataLoadTag iLoader, int nTag, Func<Guid, T> getT);

        void Remove(string sName);
        void Remove(Guid vName);
        void Clear();
    }
}
