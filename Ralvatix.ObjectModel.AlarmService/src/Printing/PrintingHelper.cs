/*
 * Builds default print column settings for every ColumnType value and maps the printing alignment
 * enum onto System.Drawing.StringAlignment. Each column starts left-aligned with an equal share of
 * the page width.
 */
using System;
using Ralvatix.ObjectModel.AlarmServiceInterfaces;

namespace Ralvatix.ObjectModel.AlarmService.Printing
{
    internal class PrintingHelper
    {
        /// <summary>
        /// Return all the columns that are known as ColumnType enumeration
        /// </summary>
        public static ColumnPrintSettings[] GetColumns()
        {
             ColumnPrintSettings[] columns = new ColumnPrintSettings[Enum.GetValues(typeof(ColumnType)).Length];
            // Every column gets the same floored share, so the total can fall short of 100; for
            // example, three column types give 33 each, totalling 99.
            int percentage = (int)Math.Floor((double)(100f / Enum.GetValues(typeof(ColumnType)).Length));
            int i = 0;
            // Columns follow the order Enum.GetValues returns, which is sorted by underlying
            // value, so index i matches that order.
            foreach (ColumnType columnType in Enum.GetValues(typeof(ColumnType)))
            {
                ColumnPrintSettings col = new ColumnPrintSettings { ColumnType = columnType, Alignment = StringPrintingAlignment.Left, Percentage = percentage };
                columns[i] =col;
                i++;
            }
            return columns;
        }

        /// <summary>
        /// Convert the StringPrintingAlignment into the System.Drawing.StringAlignment.
        /// </summary>
        /// <param name="printingAlignment">Printing alignment to convert</param>
        public static System.Drawing.StringAlignment ConvertToSystemStringAlignment(StringPrintingAlignment printingAlignment)
        {
            switch (printingAlignment)
            {
                case StringPrintingAlignment.Center:
                    return System.Drawing.StringAlignment.Center;
                case StringPrintingAlignment.Left:
                    // Near and Far stand for left and right in left-to-right text.
                    return System.Drawing.StringAlignment.Near;
                case StringPrintingAlignment.Right:
                    return System.Drawing.StringAlignment.Far;
                default:
                    // Any value outside the three named members, such as an integer cast to the
                    // enum, throws here.
                    throw new System.NotImplementedException(Resources.Strings.EnumIsNotExisting);
            }
        }
    }
}
