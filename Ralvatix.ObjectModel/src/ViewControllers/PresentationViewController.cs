/*
 * Abstract tree view controller for presentations. It provides four verbs: Edit, edit access
 * settings, edit data sources and parameters, and edit pen binding templates. Edit is left to
 * subclasses through DoEditVerb, and the other three are handled here. It registers four small
 * icons up front and chooses among them from the library and protected flags. Initialize
 * subscribes to the presentation's name, library and protection events so the label and icon stay
 * current, and Dispose removes the same handlers. Renaming, deleting from the owning
 * PresentationManager and verifying follow the same pattern as other project-item controllers.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Security;
using Ralvatix.Tools;
using Ralvatix.Tools.Utilities;
using Ralvatix.Tools.VerificationServices;
using Ralvatix.Tools.Security.Design;
using Ralvatix.Tools.ViewControllers;
using Ralvatix.InterfaceProvider;
using Ralvatix.InterfaceProvider.Editors;
using Ralvatix.ObjectModel.PresentationManaging;
using Ralvatix.ObjectModel.PresentationManaging.Design;
using Ralvatix.ObjectModel.Resources;
using Ralvatix.ObjectModel.TagBindingTemplates;
using Ralvatix.ObjectModel.TagManaging;
using Verb = Ralvatix.Tools.Verb;
using Ralvatix.ObjectModel.ProjectManaging;
using Ralvatix.ObjectModel.Trees;
using Ralvatix.ObjectModel.Wizards;
using System.Collections.Generic;

namespace Ralvatix.ObjectModel.ViewControllers
{
    public abstract class PresentationViewController : ProjectItemBoundObjectViewController
    {
        #region Public Fields
        /// <summary>
        /// Identifier of the Edit verb, used both as the default verb and as the verb routed to
        /// DoEditVerb.
        /// </summary>
        public static readonly Guid EditVerbId = new Guid("{2FD90DEC-3E8F-409d-B620-180F139A835E}");
        public static readonly Guid EditAccessSettingsVerbId = new Guid("{46B21A91-046A-4872-B1A7-9605B21A8453}");
        public static readonly Guid EditDataSourcesAndParametersVerbId = 
            new Guid("{18F433E3-3C98-4ec3-B222-6EF759F668BA}");
        public static readonly Guid EditPenBindingsTemplatesVerbId = 
            new Guid("{D652915F-92EF-41D7-9EBA-BABFC1086069}");
        #endregion

        #region Private Members
        private int m_libraryPartIconIndex;
        private int m_protectedPresentationIconIndex;
        private int m_protectedLibraryPresentationIconIndex;
        #endregion

        #region Public Properties

        public override Guid DefaultVerb
        {
            get { return EditVerbId; }
        }

        public override object ModelItemOwner
        {
            get
            {
                var presentation = Presentation;
                // The owner is the PresentationManager holding the presentation (see
                // DoDeleteVerb), so the reported owner is one level above that manager; a detached
                // presentation has none.
                if (presentation.Owner == null)
                    return null;

                return presentation.Owner.Owner;
            }
        }

        public override bool IsNameEditable
        {
            get
            {
                return (true);
            }
        }

        public override string Name
        {
            get
            {
                return Presentation.Name;
            }
            set
            {
                // The name is validated as a path part before any comparison or change.
                Constraints.CheckOPCPathPart(value, "Name");

                // An unchanged name returns early, so no rename is reported.
                if (Presentation.Name.Equals(value))
                    return;

                // The old name is kept so OnNameChanged can report the previous value.
                string oldValue = Presentation.Name;
                Presentation.Name = value;
                OnNameChanged(oldValue);
            }
        }

        public override int SmallIconIndex
        {
            get
            {
                // The two flags select one of four icons. Library and protected gives the
                // protected library icon, library only gives the library icon, protected only
                // gives the protected icon, and neither gives the default.
                if(Presentation.IsLibrary)
                {
                    if(Presentation.IsProtected)
                        return m_protectedLibraryPresentationIconIndex;
                    else
                        return m_libraryPartIconIndex;
                }
                else
                {
                    if (Presentation.IsProtected)
                        return m_protectedPresentationIconIndex;
                }
                

                return DefaultSmallIconIndex;
            }
        }

        #endregion

        #region Protected Properties

        internal Presentation Presentation
        {
            // Null when the model item is not a Presentation, so members that use it would throw
            // NullReferenceException.
            get { return ModelItem as Presentation; }
        }

        protected virtual Icon NormalIcon
        {
            get { return LR.GetIcon("Presentation.ico"); }
        }

        protected virtual Icon LibraryPartIcon
        {
            get { return LR.GetIcon("PresentationLinked.ico"); }
        }

        protected virtual Icon ProtectedPresentationIcon
        {
            get { return LR.GetIcon("PresentationProtected.ico"); }
        }

        protected virtual Icon ProtectedLibraryPartIcon
        {
            get { return LR.GetIcon("PresentationLibraryProtected.ico"); }
        }

        #endregion

        #region Protected Methods

        protected override bool IsVerbEnabledImpl(Verb verb)
        {
            Constraints.CheckNotNull(verb, "verb");

            // Deleting and the two data-editing verbs are enabled exactly when the presentation is
            // not read-only.
            if (verb.Id == ViewController.DeleteVerbId ||
                verb.Id == EditDataSourcesAndParametersVerbId ||
                verb.Id == EditPenBindingsTemplatesVerbId)
            {
                return (!IsModelItemReadOnly);
            }

            // The access-settings verb is decided here only in design mode; outside it, the
            // decision falls through to the base class.
            if (verb.Id == EditAccessSettingsVerbId && ((IProjectItemBoundObject) (ModelItem)).IsDesignMode)
            {
                return (!IsModelItemReadOnly);
            }

            return base.IsVerbEnabledImpl(verb);
        }

        protected abstract void DoEditVerb();

        /// <summary>
        /// Performs the procedure that corresponds to the verb with the
        /// specified id.
        /// </summary>
        /// <param name="verbId">Id of the verb to perform</param>
        protected override void DoVerbImpl(Guid verbId)
        {
            // Each of the four verbs is handled and returns; any other id goes to the base class.
            if (verbId == EditVerbId)
            {
                DoEditVerb();
                return;
            }
            if (verbId == EditAccessSettingsVerbId)
            {
                DoEditAccessSettingsVerb();
                return;
            }
            if (verbId == EditDataSourcesAndParametersVerbId)
            {
                DoEditDataSourcesAndParametersVerb();
                return;
            }
            if (verbId == EditPenBindingsTemplatesVerbId)
            {
                DoEditPenBindingsTemplatesVerb();
                return;
            }

            base.DoVerbImpl(verbId);
        }

        public virtual WizardBase GetCreateFromLibraryWizard(Presentation libraryNode)
        {
            return new CreateFromLibraryPresentationWizard(libraryNode);
        }

        protected override void InitializePrototype()
        {
            // The four indexes must all be set before SmallIconIndex is read; the icons come from
            // virtual properties, so subclasses can replace them.
            DefaultSmallIconIndex = RegisterSmallIcon(NormalIcon);
            m_libraryPartIconIndex = RegisterSmallIcon(LibraryPartIcon);
            m_protectedLibraryPresentationIconIndex = RegisterSmallIcon(ProtectedLibraryPartIcon);
            m_protectedPresentationIconIndex = RegisterSmallIcon(ProtectedPresentationIcon);

            // The verbs are added in this order: edit, data sources and parameters, pen binding
            // templates, access settings.
            OriginalTasksCommandVerbs.Add(
                new Verb(EditVerbId,
                    Strings.Edit,
                    Strings.Edit_presentation_desc));
            OriginalTasksCommandVerbs.Add(
                new Verb(EditDataSourcesAndParametersVerbId,
                    Strings.EditDataSourcesAndParametersVerb,
                    Strings.EditDataSourcesAndParametersVerbDescription));
            OriginalTasksCommandVerbs.Add(
                new Verb(EditPenBindingsTemplatesVerbId,
                         Strings.EditPenBindingsTemplatesVerb,
                         Strings.EditPenBindingsTemplatesVerbDescription,
                         LR.GetIcon("templates.ico")));
            OriginalTasksCommandVerbs.Add(
                new Verb(EditAccessSettingsVerbId,
                    Strings.EditAccessSettingsVerb,
                    Strings.EditAccessSettingsVerbDescription,
                    LR.GetIcon("locked.ico")));

            base.InitializePrototype();
        }

        protected override void Initialize()
        {
            // Base initialization runs before the presentation's events are hooked.
            base.Initialize();

            Presentation.NameChanged += OnNameChanged;
            Presentation.IsLibraryChanged += OnIsLibraryChanged;
            Presentation.ProtectionChanged += OnProtectionChanged;
        }

        protected override void DoDeleteVerb()
        {
            var presentation = Presentation;

            // A presentation without an owner cannot be removed and raises an error.
            if (presentation.Owner == null)
                throw new InvalidOperationException(Strings.Item_cannot_remove);

            // The owner is cast to PresentationManager, and a read-only presentation is left in
            // place without error.
            if (!IsModelItemReadOnly)
                ((PresentationManager)presentation.Owner).Presentations.Remove(presentation);
        }

        protected override void DoVerifyVerb()
        {
            // Saves all editors: must be performed before verification.
            Shell.Instance.EditorManager.SaveEditors();

            VerificationManager.Instance.Verify(ModelItem);
        }
        #endregion

        #region Private Methods

        public override void Dispose()
        {
            // Detaches the same three handlers attached in Initialize before base disposal.
            Presentation.NameChanged -= OnNameChanged;
            Presentation.IsLibraryChanged -= OnIsLibraryChanged;
            Presentation.ProtectionChanged -= OnProtectionChanged;

            base.Dispose();
        }

        private void OnNameChanged(object sender, PropertyChangedEventArgs e)
        {
            // Casts to NameChangedEventArgs to get the old name; arguments of any other type throw
            // InvalidCastException.
            OnNameChanged(((NameChangedEventArgs)(e)).OldName);
        }

        private void OnIsLibraryChanged(object sender, PropertyChangedEventArgs e)
        {
            OnSmallIconIndexChanged();
        }

        private void OnProtectionChanged(object sender, EventArgs e)
        {
            // Protection changes which icon SmallIconIndex picks, so the tree is told to refresh
            // it.
            OnSmallIconIndexChanged();
        }

        private void DoEditAccessSettingsVerb()
        {
            // The editor works on the project's security settings for this presentation and tags
            // its undo step with the access-settings label.
            var editor = new SecurityObjectsForTypeEditor(
                            ProjectManaging.Project.Instance.SecuritySettings,
                            Presentation)
            {
                UndoMessage = Strings.AccessSettings
            };

            // The editor opens read-only when the presentation is read-only or not in design mode.
            editor.Show(Presentation.IsReadOnly || !Presentation.IsDesignMode, "objectaccesssettingswindow");
        }

        private void DoEditDataSourcesAndParametersVerb()
        {
            // Opens the data sources and parameters editor for this controller in the Both state.
            DataSourcesAndParametersCollectionsEditorControl.Open(this, EditorInitState.Both);
        }


        private void DoEditPenBindingsTemplatesVerb()
        {
            // The templates form is shown modally and disposed as soon as it closes.
            using (var pbForm = new TagToTrendTemplatesForm())
            {
                pbForm.ShowDialog();
            }
        }
        #endregion
    }
}
