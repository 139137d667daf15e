/*
 * Presents one palette color to a property grid as a Name and a color property. The constructor
 * copies the name and wraps the color in a MultiColorProperty that gets the same changeable flag.
 * That wrapper's EditingEvent is relayed as PaletteColorEditingEvent, keeping the original sender.
 */
using System;
using System.ComponentModel;

using Ralvatix.Tools.UIBlocks.ColorCustomize.Colors;
using Ralvatix.Tools.UIBlocks.ColorCustomize.Palettes;

namespace Ralvatix.Tools.UIBlocks.ColorCustomize.Controls
{
    [DefaultProperty("Name")]
    internal class PaletteColorProperties
    {
        private string name;
        private MultiColorProperty mcolorProp;
        private bool changeable;

        public event EventHandler PaletteColorEditingEvent;

        public PaletteColorProperties(PaletteColor palcol, bool changeable)
        {
            name = palcol.Name;
            mcolorProp = new MultiColorProperty(palcol.Color, changeable);
            mcolorProp.EditingEvent += new EventHandler(this.OnPaletteColorPropEditing);
            this.changeable = changeable;
        }


        /// <summary>
        /// Hidden from the grid; PaletteColorNameConverter reads it to decide whether the name may
        /// be typed in.
        /// </summary>
        [Browsable(false)]
        public bool IsChangeable
        {
            get
            {
                return changeable;
            }
        }


        [DisplayName("Name")]
        [TypeConverter(typeof(PaletteColorNameConverter))]
        public string Name
        {
            get { return name; }
            // Sets only this object's copy of the name; the PaletteColor passed to the constructor
            // is not changed here.
            set { name = value; }
        }

        [DisplayName("Color")]
        public MultiColorProperty PaletteColorProp
        {
            get { return mcolorProp; }
            // Copies only the Color, so the existing MultiColorProperty and the EditingEvent
            // handler attached to it in the constructor stay in place.
            set { mcolorProp.Color = value.Color; }
        }

        private void OnPaletteColorPropEditing(object sender, EventArgs e)
        {
            if(PaletteColorEditingEvent != null)
            {
                PaletteColorEditingEvent(sender, e);
            }
        }
    }
}
