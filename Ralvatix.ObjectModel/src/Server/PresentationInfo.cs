/*
 * Snapshots a presentation's name, runtime type, full name and security objects into a
 * serializable value. Identity is the name plus the runtime type only, so two snapshots that
 * differ in FullName or SecurityObjects still compare and hash equal.
 */
using System;
using Ralvatix.ObjectModel.PresentationManaging;
using Ralvatix.Tools;
using Ralvatix.Tools.Security;
using Ralvatix.Tools.Utilities;

namespace Ralvatix.ObjectModel.Server
{
	[Serializable]
	public struct PresentationInfo : IEquatable<PresentationInfo>
	{
		#region Fields

		readonly string m_name;
		readonly Type m_type;
		readonly string m_fullName;

		readonly SecurityObjectCollection m_securityObjects;

		#endregion

		#region Constructors

		public PresentationInfo(IPresentation presentation)
		{
			Constraints.CheckNotNull(presentation, "presentation");

			m_name = presentation.Name;
			// The concrete runtime type of the object passed in, not the IPresentation interface,
			// so two presentations of different classes that share a name stay distinct.
			m_type = presentation.GetType();
			m_fullName = presentation.FullName;

			m_securityObjects = presentation.SecurityObjects;
		}

		#endregion

		#region IEquatable<PresentationInfo> Members

		public bool Equals(PresentationInfo other)
		{
			// The static two-argument Equals tolerates null on either side, so a default instance
			// equals another default instance.
			return string.Equals(m_name, other.m_name) && Equals(m_type, other.m_type);
		}

		#endregion

		#region Object Members

		public override int GetHashCode()
		{
			// Null members add 0, matching the null-tolerant Equals above.
			return (m_name != null ? m_name.GetHashCode() : 0) ^ (m_type != null ? m_type.GetHashCode() : 0);
		}

		public override bool Equals(object obj)
		{
			return obj is PresentationInfo && Equals((PresentationInfo)obj);
		}

		#endregion

		#region Operators

		public static bool operator ==(PresentationInfo right, PresentationInfo left)
		{
			return right.Equals(left);
		}

		public static bool operator !=(PresentationInfo right, PresentationInfo left)
		{
			return !right.Equals(left);
		}

		#endregion

		#region Properties

		public string Name
		{
			get { return m_name; }
		}

		public Type PresentationType
		{
			get { return m_type; }
		}

		public string FullName
		{
			get { return m_fullName; }
		}

		public SecurityObjectCollection SecurityObjects
		{
			get { return m_securityObjects; }
		}

		#endregion
	}
}
