using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using System.ComponentModel;
using System.Text.RegularExpressions;
using Ralvatix.Tools.CustomSerialize;
using Ralvatix.Tools;
using Ralvatix.Tools.DataSources;
using Ralvatix.Tools.Scripting;
using Ralvatix.ObjectModel.Resources;
using Ralvatix.Tools.Utilities;
using Ralvatix.Tools.UndoServices;
using Ralvatix.Tools.TreeWalking;
using Ralvatix.Tools.Scripting.Arguments;
using Ralvatix.Tools.Parameters;
using Ralvatix.ObjectModel.PresentationManaging;

namespace Ralvatix.ObjectModel.DataSources.ScriptDataSource
{
	/// <summary>Represents a data source descriptor for editing purposes
	/// </summary>
	[Serializable]
	[TrendSupport]
	public sealed class ScriptDataSourceDescriptor : DataSourceDescriptor, IArgumentHolder3, IScriptModuleClient
    {
        #region Fields
        private const int Version = 1;
        private DataTable m_dataTable;
		private TableColumn[] m_columns;
		private DataSourceScriptModule m_scriptModule;
        #endregion

        #region Constructor
        /// <summary>Instantiate an empty instance
        /// </summary>
		public ScriptDataSourceDescriptor(string name, bool isReadOnly, object owner)
			: base(name, isReadOnly)
		{
			Owner = owner;
			// Starts with an empty array, not null, so the Columns setter and QuerySchema can use
			// it.
			m_columns = new TableColumn[0];
			m_scriptModule = new DataSourceScriptModule { Client = this };
		}

		/// <summary>Instantiate an empty instance
		/// </summary>
		public ScriptDataSourceDescriptor(string name, bool isReadOnly)
			: this(name, isReadOnly, null)
		{
		}
        #endregion

		#region Serialize
		/// <summary>Constructor invoked during desializing instance
		/// </summary>
		public ScriptDataSourceDescriptor(ICustomDeserializer deserializer)
			: base(deserializer)
		{
			// Reads must follow the order Serialize writes: version, columns, then script module.
			Constraints.CheckVersion(deserializer.ReadInt32(), Version);
			List<TableColumn> columns = new List<TableColumn>();
			CustomSerializerHelper.ReadCollection<TableColumn>(deserializer, columns);
			m_columns = columns.ToArray();
			m_scriptModule = deserializer.ReadRegisteregObject<DataSourceScriptModule>();
		}

		/// <summary>Serializes current instance
		/// </summary>
		public override void Serialize(Ralvatix.Tools.CustomSerialize.ICustomSerializer serializer)
		{
			base.Serialize(serializer);
			// The deserializing constructor reads these back in this order; keep both in step.
			serializer.Write(Version);
			CustomSerializerHelper.WriteCollection<TableColumn>(serializer, m_columns);
			serializer.Write(m_scriptModule);
		}
		#endregion

		#region Events
		internal event EventHandler Removed;
		#endregion

		#region Public Properties
		/// <summary>Gets data source owner
		/// </summary>
		[Browsable(false)]
		public override object Owner
		{
			get;
			set;
		}

        /// <summary>Indicated whether the data source descriptor is dirty
        /// </summary>
        [Browsable(false)]
        public override bool IsDirty 
        {
            get
            {
                // The descriptor counts as dirty when either it or its script module has unsaved
                // changes.
                return base.IsDirty || m_scriptModule.IsDirty;
            }
            set
            {
                base.IsDirty = value;
                // The setter tolerates a missing script module.
                if (m_scriptModule != null)
                {
                    m_scriptModule.IsDirty = value;
                }
            }
        }
		#endregion

        #region Internal Properties
        /// <summary>Gets datasource script columns
        /// </summary>
        [Browsable(false)]
        internal TableColumn[] Columns
        {
            get
            {
                return m_columns;
            }
            set
            {
                Constraints.ParameterNotNull(value, "value");
				// Assigning columns equal to the current ones, by name and type, returns early, so
				// no undo entry, dirty flag or change notification is produced.
				if (ArrayUtilities.Equals(m_columns.ToList(), value.ToList()))
				{
					return;
				}
				// The transaction captures the current m_columns as the undo value, so it must be
				// created before the field is replaced.
				using (Transaction t = PropertyCommand<TableColumn[]>.CreateTransaction(UndoPolicy, StringUtilities.Format(Strings.ScriptDataSourceColumnsChanged, Name), this, "Columns", m_columns))
                {
                    m_columns = value;
                    // Drops the cached schema so the next QuerySchema builds it from the new
                    // columns.
                    m_dataTable = null;
					IsDirty = true;
					OnPropertyChanged("Columns");
                    // The transaction can be null; only a transaction that was created is
                    // committed.
                    if (t != null)
                    {
                        t.Commit();
                    }
                }
            }
        }
        #endregion

