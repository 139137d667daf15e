/*
 * Polls a storage through a connection string and publishes the latest point of each configured
 * tag as attribute values of a tagged object. The constructor resolves the connection string,
 * checks the storage version, seeds the System tag and maps storage tag ids to descriptors. When
 * the project item reaches Starting, a timer begins calling OnReadTimer. Each tick reads the last
 * point per mapped id, writes quality, timestamps and attribute values, then reports any
 * accumulated read errors on the System tag. History queries hand out a WideTrackHistorySyncReader
 * that reads through this runtime's read container.
 */
using System.CodeDom;
using System.Diagnostics.CodeAnalysis;
using System.Windows.Forms;
using Ralvatix.IntegrationLibrary.ObjectModel.WideTrackConnector.Wizards;
using Ralvatix.ObjectModel;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using Ralvatix.ObjectModel.Trees;
using Ralvatix.ObjectModel.ProjectManaging;
using Ralvatix.Tools;
using Ralvatix.Tools.Collections;
using Ralvatix.Tools.Logging;
using Ralvatix.Tools.Synchronization;
using Ralvatix.Tools.Utilities;
using Ralvatix.ObjectModel.HistoricalServiceInterfaces;
using Ralvatix.ObjectModel.AttributeManaging;
using Ralvatix.IntegrationLibrary.ObjectModel.WideTrackConnector.Resources;
using Ralvatix.IntegrationLibrary.ObjectModel.WideTrackConnector.TagManaging;
using Ralvatix.IntegrationLibrary.ObjectModel.WideTrackConnector;
using Ralvatix.Clients.OPCClient;
using DataBase.Tools;
using DataBase.Tools.WT;
using DataBase.Tools.WT.MSSQL;
using System.Linq;
using DataBase.Tools.WT.Data;

namespace Ralvatix.IntegrationLibrary.ObjectModel.WideTrackConnector
{
	internal class WideTrackConnectorRuntime: TaggedObjectRuntime, ICustomHistorySource
	{
		/// <summary>
		/// Used only to name the connector in the exception thrown by QueryHistorySyncReader.
		/// </summary>
		readonly string m_fullName;
		readonly string m_storageId;
		readonly string m_connectionString;
		/// <summary>
		/// The timer name joins this type's full name with the project item name and the object's
		/// full name, so each connector instance gets its own distinct name.
		/// </summary>
		readonly Ralvatix.Tools.Synchronization.TimerThread m_readTimer;
		/// <summary>
		/// Set by Stop; once true, every later tick returns before reading anything.
		/// </summary>
		bool m_isStop;
		/// <summary>
		/// Starts from RefreshInterval and is replaced whenever System.ReadInterval is written;
		/// StartTimer and OnAttributeValueSetting copy it into the timer period.
		/// </summary>
		int m_readInterval;
		bool m_isRefreshEnabled;
		readonly IWTStorage m_storage;
		/// <summary>
		/// Created on first use by the WtReadContainer property and reused afterwards, including by
		/// history readers.
		/// </summary>
		private IWTReadContainer _wtReadContainer;

		/// <summary>
		/// Keyed by WideTrackId and filled by FillTagInfo; OnReadTimer iterates its keys, and
		/// lookups by tag name scan its values.
		/// </summary>
		Dictionary<int, WideTrackTagDescriptor> m_tagIdsToTagTagDescriptor;

