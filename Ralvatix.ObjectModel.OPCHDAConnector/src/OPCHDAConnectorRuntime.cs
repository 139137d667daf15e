using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Text;
using System.Threading;
using Ralvatix.Clients.OPCHDAClient;
using Ralvatix.Clients.OPCHDAClient.SharedClient;
using Ralvatix.ObjectModel.HistoricalServiceInterfaces;
using Ralvatix.ObjectModel.OPCHDAConnector.ReserveSharedClient;
using Ralvatix.ObjectModel.OPCHDAConnector.TagManaging;
using Ralvatix.ObjectModel.ReservationManaging;
using Ralvatix.ObjectModel.TagManaging;
using Ralvatix.ObjectModel.Trees;
using Ralvatix.Tools;
using Ralvatix.Tools.Utilities;

namespace Ralvatix.ObjectModel.OPCHDAConnector
{
	/// <summary>
	/// Runtime of an OPC HDA connector: the node's DataAccess and its history source. Readers go
	/// to the server through 008's shared client, or, on the reserve (slave) side, to the partner
	/// project through ReserveOPCHDAClient.
	/// </summary>
	public sealed class OPCHDAConnectorRuntime : TaggedObjectRuntime, ICustomHistorySource2
	{
		#region Fields

		private const string SystemTagName = "System"; //NON-NLS

		private static int s_lastTransactionId;

		private readonly OPCHDAConnectorObject m_connector;
		private readonly List<IDisposable> m_readers = new List<IDisposable>();
		/// <summary>
		/// Tag name to the item id read from the server, after the tag-name parts are applied.
		/// </summary>
		private Dictionary<string, string> m_tagNameToItemId = new Dictionary<string, string>();

		#endregion


		#region Initialization

		public OPCHDAConnectorRuntime(TaggedObjectPrimaryTreeNode node)
			: base(node)
		{
			Constraints.CheckNotNull(node, "node"); //NON-NLS
			m_connector = (OPCHDAConnectorObject)((ITaggedObjectTreeNode)node).StoredObject;
			UpdateTagNameToItemId();
		}

		#endregion


		#region Properties

		public OPCHDAConnectorObject Connector
		{
			get { return m_connector; }
		}

		/// <summary>
		/// Readers from the partner project are used while this server is the reserve (slave).
		/// </summary>
		private bool IsReserve
		{
			get { return ReservationStatus == ServerStatusEnum.Slave; }
		}

		#endregion


		#region ICustomHistorySource2

		public bool IsAsyncSupported
		{
			get
			{
				return IsReserve
					? ReserveOPCHDAClient.IsAsyncSupported(m_connector.ServerId, m_connector.Computer)
					: OPCHDAClient.IsAsyncSupported(m_connector.ServerId, m_connector.Computer);
			}
		}

		public IHistorySyncReader QueryHistorySyncReader(string tag, string attribute)
		{
			string itemId = GetItemId(tag);
			if (itemId == null)
				return null;

			// The partner is asked by tag name: it finds the tag by that name and applies its own
			// tag-name parts.
			IHistorySyncReader reader = IsReserve
				? (IHistorySyncReader)new ReserveHistorySyncReader(this, tag)
				: new OPCHDAHistorySyncReader(this, itemId);
			lock (m_readers)
				m_readers.Add(reader);
			return reader;
		}

		public IHistoryAsyncReader QueryHistoryAsyncReader(string tag, string attribute)
		{
			string itemId = GetItemId(tag);
			if (itemId == null)
				return null;

			IHistoryAsyncReader reader = IsReserve
				? (IHistoryAsyncReader)new ReserveHistoryAsyncReader(this, tag)
				: new OPCHDAHistoryAsyncReader(this, itemId);
			lock (m_readers)
				m_readers.Add((IDisposable)reader);
			return reader;
		}

		#endregion


		#region Public interface

		/// <summary>
		/// A new transaction id for an async read, unique in the process.
		/// </summary>
		public static int QueryNextTransactionId()
		{
			return Interlocked.Increment(ref s_lastTransactionId);
		}

		/// <summary>
		/// Rebuilds the tag-to-item map with the connector's stored tag-name parts applied.
		/// </summary>
		public void UpdateTagNameToItemId()
		{
			bool isStart;
			KeyValuePair<string, string>[] pairs = ChangeTagNamesDialog.GetTagNamePartToChange(m_connector, out isStart);
			var map = new Dictionary<string, string>();
			foreach (TagDescriptor tagDescriptor in m_connector.TagDescriptors)
			{
				OPCHDATagDescriptor opcTag = tagDescriptor as OPCHDATagDescriptor;
				if (opcTag != null)
					map[opcTag.Name] = ChangeTagName(opcTag.OPCItemId, pairs);
			}
			m_tagNameToItemId = map;
		}

		/// <summary>
		/// Called by a reader when it is disposed.
		/// </summary>
		public void RemoveReader(IDisposable reader)
		{
			lock (m_readers)
				m_readers.Remove(reader);
		}

		/// <summary>
		/// Disposes every reader handed out so far.
		/// </summary>
		public void ClearingReaders()
		{
			IDisposable[] readers;
			lock (m_readers)
				readers = m_readers.ToArray();
			foreach (IDisposable reader in readers)
				reader.Dispose();
		}

		/// <summary>
		/// Shows a reader's error in the connector's System tag when it has one, and logs it.
		/// </summary>
		public void SetErrorMessage(Exception exception)
		{
			if (exception != null)
				OPCHDAClientLog.Trace.TraceData(TraceEventType.Error, 0, exception);
			if (!ValueExist(SystemTagName, "ErrorMessage")) //NON-NLS
				return;
			SetValueInternal(SystemTagName, "ErrorMessage", new AttributeValue(exception != null ? exception.Message : string.Empty), true); //NON-NLS
			SetValueInternal(SystemTagName, "IsError", new AttributeValue(exception != null), true); //NON-NLS
		}

		public override void Dispose()
		{
			ClearingReaders();
			base.Dispose();
		}

		#endregion


		#region Implementation

		private string GetItemId(string tag)
		{
			string itemId;
			if (m_tagNameToItemId.TryGetValue(tag, out itemId))
				return itemId;
			OPCHDATagDescriptor opcTag = m_connector.TagDescriptors[tag] as OPCHDATagDescriptor;
			return opcTag != null ? opcTag.OPCItemId : null;
		}

		/// <summary>
		/// Each pair (new part, separator) replaces the text before the next separator; a separator
		/// that is not found leaves the rest of the id as it is.
		/// </summary>
		private static string ChangeTagName(string itemId, KeyValuePair<string, string>[] pairs)
		{
			if (pairs == null || pairs.Length == 0)
				return itemId;
			var builder = new StringBuilder();
			int startIndex = 0;
			foreach (KeyValuePair<string, string> pair in pairs)
			{
				int index = itemId.IndexOf(pair.Value, startIndex, StringComparison.Ordinal);
				if (index == -1)
					return itemId;
				builder.Append(pair.Key).Append(pair.Value);
				startIndex = index + pair.Value.Length;
			}
			builder.Append(itemId.Substring(startIndex));
			return builder.ToString();
		}

		#endregion
	}
}
