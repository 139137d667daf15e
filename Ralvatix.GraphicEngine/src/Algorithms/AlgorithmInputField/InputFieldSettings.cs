// Missing from the first commit: the settings, run-time settings, interfaces and factories of the input
// field reaction, written from InputField, InputFieldForm, InputFieldFactoryRegister and ArgumentSourceValue.
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Design;
using System.Globalization;
using System.Runtime.Serialization;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using Ralvatix.Tools;
using Ralvatix.Tools.CustomSerialize;
using Ralvatix.Tools.Scripting;
using Ralvatix.Tools.Scripting.Arguments;
using Ralvatix.Tools.Utilities;

namespace Ralvatix.GraphicEngine.Algorithms.AlgorithmInputField
{
	/// <summary>
	/// How the entered number is combined with the current value.
	/// </summary>
	public enum InputFieldConversionType
	{
		/// <summary>
		/// Saved as the int value (Copy is 0, Change is 6), so the order of the members has to stay
		/// fixed for saved settings to read back correctly.
		/// </summary>
		Copy,
		Add,
		Sub,
		Mul,
		Div,
		Invert,
		Change
	}
}

namespace Ralvatix.GraphicEngine.Algorithms.AlgorithmInputField.Interfaces
{
	/// <summary>Gives the value the input field opens with.</summary>
	public interface ISourceArgumentValue
	{
		/// <summary>
		/// The argument-based strategy returns null whenever no source argument, client, engine or
		/// bound value is available.
		/// </summary>
		object GetValue();
	}

	/// <summary>Where the input field's default value comes from.</summary>
	public interface ISourceValueInputField
	{
		ISourceArgumentValue CreateStrategy();
	}

	public interface IScriptModuleClientProvider
	{
		/// <summary>
		/// InputFieldSettings implements this, returning its owner's client or null. The drop-down
		/// editor and the type converter reach it through the property grid's context.Instance.
		/// </summary>
		IScriptModuleClient GetScriptModuleClient();
	}

	/// <summary>The editing control shown in <see cref="InputFieldForm"/>; Enter commits it.</summary>
	public interface IInputFieldEditor
	{
		/// <summary>
		/// The text editor passes its raw Text to InputField.OnCommit, and the date editor passes
		/// its value converted to UTC.
		/// </summary>
		void Commit();
	}

	/// <summary>An editor with a drop-down calendar.</summary>
	public interface ICalendarInputFieldEditor : IInputFieldEditor
	{
		/// <summary>
		/// DateTimeInputFieldEditor meets both events through the DropDown and CloseUp events it
		/// inherits from DateTimePicker.
		/// </summary>
		event EventHandler DropDown;
		event EventHandler CloseUp;
	}

	/// <summary>Creates the editing control for a kind of value.</summary>
	public interface IInputFieldFactory
	{
		/// <summary>
		/// The factories built with the public constructor carry no runtime settings. CreateControl
		/// needs an instance returned by CreateCopy, because each editor reads settings.InputField
		/// in its constructor.
		/// </summary>
		bool CanCreate(InputFieldRuntimeSettings fieldSettings);
		IInputFieldFactory CreateCopy(InputFieldRuntimeSettings fieldSettings);
		Control CreateControl();
	}

	/// <summary>Lower and upper bound of the entered value (NaN: no bound).</summary>
	[Serializable]
	public class InputFieldMinMax
	{
		public AttributeValue MinValue = new AttributeValue(double.NaN);
		public AttributeValue MaxValue = new AttributeValue(double.NaN);
	}

	/// <summary>The value the Change conversion writes.</summary>
	[Serializable]
	public class InputFieldChangeValue
	{
		public AttributeValue WritingValue = new AttributeValue(0d);
	}

	/// <summary>
	/// Settings of an input field reaction: the bound argument written, size, bounds and conversion.
	/// </summary>
	[Serializable]
	public class InputFieldSettings : ICustomSerializable, ICloneable, IScriptModuleClientProvider
	{
		/// <summary>
		/// Serialize writes this number first. Deserialize hands the number it reads, with this
		/// one, to Constraints.CheckVersion before reading any field.
		/// </summary>
		private const int Version = 1;

		/// <summary>
		/// Not kept by binary serialization, so a deserialized object has no owner, and no script
		/// client, until Owner is set.
		/// </summary>
		[NonSerialized]
		private InputField m_owner;
		/// <summary>
		/// Serialize casts this to ArgumentSourceValue, so only that source type can be saved.
		/// </summary>
		private ISourceValueInputField m_sourceValue;

		/// <summary>
		/// Leaves Owner null; GetScriptModuleClient returns null until Owner is assigned.
		/// </summary>
		public InputFieldSettings()
			: this(null)
		{
		}