		public WideTrackConnectorRuntime(TaggedObjectPrimaryTreeNode node)
			: base(node)
		{
			Constraints.CheckNotNull(node, "node");

			// Construction fails with ObjectModelException unless the node's stored object is a
			// WideTrackConnectorObject.
			WideTrackConnectorObject wideTrackConnectorObject = (node as TaggedObjectHolderTreeNode).StoredObject as WideTrackConnectorObject;
			if (wideTrackConnectorObject == null) throw new ObjectModelException(Strings.FailedToGetWideTrackConnectorObject);

			m_fullName = wideTrackConnectorObject.FullName;
			m_storageId = wideTrackConnectorObject.StorageId;
			// The connection string must be resolved before WtReadContainer is touched, because
			// the container is obtained for this exact string.
			m_connectionString = FormatConnection(wideTrackConnectorObject);
			m_readInterval = wideTrackConnectorObject.RefreshInterval;
			m_isRefreshEnabled = wideTrackConnectorObject.IsInquiryEnabled;
			m_readTimer = new Ralvatix.Tools.Synchronization.TimerThread(StringUtilities.Format("{0}[{1}]", typeof(WideTrackConnectorRuntime).FullName, wideTrackConnectorObject.ProjectItem.Name + "." + wideTrackConnectorObject.FullName));

			// An unsupported DMS, a missing storage or any error raised by the check is only
			// logged as a warning, so the runtime is still built and keeps polling later.
			try
			{
				// The factory and version check run only when CheckDB returns true; otherwise
				// nothing is verified here.
				if (WtReadContainer.CheckDB())
				{
					var factory = DMSFactories.GetWTFactory(m_storageId);
					if (factory == null)
					{
						throw new Exception(string.Format(Strings.ErrorNotSupportedSUBD, DMSFactories.GetVisibleNameByDMSName(m_storageId)));
					}

					var version = factory.CheckWTStorageVersion(m_connectionString);
					if (version == null)
					{
						throw new Exception(string.Format(Strings.ErrorSundNotContainedStorage, m_connectionString));
					}
				}

			}
			catch (Exception ex)
			{
				Log.TraceWarning(WideTrackClientLog.Trace, ex);
			}
			// The System tag is seeded before tags are mapped and before the tick handler is
			// attached, so its attributes already exist when the first tick reports errors.
			SetupSystemTag();
			FillTagInfo(wideTrackConnectorObject);
			// The timer is only wired up here; Start starts it when the project item enters
			// Starting.
			m_readTimer.Tick += OnReadTimer;
		}

		public IWTReadContainer WtReadContainer => _wtReadContainer ?? (_wtReadContainer = WTTagsContainersManager.GetIWTReadContainer(m_connectionString));
		

		public bool IsRefreshEnabled
		{
			get { return m_isRefreshEnabled; }
		}

		public override void Dispose()
		{
			base.Dispose();

			if (m_readTimer != null)
			{
				m_readTimer.Tick -= OnReadTimer;
				m_readTimer.Dispose();
			}
		}

		/// <summary>
		/// Only the System tag is handled. A new ReadInterval becomes the timer period at once,
		/// even while the timer is running. IsRefreshEnabled only changes the flag that ticks
		/// check, so enabling it does not start a timer that StartTimer skipped.
		/// </summary>
		protected override void OnAttributeValueSetting(string tagName, string attributeName, AttributeValue value)
		{
			Constraints.CheckNotNull(tagName, "tagName");
			Constraints.CheckNotNull(attributeName, "attributeName");

			if (tagName.Equals("System"))
			{
				if (attributeName.Equals("ReadInterval"))
				{
					m_readInterval = value.AsInt32;
					m_readTimer.Period = m_readInterval;
				}
				if (attributeName.Equals("IsRefreshEnabled"))
				{
					m_isRefreshEnabled = value.AsBoolean;
				}
			}
		}

		/// <summary>
		/// Stopping maps to Stop and Starting maps to Start; every other state is left to the base
		/// class.
		/// </summary>
		protected override void OnDesignModeChanging(ProjectItemState state)
		{
			base.OnDesignModeChanging(state);

			if (state == ProjectItemState.Stopping)
			{
				Stop();
			}
			else if (state == ProjectItemState.Starting)
			{
				Start();
			}
		}

		/// <summary>
		/// A tick does nothing while refresh is disabled or after Stop. If CheckDB returns false,
		/// the System error attributes keep their previous values. Each id is read separately, so
		/// one failing tag does not stop the others. Error messages are concatenated; two failures
		/// "A" and "B" give "A; B; ".
		/// </summary>
		private void OnReadTimer(object sender, EventArgs e)
		{
			if (!m_isRefreshEnabled ||m_isStop) return;

			var errors = string.Empty; 

			if (WtReadContainer.CheckDB())
			{
				foreach (var tagId in m_tagIdsToTagTagDescriptor.Keys)
				{
					ReadPointData wtPoint = null;
					try
					{
						wtPoint = WtReadContainer.ReadLastPoint(tagId);
					}
					catch (Exception ex)
					{
						WideTrackConnectorObject.Trace.TraceData(TraceEventType.Warning, 0, ex);
						errors += ex.Message + "; ";
					}
					// A point is null either when the read threw or when it returned nothing; in
					// both cases the tag is marked Bad.
					if (wtPoint == null)
					{
						SetQualityAndValueInternal(tagId);
					}
					else
					{
						SetQualityTimeStampValueInternal(wtPoint);
					}

				}

				// An empty string here clears IsError after a tick where every read succeeded.
				SetErrorMessage(errors);
			}
		}

