/*
 * Orders alarm log items by one chosen field, for use with a sort such as List<AlarmLogItem>.Sort.
 * Compare reads the property named by SortField from both items and passes the pair, boxed, to
 * CompareTwoObjects. That helper compares strings, doubles, bools, ints and DateTimes in their
 * natural order. Compare then applies Order to the sign of the result. The comparer keeps no state
 * besides SortField and Order, so changing either one changes the next sort.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Windows.Forms;

namespace Ralvatix.ObjectModel.DataBase
{
    public class AlarmLogItemComparer : IComparer<AlarmLogItem>
    {
        #region AlarmLogItemSortFieldEnum enum

        /// <summary>
        /// Each member names the AlarmLogItem property of the same name that Compare reads. A value
        /// with no branch in Compare leaves the result at 0, so every pair counts as equal.
        /// </summary>
        public enum AlarmLogItemSortFieldEnum
        {
            LastChangingTime = 0,
            LastAckTime,
            GroupId,
            Category,
            ActiveSubCondition,
            SourceId,
            Message,
            Active,
            Acked,
            AcknowledgerId
        };

        #endregion

        /// <summary>
        /// Defaults to LastChangingTime in descending order, so the item with the largest
        /// LastChangingTime comes first.
        /// </summary>
        public AlarmLogItemComparer()
        {
            this.SortField = AlarmLogItemSortFieldEnum.LastChangingTime;
            this.Order = SortOrder.Descending;
        }

        #region IComparer<AlarmLogItem> Members

        public int Compare(AlarmLogItem alarmX, AlarmLogItem alarmY)
        {
            int compareResult = 0;
            // Only one field is compared. Items equal on that field get 0 with no tie-break, so
            // their relative order is left to the sort algorithm.
            if (this.SortField == AlarmLogItemSortFieldEnum.LastChangingTime)
            {
                compareResult = AlarmLogItemComparer.CompareTwoObjects(alarmX.LastChangingTime,
                                                                       alarmY.LastChangingTime);
            }
            else if (this.SortField == AlarmLogItemSortFieldEnum.Acked)
            {
                compareResult = AlarmLogItemComparer.CompareTwoObjects(alarmX.Acked, alarmY.Acked);
            }
            else if (this.SortField == AlarmLogItemSortFieldEnum.AcknowledgerId)
            {
                compareResult = AlarmLogItemComparer.CompareTwoObjects(alarmX.AcknowledgerId,
                                                                       alarmY.AcknowledgerId);
            }
            else if (this.SortField == AlarmLogItemSortFieldEnum.Active)
            {
                compareResult = AlarmLogItemComparer.CompareTwoObjects(alarmX.Active, alarmY.Active);
            }
            else if (this.SortField == AlarmLogItemSortFieldEnum.ActiveSubCondition)
            {
                compareResult = AlarmLogItemComparer.CompareTwoObjects(alarmX.ActiveSubCondition,
                                                                       alarmY.ActiveSubCondition);
            }
            else if (this.SortField == AlarmLogItemSortFieldEnum.Category)
            {
                compareResult = AlarmLogItemComparer.CompareTwoObjects(alarmX.Category, alarmY.Category);
            }
            else if (this.SortField == AlarmLogItemSortFieldEnum.GroupId)
            {
                compareResult = AlarmLogItemComparer.CompareTwoObjects(alarmX.GroupId, alarmY.GroupId);
            }
            else if (this.SortField == AlarmLogItemSortFieldEnum.LastAckTime)
            {
                compareResult = AlarmLogItemComparer.CompareTwoObjects(alarmX.LastAckTime, alarmY.LastAckTime);
            }
            else if (this.SortField == AlarmLogItemSortFieldEnum.Message)
            {
                compareResult = AlarmLogItemComparer.CompareTwoObjects(alarmX.Message, alarmY.Message);
            }
            else if (this.SortField == AlarmLogItemSortFieldEnum.SourceId)
            {
                compareResult = AlarmLogItemComparer.CompareTwoObjects(alarmX.SourceId, alarmY.SourceId);
            }

            // Descending negates the ascending result. If x's value is 3 and y's is 5,
            // int.CompareTo returns a negative number, and Descending makes it positive so y sorts
            // ahead of x. Any other SortOrder, such as None, makes every pair compare equal.
            if (this.Order == SortOrder.Ascending)
            {
                return compareResult;
            }
            else if (this.Order == SortOrder.Descending)
            {
                return -compareResult;
            }
            else
            {
                return 0;
            }
        }

        #endregion

        #region Private Methods

        /// <returns> If comparer returns 0 than there is no order for two object.</returns>
        private static int CompareTwoObjects(object x, object y)
        {
            // The type test looks at x only, and y is then unboxed as that same type. When x is
            // null or of any other type, the result stays 0. Strings go through Comparer.Default,
            // which compares them using the current culture. For bools, false sorts before true.
            int result = 0;
            if (x is string)
            {
                result = Comparer.Default.Compare(x, y);
            }
            else if (x is double)
            {
                double dX = (double)x;
                double dY = (double)y;
                result = dX.CompareTo(dY);
            }
            else if (x is bool)
            {
                bool bX = (bool)x;
                bool bY = (bool)y;
                result = bX.CompareTo(bY);
            }
            else if (x is int)
            {
                int iX = (int)x;
                int iY = (int)y;
                result = iX.CompareTo(iY);
            }
            else if (x is DateTime)
            {
                DateTime dtX = (DateTime)x;
                DateTime dtY = (DateTime)y;
                result = dtX.CompareTo(dtY);
            }
            return result;
        }
        #endregion

        #region Properties

        public AlarmLogItemSortFieldEnum SortField { get; set; }

        public SortOrder Order { get; set; }
        #endregion
    }
}
