using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.Runtime.InteropServices;
using Ralvatix.Clients.OPCClient;
using Ralvatix.Clients.OPCDAClient;
using Ralvatix.Clients.OPCDAClient.SharedClient;
using Ralvatix.ObjectModel.OPCDAConnector.Resources;
using Ralvatix.ObjectModel.OPCDAConnector.TagManaging;
using Ralvatix.ObjectModel.ReservationManaging;
using Ralvatix.ObjectModel.TagManaging;
using Ralvatix.ObjectModel.Trees;
using Ralvatix.Tools;
using Ralvatix.Tools.Logging;
using Ralvatix.Tools.Utilities;

namespace Ralvatix.ObjectModel.OPCDAConnector
{
	/// <summary>
	/// Runtime of one OPC DA group: its items go through 007's shared client, values come back
	/// through IOPCDAClientCallback and tag writes go to WriteItems.
	/// </summary>
	internal class OPCDAGroupRuntime : TaggedObjectRuntime, IOPCDAClientCallback
	{
		#region Fields

		private readonly OPCDAGroup m_group;
		private readonly object m_syncObject = new object();
		private OPCDAClientGroup m_clientGroup;
		/// <summary>
		/// Item id as sent to the server (after the tag-name parts are applied) to the tag name.
		/// </summary>
		private readonly Dictionary<string, OPCDATagDescriptor> m_itemToTag = new Dictionary<string, OPCDATagDescriptor>();
		private readonly Dictionary<string, string> m_tagToItem = new Dictionary<string, string>();

		#endregion


		#region Initialization

		public OPCDAGroupRuntime(TaggedObjectPrimaryTreeNode node)
			: base(node)
		{
			Constraints.CheckNotNull(node, "node"); //NON-NLS
			m_group = ((ITaggedObjectTreeNode)node).StoredObject as OPCDAGroup;
			if (m_group == null)
				throw new OPCException(Strings.FailedToGetOPCDAGroupRuntime);
		}

		#endregion


		#region Public interface

		/// <summary>
		/// Adds the group's items to the shared client of the connector's server. Nothing is added
		/// while refresh is off or the group has no items. False when the server refused the group.
		/// </summary>
		public bool Start(OPCDAConnectorObject connector, KeyValuePair<string, string>[] tagNamesChangeSettings)
		{
			Constraints.CheckNotNull(connector, "connector"); //NON-NLS
			if (!m_group.IsRefreshEnabled)
				return true;

			var items = new List<ItemToAdd>();
			lock (m_syncObject)
			{
				if (m_clientGroup != null)
					return true;
				m_itemToTag.Clear();
				m_tagToItem.Clear();
				foreach (TagDescriptor tagDescriptor in m_group.TagDescriptors)
				{
					OPCDATagDescriptor opcTag = tagDescriptor as OPCDATagDescriptor;
					if (opcTag == null)
						continue;
					string itemId = Utilities.ChangeTagNameIfRequed(opcTag.OPCItem.ItemId, tagNamesChangeSettings);
					m_itemToTag[itemId] = opcTag;
					m_tagToItem[opcTag.Name] = itemId;
					items.Add(new ItemToAdd { ItemId = itemId, AccessPath = opcTag.OPCItem.AccessPath ?? string.Empty, RequestedDataType = opcTag.OPCItem.RequestedDataType });
				}
			}
			if (items.Count == 0)
				return true;

			var data = new OPCDAClientGroupData
			{
				ServerId = connector.ServerId,
				ComputerName = connector.Computer,
				ServerCheckPeriod = connector.CheckServerPeriod,
				Name = m_group.FullName,
				UpdateRate = m_group.ReadInterval,
				Deadband = m_group.DeadBand,
				AttributesUpdateRate = m_group.ReadAttributesInterval,
				IsLoadAttributesOnStart = m_group.IsInitialRefreshAttributesEnabled,
				IsUpdateAttributes = m_group.IsRefreshAttributesEnabled,
				DataSource = m_group.DataSourceType,
				LangId = m_group.LangIdAsInt,
				IsTryAsync = m_group.IsAsyncRead,
				Items = items.ToArray(),
				Callback = this
			};
			try
			{
				OPCDAClientGroup clientGroup = OPCDAClient.AddGroup(data);
				lock (m_syncObject)
					m_clientGroup = clientGroup;
				SetErrorMessage(null);
				return true;
			}
			catch (Exception exception)
			{
				SetErrorMessage(exception);
				return false;
			}
		}