		/// <summary>
		/// Marks the tag Bad and writes default-typed Bad values to its storage attributes. These
		/// occupy descriptor positions from CountAttributes to the end; with CountAttributes 6 and
		/// 8 descriptors, only positions 6 and 7 are reset.
		/// </summary>
		private void SetQualityAndValueInternal(int tagId)
		{
			if (WideTrackClientLog.Trace.Switch.ShouldTrace(TraceEventType.Information))
			{
				WideTrackClientLog.Trace.TraceData(TraceEventType.Information, 0,
					string.Format(Strings.NotValueForTag, tagId));
			}

			var wideTrackTag = GetWideTrackTag(tagId);
			if (wideTrackTag == null) return;

			SetQualityInternal(wideTrackTag.Name, (int)OPCQualityDetailed.Bad);
			for (int i = wideTrackTag.CountAttributes; i < wideTrackTag.AttributeDescriptors.Count; i++)
			{
				AttributeValue.TypeCode valueType = wideTrackTag.AttributeDescriptors[i].ValueType;
				AttributeValue emptryValue = new AttributeValue(valueType);
				emptryValue.Quality = (int)OPCQualityDetailed.Bad;

				SetValueInternal(wideTrackTag.Name, wideTrackTag.AttributeDescriptors[i].Name, emptryValue, true);
			}
		}

		/// <summary>
		/// Writes quality, both timestamps and Value, then maps each attribute in the point to a
		/// descriptor through TryGetAttributeCollectionIndex. Unknown attribute ids are logged as
		/// errors and skipped. Every written value carries the point's quality and timestamp ticks.
		/// </summary>
		private void SetQualityTimeStampValueInternal(ReadPointData wtPoint)
		{
			var wideTrackTag = GetWideTrackTag(wtPoint.TagId);
			if (wideTrackTag == null) return;

			// первый атрибут - Value
			SetQualityInternal(wideTrackTag.Name, (int)wtPoint.Quality);
			SetTimeStampInternal(wideTrackTag.Name, wtPoint.TimeStamp);
			SetTimeStampWtInternal(wideTrackTag.Name, wtPoint.TimeStampWt);

			// The Value type comes from the point's own tag type, not from the descriptor.
			AttributeValue valueAttributeValue = new AttributeValue(ConvertFromKeeperValueTypeToAttributeValue(wtPoint.TagType));
			valueAttributeValue.AsObject = wtPoint.Value;
			valueAttributeValue.Quality = (int)wtPoint.Quality;
			valueAttributeValue.LastChangingTime = wtPoint.TimeStamp.Ticks;
			SetValueInternal(wideTrackTag.Name, "Value", valueAttributeValue, true);

			foreach (var attribute in wtPoint.Attributes)
			{
				int i;
	
				if (!TryGetAttributeCollectionIndex(wideTrackTag, attribute.ID, out i))
				{
					WideTrackClientLog.Trace.TraceData(TraceEventType.Error, 0,
						string.Format(Strings.WTAttributeNotFound, wideTrackTag.Name, attribute.ID));
					continue;
				}

				AttributeDescriptor attributeDescriptor = wideTrackTag.AttributeDescriptors[i];
				valueAttributeValue = new AttributeValue(attributeDescriptor.ValueType);
				valueAttributeValue.AsObject = attribute.Value;
				valueAttributeValue.Quality = (int)wtPoint.Quality;
				valueAttributeValue.LastChangingTime = wtPoint.TimeStamp.Ticks;

				SetValueInternal(wideTrackTag.Name, attributeDescriptor.Name, valueAttributeValue, true);
			}
		}

