using System;
using System.Collections.Generic;
using System.CodeDom.Compiler;
using System.ServiceModel.Description;
using System.Runtime.Serialization;
using Ralvatix.Clients.WebServiceClient.Metadata;
using Microsoft.CSharp;

namespace Ralvatix.ObjectModel.WebServiceBase.Metadata
{
    /// <summary>
    /// Опции и надстройки, настраиваемые пользователем
    /// для кастомизации импорта WSDL-описания.
    /// </summary>
    internal class WebServiceImportOptions : IImportOptions
    {
        /// <summary>
        /// These collections are created once and handed out by reference through the virtual
        /// getters, so whatever callers add is visible to the import.
        /// </summary>
        protected readonly IList<Type> m_ReferencedTypes = new List<Type>();
        protected readonly IList<Type> m_ReferencedCollectionTypes = new List<Type>();
        protected readonly IDictionary<string, string> m_NamespaceMappings = new Dictionary<string, string>();
        protected WsdlDocumentImportExtension m_WsdlExtension;
        protected IDataContractSurrogate m_DataSurrogate;

        internal WebServiceImportOptions()
            : this(false)
        {
        }

        /// <summary>
        /// The defaults are C# code generation, a "*" mapping to an empty namespace, and DataSet
        /// and DataTable as referenced types, so generated proxies reuse those types instead of
        /// declaring their own.
        /// </summary>
        internal WebServiceImportOptions(bool isAsync)
        {
            CodeProvider = new CSharpCodeProvider();
            IsAsyncMethods = isAsync;
            // The "*" key applies to every schema namespace that has no mapping of its own.
            m_NamespaceMappings["*"] = string.Empty;

            m_ReferencedTypes.Add(typeof(System.Data.DataSet));
            m_ReferencedTypes.Add(typeof(System.Data.DataTable));

            m_WsdlExtension = new WsdlDocumentImportExtension();
            // With a null surrogate, data contracts are imported without any surrogate
            // substitution.
            m_DataSurrogate = null;
        }

        /// <summary>
        /// Провайдер, генерирующий код прокси-класса.
        /// </summary>
        public System.CodeDom.Compiler.CodeDomProvider CodeProvider { get; private set; }

        /// <summary>
        /// Методы сервисов, объявляемых как асинхронные SOA-методы.
        /// </summary>
        public bool IsAsyncMethods { get; set; }

        /// <summary>
        /// Владение классами сгенерированного прокси-класса
        /// </summary>
        public virtual bool IsInternalTypes { get { return false; } }

        /// <summary>
        /// Генерация callback-методов с учетом ссылок на конкретные MessageContract
        /// </summary>
        public virtual bool IsTypedMessages { get { return false; } }

        /// <summary>
        /// Генерация классов данных с примененным атрибутом System.Serializable
        /// </summary>
        public virtual bool IsSerializableAttribute { get { return true; } }

        /// <summary>
        /// Тип используемого для сериализации сервиса.
        /// </summary>
        public virtual WebMetadataSerializerMode Serializer { get { return WebMetadataSerializerMode.XmlOnly; } }

        /// <summary>
        /// Генерация прокси с учетом XML-сериализации специфических типов.
        /// </summary>
        public virtual bool IsImportXmlTypes { get { return false; } }

        /// <summary>
        /// Генерация классов, позволяющих связывать сервис с визуальными компонентами.
        /// </summary>
        public virtual bool IsEnableDataBinding { get { return true; } }

        /// <summary>
        /// Типы, на которые должен быть направлен сгенерированный при импорте прокси-класс.
        /// </summary>
        public virtual System.Collections.Generic.IList<System.Type> ReferencedTypes { get { return m_ReferencedTypes; } }

        /// <summary>
        /// Типы коллекций, на которые должен быть направлен сгенерированный при импорте прокси-класс.
        /// </summary>
        public virtual System.Collections.Generic.IList<System.Type> ReferencedCollectionTypes { get { return m_ReferencedCollectionTypes; } }

        /// <summary>
        /// Коллекция отсоединяемых от WSDL описания схем.
        /// </summary>
        public virtual System.Collections.Generic.IDictionary<string, string> NamespaceMappings { get { return m_NamespaceMappings; } }

        /// <summary>
        /// Версия.NET Framework, которую будет использовать сгенерированный при импорте прокси-класс.
        /// </summary>
        public virtual WebMetadataFrameworkVersion TargetClientVersion { get { return WebMetadataFrameworkVersion.V30; } }

        /// <summary>
        /// Используется для управления сериализацией при генерации кода прокси.
        /// </summary>
        public virtual bool IsUseSerializerForFaults { get { return false; } }

        /// <summary>
        /// Генерирует обертки для входящих сообщений, в которых необходима дополнительная сериализация.
        /// </summary>
        public virtual bool IsWrapped { get { return false; } }

        /// <summary> 
        /// Настраиваемый механизм выявления проблем перед импортом метаданных.
        /// </summary>
        public virtual IWsdlImportExtension WsdlExtension { get { return m_WsdlExtension; } }

        /// <summary>
        /// Включение поддержки контракта данных в механизме import/export.
        /// </summary>
        public virtual IDataContractSurrogate DataSurrogate { get { return m_DataSurrogate; } }

        /// <summary> Механизм валидации и перезагрузки проблемного контента.</summary>
        public virtual IImportValidator Validator { get { return m_WsdlExtension; } }
    }
}
