// Missing from the first commit: the value types of the combinations tables, the string and
// visibility logics beside LogicColor/LogicBrush, written from Logics, Sets and CombinationsTable.
using System;
using System.Runtime.Serialization;
using System.Security.Permissions;
using Ralvatix.Tools.Utilities;

namespace Ralvatix.GraphicEngine.Algorithms
{
	/// <summary>
	/// Kind of value a combinations table gives.
	/// </summary>
	public enum CombinationsTableValueType
	{
		/// <summary>
		/// LogicString constructors set LogicValueType to String and LogicVisibility constructors
		/// set it to Visibility.
		/// </summary>
		String,
		Color,
		Brush,
		Visibility
	}

	/// <summary>
	/// One cell of a logic: the expression's required value.
	/// </summary>
	[Serializable]
	public enum Set
	{
		/// <summary>
		/// NotDef is the first member, so it is the value of any Set field that was never assigned.
		/// </summary>
		NotDef,
		True,
		False
	}

	/// <summary>
	/// Logic giving a string.
	/// </summary>
	[Serializable]
	public class LogicString : Logic, ICloneable
	{
		/// <summary>
		/// Backing field of StringValue; serialization and Clone read it directly.
		/// </summary>
		internal string LogicStringValue;

		/// <summary>
		/// A new logic holds an empty string, not null.
		/// </summary>
		public LogicString()
		{
			LogicValueType = CombinationsTableValueType.String;
			LogicStringValue = string.Empty;
		}

		public LogicString(string name, Sets sets, string value)
			: base(name, sets)
		{
			LogicValueType = CombinationsTableValueType.String;
			LogicStringValue = value;
		}

		/// <summary>
		/// The base constructor reads the name and sets first; if the key is absent the field stays
		/// null, unlike the empty string of the default constructor.
		/// </summary>
		protected LogicString(SerializationInfo info, StreamingContext context)
			: base(info, context)
		{
			if (SerializationUtilities.IsValueExists("LogicStringValue", info))
				LogicStringValue = info.GetString("LogicStringValue");
		}

		[SecurityPermission(SecurityAction.Demand, SerializationFormatter = true)]
		public override void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			// The base entries are written first, then the value under the same key the
			// serialization constructor checks for.
			base.GetObjectData(info, context);
			info.AddValue("LogicStringValue", LogicStringValue);
		}

		public object Clone()
		{
			// Clone goes through the three-argument constructor, so LogicValueType is set to
			// String again on the copy.
			return new LogicString(LogicName, LogicSets, LogicStringValue);
		}

		public string StringValue
		{
			get { return LogicStringValue; }
			set { LogicStringValue = value; }
		}
	}

	/// <summary>
	/// Logic giving a visibility.
	/// </summary>
	[Serializable]
	public class LogicVisibility : Logic, ICloneable
	{
		internal VisibilityX LogicVisibilityValue;

		public LogicVisibility()
		{
			LogicValueType = CombinationsTableValueType.Visibility;
			// The default value is a VisibilityX built with its parameterless constructor.
			LogicVisibilityValue = new VisibilityX();
		}

		public LogicVisibility(string name, Sets sets, VisibilityX visibility)
			: base(name, sets)
		{
			LogicValueType = CombinationsTableValueType.Visibility;
			LogicVisibilityValue = visibility;
		}

		protected LogicVisibility(SerializationInfo info, StreamingContext context)
			: base(info, context)
		{
			// Only the integer parameter is stored, so the VisibilityX is rebuilt from that
			// number.
			if (SerializationUtilities.IsValueExists("LogicVisibilityValue", info))
				LogicVisibilityValue = new VisibilityX(info.GetInt32("LogicVisibilityValue"));
		}

		[SecurityPermission(SecurityAction.Demand, SerializationFormatter = true)]
		public override void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			base.GetObjectData(info, context);
			// A null value is written as VisibleParam.Always, so reading it back yields a
			// VisibilityX for Always rather than null.
			info.AddValue("LogicVisibilityValue", LogicVisibilityValue == null ? VisibleParam.Always : LogicVisibilityValue.Param);
		}

		public object Clone()
		{
			// The constructor stores the passed reference, so the clone and the original hold the
			// same VisibilityX object.
			return new LogicVisibility(LogicName, LogicSets, LogicVisibilityValue);
		}

		public VisibilityX VisibilityValue
		{
			get { return LogicVisibilityValue; }
			set { LogicVisibilityValue = value; }
		}
	}
}
