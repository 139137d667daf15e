/*
 * A serializable, cloneable alarm sub-condition holding a name, definition, severity, description,
 * enabled flag and numeric group.
 */
namespace Ralvatix.Clients.OPCAEClient.AEAPI
{
	#region Using Directives

	using System;
	using System.ComponentModel;

	using Ralvatix.Tools.Alarms;

	#endregion

	[Serializable]
	public class SubCondition : IAlarmSubCondition, ICloneable
	{
		#region IAlarmSubCondition Members

		public string Name { get; set; }
		public string Definition { get; set; }
		public int Severity { get; set; }
		public string Description { get; set; }
		public bool Enabled { get; set; }
		public int GroupId { get; set; }

		/// <summary>
		/// The group name is GroupId written in decimal, so 12 gives "12".
		/// </summary>
		public string GetGroupName()
		{
			return GroupId.ToString();
		}

		#endregion

		#region Overridden Methods

		public override string ToString()
		{
			return Name;
		}

		#endregion

		#region ICloneable Members

		/// <summary>
		/// Shallow copy; every member is a value type or an immutable string, so the copy is
		/// independent.
		/// </summary>
		public virtual object Clone()
		{
			return MemberwiseClone();
		}

		#endregion
	}
}
