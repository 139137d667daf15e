using System;
using System.Collections.Generic;
using System.Linq;
using System.Web.Services.Description;
using System.Xml;
using System.Xml.Schema;

using Ralvatix.Clients.WebServiceClient;
using Ralvatix.ObjectModel.WebServiceBase.Metadata;
using Ralvatix.Tools.Logging;

using Strings = Ralvatix.ObjectModel.WebServiceWideTrack.Resources.Strings;

namespace Ralvatix.ObjectModel.WebServiceWideTrack.Metadata
{
	/// <summary>
	/// Класс для загрузки wsdl-документов для веб-сервиса немецкого специализированного ПИ WideTrack
	/// </summary>
	internal sealed class WtWebServiceWsdlDocumentImportExtension : WsdlDocumentImportExtension
	{
		#region Переменные и константы

		/// <summary>
		/// Список интерфейсов, которые необходимо импортировать из wsdl-документа
		/// </summary>
		private readonly List<String> m_NeededInterfaces =
			new List<String> ()
			{
				"IReadService", "IRefreshService", "IWriteService",
				"IConfigureService", "IWTWebServiceBrowse", "IWTWebServiceRuntime"
			};

		/// <summary>
		/// Список интерфейсов, которые необходимо исключить из импорта
		/// </summary>
		private readonly List<String> m_ExcludedInterfaces =
			new List<String> ()
			{ "IMapTags" };

		#endregion //Переменные и константы

		#region ПЕРЕОПРЕДЕЛЕННЫЕ МЕТОДЫ

		/// <summary>
		/// Предоставляет шанс изменить wsdl-документ прежде, чем будет начат его импорт.
		/// </summary>
		/// <param name="wsdlDocuments">Коллекция считанных документов.</param>
		/// <param name="xmlSchemas">Считанные xml схемы.</param>
		/// <param name="policy">Документы QName политики</param>
		public override void BeforeImport (
			ServiceDescriptionCollection wsdlDocuments,
			XmlSchemaSet xmlSchemas, ICollection<XmlElement> policy)
		{
			// With no documents there is nothing to filter. Only the first document is examined
			// and changed below.
			if (wsdlDocuments.Count == 0)
				return;
			var description = wsdlDocuments[0];
			// Works on a copy so the field list stays intact for later calls and for
			// CheckProxyCode.
			var neededInterfaces = m_NeededInterfaces.ToList ();
			foreach (PortType portType in description.PortTypes)
			{
				var _portType = portType;
				var index =
					neededInterfaces.FindIndex (
						i =>
						i.Equals (_portType.Name,
								StringComparison.InvariantCultureIgnoreCase));
				// Each matching port type removes one needed name, compared without regard to
				// case. An empty list means all six interfaces are present.
				if (index > -1)
					neededInterfaces.RemoveAt (index);
			}

			// Only when every needed interface exists are the excluded contracts removed. This
			// means their port types, their bindings, and the first service's ports that use those
			// bindings.
			if (neededInterfaces.Count == 0)
			{
				var deletedBindings =
					description.PortTypes.Cast<PortType> ().Where (
						contract => m_ExcludedInterfaces.FirstOrDefault (
							i => i.Equals (contract.Name,
											StringComparison.InvariantCultureIgnoreCase)) !=
									null).ToList ();
				// The matches were copied to a list first, so removing by index does not change a
				// collection that is still being enumerated.
				foreach (var deletedBinding in deletedBindings)
				{
					description.PortTypes.RemoveAt (
						description.PortTypes.IndexOf (deletedBinding));
				}

				// Bindings are matched by the name of the port type they implement, not by their
				// own name.
				var deletedBinds =
					description.Bindings.Cast<System.Web.Services.Description.Binding> ().Where (
						binding => m_ExcludedInterfaces.FirstOrDefault (
							i => i.Equals (binding.Type.Name,
											StringComparison.InvariantCultureIgnoreCase)) !=
									null).ToList ();
				foreach (var deletedBinding in deletedBinds)
				{
					description.Bindings.RemoveAt (
						description.Bindings.IndexOf (deletedBinding));
				}

				// Ports are matched against the removed bindings by binding name, ignoring case.
				// Only the first service is touched.
				if (deletedBinds.Count > 0 && description.Services.Count > 0)
				{
					var deletedEndpoints = description.Services[0].Ports.Cast<Port> ().Where
							(endpoint => deletedBinds.FirstOrDefault (
									i => i.Name.Equals (endpoint.Binding.Name,
											StringComparison.InvariantCultureIgnoreCase)) !=
											null).ToList ();
					foreach (var deletedEndpoint in deletedEndpoints)
					{
						description.Services[0].Ports.RemoveAt (
							description.Services[0].Ports.IndexOf (deletedEndpoint));
					}
				}
			}
			else
			{
				// If any needed interface is missing, every port type is cleared, so no contract
				// is generated from this document.
				description.PortTypes.Clear ();
			}
		}

		/// <summary>
		/// Позволяет получить имена контрактов, которые нуждаются в исключении и не должны генерироваться.
		/// </summary>
		/// <remarks>
		/// Метод должен вернуть имена контрактов, которые нуждаются в исключении и не должны генерироваться,
		/// хотя они являются частью wsdl-документа. Это предотвращает конфликт
		/// имен, если контракты, которые не являются частью wsdl-документа,
		/// уже определены в хост-сборке. 
		/// <para>Если метод возвращает null, то все контракты из wsdl-документа
		/// генерируются в прокси.</para>
		/// <para>Если метод возвращает пустую коллекцию, то контракты генерируются
		/// по всем правилам и языковым настройкам.
		/// Это удобно, если имена таких контрактов подавались на вход при гененрации прокси-класса.</para>
		/// </remarks>
		public override IList<String> ExcludedContracts
		{
			// Returns a new copy each time, so callers cannot change the excluded list.
			get { return m_ExcludedInterfaces.ToList (); }
		}

		/// <summary>
		/// Позволяет проверить сгенерированный PROXY-класс и определить необходимы ли
		/// дополнительные настройки для его сборки
		/// </summary>
		/// <param name="nativeProxyCode">PROXY-класс для проверки</param>
		/// <param name="refAssemblies">Ссылки, необходимые для сборки PROXY-класса</param>
		/// <param name="importNamespaces">Пространства имен, подключаемых для использования в PROXY-классе</param>
		/// <param name="usedNamespaces">Пространства имен, использованные в PROXY-классе</param>
		/// <param name="usedContracts">Контракты, использованные в PROXY-классе</param>
		/// <param name="exception">Сообщение об ошибке, если результат проверки отрицателен</param>
		public override Boolean CheckProxyCode (
			ref String nativeProxyCode,
			IList<String> refAssemblies,
			IList<String> importNamespaces, IList<String> usedNamespaces,
			IList<String> usedContracts, CompoundException exception)
		{
			// The proxy passes only if all six needed contracts appear in usedContracts, compared
			// without regard to case. Extra contracts are allowed.
			var neededInterfaces = m_NeededInterfaces.ToList ();
			foreach (var _contractName in usedContracts)
			{
				var index =
					neededInterfaces.FindIndex (
						i =>
						i.Equals (_contractName, StringComparison.InvariantCultureIgnoreCase));
				if (index > -1)
					neededInterfaces.RemoveAt (index);
			}
			if (neededInterfaces.Count != 0)
			{
				// The error is added to the caller's compound exception rather than thrown.
				exception.Add (new WebSvcException (Strings.NoContracts));
				return false;
			}
			return true;
		}

		#endregion //ПЕРЕОПРЕДЕЛЕННЫЕ МЕТОДЫ
	}
}
