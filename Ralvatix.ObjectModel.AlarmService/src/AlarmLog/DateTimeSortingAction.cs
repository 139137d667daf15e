/*
 * Sort action that orders DateTime values ascending or descending. The direction is one flag,
 * reached through Acsending, Checked and the Get/SetAccendingStatus pair. Any real change of
 * direction marks the action dirty. Its editor is a CheckedControl bound to this object with
 * ascending and descending captions.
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
    public class DateTimeSortingAction : ActionBase, IChecked, IAccendingStatusSortingAction
    {
        #region Filde's
        /// <summary>
        /// Direction flag; true means ascending, and it is already true before the constructor
        /// runs.
        /// </summary>
        private bool _acsending = true;
        #endregion

        #region ctor
        public DateTimeSortingAction()
            : base()
        {
            // The field is already true, so the setter returns early and a new instance is not
            // marked dirty.
            Acsending = true;
        }
        #endregion

        #region Base members
        public override Control CreateControl()
        {
            return new CheckedControl(this, Strings.DateTimeSortingAcsending, Strings.DateTimeSortingDecsending);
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
                return Strings.TimeSortingAction;
            }
        }
        #endregion

        #region Implementing IComparable
        /// <summary>
        /// Both arguments are unboxed to DateTime, so a null or any other type throws. Descending
        /// swaps the operands: with x at 10:00 and y at 11:00 the result is negative ascending and
        /// positive descending.
        /// </summary>
        public override int Compare(object x, object y)
        {
            var dX = (DateTime)x;
            var dY = (DateTime)y;
            if (!Acsending)
                return DateTime.Compare(dY, dX);
            return DateTime.Compare(dX, dY);
        }
        #endregion

        #region Properties

        public bool Acsending
        {
            get { return _acsending; }
            set
            {
                // Reassigning the same direction leaves IsDirty untouched.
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
            var cloned = (DateTimeSortingAction)base.Clone();

            // копируем все поля
            cloned._acsending = _acsending;
            // The field is set directly rather than through the setter, so copying the direction
            // does not mark the clone dirty.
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