		public InputFieldSettings(InputField owner)
		{
			m_owner = owner;
			// Defaults: a 100 by 20 field; DecimalPlaces -1 makes HasTruncating false.
			Width = 100;
			Height = 20;
			DecimalPlaces = -1;
			MinMax = new InputFieldMinMax();
			ChangeValue = new InputFieldChangeValue();
			// Each settings object gets its own source registered with SetOwner(this). Clone and
			// Deserialize repeat this pairing, so a source is never linked to another settings
			// object.
			ArgumentSourceValue source = new ArgumentSourceValue();
			source.SetOwner(this);
			m_sourceValue = source;
		}

		[Browsable(false)]
		public InputField Owner
		{
			get { return m_owner; }
			set { m_owner = value; }
		}

		/// <summary>Id of the script argument the entered value is written to.</summary>
		[TypeConverter(typeof(InputFieldSettingsInValueConverter))]
		[Editor(typeof(InputFieldSettingsValueEditor), typeof(UITypeEditor))]
		public Guid Value { get; set; }

		public float Width { get; set; }

		public float Height { get; set; }

		public bool CheckValue { get; set; }

		[Browsable(false)]
		public InputFieldMinMax MinMax { get; set; }

		[Browsable(false)]
		public InputFieldChangeValue ChangeValue { get; set; }

		/// <summary>
		/// Saved as an empty string when null, so after a save and load a null text comes back as
		/// "".
		/// </summary>
		public string ConfirmationText { get; set; }

		public InputFieldConversionType ConversionType { get; set; }

		/// <summary>Decimal places the entered number is cut to (negative: not cut).</summary>
		public int DecimalPlaces { get; set; }

		[Browsable(false)]
		public ISourceValueInputField SourceValue
		{
			get { return m_sourceValue; }
			set { m_sourceValue = value; }
		}

		/// <summary>
		/// -1 gives false; 0 gives true, meaning the number is cut to a whole number.
		/// </summary>
		public bool HasTruncating()
		{
			return DecimalPlaces >= 0;
		}

		/// <summary>
		/// Negative values clamp to 0: -1 gives 0, 3 gives 3. Since 0 also results when no cutting
		/// is set, check HasTruncating first.
		/// </summary>
		public uint GetDecimalPlaces()
		{
			return (uint) Math.Max(0, DecimalPlaces);
		}

		public IScriptModuleClient GetScriptModuleClient()
		{
			// Null when there is no owner; the owner's Client may itself be null.
			return m_owner == null ? null : m_owner.Client;
		}

		public object Clone()
		{
			// A shallow copy: Owner, Value, the sizes and the texts are shared or copied as they
			// stand.
			InputFieldSettings clone = (InputFieldSettings) MemberwiseClone();
			// New holder objects, so assigning fields on the clone's MinMax or ChangeValue leaves
			// the original's holders alone.
			clone.MinMax = new InputFieldMinMax { MinValue = MinMax.MinValue, MaxValue = MinMax.MaxValue };
			clone.ChangeValue = new InputFieldChangeValue { WritingValue = ChangeValue.WritingValue };
			// Only an ArgumentSourceValue is cloned and re-owned; any other source object stays
			// shared with the original.
			ArgumentSourceValue source = m_sourceValue as ArgumentSourceValue;
			if (source != null)
			{
				source = (ArgumentSourceValue) source.Clone();
				source.SetOwner(clone);
				clone.m_sourceValue = source;
			}
			return clone;
		}

		public void Serialize(ICustomSerializer serializer)
		{
			// The write order here is the stored format, and Deserialize reads the same fields in
			// the same order.
			serializer.Write(Version);
			serializer.WriteGuid(Value);
			serializer.Write(Width);
			serializer.Write(Height);
			serializer.Write(CheckValue);
			serializer.Write(MinMax.MinValue);
			serializer.Write(MinMax.MaxValue);
			serializer.Write(ChangeValue.WritingValue);
			serializer.Write(ConfirmationText ?? string.Empty);
			serializer.Write((int) ConversionType);
			serializer.Write(DecimalPlaces);
			// The source argument id is stored as text, and Deserialize reads it back with new
			// Guid(string).
			serializer.Write(((ArgumentSourceValue) m_sourceValue).Value == Guid.Empty ? Guid.Empty.ToString() : ((ArgumentSourceValue) m_sourceValue).Value.ToString());
		}

