/*
 * Holds one named storage connection (its connection string, description, provider type and Guid
 * identity) and tracks unsaved edits through IsDirty. Property setters raise IsDirty only when the
 * new value differs from the stored one, so assigning the same value again leaves the flag alone.
 * The object round-trips through ISerializable: GetObjectData writes a version number plus every
 * field, and the serialization constructor reads them back when the version matches. Clone returns
 * a copy with the flag cleared, so edits to the copy are tracked apart from the source.
 */
using System;
using System.Runtime.Serialization;
using Ralvatix.Tools;
using Ralvatix.Tools.Utilities;


namespace Ralvatix.ObjectModel.ConnectionManaging
{
    [Serializable]
    public class StorageConnection : ISerializable, IDirtyState
    {
        #region constant section
        /// <summary>
        /// Written under the Version key by GetObjectData; the serialization constructor reads the
        /// other fields only when the stored number equals this.
        /// </summary>
        private const int VERSION = 1;
        #endregion

        #region provate fields

        private string m_name;
        private string m_connectionString;
        private string m_description;
        /// <summary>
        /// Each ordinary constructor assigns a fresh Guid here, while deserialization and the Id
        /// setter take the value from outside.
        /// </summary>
        private Guid m_id;
        private ProviderType m_providerType;

        #endregion

        #region constructors

        /// <summary>
        /// Needs only a non-empty name; connection string and description start empty, the provider
        /// type takes its default and a new Id is generated.
        /// </summary>
        public StorageConnection(string name)
        {
            Constraints.CheckNotNullOrEmpty(name, "name");

            m_name = name;
            m_connectionString = string.Empty;
            m_description = string.Empty;
            m_providerType = ProviderType.PostgreSql;  // default
            m_id = Guid.NewGuid();
        }

        /// <summary>
        /// Name and connection string must be non-empty, but description is stored as given, null
        /// included.
        /// </summary>
        public StorageConnection(string name, string connectionString, string description, ProviderType providerType)
        {
            Constraints.CheckNotNullOrEmpty(name, "name");
            Constraints.CheckNotNullOrEmpty(connectionString, "connectionString");
            Constraints.CheckNotNull(providerType, "providerType");
            m_name = name;
            m_connectionString = connectionString;
            m_description = description;
            m_providerType = providerType;
            m_id = Guid.NewGuid();

        }

        #endregion

        #region serialization constructor

        /// <summary>
        /// Reads back the keys GetObjectData writes. When the stored version differs, no field is
        /// read, so all stay at their type defaults (null strings, Guid.Empty).
        /// </summary>
        public StorageConnection(SerializationInfo info, StreamingContext context)
        {
            int version = info.GetInt32("Version");
            if (version == VERSION)
            {
                m_name = info.GetString("Name");
                m_connectionString = info.GetString("ConnectionString");
                m_description = info.GetString("Description");
                m_providerType = SerializationUtilities.GetValueOrDefault(info, "ProviderType", ProviderType.PostgreSql);  // most probably a connection serialized into setting.dat without this field (from old ver)
                m_id = (Guid)info.GetValue("Id", typeof(Guid));
            }
        }

        #endregion

        #region public Methods

        /// <summary>
        /// IsDirty is not written, so an object rebuilt by the serialization constructor starts
        /// with the flag false.
        /// </summary>
        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            info.AddValue("Version", VERSION);
            info.AddValue("Name", m_name);
            info.AddValue("ConnectionString", m_connectionString);
            info.AddValue("Description", m_description);
            info.AddValue("ProviderType", m_providerType);
            info.AddValue("Id", m_id);
        }

        #endregion

        #region public Properties

        public string Name
        {
            get { return m_name; }
            set 
            {
                // A null or empty name is refused before the comparison; an equal name then
                // returns early without marking the object dirty.
                Constraints.ParameterNotNullOrEmpty(value, "Name");
                if (m_name==value)
                    return;
                m_name = value; 
                IsDirty=true;
            }
        }

        public Guid Id
        {
            get { return m_id; }
            set
            {
                // Guid.Empty is refused even when it equals the current value.
                Constraints.NotEmptyGuid(value, "Id");
                if (m_id == value)
                    return;
                m_id = value; 
                IsDirty = true;
            }
        }

        public string ConnectionString
        {
            get { return m_connectionString; }
            set
            {
                // Unlike Name, any value is accepted here, including null or empty.
                if (m_connectionString == value)
                    return;
                m_connectionString = value; 
                IsDirty = true;
            }
        }

        public string Description
        {
            get { return m_description; }
            set
            {
                if (m_description == value)
                    return;
                m_description = value; 
                IsDirty = true;
            }
        }

        /// <summary>
        /// Flattens the description to one line by replacing each Environment.NewLine with "; ",
        /// e.g. lines "a" and "b" become "a; b"; a null or empty description yields an empty
        /// string.
        /// </summary>
        public string DescriptionAsString
        {
            get
            {
                if (!string.IsNullOrEmpty(m_description))
                    return m_description.Replace(Environment.NewLine, "; ");
                else
                    return string.Empty;
            }
        }


        public ProviderType ProviderType
        {
            get { return m_providerType; }
            set
            {
                if (m_providerType == value)
                    return;
                m_providerType = value;
                IsDirty = true;
            }
        }


        /// <summary>
        /// Raised by the setters on a real change; within this class it is reset only on a clone.
        /// </summary>
        public bool IsDirty { get; set; }


        #endregion

        #region cloning

        public StorageConnection Clone()
        {
            // MemberwiseClone copies every field, m_id included, so the clone carries the same Id
            // as its source.
            StorageConnection clone = (StorageConnection)MemberwiseClone();
            clone.IsDirty = false;
            return clone;
        }

        #endregion
    }
}
