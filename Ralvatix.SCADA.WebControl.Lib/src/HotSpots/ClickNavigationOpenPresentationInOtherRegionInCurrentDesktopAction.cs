/*
 * Builds the link of a hot spot that shows a presentation in another region of the current
 * desktop. Target returns the ReplaceRegionId value as text, naming the region to replace.
 * CheckAction tests only the project name. ValidateAction checks the link parameters and that a
 * region or desktop is given. GetNavigationUrl combines PresentationHandler output with the
 * inherited CreateUrl and AddParametersToUrl.
 */
using System;
using System.Collections.Generic;
using System.Text;

namespace Ralvatix.SCADA.WebControl.Lib.HotSpots
{
    /// <summary>
    /// Открыть другой регион в текущем рабочем столе.
    /// </summary>
    [Serializable]
    public sealed class ClickNavigationOpenPresentationInOtherRegionInCurrentDesktopAction : ClickNavigationAction
    {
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
                // When all five link parameters are absent, this single message stands for all of
                // them; otherwise each missing one is reported separately.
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

            // This check runs whatever the link parameters gave and unboxes both ids, so each must
            // hold a Guid. The message is added only when both are Guid.Empty, so one set id is
            // enough.
            if ((Guid)this.Parameters["ReplaceRegionId"] == Guid.Empty &&
                (Guid) this.Parameters["FromDesktopId"] == Guid.Empty)
            {
                list.Add("Не задан рабочий стол и регион!");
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

            PresentationHandler presentationHandler = GetPresentationHandler();

            // The query is built in this order: page name and "?", CreateUrl's text,
            // "&ShowToolBar=" with the handler's value, then whatever AddParametersToUrl appends
            // to the same builder.
            url.Append(presentationHandler.PresentationPageName + "?");
                    url.Append(CreateUrl());
                    url.Append("&");
                    url.Append("ShowToolBar=");
            url.Append(presentationHandler.ShowToolBar);
            AddParametersToUrl(url);
            return url.ToString();
        }

        private PresentationHandler GetPresentationHandler()
        {
            // The handler is given FromDesktopId as the desktop. Type, ProjectItemId, TreeId,
            // ObjectId and FromDesktopId must hold Guids for the unboxing casts.
            return PresentationHandler.Create((Guid)this.Parameters["Type"], (string)this.Parameters["Name"],
                                              (string)this.Parameters["ProjectName"], 
                                              (Guid)this.Parameters["ProjectItemId"],
                                              (Guid)this.Parameters["TreeId"], (Guid)this.Parameters["ObjectId"],
                                              (Guid)this.Parameters["FromDesktopId"], (string) this.Parameters["ValueParameters"]);
        }

        public override string Target
        {
            // ToString on the boxed Guid gives its hyphenated text; a null ReplaceRegionId throws
            // NullReferenceException.
            get { return this.Parameters["ReplaceRegionId"].ToString(); }
        }
    }
}
