/*
 * Opens a shell window that edits one alarm condition type and keeps the window in step with that
 * object. The constructor wraps an editor control in a window and subscribes to the condition's
 * rename and unregister events and to its grandparent's rename. It then sets the title and shows
 * the window. Closing prompts to save unsaved edits, and once the window is closed every
 * subscription made in the constructor is removed.
 */
using System;
using Ralvatix.InterfaceProvider;
using Ralvatix.InterfaceProvider.Interfaces;
using Ralvatix.Tools;
using Ralvatix.Tools.Utilities;
using Ralvatix.ObjectModel.Resources;
using Ralvatix.ObjectModel.Trees;
using Ralvatix.ObjectModel.TagManaging;
using System.ComponentModel;

namespace Ralvatix.ObjectModel.ConditionManaging.Design
{
    internal sealed class AlarmConditionTypeEditorView
	{
		private readonly AttributeAlarmConditionType m_conditionType;
		private readonly IWnd m_editorWindow;

		public AlarmConditionTypeEditorView(AttributeAlarmConditionType conditionType)
		{
			Constraints.CheckNotNull(conditionType, "conditionType");
			m_conditionType = conditionType;

			m_conditionType.Unregistered += new EventHandler(OnProjectItemBoundObjectUnregistered);

			AlarmConditionTypeEditorControl editorControl = new AlarmConditionTypeEditorControl();
			editorControl.ConditionType = conditionType;
			editorControl.Dock = System.Windows.Forms.DockStyle.Fill;

			WindowInfo di = new WindowInfo();
			di.Control = editorControl;
			di.Cookie = m_conditionType;
			di.Editor = editorControl;
			di.Icon = LR.GetIcon("AlarmConditionType.ico").ToBitmap();

			m_editorWindow = Shell.Instance.CreateWnd(di);
			m_editorWindow.Closed += this.OnClosed;
			m_editorWindow.Closing += this.OnClosing;
			m_conditionType.NameChanged += this.OnNameChanged;
			// A grandparent is cast to ObjectTreeNode and watched only when it exists, so renaming
			// that node also refreshes the title.
			if (m_conditionType.Owner != null && m_conditionType.Owner.Owner != null)
			{
				((ObjectTreeNode)m_conditionType.Owner.Owner).NameChanged += this.OnNameChanged;
			}
			this.UpdateWindowTitle();
			m_editorWindow.Show();
		}

		private void OnClosed(object sender, EventArgs e)
		{
			// Detaching here means the condition and its owner stop referencing this view after
			// the window closes. The same Owner checks as in the constructor decide whether the
			// grandparent handler is removed.
			m_conditionType.Unregistered -= new EventHandler(OnProjectItemBoundObjectUnregistered);
			m_editorWindow.Closed -= this.OnClosed;
			m_editorWindow.Closing -= this.OnClosing;
			m_conditionType.NameChanged -= this.OnNameChanged;
			if (m_conditionType.Owner != null && m_conditionType.Owner.Owner != null)
			{
				((ObjectTreeNode)m_conditionType.Owner.Owner).NameChanged -= this.OnNameChanged;
			}
		}

		private void OnNameChanged(object sender, PropertyChangedEventArgs e)
		{
			this.UpdateWindowTitle();
		}

		private void UpdateWindowTitle()
		{
			// The title is the descriptor name, a dot, then the condition name, for example
			// Pump1.HighLevel. If the owner is not a TagDescriptorType, the title is left
			// unchanged.
			TagDescriptorType descriptor = m_conditionType.Owner as TagDescriptorType;
			if (descriptor != null)
			{
				m_editorWindow.Text = descriptor.Name + "." + m_conditionType.Name;
			}
		}

		private void OnClosing(object sender, System.ComponentModel.CancelEventArgs e)
		{
			IWnd wnd = sender as IWnd;
			if (wnd != null)
			{
				AlarmConditionTypeEditorControl conditionEditor = wnd.Editor as AlarmConditionTypeEditorControl;
				// The prompt appears only for a dirty editor: Yes saves and lets the close
				// continue, No drops the edits, and Cancel keeps the window open.
				if (conditionEditor != null && conditionEditor.IsDirty)
				{
					System.Windows.Forms.DialogResult result = System.Windows.Forms.MessageBox.Show(
                        Ralvatix.ObjectModel.Resources.Strings.SaveScriptDescriptor,
                        Ralvatix.ObjectModel.Resources.Strings.Warning,
						System.Windows.Forms.MessageBoxButtons.YesNoCancel,
						System.Windows.Forms.MessageBoxIcon.Exclamation,
						System.Windows.Forms.MessageBoxDefaultButton.Button1,
						UIUtilities.CreateMessageBoxOptions(this));
					if (result == System.Windows.Forms.DialogResult.Yes)
					{
						conditionEditor.Save();
					}
					else if (result == System.Windows.Forms.DialogResult.Cancel)
					{
						e.Cancel = true;
					}
				}
			}
		}

		private void OnProjectItemBoundObjectUnregistered(object sender, EventArgs e)
		{
			// The window for a condition that has been unregistered is closed along with it,
			// passing true to Close.
			m_editorWindow.Close(true);
		}
    }
}