		public void Deserialize(ICustomDeserializer deserializer)
		{
			int version = deserializer.ReadInt32();
			Constraints.CheckVersion(version, Version);
			Value = deserializer.ReadGuid();
			Width = deserializer.ReadSingle();
			Height = deserializer.ReadSingle();
			CheckValue = deserializer.ReadBoolean();
			// Fresh holders replace the existing ones rather than being filled in.
			MinMax = new InputFieldMinMax { MinValue = deserializer.ReadObject<AttributeValue>(), MaxValue = deserializer.ReadObject<AttributeValue>() };
			ChangeValue = new InputFieldChangeValue { WritingValue = deserializer.ReadObject<AttributeValue>() };
			ConfirmationText = deserializer.ReadString();
			ConversionType = (InputFieldConversionType) deserializer.ReadInt32();
			DecimalPlaces = deserializer.ReadInt32();
			// A new ArgumentSourceValue is always built here, replacing whatever source was set
			// before.
			ArgumentSourceValue source = new ArgumentSourceValue { Value = new Guid(deserializer.ReadString()) };
			source.SetOwner(this);
			m_sourceValue = source;
		}
	}

	/// <summary>
	/// What the open input field works on: the current text, where it stands on the screen, the reaction and its client.
	/// </summary>
	public class InputFieldRuntimeSettings
	{
		/// <summary>
		/// A fixed snapshot taken when the field opens: every property has a private setter.
		/// </summary>
		public InputFieldRuntimeSettings(string value, Rectangle rectangle, InputField inputField, IScriptModuleClient client)
		{
			Value = value;
			Rectangle = rectangle;
			InputField = inputField;
			Client = client;
		}

		public string Value { get; private set; }

		public Rectangle Rectangle { get; private set; }

		public InputField InputField { get; private set; }

		public IScriptModuleClient Client { get; private set; }
	}

	/// <summary>
	/// Editor of the input field's settings in the reaction's tuning panel.
	/// </summary>
	public class InputFieldTuningControl : UserControl
	{
		private readonly PropertyGrid m_grid = new PropertyGrid { Dock = DockStyle.Fill, ToolbarVisible = false };

		public InputFieldTuningControl()
		{
			Controls.Add(m_grid);
		}

		public InputFieldSettings Settings
		{
			// The grid edits this object directly, and its editors receive it as context.Instance.
			// That is how InputFieldSettingsValueEditor finds the script client.
			get { return (InputFieldSettings) m_grid.SelectedObject; }
			set { m_grid.SelectedObject = value; }
		}
	}

	/// <summary>
	/// Shows an argument id by the argument's name.
	/// </summary>
	public class InputFieldSettingsInValueConverter : TypeConverter
	{
		public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
		{
			// Example: an id that matches an argument shows that argument's Name. An id that
			// matches nothing shows the id's own text, and Guid.Empty shows an empty string.
			if (destinationType == typeof(string) && value is Guid)
			{
				Argument argument = InputFieldSettingsValueEditor.FindArgument(context, (Guid) value);
				if (argument != null)
				{
					return argument.Name;
				}
				return (Guid) value == Guid.Empty ? string.Empty : value.ToString();
			}
			// ConvertFrom is not overridden, so the property changes only through the drop-down
			// editor.
			return base.ConvertTo(context, culture, value, destinationType);
		}
	}

	/// <summary>
	/// Picks an argument of the client's script in a drop-down list.
	/// </summary>
	public class InputFieldSettingsValueEditor : UITypeEditor
	{
		public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
		{
			return UITypeEditorEditStyle.DropDown;
		}

		public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
		{
			IWindowsFormsEditorService service = (IWindowsFormsEditorService) provider.GetService(typeof(IWindowsFormsEditorService));
			ArgumentEngine engine = GetArgumentEngine(context);
			// Outside a grid with drop-down support, or with no usable ArgumentEngine, the value
			// is returned unchanged.
			if (service == null || engine == null)
			{
				return value;
			}
			// DisplayMember makes the list show each argument's Name while the items stay Argument
			// objects.
			ListBox list = new ListBox { DisplayMember = "Name" };
			foreach (Argument argument in engine.Arguments)
			{
				list.Items.Add(argument);
			}
			// DropDownControl blocks until CloseDropDown runs, so a click both closes the list and
			// settles SelectedItem before it is read.
			list.Click += delegate { service.CloseDropDown(); };
			service.DropDownControl(list);
			Argument selected = list.SelectedItem as Argument;
			list.Dispose();
			// Closing without a selection keeps the old id; otherwise the chosen argument's Id is
			// stored.
			return selected == null ? value : selected.Id;
		}

		private static ArgumentEngine GetArgumentEngine(ITypeDescriptorContext context)
		{
			// Works only when the edited object implements IScriptModuleClientProvider, as
			// InputFieldSettings does.
			IScriptModuleClientProvider provider = context == null ? null : context.Instance as IScriptModuleClientProvider;
			IScriptModuleClient client = provider == null ? null : provider.GetScriptModuleClient();
			// An engine of any other type yields null, which turns off both the drop-down and name
			// lookup.
			return client == null || client.ScriptModule == null ? null : client.ScriptModule.ArgumentEngine as ArgumentEngine;
		}

