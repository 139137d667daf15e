/*
 * Defines the server request contract, the load/save pair for persisted objects, the registration
 * and licensing status as read-only properties, and a struct that names a module's server and
 * client assembly and class. IServer has stream and string overloads both for requests, which
 * return a reply, and for pokes, which return none. Each of these calls carries a session Guid.
 */
using System;
using System.IO;
using Ralvatix.WT.Tools;

namespace Ralvatix.TDS.Tools
{
    /// <summary>
    /// Интерфейс для взаимоействия с сервером WideTrack
    /// </summary>
    public interface IServer
    {
        Stream RequestData(Stream inData, Guid vSessionID);
        string RequestData(string inData, Guid vSessionID);

        void PokeData(Stream inData, Guid vSessionID);
        void PokeData(string inData, Guid vSessionID);

        bool Ping();
    }

    public interface ISaveLoad
    {
        void Load(IDataLoadTag iLoader);
        void Save(IDataSaver iSaver);
    }

    public interface IRegInfo
    {
        string RegistrationKey { get; }
        string RegistrationInfo { get; }
        string Name { get; }
        int Points { get; }
        string HardwareID { get; }
        DateTime KeyExpirationDate { get; }
        bool IsTrial { get; }
        int TrialTotal { get; }
        int TrialLeft { get; }
        bool IsHardwareKey { get; }
        bool IsProtect { get; }
        bool IsHardwareKeyFail { get; }
        int HardwareKeyFailTotal { get; }
        int HardwareKeyFailLeft { get; }
        bool IsProjectsStopped { get; }
        bool IsUseSurveyModule { get; }
    }

    /// <summary>
    /// A mutable value type, so assigning it copies all five fields.
    /// </summary>
    public struct ServerModuleInfo
    {
        public Guid id;
        /// <summary>
        /// The A in serverАssemblyName and clientАssemblyName is a Cyrillic letter, so the field
        /// names typed with a Latin A will not resolve.
        /// </summary>
        public string serverАssemblyName;
        public string serverClassName;
        public string clientАssemblyName;
        public string clientClassName;
    };
}
