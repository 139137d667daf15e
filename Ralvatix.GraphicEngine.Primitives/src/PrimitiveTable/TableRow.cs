/*
 * A table row that keeps its cells in a TableItemCollection and mirrors each cell as a child
 * primitive in m_pc, so name lookup and the Items view see the cells. The constructor,
 * OnDeserialization and Clone all subscribe this row's handlers to the collection's events. As a
 * result, a cell added to Cells goes through Collection_Insert and InsertPrimitive, which set its
 * parent and Mnemoscheme, append it to m_pc and raise PrimitivesChanged. Because m_pc is not
 * serialized, it is rebuilt from Cells after deserialization and after cloning. While the custom
 * Serialize runs, Items returns null.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Collections.Generic;
using System.Drawing.Drawing2D;
using System.Runtime.Serialization;
using Ralvatix.Tools.Collections;
using Ralvatix.GraphicEngine.Primitives.Resources;
using Ralvatix.GraphicEngine.Primitives.PrimitiveTableWizard;
using Ralvatix.Tools;
using Ralvatix.Tools.PropertyGridCustomize;
using Ralvatix.Tools.CustomSerialize;
using Ralvatix.Tools.Synchronization;

namespace Ralvatix.GraphicEngine.Primitives.PrimitiveTable
{
	[Serializable]
	public class TableRow : TableItem
	{
		/// <summary>
		/// Holds the row's cells in column order. It is the only cell state that gets persisted:
		/// under the key "Cells" for ISerializable, and after the version number in Serialize.
		/// </summary>
		private TableItemCollection m_cells;

		/// <summary>
		/// Parallel list of the same cells seen as child primitives. It is not persisted, so
		/// PreparePrimitiveList refills it from Cells in OnDeserialization and Clone.
		/// </summary>
		[NonSerialized]
		protected IList<Primitive> m_pc = new List<Primitive>();
		/// <summary>
		/// Created on first read of Items over m_pc. Clone sets it back to null so the copy gets a
		/// wrapper over its own list.
		/// </summary>
		[NonSerialized]
		private PrimitiveCollection m_pcWrapper;

		/// <summary>
		/// Leaves m_cells null. Deserialize assigns it before the cells are used.
		/// </summary>
		protected TableRow()
		{}

		/// <summary>
		/// The four handlers must be attached here; otherwise, cells added to Cells would never
		/// reach m_pc and would not get this row as Parent.
		/// </summary>
		public TableRow(Table table) : base(table)
		{
			m_cells = new TableItemCollection(Table);
			m_cells.Owner = this;
			m_cells.InsertEvent += new TableItemCollection.CollectionEventHandler(Collection_Insert);
			m_cells.RemoveEvent += new TableItemCollection.CollectionEventHandler(Collection_Remove);
			m_cells.MoveUpEvent += new TableItemCollection.CollectionEventHandler(Collection_MoveUp);
			m_cells.MoveDownEvent += new TableItemCollection.CollectionEventHandler(Collection_MoveDown);
		}

		public override string ToString()
		{
			return Strings.TableRow_TypeName;
		}

		/// <summary>
		/// Restores only the cell collection. Handlers and the child list are wired later in
		/// OnDeserialization, after the deserialized object graph is complete.
		/// </summary>
		protected TableRow(SerializationInfo info, StreamingContext context) : base(info, context)
		{
			m_cells = (TableItemCollection)info.GetValue("Cells", typeof(TableItemCollection));
		}

		/// <summary>
		/// The base call runs first, then the handlers go onto the restored collection, and only
		/// then is m_pc rebuilt from the cells already in it.
		/// </summary>
		public override void OnDeserialization(object sender)
		{
			base.OnDeserialization(sender);

			m_cells.InsertEvent += new TableItemCollection.CollectionEventHandler(Collection_Insert);
			m_cells.RemoveEvent += new TableItemCollection.CollectionEventHandler(Collection_Remove);
			m_cells.MoveUpEvent += new TableItemCollection.CollectionEventHandler(Collection_MoveUp);
			m_cells.MoveDownEvent += new TableItemCollection.CollectionEventHandler(Collection_MoveDown);

            PreparePrimitiveList();
		}

        /// <summary>
        /// True only for the duration of Serialize. The finally block clears it even if writing
        /// throws, so Items does not stay null.
        /// </summary>
        private bool serializeProgress;
		public override void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			// The key must stay "Cells" to match the read in the serialization constructor.
			info.AddValue("Cells", Cells);
			base.GetObjectData (info, context);
		}
		/// <summary>
		/// Layout is base state, then the version 1, then the cell collection. Deserialize reads it
		/// back in exactly this order.
		/// </summary>
		public override void Serialize (ICustomSerializer serializer)
		{
		    serializeProgress = true;
			try
			{
			base.Serialize (serializer);
			serializer.Write(1);
			CustomSerializerHelper.WriteObject (serializer, Cells);
			}
			finally
			{
		    serializeProgress = false;
			}
		}

		/// <summary>
		/// The base state must be read first because Serialize wrote it first. Any version other
		/// than 1 throws NotImplementedException. The cells are read into a new collection whose
		/// Owner is set to this row.
		/// </summary>
		public override void Deserialize (ICustomDeserializer deserializer)
		{
			base.Deserialize (deserializer);

			int versionNumber = deserializer.ReadInt32();
			if(versionNumber == 1)
			{
			    m_cells = new TableItemCollection(Table);
				CustomSerializerHelper.ReadObject (deserializer, m_cells);
			    m_cells.Owner = this;
				return;
			}
			throw new NotImplementedException ();
		}

		/// <summary>
		/// The clone gets a copy of the cells whose Owner is the clone and whose events call the
		/// clone's handlers. It also gets a new empty child list and no wrapper, and
		/// PreparePrimitiveList then fills that list from the copied cells.
		/// </summary>
		public override object Clone()
		{
			TableRow clon = (TableRow)base.Clone();

			clon.m_cells = (TableItemCollection)m_cells.Clone();
            clon.m_cells.Owner = clon;
			clon.m_cells.InsertEvent += new TableItemCollection.CollectionEventHandler(clon.Collection_Insert);
			clon.m_cells.RemoveEvent += new TableItemCollection.CollectionEventHandler(clon.Collection_Remove);
			clon.m_cells.MoveUpEvent += new TableItemCollection.CollectionEventHandler(clon.Collection_MoveUp);
			clon.m_cells.MoveDownEvent += new TableItemCollection.CollectionEventHandler(clon.Collection_MoveDown);

			clon.m_pc = new List<Primitive>();
			clon.m_pcWrapper = null;

            clon.PreparePrimitiveList();
			return clon;
		}

		/// <summary>
		/// Returns a column tables cell at the specified index.
		/// </summary>
		public TableCell this[int index]
		{
			get
			{
				// The cast throws InvalidCastException if the item at index is not a TableCell. An
				// index out of range fails inside the collection.
				return (TableCell)m_cells[index];
			}
			set
			{
				m_cells[index] = value;
			}
		}

		/// <summary>
		/// This property and the following overrides only pass through to the base class. They
		/// exist to hide the value from the property grid and to mark it Transform(false).
		/// </summary>
		[Browsable(false)]
		[Transform(false)]
		public override float Width
		{
			get
			{
				return base.Width;
			}
			set
			{
				base.Width = value;
			}
		}

		[Browsable(false)]
		[Transform(false)]
		public override Color FillColor
		{
			get
			{
				return base.FillColor;
			}
			set
			{
				base.FillColor = value;
			}
		}

		[Browsable(false)]
		[Transform(false)]
		public override Font TextFont
		{
			get
			{
				return base.TextFont;
			}
			set
			{
				base.TextFont = value;
			}
		}

		[Browsable(false)]
		[Transform(false)]
		public override Color TextColor
		{
			get
			{
				return base.TextColor;
			}
			set
			{
				base.TextColor = value;
			}
		}

		[Browsable(false)]
		[Transform(false)]
		public override string Text
		{
			get
			{
				return base.Text;
			}
			set
			{
				base.Text = value;
			}
		}

		[Browsable(false)]
		[Transform(false)]
		public override TextAlign TextAlign
		{
			get
			{
				return base.TextAlign;
			}
			set
			{
				base.TextAlign = value;
			}
		}

		/// <summary>
		/// ячейки которые определяют вид строки
		/// </summary>
		[Browsable(true)]
		[LCategory("General")]
		[SortIndex(100)]
		[LDisplayName("Property_TableRow_Cells")]
		[LDescription("Description_TableRow_Cells")]
        [TypeConverter(typeof(TableItemCollectionConverterAsTree))]
        [Editor(typeof(TableItemCollectionEditorAsTree), typeof(System.Drawing.Design.UITypeEditor))]
        [Transform(false)]
		public virtual TableItemCollection Cells
		{
			get
			{
				return m_cells;
			}
			set
			{}
		}

		/// <summary>
		/// Returns the table that this primitive belongs to.
		/// </summary>
		public override Table Table
		{
			get
			{
				return base.Table;
			}
            // The table is also pushed into the cell collection, so the row and its cells refer to
            // the same table.
            set
            {
                base.Table = value;
                m_cells.Table = value;
            }
		}

		/// <summary>
		/// Рисуем все ячейки.
		/// </summary>
		public override void Draw(Graphics g)
		{
		    // Each cell draws at the current origin, and the origin then moves right by that
		    // cell's width. For example, with widths 40 and 60 the second cell starts at x=40 and
		    // a third at x=100. Restoring the saved state undoes the shifts.
		    GraphicsState gs = g.Save();
			foreach(TableItem cell in Cells)
			{
			    // A cell with no font of its own borrows the row's font only while it draws. Undo
			    // is switched off around the temporary set and reset so neither is recorded, then
			    // the previous flag is put back.
			    if(cell.TextFont == null)
			    {
                    bool undoEnabled = Table.UndoEnabled;
                    Table.UndoEnabled = false;
                    cell.TextFont = TextFont;
                    cell.Draw(g);
                    cell.TextFont = null;
                    Table.UndoEnabled = undoEnabled;
			    }
			    else
			    {
                    cell.Draw(g);
                }
                g.TranslateTransform(cell.Width, 0);
			}
		    g.Restore(gs);
		}

        //основной метод посик элемента по имени
		public Primitive GetPrimitive(string name)
		{
			// Depth-first search in child order: each child's own name is checked before searching
			// inside it if it is a container. The first match is returned, and null if nothing
			// matches.
			foreach(Primitive prim in Items)
			{
				if(prim.Name == name)
					return prim;

				IPrimitiveContainer container = prim as IPrimitiveContainer;
				if(container != null)
				{
					Primitive p = container.GetPrimitive(name);
					if(p != null)
						return p;
				}
			}

			return null;
		}

		/// <summary>
		/// Hands the base class the same list that the Items wrapper exposes.
		/// </summary>
		protected override IList<Primitive> InternalItems
		{
			get
			{
				return m_pc;
			}
			set
			{ }
		}

		public override PrimitiveCollection Items
		{
			get
			{
			    // Any code that reads Items while Serialize is running gets null instead of the
			    // children.
			    if(serializeProgress)
			        return null;
				if(m_pc == null)
					return null;

				if(m_pcWrapper == null)
					m_pcWrapper = new PrimitiveCollection(this, m_pc);

				return m_pcWrapper;
			}
		}

		/// <summary>
		/// Clears the list and re-adds every cell in collection order, raising one Add notification
		/// per cell.
		/// </summary>
		public void PreparePrimitiveList()
		{
			m_pc.Clear();
			foreach(Primitive o in Cells)
			{
                InsertPrimitive(o);
			}
		}
        /// <summary>
        /// Parent and Mnemoscheme are set before the add, so listeners of the Add notification see
        /// a fully attached cell.
        /// </summary>
        protected void InsertPrimitive(Primitive o)
        {
            o.Parent = this;
            o.Mnemoscheme = Mnemoscheme;
            m_pc.Add(o);
            RaisePrimitivesChanged(new CollectionChangeEventArgs(CollectionChangeAction.Add, o));
        }

        /// <summary>
        /// List.Remove drops only the first occurrence. The Remove notification is raised even when
        /// the cell was not in the list.
        /// </summary>
        protected void RemovePrimitive(Primitive o)
        {
            m_pc.Remove(o);
            RaisePrimitivesChanged(new CollectionChangeEventArgs(CollectionChangeAction.Remove, o));
        }

		// Cells Handlers
		public void Collection_Insert(object sender, TableItemCollection.CollectionEventArgs args)
		{
            // When UndoPolicy is null or not active, the new cell is renamed to the cell type name
            // plus its 1-based position; for example, index 2 gives a name ending in "3".
            // Otherwise the cell keeps its name.
            Primitive newCell = args.Item;
            if (UndoPolicy == null || UndoPolicy.IsActive != true)
            {
                newCell.Name = Strings.TableCell_TypeName + (args.Index + 1);
            }
            InsertPrimitive(newCell);
		}

		public void Collection_Remove(object sender, TableItemCollection.CollectionEventArgs args)
		{
		    // Only the child-primitive mirror is updated; the collection itself has already
		    // handled the removal.
		    RemovePrimitive(args.Item);
		}

		public void Collection_MoveUp(object sender, TableItemCollection.CollectionEventArgs args)
		{
		}
		public void Collection_MoveDown(object sender, TableItemCollection.CollectionEventArgs args)
		{
		}
	}
}
