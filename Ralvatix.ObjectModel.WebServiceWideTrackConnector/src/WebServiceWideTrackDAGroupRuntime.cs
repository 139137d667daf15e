/*
 * Runs one tag group against a WideTrack web service: it polls tag attribute values into tags and
 * sends single attribute writes back. The constructor splits the group's tag descriptors into read
 * batches, seeds the System tag and creates the timer. Start connects and starts the timer. On
 * each tick, if the group and connector are enabled, a synchronous group reads every batch in
 * turn. An asynchronous group starts a read of one batch if none is pending, cycling through the
 * batches. Errors go to the ErrorMessage and IsError attributes of the System tag or the affected
 * tag. The pending read and the batch position are guarded by lock(this), shared with the read
 * callback.
 */
using Ralvatix.ObjectModel.ProjectManaging;
using Ralvatix.ObjectModel.Trees;
using Ralvatix.ObjectModel.WebServiceWideTrack;
using Ralvatix.ObjectModel.WebServiceWideTrack.Configuration;
using Ralvatix.ObjectModel.WebServiceWideTrack.Runtime;
using Ralvatix.ObjectModel.WebServicesInterfaces;
using Ralvatix.ObjectModel.WebServiceWideTrackConnector.Exceptions;
using Ralvatix.ObjectModel.WebServiceWideTrackConnector.Resources;
using Ralvatix.ObjectModel.WebServiceWideTrackConnector.TagManaging;
using Ralvatix.Tools;
using Ralvatix.Tools.Synchronization;
using Ralvatix.Tools.Utilities;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;

namespace Ralvatix.ObjectModel.WebServiceWideTrackConnector
{
	internal class WebServiceWideTrackDAGroupRuntime : TaggedObjectRuntime
	{
		/// <summary>
		/// Maximum number of tag descriptors in one read batch.
		/// </summary>
		private const int MAX_TAG_COUNT = 10000;

		internal const string SYSTEM_TAG_NAME = "System";

		private readonly WebServiceWideTrackDAGroup _group;

		private readonly WebServiceWideTrackDAConnectorObject _connector;

		private readonly TimerThread _dataExchangeTimer;

		private readonly bool _runAnync;
		private readonly bool _writeDataRequired;

		private readonly TimeSpan _wideTrackProjectHolderTime;

		/// <summary>
		/// Non-null while an asynchronous read is pending; the callback sets it back to null so a
		/// later tick can start the next batch.
		/// </summary>
		private IWtWebSvcAsyncResult _asyncResult;

		/// <summary>
		/// Position in _tagToAttributesQueryList in asynchronous mode; one batch is sent per read,
		/// restarting at the first batch after the last.
		/// </summary>
		private IEnumerator<IDictionary<WtTagItem, string[]>> _tagToAttributesQueryEnumerator;

		private IWtWebSvcRuntimeService _wtWebSvcRuntimeService;
		private IWtWebServiceConfiguration _wtWebServiceConfiguration;

		/// <summary>
		/// Replaced by SetupWTConnection, which disposes the previous endpoint first.
		/// </summary>
		IWtWebSvcRuntimeEndpointOperative _wtWebSvcRuntimeEndpointOperative;

		/// <summary>
		/// Built once in the constructor; each dictionary maps a tag item to the attribute names to
		/// read.
		/// </summary>
		IList<IDictionary<WtTagItem, string[]>> _tagToAttributesQueryList;

