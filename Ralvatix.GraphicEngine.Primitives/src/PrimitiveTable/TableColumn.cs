/*
 * A column item of a table. It keeps its inherited height, fill, font, text colour, text,
 * alignment and bounds, but hides each from the property grid and marks each Transform(false).
 * ColumnName stays visible and gets a drop-down of data-source column names.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using Ralvatix.GraphicEngine.Primitives.Resources;
using Ralvatix.Tools.PropertyGridCustomize;

namespace Ralvatix.GraphicEngine.Primitives.PrimitiveTable {
    [Serializable]
    public class TableColumn: TableItem {

        #region .ctor
        protected TableColumn() {}
        public TableColumn(Table table): base(table){}

        public override string ToString()
        {
            return Strings.TableColumn_TypeName;
        }
        #endregion

        #region ======[O] Serialization=============================================================
        /// <summary>
        /// Serialization constructor; all state is restored by the base class.
        /// </summary>
        protected TableColumn(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
            : base(info, context) {}

        #endregion

        /// <summary>
        /// Each of these overrides forwards to the base unchanged, so only the attributes differ
        /// from TableItem.
        /// </summary>
        [Browsable(false), Transform(false)]
        public override float Height {
            get { return base.Height; }
            set { base.Height = value; }
        }

        [Browsable(false), Transform(false)]
        public override Color FillColor {
            get { return base.FillColor; }
            set { base.FillColor = value; }
        }

        [Browsable(false), Transform(false)]
        public override System.Drawing.Font TextFont {
            get { return base.TextFont; }
            set { base.TextFont = value; }
        }

        [Browsable(false), Transform(false)]
        public override Color TextColor {
            get { return base.TextColor; }
            set { base.TextColor = value; }
        }

        [Browsable(false), Transform(false)]
        public override string Text {
            get { return base.Text; }
            set { base.Text = value; }
        }

        [Browsable(false), Transform(false)]
        public override TextAlign TextAlign {
            get { return base.TextAlign; }
            set { base.TextAlign = value; }
        }

        [Browsable(false), Transform(false)]
        public override TableBounds Bounds {
            get { return base.Bounds; }
            set { base.Bounds = value; }
        }

        /// <summary>
        /// Names offered come from the table's bound DataTable; a name outside the list is still
        /// accepted because the converter is not exclusive.
        /// </summary>
        [Browsable(true), TypeConverter(typeof(ColumnNameConverter))]
        public override string ColumnName {
            get { return base.ColumnName; }
            set { base.ColumnName = value; }
        }
    }
}
