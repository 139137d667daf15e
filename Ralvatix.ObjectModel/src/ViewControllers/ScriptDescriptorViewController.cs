/*
 * Controls one script descriptor listed under its owning object, giving it an edit verb, renaming
 * and an icon that switches when the descriptor becomes a library part. Initialize subscribes to
 * the descriptor's NameChanged and IsLibraryChanged and Dispose unsubscribes, so the two must be
 * paired. Edit opens a script text editor titled with the owner's name, a dot and the descriptor
 * name; while that window is open, renames of the descriptor or of the owner's owner node refresh
 * the title, and OnEditorWindowClosed removes those handlers. Delete removes the descriptor from
 * its owner's ScriptDescriptors collection.
 */
using System;
using System.ComponentModel;
using System.Collections.Generic;
using System.Windows.Forms;

using Ralvatix.InterfaceProvider;
using Ralvatix.InterfaceProvider.Interfaces;
using Ralvatix.InterfaceProvider.Editors;

using Ralvatix.Tools;
using Ralvatix.Tools.Utilities;
using Ralvatix.Tools.ViewControllers;
using Ralvatix.Tools.UIBlocks;
using Ralvatix.Tools.VerificationServices;

using Ralvatix.ObjectModel.ProjectManaging;
using Ralvatix.ObjectModel.Resources;
using Ralvatix.ObjectModel.Trees;
using Ralvatix.ObjectModel.Wizards;
using Ralvatix.ObjectModel.ScriptManaging;
using Ralvatix.ObjectModel.ScriptManaging.Design;
using Ralvatix.ObjectModel.Trees.Design;