		#region ICustomHistorySource Members

		/// <summary>
		/// Finds the tag by linear search over names and returns null for an unknown tag. It then
		/// looks for the attribute among the storage-attribute descriptors and returns a reader
		/// bound to the matching storage attribute id and type. An attribute name that matches
		/// nothing ends in an exception naming this connector.
		/// </summary>
		public IHistorySyncReader QueryHistorySyncReader(string tag, string attribute)
		{
			WideTrackTagDescriptor wideTrackTag = null;
			foreach (var wt in m_tagIdsToTagTagDescriptor.Values)
			{
				if (wt.Name.Equals(tag))
				{
					wideTrackTag = wt;
					break;
				}
			}
			if (wideTrackTag == null) return null;

			var tagId = wideTrackTag.WideTrackId;
			// Callers ask for "Value", but the descriptor for the point value is named "Item
			// Value".
			if (attribute == "Value")
			{
				attribute = "Item Value";
			}
			var isExistAttribute = false;
			var attributeId = -1;
			var attributeType = TagAttributeType.Float;
			for (int i = wideTrackTag.CountAttributes; i < wideTrackTag.AttributeDescriptors.Count; i++)
			{
				var attributeDescriptor = wideTrackTag.AttributeDescriptors[i];
				if (attributeDescriptor.Name.Equals(attribute))
				{
					// The descriptor position minus CountAttributes indexes WideTrackAttributes;
					// with CountAttributes 6, a match at position 7 uses WideTrackAttributes[1].
					// Descriptors past the end of that array are skipped.
					var index = i - wideTrackTag.CountAttributes;
					if (index >= wideTrackTag.WideTrackAttributes.Length) continue;

					var wideTrackAttribute = wideTrackTag.WideTrackAttributes[index];
					attributeId = wideTrackAttribute.Key;
					attributeType = wideTrackAttribute.Value;
					isExistAttribute = true;
					break;
				}
			}

			if (isExistAttribute)
			{
				return new WideTrackHistorySyncReader(this, tagId, attributeId, attributeType);
			}
			if (!isExistAttribute)
			{
				throw new Exception(StringUtilities.Format(Strings.InvalidAttributeName, m_fullName));
			}

			return null;
		}

		#endregion

		void Start()
		{			
			StartTimer();
		}

		void Stop()
		{
			m_isStop = true;
			StopTimer();
		}

		/// <summary>
		/// Descriptors that are not WideTrackTagDescriptor are skipped; if two descriptors share an
		/// id, the later one replaces the earlier.
		/// </summary>
		void FillTagInfo(ITaggedObject owner)
		{
			m_tagIdsToTagTagDescriptor = new Dictionary<int, WideTrackTagDescriptor>(owner.TagDescriptors.Count);
			foreach (var tagDescriptor in owner.TagDescriptors)
			{
				var wtDescriptor = tagDescriptor as WideTrackTagDescriptor;
				if (wtDescriptor == null) continue;
				m_tagIdsToTagTagDescriptor[wtDescriptor.WideTrackId] = wtDescriptor;
			}
		}

		/// <summary>
		/// Gives the four System attributes their initial values: the configured interval and
		/// refresh flag, an empty message and IsError false.
		/// </summary>
		void SetupSystemTag()
		{
			SetValueInternal("System", "ReadInterval", new AttributeValue(m_readInterval), true);
			SetValueInternal("System", "IsRefreshEnabled", new AttributeValue(m_isRefreshEnabled), true);
			SetValueInternal("System", "ErrorMessage", new AttributeValue(string.Empty), true);
			SetValueInternal("System", "IsError", new AttributeValue(false), true);
		}

		/// <summary>
		/// If refresh is disabled at start time, the timer is not started at all.
		/// </summary>
		void StartTimer()
		{
			if (!m_isRefreshEnabled) return;
			m_readTimer.Period = m_readInterval;
			m_readTimer.Start();
		}

		void StopTimer()
		{
			if (m_readTimer != null)
			{
				m_readTimer.Stop();
			}
		}

