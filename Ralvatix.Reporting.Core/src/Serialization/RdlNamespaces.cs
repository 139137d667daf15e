/*
 * Holds, for use inside this assembly, the XML namespace URIs of the report definition schema and
 * of report designer elements.
 */
namespace Ralvatix.Reporting.Core.Serialization
{
	static class RdlNamespaces
	{
		public const string ReportDefinitionNamespace = "http://schemas.microsoft.com/sqlserver/reporting/2005/01/reportdefinition";
		public const string ReportDesignerNamespace = "http://schemas.microsoft.com/SQLServer/reporting/reportdesigner";
    }
}
