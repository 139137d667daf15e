/*
 * A row header that holds its cells in a TableItemCollection and draws them stacked top to bottom
 * over an optional filled background. It mirrors each cell as a child primitive in m_pc, so the
 * cells can be found by name and seen through Items. Handlers on the collection's events feed
 * inserts and removals into that mirror. The constructor, OnDeserialization and Clone each attach
 * those handlers, and the last two rebuild m_pc because it is not persisted. The custom Serialize
 * writes a version number of 1 and the cells after the base state, and Items returns null for as
 * long as that runs.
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
	/// <summary>
	/// Шапка строки условного отображения
	/// </summary>
	[Serializable]
	public class TableRowHeader : TableItem
	{
		/// <summary>
		/// The header's cells, kept in vertical order. These are persisted under "Cells" or after
		/// the version number.
		/// </summary>
		private TableItemCollection m_cells;

		/// <summary>
		/// Not persisted. PreparePrimitiveList refills it from Cells whenever the object is
		/// deserialized or cloned.
		/// </summary>
		[NonSerialized]
		protected IList<Primitive> m_pc = new List<Primitive>();
		/// <summary>
		/// Built lazily by Items, and cleared in Clone so the copy never wraps the original's list.
		/// </summary>
		[NonSerialized]
		private PrimitiveCollection m_pcWrapper;

		/// <summary>
		/// Leaves m_cells null until Deserialize sets it.
		/// </summary>
		protected TableRowHeader()
		{}

		/// <summary>
		/// Without these subscriptions, cells added to Cells would not get this header as Parent
		/// and would not appear in m_pc.
		/// </summary>
		public TableRowHeader(Table table) : base(table)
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
			return Strings.TableRowHeader_TypeName;
		}

		/// <summary>
		/// Only the cells are restored here. Event wiring and the child list wait for
		/// OnDeserialization.
		/// </summary>
		protected TableRowHeader(SerializationInfo info, StreamingContext context) : base(info, context)
		{
			m_cells = (TableItemCollection)info.GetValue("Cells", typeof(TableItemCollection));
		}

		/// <summary>
		/// Handlers are attached to the restored collection before PreparePrimitiveList copies its
		/// current cells into m_pc.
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
        /// Set only while Serialize runs. The finally block resets it even when an exception
        /// escapes.
        /// </summary>
        private bool serializeProgress;
		/// <summary>
		/// Uses the same "Cells" key that the serialization constructor reads.
		/// </summary>
		public override void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			info.AddValue("Cells", Cells);
			base.GetObjectData (info, context);
		}
		/// <summary>
		/// The base state is written first, then the version 1, then the cells.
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
		/// Reads in the order Serialize writes. Only version 1 is understood; any other value
		/// throws NotImplementedException.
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
		/// The copied collection is pointed at the clone as Owner and raises the clone's handlers.
		/// The child list starts empty and is rebuilt from those copied cells.
		/// </summary>
		public override object Clone()
		{
			TableRowHeader clon = (TableRowHeader)base.Clone();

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
		/// Pass-through overrides that only hide the value from the property grid and mark it
		/// Transform(false).
		/// </summary>
		[Browsable(false)]
		[Transform(false)]
		public override float Height
		{
			get
			{
				return base.Height;
			}
			set
			{
				base.Height = value;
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

		[Browsable(false)]
		[Transform(false)]
		public override int DecimalNumericCount
		{
			get
			{
				return base.DecimalNumericCount;
			}
			set
			{
				base.DecimalNumericCount = value;
			}
		}

		/// <summary>
		/// ячейки которые определяют вид строки
		/// </summary>
		[Browsable(true)]
		[LCategory("General")]
		[SortIndex(100)]
		[LDisplayName("Property_TableRowHeader_Cells")]
		[LDescription("Description_TableRowHeader_Cells")]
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
            // Keeps the cell collection on the same table as the header.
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
			// The background covers the header's full Width by Height at the current origin, and
			// is skipped when FillColor is Transparent.
			if(FillColor != Color.Transparent)
			{
				using(Brush b = new SolidBrush(FillColor))
				{
                    g.FillRectangle(b, 0,0, Width, Height);
				}
			}

		    // Each cell is drawn, then the origin moves down by that cell's height. With heights
		    // 20 and 30, the second cell starts at y=20 and the third at y=50. The restore removes
		    // the accumulated shifts.
		    GraphicsState gs = g.Save();
			foreach(TableItem cell in Cells)
			{
                // A cell without its own font uses the header's font only for this draw. Undo is
                // disabled meanwhile so the borrowed font is never recorded, and the earlier undo
                // setting is restored.
                if (cell.TextFont == null)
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
				g.TranslateTransform(0, cell.Height);
			}
		    g.Restore(gs);
		}

        //основной метод посик элемента по имени
		public Primitive GetPrimitive(string name)
		{
			// Checks each child's name first, then searches inside it if it is a container.
			// Returns the first hit, or null when none match.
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
		/// Gives the base class direct access to the same list behind Items.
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
			    // Callers reading Items during the custom Serialize receive null.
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
		/// Empties m_pc and adds the cells back in collection order, one Add notification each.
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
        /// Attaches the cell to this header and its Mnemoscheme before it becomes visible in the
        /// list and the notification fires.
        /// </summary>
        protected void InsertPrimitive(Primitive o)
        {
            o.Parent = this;
            o.Mnemoscheme = Mnemoscheme;
            m_pc.Add(o);
            RaisePrimitivesChanged(new CollectionChangeEventArgs(CollectionChangeAction.Add, o));
        }

        /// <summary>
        /// Only the first matching entry is removed, and the Remove notification fires even if
        /// nothing was removed.
        /// </summary>
        protected void RemovePrimitive(Primitive o)
        {
            m_pc.Remove(o);
            RaisePrimitivesChanged(new CollectionChangeEventArgs(CollectionChangeAction.Remove, o));
        }

		// Cells Handlers
		public void Collection_Insert(object sender, TableItemCollection.CollectionEventArgs args)
		{
            // With no active UndoPolicy, the cell is named from the cell type name and index + 1;
            // index 0 gives a name ending in "1".
            Primitive newCell = args.Item;
            if (UndoPolicy == null || UndoPolicy.IsActive != true)
            {
                newCell.Name = Strings.TableCell_TypeName + (args.Index + 1);
            }
            InsertPrimitive(newCell);
		}

		public void Collection_Remove(object sender, TableItemCollection.CollectionEventArgs args)
		{
		    // Mirrors the removal from Cells into the child list.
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
