/*
 * Sort action that compares strings ordinally, ascending or descending. The direction is one flag
 * shared by Acsending, Checked and the Get/SetAccendingStatus pair. Changing the direction marks
 * the action dirty. The editor is a CheckedControl bound to this object with ascending and
 * descending captions.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Ralvatix.ObjectModel.AlarmService.Resources;
using Ralvatix.ObjectModel.SortingFiltering;
using Ralvatix.ObjectModel.SortingFiltering.Design;
using Ralvatix.Tools.SortFilterSelect;
using Ralvatix.Tools.UIBlocks.DataGridViewExtension;

namespace Ralvatix.ObjectModel.AlarmService.AlarmLog
{
    [Serializable]
    public class TextSortingAction : ActionBase, IChecked, IAccendingStatusSortingAction
    {
        #region Filde's
        /// <summary>
        /// Direction flag; true means ascending.
        /// </summary>
        private bool _acsending = true;
        #endregion

        #region ctor
        public TextSortingAction()
            : base()
        {
            // Already true from the initializer, so a new instance is not marked dirty.
            Acsending = true;
        }
        #endregion

        #region Base members
        public override Control CreateControl()
        {
            return new CheckedControl(this, Strings.TextSortingAcsending, Strings.TextSortingDecsending);
        }

        public override Icon Icon
        {
            get
            {
                return LR.GetIcon("EditMask.ico");
            }
        }

        public override string ActionName
        {
            get
            {
                return Strings.NameSortingAction;
            }
        }
        #endregion

        #region Implementing IComparable
        public override int Compare(object x, object y)
        {
            // Values that are not strings become null through 'as' and sort as null.
            var sX = x as string;
            var sY = y as string;
            // Nulls are handled before the direction is checked, so they come first in both
            // ascending and descending order.
            if (sX == null && sY == null)
                return 0;
            if (sX == null)
                return -1;
            if (sY == null)
                return 1;
            
            // Ordinal comparison uses UTF-16 code units, so "B" sorts before "a" ascending;
            // descending swaps the operands.
            if(!Acsending)
                return string.Compare(sY, sX, StringComparison.Ordinal);
            return string.CompareOrdinal(sX, sY);
        }
        #endregion

        #region Properties

        public bool Acsending
        {
            get { return _acsending; }
            set
            {
                // Same value: no change and no dirty mark.
                if (_acsending == value)
                    return;
                _acsending = value;
                IsDirty = true;
            }
        }
        #endregion

        #region Implementing IChecked
        public bool Checked
        {
            get
            {
                return Acsending;
            }
            set
            {
                Acsending = value;
            }
        }
        #endregion
        public override object Clone()
        {
            // создаем копию
            var cloned = (TextSortingAction)base.Clone();

            // копируем все поля
            cloned._acsending = _acsending;
            // The direct field copy keeps this assignment from touching the clone's dirty state.
            return cloned;
        }

        #region IAccendingStatusSortingAction Members

        public bool GetAccendingStatus()
        {
            return Acsending;
        }

        public void SetAccendingStatus(bool status)
        {
            Acsending = status;
        }

        #endregion
    }
}
