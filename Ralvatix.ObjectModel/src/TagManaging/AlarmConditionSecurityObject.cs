/*
 * Keeps a named set of security objects for an alarm condition and treats the condition as
 * protected whenever that set is non-empty. Replacing the set goes through an undo transaction,
 * marks the object dirty and raises ProtectionChanged only when the protected state flips.
 * Persistence writes a version, then the name, then the set, and reading restores them in that
 * same order.
 */
using System;
using System.ComponentModel;
using Ralvatix.Tools.CustomSerialize;
using Ralvatix.Tools.Security;
using Ralvatix.Tools.Utilities;
using FormsRes = Ralvatix.ObjectModel.Resources.Strings;
using Ralvatix.Tools.Collections;

namespace Ralvatix.ObjectModel.TagManaging
{
	public sealed class AlarmConditionSecurityObject : ISecurityObject, ICustomSerializable, ICloneable
	{
		/// <summary>
		/// Format version written first by Serialize; Deserialize reads the remaining fields only
		/// when it finds version 1.
		/// </summary>
		private const int Version = 1;

		#region Private Fields

		private SecurityObjectCollection m_securityObjects;

		#endregion //Private Fields

		#region Constructor

		public AlarmConditionSecurityObject()
		{
		}

		public AlarmConditionSecurityObject(string name)
			: this(name, new SecurityObjectCollection())
		{
		}

		/// <summary>
		/// The name must be non-empty, and a null collection becomes an empty one, so the object
		/// starts unprotected.
		/// </summary>
		public AlarmConditionSecurityObject(string name, SecurityObjectCollection securityObjectCollection)
		{
			Constraints.CheckNotNullOrEmpty(name, "name");

			Name = name;
			m_securityObjects = securityObjectCollection ?? new SecurityObjectCollection();
		}

		#endregion //Constructor

		#region Public Properties

		[Browsable(false)]
		public SecurityObjectCollection SecurityObjects
		{
			get { return m_securityObjects; }
			set
			{
				// The transaction is created with the current collection before it is replaced, so
				// it captures the old value.
				using (Ralvatix.Tools.UndoServices.Transaction transaction =
								Ralvatix.Tools.UndoServices.PropertyCommand<SecurityObjectCollection>.CreateTransaction(
								Ralvatix.Tools.UndoServices.UndoPolicy.Current,
								String.Format(FormsRes.SecuritySettingsChanged, "AlarmConditionSecurityObject"),
								this, "SecurityObjects", m_securityObjects))
				{
					// Protection is sampled before the swap so the event fires only on a change:
					// replacing an empty set with one holding two objects raises it, while
					// replacing two objects with three does not.
					bool b = IsProtected;

					m_securityObjects = value;

					if (b != IsProtected)
					{
						OnProtectionChanged();
					}

					IsDirty = true;

					// Commit only when a transaction was actually created.
					if (transaction != null)
					{
						transaction.Commit();
					}
				}
			}
		}

		[Browsable(false)]
		public bool ShowUnallowedMessage { get; set; }

		[Browsable(false)]
		public string Name { get; private set; }

		public bool IsDirty { get; set; }

		#endregion //Public Properties

		#region ISecurityObject Members

		public Type[] GetChildTypes()
		{
            return ProtectedTypesMap.Instance.GetChildTypes(GetType());
		}

		public void ResetChildSecurityObjects()
		{
		}

		[field: NonSerialized]
		public event EventHandler ProtectionChanged;

		[Browsable(false)]
		public bool IsProtected
		{
			// Protected means at least one security object is assigned.
			get { return m_securityObjects.Count > 0; }
		}

		#endregion //ISecurityObject Members

		#region Private Methods

		private void OnProtectionChanged()
		{
			// Copying the delegate to a local keeps an unsubscribe between the null check and the
			// call from causing a null invocation.
			EventHandler handler = ProtectionChanged;
			if (handler != null)
			{
				handler(this, EventArgs.Empty);
			}
		}

		#endregion //Private Methods

		#region ICustomSerializable Members

		/// <summary>
		/// The field order here must match the read order in Deserialize.
		/// </summary>
		public void Serialize(ICustomSerializer serializer)
		{
			serializer.Write(Version);
			serializer.Write(Name);
			CustomSerializerHelper.WriteObject(serializer, m_securityObjects);
		}

		public void Deserialize(ICustomDeserializer deserializer)
		{
			int version = deserializer.ReadInt32();
			Constraints.CheckVersion(version, Version);

			if (version == 1)
			{
				Name = deserializer.ReadString();
				// A fresh collection replaces the current one before it is filled from the stream.
				m_securityObjects = new SecurityObjectCollection();
				CustomSerializerHelper.ReadObject(deserializer, m_securityObjects);
			}
		}

		#endregion

		#region Constants

		public const string VisualizeCondition = "VisualizeCondition";

		#endregion //Constants

		#region ICloneable Members

		public object Clone()
		{
			// MemberwiseClone is shallow, so the clone shares the same SecurityObjects collection.
			// Clearing the event keeps the original's subscribers from hearing about the clone.
			AlarmConditionSecurityObject clone = (AlarmConditionSecurityObject)MemberwiseClone();
			clone.ProtectionChanged = null;
			return clone;
		}

		#endregion
	}
}
