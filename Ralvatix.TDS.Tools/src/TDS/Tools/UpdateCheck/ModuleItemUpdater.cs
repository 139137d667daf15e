/*
 * Tracks the change state of one item inside a module. Each instance registers itself with its
 * owning ModuleUpdater on construction. Calling Changed records a new change key, the time and the
 * user, and also bumps the owner's state. The owner later has every item write that state into a
 * tree response.
 */
using System;
using Ralvatix.WT.Tools;

using TagName = Ralvatix.WT.Attributes.EWTProjectAttributeNames;

namespace Ralvatix.TDS.Tools.UpdateCheck
{
    public class ModuleItemUpdater
    {
        #region Fields

        readonly ModuleUpdater _Owner;

        Guid _ChangeKey = Guid.NewGuid();
        DateTime _ChangeTime = DateTime.UtcNow;
        Guid _ChangeUser = Guid.Empty;

        #endregion

        #region .ctors

        public ModuleItemUpdater(ModuleUpdater owner)
        {
            _Owner = owner;
            _Owner._Items.Add(this);
        }

        #endregion

        #region Methods

        public void Changed(Guid user)
        {
            _ChangeUser = user;
            _ChangeKey = Guid.NewGuid();
            _ChangeTime = DateTime.UtcNow;

            _Owner.Changed();
        }

        /// <summary>
        /// This writes the File element on every call, whether or not Changed has run; until it
        /// has, the user is Guid.Empty.
        /// </summary>
        internal void SaveIfUpdated(IDataSaver iSaver)
        {
            iSaver.WriteStartElement((int)TagName.File);
            iSaver.WriteAttribute((int)TagName.StateLast, _ChangeKey);
            iSaver.WriteAttribute((int)TagName.LastModified, _ChangeTime);
            iSaver.WriteAttribute((int)TagName.UpdateUser, _ChangeUser);
            iSaver.WriteEndElement();
        }

        #endregion
    }
}