        #region Public Methods
        /// <summary>Creates data source instance
        /// </summary>
        public override DataSource CreateDataSource(IDataSourcesAndParametersRuntimeProvider dataRuntimeProvider)
        {
			// Owner must be a Presentation. Any other owner makes the cast throw.
			DataSourceScriptAssembly assembly = ((Presentation)Owner).DataSourcesScriptAssembly;
            return new ScriptDataSource(this, dataRuntimeProvider, assembly.GetDataSourceScript(Name));
        }

		/// <summary>Invoked when current object is added
		/// </summary>
		public override void OnAdded()
		{
			base.OnAdded();
			DataSourceScriptAssembly assembly = ((Presentation)Owner).DataSourcesScriptAssembly;
			// The script module is registered with the presentation's script assembly while this
			// descriptor is part of it.
			assembly.AddModule(ScriptModule);
		}

		/// <summary>Invoked when current object is removed
		/// </summary>
		public override void OnRemoved()
		{
			base.OnRemoved();
			DataSourceScriptAssembly assembly = ((Presentation)Owner).DataSourcesScriptAssembly;
			// The module is removed from the assembly before Removed subscribers are told.
			assembly.RemoveModule(ScriptModule);
			if (Removed != null)
			{
				Removed(this, EventArgs.Empty);
			}
		}

		/// <summary>Returns array with parameters names, whose values can be synchronized
		/// </summary>
		public override string[] GetExplotableParameters()
		{
            IDataSourcesAndParametersDescriptorsProvider dataParamProvider = Owner as IDataSourcesAndParametersDescriptorsProvider;
            var list = new List<string>(base.GetExplotableParameters());
            // When Owner is not a descriptors provider, every name from the script is kept.
            // Otherwise a name is kept only if the owner has a parameter descriptor for it.
            list.AddRange(GetUsingParameters().Where(param=>dataParamProvider == null || dataParamProvider.ParameterDescriptors[param] != null));
            return list.ToArray();
		}

        /// <summary>Returns parameter values collection that are used to obtain data source schema in GetSchema method
        /// </summary>
        protected override DataTable QuerySchema(ParameterValuesCollection parameters, bool fullRefresh)
        {
            // The table is built once and cached until Columns changes. It depends only on the
            // columns, so parameters and fullRefresh do not affect it.
            if (m_dataTable == null)
            {
                m_dataTable = new DataTable(TableName);
                m_dataTable.Columns.AddRange(m_columns.Select(item => item.Create()).ToArray());
            }
            return m_dataTable;
        }

        /// <summary>Return information about datasource
        /// </summary>
        public override string GetInfoExportToExcel()
        {
            DataTable table = QuerySchema();
            var sb = new System.Text.StringBuilder();
            sb.Append(table.TableName);
            sb.Append(Environment.NewLine);

            //print column info
            for (int i = 0; i < table.Columns.Count; i++)
            {
                sb.Append(table.Columns[i].ColumnName);
                sb.Append(Environment.NewLine);
            }
            return sb.ToString();
        }

		/// <summary>Final sequence of desiarilizing
		/// </summary>
		public override void OnDeserialization(object sender)
		{
			// Deserialization does not restore the module's back reference. It is set here before
			// the base step runs.
			m_scriptModule.Client = this;
			base.OnDeserialization(sender);
		}

		/// <summary>Accepts visitor
		/// </summary>
		public override void AcceptVisitor(Visitor visitor)
		{
			ArrayList childs = new ArrayList();
			// When walking down, the only child is the script module. When walking up, the only
			// child is the owner.
			if (visitor.IsGoChild())
			{
				childs.Add(ScriptModule);
			}
			else
			{
				childs.Add(Owner);
			}
			visitor.Visit(this, childs.ToArray());
		}
		#endregion

		#region IArgumentHolder Members
		/// <summary>Returns context that is used to put in context argument
		/// </summary>
		[Browsable(false)]
		public object OwnerObject
		{
			get { return Owner; }
		}

		/// <summary>Returns context
		/// </summary>
		[Browsable(false)]
		public object Context
		{ 
			get { return Owner; }
		}

		/// <summary>Gets associated script module
		/// </summary>
		[Browsable(false)]
		public ScriptModule ScriptModule
		{
			get
			{
				return m_scriptModule;
			}
		}

		/// <summary>Returns true if current holder provides script running
		/// </summary>
		[Browsable(false)]
		public bool NoScriptInvoke
		{
			get { return false; }
		}

