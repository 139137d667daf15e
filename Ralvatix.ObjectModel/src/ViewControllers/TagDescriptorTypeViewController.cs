/*
 * Two tree view controllers supply the verbs, icons and property-grid objects for tag descriptor
 * types and tag descriptors. Each InitializePrototype adds its verbs to OriginalTasksCommandVerbs
 * before the base setup runs. DoVerbImpl then routes a chosen verb id to an editor window, a modal
 * find dialog or an access-settings editor. Editor windows are looked up per model object through
 * Shell.Instance.GetWnd, so an already open window is shown instead of a second one being created.
 * The descriptor controller subscribes to model change events in Initialize and releases them in
 * OnWindowClosed.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Ralvatix.ObjectModel.AttributeManaging.Design;
using Ralvatix.ObjectModel.ProjectManaging;
using Ralvatix.ObjectModel.Resources;
using Ralvatix.ObjectModel.ScriptHandlers;
using Ralvatix.ObjectModel.ScriptHandlers.Design;
using Ralvatix.ObjectModel.TagManaging;
using Ralvatix.ObjectModel.TagManaging.Design;
using Ralvatix.ObjectModel.Trees;
using Ralvatix.ObjectModel.Trees.Design;
using Ralvatix.ObjectModel.Wizards;
using Ralvatix.Tools;
using Ralvatix.Tools.Collections;
using Ralvatix.Tools.Security;
using Ralvatix.Tools.Security.Design;
using Ralvatix.Tools.UndoServices;
using Ralvatix.Tools.Utilities;
using Ralvatix.Tools.ViewControllers;
using Ralvatix.Tools.Synchronization;
using Ralvatix.InterfaceProvider;
using Ralvatix.InterfaceProvider.Editors;
using Ralvatix.InterfaceProvider.Interfaces;

namespace Ralvatix.ObjectModel.ViewControllers {
	#region TagDescriptorTypeViewController
	/// <summary>
	/// Works on a TagDescriptorTypeTreeNode; its StoredObject TagDescriptorType is what gets
	/// edited, searched and told about deletion.
	/// </summary>
	public class TagDescriptorTypeViewController : TagDescriptorTypeTreeNodeViewController, IScriptShown {
		public static readonly Guid EditVerbId = new Guid( "{A70971A6-AF58-4cee-B34E-F61AA5D6A19A}" );
		public static readonly Guid FindChildTagsId = new Guid( "{CE3029B2-7835-46c5-AC55-FC88CE381C5A}" );

		public override object ModelItemOwner {
			// The owner comes from the tree node, not from the stored TagDescriptorType.
			get { return ModelItemAsTagDescriptorTypeTreeNode.Owner; }
		}

		public override Guid DefaultVerb {
			get { return EditVerbId; }
		}

		protected override void DoDeleteVerb() {
			// The id is read before base.DoDeleteVerb runs and is passed to OnDeleted afterwards.
			Guid id = ModelItemAsTagDescriptorTypeTreeNode.Id;
			// Base deletion and the OnDeleted notification run inside one undo transaction
			// labelled TagDescriptorTypeDeleted.
			using( TransactionSequence transactionSequence = TransactionSequence.Create( UndoPolicy.Current,
				Strings.TagDescriptorTypeDeleted ) ) {
				base.DoDeleteVerb();
				ModelItemAsTagDescriptorTypeTreeNode.StoredObject.OnDeleted(id);
				// Create can yield null; the steps then run without any commit.
				if( transactionSequence != null ) {
					transactionSequence.Commit();
				}
			}
		}

		protected override void UpdateObjectsForPropertiesList( IList objects ) {
			base.UpdateObjectsForPropertiesList( objects );
			// The stored type is appended after the base objects, so the property grid also shows
			// its properties.
			objects.Add( ModelItemAsTagDescriptorTypeTreeNode.StoredObject );
		}

		protected override bool IsVerbEnabledImpl( Verb verb ) {
			if( verb == null ) {
				throw new ArgumentNullException( "verb", Strings.ArgumentNull );
			}

			// Edit is disabled on folder nodes; every other case is decided by the base class.
			if( ModelItemAsTagDescriptorTypeTreeNode.IsFolder && verb.Id == EditVerbId ) {
				return false;
			}

			return base.IsVerbEnabledImpl( verb );
		}

		protected override void DoVerbImpl( Guid verbId ) {
			if( verbId == EditVerbId ) {
				DoEditVerb();
			}
			// Find child tags is handled entirely here and returns before the base dispatch.
			if( verbId == FindChildTagsId ) {
				DoFindChildTags();
				return;
			}
			base.DoVerbImpl( verbId );
		}

		void DoFindChildTags() {
			// TagDescriptor is the only searchable type offered, and the helper receives this
			// node's stored type.
			List<FindTypeInfo> findList = new List<FindTypeInfo>();
			findList.Add( new FindTypeInfo( typeof( TagDescriptor ), typeof( TagDescriptor ).Name ) );
			TagDescriptorType tagDescriptorType = ModelItemAsTagDescriptorTypeTreeNode.StoredObject;
			TagDescriptorTypeFindHelper helper = new TagDescriptorTypeFindHelper( null, findList, tagDescriptorType );
			using( FindObjectsForm findForm =
				new FindObjectsForm( Strings.FindChildTags, Resources.LR.GetIcon( "FindChildTags.ico" ), false, helper ) ) {
				// The selection handler is attached only while the modal dialog is open and is
				// detached once ShowDialog returns.
				findForm.SelectFindObject += SelectFindObject;
				findForm.ShowDialog();
				findForm.SelectFindObject -= SelectFindObject;
			}
		}

		static void SelectFindObject( object sender, SelectFindEventArgs e ) {
			// A selection with no object is ignored; otherwise the found object is selected in its
			// editor.
			if( e.Object != null ) {
				SelectObjectInEditorHelper.SelectObject( e.Object );
			}
		}

		/// <summary>
		/// Gets wizard for creating tag descriptor from library.
		/// </summary>
		/// <param name="libraryNode">Library node.</param>
		/// <returns>Create tag descriptor wizard.</returns>
		public virtual WizardBase GetCreateFromLibraryWizard( TagDescriptorTypeTreeNode libraryNode ) {
			return new CreateFromLibraryTagDescriptorWizard( libraryNode );
		}

		/// <summary>
		/// Gets wizard for creating tag descriptor type from library.
		/// </summary>
		/// <param name="libraryNode">Library node.</param>
		/// <returns>Create tag descriptor type wizard.</returns>
		public virtual WizardBase GetCreateTypeFromLibraryWizard( TagDescriptorTypeTreeNode libraryNode ) {
			return new CreateFromLibraryTagDescriptorTypeWizard( libraryNode );
		}

		protected override void InitializePrototype() {
			// Edit has no icon; both verbs are registered before base.InitializePrototype runs.
			OriginalTasksCommandVerbs.Add( new Verb( EditVerbId, Strings.Edit_tag,
				Strings.Edit_tag_desc, null ) );
			OriginalTasksCommandVerbs.Add( new Verb( FindChildTagsId, Strings.FindChildTags,
				Strings.FindChildTagsDesc, Resources.LR.GetIcon( "FindChildTags.ico" ) ) );
			base.InitializePrototype();
		}

		/// <summary>
		/// If no window exists yet, a new one is built with a filling
		/// TagDescriptorTypeEditorControl, titled with the owning tree node's name, and its Closing
		/// event is hooked so the editor saves.
		/// </summary>
		void DoEditVerb() {
			TagDescriptorType tagDescriptorType = ModelItemAsTagDescriptorTypeTreeNode.StoredObject;
			IWnd window = Shell.Instance.GetWnd( tagDescriptorType );
			if( window != null ) {
				window.Show();
				return;
			}

			TagDescriptorTypeEditorControl tagDescriptorTypeEditorControl = new TagDescriptorTypeEditorControl();
			tagDescriptorTypeEditorControl.TagDescriptorType = tagDescriptorType;
			tagDescriptorTypeEditorControl.Dock = DockStyle.Fill;

			IWnd wnd = CreateWindow( tagDescriptorType, tagDescriptorTypeEditorControl, tagDescriptorTypeEditorControl );
			wnd.Icon = Resources.LR.GetIcon( "Tag.ico" ).ToBitmap();
			// The owner is cast to ObjectTreeNode, so an owner of any other type throws
			// InvalidCastException.
			wnd.Text = ((ObjectTreeNode)tagDescriptorType.Owner).Name;
			wnd.Closing += OnEditorWindowClosing;
			wnd.Show();
		}

		/// <summary>
		/// The handler detaches itself first, so it runs once per window, then saves the editor;
		/// the close is never cancelled.
		/// </summary>
		static void OnEditorWindowClosing( object sender, CancelEventArgs e ) {
			IWnd window = (IWnd)sender;
			window.Closing -= OnEditorWindowClosing;
			( (TagDescriptorTypeEditorControl)window.Editor ).Save();
		}

		#region IScriptShown member
		/// <summary>
		/// Only a TagScriptHandler argument is acted on; null or any other object does nothing. An
		/// open window for the handler is shown, otherwise a ScriptTextEditorView is created with
		/// client methods hidden.
		/// </summary>
		public void EditScript( object Object )
		{
			TagScriptHandler hand = Object as TagScriptHandler;
			if( hand != null ) {
				IWnd window = Shell.Instance.GetWnd( hand );
				if( window != null ) {
					window.Show();
					return;
				}
				ScriptTextEditorView scriptTextEditorView = new ScriptTextEditorView( hand );
				scriptTextEditorView.EditorControl.IsClientMethodsShow = false;
			}
		}
		#endregion IScriptShown member
	}
	#endregion TagDescriptorTypeViewController

	#region TagDescriptorViewController
	/// <summary>
	/// Controls a single TagDescriptor node: renaming, choosing its icon from library and binder
	/// state, deletion from its owner, verification, the linked-tag search and access settings.
	/// </summary>
	public class TagDescriptorViewController : ProjectItemBoundObjectViewController, IScriptShown {
		public static readonly Guid EditVerbId = new Guid( "{32473AB8-228B-4d3c-8055-A6D3E4A66B46}" );
		public static readonly Guid FindLinkedTagsId = new Guid( "{63C14DA5-32EA-4d73-B008-52DD2ED123A8}" );

		// Access setting property
		public static readonly Guid EditAccessSettingsVerbId = new Guid( "{CEB88355-C7E8-4e43-959E-260D5D7EE990}" );

		int m_libraryPartIconIndex;
		int m_tagBindedIconIndex;
		int m_tagBindedLinkedIconIndex;

		/// <summary>
		/// Returns the owner's owner, two levels up, or null when the descriptor has no owner.
		/// </summary>
		public override object ModelItemOwner {
			get {
				if( TagDescriptor.Owner != null ) {
					return TagDescriptor.Owner.Owner;
				}
				return null;
			}
		}

		public TagDescriptor TagDescriptor {
			get { return (TagDescriptor)ModelItem; }
		}

		public override Guid DefaultVerb {
			get { return EditVerbId; }
		}

		public override bool IsNameEditable {
			get { return true; }
		}

		public override string Name {
			get { return TagDescriptor.Name; }

			set {
				// The name is validated as an OPC path part before any comparison; an unchanged
				// name returns without raising OnNameChanged.
				Constraints.CheckOPCPathPart( value, "Name" );
				if( TagDescriptor.Name.Equals( value ) ) {
					return;
				}
				// The old name is kept so OnNameChanged can report it after assignment.
				string oldName = TagDescriptor.Name;
				TagDescriptor.Name = value;
				OnNameChanged( oldName );
			}
		}

		public override int SmallIconIndex {
			// Binder set and library gives the bound-linked icon; library only gives the linked
			// icon; neither gives the default; binder only gives the bound icon.
			get {
				if( TagDescriptor.TagBinder != null && TagDescriptor.IsLibrary ) {
					return m_tagBindedLinkedIconIndex;
				} else if( TagDescriptor.IsLibrary ) {
					return m_libraryPartIconIndex;
				} else if( TagDescriptor.TagBinder == null ) {
					return DefaultSmallIconIndex;
				} else {
					return m_tagBindedIconIndex;
				}
			}
		}

		protected override bool IsVerbEnabledImpl( Verb verb ) {
			if( verb == null ) {
				throw new ArgumentNullException( "verb", Strings.ArgumentNull );
			}
			// Delete is enabled exactly when the model item is not read-only.
			if( verb.Id == DeleteVerbId ) {
				return !IsModelItemReadOnly;
			}
			return base.IsVerbEnabledImpl( verb );
		}

		protected override void UpdateObjectsForPropertiesList( IList objects ) {
			// Only the wrapper is added and the base method is not called, so a model item without
			// IReadOnlyState contributes nothing; the wrapper gets the current IsReadOnly value.
			IReadOnlyState readOnlyState = ModelItem as IReadOnlyState;
			if( readOnlyState != null )
				objects.Add( new Ralvatix.Tools.PropertyGridCustomize.CustomTypeDescriptorWrapper( readOnlyState, readOnlyState.IsReadOnly, new TagDescriptorPropertiesStrategy() ) );
		}

		protected override void DoVerbImpl( Guid verbId ) {
			if( verbId == EditVerbId ) {
				DoEditVerb();
			}
			if( verbId == FindLinkedTagsId ) {
				DoFindLinkedTags();
				return;
			}
			// The find and access-settings verbs return before the base dispatch.
			if( verbId == EditAccessSettingsVerbId ) {
				DoEditAccessSettingsVerb();
				return;
			}
			base.DoVerbImpl( verbId );
		}

		protected override void InitializePrototype() {
			// The registered icon indices kept in fields are the values SmallIconIndex returns.
			DefaultSmallIconIndex = RegisterSmallIcon( Resources.LR.GetIcon( "Tag.ico" ) );

			m_libraryPartIconIndex = RegisterSmallIcon( Resources.LR.GetIcon( "TagLinked.ico" ) );
			m_tagBindedIconIndex = RegisterSmallIcon( Resources.LR.GetIcon( "TagBinded.ico" ) );
			m_tagBindedLinkedIconIndex = RegisterSmallIcon( Resources.LR.GetIcon( "TagBindedLinked.ico" ) );

			OriginalTasksCommandVerbs.Add( new Verb( EditVerbId, Strings.Edit,
				Strings.Edit_tag_desc, null ) );
			OriginalTasksCommandVerbs.Add( new Verb( FindLinkedTagsId, Strings.FindLinkedTags,
				Strings.FindLinkedTagsDesc, Resources.LR.GetIcon( "FindLinkedTags.ico" ) ) );
			OriginalTasksCommandVerbs.Add( new Verb( EditAccessSettingsVerbId, Strings.EditAccessSettingsVerb,
				Strings.EditAccessSettingsVerbDescription, Resources.LR.GetIcon( "locked.ico" ) ) );

			base.InitializePrototype();
		}

		protected override void Initialize() {
			base.Initialize();
			// Each subscription here is undone in OnWindowClosed.
			TagDescriptor.IsLibraryChanged += OnIsLibraryChanged;
			TagDescriptor.TagBinderChanged += OnTagBinderChanged;
			TagDescriptor.NameChanged += TagDescriptor_NameChanged;
		}

		protected override void DoDeleteVerb() {
			// A descriptor without an owner cannot be removed.
			if( TagDescriptor.Owner == null ) {
				throw new InvalidOperationException( Strings.Item_cannot_remove );
			}
			( (Collection<TagDescriptor, SingleThreadSynchronizer>)( (ITaggedObject)TagDescriptor.Owner ).TagDescriptors ).Remove( TagDescriptor );
		}

		protected override void DoVerifyVerb() {
			// The verification of the tag is very costly. The measure for speeding up of the verification is saving
			// all the data.
			Shell.Instance.EditorManager.SaveEditors();
			Ralvatix.Tools.VerificationServices.VerificationManager.Instance.Verify( ModelItem );
		}

		/// <summary>
		/// The same three handlers added in Initialize are released before the base close logic.
		/// </summary>
		protected override void OnWindowClosed() {
			TagDescriptor.IsLibraryChanged -= OnIsLibraryChanged;
			TagDescriptor.TagBinderChanged -= OnTagBinderChanged;
			TagDescriptor.NameChanged -= TagDescriptor_NameChanged;
			base.OnWindowClosed();
		}


		void TagDescriptor_NameChanged( object sender, PropertyChangedEventArgs e ) {
			// The event args are cast to NameChangedEventArgs to recover the previous name.
			OnNameChanged( ( (NameChangedEventArgs)e ).OldName );
		}

		/// <summary>
		/// If no window exists yet, a new one is built around an
		/// AttributeDescriptorCollectionEditorControl; no Closing handler is attached here.
		/// </summary>
		void DoEditVerb() {
			IWnd window = Shell.Instance.GetWnd( TagDescriptor );
			if( window == null ) {
				AttributeDescriptorCollectionEditorControl attributeDescriptorCollectionEditorControl =
					new AttributeDescriptorCollectionEditorControl();
				attributeDescriptorCollectionEditorControl.TagDescriptor = TagDescriptor;
				attributeDescriptorCollectionEditorControl.Dock = DockStyle.Fill;
				window = CreateWindow( TagDescriptor, attributeDescriptorCollectionEditorControl,
					attributeDescriptorCollectionEditorControl );
				window.Icon = Resources.LR.GetIcon( "Tag.ico" ).ToBitmap();
				window.Show();
			} else {
				window.Show();
			}

		}

		#region IScriptShown member
		/// <summary>
		/// Ignores anything that is not a TagScriptHandler, shows an open window for the handler,
		/// or otherwise creates a ScriptTextEditorView with client methods hidden.
		/// </summary>
		public void EditScript( object Object ) {
			TagScriptHandler hand = Object as TagScriptHandler;
			if (hand == null) {
				return;
			}

			IWnd window = Shell.Instance.GetWnd(hand);
			if (window == null) {
				ScriptTextEditorView scriptTextEditorView = new ScriptTextEditorView(hand);
				scriptTextEditorView.EditorControl.IsClientMethodsShow = false;
				return;
			}
			window.Show();
		#endregion IScriptShown member
		}

		void DoFindLinkedTags() {
			// The extender built from this descriptor configures the find form; the selection
			// handler stays attached only during the modal dialog.
			TagDescriptorFindFormExtender extender = new TagDescriptorFindFormExtender( TagDescriptor );
			using( FindObjectsForm findForm = new FindObjectsForm( extender ) ) {
				findForm.SelectFindObject += SelectFindObject;
				findForm.ShowDialog();
				findForm.SelectFindObject -= SelectFindObject;
			}
		}

		void DoEditAccessSettingsVerb() {
			TagDescriptor tagDescriptor = (TagDescriptor)ModelItem;
			SecurityObjectsForTypeEditor areaAccessForTypeEditor = new SecurityObjectsForTypeEditor(
				Project.Instance.SecuritySettings, tagDescriptor );
			areaAccessForTypeEditor.UndoMessage = Strings.AccessSettings;
			// The editor works on the project's security settings and opens read-only when the
			// descriptor is read-only or not in design mode.
			areaAccessForTypeEditor.Show( tagDescriptor.IsReadOnly || !tagDescriptor.IsDesignMode, "tagsaccesssettingswindow" );
		}

		static void SelectFindObject( object sender, SelectFindEventArgs e ) {
			if( e.Object != null ) {
				SelectObjectInEditorHelper.SelectObject( e.Object );
			}
		}

		/// <summary>
		/// The library flag and the binder both feed SmallIconIndex, so a change to either raises
		/// an icon change.
		/// </summary>
		void OnIsLibraryChanged( object sender, PropertyChangedEventArgs e ) {
			OnSmallIconIndexChanged();
		}

		void OnTagBinderChanged( object sender, PropertyChangedEventArgs e ) {
			OnSmallIconIndexChanged();
		}
	}

	#endregion TagDescriptorViewController
}
