/*
 * Lets the project tree treat a Macro as a renamable, deletable item whose default action opens
 * its script in an editor window. Renames go through the Name setter, which reports the old name
 * to OnNameChanged. The macro's NameChanged event, and the project item's while an editor is open,
 * feed the same path. EditScript reuses a window already registered for the script module or
 * creates one, and the closing and closed handlers ask about saving and then unhook everything.
 */
using Ralvatix.InterfaceProvider;
using Ralvatix.InterfaceProvider.Interfaces;
using Ralvatix.ObjectModel.ScriptManaging.Design;
using Ralvatix.ObjectModel.Views;
using Ralvatix.SCADA.Core.Macros;
using Ralvatix.SCADA.Core.Resources;
using Ralvatix.Tools;
using Ralvatix.Tools.HostFramework;
using Ralvatix.Tools.Utilities;
using Ralvatix.Tools.ViewControllers;
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Ralvatix.SCADA.Core.ViewControllers
{
	[ViewController(typeof(Macro))]
	public class MacroViewController : ObjectModel.ViewControllers.ProjectItemBoundObjectViewController, IScriptShown
	{
		/// <summary>
		/// Returned as DefaultVerb and matched in DoVerbImpl, so both the task verb added in
		/// InitializePrototype and the default action open the editor.
		/// </summary>
		public static readonly Guid EditVerbId = new Guid("{5C95910F-F257-48d1-BA58-B918FFEB4E2F}");
		private IWnd m_editorWindow;
		public override object ModelItemOwner
		{
			get
			{
				return ((Macro)base.ModelItem).Owner;
			}
		}
		public override Guid DefaultVerb
		{
			get
			{
				return MacroViewController.EditVerbId;
			}
		}
		public override bool IsNameEditable
		{
			get
			{
				return true;
			}
		}
		public override string Name
		{
			get
			{
				return ((Macro)base.ModelItem).Name;
			}
			set
			{
				// Null or empty names are rejected; an identical name returns early so no change
				// notification fires.
				Constraints.CheckNotNullOrEmpty(value, "Name");
				if (((Macro)base.ModelItem).Name.Equals(value))
				{
					return;
				}
				// The old name is captured before assignment so OnNameChanged can report it.
				string name = ((Macro)base.ModelItem).Name;
				((Macro)base.ModelItem).Name = value;
				this.OnNameChanged(name);
			}
		}
		protected override bool IsVerbEnabledImpl(Verb verb)
		{
			// Delete is enabled only when the model item is not read-only; every other verb falls
			// back to the base rule.
			if (verb.Id == ViewController.DeleteVerbId)
			{
				return !base.IsModelItemReadOnly;
			}
			return base.IsVerbEnabledImpl(verb);
		}
		protected override void DoVerbImpl(Guid verbId)
		{
			if (verbId == MacroViewController.EditVerbId)
			{
				this.EditScript(null);
				return;
			}
			base.DoVerbImpl(verbId);
		}
		protected override void Initialize()
		{
			base.Initialize();
			Macro macro = base.ModelItem as Macro;
			if (macro != null)
			{
				// This subscription lasts for the controller's lifetime and is removed in Dispose;
				// EditScript adds a separate one that OnEditorWindowClosed removes.
				macro.NameChanged += new PropertyChangedEventHandler(this.OnNameChanged);
			}
		}
		protected override void InitializePrototype()
		{
			base.DefaultSmallIconIndex = ViewController.RegisterSmallIcon(LR.GetIcon("script.ico"));
			base.OriginalTasksCommandVerbs.Add(new Verb(MacroViewController.EditVerbId, Strings.Edit, Strings.EditMacro, null));
		}
		public override void Dispose()
		{
			Macro macro = base.ModelItem as Macro;
			if (macro != null)
			{
				macro.NameChanged -= new PropertyChangedEventHandler(this.OnNameChanged);
			}
			base.Dispose();
		}
		/// <summary>
		/// Removes the macro from its owner's Macros collection; the cast throws if the owner is
		/// not a MacroManager.
		/// </summary>
		protected override void DoDeleteVerb()
		{
			((MacroManager)((Macro)base.ModelItem).Owner).Macros.Remove((Macro)base.ModelItem);
		}
		public void EditScript(object @object)
		{
			Macro macro = (Macro)base.ModelItem;
			// If a window for this script module already exists it is shown instead of opening a
			// second editor.
			IWnd wnd = Ralvatix.InterfaceProvider.Shell.Instance.GetWnd(macro.ScriptModule);
			if (wnd != null)
			{
				wnd.Show();
				return;
			}
			// The caption is "Item.Macro" when the macro belongs to a project item, otherwise just
			// the macro name.
			ScriptTextEditorView editor = new ScriptTextEditorView(macro.ScriptModule, ((macro.ProjectItem != null) ? (macro.ProjectItem.Name + ".") : string.Empty) + macro.Name);
			macro.NameChanged += new PropertyChangedEventHandler(this.OnNameChanged);
			if (macro.ProjectItem != null)
			{
				macro.ProjectItem.NameChanged += new PropertyChangedEventHandler(this.OnNameChanged);
			}
			this.m_editorWindow = base.CreateWindow(macro.ScriptModule, editor.EditorControl, editor);
			this.m_editorWindow.Icon = LR.GetIcon("script.ico").ToBitmap();
			this.m_editorWindow.CommandSender.Advise(editor);
			// Closing can veto the close when there are unsaved edits; Closed then detaches these
			// handlers and the name subscriptions.
			this.m_editorWindow.Closing += new CancelEventHandler(this.OnEditorWindowClosing);
			this.m_editorWindow.Closed += new EventHandler(this.OnEditorWindowClosed);
			this.m_editorWindow.Show();
		}
		private void OnEditorWindowClosing(object sender, CancelEventArgs e)
		{
			ScriptTextEditorView scriptTextEditorView = (ScriptTextEditorView)this.m_editorWindow.Editor;
			if (((ScriptTextEditorViewBase)scriptTextEditorView).IsDirty)
			{
				// Yes saves and lets the window close, No closes and discards edits, Cancel keeps
				// the window open.
				DialogResult dialogResult = MessageBox.Show(StringUtilities.Format(Strings.QuestionToSave, new object[]
				{
					this.m_editorWindow.Text
				}), HostConfiguration.Instance.Name, MessageBoxButtons.YesNoCancel, MessageBoxIcon.Question);
				if (dialogResult == DialogResult.Yes)
				{
					((ScriptTextEditorViewBase)scriptTextEditorView).Save();
				}
				if (dialogResult == DialogResult.Cancel)
				{
					e.Cancel = true;
				}
			}
		}
		private void OnEditorWindowClosed(object sender, EventArgs e)
		{
			Macro macro = (Macro)base.ModelItem;
			macro.NameChanged -= new PropertyChangedEventHandler(this.OnNameChanged);
			if (macro.ProjectItem != null)
			{
				macro.ProjectItem.NameChanged -= new PropertyChangedEventHandler(this.OnNameChanged);
			}
			this.m_editorWindow.Closed -= new EventHandler(this.OnEditorWindowClosed);
			this.m_editorWindow.Closing -= new CancelEventHandler(this.OnEditorWindowClosing);
			// Cleared after unhooking so the controller keeps no reference to the closed window.
			this.m_editorWindow = null;
		}
		private void OnNameChanged(object sender, PropertyChangedEventArgs e)
		{
			// Forwards the old name carried by the event; the cast throws if the arguments are not
			// NameChangedEventArgs.
			this.OnNameChanged(((NameChangedEventArgs)e).OldName);
		}
	}
}