		/// <summary>Returns path of the script module
		/// </summary>
		public string GetPath(PathType type)
		{
			switch (type)
			{
				case PathType.Full:
					return FullName;
				case PathType.Name:
					return Name;
			}
			// Any other path type falls back to the short name.
			return Name;
		}

		/// <summary>Returns instance that triggers events
		/// </summary>
		public object GetEventSourceInstance(string itemName)
		{
			return null;
		}

		/// <summary>Invoked when one of arguments changed
		/// </summary>
		public void OnArgumentsChanged()
		{
			IsDirty = true;
		}

		/// <summary>Returns true if script cache is in library status
		/// </summary>
		public bool IsLibraryStatus()
		{
			return ((Presentation)Owner).IsLibrary;
		}
		#endregion

		#region IArgumentHolder3 Members
		/// <summary>Returns embedded arguments engine
		/// </summary>
		[Browsable(false)]
		public IArgumentEngine ArgumentEngine
		{
			get { return m_scriptModule.ArgumentEngine; }
		}

		/// <summary>Returns true if object binder can be modified
		/// </summary>
		[Browsable(false)]
		public bool IsObjectBinderReadOnly
		{
			get { return ((Presentation)Owner).IsReadOnly; }
		}

		/// <summary>Returns true if run script can be modifed
		/// </summary>
		[Browsable(false)]
		public bool IsRunScriptReadOnly
		{
			get { return true; }
		}
		
		/// <summary>Gets a value indicating whether argument properties are read-only
		/// </summary>
		[Browsable(false)]
		public bool IsArgumentPropertiesReadOnly
		{
			get { return ((Presentation)Owner).IsReadOnly; }
		}

		#endregion
		#region ICloneable Members

		/// <summary>Clones current instance
		/// </summary>
		public override object Clone()
		{
            // The base clone copies fields as they are, so shared references are cut below.
            ScriptDataSourceDescriptor newObject = (ScriptDataSourceDescriptor)base.Clone();
            // The copy starts detached: no Removed subscribers, no owner and no cached schema.
            newObject.Removed = null;
            newObject.m_dataTable = null;
            newObject.Owner = null;
            // Columns and the script module are deep-copied so edits to the clone do not reach the
            // original.
            newObject.m_columns = m_columns.Select(item => (TableColumn)item.Clone()).ToArray();
            newObject.m_scriptModule = (DataSourceScriptModule)m_scriptModule.Clone();
            // The cloned module must point to the clone, not to this descriptor.
            newObject.m_scriptModule.Client = newObject;
            newObject.m_scriptModule.IsDirty = false;
            return newObject;
		}

		/// <summary>Loads instance
		/// </summary>
		/// <param name="deserializer">Deserializer</param>
		public static ScriptDataSourceDescriptor Load(ICustomDeserializer deserializer)
		{
			ScriptDataSourceDescriptor dataSourceDescriptor = new ScriptDataSourceDescriptor(deserializer);
			// Load runs OnDeserialization itself, so the script module points back to this
			// descriptor when it is returned.
			dataSourceDescriptor.OnDeserialization(null);
			return (dataSourceDescriptor);
		}
		#endregion

        #region Private Methods
        /// <summary>Parses source code and duplicates with a list of variables
        /// </summary>
        /// <returns>A list with parameter names</returns>
        private IEnumerable<string> GetUsingParameters()
        {
            // Matches a double-quoted literal written directly after "Parameters[", with optional
            // whitespace, and stops at the first closing quote. For example, Parameters [ "Region"
            // ] yields "Region". Indexes that are not string literals are not found.
            Regex reg = new Regex(@"(?<=Parameters\s*\[\s*)"".*?""");
            MatchCollection matches = reg.Matches(m_scriptModule.UserCode);
            var list = new List<string>();
            foreach (Match item in matches)
            {
                // Removes every quote in the match, so "Region" becomes Region.
                var paramName = item.Value.Replace("\"", "");
                // Each name is kept once, in order of first appearance in the user code.
                if (!list.Contains(paramName))
                {
                    list.Add(paramName);
                }
            }
            return list;
        }
        #endregion
    }

	

	/// <summary>Represents raw column
	/// </summary>
	[Serializable]
	internal sealed class TableColumn : ICustomSerializable, INotifyPropertyChanged, ICloneable
	{
		#region Fields
		private const int Version = 1;
		private string m_name;
		private AttributeValue.TypeCode m_type;
		#endregion

		#region Constructors
		/// <summary>Instantiate an empty instance
		/// </summary>
		public TableColumn()
			: this(string.Empty, typeof(double))
		{
		}

