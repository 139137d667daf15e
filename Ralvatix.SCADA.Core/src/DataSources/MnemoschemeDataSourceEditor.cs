/*
 * Lets the user pick the diagram for a mnemoscheme data source descriptor held by the sheet. A
 * project browser fills the control. When its selection changes, the selection becomes a
 * presentation locator relative to the descriptor's owner and is stored on the descriptor at once.
 * The sheet's read-only flag disables the whole editor.
 */
using System;
using System.Windows.Forms;
using Ralvatix.ObjectModel.Binding;
using Ralvatix.ObjectModel.Trees;
using Ralvatix.ObjectModel.Trees.Design;
using Ralvatix.SCADA.Core.Mnemoschemes;
using Ralvatix.SCADA.Core.Resources;
using Ralvatix.Tools.Binding;

namespace Ralvatix.SCADA.Core.DataSources
{
	/// <summary>
	/// Missing from the first commit: the part of <see cref="MnemoschemeDataSourceDescriptorSheet"/>
	/// where the diagram is picked; the selection is written to the descriptor at once.
	/// </summary>
	internal sealed class MnemoschemeDataSourceEditor : UserControl
	{
		private readonly MnemoschemeDataSourceDescriptorSheet m_sheet;
		private readonly ProjectBrowserControlEx m_control;
		private bool m_isReadOnly;

		public MnemoschemeDataSourceEditor(MnemoschemeDataSourceDescriptorSheet sheet)
		{
			m_sheet = sheet;
			var descriptor = (MnemoschemeDataSource2Descriptor)m_sheet.DataSourceDescriptor;
			object context = descriptor.Owner;

			// Browses the library instead of the project when the descriptor's owner is a library
			// tree node, and offers presentation-typed elements for selection.
			m_control = new ProjectBrowserControlEx
			{
				Dock = DockStyle.Fill,
				Caption = Strings.SelectMnemoscheme,
				CurrentPeekStyle = context is TaggedObjectLibraryTreeNode ? PeekStyle.PeekFromLibrary : PeekStyle.PeekFromProject,
				TypeToSelect = typeof(ObjectModel.PresentationManaging.Presentation)
			};
			Controls.Add(m_control);

			// The existing choice is preselected before the handler is attached, so showing it
			// does not write a locator back to the descriptor.
			MnemoSchemePresentation selected = descriptor.FindMnemoscheme();
			if (selected != null)
				m_control.SelectedElement = selected;
			m_control.SelectedItemChanged += OnSelectedItemChanged;
			IsReadOnly = m_sheet.IsReadOnly;
		}

		public bool IsReadOnly
		{
			get { return m_isReadOnly; }
			set
			{
				m_isReadOnly = value;
				// Disabling the control blocks new selections, so a read-only descriptor is not
				// changed from here.
				Enabled = !value;
			}
		}

		private void OnSelectedItemChanged(object sender, EventArgs e)
		{
			var descriptor = (MnemoschemeDataSource2Descriptor)m_sheet.DataSourceDescriptor;
			var presentation = m_control.SelectedElement as MnemoSchemePresentation;
			// Anything that is not a mnemoscheme, including an empty selection, clears the
			// locator; otherwise the locator uses the path type preferred for this presentation
			// and owner.
			descriptor.MnemoschemeLocator = presentation == null ? null :
				PresentationLocator.Create(presentation, descriptor.Owner, PresentationLocator.GetPreferredPathType(presentation, descriptor.Owner));
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing)
				m_control.SelectedItemChanged -= OnSelectedItemChanged;
			base.Dispose(disposing);
		}
	}
}
