/*
 * Filters scripts by their library link. ScriptLibrarianLinkFilter holds three sub-filters: a text
 * match on the saved hint path, a library-flag test and a link-validity test. It shows their
 * controls as pages of one pager control and passes a script only when every sub-filter accepts
 * it. The validity filter and the extended library filter expose a Checked flag to their check
 * controls, which picks the side of the test that passes.
 */
using System;
using Ralvatix.Tools.SortFilterSelect;
using System.Windows.Forms;
using Ralvatix.ObjectModel.Resources;
using System.Drawing;
using Ralvatix.ObjectModel.ScriptManaging;
using Ralvatix.ObjectModel.SortingFiltering.Design;

namespace Ralvatix.ObjectModel.SortingFiltering
{
    [Serializable]
    public class ScriptLibrarianLinkIsValidFilter : ActionBase, ICheckedWithActionState
    {
        /// <summary>
        /// By default the filter is off. Once it is enabled, it keeps scripts whose link is valid.
        /// </summary>
        public ScriptLibrarianLinkIsValidFilter()
        {
            Enable=false;
            LinkIsValid = true;
        }

        public ScriptLibrarianLinkIsValidFilter(bool enable, bool linkIsEnable)
        {
            Enable = enable;
            LinkIsValid = linkIsEnable;
        }

        public override Control CreateControl()
        {
            return new ActionEnabledCheckedControl(this, Strings.ScriptFilterValidityLibrarianLink, Strings.ScriptFilterLibrarianLinkValid, Strings.ScriptFilterLibrarianLinkNotValid);
        }

        /// <summary>
        /// Returns true while disabled. When enabled, a script without a type locator is always
        /// rejected, whichever side LinkIsValid picks. Otherwise the result of CheckValid(null) is
        /// kept or inverted by LinkIsValid; for example, LinkIsValid false with a failing check
        /// gives true.
        /// </summary>
        public bool Match(ScriptDescriptor scriptDescriptor)
        {
            if (!Enable)
            {
                return true;
            }

            bool result = scriptDescriptor.ScriptDescriptorTypeLocator != null;

            if (!result)
            {
                return false;
            }

            result = scriptDescriptor.ScriptDescriptorTypeLocator.CheckValid(null);
            
            if (LinkIsValid)
            {
                return result;
            }
            else
            {
                return !result;
            }
        }

        public bool LinkIsValid
        {
            get;
            set;
        }

        #region ICheckedWithActionState Members

        /// <summary>
        /// Checked and LinkIsValid are the same state, so the check control switches between
        /// keeping valid links and keeping invalid ones.
        /// </summary>
        public bool Checked
        {
            get { return LinkIsValid; }
            set { LinkIsValid = value; }
        }

        #endregion

        public override object Clone()
        {
            ScriptLibrarianLinkIsValidFilter filter = (ScriptLibrarianLinkIsValidFilter)base.MemberwiseClone();
            filter.LinkIsValid = LinkIsValid;
            return filter;
        }
    }

    /// <summary>
    /// Matches exactly like ScriptLibrarianFilter and only swaps in an ActionEnabledCheckedControl,
    /// which also takes a heading caption.
    /// </summary>
    [Serializable]
    public class ScriptLibrarianFilterEx : ScriptLibrarianFilter, ICheckedWithActionState
    {
        public override Control CreateControl()
        {
            return new ActionEnabledCheckedControl(this, Strings.ScriptIsLibrarianFilter, Strings.ScriptIsLibrarian, Strings.ScriptIsNotLibrarian);
        }
    }

    /// <summary>
    /// Стратегия фильтрации скриптов по признаку привязанности библиотечной части
    /// </summary>
    [Serializable]
    public class ScriptLibrarianLinkFilter : ActionBase
    {
        private ScriptLibrarianPathFilter _librarianPathFilter = new ScriptLibrarianPathFilter();
        private ScriptLibrarianFilterEx _librarianFilter = new ScriptLibrarianFilterEx();
        private ScriptLibrarianLinkIsValidFilter _librarianLinkValidityFilter = new ScriptLibrarianLinkIsValidFilter();

        public override Control CreateControl()
        {
            PagerControl pagerControl = new PagerControl();
            pagerControl.AddControl(_librarianPathFilter.CreateControl());
            pagerControl.AddControl(_librarianFilter.CreateControl());
            pagerControl.AddControl(_librarianLinkValidityFilter.CreateControl());
            return pagerControl;
        }
        
        public override string ActionName
        {
            get { return Strings.ScriptLibrarianBindingFilterAction; }
        }

        public override Icon Icon
        {
            get { return LR.GetIcon("LibraryPart.ico"); }
        }

        public bool Match(ScriptDescriptor scriptDescriptor)
        {
            // While this filter is disabled every script passes, whatever the sub-filters are set
            // to.
            if (!Enable)
            {
                return true;
            }

            bool result = true;

            // The cast is to the parameter's own type, so this check only catches a null argument.
            ScriptDescriptor sr = scriptDescriptor as ScriptDescriptor;
            if (sr == null)
            {
                return true;
            }

            // A script without a locator is tested against an empty string, so the path filter
            // treats it like one whose hint path is empty.
            result = result && _librarianPathFilter.Match(GetLink(sr));
            result = result && _librarianFilter.Match(sr);
            result = result && _librarianLinkValidityFilter.Match(sr);

            return result;
        }

        private string GetLink(ScriptDescriptor scriptDescriptor)
        {
            if (scriptDescriptor.ScriptDescriptorTypeLocator == null)
            {
                return string.Empty;
            }

            return scriptDescriptor.ScriptDescriptorTypeLocator.SavedHintPath;
        }

        public override object Clone()
        {
            // Each sub-filter is cloned, so the copy's settings are independent of this instance.
            ScriptLibrarianLinkFilter filter=(ScriptLibrarianLinkFilter)base.MemberwiseClone();
            filter._librarianPathFilter=(ScriptLibrarianPathFilter)_librarianPathFilter.Clone();
            filter._librarianFilter=(ScriptLibrarianFilterEx)_librarianFilter.Clone();
            filter._librarianLinkValidityFilter=(ScriptLibrarianLinkIsValidFilter)_librarianLinkValidityFilter.Clone();
            return filter;
        }
    }
}
