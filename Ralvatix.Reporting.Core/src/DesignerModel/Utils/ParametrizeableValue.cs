/*
 * Holds a value of struct type T that is either a literal or an expression string beginning with
 * '='. Strings are sorted by Init into one of three cases: empty, parseable as T through its
 * TypeConverter or Convert.ChangeType, or '='-prefixed; any other text throws ReportingException.
 * Init runs for the string constructor, the implicit string conversion and ReadXml. WriteXml
 * writes text that ReadXml can read back.
 */
using System;
using System.Xml.Serialization;
using System.Xml;
using System.Xml.Schema;
using System.ComponentModel;

using Ralvatix.Reporting.Core.Resources;

namespace Ralvatix.Reporting.Core.DesignerModel.Utils
{
	public struct ParametrizeableValue<T> : IXmlSerializable where T : struct
	{
		private T _value;
		/// <summary>
		/// True when _value holds a literal. When false, _expression holds the text, which may be
		/// empty.
		/// </summary>
		private bool _isValue;
		private string _expression;

		#region ctors

		public ParametrizeableValue(T value)
		{
			_value = value;
			_isValue = true;
			_expression = string.Empty;

		}

		public ParametrizeableValue(string stringValue)
		{
			// Assigning a default instance first sets every field, which a struct constructor must
			// do before it can call an instance method such as Init.
			this = new ParametrizeableValue<T>();
			Init(stringValue);
		}

		private void Init(string stringValue)
		{
			// Order matters: null or empty gives an empty expression, then a parse as T is tried,
			// and only text that fails to parse and starts with '=' becomes an expression. For
			// int, "12" stores 12 and "=Fields.X" stores the expression.
			if (string.IsNullOrEmpty(stringValue))
			{
				_value = default(T);
				_isValue = false; 
				_expression = string.Empty;
			}
			else if (TryParseValue(stringValue, out _value))
			{
				_isValue = true;
				_expression = string.Empty;
			}
			else if (stringValue[0] == '=')
			{
				_isValue = false;
				_expression = stringValue;
			}
			else
			{
				throw new ReportingException(string.Format(Strings.InvalidStringPresentationForType, typeof(T).FullName));
			}
		}
		#endregion

		#region Properties

		/// <summary>
		/// Empty means no literal and no expression text, or a literal equal to default(T). For
		/// int, a stored 0 counts as empty.
		/// </summary>
		public bool IsEmpty
		{
			get
			{
				if ( (_isValue) || (!String.IsNullOrEmpty(_expression)) )
				{
					if (_isValue)
					{
						return (_value.Equals(default(T)));
					}
					return false;
				}
				return true;
			}
		}

		public bool IsExpression
		{
			// Also true for an empty instance, because a null or empty string leaves _isValue
			// false.
			get { return !_isValue; }
		}

		public string Expression
		{
			get { return _expression; }
		}

		public Nullable<T> Value
		{
			get { return _isValue ? new Nullable<T>(_value) : null; }
		}
		#endregion

		#region Overrides
		public override string ToString()
		{
			return _isValue ? _value.ToString() : _expression;
		}

		public override bool Equals(object obj)
		{
			return obj is ParametrizeableValue<T> ? this == (ParametrizeableValue<T>)obj : base.Equals(obj);
		}

		public override int GetHashCode()
		{
			return (ToString() ?? string.Empty).GetHashCode();
		}

		/// <summary>
		/// A literal and an expression are never equal, even when their ToString text matches.
		/// </summary>
		public static bool operator ==(ParametrizeableValue<T> left, ParametrizeableValue<T> right)
		{
			if(left._isValue && right._isValue)
			{
				return left._value.Equals(right._value);
			}
			else if(!left._isValue && !right._isValue)
			{
				return left._expression == right._expression;
			}
			return false;
		}

		public static bool operator !=(ParametrizeableValue<T> left, ParametrizeableValue<T> right)
		{
			return !(left == right);
		}

		#endregion

		#region Implicit Operators
		public static implicit operator ParametrizeableValue<T>(T value)
		{
			return new ParametrizeableValue<T>(value);
		}

		public static implicit operator ParametrizeableValue<T>(string value)
		{
			return new ParametrizeableValue<T>(value);
		}
		#endregion

		#region IXmlSerializable Members

		public XmlSchema GetSchema()
		{
			// Actually this method returns null.
			// See CLR help topic IXmlSerializable interface: http://msdn.microsoft.com/en-us/library/system.xml.serialization.ixmlserializable.aspx
			return null;
		}

		public void ReadXml(XmlReader reader)
		{
			Init(reader.ReadString());
		}

		/// <summary>
		/// Enum values are written by name so that ReadXml can turn them back through Init. An
		/// expression is written as its raw text.
		/// </summary>
		public void WriteXml(XmlWriter writer)
		{
			if (_isValue)
			{
				IXmlSerializable custom = _value as IXmlSerializable;
				if(custom != null)
				{
					custom.WriteXml(writer);				
				}
				else if (typeof(T).IsEnum)
				{
					writer.WriteString(_value.ToString());
				}
				else
				{
					writer.WriteValue(_value);
				}
			}
			else
			{
				writer.WriteValue(_expression);
			}
		}

		#endregion

		/// <summary>
		/// Only FormatException and InvalidCastException count as a failed parse. Any other
		/// exception from the conversion propagates out of Init.
		/// </summary>
		private static bool TryParseValue(string stringValue, out T value)
		{
			value = new T();
			try
			{
				TypeConverter converter;
				if (((converter = TypeDescriptor.GetConverter(value.GetType())) != null) && converter.CanConvertFrom(typeof(string)))
				{
					value = (T)converter.ConvertFromString(stringValue);
				}
				else
				{
					value = (T)Convert.ChangeType(stringValue, typeof(T));
				}
			}
			catch (FormatException)
			{
				return false;
			}
			catch (InvalidCastException)
			{
				return false;
			}
			return true;
		}
	}
}
