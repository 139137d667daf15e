/*
 * Keeps an ordered, name-keyed list of SMTP server settings on the shared named-collection base,
 * and supplies the resource texts the base uses to describe default changes, additions, edits,
 * removals and clears. It overrides no insert or remove step and declares no change event. MoveUp
 * and MoveDown pass null as the change handler to ArrayUtilities.Move, with the undo policy taken
 * from ExternalServices.
 */
using System;
using Ralvatix.ObjectModel.NotificationServiceInterfaces.Email;
using Ralvatix.Tools;
using Ralvatix.Tools.UndoServices;
using Ralvatix.Tools.Collections;
using Ralvatix.Tools.Utilities;

namespace Ralvatix.ObjectModel.NotificationService.Email
{
	[Serializable]
	public sealed class SMTPServerSettingsCollection :
		NamedImmutableItemsCollection<ISMTPServerSettings>, ISMTPServerSettingsCollection
	{

        /// <summary>
        /// Looks the item up by the name held in DefaultItem.
        /// </summary>
        public ISMTPServerSettings DefaultSettings
        {
            get { return this[DefaultItem]; }
        }

		protected override string DefaultItemChangedString
		{
			get { return Resources.Strings.DefaultSMTPServerSettingsItemChanged; }
		}

		protected override string ItemAddedString
		{
			get { return Resources.Strings.SMTPServerSettingsAdded; }
		}

		protected override string ItemChangedString
		{
			get { return Resources.Strings.SMTPServerSettingsChanged; }
		}

		protected override string ItemRemovedString
		{
            get { return Resources.Strings.SMTPServerSettingsRemoved; }
		}

		protected override string ItemsClearedString
		{
            get { return Resources.Strings.SMTPServerSettingsCleared; }
		}

		#region IReorderingCollection Members

		public void MoveUp(int index)
		{
			// The final argument is null because this collection has no handler to forward. The
			// boolean selects the direction, true for up and false for down.
			ArrayUtilities.Move(Items, index, true, TypeUtilities.GetService<UndoPolicy>(ExternalServices), this, null);
		}

		public void MoveDown(int index)
		{
			ArrayUtilities.Move(Items, index, false, TypeUtilities.GetService<UndoPolicy>(ExternalServices), this, null);
		}

		#endregion

        #region ISMTPServerSettingsCollection Members

        /// <summary>
        /// Explicit implementations give the interface access to the base's ExternalServices and
        /// DefaultItem.
        /// </summary>
        IServiceProvider ISMTPServerSettingsCollection.ExternalServices
        {
            get { return ExternalServices; }
            set { ExternalServices = value; }
        }

        string ISMTPServerSettingsCollection.DefaultItem
        {
            get { return DefaultItem; }
            set { DefaultItem = value; }
        }

        #endregion
    }
}
