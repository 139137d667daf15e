using System;
using System.Data;

using Ralvatix.Tools;
using Ralvatix.Tools.DataSources;
using Ralvatix.Tools.Parameters;


namespace Ralvatix.ObjectModel.DataSources.ScriptDataSource
{
	/// <summary>
	/// Источник данных, получение данных из скрипта.
	/// </summary>
	sealed class ScriptDataSource : DataSource
	{
		#region Поля и свойства
		/// <summary>
		/// Получение информации скриптом.
		/// </summary>
		IDataSourceScript m_dataSourceScript;
		#endregion

		#region Конструкторы
		/// <summary>
		/// Создает экземпляр источника данных из скрипта <see cref="ScriptDataSource"/>.
		/// </summary>
		/// <param name="dataSourceDescriptor">Описатель источника данных.</param>
		/// <param name="dataRuntimeProvider">An <see cref="IDataSourcesAndParametersRuntimeProvider"/> to associate 
		/// with this <see cref="DataSource"/>.</param>
		/// <param name="dataSourceScript">Descendant <see cref="IDataSourceScript"/> to associate with this
		/// <see cref="ScriptDataSource"/>.</param>
		public ScriptDataSource(
			DataSourceDescriptor dataSourceDescriptor,
			IDataSourcesAndParametersRuntimeProvider dataRuntimeProvider,
			IDataSourceScript dataSourceScript)
			: base(dataSourceDescriptor, dataRuntimeProvider)
		{
			m_dataSourceScript = dataSourceScript;
		}
		#endregion

		#region Реализация DataSource
		/// <summary>
		/// Получить данные источника в виде <see cref="DataTable"/>.
		/// </summary>
		/// <param name="parameters">Значения параметров, которые могут быть переданы источнику данных для запроса данных.</param>
		/// <returns>Возвращает <see cref="DataTable"/>.</returns>
		protected override DataTable QueryData(ParameterValuesCollection parameters)
		{
			try
			{
				// Cloning the schema gives an empty table with the descriptor's columns, so the
				// script fills a new table on every call.
				var resultTable = DataSourceDescriptor.QuerySchema().Clone();
				// Without a script the caller still gets the empty, correctly shaped table, not
				// null.
				if(m_dataSourceScript != null)
					m_dataSourceScript.QueryData((ScriptDataSourceDescriptor)DataSourceDescriptor, resultTable, parameters);
				return resultTable;
			}
			catch(Exception exc)
			{
				// Any failure, whether in the schema or in the script, is logged as an error and
				// returns null, so callers must handle null.
				ObjectModelLog.Trace.TraceData(
					System.Diagnostics.TraceEventType.Error, 
					0,
					exc);
				return null;
			}
		}

		/// <summary>
		/// Освободить ресурсы.
		/// </summary>
		public override void Dispose()
		{
			base.Dispose();

			if(m_dataSourceScript != null)
				m_dataSourceScript.Dispose();
			// The reference is dropped so a later QueryData returns an empty table and a second
			// Dispose does not dispose the script twice.
			m_dataSourceScript = null;
		}
		#endregion
	}
}
