/*
 * Abstract tree view controller for notifications, with per-type editing left to subclasses
 * through DoEditVerb. It makes Edit the default verb and adds it to the task verbs in
 * InitializePrototype. It renames the notification with a change report, and deletes it from its
 * owner's notification list. It picks a normal or library small icon from the notification's
 * IsLibrary flag. Initialize subscribes to the notification's NameChanged and IsLibraryChanged
 * events and Dispose removes the same handlers, so the tree label and icon follow changes made to
 * the model from elsewhere. Verification saves open editors first.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using Ralvatix.Tools;
using Ralvatix.Tools.Utilities;
using Ralvatix.Tools.VerificationServices;
using Ralvatix.Tools.ViewControllers;
using Ralvatix.InterfaceProvider;
using Ralvatix.InterfaceProvider.Editors;
using Ralvatix.InterfaceProvider.Interfaces;
using Ralvatix.ObjectModel.NotificationManaging;
using Ralvatix.ObjectModel.Resources;
using Ralvatix.ObjectModel.TagManaging;
using Ralvatix.ObjectModel.Trees;
using Verb = Ralvatix.Tools.Verb;
using Ralvatix.ObjectModel.ProjectManaging;
using Ralvatix.ObjectModel.Wizards;

namespace Ralvatix.ObjectModel.ViewControllers
{
    /// <summary>
    /// ViewController for notifications.
    /// </summary>
    public abstract class NotificationViewController : ProjectItemBoundObjectViewController
    {
        /// <summary>
        /// Identifier of the Edit verb; it is both the default verb and the one DoVerbImpl routes
        /// to the abstract DoEditVerb.
        /// </summary>
        public static readonly Guid EditVerbId = new Guid("{70FF2C64-F2AC-4934-8754-45A86C234A51}");

        #region Private Members
        private int m_libraryPartIconIndex;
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
                // The notification's owner is the tagged object holding it (DoDeleteVerb casts it
                // to ITaggedObject), so the reported owner is one level above that object; a
                // detached notification has none.
                if (Notification.Owner == null)
                    return null;

                return Notification.Owner.Owner;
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
                return Notification.Name;
            }
            set
            {
                // The new name is validated as a path part before anything changes.
                Constraints.CheckOPCPathPart(value, "Name");

                // Setting the current name again returns early, so no name-changed report is
                // raised.
                if (Notification.Name.Equals(value))
                    return;

                // The old name is captured before the assignment so OnNameChanged can report what
                // it changed from.
                string oldValue = Notification.Name;
                Notification.Name = value;
                OnNameChanged(oldValue);
            }
        }

        public override int SmallIconIndex
        {
            get
            {
                // A library notification shows the library icon; every other one shows the default
                // icon registered in InitializePrototype.
                if (Notification.IsLibrary)
                    return m_libraryPartIconIndex;

                return DefaultSmallIconIndex;
            }
        }

        #endregion

        #region Protected Properties

        protected Notification Notification
        {
            // Null when the model item is not a Notification, in which case members that use it
            // throw NullReferenceException.
            get { return ModelItem as Notification; }
        }

        protected virtual Icon NormalIcon
        {
            get { return LR.GetIcon("bell.ico"); }
        }

        protected virtual Icon LibraryPartIcon
        {
            get { return LR.GetIcon("belllinked.ico"); }
        }
        #endregion

        #region Protected Methods

        protected abstract void DoEditVerb();

        protected override bool IsVerbEnabledImpl(Verb verb)
        {
            Constraints.CheckNotNull(verb, "verb");

            if (verb.Id == ViewController.DeleteVerbId)
            {
                // Delete is enabled only when the model item is not read-only; every other verb is
                // decided by the base class.
                return (!IsModelItemReadOnly);
            }

            return base.IsVerbEnabledImpl(verb);
        }

        /// <summary>
        /// Performs the procedure that corresponds to the verb with the
        /// specified id.
        /// </summary>
        /// <param name="verbId">Id of the verb to perform</param>
        protected override void DoVerbImpl(Guid verbId)
        {
            // Edit is handled here; every other verb id goes to the base class.
            if (verbId == EditVerbId)
            {
                DoEditVerb();
                return;
            }

            base.DoVerbImpl(verbId);
        }

        public virtual WizardBase GetCreateFromLibraryWizard(Notification libraryNode)
        {
            return new CreateFromLibraryNotificationWizard(libraryNode);
        }

        protected override void InitializePrototype()
        {
            // The icons are read through virtual properties, so a subclass that overrides
            // NormalIcon or LibraryPartIcon gets its own icons registered at these indexes.
            DefaultSmallIconIndex = RegisterSmallIcon(NormalIcon);
            m_libraryPartIconIndex = RegisterSmallIcon(LibraryPartIcon);

            OriginalTasksCommandVerbs.Add(
                new Verb(EditVerbId,
                    Strings.Edit,
                    Strings.Edit_notification_desc));

            base.InitializePrototype();
        }

        protected override void Initialize()
        {
            // Base initialization runs first, and only then are handlers attached to the model
            // item's events.
            base.Initialize();

            Notification.NameChanged += OnNameChanged;
            Notification.IsLibraryChanged += OnIsLibraryChanged;
        }

        protected override void DoDeleteVerb()
        {

            // A notification without an owner cannot be removed and raises an error.
            if (Notification.Owner == null)
                throw new InvalidOperationException(Strings.Item_cannot_remove);

            // A read-only item is left in place without any error.
            if (!IsModelItemReadOnly)
                ((ITaggedObject)Notification.Owner).Notifications.Remove(Notification);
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
            // Removes exactly the handlers added in Initialize, so the model item no longer
            // references this controller after disposal.
            Notification.NameChanged -= OnNameChanged;
            Notification.IsLibraryChanged -= OnIsLibraryChanged;

            base.Dispose();
        }

        private void OnNameChanged(object sender, PropertyChangedEventArgs e)
        {
            // The arguments are cast to NameChangedEventArgs to recover the old name; arguments of
            // any other type would throw InvalidCastException.
            OnNameChanged(((NameChangedEventArgs)(e)).OldName);
        }

        private void OnIsLibraryChanged(object sender, PropertyChangedEventArgs e)
        {
            // A change of the library flag changes which icon SmallIconIndex returns, so the tree
            // is told to refresh it.
            OnSmallIconIndexChanged();
        }
        #endregion
    }
}
