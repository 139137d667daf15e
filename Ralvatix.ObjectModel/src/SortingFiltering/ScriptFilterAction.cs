/*
 * Combines four sub-filters into one script filter: by name, by full name, by library flag and by
 * library link. The constructor creates each one and tags it with a property name, and
 * GetActionByPropertyName finds a sub-filter by that tag. Match passes a script only when all four
 * accept it, and Enabled reports whether any one of them is active. Clone deep-copies all four, so
 * a copy can be edited on its own.
 */
using System;
using Ralvatix.Tools.SortFilterSelect;
using System.Windows.Forms;
using Ralvatix.ObjectModel.ScriptManaging;
using Ralvatix.Tools.Utilities;
using Ralvatix.ObjectModel.Resources;
using Ralvatix.ObjectModel.SortingFiltering.Design;

namespace Ralvatix.ObjectModel.SortingFiltering
{
    [Serializable]
    public class ScriptFilterAction : FilterAction
    {
        public ScriptFilterAction()
        {
            _nameFilter=new ScriptNameFilterStrategy();
            _nameFilter.PropertyName="Name";

            _fullNameFilter=new ScriptFullNameFilterStrategy();
            _fullNameFilter.PropertyName="FullName";

            _librarianScriptFilter=new ScriptLibrarianFilter();
            _librarianScriptFilter.PropertyName="IsLibrary";

            _scriptLibrarianLinkfilter = new ScriptLibrarianLinkFilter();
            _scriptLibrarianLinkfilter.PropertyName = "LibraryLink";
        }
        private ScriptNameFilterStrategy _nameFilter;
        private ScriptFullNameFilterStrategy _fullNameFilter;
        private ScriptLibrarianFilter _librarianScriptFilter;
        private ScriptLibrarianLinkFilter _scriptLibrarianLinkfilter;

        public override bool Match(object obj)
        {
            {
                ScriptDescriptor script = obj as ScriptDescriptor;
                if (script == null)
                {
                    // Objects that are not script descriptors are never filtered out.
                    return true;
                }

                bool match = true;
                // The && chain stops at the first sub-filter that rejects the script. The name and
                // full-name filters receive strings, and the two library filters receive the whole
                // descriptor.
                match = match && _nameFilter.Match(script.Name);
                match = match && _fullNameFilter.Match(script.FullName);
                match = match && _librarianScriptFilter.Match(script);
                match = match && _scriptLibrarianLinkfilter.Match(script);
                return match;
            }
        }
        public override bool Enabled
        {
            get
            {
                return _nameFilter.Active || _fullNameFilter.Active || _librarianScriptFilter.Active || _scriptLibrarianLinkfilter.Active;
            }
            // The setter ignores the value, so the enabled state follows only from the
            // sub-filters' Active flags.
            set
            {
            }
        }

        /// <summary>
        /// Expects an ActionBase array with the name filter at index 0 and the full-name filter at
        /// index 1; an element of another type becomes null through the as cast. The two library
        /// filters keep their current instances.
        /// </summary>
        public void Configure(Object filter)
        {
            ActionBase[] filters = filter as ActionBase[];
            _nameFilter = filters[0] as ScriptNameFilterStrategy;
            _fullNameFilter = filters[1] as ScriptFullNameFilterStrategy;
        }

        /// <summary>
        /// Passes the service provider only to the two text filters; the library filters are not
        /// configured here.
        /// </summary>
        public void Configure(IServiceProvider serviceProvider)
        {
            Constraints.ParameterNotNull(serviceProvider, "serviceProvider");

            _nameFilter.Configure(serviceProvider);
            _fullNameFilter.Configure(serviceProvider);
        }

        public override ActionBase GetActionByPropertyName(string name)
        {
            if (_nameFilter.PropertyName == name)
            {
                return _nameFilter;
            }
            if (_fullNameFilter.PropertyName == name)
            {
                return _fullNameFilter;
            }
            if (_librarianScriptFilter.PropertyName == name)
            {
                return _librarianScriptFilter;
            }
            if (_scriptLibrarianLinkfilter.PropertyName == name)
            {
                return _scriptLibrarianLinkfilter;
            }
            // Any name that matches none of the four tags yields null.
            return default(ActionBase);
        }

        public override object Clone()
        {
            ScriptFilterAction scriptFilterAction=(ScriptFilterAction)base.MemberwiseClone();
            scriptFilterAction._nameFilter = (ScriptNameFilterStrategy)_nameFilter.Clone();
            scriptFilterAction._fullNameFilter = (ScriptFullNameFilterStrategy)_fullNameFilter.Clone();
            scriptFilterAction._librarianScriptFilter = (ScriptLibrarianFilter)_librarianScriptFilter.Clone();
            scriptFilterAction._scriptLibrarianLinkfilter = (ScriptLibrarianLinkFilter)_scriptLibrarianLinkfilter.Clone();
            return scriptFilterAction;
        }
    }
}
