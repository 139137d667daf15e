/*
 * Displays a TimeSpan as a fixed label when it equals one of Periods, and otherwise as the base
 * TimeSpan text. It parses both forms back. The editor uses the same Periods and GetLabel, so the
 * grid text and the drop-down list match.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using Ralvatix.ObjectModel.Reports.Resources;

namespace Ralvatix.ObjectModel.Reports.Design
{
	/// <summary>
	/// Shows a snapshot expiration period as one of the fixed one-unit labels ("1 d.") when it
	/// equals one, else as a plain TimeSpan; reads either form back.
	/// </summary>
	internal sealed class ExpirationPeriodTypeConverter : TimeSpanConverter
	{
		internal static readonly TimeSpan[] Periods =
		{
			TimeSpan.FromSeconds(1), TimeSpan.FromMinutes(1), TimeSpan.FromHours(1),
			TimeSpan.FromDays(1), TimeSpan.FromDays(30), TimeSpan.FromDays(365)
		};

		internal static string GetLabel(TimeSpan period)
		{
			// Labels line up with Periods by position: index 3, one day, gives Strings.Days.
			string[] labels = { Strings.Seconds, Strings.Minutes, Strings.Hours, Strings.Days, Strings.Month, Strings.Year };
			int index = Array.IndexOf(Periods, period);
			return index < 0 ? period.ToString() : labels[index];
		}

		public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
		{
			if (destinationType == typeof(string) && value is TimeSpan)
				return GetLabel((TimeSpan)value);
			return base.ConvertTo(context, culture, value, destinationType);
		}

		public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
		{
			var text = value as string;
			if (text != null)
			{
				foreach (TimeSpan period in Periods)
				{
					// Input is trimmed before matching. Text that matches no label, such as
					// "02:00:00", falls through to TimeSpanConverter.
					if (GetLabel(period) == text.Trim())
						return period;
				}
			}
			return base.ConvertFrom(context, culture, value);
		}
	}
}
