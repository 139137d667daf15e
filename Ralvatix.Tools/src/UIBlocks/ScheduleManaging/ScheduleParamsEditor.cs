/*
 * Edits a ScheduleBuilder in a PropertyGrid dialog. The grid holds a ScheduleView, which on every
 * read walks s_settings and keeps only the builder properties whose getter does not throw
 * InvalidOperationException, either directly or wrapped. Each kept property becomes a
 * SettingDescriptor that reads and writes the builder directly, with its display name and category
 * taken from the table. The descriptor picks a converter by property type or name:
 * NamedValuesConverter for closed lists of named values, and WeekdaysConverter for the weekday
 * set. After each edit the grid gets a fresh ScheduleView, so the settings it lists follow the
 * builder's current kind.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Windows.Forms;
using Ralvatix.Tools.ScheduleManaging;

namespace Ralvatix.Tools.UIBlocks.ScheduleManaging
{
	/// <summary>
	/// Dialog that edits the settings of one schedule through its builder; a read-only dialog
	/// shows them and cannot be confirmed. The grid lists only the settings that the builder's
	/// current kind uses (those that do not throw), named as a user reads them.
	/// </summary>
	public class ScheduleParamsEditor : Form
	{
		private readonly ScheduleBuilder m_scheduleBuilder;

		/// <summary>
		/// A fresh builder, editable.
		/// </summary>
		public ScheduleParamsEditor() : this(new ScheduleBuilder(), false) {}

		public ScheduleParamsEditor(ScheduleBuilder scheduleBuilder, bool readOnly)
		{
			m_scheduleBuilder = scheduleBuilder;

			PropertyGrid grid = new PropertyGrid();
			grid.Dock = DockStyle.Fill;
			grid.ToolbarVisible = false;
			grid.HelpVisible = false;
			grid.SelectedObject = new ScheduleView(scheduleBuilder);
			// A read-only dialog disables the whole grid. It also disables OK, so it can only
			// close through Cancel.
			grid.Enabled = !readOnly;
			// A change of kind changes the settings that apply, so the grid reads them again.
			grid.PropertyValueChanged += delegate { grid.SelectedObject = new ScheduleView(scheduleBuilder); };

			Button okButton = new Button();
			okButton.Text = "OK";
			okButton.DialogResult = DialogResult.OK;
			okButton.Enabled = !readOnly;
			Button cancelButton = new Button();
			cancelButton.Text = "Cancel";
			cancelButton.DialogResult = DialogResult.Cancel;

			FlowLayoutPanel buttons = new FlowLayoutPanel();
			buttons.Dock = DockStyle.Bottom;
			buttons.FlowDirection = FlowDirection.RightToLeft;
			buttons.AutoSize = true;
			// With RightToLeft flow the first control added sits at the right edge, so Cancel is
			// rightmost and OK is to its left.
			buttons.Controls.Add(cancelButton);
			buttons.Controls.Add(okButton);

			Text = "Schedule";
			StartPosition = FormStartPosition.CenterParent;
			ShowInTaskbar = false;
			ClientSize = new System.Drawing.Size(900, 480);
			// Enter presses OK and Escape presses Cancel. Each button's DialogResult closes the
			// dialog when it is shown modally.
			AcceptButton = okButton;
			CancelButton = cancelButton;
			// The Fill grid is added before the Bottom panel. Docking lays out the last-added
			// control first, so the button strip is reserved before the grid fills the remaining
			// space.
			Controls.Add(grid);
			Controls.Add(buttons);
		}

		/// <summary>
		/// Edits are written into this builder as they are made, so it carries them whichever
		/// button closes the dialog.
		/// </summary>
		public ScheduleBuilder ScheduleBuilder
		{
			get { return m_scheduleBuilder; }
		}

		/// <summary>
		/// The builder's settings with their names and groups (Mono's grid lists both by name).
		/// </summary>
		private static readonly string[,] s_settings =
		{
			{ "ScheduleType", "Schedule type", "Basics" },
			{ "OneTimeJobDateTime", "Date and time", "Basics" },
			{ "RecurringJobType", "Occurs", "Basics" },
			{ "Description", "Summary", "Basics" },
			{ "DailyRecurringDaysCount", "Every (days)", "Calendar" },
			{ "WeeklyRecurringWeeksCount", "Every (weeks)", "Calendar" },
			{ "WeeklyRecurringWeekdays", "On days", "Calendar" },
			{ "MonthlyRecurringSubtype", "Monthly on", "Calendar" },
			{ "MonthlyRecurringDayOfMonth", "Day of month", "Calendar" },
			{ "MonthlyRecurring_DM_MonthOrdNum", "Every (months)", "Calendar" },
			{ "OrdinalWeekdayOfMonth", "Which weekday", "Calendar" },
			{ "WeekdayInMonth", "Weekday", "Calendar" },
			{ "MonthlyRecurring_WD_MonthOrdNum", "Every (months)", "Calendar" },
			{ "YearlyRecurringYearsCount", "Every (years)", "Calendar" },
			{ "YearlyRecurringMonthOrdNum", "Month", "Calendar" },
			{ "YearlyRecurringSubtype", "Yearly on", "Calendar" },
			{ "YearlyRecurringDayOfMonth", "Day of month", "Calendar" },
			{ "YearlyRecurringWeekdayOrdNum", "Which weekday", "Calendar" },
			{ "YearlyRecurringWeekday", "Weekday", "Calendar" },
			{ "DailyFrequency", "Runs in a day", "Daily frequency" },
			{ "OnceADayExecutionTime", "At", "Daily frequency" },
			{ "UnitsCountRepeatedDailyJob", "Every", "Daily frequency" },
			{ "UnitTypeForRepeatedJob", "Time unit", "Daily frequency" },
			{ "StartTimeForRepeatedDailyJob", "Starting at", "Daily frequency" },
			{ "EndTimeForRepeatedDailyJob", "Ending at", "Daily frequency" },
			{ "UseStartSystemTime", "Start from a set time", "Daily frequency" },
			{ "StartSystemTimeForRepeatedDailyJob", "Set start time", "Daily frequency" },
			{ "UseDurationOption", "Limited period", "Duration" },
			{ "PeriodStartDate", "From", "Duration" },
			{ "PeriodEndDate", "Until", "Duration" },
		};

		/// <summary>
		/// What the grid shows: the builder's settings that apply to its current kind.
		/// </summary>
		private class ScheduleView : CustomTypeDescriptor
		{
			private readonly ScheduleBuilder m_builder;

			public ScheduleView(ScheduleBuilder builder)
			{
				m_builder = builder;
			}

			/// <summary>
			/// The grid passes this view as the component to each descriptor. The descriptors
			/// ignore it and use their own builder.
			/// </summary>
			public override object GetPropertyOwner(PropertyDescriptor pd)
			{
				return this;
			}

			/// <summary>
			/// The attribute filter is ignored, so every call yields the same list.
			/// </summary>
			public override PropertyDescriptorCollection GetProperties(Attribute[] attributes)
			{
				return GetProperties();
			}

			public override PropertyDescriptorCollection GetProperties()
			{
				PropertyDescriptorCollection all = TypeDescriptor.GetProperties(typeof(ScheduleBuilder));
				List<PropertyDescriptor> shown = new List<PropertyDescriptor>();
				for (int i = 0; i < s_settings.GetLength(0); i++)
				{
					PropertyDescriptor property = all[s_settings[i, 0]];
					try
					{
						// Reading the value is the test of whether a setting applies to the
						// current kind. The getter's InvalidOperationException may come wrapped as
						// the inner exception of the reflection call, so both forms are caught.
						// Any other exception propagates out of GetProperties.
						property.GetValue(m_builder);
					}
					catch (Exception e) when (e is InvalidOperationException || e.InnerException is InvalidOperationException)
					{
						continue;
					}
					// Column 1 of the table is the name the user sees and column 2 is its
					// category. The descriptor keeps the real builder property for reading and
					// writing.
					shown.Add(new SettingDescriptor(property, s_settings[i, 1], s_settings[i, 2], m_builder));
				}
				return new PropertyDescriptorCollection(shown.ToArray());
			}
		}

		private class SettingDescriptor : PropertyDescriptor
		{
			private readonly PropertyDescriptor m_property;
			private readonly ScheduleBuilder m_builder;

			public SettingDescriptor(PropertyDescriptor property, string displayName, string category, ScheduleBuilder builder)
				: base(displayName, new Attribute[] { new CategoryAttribute(category) })
			{
				m_property = property;
				m_builder = builder;
			}

			/// <summary>
			/// This matches the type of the object the grid holds, not the builder the value comes
			/// from.
			/// </summary>
			public override Type ComponentType { get { return typeof(ScheduleView); } }
			public override bool IsReadOnly { get { return m_property.IsReadOnly; } }
			public override Type PropertyType { get { return m_property.PropertyType; } }
			/// <summary>
			/// Without reset support the grid offers no way to restore a default value.
			/// </summary>
			public override bool CanResetValue(object component) { return false; }
			public override void ResetValue(object component) {}
			public override bool ShouldSerializeValue(object component) { return false; }
			/// <summary>
			/// The component argument is ignored. The value always comes from the builder given at
			/// construction.
			/// </summary>
			public override object GetValue(object component) { return m_property.GetValue(m_builder); }

			public override void SetValue(object component, object value)
			{
				m_property.SetValue(m_builder, value);
			}

			public override TypeConverter Converter
			{
				get
				{
					// Checks run in order and the first match wins. Weekday and ordinal choices
					// are built from the current-culture names, so they are rebuilt on each read
					// of Converter.
					if (PropertyType == typeof(DayOfWeek))
						return new NamedValuesConverter(WeekdayWithName.GetDaysOfWeek().Select(day => new KeyValuePair<object, string>(day.DayOfWeek, day.Name)));
					if (PropertyType == typeof(OrdinalNumber))
						return new NamedValuesConverter(OrdinalNumberWithName.GetOrdinalNumbersList().Select(ordinal => new KeyValuePair<object, string>(ordinal.Ordinal, ordinal.LocalizedName)));
					// The month is matched by property name, not by type. Its values are 1 to 12
					// shown by current-culture month names, so 3 appears as March under an English
					// culture.
					if (m_property.Name == "YearlyRecurringMonthOrdNum")
						return new NamedValuesConverter(Enumerable.Range(1, 12).Select(month => new KeyValuePair<object, string>(month, MonthWithName.GetName(month))));
					if (PropertyType == typeof(Weekdays))
						return new WeekdaysConverter();
					if (PropertyType == typeof(MonthlyRecurringSubtype))
						return NamedValuesConverter.Of(MonthlyRecurringSubtype.DayOfMonthBasis, "Day of month", MonthlyRecurringSubtype.WeekdayBasis, "Weekday");
					if (PropertyType == typeof(DailyFrequencyType))
						return NamedValuesConverter.Of(DailyFrequencyType.Once, "Once", DailyFrequencyType.Repeatedly, "Repeatedly");
					// Any other setting keeps the converter of the builder's own property.
					return m_property.Converter;
				}
			}
		}

		/// <summary>
		/// A choice among values, each shown and typed by its name.
		/// </summary>
		private class NamedValuesConverter : TypeConverter
		{
			private readonly List<KeyValuePair<object, string>> m_values;

			public NamedValuesConverter(IEnumerable<KeyValuePair<object, string>> values)
			{
				// ToList evaluates the caller's query once. The names are fixed for the life of
				// this converter.
				m_values = values.ToList();
			}

			public static NamedValuesConverter Of(object value1, string name1, object value2, string name2)
			{
				return new NamedValuesConverter(new[] { new KeyValuePair<object, string>(value1, name1), new KeyValuePair<object, string>(value2, name2) });
			}

			public override bool GetStandardValuesSupported(ITypeDescriptorContext context) { return true; }
			/// <summary>
			/// Exclusive standard values make the grid show a drop-down that accepts only listed
			/// entries.
			/// </summary>
			public override bool GetStandardValuesExclusive(ITypeDescriptorContext context) { return true; }

			public override StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
			{
				return new StandardValuesCollection(m_values.Select(pair => pair.Key).ToArray());
			}

			public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
			{
				return sourceType == typeof(string) || base.CanConvertFrom(context, sourceType);
			}

			/// <summary>
			/// The text is trimmed and compared case-insensitively in the current culture, and the
			/// first matching name wins. For example, " monday " gives DayOfWeek.Monday when that
			/// is the culture's name. Non-string input goes to the base converter.
			/// </summary>
			public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
			{
				string text = value as string;
				if (text == null)
					return base.ConvertFrom(context, culture, value);
				foreach (KeyValuePair<object, string> pair in m_values)
					if (string.Equals(pair.Value, text.Trim(), StringComparison.CurrentCultureIgnoreCase))
						return pair.Key;
				// A name not in the list throws, and the message carries the text as typed.
				throw new FormatException(text);
			}

			public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
			{
				// A value missing from the list falls through to the base conversion.
				if (destinationType == typeof(string))
					foreach (KeyValuePair<object, string> pair in m_values)
						if (Equals(pair.Key, value))
							return pair.Value;
				return base.ConvertTo(context, culture, value, destinationType);
			}
		}

		/// <summary>
		/// A set of weekdays, shown and typed as their names separated by commas.
		/// </summary>
		private class WeekdaysConverter : TypeConverter
		{
			public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
			{
				return sourceType == typeof(string) || base.CanConvertFrom(context, sourceType);
			}

			public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
			{
				string text = value as string;
				if (text == null)
					return base.ConvertFrom(context, culture, value);
				// Starts with no days. An empty string or one made only of commas yields 0.
				Weekdays days = 0;
				foreach (string name in text.Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries))
				{
					// Each comma-separated piece must equal a full current-culture day name,
					// compared after trimming and ignoring case, as in "Monday, friday".
					WeekdayWithName day = WeekdayWithName.GetDaysOfWeek().FirstOrDefault(d => string.Equals(d.Name, name.Trim(), StringComparison.CurrentCultureIgnoreCase));
					if (day == null)
						throw new FormatException(name);
					// Each recognised day adds its bit. Repeating a name leaves the set unchanged.
					days |= ToWeekdays(day.DayOfWeek);
				}
				return days;
			}

			public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
			{
				// Names are joined in GetDaysOfWeek order, Monday first, for each day whose bit is
				// set. An empty set gives an empty string.
				if (destinationType == typeof(string) && value is Weekdays)
					return string.Join(", ", WeekdayWithName.GetDaysOfWeek().Where(day => ((Weekdays)value & ToWeekdays(day.DayOfWeek)) != 0).Select(day => day.Name));
				return base.ConvertTo(context, culture, value, destinationType);
			}

			private static Weekdays ToWeekdays(DayOfWeek day)
			{
				// This shifts the enum so that Monday takes bit 0. Monday (1) becomes (1 + 6) % 7
				// = 0, giving 1. Sunday (0) becomes 6, giving 64.
				return (Weekdays)(1 << (((int)day + 6) % 7));
			}
		}
	}
}
