/*
 * Filters tagged-object tree nodes by whether their library locator reports itself as valid. The
 * filter is off by default. When it is on, LinkIsValid (also exposed as Checked for the checkbox
 * control) chooses whether valid or invalid links pass. An object with no locator never passes
 * while the filter is on, whichever side is chosen.
 */
using System;
using Ralvatix.Tools.SortFilterSelect;
using Ralvatix.ObjectModel.Resources;
using Ralvatix.ObjectModel.SortingFiltering.Design;
using System.Windows.Forms;
using Ralvatix.ObjectModel.Trees;
using Ralvatix.Tools;


namespace Ralvatix.ObjectModel.SortingFiltering
{
    [Serializable]
    public class ObjectLibrarianLinkIsValidFilter : ActionBase, ICheckedWithActionState
    {
        #region Initialize
        /// <summary>
        /// By default the filter is disabled and set to want valid links, so enabling it first
        /// keeps only valid links.
        /// </summary>
        public ObjectLibrarianLinkIsValidFilter()
        {
            Enable = false;
            LinkIsValid = true;
        }

        /// <summary>
        /// The second argument sets LinkIsValid.
        /// </summary>
        public ObjectLibrarianLinkIsValidFilter(bool enable, bool linkIsEnable)
        {
            Enable = enable;
            LinkIsValid = linkIsEnable;
        }
        #endregion
        #region Действия со скриптами-библиотекарями.
        public override System.Windows.Forms.Control CreateControl()
        {
            return new ActionEnabledCheckedControl(this, Strings.ScriptFilterValidityLibrarianLink,
                Strings.ScriptFilterLibrarianLinkValid, Strings.ScriptFilterLibrarianLinkNotValid);
        }


        /// <summary>
        /// Разрешено ли выеенному объекту быть в дереве
        /// </summary>
        /// <param name="objectDescriptor"></param>
        /// <returns></returns>
        public bool Match(TaggedObjectHolderTreeNode objectDescriptor)
        {
            if (Enable == false) return true; // Если фильтр не используется то просто пропускаем

            // The node must be non-null, and its stored object must be a non-null TaggedObject.
            TaggedObject taggedObject = (TaggedObject)objectDescriptor.StoredObject;

            if (taggedObject.LibraryPartLocator == null) return false; //нет ссылки на библиотеку - нет пути

            // Validity is checked again on every call, passing null to CheckValid, and the result
            // is not cached.
            bool checkValidity = taggedObject.LibraryPartLocator.CheckValid(null);

            // если нужна библиотечная ссылка
            if (LinkIsValid == true)
            {
                return checkValidity;
            }
            // если ищем не библиотечную ссылку.
            else
            {
                // Example: with LinkIsValid false and a locator that reports invalid,
                // checkValidity is false, so the node passes.
                return !checkValidity;
            }
        }

        #region Библиотечная ссылка на информационную модель

        public bool LinkIsValid { get; set; }

        #endregion

        #endregion

        #region IChecked Members

        /// <summary>
        /// Checked is an alias, so toggling the checkbox control flips LinkIsValid.
        /// </summary>
        public bool Checked
        {
            get { return LinkIsValid; }
            set { LinkIsValid = value; }
        }
        #endregion

        public override object Clone()
        {
            // MemberwiseClone already copies Enable and the value behind LinkIsValid into the new
            // instance.
            ObjectLibrarianLinkIsValidFilter clone = (ObjectLibrarianLinkIsValidFilter)MemberwiseClone();
            clone.LinkIsValid = LinkIsValid;

            return clone;
        }
    }
}
