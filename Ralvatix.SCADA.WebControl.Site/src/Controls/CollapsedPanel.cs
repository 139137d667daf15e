/*
 * Renders a hyperlink that shows or hides a sibling panel on the client. At render time it looks
 * up the panel by CollapsedPanelID in the parent. It sets the panel's starting CSS display from
 * Collapsed and points the link at the ChangePanelView script function, which becomes available
 * once OnPreRender registers Scripts/Scripts.js. The icons, texts and tooltips for both states are
 * written as extra attributes, so the client script can switch between them without a postback.
 */
using System;
using System.ComponentModel;
using System.Web.UI;
using System.Web.UI.WebControls;


namespace Ralvatix.SCADA.WebControl.Site.Controls
{
    public class CollapsedPanel : HyperLink
    {
        public string CollapsedIconUrl { get; set; }
        public string ExpandedIconUrl { get; set; }
        public string IconAndTextSeparator { get; set; }
        public string CollapsedText { get; set; }
        public string ExpandedText { get; set; }
        public string CollapsedToolTip { get; set; }
        [DefaultValue(false)]
        public bool ShowHyperLink { get; set; }
        public string ExpandedToolTip { get; set; }
        public string CollapsedPanelID { get; set; }
        [DefaultValue(false)]
        public bool Collapsed { get; set; }

        public override void RenderBeginTag(HtmlTextWriter writer)
        {
            // The cast throws if the found control is not a WebControl; an unknown ID gives null,
            // and the link then renders with none of the settings below.
            var panel = (System.Web.UI.WebControls.WebControl)Parent.FindControl(CollapsedPanelID);

            if (panel != null)
            {
                panel.Attributes.CssStyle.Add(HtmlTextWriterStyle.Display, (Collapsed ? "none" : "block"));
                NavigateUrl = "javascript: ChangePanelView('" + ClientID + "');";

                Attributes.Add("panelid", panel.ClientID);

                // The icon is written only when both URLs are set. Its src and title take the
                // opposite state's values: a collapsed panel shows ExpandedIconUrl and
                // ExpandedToolTip.
                if (!String.IsNullOrEmpty(CollapsedIconUrl) && !String.IsNullOrEmpty(ExpandedIconUrl))
                {
                    var imgHtml =
                        String.Format(
                            "<img id=\"{0}\" style=\"cursor: hand\" src=\"{1}\" border=\"0\" alt=\"\" collapsedUrl=\"{2}\" expandedUrl=\"{3}\" onclick=\"{4}\" title= \"{5}\" collapsedTooltip=\"{6}\" expandedTooltip=\"{7}\" />",
                            ClientID + "_img",
                            (Collapsed ? ResolveUrl(ExpandedIconUrl) : ResolveUrl(CollapsedIconUrl)),
                            ResolveUrl(CollapsedIconUrl), ResolveUrl(ExpandedIconUrl), NavigateUrl, (Collapsed
                            ? ExpandedToolTip : CollapsedToolTip), CollapsedToolTip, ExpandedToolTip);

                    // The image is written before base.RenderBeginTag, so it comes before the
                    // anchor rather than inside it; its onclick runs the same script call.
                    writer.Write(imgHtml);
                    writer.Write(IconAndTextSeparator);
                }

                if (ShowHyperLink)
                {
                    // Same inverted choice as the icon: a collapsed panel gets ExpandedText, an
                    // expanded one CollapsedText.
                    Text = (!Collapsed ? CollapsedText : ExpandedText);

                    Attributes.Add("collapsedtext", CollapsedText);
                    Attributes.Add("expandedtext", ExpandedText);
                }

                ToolTip = (!Collapsed ? CollapsedToolTip : ExpandedToolTip);
            }

            base.RenderBeginTag(writer);
        }

        protected override void OnPreRender(EventArgs e)
        {
            base.OnPreRender(e);

            Page.ClientScript.RegisterClientScriptInclude("ScriptsLibrary", "Scripts/Scripts.js");
        }
    }


}
