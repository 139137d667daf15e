/*
 * Converts chart subtypes to and from their display names for the property grid, and limits the
 * dropdown to subtypes that suit the selected chart's type. The dropdown entries are display-name
 * strings, so a choice made there comes back through ConvertFrom, which maps the string to an enum
 * value by scanning every member. The chart is found from the grid's context instance, which may
 * be a single wrapped object or a list of them.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using Ralvatix.Reporting.Core.Resources;
using Ralvatix.Tools.PropertyGridCustomize;
using Ralvatix.Tools.Utilities;

namespace Ralvatix.Reporting.Core.DesignerModel.Chart
{
    /// <summary>
    /// Converter defines the list of ChartSubType supported by each ChartType.
    /// Also it helps for show localize value of ChartSubType enumeration
    /// in the property grid
    /// </summary>
    internal class ChartSubTypeConverter : TypeConverter
    {
        public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
        {
            return (sourceType == typeof (string) ||
                    base.CanConvertFrom(context, sourceType));
        }

        public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
        {
            // Non-string input is left to the base converter.
            string strValue = value as string;
            if (strValue == null)
                return base.ConvertFrom(context, culture, value);
            return GetValue(strValue);
        }

        public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
        {
            return (destinationType == typeof(string) ||
                    base.CanConvertTo(context, destinationType));
        }

        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
        {
            if (destinationType == null)
                throw new ArgumentNullException(string.Format(Strings.ArgumentNull, "destinationType"));

            if (destinationType != typeof(string))
                return base.ConvertTo(context, culture, value, destinationType);

            if (value is string)
                return value;
            if (value is ChartSubType)
            {
                // A subtype becomes its display name, the same text GetValue compares against, so
                // a value converted to a string converts back to the same subtype.
                return TypeUtilities.GetEnumValueDisplayName(value, typeof(ChartSubType));
            }
            return base.ConvertTo(context, culture, value, destinationType);
        }

        public override StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
        {
            ChartReportItem chartReportItem = GetChartReportItem(context.Instance);
            // When no chart can be found, for example when the instance is neither a wrapper nor a
            // list starting with one, the base converter's standard values are returned.
            if (chartReportItem == null)
                return base.GetStandardValues(context);

            List<ChartSubType> allowedValues = new List<ChartSubType>();
            // Each chart type lists its subtypes in a fixed order. A chart type not named in any
            // case adds nothing, leaving the dropdown empty. Stock is the only listed type that
            // does not offer Plain.
            switch (chartReportItem.ChartType)
            {
                case ChartType.Column:
                case ChartType.Bar:
                case ChartType.Area:
                    allowedValues.Add(ChartSubType.Plain);
                    allowedValues.Add(ChartSubType.Stacked);
                    allowedValues.Add(ChartSubType.PercentStacked);
                    break;

                case ChartType.Line:
                    allowedValues.Add(ChartSubType.Plain);
                    allowedValues.Add(ChartSubType.Smooth);
                    break;

                case ChartType.Pie:
                case ChartType.Doughnut:
                    allowedValues.Add(ChartSubType.Plain);
                    allowedValues.Add(ChartSubType.Exploded);
                    break;

                case ChartType.Bubble:
                    allowedValues.Add(ChartSubType.Plain);
                    break;

                case ChartType.Scatter:
                    allowedValues.Add(ChartSubType.Plain);
                    allowedValues.Add(ChartSubType.Line);
                    allowedValues.Add(ChartSubType.SmoothLine);
                    break;

                case ChartType.Stock:
                    allowedValues.Add(ChartSubType.HighLowClose);
                    allowedValues.Add(ChartSubType.OpenHighLowClose);
                    allowedValues.Add(ChartSubType.Candlestick);
                    break;
            }

            return new StandardValuesCollection(GetLocalizeNames(allowedValues));
        }

        /// <summary>
        /// A linear search over all ChartSubType members that compares display names exactly. The
        /// first match wins, and a string matching none yields Plain instead of throwing.
        /// </summary>
        public static ChartSubType GetValue(string value)
        {
            Type type = typeof(ChartSubType);
            foreach (ChartSubType currentValue in Enum.GetValues(type))
            {
                if (TypeUtilities.GetEnumValueDisplayName(currentValue, type) == value)
                    return currentValue;
            }
            return ChartSubType.Plain;
        }

        public override bool GetStandardValuesSupported(ITypeDescriptorContext context)
        {
            // Always true, so the grid offers a dropdown even when GetStandardValues falls back to
            // the base result.
            return true;
        }

        private static System.Collections.ICollection GetLocalizeNames(IEnumerable<ChartSubType> values)
        {
            List<string> result = new List<string>();
            Type type = typeof (ChartSubType);
            foreach (ChartSubType value in values)
                result.Add(TypeUtilities.GetEnumValueDisplayName(value, type));
            return result;
        }

        /// <summary>
        /// For a multi-object selection, only the first selected object is inspected.
        /// </summary>
        private static ChartReportItem GetChartReportItem(object instance)
        {
            CustomTypeDescriptorWrapper typeDescriptor = instance as CustomTypeDescriptorWrapper;
            if (typeDescriptor == null)
            {
                System.Collections.IList list = instance as System.Collections.IList;
                if (list != null && list.Count > 0)
                    typeDescriptor = list[0] as CustomTypeDescriptorWrapper;
            }

            // The wrapper's Unwrap may itself be a chart or a list. From a list, only the first
            // element is tried, and a first element that is not a chart gives null.
            if (typeDescriptor != null)
            {
                ChartReportItem chartReportItem = typeDescriptor.Unwrap as ChartReportItem;
                if (chartReportItem != null)
                    return chartReportItem;
				System.Collections.IList unwrapList = typeDescriptor.Unwrap as System.Collections.IList;
				if (unwrapList != null && unwrapList.Count > 0)
					return unwrapList[0] as ChartReportItem;
            }
            return null;
        }
    }
    
}
