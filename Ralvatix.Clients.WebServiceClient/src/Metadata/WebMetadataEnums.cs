#region Using directives
using System;
using Ralvatix.Clients.WebServiceClient.Resources;
#endregion

namespace Ralvatix.Clients.WebServiceClient.Metadata
{
    /// <summary> 
    /// Определяет в какой версии фреймворка данная запись метаданных допускается к наследованию.
    /// </summary>
    public enum WebMetadataFrameworkVersion
    {
        // Линейка .NET 3.0.
        V30,
        // Линейка .NET 3.5. Доступны дополнительные возможности.
        V35
    }

    /// <summary>
    /// Определяет каким сериализатором будут сериализованы операционные контракты проекции.
    /// </summary>
    public enum WebMetadataSerializerMode : int
    {
        // Только DataContractSerializer. Уникальное имя операции генерируется автоматически.
        DataContractOnly,
        // Только XmlSerialize. В качестве уникального имени используется System.Xml.Serialization.XmlRootAttribute.
        XmlOnly,
        // Оба варианта одновременно.
        Both,
    }

    /// <summary>
    /// Енумератор, определяющий возможные варианты выбора источника метаданных для .NET-сервиса.
    /// </summary>
    public enum MetadataSourceType
    {
        // Сервисные метаданные, импортируемые по URI с помощью WCF.
        [LDisplayName("MetadataSourceUri")]
        [LDescription("MetadataSourceUri_Desc")]
        Uri = 0,
        // Сервисные метаданные, которые содержит файл прокси.
        [LDisplayName("MetadataSourceProxyFile")]
        [LDescription("MetadataSourceProxyFile_Desc")]
        ProxyFile = 1
    }

    /// <summary>
    /// Возможные схемы обмена метаданными, определённые WCF.
    /// </summary>
    public enum MetadataModeUri
    {
        /// <summary>
        /// WsMetadataExchange, посредством модели программирования с клиентом.
        /// Данный способ получения метаданных (и описания сервиса в целом)
        /// позволяет получить наибольшую сложность (единственный возможный 
        /// способ для дуплексных контрактов).
        /// </summary>
        [LDisplayName("ExchangeModeMetadata")]
        [LDescription("ExchangeModeMetadata_Desc")]
        WsExchange = 0,
        /// <summary>
        /// HTTP/GET. Самый простой способ, используемый только для базового
        /// HTTP транспорта.
        /// </summary>
        [LDisplayName("ExchangeModeHttpGet")]
        [LDescription("ExchangeModeHttpGet_Desc")]
        HttpGet = 1
    }
}
