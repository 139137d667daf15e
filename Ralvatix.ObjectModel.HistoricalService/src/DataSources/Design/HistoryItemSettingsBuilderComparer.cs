/*
 * Compares two HistoryItemSettingsBuilder rows by one chosen column so that a list of them can be
 * sorted. Compare reads the column named by SortField from both rows and passes the two values to
 * CompareTwoObjects. CompareTwoObjects picks the comparison from the runtime type of the first
 * value. Compare then applies Order to the result. Both SortField and Order are public settable
 * state, so a caller sets them before each sort and every comparison in that sort uses them.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Windows.Forms;

namespace Ralvatix.ObjectModel.HistoricalService.DataSources.Design
{
    internal class HistoryItemSettingsBuilderComparer : IComparer<HistoryItemSettingsBuilder>
    {
        /// <summary>
        /// Starts on LocatorName with Order None. Until a caller sets Order, every pair compares
        /// equal, so a sort gives no defined order.
        /// </summary>
        public HistoryItemSettingsBuilderComparer()
        {
            SortField = SortFieldEnum.LocatorName;
            Order = SortOrder.None;
        }

        public enum SortFieldEnum
        {
            LocatorValid,
            LocatorName,
            HistoryGroup,
            PointInIntervalIfMany,
            PointInIntervalIfNone
        }

        /// <summary>
        /// A SortField outside the five handled members leaves sortDirection at 0. Descending
        /// negates the ascending result, so for an int column holding 2 and 5, Ascending returns -1
        /// and Descending returns 1.
        /// </summary>
        public int Compare(HistoryItemSettingsBuilder historyItemSettingsBuilderX,
            HistoryItemSettingsBuilder historyItemSettingsBuilderY)
        {
            var sortDirection = 0;

            if (SortField == SortFieldEnum.LocatorValid)
                sortDirection = CompareTwoObjects(historyItemSettingsBuilderX.LocatorValidBool,
                    historyItemSettingsBuilderY.LocatorValidBool);

            else if (SortField == SortFieldEnum.LocatorName)
                sortDirection = CompareTwoObjects(historyItemSettingsBuilderX.LocatorName,
                    historyItemSettingsBuilderY.LocatorName);

            else if (SortField == SortFieldEnum.HistoryGroup)
                sortDirection = CompareTwoObjects(historyItemSettingsBuilderX.HistoryGroup,
                    historyItemSettingsBuilderY.HistoryGroup);

            else if (SortField == SortFieldEnum.PointInIntervalIfMany)
                sortDirection = CompareTwoObjects(historyItemSettingsBuilderX.PointInIntervalIfMany,
                    historyItemSettingsBuilderY.PointInIntervalIfMany);

            else if (SortField == SortFieldEnum.PointInIntervalIfNone)
                sortDirection = CompareTwoObjects(historyItemSettingsBuilderX.PointInIntervalIfNone,
                    historyItemSettingsBuilderY.PointInIntervalIfNone);

            if (Order == SortOrder.Ascending)
                return sortDirection;

            if (Order == SortOrder.Descending)
                return -sortDirection;

            // Reached only when Order is None (or any other SortOrder value), which makes every
            // pair compare equal whatever the column values are.
            return 0;
        }

        /// <summary>
        /// Dispatches on the runtime type of x and casts y to that same type, so both values must
        /// come from the same column. A type not listed falls through and returns 0, which means
        /// rows of that type never reorder.
        /// </summary>
        private static int CompareTwoObjects(object x, object y)
        {
            var sortDirection = 0;

            // For strings, Comparer.Default compares using the current culture's rules rather than
            // ordinal character codes.
            if (x.GetType() == typeof(string))
                sortDirection = Comparer.Default.Compare(x, y);

            else if (x.GetType() == typeof(double))
            {
                var doubleX = (double) x;
                var doubleY = (double) y;

                sortDirection = doubleX.CompareTo(doubleY);
            }

            else if (x.GetType() == typeof(int))
            {
                var intX = (int) x;
                var intY = (int) y;

                sortDirection = intX.CompareTo(intY);
            }

            else if (x.GetType() == typeof(bool))
            {
                var boolX = (bool) x;
                var boolY = (bool) y;

                sortDirection = boolX.CompareTo(boolY);
            }

            else if (x.GetType() == typeof(DateTime))
            {
                var dateTimeX = (DateTime) x;
                var dateTimeY = (DateTime) y;

                sortDirection = dateTimeX.CompareTo(dateTimeY);
            }

            else if (x.GetType() == typeof(PointInIntervalIfNone))
            {
                var pointInIntervalIfNoneX = (PointInIntervalIfNone) x;
                var pointInIntervalIfNoneY = (PointInIntervalIfNone) y;

                sortDirection = pointInIntervalIfNoneX.CompareTo(pointInIntervalIfNoneY);
            }

            else if (x.GetType() == typeof(PointInIntervalIfMany))
            {
                var pointInIntervalIfManyX = (PointInIntervalIfMany) x;
                var pointInIntervalIfManyY = (PointInIntervalIfMany) y;

                sortDirection = pointInIntervalIfManyX.CompareTo(pointInIntervalIfManyY);
            }

            return sortDirection;
        }

        public SortFieldEnum SortField { get; set; }

        public SortOrder Order { get; set; }
    }
}