		public void Stop()
		{
			StopGroupGettingData();
		}

		/// <summary>
		/// Releases the group in the shared client; the tags keep their last values.
		/// </summary>
		public void StopGroupGettingData()
		{
			OPCDAClientGroup clientGroup;
			lock (m_syncObject)
			{
				clientGroup = m_clientGroup;
				m_clientGroup = null;
			}
			if (clientGroup != null)
				clientGroup.Dispose();
		}

		/// <summary>
		/// Validates the group's items on a temporary server group. True when every item is valid.
		/// </summary>
		public bool ValidateTags(OPCDAConnectorObject connector)
		{
			OPCItem[] items = m_group.GetOPCItems();
			if (items.Length == 0)
				return true;
			try
			{
				using (OPCServer server = connector.ServerId != Guid.Empty
					? new OPCServer(connector.ServerId, connector.Computer)
					: new OPCServer(connector.ServerName, connector.Computer))
				using (OPCGroup group = server.AddOPCGroup(Guid.NewGuid().ToString(), false, m_group.ReadInterval, m_group.DeadBand, m_group.LangIdAsInt))
				{
					foreach (OPCItemResult result in group.ValidateItems(items))
					{
						if (result.ErrorCode != 0)
							return false;
					}
				}
				return true;
			}
			catch (Exception exception)
			{
				SetErrorMessage(exception);
				return false;
			}
		}

		/// <summary>
		/// Gives every item tag its starting state: bad quality until the server answers.
		/// </summary>
		public void SetupDefaultValues(bool isStart)
		{
			if (!isStart)
				return;
			SetStopState();
		}

		public bool GetRefreshStatus()
		{
			return m_group.IsRefreshEnabled;
		}

		/// <summary>
		/// Puts every item tag into the not-working state: bad quality, no error code.
		/// </summary>
		public void SetStopState()
		{
			foreach (TagDescriptor tagDescriptor in m_group.TagDescriptors)
			{
				if (!(tagDescriptor is OPCDATagDescriptor))
					continue;
				SetValueInternal(tagDescriptor.Name, "QualityN", new AttributeValue((int)OPCQuality.Bad), true);
				SetValueInternal(tagDescriptor.Name, "Quality", new AttributeValue(OPCQualityUtilities.GetQualityVisibleName((int)OPCQuality.Bad)), true);
			}
		}

		public bool CheckOwnerNameInternal(string ownerName)
		{
			return string.Equals(m_group.FullName, ownerName, StringComparison.Ordinal);
		}

		public void GetNewDataInternal(List<string> tagsName, out List<TagAttributeValues> attributeValues)
		{
			attributeValues = new List<TagAttributeValues>();
			foreach (string tagName in tagsName)
			{
				if (!(m_group.TagDescriptors[tagName] is OPCDATagDescriptor))
					continue;
				attributeValues.Add(new TagAttributeValues(tagName,
					GetValue(tagName, "Error"),
					GetValue(tagName, "Quality"),
					GetValue(tagName, "QualityN"),
					GetValue(tagName, "Time"),
					GetValue(tagName, "Value")));
			}
		}

		/// <summary>
		/// One hash per tag over its item id as sent to the server, so the partner can see that
		/// both sides read the same items.
		/// </summary>
		public void GetItemsHashCodesInternal(out ObjectItemsHashCodes itemsHashCodes, KeyValuePair<string, string>[] tagNamesChangeSettings)
		{
			var hashCodes = new Dictionary<string, int>();
			foreach (TagDescriptor tagDescriptor in m_group.TagDescriptors)
			{
				OPCDATagDescriptor opcTag = tagDescriptor as OPCDATagDescriptor;
				if (opcTag != null)
					hashCodes[opcTag.Name] = Utilities.ChangeTagNameIfRequed(opcTag.OPCItem.ItemId, tagNamesChangeSettings).GetHashCode();
			}
			itemsHashCodes = new ObjectItemsHashCodes(m_group.FullName, hashCodes);
		}

