/*
 * Abstract base for a data source's property sheet. It holds the descriptor, the parameter and
 * descriptor collections and the read-only flag, and builds the editor for them. CreateEditor
 * makes a DataSourceDescriptorEditor for this sheet and embeds the subclass's CreateSpecialEditor
 * result in it. Both are kept until the editor is disposed. Dirty state is the descriptor's own
 * flag.
 */
using System;
using System.Linq;
using System.Windows.Forms;

using Ralvatix.Tools.UIBlocks.HierarchicalPropertySheets;
using Ralvatix.Tools.UIBlocks.VirtualHierarchicalPropertySheets;
using Ralvatix.Tools.Resources;
using Ralvatix.Tools.Parameters;

namespace Ralvatix.Tools.DataSources.Design
{
	public abstract class DataSourceDescriptorSheet : IDataSourceDescriptorSheet, IVirtualPropertySheet, IPropertySheet, IDirtyState, IHelpAvailable
	{
		#region Data

		private DataSourceDescriptorEditor m_editor;
		private bool m_isReadOnly;

		#endregion

		#region Properties

		public virtual bool IsDirty
		{
			get
			{
				return DataSourceDescriptor.IsDirty;
			}

			set
			{
				DataSourceDescriptor.IsDirty = value;
			}
		}

		public bool IsHelpAvailable
		{
			get
			{
				return true;
			}
		}

		#endregion

		#region Protected implementation

		/// <summary>
		/// Called on each CreateEditor; the result is docked to fill the editor's special group
		/// box.
		/// </summary>
		protected abstract UserControl CreateSpecialEditor();

		protected virtual void ReadOnlyStateChanged()
		{
			if (m_editor != null)
			{
				m_editor.UpdateReadOnlyState(IsReadOnly);
			}
		}

		protected virtual void SpecialEditorDisposed()
		{
		}

		protected virtual string HelpTopicId
		{
			get
			{
				return "DataSources";
			}
		}

		protected UserControl SpecialEditor { get; private set; }

		#endregion

		#region IPropertySheet Members

		public void ShowHelp()
		{
			if (m_editor != null)
			{
				m_editor.ShowHelp(HelpTopicId);
			}
		}

		public virtual bool Validate(out string message)
		{
			message = string.Empty;

			return true;
		}

		public virtual void ApplyChanges()
		{
		}

		#endregion

		#region IVirtualPropertySheet Members

		public Control CreateEditor()
		{
			// DataSourceDescriptor and ParameterDescriptors must be set first, because the
			// editor's constructor reads them.
			ResetEditors();

			m_editor = new DataSourceDescriptorEditor(this);
			m_editor.Disposed += new System.EventHandler(OnEditorDisposed);

			SpecialEditor = CreateSpecialEditor();

			m_editor.SetEditor(SpecialEditor);
			m_editor.Dock = DockStyle.Fill;
			return m_editor;
		}

		#endregion

		#region IDataSourceDescriptorSheet Members

		public DataSourceDescriptor DataSourceDescriptor
		{
			get;
			set;
		}

		public IParameterDescriptorsCollection ParameterDescriptors
		{
			get;
			set;
		}

		public IDataSourceDescriptorsCollection DataSourceDescriptors
		{
			get;
			set;
		}

		public object Context
		{
			get;
			set;
		}

		public bool IsReadOnly
		{
			get
			{
				return m_isReadOnly;
			}

			set
			{
				// An unchanged value returns early, so the editor is updated only on a real
				// change.
				if (value == m_isReadOnly)
				{
					return;
				}

				m_isReadOnly = value;
				ReadOnlyStateChanged();
			}
		}

		#endregion

		#region Internal implementation

		internal bool ValidateName(string newName, out string error)
		{
			error = string.Empty;

			if (string.IsNullOrEmpty(newName))
			{
				error = Strings.NameEmpty;
				return false;
			}

			// Skips the descriptor being edited by reference and compares names with
			// case-sensitive ==: renaming to Sales fails if another descriptor is named Sales, but
			// not if it is named sales.
			var result = DataSourceDescriptors.Any(item => item != DataSourceDescriptor && item.Name == newName);

			if (result)
			{
				error = Strings.NameExistInCollection;
			}

			return !result;
		}

		#endregion

		#region Helpers

		private void OnEditorDisposed(object sender, EventArgs e)
		{
			SpecialEditorDisposed();
			ResetEditors();
		}

		private void ResetEditors()
		{
			// Unsubscribing keeps a replaced editor's later disposal from clearing the references
			// to a newer one.
			if (m_editor != null)
			{
				m_editor.Disposed -= OnEditorDisposed;
			}

			m_editor = null;
			SpecialEditor = null;
		}

		#endregion
	}
}
