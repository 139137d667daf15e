/*
 * Controls a script-type node that can be opened in a script text editor and searched for child
 * scripts. Edit either shows an existing shell window for the stored ScriptDescriptorType or
 * creates one; while it is open, m_editorWindow holds it and the node's NameChanged keeps its
 * title current, and OnEditorWindowClosed removes both subscriptions. Closing asks whether to save
 * unsaved edits and can be cancelled, and OnWindowClosed detaches and disposes the editor. Folder,
 * root and creation behaviour come from the base node controller.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Collections.Generic;
using System.Windows.Forms;

using Ralvatix.InterfaceProvider;
using Ralvatix.InterfaceProvider.Interfaces;
using Ralvatix.InterfaceProvider.Editors;

using Ralvatix.Tools;
using Ralvatix.Tools.Utilities;
using Ralvatix.Tools.ViewControllers;

using Ralvatix.ObjectModel.ProjectManaging;
using Ralvatix.ObjectModel.Wizards;
using Ralvatix.ObjectModel.ScriptManaging;
using Ralvatix.ObjectModel.ScriptManaging.Design;
using Ralvatix.ObjectModel.Resources;
using Ralvatix.ObjectModel.Trees;
using Ralvatix.ObjectModel.Trees.Design;

namespace Ralvatix.ObjectModel.ViewControllers
{
	#region "ScriptDescriptorTypeViewController"
	public class ScriptDescriptorTypeViewController : ScriptDescriptorTypeTreeNodeViewController
	#region Vars Declarations
	{
		#region Public members
		/// <summary>
		/// Edit is the default verb; FindChildScripts opens a search for ScriptDescriptor objects
		/// belonging to this type.
		/// </summary>
		public static readonly Guid EditVerbId = new Guid("{96654BA1-0B96-4DF0-A342-D37509E3308A}");
		public static readonly Guid FindChildScriptsId = new Guid("{7390DE9A-6ECB-4dbe-B87C-0DF40F5D2076}");
		#endregion Public members

		/// <summary>
		/// Set only while an editor window opened by DoEditVerb is open; cleared when it closes.
		/// </summary>
		private IWnd	m_editorWindow;

		#region Properties
		public override Guid DefaultVerb
		{
			get
			{
				return EditVerbId;
			}
		}
		#endregion //Properties

		#endregion //Vars Declarations

		/// <summary>
		/// Virtual so derived controllers can supply another wizard for creating a script from a
		/// library node.
		/// </summary>
		public virtual WizardBase GetCreateFromLibraryWizard(ScriptDescriptorTypeTreeNode libraryNode)
		{
			return new CreateFromLibraryScriptDescriptorWizard(libraryNode);
		}
		protected override void UpdateObjectsForPropertiesList(IList objects)
		{
			base.UpdateObjectsForPropertiesList (objects);
			// Adds the stored script type so the property list shows it next to the base objects.
			objects.Add(((ScriptDescriptorTypeTreeNode)ModelItem).StoredObject);
		}
		#region ProjectItemBoundObjectViewController
		protected override bool IsVerbEnabledImpl(Verb verb)
		{
			// Folders have no script to edit, so Edit is off for them.
			if (ModelItemAsScriptDescriptorTypeTreeNode.IsFolder
				&& verb.Id == EditVerbId)
			{
				return false;
			}

			return base.IsVerbEnabledImpl(verb);
		}

		protected override void DoVerbImpl(Guid verbId)
		{
			if (verbId == EditVerbId)
			{
				DoEditVerb();
			}
			else if (verbId == FindChildScriptsId)
			{
				DoFindChildScripts();
			}
			else
			{
				base.DoVerbImpl(verbId);
			}
		}
		protected override void InitializePrototype()
		{
			OriginalTasksCommandVerbs.Add(new Verb(EditVerbId, Strings.Edit_script, 
				Strings.Edit_script_desc, null));
			OriginalTasksCommandVerbs.Add(new Verb(FindChildScriptsId, Strings.FindChildScripts, 
				Strings.FindChildScriptsDesc, null));

			base.InitializePrototype();
		}

		/// <summary>
		/// If the closing window's editor has unsaved changes, Yes saves, Cancel keeps the window
		/// open through e.Cancel, and No closes without saving.
		/// </summary>
		protected override void OnClosing(object sender, CancelEventArgs e)
		{
			base.OnClosing (sender, e);

			IWnd sourceWindow = sender as IWnd;
			if (sourceWindow != null)
			{
				ScriptTextEditorView editor = sourceWindow.Editor as ScriptTextEditorView;
				if (editor != null)
				{
					if (editor.IsDirty)
					{
						DialogResult result = MessageBox.Show(Strings.SaveScriptDescriptor, Strings.Warning,
							MessageBoxButtons.YesNoCancel, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button1,
							UIUtilities.CreateMessageBoxOptions(this));

						if (result == DialogResult.Yes)
						{
							editor.Save();
						}
						else if (result == DialogResult.Cancel)
						{
							e.Cancel = true;
						}
					}
				}
			}
		}

		protected override void OnWindowClosed()
		{
			base.OnWindowClosed ();
			ScriptTextEditorView editor = Window.Editor as ScriptTextEditorView;
			if (editor != null)
			{
				// Unadvise comes before Dispose so the window's command sender stops routing
				// commands to the editor before it is disposed.
				Window.CommandSender.UnAdvise(editor);
				editor.Dispose();
				if (Window != null)
				{
					Window = null;
				}
			}
		}
		#endregion

		#region Private methods
		private void DoEditVerb()
		{
			ScriptDescriptorTypeTreeNode node = (ScriptDescriptorTypeTreeNode)ModelItem;
			ScriptDescriptorType descriptor = node.StoredObject;
			// A window already open for this descriptor is brought forward instead of creating a
			// second editor.
			IWnd window = Shell.Instance.GetWnd(descriptor);
			if (window != null)
			{
				window.Show();
			}
			else
			{
				// The editor works on the descriptor's ScriptModule and takes the node name as its
				// title.
				ScriptTextEditorView editor = new ScriptTextEditorView(descriptor.ScriptModule, node.Name);
				// Paired with the removal in OnEditorWindowClosed so title updates stop once the
				// window is gone.
				node.NameChanged += OnNameChanged;
				m_editorWindow = CreateWindow(descriptor, editor.EditorControl, editor);
				m_editorWindow.Icon = LR.GetIcon("ScriptType.ico").ToBitmap();
				
				m_editorWindow.CommandSender.Advise(editor);
				m_editorWindow.Closed += OnEditorWindowClosed;

				m_editorWindow.Show();
			}
		}
		private void DoFindChildScripts()
		{
			List<FindTypeInfo> l_types = new List<FindTypeInfo>();
			// The search is limited to ScriptDescriptor objects, and owner narrows it to those of
			// this script type.
			l_types.Add(new FindTypeInfo(typeof(ScriptDescriptor), typeof(ScriptDescriptor).Name));
			ScriptDescriptorType owner = ((ScriptDescriptorTypeTreeNode)ModelItem).StoredObject;
			ScriptDescriptorTypeFindHelper l_scriptDescriptorTypeFindHelper = new ScriptDescriptorTypeFindHelper(null, l_types, owner);

			using(FindObjectsForm l_findObjectsForm = new FindObjectsForm(
					Strings.FindChildScripts, 
					LR.GetIcon("ScriptType.ico"),
					false,
					l_scriptDescriptorTypeFindHelper))
			{
				// The handler is attached only for the life of the modal dialog and removed after
				// ShowDialog returns.
				l_findObjectsForm.SelectFindObject += SelectFindObject;
				l_findObjectsForm.ShowDialog();
				l_findObjectsForm.SelectFindObject -= SelectFindObject;
			}
		}

		private static void SelectFindObject(object sender, SelectFindEventArgs e)
		{
			// Picking a result navigates to that object; a result without an object is ignored.
			if(null != e.Object)
			{
				SelectObjectInEditorHelper.SelectObject(e.Object);
			}
		}
		#endregion //Private Methods
		#region Event handlers
		private void OnNameChanged(object sender, PropertyChangedEventArgs e)
		{
			ScriptDescriptorTypeTreeNode node = (ScriptDescriptorTypeTreeNode)ModelItem;
			// Keeps the editor window title equal to the node name.
			m_editorWindow.Text = node.Name;
		}
		private void  OnEditorWindowClosed(object sender, EventArgs e)
		{
			ScriptDescriptorTypeTreeNode node = (ScriptDescriptorTypeTreeNode)ModelItem;
			// Clearing the field after unsubscribing lets the next Edit create a fresh window.
			node.NameChanged -= OnNameChanged;
			m_editorWindow.Closed -= OnEditorWindowClosed;
			m_editorWindow = null;
		}
		#endregion Event handlers
	}
	#endregion //"ScriptDescriptorTypeViewController"
}