		internal static Argument FindArgument(ITypeDescriptorContext context, Guid id)
		{
			ArgumentEngine engine = GetArgumentEngine(context);
			return engine == null ? null : engine.GetArgument(id);
		}
	}
}

namespace Ralvatix.GraphicEngine.Algorithms.AlgorithmInputField.Strategies
{
	using Ralvatix.GraphicEngine.Algorithms.AlgorithmInputField.Interfaces;

	/// <summary>
	/// The default value of the input field is the live value of an argument of the client's script.
	/// </summary>
	public class InputFieldWithArgumentSourceValueStrategy : ISourceArgumentValue
	{
		private readonly ArgumentSourceValue m_source;

		public InputFieldWithArgumentSourceValueStrategy(ArgumentSourceValue source)
		{
			m_source = source;
		}

		public object GetValue()
		{
			IScriptModuleClient client = m_source.GetScriptModuleClient();
			// Returns null when no source argument is set, or when there is no client or script
			// module.
			if (m_source.Value == Guid.Empty || client == null || client.ScriptModule == null)
			{
				return null;
			}
			// Only an ArgumentEngineWithBoundValues holds live values; any other engine, or an
			// unknown id, also leads to null.
			ArgumentEngineWithBoundValues engine = client.ScriptModule.ArgumentEngine as ArgumentEngineWithBoundValues;
			Ralvatix.Tools.Binding.BoundValue boundValue = engine == null ? null : engine.GetBoundValue(m_source.Value);
			return boundValue == null ? null : boundValue.GetValue().AsObject;
		}
	}

	/// <summary>
	/// A text box for numbers and text; Enter writes the text through the reaction's OnCommit.
	/// </summary>
	public class TextInputFieldFactory : IInputFieldFactory
	{
		private readonly InputFieldRuntimeSettings m_settings;

		public TextInputFieldFactory()
		{
		}

		private TextInputFieldFactory(InputFieldRuntimeSettings settings)
		{
			m_settings = settings;
		}

		/// <summary>
		/// Accepts any settings; virtual so a subclass can narrow it.
		/// </summary>
		public virtual bool CanCreate(InputFieldRuntimeSettings fieldSettings)
		{
			return true;
		}

		public IInputFieldFactory CreateCopy(InputFieldRuntimeSettings fieldSettings)
		{
			// The new factory is bound to the given runtime settings; this instance's own settings
			// are not used.
			return new TextInputFieldFactory(fieldSettings);
		}

		public Control CreateControl()
		{
			return new TextInputFieldEditor(m_settings);
		}
	}

	public class TextInputFieldEditor : TextBox, IInputFieldEditor
	{
		private readonly InputFieldRuntimeSettings m_settings;

		public TextInputFieldEditor(InputFieldRuntimeSettings settings)
		{
			m_settings = settings;
			// The box opens with the reaction's default text.
			Text = settings.InputField.GetDefaultValue();
		}

		public void Commit()
		{
			// The text is passed as typed; any parsing happens in OnCommit.
			m_settings.InputField.OnCommit(Text);
		}
	}

	/// <summary>
	/// A date and time picker for date values.
	/// </summary>
	public class DateTimeInputFieldFactory : IInputFieldFactory
	{
		private readonly InputFieldRuntimeSettings m_settings;

		public DateTimeInputFieldFactory()
		{
		}

		private DateTimeInputFieldFactory(InputFieldRuntimeSettings settings)
		{
			m_settings = settings;
		}

		public bool CanCreate(InputFieldRuntimeSettings fieldSettings)
		{
			// Only a DateTime attribute value gets the picker.
			return fieldSettings.InputField.GetAttributeValue().ValueType == AttributeValue.TypeCode.DateTime;
		}

		public IInputFieldFactory CreateCopy(InputFieldRuntimeSettings fieldSettings)
		{
			return new DateTimeInputFieldFactory(fieldSettings);
		}

		public Control CreateControl()
		{
			return new DateTimeInputFieldEditor(m_settings);
		}
	}

	public class DateTimeInputFieldEditor : DateTimePicker, ICalendarInputFieldEditor
	{
		private readonly InputFieldRuntimeSettings m_settings;

		public DateTimeInputFieldEditor(InputFieldRuntimeSettings settings)
		{
			m_settings = settings;
			Format = DateTimePickerFormat.Custom;
			// The picker shows the current culture's full date and time pattern.
			CustomFormat = CultureInfo.CurrentCulture.DateTimeFormat.FullDateTimePattern;
			Value = settings.InputField.GetDefaultAttributeValue().AsDateTime;
		}

		public void Commit()
		{
			// ToUniversalTime treats the picker's value as local time unless its Kind is Utc, so
			// the committed value is shifted by the local offset.
			m_settings.InputField.OnCommit(Value.ToUniversalTime());
		}
	}
}
