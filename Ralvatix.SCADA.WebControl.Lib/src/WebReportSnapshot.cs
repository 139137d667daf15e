namespace Ralvatix.SCADA.WebControl.Lib
{
	using System;
	using System.Data;

	using Ralvatix.SCADA.WebControl.Lib.Parameters;

	/// <summary>
	/// Снимок данных отчета: таблицы источников данных и параметры.
	/// </summary>
	[Serializable]
	public class WebReportSnapshot
	{
		public WebReportSnapshot(WebReportDataSource[] dataSources, WebParameter[] parameters)
		{
			DataSources = dataSources;
			Parameters = parameters;
		}

		public WebReportDataSource[] DataSources { get; private set; }

		public WebParameter[] Parameters { get; private set; }
	}

	/// <summary>
	/// Именованная таблица данных отчета.
	/// </summary>
	[Serializable]
	public class WebReportDataSource
	{
		public WebReportDataSource(string name, DataTable value)
		{
			Name = name;
			Value = value;
		}

		public string Name { get; private set; }

		public DataTable Value { get; private set; }
	}
}
