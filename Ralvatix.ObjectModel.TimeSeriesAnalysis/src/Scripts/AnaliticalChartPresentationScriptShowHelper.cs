/*
 * Opens a script editor for a script reference that is given as a dotted string in the context of
 * an analytical chart presentation. Script data source clients are handed to
 * ScriptDataSourceShowHelper. For any other client, the last dotted segment names a pen, which is
 * looked up in every trend of the active settings group that shares the client's name, and a
 * ScriptModuleEditor is opened on it.
 */
using Ralvatix.ObjectModel.DataSources.ScriptDataSource;
using Ralvatix.ObjectModel.ScriptManaging;
using Ralvatix.ObjectModel.TimeSeriesAnalysis.Chart;
using Ralvatix.ObjectModel.TimeSeriesAnalysis.Model;
using Ralvatix.ObjectModel.TimeSeriesAnalysis.Scripts.Design;
using Ralvatix.Tools.Scripting;
using Ralvatix.Tools.Scripting.BrowseScripts;

namespace Ralvatix.ObjectModel.TimeSeriesAnalysis.Scripts
{
    public class AnaliticalChartPresentationScriptShowHelper:IShowScriptHelper
    {
        public void ShowScript(IScriptModuleClient client, object addParam)
        {
            // addParam must be a non-empty string and the context must be a chart presentation;
            // otherwise nothing happens.
            if (client.Context != null && !string.IsNullOrEmpty(addParam as string))
            {
                var analyticalChartPresentation = client.Context as AnaliticalChartPresentation;
                if (analyticalChartPresentation!=null)
                {
                    if (client is ScriptDataSourceDescriptor)
                    {
                        var scriptDataSourceShowHelper = new ScriptDataSourceShowHelper();
                        scriptDataSourceShowHelper.ShowScript(client,addParam);
                        return;
                    }
                    // Only the last segment is used, so for "Group.Trend1.Pen1" the pen looked up
                    // is "Pen1".
                    string[] scriptData = addParam.ToString().Split('.');
                    
                    string scriptName = scriptData[scriptData.Length - 1];
                    foreach (Trend trend in analyticalChartPresentation.Chart.ActiveSettingsGroup.Trends)
                    {
                        // Here the client is expected to be a Trend; the cast throws for any other
                        // type.
                        if (string.Equals(trend.Name, ((Trend) client).Name))
                        {
                            // Pens that are not PenTrend instances come back as null and are
                            // skipped.
                            var penTrend = trend.Pens[scriptName] as PenTrend;
                            if (penTrend != null)
                            {
                                var moduleEditor = new ScriptModuleEditor();
                                moduleEditor.EditValue(penTrend);
                            }
                        }
                    }
                   
                }
               
            }

        }
    }
}
