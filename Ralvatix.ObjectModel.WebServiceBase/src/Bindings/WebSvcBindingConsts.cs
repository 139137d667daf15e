using System;
using System.ServiceModel;

namespace Ralvatix.ObjectModel.WebServiceBase.Bindings
{
    /// <summary>
    /// Defines constant values used in the generation of code involving <see cref="System.ServiceModel.Channels.Binding"/> classes.
    /// </summary>
    public static class WebSvcBindingConsts
    {
        /// <summary>
        /// Represents the maximum size of the buffer pool.
        /// </summary>
        public const Int64 MaxBufferPoolSize = MaxReceivedMessageSize * 8; // 512 KB

        /// <summary>
        /// Represents the maximum size of a buffer.
        /// </summary>
        public const Int32 MaxBufferSize = 65536;

        /// <summary>
        /// Represents the maximum message size allowed via the service.
        /// </summary>
        public const Int64 MaxReceivedMessageSize = 65536L; // 64 KB

        /// <summary>
        /// Represents a default member of addressing namespace.
        /// </summary>
        public const String NamespaceString = WebSvcConsts.EmptyString + @"http://tempuri.org/";

        /// <summary>
        /// Indicates the text encoding to use by default for sending messages.
        /// </summary>
        public const Int32 TextCodePage = 65001;



        /// <summary>
        /// Represents default for <see cref="System.Xml.XmlDictionaryReaderQuotas.MaxArrayLength"/> quota setting.
        /// </summary>
        public const Int32 RqMaxArrayLength = 16384;

        /// <summary>
        /// Represents default for <see cref="System.Xml.XmlDictionaryReaderQuotas.MaxBytesPerRead"/> quota setting.
        /// </summary>
        public const Int32 RqMaxBytesPerRead = 4096;

        /// <summary>
        /// Represents default for <see cref="System.Xml.XmlDictionaryReaderQuotas.MaxDepth"/> quota setting.
        /// </summary>
        public const Int32 RqMaxDepth = 32;

        /// <summary>
        /// Represents default for <see cref="System.Xml.XmlDictionaryReaderQuotas.MaxNameTableCharCount"/> quota setting.
        /// </summary>
        public const Int32 RqMaxNameTableCharCount = 16384;

        /// <summary>
        /// Represents default for <see cref="System.Xml.XmlDictionaryReaderQuotas.MaxStringContentLength"/> quota setting.
        /// </summary>
        public const Int32 RqMaxStringContentLength = 8192;



        /// <summary>
        /// Represents possible amount of messages that could be queued together.
        /// </summary>
        public const Int32 ListenBacklog = 10;

        /// <summary>
        /// Represents possible amount of connections that could be queued together.
        /// </summary>
        public const Int32 MaxConnections = 10;



        /// <summary>
        /// Represents default time span timed out value for <see cref="OptionalReliableSession.InactivityTimeout"/>.
        /// </summary>
        public const String InactivityTimeout = @"00.00:10:00.000";

        /// <summary>
        /// Represents default time span timed out value for <see cref="NetTcpBinding.OpenTimeout"/>.
        /// </summary>
        public const String OpenTimeout = @"00.00:01:00.000";

        /// <summary>
        /// Represents default time span timed out value for <see cref="NetTcpBinding.CloseTimeout"/>.
        /// </summary>
        public const String CloseTimeout = @"00.00:01:00.000";

        /// <summary>
        /// Represents default time span timed out value for <see cref="NetTcpBinding.SendTimeout"/>.
        /// </summary>
        public const String SendTimeout = @"00.00:01:00.000";

        /// <summary>
        /// Represents default time span timed out value for <see cref="NetTcpBinding.ReceiveTimeout"/>.
        /// </summary>
        public const String ReceiveTimeout = @"00.00:10:00.000";
    }
}