		/// <summary>Instantiate an instance with specified values
		/// </summary>
		public TableColumn(string name, Type type)
		{
			Constraints.ParameterNotNull(name, "name");
			Constraints.ParameterNotNull(type, "type");
			m_name = name;
			// The type is kept as a type code and turned back into a Type in Create.
			m_type = AttributeValue.GetValueTypeAsTypeCode(type);
		}

		/// <summary>Constructor used to deserialize current insance using deserializer
		/// </summary>
		public TableColumn(ICustomDeserializer deserializer)
		{
			Deserialize(deserializer);
		}
		#endregion

		#region ICustomSerializable Members
		/// <summary>Serializes current instance using serializer
		/// </summary>
		public void Serialize(ICustomSerializer serializer)
		{
			Constraints.ParameterNotNull(serializer, "serializer");
			serializer.Write(Version);
			serializer.Write(m_name);
			// The type is stored as its numeric code, so existing TypeCode values must keep their
			// numbers for saved data to load.
			serializer.Write((int)m_type);
		}

		/// <summary>Deserializes current instance
		/// </summary>
		public void Deserialize(ICustomDeserializer deserializer)
		{
			Constraints.ParameterNotNull(deserializer, "deserializer");
			Constraints.CheckVersion(deserializer.ReadInt32(), Version);
			m_name = deserializer.ReadString();
			m_type = (AttributeValue.TypeCode)deserializer.ReadInt32();
		}

		/// <summary>Loads instance
		/// </summary>
		/// <param name="deserializer">Deserializer</param>
		public static TableColumn Load(ICustomDeserializer deserializer)
		{
			TableColumn tableColumn = new TableColumn(deserializer);
			return (tableColumn);
		}
		#endregion

		#region INotifyPropertyChanged Members
		/// <summary>Stores event handler that is used to notify that property has benn changed
		/// </summary>
		public event PropertyChangedEventHandler PropertyChanged;
		#endregion

		#region Public Properties
		/// <summary>Gets or sets column name
		/// <remarks>Will not update value to empty or null string</remarks>
		/// </summary>
		[LDisplayName("Name")]
		public string Name
		{
			get
			{
				return m_name;
			}
			set
			{
				// Null, empty or whitespace-only names are ignored. Other names are stored
				// trimmed, so "  Sales " becomes "Sales".
				if (value == null || string.IsNullOrEmpty(value.Trim()))
				{
					return;
				}
				m_name = value.Trim();
				if (PropertyChanged != null)
				{
					PropertyChanged(this, new PropertyChangedEventArgs("Name"));
				}
			}
		}

		/// <summary>Gets or sets column type
		/// </summary>
		[LDisplayName("Type")]
		public AttributeValue.TypeCode Type
		{
			get
			{
				return m_type;
			}
			set
			{
				m_type = value;
				if (PropertyChanged != null)
				{
					PropertyChanged(this, new PropertyChangedEventArgs("Type"));
				}
			}
		}
		#endregion

		#region Public Methods
		/// <summary>Creates data column
		/// </summary>
		/// <returns>New data column with type <see cref="Type"/> and name <see cref="Name"/></returns>
		public DataColumn Create()
		{
			return new DataColumn(m_name) { DataType = AttributeValue.GetValueTypeAsType(m_type) };
		}
		#endregion

		#region Overriden Methods
		/// <summary>Indicates whether the current object is equal to another object of the same type.
		/// </summary>
		/// <returns>
		/// true if the current object is equal to the <paramref name="other"/> parameter; otherwise, false.
		/// </returns>
		/// <param name="obj">An object to compare with this object.</param>
		/// <filterpriority>2</filterpriority>
		public override bool Equals(object obj)
		{
			TableColumn other = obj as TableColumn;
			if (other == null)
			{
				return false;
			}
			// The name is compared case-sensitively.
			return this.m_name == other.Name && this.m_type == other.m_type;
		}

		/// <summary>Serves as a hash function for a particular type. <see cref="M:System.Object.GetHashCode"/> is suitable for use in hashing algorithms and data structures like a hash table.
		/// </summary>
		/// <returns>
		/// A hash code for the current <see cref="T:System.Object"/>.
		/// </returns>
		/// <filterpriority>2</filterpriority>
		public override int GetHashCode()
		{
			// Combines the same two fields that Equals compares, so equal columns hash alike.
			// Changing Name or Type changes the hash.
			return m_name.GetHashCode() ^ m_type.GetHashCode();
		}
		#endregion

		#region ICloneable Members

		/// <summary>Clones current instance
		/// </summary>
		public object Clone()
		{
			// Name and type are immutable values, so a shallow copy is enough. Clearing
			// PropertyChanged stops the copy from notifying the original's listeners.
			TableColumn newVal = (TableColumn)MemberwiseClone();
			newVal.PropertyChanged = null;
			return newVal;
		}
		#endregion
	}
}
