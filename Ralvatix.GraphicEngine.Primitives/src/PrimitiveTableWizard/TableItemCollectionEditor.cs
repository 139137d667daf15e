/*
 * Opens a modal dialog that edits a TableItemCollection from a property grid. EditValue takes the
 * collection's Table, rebuilds the creatable item types through the overridable InitializeInfo,
 * then wraps the dialog in a table collection edit: it is committed and the table marked dirty on
 * OK, and rolled back otherwise. Subclasses supply the caption, the item types and a minimum item
 * count, and the form reads them back from this editor.
 */
using System;
using System.ComponentModel;
using System.Drawing.Design;
using System.ComponentModel.Design;
using System.Windows.Forms;
using Ralvatix.Tools.PropertyGridCustomize;
using Ralvatix.Tools.UndoServices;
using Ralvatix.GraphicEngine.Primitives;
using Ralvatix.GraphicEngine.Primitives.PrimitiveTable;

namespace Ralvatix.GraphicEngine.Primitives.PrimitiveTableWizard
{
	public class TableItemCollectionEditor : UITypeEditor
	{
		protected delegate TableItem CreateTableItem();

		/// <summary>
		/// Describes one creatable item type for the form's New menu; Create runs the supplied
		/// factory and returns null when none was given, which the form treats as nothing to add.
		/// </summary>
		protected class TableItemInfo : ITableItemInfo
		{
			public TableItemInfo(Table owner, Type type, string name, CreateTableItem create)
			{
				m_owner = owner;
				m_type = type;
				m_name = name;

				m_create += create;
			}

			public virtual Type Type
			{
				get
				{
					return m_type;
				}
			}
			
			public virtual string Name
			{
				get
				{
					return m_name;
				}
			}

			public virtual TableItem Create( )
			{
				if ( m_create != null )
					return m_create( );
				return null;
			}

			private Table		m_owner;

			private Type		m_type;
			private string		m_name;
			
			private event CreateTableItem		m_create;
		}

		#region Private Variables

		private Table						m_table;
		private TableItemCollection			m_collection;

        private TableItemInfoCollection		m_info = new TableItemInfoCollection();

		/// <summary>
		/// Handed to the form; 0, as left by the default constructor, means the closing check never
		/// triggers, since a count is never negative.
		/// </summary>
		private int							m_minimumItemsCountLimit;
		#endregion Private Variables
		#region Constructors
		public TableItemCollectionEditor()
			: base()
		{
		}
		public TableItemCollectionEditor( int minimumItemsCountLimit )
			: this()
		{
			m_minimumItemsCountLimit = minimumItemsCountLimit;
		}
		#endregion Constructors
		#region Overrides
		public override UITypeEditorEditStyle GetEditStyle( ITypeDescriptorContext context )
		{
			return UITypeEditorEditStyle.Modal;
		}

		public override object EditValue( ITypeDescriptorContext context, IServiceProvider provider, object value )
		{
			if (value == null)
				return base.EditValue(context, provider, value);

			m_collection = (TableItemCollection)value;
			Table = m_collection.Table;
			
			// Cleared before InitializeInfo so that repeated edits with the same editor do not add
			// each item type again.
			m_info.Clear();
			InitializeInfo();

			using (TableItemCollectionEditorForm wnd = CreateForm(context, provider, value) )
			{
				TableItemCollection testObj = (TableItemCollection)value;
				// Opened before the dialog runs, so every change the form makes to the collection
				// lies between this call and the commit or rollback below.
				Table.BeginCollectionEdit(ActionName, testObj);

				if (wnd.ShowDialog() == DialogResult.OK)
				{
					Table.CommitCollectionEdit(testObj);
					Table.MarkDirty();
				}
				else
				{
					// Reached on Cancel, and also when the form's closing check turns an OK into
					// Cancel because too few items remain.
					Table.RollbackCollectionEdit(testObj);
				}
			}
			return value;
		}
		#endregion Overrides
		#region Virtual Methods
		public virtual TableItemCollectionEditorForm CreateForm( ITypeDescriptorContext context, IServiceProvider provider, object value )
		{
			if (value is TableItemCollection)
				return new TableItemCollectionEditorForm( this, value as TableItemCollection, m_minimumItemsCountLimit);
			
			return null;
		}

		public virtual void InitializeInfo( )
		{
		}
		#endregion Virtual Methods
		#region Properties
		public virtual TableItemInfoCollection ItemTypes
		{
			get
			{
				return m_info;
			}
		}
		public virtual string FormCaption
		{
			get
			{
				return String.Empty;
			}
		}
		public Table Table
		{
			get
			{
				return m_table;
			}
			set
			{
				m_table = value;
			}
		}
		public TableItemCollection Collection
		{
			get
			{
				return m_collection;
			}
			set
			{
				m_collection = value;
			}
		}
		public virtual string ActionName
		{
			get
			{
				return "Collection Edit";
			}
		}
		#endregion Properties
	}
}
