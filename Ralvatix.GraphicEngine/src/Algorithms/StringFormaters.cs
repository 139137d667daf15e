// Missing from the first commit: the formatters of the value-to-text animation and its table rows,
// written from AlgorithmBasicTransformString and AlgorithmBasicTransformStringAddedControl.
using System;
using System.Globalization;
using System.Runtime.Serialization;
using System.Windows.Forms;
using Ralvatix.Tools;
using Ralvatix.Tools.CustomSerialize;

namespace Ralvatix.GraphicEngine.Algorithms.StringFormaters
{
	/// <summary>
	/// Shows the value as it is.
	/// </summary>
	[Serializable]
	public class GeneralFormater : ICloneable, ICustomSerializable
	{
		[NonSerialized]
		private Control m_tuningControl;

		[field: NonSerialized]
		public event EventHandler FormatterChange;

		public virtual string Format(string value)
		{
			return value;
		}

		/// <summary>Panel editing the formatter's settings (empty for the general one).</summary>
		public Control TuningControl
		{
			get { return m_tuningControl ?? (m_tuningControl = CreateTuningControl()); }
		}

		protected virtual Control CreateTuningControl()
		{
			return new Panel { Height = 0 };
		}

		protected void OnFormatterChange()
		{
			if (FormatterChange != null)
			{
				FormatterChange(this, EventArgs.Empty);
			}
		}

		public virtual void Serialize(ICustomSerializer serializer)
		{
		}

		public virtual void Deserialize(ICustomDeserializer deserializer)
		{
		}

		public virtual object Clone()
		{
			GeneralFormater clone = (GeneralFormater) MemberwiseClone();
			clone.m_tuningControl = null;
			clone.FormatterChange = null;
			return clone;
		}

		public override string ToString()
		{
			return "General";
		}
	}

	/// <summary>
	/// Shows a number with a set count of decimal places.
	/// </summary>
	[Serializable]
	public class NumericFormater : GeneralFormater
	{
		private int m_decimalPlaces = 2;

		public int DecimalPlaces
		{
			get { return m_decimalPlaces; }
			set
			{
				m_decimalPlaces = value;
				OnFormatterChange();
			}
		}

		public override string Format(string value)
		{
			double number;
			if (double.TryParse(value, NumberStyles.Float, CultureInfo.CurrentCulture, out number))
			{
				return number.ToString("F" + m_decimalPlaces, CultureInfo.CurrentCulture);
			}
			return value;
		}

		protected override Control CreateTuningControl()
		{
			NumericUpDown places = new NumericUpDown { Minimum = 0, Maximum = 15, Value = m_decimalPlaces };
			places.ValueChanged += delegate { DecimalPlaces = (int) places.Value; };
			return places;
		}

		public override void Serialize(ICustomSerializer serializer)
		{
			serializer.Write(m_decimalPlaces);
		}

		public override void Deserialize(ICustomDeserializer deserializer)
		{
			m_decimalPlaces = deserializer.ReadInt32();
		}

		public override string ToString()
		{
			return "Numeric";
		}
	}

	/// <summary>
	/// One row of a value-to-text table: an input condition and the text shown.
	/// </summary>
	[Serializable]
	public class InOutValuePair
	{
		public InOutValuePair()
			: this(new AttributeValue(AttributeValue.TypeCode.String), new AttributeValue(AttributeValue.TypeCode.String))
		{
		}

		public InOutValuePair(AttributeValue inValue, AttributeValue outValue)
		{
			InValue = inValue;
			OutValue = outValue;
		}

		public AttributeValue InValue { get; set; }

		public AttributeValue OutValue { get; set; }
	}

	[Serializable]
	public class InOutValuePairCollection : System.Collections.ObjectModel.Collection<InOutValuePair>
	{
	}
}
