/*
 * Runtime data source for SQL connector descriptors that reads rows through a data adapter built
 * from the descriptor and writes by running that adapter's update command. Both paths first pass
 * the descriptor's command parameters and the given values to
 * SqlConnectorCommandHelper.CreateCommandRuntime. The constructor subscribes to the value behind
 * InitWriteArgumentBinding, when it has a locator, so that a change of that value calls
 * UpdateTable(null). Dispose unsubscribes and disconnects from the bind manager. Query and update
 * failures are traced as errors, not thrown.
 */
using System;
using System.Data;
using System.Data.Common;

using Ralvatix.Tools.DataSources;
using Ralvatix.Tools.Binding;
using Ralvatix.Tools.Parameters;
using Ralvatix.Tools.Utilities;


namespace Ralvatix.ObjectModel.SQLConnector.DataSources
{
	sealed class SqlConnectorDataSource : DataSource, IValueChangedCallback
	{
		BoundValue m_boundValue;

		public SqlConnectorDataSource(DataSourceDescriptor dataSourceDescriptor, IDataSourcesAndParametersRuntimeProvider dataSourcesProvider)
			: base(dataSourceDescriptor, dataSourcesProvider) { AdviseArgument(); }

		SqlConnectorDataSourceDescriptor Descriptor { get { return (SqlConnectorDataSourceDescriptor)DataSourceDescriptor; } }

		protected override DataTable QueryData(ParameterValuesCollection parameters)
		{
			// The table takes the descriptor's TableName, and Fill adds the columns and rows to
			// it.
			DataTable result = new DataTable(Descriptor.TableName);
			try {
				using (DbDataAdapter adapter = SqlConnectorCommandHelper.CreateAdapter(Descriptor)) {
					SqlConnectorCommandHelper.CreateCommandRuntime(adapter.SelectCommand, Descriptor.SelectCommandParameters, parameters);
					adapter.Fill(result);
				}
				return result;
			}
			catch (Exception ex) {
				SQLConnector.Trace.TraceData(System.Diagnostics.TraceEventType.Error, 0, ex);
				// A failure at any step, including connection or command errors, yields null
				// instead of a partly filled table.
				return null;
			}
		}

		protected override void UpdateData(DataTable table, ParameterValuesCollection parameters)
		{
			// Declared outside the try so the finally block can still close its connection when
			// execution throws.
			IDbCommand updateCommand = null;
			try {
				using (DbDataAdapter adapter = SqlConnectorCommandHelper.CreateAdapter(Descriptor)) {
					SqlConnectorCommandHelper.CreateCommandRuntime(adapter.UpdateCommand, Descriptor.UpdateCommandParameters, parameters);
					updateCommand = adapter.UpdateCommand;
					// Only a connection that is not open gets opened here, and the finally block
					// closes it again.
					if (updateCommand.Connection.State != ConnectionState.Open)
						updateCommand.Connection.Open();
					adapter.UpdateCommand.ExecuteNonQuery();
				}
				// Change notification is raised only when the command ran without throwing.
				base.OnDataChanged();
			}
			catch (Exception ex) {
				SQLConnector.Trace.TraceData(System.Diagnostics.TraceEventType.Error, 0, ex);
			}
			finally {
				if (updateCommand != null && updateCommand.Connection.State == ConnectionState.Open)
					updateCommand.Connection.Close();
			}
		}

		public override void Dispose() { UnadviseArgument(); }

		#region IValueChangedCallback Members

		/// <summary>
		/// A change of the bound write argument refreshes the table, passing null as the parameter
		/// values.
		/// </summary>
		public void OnAttributeChanged(BoundValue sender) { base.UpdateTable(null); }

		#endregion

		void AdviseArgument()
		{
			ObjectBinder initWriteArgumentBinding = Descriptor.InitWriteArgumentBinding;
			// With no binding or no locator there is nothing to watch, and m_boundValue stays
			// null, which makes UnadviseArgument return at once.
			if (initWriteArgumentBinding == null || initWriteArgumentBinding.Locator == null)
				return;
			m_boundValue = initWriteArgumentBinding.ConnectToBindManager(base.DataSourceDescriptor.Owner);
			if (m_boundValue != null)
				m_boundValue.Advise(this);
			else
				SQLConnector.Trace.TraceData(System.Diagnostics.TraceEventType.Warning, 0, StringUtilities.Format(Resources.Strings.ArgumentNotFound,
					initWriteArgumentBinding.Locator.SavedHintPath, base.Name));
		}

		void UnadviseArgument()
		{
			if (m_boundValue == null)
				return;
			m_boundValue.Unadvise(this);
			ObjectBinder initWriteArgumentBinding = Descriptor.InitWriteArgumentBinding;
			if (initWriteArgumentBinding != null && initWriteArgumentBinding.Locator != null)
				initWriteArgumentBinding.DisconnectFromBindManager(base.DataSourceDescriptor.Owner);
			// Cleared so that a second Dispose stops at the null check.
			m_boundValue = null;
		}
	}
}
