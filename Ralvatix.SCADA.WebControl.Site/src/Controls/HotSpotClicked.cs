/*
 * Wraps an existing rectangle, circle or polygon hot spot so that ImageMapEx can render it with
 * extra HTML attributes. Coordinates, mode, texts, URLs and keys are read from and written to the
 * wrapped hot spot, while the shape name is fixed once in the constructor. Attributes collected
 * through AddAttribute are queued onto the writer by AddAttributesToRender just before the area
 * tag is opened.
 */
using System;
using System.Collections.Generic;
using System.Web.UI;
using System.Web.UI.WebControls;
using Ralvatix.SCADA.WebControl.Lib;

namespace Ralvatix.SCADA.WebControl.Site.Controls
{
    public class HotSpotClicked : HotSpot
    {
        private readonly string _markupName;
        private string _id;
        private readonly Dictionary<string, string> _attributes = new Dictionary<string, string>();

        public HotSpotClicked(HotSpot hotSpot)
        {
            ConstraintUtilities.NotNull(hotSpot, "hotSpot");
            // Only the three built-in shapes map to an area shape name; any other hot spot type is
            // rejected with NotSupportedException.
            if (hotSpot is RectangleHotSpot)
            {
                _markupName = "rect";
            }
            else if (hotSpot is CircleHotSpot)
            {
                _markupName = "circle";
            }
            else if (hotSpot is PolygonHotSpot)
            {
                _markupName = "poly";
            }
            else
            {
                throw new NotSupportedException("Неподдерживаемый тип горячей области!");
            }
            HotSpot = hotSpot;
            // Copies the postback value into the base as well, so the base property matches the
            // wrapped one from the start.
            base.PostBackValue = hotSpot.PostBackValue;
        }

        public string Id
        {
            get { return _id; }
            set
            {
                ConstraintUtilities.NotNullOrEmpty(value, "value");
                _id = value;
            }
        }

        public void AddAttribute(string attribute, string value)
        {
            ConstraintUtilities.NotNullOrEmpty(attribute, "attribute");
            ConstraintUtilities.NotNullOrEmpty(value, "value");
            // Dictionary.Add throws on a duplicate name, so each attribute can be added only once
            // per instance.
            _attributes.Add(attribute, value);
        }

        public override string GetCoordinates()
        {
            return HotSpot.GetCoordinates();
        }

        protected override string MarkupName
        {
            get { return GetMarkupName(); }
        }

        private HotSpot HotSpot { get; set; }

        public override HotSpotMode HotSpotMode
        {
            get { return HotSpot.HotSpotMode; }
            set { HotSpot.HotSpotMode = value; }
        }

        /// <summary>
        /// Declared without override, so code holding a plain HotSpot reference reads the base
        /// property. The setter writes both values so that either view sees the same value.
        /// </summary>
        public string PostBackValue
        {
            get { return HotSpot.PostBackValue; }
            set
            {
                HotSpot.PostBackValue = value;
                base.PostBackValue = value;
            }
        }

        public override string AccessKey
        {
            get { return HotSpot.AccessKey; }
            set { HotSpot.AccessKey = value; }
        }

        public override string AlternateText
        {
            get { return HotSpot.AlternateText; }
            set { HotSpot.AlternateText = value; }
        }

        public override short TabIndex
        {
            get { return HotSpot.TabIndex; }
            set { HotSpot.TabIndex = value; }
        }

        public override string Target
        {
            get { return HotSpot.Target; }
            set { HotSpot.Target = value; }
        }

        public string NavigateUrl
        {
            get { return HotSpot.NavigateUrl; }
            set { HotSpot.NavigateUrl = value; }
        }

        public string GetMarkupName()
        {
            return _markupName;
        }

        /// <summary>
        /// Only queues the attributes; they land on whichever tag the writer opens next, which in
        /// ImageMapEx is the area element.
        /// </summary>
        public void AddAttributesToRender(HtmlTextWriter writer)
        {
            foreach (var attribute in _attributes)
            {
                writer.AddAttribute(attribute.Key, attribute.Value);
            }
        }
    }
}
