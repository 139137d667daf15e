/*
 * Locator for one property of a combined condition, made from a CombinedConditionLocator and a
 * property name. Context type and validity come from the inner locator. Finding returns the inner
 * locator itself, and converting to an absolute or relative path rebuilds the locator around the
 * located entity with the same property. Hint, script and display names join the condition's names
 * with the property's display name taken from AlarmCondition. The locator serialises both ways,
 * and the custom form carries version 1.
 */
using System;
using System.Globalization;
using System.Reflection;
using System.Runtime.Serialization;
using System.Security.Permissions;
using System.Text.RegularExpressions;
using Ralvatix.ObjectModel.ConditionManaging;
using Ralvatix.ObjectModel.Resources;
using Ralvatix.Tools.Alarms;
using Ralvatix.Tools.Binding;
using Ralvatix.Tools.CustomSerialize;
using Ralvatix.Tools.Utilities;

namespace Ralvatix.ObjectModel.Binding
{
	[Serializable]
	public sealed class CombinedConditionPropertyLocator : Locator
	{
		readonly string m_propertyName;
		readonly CombinedConditionLocator m_conditionLocator;

		#region .ctors

		/// <summary>
		/// Private; the static Load methods construct through it and then call Initialize, which a
		/// caller must not skip.
		/// </summary>
		private CombinedConditionPropertyLocator(
			CombinedConditionLocator conditionLocator
			, string propertyName
			, PathType pathType)
			: base(pathType)
		{
			Constraints.CheckNotNullOrEmpty(propertyName, "propertyName");
			Constraints.CheckNotNull(conditionLocator, "conditionLocator");

			this.m_conditionLocator = conditionLocator;
			this.m_propertyName = propertyName;
		}

		// Deserialization constructor.
		private CombinedConditionPropertyLocator(SerializationInfo info, StreamingContext context)
			: base(info, context)
		{
			// Keys match those written in GetObjectData.
			this.m_propertyName = info.GetString("PropertyName");
			this.m_conditionLocator = (CombinedConditionLocator)info.GetValue("ConditionLocator", typeof(CombinedConditionLocator));
		}

		// Deserialization constructor.
		internal CombinedConditionPropertyLocator(ICustomDeserializer deserializer)
			: base(deserializer)
		{
			// Only version 1 is read; any other value throws NotImplementedException.
			int version = deserializer.ReadInt32();
			if (version == 1)
			{
				this.m_propertyName = deserializer.ReadString();
				this.m_conditionLocator = deserializer.ReadRegisteregObject<CombinedConditionLocator>();
			}
			else
			{
				throw new NotImplementedException(string.Format(CultureInfo.CurrentUICulture, Strings.UnknownSerializeVersion, version));
			}
		}
		#endregion

		#region public props

		public string PropertyName
		{
			get
			{
				return m_propertyName;
			}
		}

		public CombinedConditionLocator CombinedConditionLocator
		{
			get
			{
				return m_conditionLocator;
			}
		}
		#endregion

		#region Overriden Locator Members
		public override Type ValidContextType
		{
			get
			{
				return m_conditionLocator.ValidContextType;
			}
		}

		public override bool CheckValid(object context)
		{
			return m_conditionLocator.CheckValid(context);
		}

		/// <summary>
		/// The type comes from the same-named public property on CombinedAlaramCondition; the
		/// context is not used.
		/// </summary>
		public override Type GetObjectType(object context)
		{
			PropertyInfo prop = typeof(CombinedAlaramCondition).GetProperty(m_propertyName);

			return prop.PropertyType;
		}

		// ISerializable Members

		[SecurityPermissionAttribute(SecurityAction.Demand, SerializationFormatter = true)]
		public override void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			base.GetObjectData(info, context);

			info.AddValue("PropertyName", m_propertyName);
			info.AddValue("ConditionLocator", m_conditionLocator);
		}

		// ICustomSerializable Members
		public override void Serialize(ICustomSerializer serializer)
		{
			base.Serialize(serializer);

			serializer.Write(1);
			serializer.Write(m_propertyName);
			serializer.Write(m_conditionLocator);
		}

