/*
 * Holds one binding's description: the binder, its value type code, a default value, a name, an
 * alias and a start-script flag, all set once by the constructors and read through properties.
 * Equality and hashing are value-based over all six fields, so two instances built from equal
 * arguments compare equal.
 */
namespace Ralvatix.Tools.Binding
{
	public struct ObjectBinderExtendedProperties
	{
		public ObjectBinder Binder => this.m_binder;

		public AttributeValue.TypeCode TypeCode => this.m_typeCode;

		public AttributeValue DefaultValue => this.m_defaultValue;

		public string Name => this.m_name;

		public string NameAlias => this.m_nameAlias;

		public bool IsStartScript => this.m_isStartScript;

		/// <summary>
		/// Chains to the full constructor with isStartScript set to false.
		/// </summary>
		public ObjectBinderExtendedProperties(ObjectBinder binder, AttributeValue.TypeCode typeCode, AttributeValue defaultValue, string name, string nameAlias) : this(binder, typeCode, defaultValue, name, nameAlias, false)
		{
		}

		public ObjectBinderExtendedProperties(ObjectBinder binder, AttributeValue.TypeCode typeCode, AttributeValue defaultValue, string name, string nameAlias, bool isStartScript)
		{
			m_binder = binder;
			m_typeCode = typeCode;
			m_defaultValue = defaultValue;
			m_name = name;
			m_nameAlias = nameAlias;
			m_isStartScript = isStartScript;
		}

		public override bool Equals(object obj)
		{
			// Objects of any other type, including null, give false; a matching boxed struct is
			// unboxed and compared field by field through ==.
			return obj is ObjectBinderExtendedProperties objectBinderExtendedProperties && (this == objectBinderExtendedProperties);
		}

		public override int GetHashCode()
		{
			// XOR of the six field hashes keeps the result consistent with ==, since instances
			// that compare equal produce equal hashes.
			return this.m_binder.GetHashCode() ^ this.m_typeCode.GetHashCode() ^ this.m_defaultValue.GetHashCode() ^ this.m_name.GetHashCode() ^ this.m_nameAlias.GetHashCode() ^ this.m_isStartScript.GetHashCode();
		}

		public static bool operator ==(ObjectBinderExtendedProperties left, ObjectBinderExtendedProperties right)
		{
			// The names are compared with string.Equals, which is ordinal and case-sensitive, and
			// the default values use AttributeValue's own == operator.
			if (left.m_binder.Equals((object)right.m_binder) && left.m_typeCode == right.m_typeCode && left.m_defaultValue == right.m_defaultValue && left.m_name.Equals(right.m_name) && left.m_nameAlias.Equals(right.m_nameAlias))
			{
				return left.m_isStartScript.Equals(right.m_isStartScript);
			}

			return false;
		}

		public static bool operator !=(ObjectBinderExtendedProperties left, ObjectBinderExtendedProperties right)
		{
			return !(left == right);
		}

		private readonly ObjectBinder m_binder;
		private readonly AttributeValue.TypeCode m_typeCode;
		private AttributeValue m_defaultValue;
		private readonly string m_name;
		private readonly string m_nameAlias;
		private readonly bool m_isStartScript;
	}
}
