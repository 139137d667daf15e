/*
 * Holds only the name of an alarm sub-condition, so an argument's default value can point to a
 * sub-condition and be serialized as one "SubConditionName" string. The private constructor reads
 * back exactly what GetObjectData writes, and both reject a null info.
 */
using System;
using System.Data;
using Ralvatix.Tools.Utilities;

namespace Ralvatix.ObjectModel.ConditionManaging.ConditionScriptHandlers
{
	[Serializable]
	internal sealed class ArgumentSubConditionWrapper : System.Runtime.Serialization.ISerializable
	{
		public ArgumentSubConditionWrapper(AlarmSubConditionType subCondition)
		{
			Constraints.CheckNotNull(subCondition, "subCondition");

			// Only the name is kept; the sub-condition object is not referenced after
			// construction.
			SubConditionName = subCondition.Name;
		}

		public void GetObjectData(System.Runtime.Serialization.SerializationInfo info,
			System.Runtime.Serialization.StreamingContext context)
		{
			Constraints.CheckNotNull(info, "info");

			info.AddValue("SubConditionName", SubConditionName);
		}

		private ArgumentSubConditionWrapper(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
		{
			Constraints.CheckNotNull(info, "info");

			SubConditionName = info.GetString("SubConditionName");
		}

		public string SubConditionName { get; private set; }
	}
}