		public void SetErrorMessage(Exception exception)
		{
			if (exception != null)
				Log.TraceError(OPCClientLog.Trace, exception);
		}

		public override void Dispose()
		{
			StopGroupGettingData();
			base.Dispose();
		}

		#endregion


		#region Tag writes

		/// <summary>
		/// A new Value of an item tag goes to the server; the result lands in WriteError.
		/// </summary>
		protected override void OnAttributeValueSetting(string tagName, string attributeName, AttributeValue value)
		{
			base.OnAttributeValueSetting(tagName, attributeName, value);
			if (attributeName != "Value") //NON-NLS
				return;

			OPCDAClientGroup clientGroup;
			string itemId;
			lock (m_syncObject)
			{
				clientGroup = m_clientGroup;
				if (clientGroup == null || !m_tagToItem.TryGetValue(tagName, out itemId))
					return;
			}
			int[] errors = clientGroup.WriteItems(new[] { new ItemData { ItemId = itemId, Value = value.AsObject } });
			int error = errors != null && errors.Length != 0 ? errors[0] : 1;
			SetValueInternal(tagName, "WriteError", new AttributeValue(error), true);
		}

		#endregion


		#region IOPCDAClientCallback

		void IOPCDAClientCallback.OnItemsAdded(IEnumerable<ItemAddResult> results)
		{
			foreach (ItemAddResult result in results)
			{
				OPCDATagDescriptor tag;
				lock (m_syncObject)
				{
					if (!m_itemToTag.TryGetValue(result.ItemId, out tag))
						continue;
				}
				SetValueInternal(tag.Name, "Error", new AttributeValue(result.ErrorCode), true);
			}
		}

		void IOPCDAClientCallback.OnItemsChanged(IEnumerable<ItemData> data, int quality, int errorCode, Exception exception)
		{
			if (exception != null)
				SetErrorMessage(exception);
			// Without data (the server is lost) the quality and error go to every item.
			if (data == null)
			{
				lock (m_syncObject)
					data = new List<ItemData>(System.Linq.Enumerable.Select(m_itemToTag.Keys, itemId => new ItemData { ItemId = itemId, Timestamp = DateTime.UtcNow }));
			}
			foreach (ItemData item in data)
			{
				OPCDATagDescriptor tag;
				lock (m_syncObject)
				{
					if (!m_itemToTag.TryGetValue(item.ItemId, out tag))
						continue;
				}
				int itemQuality = exception != null ? quality : item.Quality;
				SetValueInternal(tag.Name, "Time", new AttributeValue(item.Timestamp), true);
				SetValueInternal(tag.Name, "QualityN", new AttributeValue(itemQuality), true);
				SetValueInternal(tag.Name, "Quality", new AttributeValue(OPCQualityUtilities.GetQualityVisibleName(itemQuality)), true);
				SetValueInternal(tag.Name, "Error", new AttributeValue(exception != null ? errorCode : item.ErrorCode), true);
				if (item.Value != null)
					SetValueInternal(tag.Name, "Value", new AttributeValue(item.Value), true);
			}
		}

		void IOPCDAClientCallback.OnAttributesChanged(IEnumerable<AttributesData> data, Exception exception)
		{
			if (exception != null)
			{
				SetErrorMessage(exception);
				return;
			}
			foreach (AttributesData item in data)
			{
				OPCDATagDescriptor tag;
				lock (m_syncObject)
				{
					if (!m_itemToTag.TryGetValue(item.ItemId, out tag))
						continue;
				}
				foreach (AttributeData attribute in item.Attributes)
				{
					foreach (AttributeInfo info in tag.Attributes)
					{
						if (info.Id == attribute.Id && attribute.ErrorCode == 0 && attribute.Value != null)
							SetValueInternal(tag.Name, info.Name, new AttributeValue(attribute.Value), true);
					}
				}
			}
		}

		void IOPCDAClientCallback.OnError(Exception exception)
		{
			SetErrorMessage(exception);
		}

		#endregion
	}
}
