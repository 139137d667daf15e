/*
 * Renders an image map in which each area comes from a HotSpotClicked, adding that hot spot's
 * extra attributes to its area tag. Render writes the image with a usemap reference. Only if hot
 * spots exist does it then write a map element whose name and id are "ImageMap" plus the ClientID,
 * so the reference matches. HtmlTextWriter holds each AddAttribute until the next RenderBeginTag,
 * so the order of calls decides which tag receives which attributes.
 */
using System.Globalization;
using System.Web.UI;
using System.Web.UI.WebControls;
using Ralvatix.SCADA.WebControl.Lib;


namespace Ralvatix.SCADA.WebControl.Site.Controls
{
    public class ImageMapEx : ImageMap
    {
        protected override void Render(HtmlTextWriter writer)
        {
            // Enabled but not IsEnabled means a containing control is disabled. The queued
            // disabled attribute is picked up by the image tag that RenderImage opens next.
            if (Enabled && !IsEnabled)
            {
                writer.AddAttribute(HtmlTextWriterAttribute.Disabled, "disabled");
            }
            RenderImage(writer);
            if (!HasHotSpots())
            {
                return;
            }
            RenderImageMap(writer);
        }

        internal void RenderImageMap(HtmlTextWriter writer)
        {
            string mapName = "ImageMap" + ClientID;
            writer.AddAttribute(HtmlTextWriterAttribute.Name, mapName);
            writer.AddAttribute(HtmlTextWriterAttribute.Id, mapName);

            writer.RenderBeginTag(HtmlTextWriterTag.Map);
            RenderHotSpots(writer);
            writer.RenderEndTag();
        }

        internal void RenderHotSpots(HtmlTextWriter writer)
        {
            int index = 0;
            string defaultTarget = Target;

            foreach (var hotSpotObj in HotSpots)
            {
                // A hot spot of any other type gives null here and fails the NotNull check, so
                // only HotSpotClicked instances can be rendered.
                var hotSpot = hotSpotObj as HotSpotClicked;
                ConstraintUtilities.NotNull(hotSpot,"hotSpot");

                writer.AddAttribute(HtmlTextWriterAttribute.Shape, hotSpot.GetMarkupName(), false);
                writer.AddAttribute(HtmlTextWriterAttribute.Coords, hotSpot.GetCoordinates());
                switch (hotSpot.HotSpotMode)
                {
                    case HotSpotMode.PostBack:
                        AddPostBackAreaAttribute(writer, index);
                        break;
                    case HotSpotMode.Navigate:
                        AddNavigateAreaAttribute(writer, hotSpot, defaultTarget);
                        break;
                    case HotSpotMode.Inactive:
                        writer.AddAttribute("nohref", "true");
                        break;
                    case HotSpotMode.NotSet:
                        // A hot spot with no mode of its own takes the map's mode. If that is also
                        // NotSet or is Inactive, the area gets no href and no nohref.
                        if (HotSpotMode == HotSpotMode.PostBack)
                        {
                            AddPostBackAreaAttribute(writer, index);
                        }
                        else if (HotSpotMode == HotSpotMode.Navigate)
                        {
                            AddNavigateAreaAttribute(writer, hotSpot, defaultTarget);
                        }
                        break;
                }

                WriteGeneralAttributesForArea(writer, hotSpot);

                // The index is the hot spot's position in HotSpots and becomes the postback
                // argument: the third hot spot posts back "2".
                index++;
            }
        }

        private void AddNavigateAreaAttribute(HtmlTextWriter writer, HotSpotClicked hotSpot, string target)
        {
            string url = ResolveClientUrl(hotSpot.NavigateUrl);
            writer.AddAttribute(HtmlTextWriterAttribute.Href, url);
            string areaTarget = hotSpot.Target;
            // An empty area target falls back to the map's Target; if both are empty, no target
            // attribute is written.
            if (areaTarget.Length == 0)
            {
                areaTarget = target;
            }
            if (areaTarget.Length > 0)
            {
                writer.AddAttribute(HtmlTextWriterAttribute.Target, areaTarget);
            }
        }

        private void AddPostBackAreaAttribute(HtmlTextWriter writer, int hotSpotNumber)
        {
            if (Page != null)
            {
                // Throws unless the control sits inside a server form, which a postback link
                // needs.
                Page.VerifyRenderingInServerForm(this);
            }
            string eventArg = hotSpotNumber.ToString(CultureInfo.InvariantCulture);
            writer.AddAttribute(HtmlTextWriterAttribute.Href,
                                Page.ClientScript.GetPostBackClientHyperlink(this, eventArg, true));
        }

        private static void WriteGeneralAttributesForArea(HtmlTextWriter writer, HotSpotClicked hotSpot)
        {
            // AlternateText fills both title and alt. The access key is written only when
            // non-empty, and the tab index only when non-zero.
            writer.AddAttribute(HtmlTextWriterAttribute.Title, hotSpot.AlternateText);
            writer.AddAttribute(HtmlTextWriterAttribute.Alt, hotSpot.AlternateText);
            string accessKey = hotSpot.AccessKey;
            if (accessKey.Length > 0)
            {
                writer.AddAttribute(HtmlTextWriterAttribute.Accesskey, accessKey);
            }
            int tabIndex = hotSpot.TabIndex;
            if (tabIndex != 0)
            {
                writer.AddAttribute(HtmlTextWriterAttribute.Tabindex,
                                    tabIndex.ToString(NumberFormatInfo.InvariantInfo));
            }
            // The extra attributes go last, just before the area tag opens and takes everything
            // queued for it.
            hotSpot.AddAttributesToRender(writer);
            writer.RenderBeginTag(HtmlTextWriterTag.Area);
            writer.RenderEndTag();
        }

        private void RenderImage(HtmlTextWriter writer)
        {
            var imageMap = this;
            AddAttributesToRender(writer);
            // The "#" plus the same "ImageMap" + ClientID ties the image to the map element that
            // RenderImageMap writes.
            writer.AddAttribute(HtmlTextWriterAttribute.Usemap, "#ImageMap" + ClientID, false);
            writer.RenderBeginTag(imageMap.TagKey);
            imageMap.RenderEndTag(writer);
        }

        private bool HasHotSpots()
        {
            return (HotSpots != null && HotSpots.Count > 0);
        }

    }
}