		internal WebServiceWideTrackDAGroupRuntime(
			TaggedObjectPrimaryTreeNode node)
			: base(node)
		{
			Constraints.ParameterNotNull(node, "node");

			var webServiceWideTrackGroup = (WebServiceWideTrackDAGroup)node.StoredObject;
			if (webServiceWideTrackGroup == null)
			{
				throw new WebServiceWideTrackException(Strings.FailedToGetWebServiceGroup);
			}
			_group = webServiceWideTrackGroup;
			_connector = _group.GetConnector();

			_runAnync = webServiceWideTrackGroup.RunAsynchronously;
			_writeDataRequired = _group.WriteDataRequired;

			_wideTrackProjectHolderTime = _group.WideTrackProjectHolderTime;

			InitializeTagsToAttributes();

			SetupSystemTag();

			// Due time and period both come from ReadInterval; Start sets them again before
			// starting the timer.
			_dataExchangeTimer = new TimerThread(_group.ReadInterval,
												 _group.ReadInterval,
												 string.Format("Таймер обмена данными тегов коннектора Web-сервиса WideTrack {0}", _connector.WebServiceName));
			_dataExchangeTimer.Tick += OnDataExchangeTimer_Tick;
		}

		public void Start()
		{
			// Connection failures are logged and reported on the System tag; the timer still
			// starts so that later ticks retry the connection.
			try
			{
				SetupWTConnection();
			}
			catch (Exception x)
			{
				SetErrorMessage(x);
				WebServiceWideTrackDAConnectorLog.Trace.TraceData(TraceEventType.Error, 0, x);
			}

			_dataExchangeTimer.DueTime = _group.ReadInterval;
			_dataExchangeTimer.Period = _group.ReadInterval;
			_dataExchangeTimer.Start();
		}

		public void Stop()
		{
			// In asynchronous mode a pending read is cancelled before the endpoint is disposed.
			if (_wtWebSvcRuntimeEndpointOperative != null)
			{
				if (_runAnync)
				{
					if (_asyncResult != null)
						_wtWebSvcRuntimeEndpointOperative.CancelAsync(_asyncResult);
					_wtWebSvcRuntimeEndpointOperative.Dispose();
				}
				else
				{
					_wtWebSvcRuntimeEndpointOperative.Dispose();
				}
			}
			if (_wtWebServiceConfiguration != null)
				_wtWebServiceConfiguration.Dispose();
			if (_dataExchangeTimer != null)
				_dataExchangeTimer.Dispose();
		}

		/// <summary>
		/// Passes true as the last argument, whereas the value updates made inside this class pass
		/// false.
		/// </summary>
		internal void SetValueInternal(string tag, string attribute, AttributeValue value)
		{
			SetValueInternal(tag, attribute, value, true);
		}

		internal void SetErrorMessage(Exception x)
		{
			SetErrorMessage(SYSTEM_TAG_NAME, x);
		}

		internal void SetErrorMessage(string tagName, Exception x)
		{
			// A null exception takes the empty-message branch and so clears the error state.
			SetErrorMessage(tagName, x == null ? null : x.ToString());
		}

		/// <summary>
		/// A null or empty message sets ErrorMessage to an empty string and IsError to false; any
		/// other message sets both to report an error.
		/// </summary>
		internal void SetErrorMessage(string tagName, string message)
		{
			if (string.IsNullOrEmpty(message))
			{
				SetValueInternal(tagName, "ErrorMessage", new AttributeValue(string.Empty), false);
				SetValueInternal(tagName, "IsError", new AttributeValue(false), false);
			}
			else
			{
				SetValueInternal(tagName, "ErrorMessage", new AttributeValue(message), false);
				SetValueInternal(tagName, "IsError", new AttributeValue(true), false);
			}
		}

		/// <summary>
		/// Returns true for any System tag write, and a ReadInterval write also retimes the timer.
		/// For other tags it returns true only while both the group and the connector are enabled.
		/// </summary>
		protected override bool OnBeforeAttributeValueSetting(string tagName, string attributeName, AttributeValue value)
		{
			if (tagName.Equals(SYSTEM_TAG_NAME))
			{
				if (attributeName == "ReadInterval")
					UpdateReadInterval(value.AsInt32);
				return true;
			}

			return IsGroupEnabled() &&
				   IsConnectorEnabled();
		}

