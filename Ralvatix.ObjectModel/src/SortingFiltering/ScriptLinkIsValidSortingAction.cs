/*
 * Sorts scripts into those with a valid library link and those without, and SortForIsValid, shown
 * as Checked, picks which group leads. Compare returns 0 when disabled or when both items fall in
 * the same group, which leaves ties to other keys.
 */
using System;
using Ralvatix.Tools.SortFilterSelect;
using System.Windows.Forms;
using Ralvatix.ObjectModel.Resources;
using Ralvatix.ObjectModel.ScriptManaging;
using Ralvatix.ObjectModel.SortingFiltering.Design;

namespace Ralvatix.ObjectModel.SortingFiltering
{
    [Serializable]
    public class ScriptLinkIsValidSortingAction : ActionBase, ICheckedWithActionState
    {
        public override Control CreateControl()
        {
            return new ActionEnabledCheckedControl(this, Strings.LinkIsValidSortingName, Strings.BindIsValid, Strings.BinIsNotValid);
        }

        /// <summary>
        /// Сортировщик скриптов по признаку "имеет валидную ссылку"
        /// </summary>
        public override int Compare(object x, object y)
        {
            if (!Enable)
            {
                return 0;
            }

            ScriptDescriptor descriptor1 = x as ScriptDescriptor;
            ScriptDescriptor descriptor2 = y as ScriptDescriptor;

            // Validity is worked out on every comparison, so each call runs CheckValid on the
            // locators again.
            bool isValid1 = IsValidLink(descriptor1);
            bool isValid2 = IsValidLink(descriptor2);

            int result;
            if ((isValid1 && isValid2) || (!isValid1 && !isValid2))
            {
                result = 0;
            }
            else
            {
                // The sign follows the library sort: with SortForIsValid true, a valid
                // link sorts before an invalid one, for example -1 for valid x against invalid y.
                result = isValid1 ? -1 : +1;
            }
            // With SortForIsValid false the sign flips and invalid links come first.
            if (!SortForIsValid)
            {
                return -result;
            }
            return result;
        }

        /// <summary>
        /// A link counts as valid only when the descriptor and its type locator both exist and the
        /// locator's CheckValid, called with null, returns true. Nulls and non-descriptors count as
        /// invalid.
        /// </summary>
        public bool IsValidLink(ScriptDescriptor scriptDescriptor)
        {
            if (scriptDescriptor == null)
            {
                return false;
            }

            if (scriptDescriptor.ScriptDescriptorTypeLocator == null)
            {
                return false;
            }

            return scriptDescriptor.ScriptDescriptorTypeLocator.CheckValid(null);
        }

        #region ICheckedWithActionState Members

        public bool Checked
        {
            get
            {
                return this.SortForIsValid;
            }
            set
            {
                SortForIsValid = value;
            }
        }

        #endregion

        /// <summary>
        /// Создать копию сортировщика по признаку "имеет валидную ссылку"
        /// </summary>
        public override object Clone()
        {
            // SortForIsValid is copied explicitly, so the copy keeps the same direction.
            ScriptLinkIsValidSortingAction linkIsValidSortingAction=(ScriptLinkIsValidSortingAction)base.Clone();
            linkIsValidSortingAction.SortForIsValid = SortForIsValid;
            return linkIsValidSortingAction;
        }

        public bool SortForIsValid
        {
            get;
            set;
        }
    }
}