namespace Ralvatix.ObjectModel.ViewControllers
{
	#region ScriptDescriptorViewController
	public class ScriptDescriptorViewController : ProjectItemBoundObjectViewController
	#region Vars Declarations
	{
		/// <summary>
		/// m_editorWindow is set only while the editor opened by DoEditVerb is open;
		/// m_libraryPartIconIndex is the icon shown when IsLibrary is true.
		/// </summary>
		private IWnd m_editorWindow;
		private int	m_libraryPartIconIndex;
		#region Public members
		public static readonly Guid EditVerbId = new Guid("{7B8FAAC9-86F2-484E-9BCD-6E3897B4BAF3}");
		#endregion Public members

		#region Properties
		public override Guid DefaultVerb
		{
			get
			{
				return EditVerbId;
			}
		}

		public override object ModelItemOwner
		{
			get
			{
				// The owner reported is two levels up, the descriptor's owner's owner, or null
				// when the descriptor has no owner.
				ScriptDescriptor node = (ScriptDescriptor)ModelItem;
				if (node.Owner == null)
				{
					return null;
				}
				return node.Owner.Owner;
			}
		}

		public ScriptDescriptor ScriptDescriptor
		{
			get
			{
				return (ScriptDescriptor)ModelItem;
			}
		}

		public override string Name
		{
			set
			{
				Constraints.CheckOPCPathPart(value, "Name");

				// Setting the current name again changes nothing and raises no notification.
				if (ScriptDescriptor.Name.Equals(value))
				{
					return;
				}

				string oldName = ScriptDescriptor.Name;
				ScriptDescriptor.Name = value;

				OnNameChanged(oldName);
			}

			get
			{
				return ScriptDescriptor.Name;
			}
		}

		public override int SmallIconIndex
		{
			get
			{
				// Library parts show the linked-script icon, other descriptors the default icon
				// set in InitializePrototype.
				if (ScriptDescriptor.IsLibrary)
				{
					return m_libraryPartIconIndex;
				}
				else
				{
					return DefaultSmallIconIndex;
				}
			}
		}
		#endregion Properties
		#endregion Vars Declarations

		#region ProjectItemBoundObjectViewController
		protected override void DoVerbImpl(Guid verbId)
		{
			if (verbId == EditVerbId)
			{
				DoEditVerb();
				return;
			}

			base.DoVerbImpl(verbId);
		}

		protected override bool IsVerbEnabledImpl(Verb verb)
		{
			// When the owner tracks read-only state, Delete follows it; for other verbs, or an
			// owner without that state, the base decides.
			IReadOnlyState hostTable = ModelItemOwner as IReadOnlyState;
			if(hostTable != null)
			{
				if(verb.Id == ViewController.DeleteVerbId)
				{
					return !hostTable.IsReadOnly;
				}
			}
			return base.IsVerbEnabledImpl (verb);
		}

		protected override void Initialize()
		{
			base.Initialize();

			//so we get some nice refresh when the script descriptor name is changed
			ScriptDescriptor.NameChanged += OnNameChanged;
			// IsLibrary changes swap the icon through OnIsLibraryChanged.
			ScriptDescriptor.IsLibraryChanged += OnIsLibraryChanged;
		}

		protected override void InitializePrototype()
		{
			// Replaces the default icon with the script icon and registers the separate
			// library-part icon.
			DefaultSmallIconIndex = ViewController.RegisterSmallIcon(
				Ralvatix.ObjectModel.Resources.LR.GetIcon("ScriptType.ico"));
			m_libraryPartIconIndex = ViewController.RegisterSmallIcon(
				Ralvatix.ObjectModel.Resources.LR.GetIcon("ScriptLinked.ico"));

			OriginalTasksCommandVerbs.Add(new Verb(EditVerbId, Strings.Edit_script, 
				Strings.Edit_script_desc, null));

			base.InitializePrototype();
		}

		protected override void DoDeleteVerb()
		{
			// A descriptor with no owner has no collection to be removed from, so deleting it
			// throws.
			if (ScriptDescriptor.Owner == null)
			{
				throw new System.InvalidOperationException(Strings.Item_cannot_remove);
			}

			((TaggedObject)ScriptDescriptor.Owner).ScriptDescriptors.Remove(ScriptDescriptor);
		}
		/// <summary>
		/// Same save prompt as for script types: Yes saves, Cancel keeps the window open, No
		/// discards the edits.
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
				// Unadvise comes before Dispose so commands are no longer routed to the editor
				// being disposed.
				Window.CommandSender.UnAdvise(editor);
				editor.Dispose();
				if (Window != null)
				{
					Window = null;
				}
			}
		}

		public override void Dispose()
		{
			// Removes the handlers added in Initialize so the descriptor stops calling into this
			// controller.
			ScriptDescriptor.NameChanged -= OnNameChanged;
			ScriptDescriptor.IsLibraryChanged -= OnIsLibraryChanged;

			base.Dispose();
		}
		#endregion
		#region Event handlers
		/// <summary>
		/// Raised when IsLibrary flips, so the view re-reads SmallIconIndex.
		/// </summary>
		private void OnIsLibraryChanged(object sender, PropertyChangedEventArgs e)
		{
			//trigger the icon refresh;
			OnSmallIconIndexChanged();
		}
		private void OnNameChanged(object sender, PropertyChangedEventArgs e)
		{
			// Adapts the descriptor's NameChanged event to the base OnNameChanged(string); the
			// cast expects NameChangedEventArgs.
			OnNameChanged(((NameChangedEventArgs)e).OldName);
		}
		#endregion
		#region Private Methods
		private void DoEditVerb()
		{
			// A window already open for this descriptor is brought forward instead of creating a
			// second editor.
			IWnd window = Shell.Instance.GetWnd(ScriptDescriptor);
			if (window != null)
			{
				window.Show();
			}
			else
			{
				// The title joins the owner's name and the descriptor name, e.g. owner Tank1 and
				// descriptor OnStart give Tank1.OnStart.
				ScriptTextEditorView editor = new ScriptTextEditorView(ScriptDescriptor.ScriptModule,
					((TaggedObject)ScriptDescriptor.Owner).Name+"."+ScriptDescriptor.Name);
				ScriptDescriptor.NameChanged += OnNameChanged1;
				// The owner's owner node is watched too, so its renames also refresh the title; it
				// is skipped when either level is missing.
				if (ScriptDescriptor.Owner != null && ScriptDescriptor.Owner.Owner != null)
				{
					((ObjectTreeNode)ScriptDescriptor.Owner.Owner).NameChanged += OnNameChanged1;
				}
				m_editorWindow = CreateWindow(ScriptDescriptor, editor.EditorControl, editor);
                m_editorWindow.Icon = LR.GetIcon("ScriptType.ico").ToBitmap();
				m_editorWindow.CommandSender.Advise(editor);
				m_editorWindow.Closed += OnEditorWindowClosed;

				m_editorWindow.Show();
			}
		}

		/// <summary>
		/// Open editors are saved first so verification runs against their current content.
		/// </summary>
		protected override void DoVerifyVerb()
		{
			Ralvatix.InterfaceProvider.Shell.Instance.EditorManager.SaveEditors();
			VerificationManager.Instance.Verify(ModelItem);
		}
		private void OnNameChanged1(object sender, PropertyChangedEventArgs e)
		{
			// Rebuilds the title in the same owner-dot-name form used when the editor opened.
			m_editorWindow.Text = ((TaggedObject)ScriptDescriptor.Owner).Name+"."+ScriptDescriptor.Name;
		}
		private void OnEditorWindowClosed(object sender, EventArgs e)
		{
			// Removes every handler added by DoEditVerb, checking the owner chain as it was
			// checked there, then clears the field so the next Edit opens a new window.
			ScriptDescriptor.NameChanged -= OnNameChanged1;
			if (ScriptDescriptor.Owner != null && ScriptDescriptor.Owner.Owner != null)
			{
				((ObjectTreeNode)ScriptDescriptor.Owner.Owner).NameChanged -= OnNameChanged1;
			}
			m_editorWindow.Closed -= OnEditorWindowClosed;
			m_editorWindow = null;
		}
		#endregion Private Methods
	}
	#endregion ScriptDescriptorViewController
}