		protected override void OnAttributeValueSetting(string tagName, string attributeName, AttributeValue value)
		{
			if (tagName.Equals(SYSTEM_TAG_NAME))
				return;

			// Built outside the try, so an exception while looking up or casting the descriptor is
			// not caught here.
			var wtTagValue = new WtTagValue(((WebServiceWideTrackDATagDescriptor)_group.TagDescriptors[tagName]).WideTrackTagId, new WtTagAttributeValue(attributeName, new List<AttributeValue>(1) { value}, 0));

			try
			{
				// The service may update wtTagValue through ref. Its ErrorCode sets this tag's
				// error state, and the System tag's error is cleared because the write call
				// returned.
				_wtWebSvcRuntimeEndpointOperative.OperativeContract.WriteSourceDataWithAttribute(ref wtTagValue);
				SetErrorMessage(tagName, wtTagValue.AttributeValues.ErrorCode);
				SetErrorMessage(null);
			}
			catch (Exception x)
			{
				SetErrorMessage(x);
				WebServiceWideTrackDAConnectorLog.Trace.TraceData(TraceEventType.Error, 0, x);
			}

		}

		/// <summary>
		/// Normalises the value, for example -50 becomes 50 and then 100, while 5000 stays 5000.
		/// The timer is restarted only when the period actually changes.
		/// </summary>
		private void UpdateReadInterval(int interval)
		{
			interval = Math.Abs(interval);
			interval = Math.Max(interval, 100);
			interval = Math.Min(interval, int.MaxValue);
			if (_dataExchangeTimer.Period == interval)
				return;
			_dataExchangeTimer.Stop();
			_dataExchangeTimer.DueTime = _dataExchangeTimer.Period = interval;
			_dataExchangeTimer.Start();
		}

		private void InitializeTagsToAttributes()
		{
			_tagToAttributesQueryList = new List<IDictionary<WtTagItem, string[]>>();
			
			int tagsCount = _group.TagDescriptors.OfType<WebServiceWideTrackDATagDescriptor>().Count();

			// Steps through the descriptors in batches; for example, 25000 descriptors give
			// batches starting at 0, 10000 and 20000, holding 10000, 10000 and 5000 tags.
			for (int i = 0; i < tagsCount; i+=MAX_TAG_COUNT)
			{
				int count = Math.Min(MAX_TAG_COUNT, tagsCount - i);
				var tagToAttributes = new Dictionary<WtTagItem, string[]>(count);
				foreach (var tag in _group.TagDescriptors.OfType<WebServiceWideTrackDATagDescriptor>().Skip(i).Take(count))
				{
					var wtTagItem = new WtTagItem(tag.WideTrackTagId, tag.FullPath);

					// A repeated item within one batch keeps its first attribute list; repeats in
					// different batches are not compared.
					if (!tagToAttributes.ContainsKey(wtTagItem))
					{
						tagToAttributes.Add(wtTagItem, tag.GetAttributeDescriptorsExceptService().Select(attr => attr.Name).ToArray());
					}
				}
				_tagToAttributesQueryList.Add(tagToAttributes);
			}
		}

		/// <summary>
		/// Throws if the manager is missing. Returns false when it has no Runtime, and the tick
		/// then does nothing.
		/// </summary>
		private bool CheckConnection()
		{
			IWebSvcManager webSvcManager = _connector.GetWebServiceManager();
			if (webSvcManager == null)
			{
				throw new WebServiceWideTrackException(Strings.WebServiceManagerNotFound);
			}

			return webSvcManager.Runtime != null;
		}

