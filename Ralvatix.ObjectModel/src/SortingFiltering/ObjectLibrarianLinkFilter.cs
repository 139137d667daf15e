/*
 * Combines three library-related filters into one action: one on the saved hint path of the
 * object's library link, the librarian flag filter with its own on/off state, and a link-validity
 * filter. Its control is a pager holding one control per sub-filter, and Match requires all three
 * to accept. Clone copies each sub-filter so a clone is configured independently.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

using Ralvatix.Tools.SortFilterSelect;
using Ralvatix.ObjectModel.Trees;
using Ralvatix.ObjectModel.SortingFiltering.Design;

namespace Ralvatix.ObjectModel.SortingFiltering
{
    /// <summary>
    /// Фильтр по параметрам связи объекта с библиотечным элементом
    /// </summary>
    [Serializable]
    public class ObjectLibrarianLinkFilter : ActionBase
    {
        #region Implementation

        /// <summary>
        /// Each sub-filter is created together with the instance, so CreateControl and Match can
        /// use all three without null checks.
        /// </summary>
        private ObjectLibrarianPathFilter _librarianPathFilter = new ObjectLibrarianPathFilter();

        private ObjectLibrarianFilterEx _librarianFilter = new ObjectLibrarianFilterEx();

        private ObjectLibrarianLinkIsValidFilter _librarianLinkValidityFilter = new ObjectLibrarianLinkIsValidFilter();

        #endregion Implementation

        #region Public Members

        #region ActionBase Members

        public override string ActionName
        {
            get
            {
                return Resources.Strings.ObjectLinkLibraryFiltering;
            }
        }

        public override Icon Icon
        {
            get
            {
                return Resources.LR.GetIcon("LibraryPart.ico");
            }
        }

        public override Control CreateControl()
        {
            // Controls are added in the same order that Match applies the sub-filters: path,
            // librarian flag, then link validity.
            PagerControl pager = new PagerControl();
            pager.AddControl(_librarianPathFilter.CreateControl());
            pager.AddControl(_librarianFilter.CreateControl());
            pager.AddControl(_librarianLinkValidityFilter.CreateControl());
            return pager;
        }

        #endregion ActionBase Members

        public bool Match(TaggedObjectHolderTreeNode objectDescriptor)
        {
            // When this filter is off the node passes whatever the sub-filters hold.
            if (!Enable)
            {
                return true;
            }
            bool result = true;
            TaggedObjectHolderTreeNode descriptor = objectDescriptor as TaggedObjectHolderTreeNode;
            // A null node also passes.
            if (descriptor == null)
            {
                return true;
            }
            // The path filter gets the locator's SavedHintPath, or an empty string when there is
            // no tag or no locator. The librarian and validity filters then get the node itself,
            // and each is skipped once an earlier filter rejects.
            result = result && _librarianPathFilter.Match(GetLink(descriptor));
            result = result && _librarianFilter.Match(descriptor);
            result = result && _librarianLinkValidityFilter.Match(descriptor);
            return result;
        }

        /// <summary>
        /// Достать строку связи с библиотечным объектом
        /// </summary>
        /// <param name="objectDescriptor">Проверяемый объект</param>
        /// <returns>Путь связи с библиотечным объектом</returns>
        private string GetLink(TaggedObjectHolderTreeNode objectDescriptor)
        {
            // The stored object must be a TaggedObject or null; null gives an empty link.
            TaggedObject tag = (TaggedObject) ((ITreeNode)objectDescriptor).StoredObject;
            if (tag == null)
            {
                return string.Empty;
            }
            if (tag.LibraryPartLocator == null)
            {
                return string.Empty;
            }
            return tag.LibraryPartLocator.SavedHintPath;
        }

        #endregion Public Members

        #region ICloneable members

        /// <summary>
        /// Клонирует объект
        /// </summary>
        /// <returns>Клон объекта</returns>
        public override object Clone()
        {
            // Sub-filters are replaced by their own clones so the copy does not share them with
            // the original.
            ObjectLibrarianLinkFilter clone = (ObjectLibrarianLinkFilter )base.Clone();
            clone._librarianPathFilter = (ObjectLibrarianPathFilter) _librarianPathFilter.Clone();
            clone._librarianFilter = (ObjectLibrarianFilterEx )_librarianFilter.Clone();
            clone._librarianLinkValidityFilter = (ObjectLibrarianLinkIsValidFilter ) _librarianLinkValidityFilter.Clone();
            return clone;
        }

        #endregion
    }
}
