/*
 * Reads and writes a report item's height or width through its owner when that owner is an
 * ICellularReportItemsContainer, and returns false when it is not. The setters first check the
 * value against the section limits and throw ArgumentOutOfRangeException outside them, before the
 * owner is looked at.
 */
using System;
using Ralvatix.Reporting.Core.Resources;

namespace Ralvatix.Reporting.Core.DesignerModel
{
	/// <summary>
	/// Used to get/set Height/Width of child report items contained within cellular containers.
	/// </summary>
	internal class CellularReportItemsContainerHelper
	{
		public static bool TryGetNestedReportItemHeight(ReportItem reportItem, out Dimension height)
		{
			var container = reportItem.Owner as ICellularReportItemsContainer;
			if (container != null)
			{
				height = container.GetNestedReportItemHeight(reportItem);
				return true;
			}
			// On false the out value is default(Dimension), not a measured size.
			height = default(Dimension);
			return false;
		}

		public static bool TrySetNestedReportItemHeight(ReportItem reportItem, Dimension value)
		{
			// Bounds are inclusive and compared in pixels: a value equal to SectionHeightMax
			// passes, and one pixel more throws. The range check comes first, so an out-of-range
			// height throws even when the owner is not cellular.
			if (value.Pixels > ReportLayoutConstants.SectionHeightMax.Pixels || value.Pixels < ReportLayoutConstants.SectionHeightMin.Pixels)
			{
				// The message lists all four limits in centimeters, height first and then width,
				// and the width setter uses the same message.
				throw new ArgumentOutOfRangeException(
					String.Format(
						Strings.ReportItemSizeOutOfRange,
						ReportLayoutConstants.SectionHeightMin.ToString(DimensionUnit.Cm),
						ReportLayoutConstants.SectionHeightMax.ToString(DimensionUnit.Cm),
						ReportLayoutConstants.SectionWidthMin.ToString(DimensionUnit.Cm),
						ReportLayoutConstants.SectionWidthMax.ToString(DimensionUnit.Cm)
						)
				);
			}

			var container = reportItem.Owner as ICellularReportItemsContainer;
			if (container != null)
			{
				container.SetNestedReportItemHeight(reportItem, value);
				return true;
			}
			return false;
		}

		public static bool TryGetNestedReportItemWidth(ReportItem reportItem, out Dimension width)
		{
			var container = reportItem.Owner as ICellularReportItemsContainer;
			if (container != null)
			{
				width = container.GetNestedReportItemWidth(reportItem);
				return true;
			}
			width = default(Dimension);
			return false;
		}

		public static bool TrySetNestedReportItemWidth(ReportItem reportItem, Dimension width)
		{
			// Width is checked against the SectionWidth limits, inclusive and in pixels, again
			// before the owner is looked at.
			if (width.Pixels > ReportLayoutConstants.SectionWidthMax.Pixels || width.Pixels < ReportLayoutConstants.SectionWidthMin.Pixels)
			{
				throw new ArgumentOutOfRangeException(
					String.Format(
						Strings.ReportItemSizeOutOfRange,
						ReportLayoutConstants.SectionHeightMin.ToString(DimensionUnit.Cm),
						ReportLayoutConstants.SectionHeightMax.ToString(DimensionUnit.Cm),
						ReportLayoutConstants.SectionWidthMin.ToString(DimensionUnit.Cm),
						ReportLayoutConstants.SectionWidthMax.ToString(DimensionUnit.Cm)
						)
				);
			}
			var container = reportItem.Owner as ICellularReportItemsContainer;
			if (container != null)
			{
				container.SetNestedReportItemWidth(reportItem, width);
				return true;
			}
			return false;
		}
	}
}
