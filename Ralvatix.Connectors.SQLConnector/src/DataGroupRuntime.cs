/*
 * Keeps a DataTable filled from the data group's adapter and mirrors it into tags. Each row i
 * becomes a tag named TagNameTemplate plus i, with one attribute per column. A system tag carries
 * the commands, connection string, period, row and column counts and error texts. A timer thread
 * re-reads on each tick while refresh is enabled and the item is not stopped, and the Starting and
 * Stopping phases start and stop it. Any attribute write updates the matching row and, for
 * write-capable groups, pushes the table back through the adapter's Update, with m_syncRoot
 * serializing these writes against reads.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Data.Common;
using System.Runtime.CompilerServices;
using System.Windows.Forms;

using Ralvatix.ObjectModel;
using Ralvatix.ObjectModel.ProjectManaging;
using Ralvatix.ObjectModel.Trees;
using Ralvatix.Tools;
using Ralvatix.Tools.Synchronization;
using Ralvatix.Tools.Utilities;
using Ralvatix.Tools.Logging;
using System.Collections.Generic;

namespace Ralvatix.Connectors.SQLConnector
{
	/// <summary>
	/// Represents run-time component of <see cref="DataGroup"/> item.
	/// </summary>
	internal sealed class DataGroupRuntime : TaggedObjectRuntime
	{
		/// <summary>
		/// Mirrors the group's refresh setting; while it is false, StartTimer starts nothing and
		/// OnReadTimer skips the read.
		/// </summary>
		private bool m_isRefreshEnabled;
		/// <summary>
		/// Set by Stop and cleared by Start, so a tick that arrives after Stop does not read.
		/// </summary>
		private bool m_isStop;

		private readonly TimerThread m_readTimer;
		private readonly DataGroup m_dataGroup;
		private DataTable m_dataTable;
		/// <summary>
		/// Maps row tag names to row indexes in m_dataTable; it is rebuilt on every ReadData, so
		/// tag TagNameTemplate + i always points at row i of the last fill.
		/// </summary>
		private Dictionary<string, int> m_tagMap;
		private object m_syncRoot = new object();

		/// <summary>
		/// Initializes a new instance of the <see cref="DataGroupRuntime"/> class.
		/// </summary>
		/// <param name="node"><see cref="TaggedObjectPrimaryTreeNode"/>, containing this runtime object.</param>
		public DataGroupRuntime(TaggedObjectPrimaryTreeNode node)
			: base(node)
		{
			Constraints.CheckNotNull(node, "node");

			// The node must hold a DataGroup: the cast throws if node is not a
			// TaggedObjectHolderTreeNode, and any other stored object raises
			// SQLConnectorException.
			m_dataGroup = ((TaggedObjectHolderTreeNode)node).StoredObject as DataGroup;
			if (m_dataGroup == null)
			{
				throw new SQLConnectorException("Failed to get DataGroup!");
			}

			m_readTimer = new TimerThread(StringUtilities.Format("Ralvatix.Connectors.SQLConnector.DataGroupRuntime[{0}] - Read", m_dataGroup.ProjectItem.Name + "." + m_dataGroup.FullName));
			m_isRefreshEnabled = m_dataGroup.IsRefreshEnabled;
			m_tagMap = new Dictionary<string, int>();

			// Only read-capable groups hook the tick handler; for OnlyWrite groups Start may still
			// run the timer, but its ticks reach no handler.
			if (m_dataGroup.DataFlowDirection == DataFlowDirection.OnlyRead || m_dataGroup.DataFlowDirection == DataFlowDirection.ReadAndWrite)
			{
				m_readTimer.Tick += OnReadTimer;
			}

			m_dataTable = new DataTable(m_dataGroup.Name);

			// The first fill runs in the constructor, so the tags and the table hold a snapshot
			// before the timer ever runs.
			ReadData();
			SetupSystemTag();
		}

		/// <summary>
		/// Gets DataTable
		/// </summary>
		[Browsable(false)]
		public DataTable DataTable
		{
			[MethodImpl(MethodImplOptions.Synchronized)]
			get { return m_dataTable; }
		}

		/// <summary>
		/// Copies the group's configuration into system tag attributes once, at construction.
		/// </summary>
		private void SetupSystemTag()
		{
			SetValueInternal(DataGroup.SystemTagName, DataGroup.SelectCommandTextAttributeName, new AttributeValue(m_dataGroup.SelectCommandText), false);
			SetValueInternal(DataGroup.SystemTagName, DataGroup.UpdateCommandTextAttributeName, new AttributeValue(m_dataGroup.UpdateCommandText), false);
			SetValueInternal(DataGroup.SystemTagName, DataGroup.ConnectionStringAttributeName, new AttributeValue(m_dataGroup.Connector.ConnectionString), false);
			SetValueInternal(DataGroup.SystemTagName, DataGroup.PoolingPeriodAttributeName, new AttributeValue(m_dataGroup.PoolingPeriod), false);
		}

		protected override void OnDesignModeChanging(ProjectItemState phase)
		{
			base.OnDesignModeChanging(phase);
			if (phase == ProjectItemState.Starting)
			{
				Start();
			}
			if (phase == ProjectItemState.Stopping)
			{
				Stop();
			}
		}

		protected override void OnAttributeValueSetting(string tagName, string attributeName, AttributeValue value)
		{
			Constraints.CheckNotNull(tagName, "tagName");
			Constraints.CheckNotNull(attributeName, "attributeName");

			if (tagName.Equals(DataGroup.SystemTagName))
			{
				if (attributeName.Equals(DataGroup.PoolingPeriodAttributeName))
				{
					// The group is written only when the value differs, but the timer period is
					// reset on every write; writing 500 when it is already 500 still sets Period
					// to 500.
					if (m_dataGroup.PoolingPeriod != value.AsInt32)
					{
						m_dataGroup.PoolingPeriod = value.AsInt32;
					}
					m_readTimer.Period = m_dataGroup.PoolingPeriod;
				}

				// A false-to-true change while not stopped starts the timer at once; turning
				// refresh off does not stop the timer, it only makes OnReadTimer skip reads.
				if (attributeName.Equals("IsRefreshEnabled"))
				{
					bool wasRefreshEnabled = m_isRefreshEnabled;
					m_isRefreshEnabled = value.AsBoolean;
					if (!wasRefreshEnabled && m_isRefreshEnabled && !m_isStop)
					{
						StartTimer(m_dataGroup.PoolingPeriod);
					}
				}

			}

			lock (m_syncRoot)
			{
				// update one row at least
				int index;
				if (m_dataTable != null)
				{
					// Only tags found in m_tagMap change a table cell; system and unknown tags go
					// straight to the update step. A column name missing from the table makes the
					// indexer throw, which is logged and swallowed.
					if (m_tagMap.TryGetValue(tagName, out index))
					{
						DataRow dataRow = m_dataTable.Rows[index];

						try
						{
							dataRow[attributeName] = value.AsObject;
						}
						catch (Exception exception)
						{
							Log.TraceError(SQLConnector.Trace, exception);
						}
					}

					// For write-capable groups the whole table goes through a fresh adapter's
					// Update; success clears UpdateError, and failure stores the exception message
					// there and logs a warning.
					if (m_dataGroup.DataFlowDirection == DataFlowDirection.OnlyWrite ||
						m_dataGroup.DataFlowDirection == DataFlowDirection.ReadAndWrite)
					{
						using (DbDataAdapter dataAdapter = m_dataGroup.CreateAdapter())
						{
							try
							{
								// A non-zero row count returns at once, after the update error
								// attribute has been cleared.
								int result = dataAdapter.Update(m_dataTable);

								//clear all errors
								SetValueInternal(DataGroup.SystemTagName, DataGroup.UpdateErrorAttributeName, new AttributeValue(String.Empty), false);

								if (result != 0)
								{
									return;
								}

							}
							catch (Exception exception)
							{
								SetValueInternal(DataGroup.SystemTagName, DataGroup.UpdateErrorAttributeName, new AttributeValue(exception.Message), false);
								Log.TraceWarning(SQLConnector.Trace, exception);
							}
						}
					}


				}
			}

		}

		private void Stop()
		{
			m_isStop = true;
			StopTimer();
		}

		private void Start()
		{
			m_isStop = false;
			StartTimer(m_dataGroup.PoolingPeriod);
		}

		/// <summary>
		/// Nothing starts while refresh is disabled; m_isRefreshEnabled is not read again here
		/// until the next Start or until refresh is enabled through the system tag.
		/// </summary>
		private void StartTimer(int interval)
		{
			if (m_isRefreshEnabled)
			{
				// The period is set before Start so the first interval uses the value just passed.
				m_readTimer.Period = interval;
				m_readTimer.Start();
			}
		}

		private void StopTimer()
		{
			if (m_readTimer != null)
			{
				m_readTimer.Stop();
			}
		}

		private void OnReadTimer(object sender, EventArgs e)
		{
			// Guards against ticks that arrive after Stop or while refresh is disabled.
			if (m_isRefreshEnabled == false || m_isStop)
			{
				return;
			}

			ReadData();
		}

		private void ReadData()
		{
			// A new adapter is created for each read, outside the lock, and disposed once the lock
			// is released.
			using (DbDataAdapter dataAdapter = m_dataGroup.CreateAdapter())
			{
				lock(m_syncRoot)
				{
					if (m_dataTable != null)
					{
						// The map and the table are cleared before Fill, so after a failed fill
						// both may be empty or partial, while row tags from the previous read keep
						// their last values.
						m_tagMap.Clear();

						try
						{
							m_dataTable.Clear();

							dataAdapter.Fill(m_dataTable);

							//read data into tags
							for (int i = 0; i < m_dataTable.Rows.Count; i++)
							{
								DataRow currentRow = m_dataTable.Rows[i];

								// For example, the third row (i = 2) becomes TagNameTemplate +
								// "2". Each of its columns becomes an attribute, with DBNull
								// written as 0.
								String tagName = DataGroup.TagNameTemplate + i;
								m_tagMap.Add(tagName, i);
								foreach (DataColumn dataColumn in currentRow.Table.Columns)
								{
									String attName = dataColumn.ColumnName;
									SetValueInternal(tagName, attName, new AttributeValue(currentRow[attName] == DBNull.Value ? 0 : currentRow[attName]), false);
								}
							}

							// update system tag
							SetValueInternal(DataGroup.SystemTagName, DataGroup.SelectErrorAttributeName, new AttributeValue(String.Empty), false);
							// On success SelectError is cleared and the row and column counts are
							// published; on failure only SelectError is set, to the exception
							// message.
							SetValueInternal(DataGroup.SystemTagName, DataGroup.RowCountAttributeName, new AttributeValue(m_dataTable.Rows.Count), false);
							SetValueInternal(DataGroup.SystemTagName, DataGroup.ColumnCountAttributeName, new AttributeValue(m_dataTable.Columns.Count), false);
						}
						catch (Exception exception)
						{
							SetValueInternal(DataGroup.SystemTagName, DataGroup.SelectErrorAttributeName, new AttributeValue(exception.Message), false);
							Log.TraceWarning(SQLConnector.Trace, exception);
						}
					}
				}
			}
		}


		public override void Dispose()
		{
			base.Dispose();

			if (m_readTimer != null)
			{
				// The handler is removed under the same direction test used to add it in the
				// constructor; then the timer and the table are disposed.
				if (m_dataGroup.DataFlowDirection == DataFlowDirection.OnlyRead ||
					m_dataGroup.DataFlowDirection == DataFlowDirection.ReadAndWrite)
				{
					m_readTimer.Tick -= OnReadTimer;
				}
				m_readTimer.Dispose();
			}

			if (m_dataTable != null)
			{
				m_dataTable.Dispose();
			}


		}
	}
}
