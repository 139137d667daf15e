/*
 * Shows a dialog with one tab per trend source binding editor: one for a tag attribute and one for
 * a data source. An existing binding is cloned into the editor of its kind, and that tab is
 * selected. UpdateState runs at the end of construction, on each tab switch and whenever any
 * editor's hint changes. It shows the current editor's hint path and enables OK only while that
 * editor holds a binding. After the dialog closes, Binding returns the binding from the current
 * tab.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Ralvatix.ObjectModel.HistoricalService.Resources;
using Ralvatix.ObjectModel.HistoricalServiceInterfaces.TrendBinding;

namespace Ralvatix.ObjectModel.HistoricalService.Design
{
	/// <summary>
	/// Выбор источника данных пера: вкладка на каждый редактор привязки (атрибут тега с группой
	/// настроек истории, источник данных).
	/// </summary>
	internal class TrendSourceBindingForm : Form
	{
		private readonly TabControl m_tabControl = new TabControl();
		private readonly Label m_hintLabel = new Label();
		private readonly Button m_okButton = new Button();
		private readonly Button m_cancelButton = new Button();
		private readonly ITrendSourceBindingEditor[] m_editors;

		public TrendSourceBindingForm(object context, object bindingContext, ITrendSourceBinding binding)
		{
			Text = Strings.TrendSourceBindingForm_Title;
			ClientSize = new Size(1060, 620);
			StartPosition = FormStartPosition.CenterScreen;
			MinimizeBox = false;
			ShowInTaskbar = false;

			// The array order is the tab order, and CurrentEditor maps the selected tab index back
			// into this array, so the two must stay aligned.
			m_editors = new ITrendSourceBindingEditor[] { new AttributeDescriptorLocatorEditor(), new BindingToDataSourceEditor() };
			m_tabControl.SetBounds(8, 8, 1044, 544);
			m_tabControl.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
			foreach (ITrendSourceBindingEditor editor in m_editors)
			{
				// The attribute editor resolves tags from the owner object, the data source editor
				// from the runtime context.
				editor.Context = editor is BindingToDataSourceEditor ? bindingContext : context;
				var page = new TabPage(editor.Title);
				var control = (Control)editor;
				control.Dock = DockStyle.Fill;
				page.Controls.Add(control);
				m_tabControl.TabPages.Add(page);
				editor.HintPathDescriptionChanged += (sender, e) => UpdateState();
				if (binding != null && IsEditorFor(editor, binding))
				{
					// The editor works on the object returned by Clone rather than on the binding
					// passed in. A binding that fits neither editor reaches no editor, and the
					// first tab stays selected.
					editor.Binding = (ITrendSourceBinding)binding.Clone();
					m_tabControl.SelectedTab = page;
				}
			}
			// This is subscribed after the loop, so selecting the binding's tab above does not run
			// UpdateState before the hint label and OK button are set up. The constructor calls
			// UpdateState once at the end instead.
			m_tabControl.SelectedIndexChanged += (sender, e) => UpdateState();

			m_hintLabel.SetBounds(8, 558, 1044, 20);
			m_hintLabel.Anchor = AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;

			m_okButton.Text = Strings.TrendPensEditorForm_OK;
			m_okButton.DialogResult = DialogResult.OK;
			m_okButton.SetBounds(880, 588, 84, 24);
			m_okButton.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;

			m_cancelButton.Text = Strings.TrendPensEditorForm_Cancel;
			m_cancelButton.DialogResult = DialogResult.Cancel;
			m_cancelButton.SetBounds(968, 588, 84, 24);
			m_cancelButton.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;

			Controls.AddRange(new Control[] { m_tabControl, m_hintLabel, m_okButton, m_cancelButton });
			AcceptButton = m_okButton;
			CancelButton = m_cancelButton;
			UpdateState();
		}

		/// <summary>
		/// Привязка, заданная на текущей вкладке.
		/// </summary>
		public ITrendSourceBinding Binding
		{
			get { return CurrentEditor.Binding; }
		}

		private ITrendSourceBindingEditor CurrentEditor
		{
			// SelectedIndex is -1 when no tab is selected, and Math.Max turns -1 into 0, so the
			// first editor is used.
			get { return m_editors[Math.Max(0, m_tabControl.SelectedIndex)]; }
		}

		private static bool IsEditorFor(ITrendSourceBindingEditor editor, ITrendSourceBinding binding)
		{
			// Any editor that is not a BindingToDataSourceEditor is treated as the attribute
			// editor, which matches BindingToAttribute.
			return editor is BindingToDataSourceEditor ? binding is BindingToDataSource : binding is BindingToAttribute;
		}

		private void UpdateState()
		{
			ITrendSourceBindingEditor editor = CurrentEditor;
			m_hintLabel.Text = editor.BindingHintPathDescription;
			m_okButton.Enabled = editor.IsBinding;
		}
	}
}