		/// <summary>
		/// IsError follows the message: any non-empty text sets it true and an empty string sets it
		/// false.
		/// </summary>
		internal void SetErrorMessage(string message)
		{
			SetValueInternal("System", "ErrorMessage", new AttributeValue(message), true);
			SetValueInternal("System", "IsError", new AttributeValue(message.Length!=0), true);
		}

		//поиск внутреннего идентификатора атрибута по его id
		static bool TryGetAttributeCollectionIndex(WideTrackTagDescriptor wideTrackTag, int attributeId, out int index)
		{
			// Returns the position in WideTrackAttributes shifted by CountAttributes, so the
			// result indexes AttributeDescriptors. With CountAttributes 6, a match at entry 2
			// gives 8. The first match wins; no match gives -1 and false.
			for (var i = 0; i < wideTrackTag.WideTrackAttributes.Length; i++)
			{
				if (attributeId != wideTrackTag.WideTrackAttributes[i].Key) continue;
				index = i + wideTrackTag.CountAttributes;
				return true;
			}
			index = -1;
			return false; 
		}

		/// <summary>
		/// DateTime maps to Double, and every type not listed maps to String.
		/// </summary>
		public AttributeValue.TypeCode ConvertFromKeeperValueTypeToAttributeValue(KeeperValueType keeperValueType)
		{
			switch (keeperValueType)
			{
				case KeeperValueType.Int:
					return AttributeValue.TypeCode.Int32;
				case KeeperValueType.Float:
					return AttributeValue.TypeCode.Single;
				case KeeperValueType.DateTime:
					return AttributeValue.TypeCode.Double;
				default:
					return AttributeValue.TypeCode.String;
			}
		}

		/// <summary>
		/// The same timestamp is written under both the plain and the '#'-prefixed attribute names.
		/// </summary>
		private void SetTimeStampInternal(string tagName, DateTime timeStamp)
		{
			SetValueInternal(tagName, "Time", new AttributeValue(timeStamp), true);
			SetValueInternal(tagName, "#TimeStamp", new AttributeValue(timeStamp), true);
		}

		private void SetTimeStampWtInternal(string tagName, DateTime timeStampWt)
		{
			SetValueInternal(tagName, "TimeStampWt", new AttributeValue(timeStampWt), true);
			SetValueInternal(tagName, "#TimeStampWt", new AttributeValue(timeStampWt), true);
		}

		/// <summary>
		/// Quality is written both as its visible name and as its number, each under a plain and a
		/// '#'-prefixed name.
		/// </summary>
		private void SetQualityInternal(string tagName, int quality)
		{
			SetValueInternal(tagName, "Quality", new AttributeValue(OPCQualityUtilities.GetQualityVisibleName(quality)), true);
			SetValueInternal(tagName, "QualityN", new AttributeValue(quality), true);
			SetValueInternal(tagName, "#Quality", new AttributeValue(OPCQualityUtilities.GetQualityVisibleName(quality)), true);
			SetValueInternal(tagName, "#QualityN", new AttributeValue(quality), true);
		}

		/// <summary>
		/// Returns null for an id that is not in the map; the miss is traced only when Information
		/// tracing is enabled.
		/// </summary>
		private WideTrackTagDescriptor GetWideTrackTag(int tagId)
		{
			WideTrackTagDescriptor wideTrackTag;
			if (!m_tagIdsToTagTagDescriptor.TryGetValue(tagId, out wideTrackTag))
			{
				if (WideTrackClientLog.Trace.Switch.ShouldTrace(TraceEventType.Information))
				{
					WideTrackClientLog.Trace.TraceData(TraceEventType.Information, 0,
						StringUtilities.Format(Strings.TagIdNotFound, tagId));
				}
				return null;
			}
			return wideTrackTag;
		}

		/// <summary>
		/// With DbAuthorization off, the stored string is used as is. Otherwise it is passed
		/// through the project cache helper when a project instance exists, and falls back to the
		/// raw string when none does.
		/// </summary>
		private static string FormatConnection(WideTrackConnectorObject connector)
		{
			if (!connector.DbAuthorization)
				return connector.ConnectionString;

			Project project = Project.Instance;
			if (project != null)
				return ProjectCacheHelper.FormatConnection(project.Cache, connector.ConnectionString);

			 return connector.ConnectionString;
		}
	}
}
