/*
 * Top-level tag filter built from five sub-filters: name, full name, link, trend and library.
 * Match lets through any object that is not a TagDescriptor; for a tag it requires every
 * sub-filter to pass, checking them in that order and stopping at the first failure. Enabled
 * reports true when any sub-filter is active. GetActionByPropertyName finds a sub-filter by the
 * property name set in the constructor, and Clone gives the copy its own clones of all five
 * sub-filters.
 */
using System;
using Ralvatix.ObjectModel.Resources;
using Ralvatix.ObjectModel.TagManaging;
using Ralvatix.Tools.SortFilterSelect;
using UtilitiesName = Ralvatix.Tools.Utilities;

namespace Ralvatix.ObjectModel.SortingFiltering
{
	[Serializable]
	public class TagFilterAction : FilterAction
	{
		private TagNameFilterStrategy _nameFilter;
		private TagFullNameFilterStrategy _fullNameFilter;
		private LinkFilterStrategy _linkFilter;
		private TrendFilterStrategy _trendFilter;
        private LibraryFilterAction _librarianFilter;

		/// <summary>
		/// Each PropertyName set here is the key that GetActionByPropertyName compares against, so
		/// changing one changes how that sub-filter is found.
		/// </summary>
		public TagFilterAction()
		{
			_nameFilter = new TagNameFilterStrategy();
			_nameFilter.PropertyName = "Name";

			_fullNameFilter = new TagFullNameFilterStrategy();
			_fullNameFilter.PropertyName = "FullName";

			_linkFilter = new LinkFilterStrategy();
			_linkFilter.PropertyName = "TagBinder";

			_trendFilter = new TrendFilterStrategy();
			_trendFilter.PropertyName = "Trend";

            _librarianFilter = new LibraryFilterAction();
            _librarianFilter.PropertyName = "IsLibrary";
		}

		public override bool Match(object obj)
		{
			var tagDescriptor = obj as TagDescriptor;
			// Objects that are not tags are never filtered out.
			if (tagDescriptor == null)
				return true;

			bool result = true;
			result = result && _nameFilter.Match(tagDescriptor.Name);
			result = result && _fullNameFilter.Match(tagDescriptor.FullName);
			result = result && _linkFilter.Match(tagDescriptor);
			result = result && _trendFilter.Match(tagDescriptor);
            result = result && _librarianFilter.Match(tagDescriptor);

			return result;
		}

		public override bool Enabled
		{
			get
			{
                // This reads each sub-filter's Active flag rather than calling Match, so the
                // result depends only on the sub-filters' settings.
                return _nameFilter.Active || _fullNameFilter.Active || _linkFilter.Active || _trendFilter.Active || _librarianFilter.Active;
			}
			// Assignments are ignored, because the value is always derived from the sub-filters.
			set { }
		}

		/// <summary>
		/// Used by serializator
		/// </summary>
		public void Configure(object filter)
		{
			// Expects an array ordered name, full name, link, trend. The first two elements are
			// cast directly and throw on a wrong type, while the last two become null on a wrong
			// type.
			ActionBase[] filters = filter as ActionBase[];

			_nameFilter = (TagNameFilterStrategy)filters[0];
			_fullNameFilter = (TagFullNameFilterStrategy)filters[1];
			_linkFilter = filters[2] as LinkFilterStrategy;
			_trendFilter = filters[3] as TrendFilterStrategy;
		}

		public void Configure(IServiceProvider serviceProvider)
		{
			UtilitiesName.Constraints.ParameterNotNull(serviceProvider, "serviceProvider");
            _nameFilter.Configure(serviceProvider);
            _fullNameFilter.Configure(serviceProvider);
            _linkFilter.Configure(serviceProvider);
            _trendFilter.Configure(serviceProvider);
		}

		public override ActionBase GetActionByPropertyName(string name)
		{
			// The sub-filters are checked in declaration order, the first whose PropertyName
			// equals name is returned, and an unknown name returns null.
			if (_nameFilter.PropertyName == name)
				return _nameFilter;
			if (_fullNameFilter.PropertyName == name)
				return _fullNameFilter;

			if (_linkFilter.PropertyName == name)
				return _linkFilter;

			if (_trendFilter.PropertyName == name)
				return _trendFilter;

            if (_librarianFilter.PropertyName == name)
                return _librarianFilter;

			return null;
		}

		public override object Clone()
		{
			var filterStrategy = (TagFilterAction)MemberwiseClone();
			filterStrategy._nameFilter = (TagNameFilterStrategy)_nameFilter.Clone();
			filterStrategy._fullNameFilter = (TagFullNameFilterStrategy)_fullNameFilter.Clone();
			filterStrategy._linkFilter = (LinkFilterStrategy)_linkFilter.Clone();
			filterStrategy._trendFilter = (TrendFilterStrategy)_trendFilter.Clone();
            filterStrategy._librarianFilter = (LibraryFilterAction)_librarianFilter.Clone();
			return filterStrategy;
		}
	}

	[Serializable]
	public class TagFullNameFilterStrategy : TextFilterAction
	{
		public override string ActionName
		{
			get
			{
				return Strings.TagFullNameFilterActionName;
			}
		}
	}

    [Serializable]
    public class TagNameFilterStrategy : TextFilterAction
    {
        public override string ActionName
        {
            get
            {
                return Strings.TagNameFiltering;
            }
        }
    }
}
