/*
 * Orders TrendValue<T> points by timestamp, quality or value, ascending or descending, for sorting
 * methods that take an IComparer. The chosen field is boxed and compared by its runtime type in
 * CompareTwoObjects. Only string, double, bool, int and DateTime yield an order; values of any
 * other type compare as equal.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Windows.Forms;

namespace Ralvatix.ObjectModel.HistoricalService.AttributeValueTrendStorage
{
    public class TrendValueComparer<T> : IComparer<TrendValue<T>>
    {
        public TrendValueComparer()
        {
            SortField = TrendValueSortFieldEnum.Timestamp;
            // Default: newest timestamp first.
            Order = SortOrder.Descending;
        }

        public int Compare(TrendValue<T> trendValue1, TrendValue<T> trendValue2)
        {
            int compareResult = 0;

            if (SortField == TrendValueSortFieldEnum.Timestamp)
            {
                compareResult = CompareTwoObjects(trendValue1.TimeStamp, trendValue2.TimeStamp);
            }
            else if (SortField == TrendValueSortFieldEnum.Quality)
            {
                compareResult = CompareTwoObjects(trendValue1.Quality, trendValue2.Quality);
            }
            else if (SortField == TrendValueSortFieldEnum.Value)
            {
                compareResult = CompareTwoObjects(trendValue1.Value, trendValue2.Value);
            }

            if (Order == SortOrder.Ascending)
            {
                return compareResult;
            }
            if (Order == SortOrder.Descending)
            {
                // Negation flips the order: with the defaults, 10:00 against 11:00 gives -1,
                // returned as 1, so 11:00 sorts first.
                return -compareResult;
            }
            // Any other SortOrder, such as None, treats every pair as equal.
            return 0;
        }

        private static int CompareTwoObjects(object x, object y)
        {
            int result = 0;
            // The branch is chosen by x's runtime type and y is cast to the same type; a null x
            // matches no branch and gives 0. Strings use Comparer.Default, which compares by the
            // current culture.
            if (x is string)
            {
                result = Comparer.Default.Compare(x, y);
            }
            else if (x is double)
            {
                var value1 = (double)x;
                var value2 = (double)y;
                result = value1.CompareTo(value2);
            }
            else if (x is bool)
            {
                var value1 = (bool)x;
                var value2 = (bool)y;
                result = value1.CompareTo(value2);
            }
            else if (x is int)
            {
                var value1 = (int)x;
                var value2 = (int)y;
                result = value1.CompareTo(value2);
            }
            else if (x is DateTime)
            {
                var value1 = (DateTime)x;
                var value2 = (DateTime)y;
                result = value1.CompareTo(value2);
            }
            // Float, long, decimal and other types match no branch and return 0.
            return result;
        }

        public TrendValueSortFieldEnum SortField { get; set; }
        public SortOrder Order { get; set; }

        #region Nested type: TrendValueSortFieldEnum

        public enum TrendValueSortFieldEnum
        {
            Timestamp, Value, Quality
        }

        #endregion
    }
}
