/*
 * Designer commands that show the properties, data sources or parameters windows.
 */
namespace Ralvatix.Reporting.Designer.Designer
{
    public enum DesignerCommand
    {
        ShowPropertiesWindow,
        OpenDataSourcesWindow,
        OpenParametersWindow,
    }
}
