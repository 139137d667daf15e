/*
 * Builds the navigation link of a hot spot that opens a presentation in a new browser window.
 * Every input comes from the Parameters collection. CheckAction tests the project name and the
 * source desktop, and ValidateAction lists messages for missing link parameters. GetNavigationUrl
 * asks PresentationHandler.Create for the page name and toolbar setting, then writes every
 * parameter into the query string. Target names NavigateTarget._blank.
 */
using System;
using System.Collections.Generic;
using System.Text;

namespace Ralvatix.SCADA.WebControl.Lib.HotSpots
{
    /// <summary>
    /// Переход в плавающем окне
    /// </summary>
    [Serializable]
    public sealed class ClickNavigationOpenInNewWindowAction : ClickNavigationAction
    {
        public override void CheckAction()
        {
            // Only ProjectName and FromDesktopId go through ConstraintUtilities here. The (Guid)
            // cast itself throws NullReferenceException if FromDesktopId is null and
            // InvalidCastException if it holds something other than a Guid.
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

            // When none of the five link parameters is set, one summary message replaces the five
            // separate ones. Otherwise each missing parameter adds its own message ending in a
            // newline, and an empty list means all five are present.
            if (this.Parameters["Name"] == null && this.Parameters["Type"] == null &&
                this.Parameters["ProjectItemId"] == null && this.Parameters["TreeId"] == null &&
                this.Parameters["ObjectId"] == null)
            {
                list.Add("Не задана ссылка для открытия в плавающем окне!");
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

            // The Guid parameters are unboxed, so Type, ProjectItemId, TreeId, ObjectId and
            // FromDesktopId must hold Guids here or the cast throws; Name, ProjectName and
            // ValueParameters may be null.
            PresentationHandler presentationHandler =
                PresentationHandler.Create((Guid)this.Parameters["Type"], (string)this.Parameters["Name"],
                                           (string)this.Parameters["ProjectName"], (Guid)this.Parameters["ProjectItemId"],
                                           (Guid)this.Parameters["TreeId"], (Guid)this.Parameters["ObjectId"],
                                           (Guid)this.Parameters["FromDesktopId"], (string)this.Parameters["ValueParameters"]);
            url.Append(presentationHandler.PresentationPageName + "?");
            // CreateUrl starts with "&", so the query begins "?&ProjectName=", giving for example
            // "<page>?&ProjectName=P&Name=N&Type=...&ValueParameters=V&ShowToolBar=..." with the
            // handler's value last.
            url.Append(CreateUrl());
            url.Append("&ShowToolBar=");
            url.Append(presentationHandler.ShowToolBar);
            return url.ToString();
        }

        private string CreateUrl()
        {
            StringBuilder url = new StringBuilder();

            // Values go through StringBuilder.Append(object), which writes their ToString text and
            // nothing for null, so a null ValueParameters leaves "&ValueParameters=" empty; Guids
            // appear in their default hyphenated form.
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
            get { return NavigateTarget._blank.ToString(); }
        }
    }
}
