/*
 * Builds the link of a hot spot that replaces the presentation shown in the current region of the
 * current desktop, with Target taken from NavigateTarget._self. Parameters feed every step.
 * CheckAction tests the project name and source desktop, and ValidateAction collects messages for
 * absent link parameters. GetNavigationUrl combines the page name and toolbar value from
 * PresentationHandler.Create with a query string that holds all the parameters.
 */
using System;
using System.Collections.Generic;
using System.Text;

namespace Ralvatix.SCADA.WebControl.Lib.HotSpots
{
    /// <summary>
    /// Переход в текущем регионе в текущем рабочем столе
    /// </summary>
    [Serializable]
    public sealed class ClickNavigationOpenPresentationInCurrentRegionAction : ClickNavigationAction
    {
        public override void CheckAction()
        {
            // ProjectName is read with as, so a non-string value reaches the check as null.
            // FromDesktopId is unboxed, so it throws if null or not a Guid.
            ConstraintUtilities.NotNullOrEmpty(this.Parameters["ProjectName"] as string, "Parameter is null - ProjectName");
            ConstraintUtilities.GuidNotEmpty((Guid)this.Parameters["FromDesktopId"], "Parameter is null - DesktopId");
        }
        
        public override string GetNavigationUrl()
        {
            return GetUrl();
        }

        public override IEnumerable<string> ValidateAction()
        {
            var list = new List<string>();

            // A link with none of its five parts set gets a single message; a partial link gets
            // one newline-terminated message for each missing part.
            if (this.Parameters["Name"] == null && this.Parameters["Type"] == null &&
                this.Parameters["ProjectItemId"] == null && this.Parameters["TreeId"] == null &&
                this.Parameters["ObjectId"] == null)
            {
                list.Add("Не задана ссылка для открытия в регионе!");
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

            return list;
        }

        private string GetUrl()
        {
            return CreatePageUrl();
        }

        private string CreatePageUrl()
        {
            StringBuilder url = new StringBuilder();

            // The unboxing casts require Type, ProjectItemId, TreeId, ObjectId and FromDesktopId
            // to hold Guids, while the string casts accept null.
            PresentationHandler presentationHandler=
                PresentationHandler.Create((Guid)this.Parameters["Type"], (string)this.Parameters["Name"],
                                           (string)this.Parameters["ProjectName"], (Guid)this.Parameters["ProjectItemId"],
                                           (Guid)this.Parameters["TreeId"], (Guid)this.Parameters["ObjectId"],
                                           (Guid)this.Parameters["FromDesktopId"], (string) this.Parameters["ValueParameters"]);

            // The page name and a "?" come first. Because CreateUrl begins with "&", the result
            // reads like
            // "<page>?&ProjectName=P&Name=N&Type=...&ValueParameters=V&ShowToolBar=...".
            url.Append(presentationHandler.PresentationPageName + "?");
            url.Append(CreateUrl());
            url.Append("&ShowToolBar=");
            url.Append(presentationHandler.ShowToolBar);
            return url.ToString();
        }

        private string CreateUrl()
        {
            StringBuilder url = new StringBuilder();

            // Each key is written whether or not its value is set. Append(object) writes nothing
            // for null, so an absent entry shows as an empty value such as "&Name=". The order
            // here is the order of the parameters in the link.
            url.Append("&ProjectName=");
            url.Append(this.Parameters["ProjectName"]);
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
            url.Append("&DesktopId=");
            url.Append(this.Parameters["FromDesktopId"]);
            url.Append("&ValueParameters=");
            url.Append(this.Parameters["ValueParameters"]);
            return url.ToString();
        }
        public override string Target
        {
            get { return NavigateTarget._self.ToString(); }
        }
    }
}
