/*
 * Combines the per-column presentation filters: a name text filter, a full-name text filter and a
 * library flag filter, each looked up by its column key. Match combines them with AND and stops at
 * the first filter that fails. Objects that are not Presentation instances always pass. Enabled is
 * true while any sub-filter is Active, and Clone copies each sub-filter.
 */
using System;
using Ralvatix.ObjectModel.PresentationManaging;
using Ralvatix.Tools.SortFilterSelect;
using Ralvatix.Tools;
using System.Windows.Forms;


namespace Ralvatix.ObjectModel.SortingFiltering
{
    /// <summary>
    /// Аггрегатор всех фильтров для шаблона
    /// </summary>
    [Serializable]
    public class PresentationFilterAction : FilterAction
    {
        private PresentationNameFilterStrategy _nameFilter;
        private PresentationFullNameFilterStrategy _fullNameFilter;
        private PresentationLibrarianFilter _librarianScriptFilter;

        public PresentationFilterAction()
        {
           
            _nameFilter = new PresentationNameFilterStrategy();
            // The key values match those registered by PresentationDescriptor.
            _nameFilter.PropertyName = "Name";

            _fullNameFilter = new PresentationFullNameFilterStrategy();
            _fullNameFilter.PropertyName = "FullName";


            _librarianScriptFilter = new PresentationLibrarianFilter();
            _librarianScriptFilter.PropertyName = "IsLibrary";
        }

        public void Configure(IServiceProvider serviceProvider)
        {
            // A null provider throws here, whereas the sort actions in this namespace skip a null
            // provider.
            Ralvatix.Tools.Utilities.Constraints.ParameterNotNull(serviceProvider, "serviceProvider");

            // Only the two text filters receive the provider; the library filter is not configured
            // here.
            _nameFilter.Configure(serviceProvider);
            _fullNameFilter.Configure(serviceProvider);
        }


        #region IComparerSelect Members

        /// <summary>
        /// An unknown name returns null.
        /// </summary>
        public override ActionBase GetActionByPropertyName(string name)
        {
            if (_nameFilter.PropertyName == name) return _nameFilter;
            if (_fullNameFilter.PropertyName == name) return _fullNameFilter;
            if (_librarianScriptFilter.PropertyName == name) return _librarianScriptFilter;

            return null;
        }

        public override bool Enabled
        {
            get
            {
                // The value is derived from the sub-filters and becomes true as soon as one of
                // them reports Active.
                return _nameFilter.Active || _fullNameFilter.Active || _librarianScriptFilter.Active;
            }
            // Writes are ignored, because the value always comes from the sub-filters.
            set
            {
            }
        }
        #endregion

        #region PredicateSelect Members

        /// <summary>
        /// Сопоставление для шаблона
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        public override bool Match(object obj)
        {
            Presentation presentation = obj as Presentation;
            // Objects of other types are kept rather than filtered out.
            if (presentation == null) return true;

            bool isMatch = true;
            // && short-circuits. Example: if the name filter fails, the full-name and library
            // filters are not evaluated.
            isMatch = isMatch && _nameFilter.Match(presentation.Name);
            isMatch = isMatch && _fullNameFilter.Match(presentation.FullName);
            isMatch = isMatch && _librarianScriptFilter.Match(presentation);


            return isMatch;
        }

        #endregion

        #region ICloneable Members

        public override object Clone()
        {
            // After the shallow copy, each sub-filter field is replaced with its own clone.
            PresentationFilterAction clone = (PresentationFilterAction)MemberwiseClone();

            clone._nameFilter = (PresentationNameFilterStrategy)_nameFilter.Clone();
            clone._fullNameFilter = (PresentationFullNameFilterStrategy)_fullNameFilter.Clone();
            clone._librarianScriptFilter = (PresentationLibrarianFilter)_librarianScriptFilter.Clone();

            return clone;
        }
        #endregion
    }
}