		// Implementation methods.
		public override bool Equals(object obj)
		{
			// base.Equals must reject objects of another type before the cast. Property names are
			// then compared by exact ordinal equality.
			if (!base.Equals(obj))
			{
				return false;
			}
			CombinedConditionPropertyLocator other = (CombinedConditionPropertyLocator)obj;
			if (!this.m_conditionLocator.Equals(other.m_conditionLocator))
			{
				return false;
			}
			return this.m_propertyName.Equals(other.m_propertyName);
		}
		public override int GetHashCode()
		{
			// XOR of the base, inner-locator and name hashes, so locators that are equal hash
			// alike.
			return base.GetHashCode() ^ this.m_conditionLocator.GetHashCode() ^ this.m_propertyName.GetHashCode();
		}

		protected override object FindAbsolute(object context)
		{
			return FindRelative(context);
		}

		protected override object FindRelative(object context)
		{
			// The result is the inner locator, not a condition. ConvertToAbsoluteImpl and
			// ConvertToRelativeImpl cast it back to CombinedConditionLocator.
			return this.m_conditionLocator;
		}
		protected override Locator ConvertToAbsoluteImpl(object locatedEntity, object context)
		{
			return Load((CombinedConditionLocator)locatedEntity, this.PropertyName, PathType.Absolute);
		}
		protected override Locator ConvertToRelativeImpl(object locatedEntity, object context)
		{
			return Load((CombinedConditionLocator)locatedEntity, this.PropertyName, PathType.Relative);
		}

		public override string GetHintPathFromItem(object locatedEntity, object context)
		{
			// A null or empty condition hint is returned unchanged. Otherwise a hint "Area.Valve"
			// and a display name "Acknowledged" give "Area.Valve.Acknowledged".
			string conditionHint = this.m_conditionLocator.GetHintPath(context);

			if (string.IsNullOrEmpty(conditionHint))
				return conditionHint;
			return string.Format(CultureInfo.InvariantCulture, "{0}.{1}", conditionHint, GetDisplayName(this.m_propertyName));
		}
		public override string GetNameForScript(object context)
		{
			string conditionName = this.m_conditionLocator.GetNameForScript(context);
			string propertyName = GetDisplayName(this.m_propertyName);

			// Each run of whitespace becomes one underscore: "Pump 1" with "Active  Sub" gives
			// "Pump 1_Active  Sub" and then "Pump_1_Active_Sub".
			string name = string.Format("{0}_{1}", conditionName, propertyName);
			Regex regex = new Regex(@"\s+");
			string result = regex.Replace(name, "_");

			return result;
		}

		public override string GetName(object context)
		{
			string propertyName = GetDisplayName(this.m_propertyName);

			return propertyName;
		}
		/// <summary>
		/// Looks up the property on AlarmCondition. It uses the first LDisplayNameAttribute
		/// declared on that property, since inherit is false, or else the property's own name. A
		/// name with no matching property is returned as given.
		/// </summary>
		static string GetDisplayName(string name)
		{
			PropertyInfo prop = typeof(AlarmCondition).GetProperty(name);
			if (prop != null)
			{
				string displayName = prop.Name;
				object[] attrs = prop.GetCustomAttributes(typeof(LDisplayNameAttribute), false);
				if (attrs.Length > 0)
				{
					displayName = ((LDisplayNameAttribute)attrs[0]).DisplayName;
				}
				return displayName;
			}
			return name;
		}
		#endregion

		#region public static methods

		internal static object Load(ICustomDeserializer deserializer)
		{
			CombinedConditionPropertyLocator locator = new CombinedConditionPropertyLocator(deserializer);
			return locator;
		}

		/// <summary>
		/// Used by the path conversions to keep the requested path type; Initialize receives the
		/// inner locator as the located entity.
		/// </summary>
		internal static CombinedConditionPropertyLocator Load(CombinedConditionLocator conditionLocator, string propertyName, PathType pathType)
		{
			CombinedConditionPropertyLocator locator = new CombinedConditionPropertyLocator(conditionLocator, propertyName, pathType);
			locator.Initialize(conditionLocator, null, pathType);
			return locator;
		}
		/// <summary>
		/// Always creates a relative locator.
		/// </summary>
		public static CombinedConditionPropertyLocator Load(CombinedConditionLocator conditionLocator, string propertyName)
		{
			CombinedConditionPropertyLocator locator = new CombinedConditionPropertyLocator(conditionLocator, propertyName, PathType.Relative);
			locator.Initialize(conditionLocator, null, PathType.Relative);
			return locator;
		}
		#endregion
	}
}
