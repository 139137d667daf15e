/*
 * Builds the link of a hot spot that jumps to another desktop and shows a presentation in one of
 * its regions, opening in the top window. GetUrl fills the Desktop.ashx template with the project,
 * target desktop and region, then appends the presentation query made by CreatePageUrl.
 * PresentationHandler is consulted only for the toolbar setting. ValidateAction reports missing
 * link parameters and the case where neither region nor target desktop is given, while CheckAction
 * tests the project name.
 */
using System;
using System.Collections.Generic;
using System.Text;

namespace Ralvatix.SCADA.WebControl.Lib.HotSpots
{
    /// <summary>
    /// Переход из другого рабочего стола в регион другого рабочего стола
    /// </summary>
    [Serializable]
    public sealed class ClickNavigationOpenPresentationInOtherRegionInOtherDesktopAction : ClickNavigationAction
    {
        /// <summary>
        /// Placeholders in order are the project name, target desktop, region to replace and
        /// presentation query. Because that query starts with "&amp;", the link contains
        /// "&amp;&amp;", as in
        /// "~/Desktop.ashx?DataSource=P&amp;DesktopId=D&amp;ReplaceRegionId=R&amp;&amp;Name=N&amp;Type=...&amp;ShowToolBar=...".
        /// </summary>
        private const string DesktopPath = "~/Desktop.ashx?DataSource={0}&DesktopId={1}&ReplaceRegionId={2}&{3}";

        public override void CheckAction()
        {
            ConstraintUtilities.NotNullOrEmpty(this.Parameters["ProjectName"] as string, "Parameter is null - ProjectName");
        }

        public override string GetNavigationUrl()
        {
            return GetUrl();
        }
        
        public override IEnumerable<string> ValidateAction()
        {
            var list = new List<string>();

            if (this.Parameters["Name"] == null && this.Parameters["Type"] == null &&
                this.Parameters["ProjectItemId"] == null && this.Parameters["TreeId"] == null &&
                this.Parameters["ObjectId"] == null)
            {
                // A link with none of its five parts set gets only this message; a partial one
                // gets a newline-terminated message for each absent part.
                list.Add("Не задан вид который необходимо открыть!");
            }
            else
            {
                if (this.Parameters["Name"] == null)
                {
                    list.Add("Параметр Name не задан" + Environment.NewLine);
                }

                if (this.Parameters["Type"] == null)
                {
                    list.Add("Параметр Type не задан" + Environment.NewLine);
                }

                if (this.Parameters["ProjectItemId"] == null)
                {
                    list.Add("Параметр ProjectItemId не задан" + Environment.NewLine);
                }

                if (this.Parameters["TreeId"] == null)
                {
                    list.Add("Параметр TreeId не задан" + Environment.NewLine);
                }

                if (this.Parameters["ObjectId"] == null)
                {
                    list.Add("Параметр ObjectId не задан" + Environment.NewLine);
                }
            }

            // Unlike the checks above, these casts unbox, so ReplaceRegionId and ToDesktopId must
            // hold Guids. The message appears only when both are Guid.Empty.
            if ((Guid)this.Parameters["ReplaceRegionId"] == Guid.Empty &&
                (Guid)this.Parameters["ToDesktopId"] == Guid.Empty)
            {
                list.Add("Не задан рабочий стол и регион!");
            }

            return list;
        }

        private string GetUrl()
        {
            string url = CreatePageUrl();
            // string.Format writes a null argument as an empty string, so a missing ProjectName
            // leaves "DataSource=" empty rather than failing.
            return string.Format(DesktopPath, this.Parameters["ProjectName"],
                                 this.Parameters["ToDesktopId"], this.Parameters["ReplaceRegionId"], url);
        }

        private string CreatePageUrl()
        {
            StringBuilder url = new StringBuilder();

            PresentationHandler presentationHandler = GetPresentationHandler();
                    // ProjectName, the desktop ids and ValueParameters are not written here. The
                    // desktop and region travel in the template, and ValueParameters reaches only
                    // PresentationHandler.Create.
                    url.Append("&Name=");
                    url.Append(this.Parameters["Name"]);
                    url.Append("&Type=");
                    url.Append(this.Parameters["Type"]);
                    url.Append("&ProjectItemId=");
                    url.Append(this.Parameters["ProjectItemId"]);
                    url.Append("&TreeId=");
                    url.Append(this.Parameters["TreeId"]);
                    url.Append("&ObjectId=");
                    url.Append(this.Parameters["ObjectId"]);
                    url.Append("&ShowToolBar=");
                    url.Append(presentationHandler.ShowToolBar);

            return url.ToString();
        }

        private PresentationHandler GetPresentationHandler()
        {
            // The handler receives ToDesktopId, the target desktop, where the other actions pass
            // FromDesktopId. All the Guid parameters must be set for the casts.
            return PresentationHandler.Create((Guid)this.Parameters["Type"], (string)this.Parameters["Name"],
                                              (string)this.Parameters["ProjectName"], 
                                              (Guid)this.Parameters["ProjectItemId"],
                                              (Guid)this.Parameters["TreeId"], (Guid)this.Parameters["ObjectId"],
                                              (Guid)this.Parameters["ToDesktopId"], (string) this.Parameters["ValueParameters"]);
        }

        public override string Target
        {
            get { return NavigateTarget._top.ToString(); }
        }
    }
}
