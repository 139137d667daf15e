/*
 * Builds a link to another desktop: GetNavigationUrl formats the Desktop.ashx template with
 * ProjectName and ToDesktopId, giving for example "~/Desktop.ashx?DataSource=P&DesktopId=D",
 * opened in the top window.
 */
using System;
using System.Collections.Generic;

namespace Ralvatix.SCADA.WebControl.Lib.HotSpots
{
    /// <summary>
    /// Переход на рабочий стол
    /// </summary>
    [Serializable]
    public sealed class ClickNavigationToDesktopAction : ClickNavigationAction
    {
        private const string DesktopPath = "~/Desktop.ashx?DataSource={0}&{1}";

        public override void CheckAction()
        {
            ConstraintUtilities.NotNullOrEmpty(this.Parameters["ProjectName"] as string, "Parameter - ProjectName");
        }

        public override IEnumerable<string> ValidateAction()
        {
            var list = new List<string>();
            // The cast unboxes, so ToDesktopId must hold a Guid; only Guid.Empty produces the
            // message.
            if ((Guid) this.Parameters["ToDesktopId"] == Guid.Empty)
            {
                list.Add("Не задан рабочий стол для перехода!");
            }
            return list;
        }

        public override string GetNavigationUrl()
        {
            return GetUrl();
        }

        private string GetUrl()
        {
            string parameter = "DesktopId=" + this.Parameters["ToDesktopId"];
            return string.Format(DesktopPath, this.Parameters["ProjectName"], parameter); 
        }

        public override string Target
        {
            get { return NavigateTarget._top.ToString(); }
        }
    }
}
