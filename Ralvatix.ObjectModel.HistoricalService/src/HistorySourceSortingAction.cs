/*
 * Sorts history sources by name or by history settings group name, routing each grid property to
 * its own sorting action. The two sub-actions are written to and read back from serialization info
 * under fixed keys, and they are deep-copied on Clone.
 */
using System;
using System.Runtime.Serialization;
using Ralvatix.Tools.SortFilterSelect;
using Ralvatix.ObjectModel.SortingFiltering;

namespace Ralvatix.ObjectModel.HistoricalService
{
    [Serializable]
    public class HistorySourceSortingAction : SortingAction
    {
        #region Fields...

        private HistorySourceNameSortingAction _nameSorting;
        private HistSettingsGroupNameSortingAction _histSettingsGroupNameSorting;

        #endregion

        #region Constructors & Destructors...

        public HistorySourceSortingAction()
            : base()
        {
            _nameSorting = new HistorySourceNameSortingAction();
            // These property names match the columns of HistorySourceDescriptor.
            _nameSorting.PropertyName = "Name";

            _histSettingsGroupNameSorting = new HistSettingsGroupNameSortingAction();
            _histSettingsGroupNameSorting.PropertyName = "HistSettingsGroupName";
        }

        /// <summary>
        /// Restores both sub-actions under the keys that GetObjectData writes; renaming a key on
        /// only one side breaks restoring.
        /// </summary>
        public HistorySourceSortingAction(SerializationInfo info, StreamingContext context)
            : base()
        {
            _nameSorting = (HistorySourceNameSortingAction)info.GetValue("HistorySourceNameSortingAction", typeof(HistorySourceNameSortingAction));
            _histSettingsGroupNameSorting = (HistSettingsGroupNameSortingAction)info.GetValue("HistSettingsGroupNameSortingAction", typeof(HistSettingsGroupNameSortingAction));
        }

        #endregion

        #region SortingAction implementation...

        /// <override/>
        public override ActionBase GetActionByPropertyName(string name)
        {
            if( _nameSorting.PropertyName == name )
                return _nameSorting;

            if (_histSettingsGroupNameSorting.PropertyName == name)
                return _histSettingsGroupNameSorting;

            // Any other property has no sorting action.
            return null;
        }

        /// <override/>
        public virtual void Load(SerializationInfo info, StreamingContext context)
        {
        }

        /// <override/>
        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            // Each sub-action is stored as a whole object under its key.
            info.AddValue("HistorySourceNameSortingAction", _nameSorting);
            info.AddValue("HistSettingsGroupNameSortingAction", _histSettingsGroupNameSorting);
        }

        /// <override/>
        public override object Clone()
        {
            // The sub-actions are replaced by copies, so changing the clone's sorting leaves this
            // instance unaffected.
            HistorySourceSortingAction clone = (HistorySourceSortingAction)base.Clone();

            clone._nameSorting = (HistorySourceNameSortingAction)_nameSorting.Clone();
            clone._histSettingsGroupNameSorting = (HistSettingsGroupNameSortingAction)_histSettingsGroupNameSorting.Clone();

            return clone;
        }
        #endregion
    }
}