		private void SetupWTConnection()
		{
			IWebSvcManager webSvcManager = _connector.GetWebServiceManager();
			if (webSvcManager == null)
			{
				throw new WebServiceWideTrackException(Strings.WebServiceManagerNotFound);
			}

			// An explicit cast, so a null entry stays null for the check below, but an entry of
			// another type throws InvalidCastException.
			_wtWebSvcRuntimeService = (IWtWebSvcRuntimeService)webSvcManager.Runtime.Services[_connector.WebServiceId];


			if (_wtWebSvcRuntimeService == null)
			{
				throw new WebServiceWideTrackException(String.Format(Strings.WebServiceNotFound, _connector.WebServiceId));
			}


			// отключаемся от предыдущего Runtime сервиса, если подключались
			if (_wtWebSvcRuntimeEndpointOperative != null)
				_wtWebSvcRuntimeEndpointOperative.Dispose();

			// Opens the operational endpoint by its id, passing the group's project holder time.
			_wtWebSvcRuntimeEndpointOperative = _wtWebSvcRuntimeService.QueryAsyncEndpointById_OperativeData(_connector.OperationalEndPointId, _wideTrackProjectHolderTime);


			// отключаемся от предыдущего Services сервиса, если подключались
			if (_wtWebServiceConfiguration != null)
				_wtWebServiceConfiguration.Dispose();

			var webSvcService = webSvcManager.Services[_connector.WebServiceId];

			// Taken from the same service id; its ErrorProvider translates per-attribute error
			// codes, and ExchangeData treats null here as not yet connected.
			_wtWebServiceConfiguration = (IWtWebServiceConfiguration)webSvcService.GetService(typeof(IWtWebServiceConfiguration));
		}		

		private void OnDataExchangeTimer_Tick(object sender, EventArgs e)
		{
			if (!IsGroupEnabled() ||
				!IsConnectorEnabled())
				return;

			ExchangeData();
		}

		private void ExchangeData()
		{
			if (!CheckConnection())
				return;

			if (_tagToAttributesQueryList.Count == 0)
				return;

			try
			{
				// Null means no setup has completed, for example after Start failed. The setup is
				// retried here, and the System error is cleared once it succeeds.
				if (_wtWebServiceConfiguration == null)
				{
					SetupWTConnection();
					SetErrorMessage(null);
				}

				if (_runAnync)
				{
					// Only one asynchronous read is pending at a time; ticks that arrive while
					// _asyncResult is set start nothing.
					lock (this)
					{
						if (_asyncResult == null)
						{
							if (_tagToAttributesQueryEnumerator == null)
								_tagToAttributesQueryEnumerator = _tagToAttributesQueryList.GetEnumerator();

							// With three batches, successive reads send batches 1, 2 and 3, then
							// Reset goes back to batch 1. The second MoveNext can only fail on an
							// empty list, which was returned on above.
							if (_tagToAttributesQueryEnumerator.MoveNext() == false)
							{
								_tagToAttributesQueryEnumerator.Reset();
								if (_tagToAttributesQueryEnumerator.MoveNext() == false)
									return;
							}

							_asyncResult = _wtWebSvcRuntimeEndpointOperative.BeginReadSourceDataWithAttributes(_tagToAttributesQueryEnumerator.Current,
																											   _writeDataRequired,
																											   ReadSourceDataWithAttributesCallback,
																											   null);
						}
					}
				}
				else
				{
					// Select is lazy, so each batch is read and applied inside the foreach. An
					// exception ends the remaining batches for this tick.
					var wtTagValueses = _tagToAttributesQueryList.Select(tagsToAttributes => _wtWebSvcRuntimeEndpointOperative.OperativeContract.ReadSourceDataWithAttributes(tagsToAttributes, _writeDataRequired));

					foreach (WtTagValues[] tagValueses in wtTagValueses)
					{
						SetWtValues(tagValueses);
					}
				}
			}
			catch (Exception x)
			{
				SetErrorMessage(x);
				WebServiceWideTrackDAConnectorLog.Trace.TraceData(TraceEventType.Error, 0, x);
			}
		}

