/*
 * A header row item owning a collection of cells. It draws its caption in a leading strip
 * HeaderWidth wide, then each cell left to right. As a primitive container it keeps a
 * non-serialized list mirroring the cells, kept in step by insert and remove handlers. That list
 * is rebuilt from Cells after deserialization and cloning. Handlers are attached in the
 * constructor, OnDeserialization and Clone, and custom serialization writes version 1, the cells,
 * then HeaderWidth.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Collections;
using System.Runtime.Serialization;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Design;

using Ralvatix.Tools;
using Ralvatix.Tools.Collections;
using Ralvatix.Tools.CustomSerialize;
using Ralvatix.Tools.PropertyGridCustomize;
using Ralvatix.GraphicEngine.Primitives.Resources;
using Ralvatix.GraphicEngine.Primitives.PrimitiveTableWizard;

namespace Ralvatix.GraphicEngine.Primitives.PrimitiveTable {
    [Serializable]
    public class TableColumnHeader: TableItem, IPrimitiveContainer {

        /// <summary>
        /// Not serialized; filled again from Cells by PreparePrimitiveList.
        /// </summary>
        [NonSerialized]
        protected IList<Primitive> m_pc = new List<Primitive>();

        private TableItemCollection m_cells;
        private float m_headerWidth;

        #region .ctor

        protected TableColumnHeader() { }
        public TableColumnHeader(Table table) : base(table) {

            // Header text is centred both ways by default.
            TextAlign.HorizontalAlign = HorizontalTextAlign.Middle;
            TextAlign.VerticalAlign = VerticalTextAlign.Middle;

            m_cells = new TableItemCollection(Table);
            m_cells.Owner = this;
            m_cells.InsertEvent += Collection_Insert;
            m_cells.RemoveEvent += Collection_Remove;
            m_cells.MoveUpEvent += Collection_MoveUp;
            m_cells.MoveDownEvent += Collection_MoveDown;
        }

        public override string ToString()
        {
            return Resources.Strings.TableColumnHeader_TypeName;
        }
        #endregion

        #region Serialization

        /// <summary>
        /// True only inside Serialize; while set, Items returns null.
        /// </summary>
        private bool serializeProgress;

        #region ISerializable Members

        protected TableColumnHeader(SerializationInfo info, StreamingContext context)
            : base(info, context) {
            // Handlers are not attached here; OnDeserialization does that once the object graph is
            // complete.
            m_cells = (TableItemCollection)info.GetValue("Cells", typeof(TableItemCollection));
            m_headerWidth = info.GetSingle("HeaderWidth");
        }

        /// <summary>
        /// Reattaches the collection handlers and rebuilds the primitive list, because neither
        /// survives binary serialization.
        /// </summary>
        public override void OnDeserialization(object sender) {
            base.OnDeserialization(sender);

            m_cells.InsertEvent += Collection_Insert;
            m_cells.RemoveEvent += Collection_Remove;
            m_cells.MoveUpEvent += Collection_MoveUp;
            m_cells.MoveDownEvent += Collection_MoveDown;

            PreparePrimitiveList();
        }

        public override void GetObjectData(SerializationInfo info, StreamingContext context) {
            info.AddValue("Cells", Cells);
            info.AddValue("HeaderWidth", HeaderWidth);
            base.GetObjectData(info, context);
        }

        #endregion
        #region ICustomSerializable Members

        public override void Serialize(ICustomSerializer serializer) {
            serializeProgress = true;
            try {
            // Order is base data, version 1, cells, then HeaderWidth; Deserialize reads them back
            // in the same order.
            base.Serialize(serializer);
            serializer.Write(1);
            CustomSerializerHelper.WriteObject(serializer, Cells);
            serializer.Write(HeaderWidth);
            }
            finally {
            serializeProgress = false;
            }
        }

        public override void Deserialize(ICustomDeserializer deserializer) {
            base.Deserialize(deserializer);
            Int32 version = deserializer.ReadInt32();
            if (version == 1) {
                // A fresh collection bound to the current Table receives the stored cells and is
                // given this header as owner.
                m_cells = new TableItemCollection(Table);
                CustomSerializerHelper.ReadObject(deserializer, m_cells);
                m_cells.Owner = this;
                m_headerWidth = deserializer.ReadSingle();
            }
            else throw new System.NotSupportedException();
        }
        #endregion
        #endregion
        public override Object Clone()
        {
            TableColumnHeader tch = (TableColumnHeader)base.Clone();
            // The clone gets its own cell collection, and handlers bound to the clone, so its cell
            // changes update the clone's list.
            tch.m_cells = (TableItemCollection)m_cells.Clone();

            tch.m_cells.InsertEvent += tch.Collection_Insert;
            tch.m_cells.RemoveEvent += tch.Collection_Remove;
            tch.m_cells.MoveUpEvent += tch.Collection_MoveUp;
            tch.m_cells.MoveDownEvent += tch.Collection_MoveDown;

            // A new list and cleared wrapper give the clone its own primitives, which
            // PreparePrimitiveList fills from the cloned cells.
            tch.m_pc = new List<Primitive>();
            tch.m_pcWrapper = null;

            tch.PreparePrimitiveList();

            return tch;
        }

        [Browsable(false)]
        public override float Width
        {
            get { return base.Width; }
            set { base.Width = value; }
        }

        [Browsable(false)]
        public override Color FillColor
        {
            get { return base.FillColor; }
            set { base.FillColor = value; }
        }

        [Browsable(false)]
        public override Font TextFont
        {
            get { return base.TextFont; }
            set { base.TextFont = value; }
        }

        [Browsable(false)]
        public override Color TextColor
        {
            get { return base.TextColor; }
            set { base.TextColor = value; }
        }

        [Browsable(false)]
        public override string Text
        {
            get { return base.Text; }
            set { base.Text = value; }
        }

        [Browsable(false)]
        public override TextAlign TextAlign
        {
            get { return base.TextAlign; }
            set { base.TextAlign = value; }
        }

        [Browsable(false)]
        public override TableBounds Bounds
        {
            get { return base.Bounds; }
            set { base.Bounds = value; }
        }

        [Browsable(false), Transform(false)]
        public override int DecimalNumericCount
        {
            get { return base.DecimalNumericCount; }
            set { base.DecimalNumericCount = value; }
        }

        #region Instances
        [Browsable(true), LCategory("General"), SortIndex(100), LDisplayName("Property_TableColumnHeader_Cells"), LDescription("Description_TableColumnHeader_Cells")]
        [TypeConverter(typeof(TableItemCollectionConverterAsTree))]
        [Editor(typeof(TableItemCollectionEditorAsTree), typeof(UITypeEditor))]
        [Transform(false)]
        public virtual TableItemCollection Cells {
            get { return m_cells; }
            // The setter discards the value; cells change only through the collection itself.
            set {
            }
        }

        [Browsable(false)]
        public virtual float HeaderWidth {
            get { return m_headerWidth; }
            set { m_headerWidth = value; }
        }
        #endregion

        public override Table Table
        {
            get { return base.Table; }
            set
            {
                base.Table = value;
                // Setting Table also retargets the cell collection.
                m_cells.Table = value;
            }
        }

        #region Draw
        public override void Draw(Graphics g) {
            // The saved state is restored at the end, so the translations below do not leak to the
            // caller.
            GraphicsState state = g.Save();
            if (FillColor != Color.Transparent) {
                using (Brush b = new SolidBrush(FillColor)) {
                    g.FillRectangle(b, 0, 0, Width, Height);
                }
            }
            if ((!string.IsNullOrEmpty(Text)) && (TextFont != null) && (TextColor != Color.Transparent)) {
                using (Brush b = new SolidBrush(TextColor)) {
                    // The caption is laid out in the header strip only; with HeaderWidth 40 it
                    // occupies x 0 to 40 and the first cell starts at 40.
                    g.DrawString(Text, TextFont, b, new RectangleF(0, 0, HeaderWidth, Height));
                }
            }

            g.TranslateTransform(HeaderWidth, 0);
            foreach (TableItem ti in Cells) {
                // A cell without a font borrows the header font for one draw; undo is off
                // meanwhile so the temporary set and reset are not recorded, then restored.
                if (ti.TextFont == null) {
                    Boolean undoEnabled = Table.UndoEnabled;
                    Table.UndoEnabled = false;

                    ti.TextFont = TextFont;
                    ti.Draw(g);
                    ti.TextFont = null;

                    Table.UndoEnabled = undoEnabled;
                }
                else {
                    ti.Draw(g);
                }
                // Each cell advances the origin by its width: HeaderWidth 40 with cells 30 and 50
                // draws them at 40 and 70.
                g.TranslateTransform(ti.Width, 0);
            }

            g.Restore(state);
        }
        #endregion

        #region Primitive list
        #region Find primitive
        /// <summary>
        /// Depth-first search through nested containers; returns the first match, or null when none
        /// is found.
        /// </summary>
        public Primitive GetPrimitive(Guid id) {
            foreach (Primitive p in Items) {
                if (p.Id == id) {
                    return p;
                }
                else if (p is IPrimitiveContainer) {
                    Primitive res = ((IPrimitiveContainer)p).GetPrimitive(id);
                    if (res != null) {
                        return res;
                    }
                }
            }
            return null;
        }
        public Primitive GetPrimitive(string name) {
            foreach (Primitive p in Items) {
                if (p.Name == name) {
                    return p;
                }
                else if (p is IPrimitiveContainer) {
                    Primitive res = ((IPrimitiveContainer)p).GetPrimitive(name);
                    if (res != null) {
                        return res;
                    }
                }
            }
            return null;
        }
        #endregion
        /// <summary>
        /// The setter ignores its value; the list is owned and maintained by this class.
        /// </summary>
        protected override IList<Primitive> InternalItems {
            get {
                return m_pc;
            }
            set {
            }
        }
        [NonSerialized]
        private PrimitiveCollection m_pcWrapper;
        public override PrimitiveCollection Items {
            get {
                // Returns null during serialization or when no list exists; the wrapper is made
                // once, then reused.
                if (serializeProgress) return null;
                if (m_pc == null) return null;
                if (m_pcWrapper == null) {
                    m_pcWrapper = new PrimitiveCollection(this, m_pc);
                }
                return m_pcWrapper;
            }
        }
        /// <summary>
        /// Clears the list, then re-adds every cell, raising an Add change for each.
        /// </summary>
        public void PreparePrimitiveList() {
            m_pc.Clear();
            foreach (Primitive o in Cells) {
                InsertPrimitive(o);
            }
        }
        protected void InsertPrimitive(Primitive o) {
            // Parent and Mnemoscheme are set before the cell joins the list.
            o.Parent = this;
            o.Mnemoscheme = Mnemoscheme;
            m_pc.Add(o);
            RaisePrimitivesChanged(new CollectionChangeEventArgs(CollectionChangeAction.Add, o));
        }
        protected void RemovePrimitive(Primitive o) {
            m_pc.Remove(o);
            RaisePrimitivesChanged(new CollectionChangeEventArgs(CollectionChangeAction.Remove, o));
        }
        #region Collection events
        public void Collection_Insert(object sender, TableItemCollection.CollectionEventArgs args) {
            Primitive o = args.Item;

            // Cells are auto-named only when no undo policy is active; a cell inserted at index 2
            // gets the cell type name followed by 3.
            if ((UndoPolicy == null) || (!UndoPolicy.IsActive)) {
                o.Name = string.Concat(Ralvatix.GraphicEngine.Primitives.Resources.Strings.TableCell_TypeName, args.Index + 1);
            }

            InsertPrimitive(o);
        }

        public void Collection_Remove(object sender, TableItemCollection.CollectionEventArgs args) {
            RemovePrimitive(args.Item);
        }

        /// <summary>
        /// Moving a cell leaves the order of the primitive list unchanged.
        /// </summary>
        public void Collection_MoveUp(object sender, TableItemCollection.CollectionEventArgs args) {

        }
        public void Collection_MoveDown(object sender, TableItemCollection.CollectionEventArgs args) {

        }
        #endregion
        #endregion


    }
}
