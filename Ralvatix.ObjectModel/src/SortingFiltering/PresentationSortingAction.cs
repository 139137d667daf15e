/*
 * Presentation counterpart of ObjectSortingAction. It holds name, full-name and library sort
 * actions keyed by column name, and implements ISerializable itself so that exactly these three
 * sub-actions are written and read back under fixed keys. Deserialization goes through the
 * constructor that takes SerializationInfo, which restores the sub-actions directly. That
 * constructor does not repeat the PropertyName assignments of the default constructor, so each key
 * comes from the sub-action's own serialized state.
 */
using System;
using System.Runtime.Serialization;
using Ralvatix.ObjectModel.PresentationManaging;
using Ralvatix.ObjectModel.Resources;
using System.Windows.Forms;
using Ralvatix.Tools.SortFilterSelect;

namespace Ralvatix.ObjectModel.SortingFiltering
{
    [Serializable]
    public class PresentationSortingAction : 
        SortingAction, ISerializable
    {
        private PresentationNameSortingAction _nameSorting;
        private PresentationFullNameSortingAction _fullNameSorting;
        private PresentationLibrarySortingAction _librarianSorting;

        /// <summary>
        /// Each sub-action gets the column key it answers to, matching PresentationDescriptor.
        /// </summary>
        public PresentationSortingAction()
        {
           
            _nameSorting = new PresentationNameSortingAction();
            _nameSorting.PropertyName = "Name";

            _fullNameSorting = new PresentationFullNameSortingAction();
            _fullNameSorting.PropertyName = "FullName";

            _librarianSorting = new PresentationLibrarySortingAction();
            _librarianSorting.PropertyName = "IsLibrary";
        }

        public PresentationSortingAction(SerializationInfo info, StreamingContext context)
        {
            
            // The three key strings must match the ones written in GetObjectData.
            _nameSorting = (PresentationNameSortingAction)info.GetValue("PresentationNameSortingAction", typeof(PresentationNameSortingAction));
            _fullNameSorting = (PresentationFullNameSortingAction)info.GetValue("PresentationFullNameSortingAction", typeof(PresentationFullNameSortingAction));
            _librarianSorting = (PresentationLibrarySortingAction)info.GetValue("PresentationLibrarySortingAction", typeof(PresentationLibrarySortingAction));
            
        }

         #region IComparerSelect Members
        /// <summary>
        /// Names are matched exactly. An unknown name returns null.
        /// </summary>
        public override ActionBase GetActionByPropertyName(string name)
        {
            if (_nameSorting.PropertyName == name) return _nameSorting;
            if (_fullNameSorting.PropertyName == name) return _fullNameSorting;
            if (_librarianSorting.PropertyName == name) return _librarianSorting;

            return null;
        }
         #endregion

        #region ISerializable Members

        public override void Load(SerializationInfo info, StreamingContext context)
        {

        }


        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            // Only the three sub-actions are written. The deserializing constructor reads them
            // back under these same keys, so renaming a key stops earlier saved data from loading.
            info.AddValue("PresentationNameSortingAction", _nameSorting);
            info.AddValue("PresentationFullNameSortingAction", _fullNameSorting);
            info.AddValue("PresentationLibrarySortingAction", _librarianSorting);
        }
        #endregion

        #region ICloneable Members

        public override object Clone()
        {
            // After base.Clone, each sub-action field is replaced with its own clone.
            PresentationSortingAction clone = (PresentationSortingAction)base.Clone();
            clone._nameSorting = (PresentationNameSortingAction)_nameSorting.Clone();
            clone._fullNameSorting = (PresentationFullNameSortingAction)_fullNameSorting.Clone();
            clone._librarianSorting = (PresentationLibrarySortingAction)_librarianSorting.Clone();

            return clone;
        }
        #endregion
    }
}