		private void ReadSourceDataWithAttributesCallback(IAsyncResult ar)
		{
			lock (this)
			{
				IWtWebSvcAsyncResult wtWebSvcAsyncResult = (IWtWebSvcAsyncResult)ar;

				// A cancelled read returns before the try, so _asyncResult is left unchanged in
				// that case.
				if (wtWebSvcAsyncResult.IsCanceled)
					return;

				try
				{
					WtTagValues[] tagValueses = _wtWebSvcRuntimeEndpointOperative.EndReadSourceDataWithAttributes(wtWebSvcAsyncResult);
					SetWtValues(tagValueses);
				}
				catch (Exception x)
				{
					SetErrorMessage(x);
					WebServiceWideTrackDAConnectorLog.Trace.TraceData(TraceEventType.Error, 0, x);
				}
				finally
				{
					_asyncResult = null;
				}
			}
		}

		/// <summary>
		/// Each returned tag id is applied to every descriptor with that WideTrack id, so tags
		/// sharing an id get the same values. Of each attribute's value list only the last is
		/// written, e.g. [a, b, c] writes c. Each attribute's error code then resets the tag's
		/// error state, so the last attribute's code decides it.
		/// </summary>
		private void SetWtValues(IEnumerable<WtTagValues> tagValues)
		{
			foreach (var tagValue in tagValues)
			{
				var value = tagValue;

				foreach (string tagName in _group.TagDescriptors.OfType<WebServiceWideTrackDATagDescriptor>().Where(tag => tag.WideTrackTagId == value.TagId).Select(tag => tag.Name))
				{
					foreach (var wtTagAttributeValue in tagValue.AttributesValues)
					{
						var count = wtTagAttributeValue.Values.Count;

						if (count > 0)
						{
							SetValueInternal(tagName, wtTagAttributeValue.Name, wtTagAttributeValue.Values[count - 1], false);
						}

						SetErrorMessage(tagName, wtTagAttributeValue.ErrorCode);
					}
				}
			}
		}

		/// <summary>
		/// Success and Information severities clear the tag's error; any other severity stores the
		/// provider's text for the code.
		/// </summary>
		private void SetErrorMessage(string tagName, Int32 errorCode)
		{
			IWebSvcWin32ErrorProvider win32ErrorProvider = _wtWebServiceConfiguration.ErrorProvider;

			var severity = win32ErrorProvider.GetSeverity(errorCode);

			switch (severity)
			{
				case Clients.WebServiceClient.WebSvcErrorSeverity.Success:
				case Clients.WebServiceClient.WebSvcErrorSeverity.Information:
					SetErrorMessage(tagName, string.Empty);
					break;

				default:
					SetErrorMessage(tagName, win32ErrorProvider[errorCode]);
					break;
			}
		}
		#region последнее состояние (System tag)

		protected bool IsGroupEnabled()
		{
			// Seeded from _group.Enabled by SetupSystemTag and changeable by writing the System
			// tag's Enabled attribute.
			return GetValue(SYSTEM_TAG_NAME, "Enabled").AsBoolean;
		}

		private void SetupSystemTag()
		{
			// Runs in the constructor before the timer exists, so IsGroupEnabled and the
			// ReadInterval handling find these attributes set.
			SetValueInternal(SYSTEM_TAG_NAME, "Enabled", new AttributeValue(_group.Enabled), false);
			SetValueInternal(SYSTEM_TAG_NAME, "GroupName", new AttributeValue(_group.FullName), false);
			SetValueInternal(SYSTEM_TAG_NAME, "ReadInterval", new AttributeValue(_group.ReadInterval), false);
			SetValueInternal(SYSTEM_TAG_NAME, "ErrorMessage", new AttributeValue(string.Empty), false);
			SetValueInternal(SYSTEM_TAG_NAME, "IsError", new AttributeValue(false), false);
		}

		private bool IsConnectorEnabled()
		{
			// Reads Enabled from the System tag of the connector's owner node, not from this
			// group.
			return ((ITaggedObjectTreeNode)_connector.Owner).DataAccess.GetValue(SYSTEM_TAG_NAME, "Enabled").AsBoolean;
		}

		#endregion
	}
}
