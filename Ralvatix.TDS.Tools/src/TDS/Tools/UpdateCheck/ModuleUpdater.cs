/*
 * Keeps a module-wide change token, a fresh Guid plus the UTC time on every change, and answers
 * state and tree queries with it. Items created with this module as owner add themselves to _Items
 * and call Changed when they change, so the module token moves with any item. ParseRequest reads
 * the command code from the query and writes its answer to the saver.
 */
using System;
using System.Collections.Generic;
using Ralvatix.WT.Tools;
using TrnNames = Ralvatix.WT.Attributes.EWTProjectAttributeNames;

namespace Ralvatix.TDS.Tools.UpdateCheck
{
    public class ModuleUpdater
    {
        #region Fields

        /// <summary>
        /// Both values are set at construction, so a new module reports a state before any change
        /// happens.
        /// </summary>
        DateTime _ChangedTime = DateTime.UtcNow;
        Guid _ChangedState = Guid.NewGuid();

        /// <summary>
        /// Each ModuleItemUpdater adds itself here when it is created for this module.
        /// </summary>
        internal readonly List<ModuleItemUpdater> _Items = new List<ModuleItemUpdater>();

        #endregion

        #region .ctors
        public ModuleUpdater()
        {
        }
        #endregion

        #region Methods

        public void Changed()
        {
            _ChangedState = Guid.NewGuid();
            _ChangedTime = DateTime.UtcNow;
        }

        public Boolean ParseRequest(IDataLoadTag iQuery, IDataSaver iSaver)
        {
            Int32 nCommand;
            iQuery.GetAttribute((Int32)TrnNames.FromCommand, out nCommand);

            DateTime dtFromTime;

            switch (nCommand)
            {
                case (Int32)TrnNames.TransactionGetState:

                    // A null saver still counts as handled: the method returns true without
                    // writing anything.
                    if (iSaver != null)
                    {
                        iSaver.WriteAttribute((int)TrnNames.StateLast, _ChangedState);
                        iSaver.WriteAttribute((int)TrnNames.LastModified, _ChangedTime);
                    }
                    return true;

                case (Int32)TrnNames.TransactionGetTree:

                    if (iSaver != null)
                    {
                        iQuery.GetAttribute((Int32)TrnNames.LastModified, out dtFromTime);

                        iSaver.WriteAttribute((int)TrnNames.StateLast, _ChangedState);
                        iSaver.WriteAttribute((int)TrnNames.LastModified, _ChangedTime);

                        // Every registered item is written, in registration order, regardless of
                        // when it last changed.
                        foreach (ModuleItemUpdater item in _Items)
                        {
                            item.SaveIfUpdated(iSaver);
                        }
                    }
                    return true;

                default:
                    return false;
            }
        }

        #endregion
    }
}
