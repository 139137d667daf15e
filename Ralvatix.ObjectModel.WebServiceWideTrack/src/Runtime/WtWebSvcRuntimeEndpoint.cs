using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.ServiceModel;
using System.Diagnostics;
using Ralvatix.Clients.WebServiceClient;
using Ralvatix.Clients.WebServiceClient.Runtime;
using Ralvatix.ObjectModel.WebServiceBase.Runtime;
using Ralvatix.ObjectModel.WebServiceWideTrack.Extensions;
using Ralvatix.ObjectModel.WebServiceWideTrack.Resources;
using Ralvatix.ObjectModel.WebServiceWideTrack.Types;
using Ralvatix.ObjectModel.WebServicesInterfaces;
using Ralvatix.ObjectModel.WebServicesInterfaces.Runtime;
using Ralvatix.ObjectModel.WebServicesInterfaces.WideTrack;
using Ralvatix.Tools;
using Ralvatix.Tools.Utilities;

namespace Ralvatix.ObjectModel.WebServiceWideTrack.Runtime
{
	/// <summary>
	/// Исполняемая точка поключения WideTrack веб-сервиса
	/// </summary>
	internal class WtWebSvcRuntimeEndpoint : WebSvcRuntimeEndpointAsync, IWebSvcRuntimeEndpoint
	{
		/// <summary>
		/// Контекст времени выполнения операций WideTrack веб-сервиса
		/// </summary>
		private WebSvcRuntimeContract<IWebSvcRuntimeOperation> m_WtRuntimeContract;

		/// <summary>
		/// Словарь расширений в общем канале и их параметров для вызова сервис-контракта через текущую конечную точку
		/// </summary>
        private IDictionary<WtExtensionParam, object> m_ContextChannelExtensionsMap = new Dictionary<WtExtensionParam, object>();

		/// <summary>
		/// Информация об используемых расширениях контекстного канала
		/// </summary>
		private string m_ExtensionsInfo;

		/// <summary>
		/// Конструктор.
		/// </summary>
		internal WtWebSvcRuntimeEndpoint(WebSvcRuntimeService service, IWebSvcEndpoint descriptor,
			IWebSvcClientChannelFactory factory, IWebSvcRuntimeAsyncCallback callback, ISynchronizeInvoke synchronize)
			: base(service, descriptor, factory, callback, synchronize)
		{
		}

		/// <summary>
		/// Инициализировать состояние объекта
		/// </summary>
		protected internal override void Initialize()
		{
			// The channel is created and opened before the contract wrapper is built on this
			// endpoint.
			InitializeChannel();
			m_WtRuntimeContract = new WebSvcRuntimeContract<IWebSvcRuntimeOperation>(this,
				Descriptor.Contract,
				o => new WebSvcRuntimeOperation(o, this));
		}

		/// <summary>
		/// Создание нового канала в данной конечной точке и инициализация его расширений
		/// </summary>
		protected override void InitializeChannel()
		{
			var channel = (IClientChannel)Factory.CreateChannel();

			// Не использовать @using, так как необходимо 'возвращать' созданный канал
			var wtChannel = new WebSvcClientChannel(Factory, channel);

			// Each extension's Info is followed by a space. For example, extensions with Info "A"
			// and "B" give "A B ", and an empty map gives an empty string.
			var sb = string.Empty;

			// The map is read when the channel is created. Later changes to
			// ContextChannelExtensionsMap apply only to a channel created afterwards.
			foreach (var extension in ContextChannelExtensions)
			{
				channel.Extensions.Add(extension);
				sb += extension.Info + " ";
			}
			m_ExtensionsInfo = sb;

			// Extensions are attached before Open, and only the opened channel is stored in
			// ClientChannel.
			wtChannel.Open();
			ClientChannel = wtChannel;
		}

		/// <summary>
		/// Runtime-контракт веб-сервиса для обращения в режиме RT
		/// </summary>
		public IWebSvcRuntimeContract<IWebSvcRuntimeOperation> Contract
		{
			get { return m_WtRuntimeContract; }
		}

		/// <summary>
		/// Словарь расширений в общем канале и их параметров для вызова сервис-контракта через текущую конечную точку
		/// </summary>
		public IDictionary<WtExtensionParam, object> ContextChannelExtensionsMap
		{
			get { return m_ContextChannelExtensionsMap; }
			// Assigning null stores an empty dictionary, so the map is never null.
			internal set { m_ContextChannelExtensionsMap = value ?? new Dictionary<WtExtensionParam, object>(); }
		}

        /// <summary>
        /// Расширения в общем канале для вызова сервис-контракта через текущую конечную точку
        /// </summary>
        private IEnumerable<IWtContextChannelExtension> ContextChannelExtensions
        {
            get
            {
                var res = new List<IWtContextChannelExtension>(m_ContextChannelExtensionsMap.Count);
                // New extension objects are built on every read. Pairs for which the factory
                // returns null are skipped, so the list may be shorter than the map.
                res.AddRange(m_ContextChannelExtensionsMap.Select(wtExtensionPair => WtExtensionsFactory
                                .Create(wtExtensionPair.Key, wtExtensionPair.Value)).Where(
                                    wtExtension => wtExtension != null));
                return res;
            }
        }

		/// <summary>
		/// Null until InitializeChannel has run.
		/// </summary>
		protected internal override string ExtendedInfo
		{
			get { return m_ExtensionsInfo; }
		}

		/// <summary>
		/// Переопределяется в производном классе для обработки исключения FaultException.
		/// </summary>
		/// <param name="ex">Исключение.</param>
		/// <param name="operationName">Имя операции</param>
		protected internal override void ProcessFaultException(FaultException ex, string operationName)
		{
			try
			{
				// The fault detail types are resolved by name from the manager service on each
				// call. A FaultException<T> type is built for "RequestFault" and for
				// "RequestFault1".
				var rf = WtTypeConverterHelper.CreateGenericType(typeof(FaultException<>), new[] {
					WtTypeConverterHelper.CreateType(RuntimeService.GetManagerServiceTypeQualifiedName("RequestFault")) });
				var wtRf = WtTypeConverterHelper.CreateGenericType(typeof(FaultException<>), new[] {
					WtTypeConverterHelper.CreateType(RuntimeService.GetManagerServiceTypeQualifiedName("RequestFault1")) });

				//WideTrack 1, если ошибка "пришла" 
				if (rf.IsAssignableFrom(ex.GetType()) || wtRf.IsAssignableFrom(ex.GetType()))
				{
					// ErrorCode, Message and ServiceStackTrace are read from the exception by
					// reflection and fill placeholders 2 to 4.
					WebServiceClientLog.Trace.TraceData(TraceEventType.Error, 0, new WebSvcException(
						StringUtilities.FormatString(Strings.RtErrorWtFaultException, operationName/*0*/, FullName/*1*/,
							WtTypeConverterHelper.ReadProperty(ex, "ErrorCode")/*2*/,
							WtTypeConverterHelper.ReadProperty(ex, "Message")/*3*/,
							WtTypeConverterHelper.ReadProperty(ex, "ServiceStackTrace")/*4*/)));
				}
			}
			catch (Exception _ex)
			{
				// A failure in resolving the types or reading the properties is logged as a
				// warning and not rethrown, so base handling still runs.
				WebServiceClientLog.Trace.TraceData(TraceEventType.Warning, 0, new WebSvcException(
					StringUtilities.FormatString(Strings.ParseSpecificWtFaultException, operationName/*0*/,
						FullName/*1*/, _ex, true)));
			}

			// Base fault processing always runs, after the specific logging.
			base.ProcessFaultException(ex, operationName);
		}
	}
}
