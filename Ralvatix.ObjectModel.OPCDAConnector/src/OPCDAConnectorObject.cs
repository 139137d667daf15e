/*
 * Holds the design-time settings of one OPC DA server connection as a node in a tagged object
 * tree: server identity, host computer, check period, re-initialisation attempts and the
 * tag-rename dialog settings. Every setter follows one pattern: reject changes on a read-only
 * object, return early when the value is unchanged, assign inside an undo transaction that records
 * the old value, then mark the object dirty and raise the matching event. State is saved in two
 * ways that must stay in step with each other: the .NET ISerializable pair (GetObjectData and the
 * SerializationInfo constructor) and the custom serializer pair (Serialize and the
 * ICustomDeserializer constructor, reached through Load). New objects come from Create, and
 * CreateRuntimeObject builds the OPCDAConnectorRuntime that works with them at run time.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Runtime.Serialization;
using System.Security.Permissions;
using System.Windows.Forms;
using Ralvatix.Clients.OPCClient;
using Ralvatix.ObjectModel.OPCDAConnector.Resources;
using Ralvatix.ObjectModel.OPCDAConnector.Settings;
using Ralvatix.ObjectModel.TagManaging;
using Ralvatix.ObjectModel.Trees;
using Ralvatix.Tools;
using Ralvatix.Tools.CustomSerialize;
using Ralvatix.Tools.HostFramework;
using Ralvatix.Tools.Logging;
using Ralvatix.Tools.Synchronization;
using Ralvatix.Tools.UndoServices;
using Ralvatix.Tools.Utilities;

namespace Ralvatix.ObjectModel.OPCDAConnector
{
	[Serializable]
	[ValidParent(typeof(TaggedObjectTree))]
	[ValidParent(typeof(TaggedObjectHolderTreeNode))]
	[LDisplayName("OPCDAConnectorObjectName")]
	internal sealed class OPCDAConnectorObject : OPCDAGroup
	{
		#region Fields

		/// <summary>
		/// Written by Serialize right after the base data and checked first by the
		/// ICustomDeserializer constructor, so a change to the custom field layout needs this
		/// number raised.
		/// </summary>
		private const int Version = 1;

		private const string ServerIdProperty = "ServerId"; //NON-NLS
		private const string ServerNameProperty = "ServerName"; //NON-NLS
		private const string ServerDescriptionProperty = "ServerDescription"; //NON-NLS
		private const string ComputerProperty = "Computer"; //NON-NLS
		private const string CheckServerPeriodProperty = "CheckServerPeriod"; //NON-NLS
		private const string AttemptsToReinitializeServerProperty = "AttemptsToReinitializeServer"; //NON-NLS
		/// <summary>
		/// Key for the ISerializable format and for the event map. It holds a different text from
		/// the name that the IsOpenTagNamesChangeDialog setter passes to its undo transaction.
		/// </summary>
		private const string IsOpenTagNamesChangeDialogProperty = "IsOpenTagNamesChangeDialogChanged"; //NON-NLS
		private const string TagNamesChangeSettingsProperty = "TagNamesChangeSettings"; //NON-NLS

		/// <summary>
		/// Lower and upper bounds passed to CheckBounds by the CheckServerPeriod setter.
		/// Deserialised values are not checked against them.
		/// </summary>
		internal const int MinCheckServerPeriod = 1000;
		internal const int MaxCheckServerPeriod = 1000000;

		/// <summary>
		/// Bounds for the AttemptsToReinitializeServer setter. Like the period bounds, they are
		/// applied only when the property is set.
		/// </summary>
		internal const int MinAttemptsToReinitializeServer = 1;
		internal const int MaxAttemptsToReinitializeServer = 100;

		private Guid m_serverId = Guid.Empty;
		private string m_serverName = string.Empty;
		private string m_serverDescription = string.Empty;
		private string m_computerName = string.Empty;
		/// <summary>
		/// These initial values are also the fallbacks when an older ISerializable stream lacks the
		/// key. Field initialisers run before the base deserialisation constructor, so a missing
		/// CheckServerPeriod reads as 1000 and missing attempts as 3.
		/// </summary>
		private int m_checkServerPeriod = MinCheckServerPeriod;
		private int m_attemptsToReinitializeServer = 3;
		private bool m_isOpenTagNamesChangeDialog;
		/// <summary>
		/// Starts as an empty array, so Serialize can write its Length on an object that never had
		/// this setting assigned.
		/// </summary>
		private KeyValuePair<string, string>[] m_tagNamesChangeSettings = new KeyValuePair<string, string>[0];

		#endregion


		#region Initialization

		/// <summary>
		/// Used only by Create, which fills the fields directly afterwards.
		/// </summary>
		private OPCDAConnectorObject()
		{
		}

		/// <summary>
		/// ServerName and Computer are read without an existence check, so a stream without them
		/// cannot be loaded. Every other key is optional and keeps the field's initial value when
		/// it is absent.
		/// </summary>
		private OPCDAConnectorObject(SerializationInfo info, StreamingContext context)
			: base(info, context)
		{
			Constraints.CheckNotNull(info, "info"); //NON-NLS

			if (SerializationUtilities.IsValueExists(ServerIdProperty, info))
				m_serverId = (Guid)info.GetValue(ServerIdProperty, typeof(Guid));
			m_serverName = info.GetString(ServerNameProperty);
			if (SerializationUtilities.IsValueExists(ServerDescriptionProperty, info))
				m_serverDescription = info.GetString(ServerDescriptionProperty);
			m_computerName = info.GetString(ComputerProperty);
			if (SerializationUtilities.IsValueExists(CheckServerPeriodProperty, info))
				m_checkServerPeriod = info.GetInt32(CheckServerPeriodProperty);
			if (SerializationUtilities.IsValueExists(AttemptsToReinitializeServerProperty, info))
				m_attemptsToReinitializeServer = info.GetInt32(AttemptsToReinitializeServerProperty);
			if (SerializationUtilities.IsValueExists(IsOpenTagNamesChangeDialogProperty, info))
				m_isOpenTagNamesChangeDialog = info.GetBoolean(IsOpenTagNamesChangeDialogProperty);
			if (SerializationUtilities.IsValueExists(TagNamesChangeSettingsProperty, info))
				m_tagNamesChangeSettings = (KeyValuePair<string, string>[])info.GetValue(TagNamesChangeSettingsProperty, typeof(KeyValuePair<string, string>[]));
		}

		/// <summary>
		/// Reads fields in exactly the order Serialize writes them, after the base data and the
		/// version number. A reorder on either side shifts every later value.
		/// </summary>
		private OPCDAConnectorObject(ICustomDeserializer deserializer)
			: base(deserializer)
		{
			Constraints.CheckVersion(deserializer.ReadInt32(), Version);
			m_serverId = CustomSerializerHelper.ReadGuid(deserializer);
			m_serverName = deserializer.ReadString();
			m_serverDescription = deserializer.ReadString();
			m_computerName = deserializer.ReadString();
			m_checkServerPeriod = deserializer.ReadInt32();
			m_attemptsToReinitializeServer = deserializer.ReadInt32();
			m_isOpenTagNamesChangeDialog = deserializer.ReadBoolean();
			// The settings are stored as a count followed by that many key/value string pairs. For
			// example, a count of 2 is followed by key1, value1, key2, value2.
			int tagNamesChangeSettingsCount = deserializer.ReadInt32();
			m_tagNamesChangeSettings = new KeyValuePair<string, string>[tagNamesChangeSettingsCount];
			for (int i = 0; i < tagNamesChangeSettingsCount; i++)
			{
				string key = deserializer.ReadString();
				string value = deserializer.ReadString();
				m_tagNamesChangeSettings[i] = new KeyValuePair<string, string>(key, value);
			}
		}

		#endregion


		#region Properties

		[LCategory("OPCDAConnector")]
		[LDisplayName("ServerId")]
		[LDescription("OPCDAConnectorServerId")]
		public Guid ServerId
		{
            get { return m_serverId; }
            set
			{
				Constraints.CheckNotIsReadOnly(IsReadOnly);
				if (m_serverId.Equals(value))
					return;

			    // The transaction gets the old value before the assignment so that undo can
			    // restore it. When CreateTransaction returns null, the change is still applied,
			    // but nothing is committed.
			    using (var transaction = PropertyCommand<Guid>.CreateTransaction(UndoPolicy, string.Format(CultureInfo.InvariantCulture, Strings.OPCDAConnectorServerIdChanged, Name), this, ServerIdProperty, m_serverId))
				{
					m_serverId = value;
					OnServerIdChanged();
					if (transaction != null)
						transaction.Commit();
				}
                // Skipped while UndoManager is in an operation, so undo and redo replays of this
                // property do not run CheckAllOPCTags. A normal edit runs it after the transaction
                // block closes.
                if (!UndoManager.Instance.IsInOperation)
                    Utilities.CheckAllOPCTags(this);
            }
		}

		[LCategory("OPCDAConnector")]
		[LDisplayName("ServerName")]
		[LDescription("OPCDAConnectorServerName")]
		public string ServerName
		{
            get { return m_serverName; }
            set
			{
				Constraints.CheckNotIsReadOnly(IsReadOnly);
				// The null check comes before Equals, which would otherwise throw
				// NullReferenceException on a null value.
				Constraints.CheckNotNull(value, ServerNameProperty);
				if (m_serverName.Equals(value))
					return;

			    using (var transaction = PropertyCommand<string>.CreateTransaction(UndoPolicy, string.Format(CultureInfo.InvariantCulture, Strings.OPCDAConnectorServerNameChanged, Name), this, ServerNameProperty, m_serverName))
				{
					m_serverName = value;
					OnServerNameChanged();
					if (transaction != null)
						transaction.Commit();
				}
			}
		}

		[LCategory("OPCDAConnector")]
		[LDisplayName("ServerDescription")]
		[LDescription("OPCDAConnectorServerDescription")]
		public string ServerDescription
		{
            get { return m_serverDescription; }
            set
			{
				Constraints.CheckNotIsReadOnly(IsReadOnly);
				Constraints.CheckNotNull(value, ServerDescriptionProperty);
				if (m_serverDescription.Equals(value))
					return;

                using (var transaction = PropertyCommand<string>.CreateTransaction(UndoPolicy, string.Format(CultureInfo.InvariantCulture, Strings.OPCDAConnectorServerDescriptionChanged, Name), this, ServerDescriptionProperty, m_serverDescription))
				{
					m_serverDescription = value;
					OnServerDescriptionChanged();
					if (transaction != null)
						transaction.Commit();
				}
			}
		}

		[LCategory("OPCDAConnector")]
		[LDisplayName("Computer")]
		[LDescription("OPCDAConnectorComputerName")]
		public string Computer
		{
            get { return m_computerName; }
            set
			{
				Constraints.CheckNotIsReadOnly(IsReadOnly);
				Constraints.CheckNotNull(value, ComputerProperty);
				if (m_computerName.Equals(value))
					return;

                using (var transaction = PropertyCommand<string>.CreateTransaction(UndoPolicy, string.Format(CultureInfo.InvariantCulture, Strings.OPCDAConnectorComputerChanged, Name), this, ComputerProperty, m_computerName))
				{
					m_computerName = value;
					OnComputerChanged();
					if (transaction != null)
						transaction.Commit();
				}
			}
		}

		[LCategory("OPCDAConnector")]
		[LDisplayName("CheckServerPeriod")]
		[LDescription("OPCDAConnectorCheckServerPeriod")]
		public int CheckServerPeriod
		{
            get { return m_checkServerPeriod; }
            set
			{
				Constraints.CheckNotIsReadOnly(IsReadOnly);
				// The range check runs before the no-change test. An out-of-range value therefore
				// reaches CheckBounds first, even if it equals a stored value that was loaded from
				// a stream without bounds checks.
				Constraints.CheckBounds(value, MinCheckServerPeriod, MaxCheckServerPeriod, CheckServerPeriodProperty);
				if (m_checkServerPeriod == value)
					return;

                using (var transaction = PropertyCommand<int>.CreateTransaction(UndoPolicy, string.Format(CultureInfo.InvariantCulture, Strings.OPCDAConnectorCheckServerPeriodChanged, Name), this, CheckServerPeriodProperty, m_checkServerPeriod))
				{
					m_checkServerPeriod = value;
					OnCheckServerPeriodChanged();
					if (transaction != null)
						transaction.Commit();
				}
			}
		}

		[LCategory("OPCDAConnector")]
		[LDisplayName("AttemptsToReinitializeServer")]
		[LDescription("OPCDAConnectorAttemptsToReinitializeServer")]
		public int AttemptsToReinitializeServer
		{
            get { return m_attemptsToReinitializeServer; }
            set
			{
				Constraints.CheckNotIsReadOnly(IsReadOnly);
				// Same ordering as CheckServerPeriod, with the range
				// MinAttemptsToReinitializeServer to MaxAttemptsToReinitializeServer (1 to 100).
				Constraints.CheckBounds(value, MinAttemptsToReinitializeServer, MaxAttemptsToReinitializeServer, AttemptsToReinitializeServerProperty);
                if (m_attemptsToReinitializeServer == value)
					return;

				using (var transaction = PropertyCommand<int>.CreateTransaction(UndoPolicy, string.Format(CultureInfo.InvariantCulture, Strings.OPCDAConnectorAttemptsToReinitializeServerChanged, Name), this, AttemptsToReinitializeServerProperty, m_attemptsToReinitializeServer))
				{
					m_attemptsToReinitializeServer = value;
					OnAttemptsToReinitializeServerChanged();
					if (transaction != null)
						transaction.Commit();
				}
			}
		}




		[LCategory("OPCDAConnector")]
		[LDisplayName("IsOpenNameChangeDialog")]
		[LDescription("OPCDAConnectorIsOpenNameChangeDialog")]
		public bool IsOpenTagNamesChangeDialog
		{
		    get { return m_isOpenTagNamesChangeDialog; }
		    set
			{
				Constraints.CheckNotIsReadOnly(IsReadOnly);
				
				if (m_isOpenTagNamesChangeDialog == value)
					return;

				// The property name given to the undo command here is a literal, not the
				// IsOpenTagNamesChangeDialogProperty constant used by the event map and
				// serialisation.
				using (var transaction = PropertyCommand<bool>.CreateTransaction(UndoPolicy, string.Format(CultureInfo.InvariantCulture, Strings.OPCDAConnectorIsOpenNameChangeDialogChanged, Name), this, "IsOpenTagNamesChangeDialog", m_isOpenTagNamesChangeDialog))
				{
				    m_isOpenTagNamesChangeDialog = value;
					OnIsOpenTagNamesChangeDialogChanged();
					if (transaction != null)
						transaction.Commit();
				}
			}
		}


		/// <summary>
		/// Hidden from the property grid. The getter hands out the stored array itself, and the
		/// setter keeps the caller's array reference.
		/// </summary>
		[Browsable(false)]
		public KeyValuePair<string, string>[] TagNamesChangeSettings
		{
            get { return m_tagNamesChangeSettings; }
            set
			{
				// Unlike the other setters, there is no equality test here. Every assignment, even
				// of the same array, records an undo step, marks the object dirty and raises
				// TagNamesChangeSettingsChanged.
				Constraints.CheckNotIsReadOnly(IsReadOnly);
				Constraints.CheckNotNull(value, TagNamesChangeSettingsProperty);

                using (var transaction = PropertyCommand<KeyValuePair<string, string>[]>.CreateTransaction(UndoPolicy, string.Format(CultureInfo.InvariantCulture, Strings.OPCDAConnectorTagNamesChangeSettingsChanged, Name), this, TagNamesChangeSettingsProperty, m_tagNamesChangeSettings))
				{
					m_tagNamesChangeSettings = value;
					OnTagNamesChangeSettingsChanged();
					if (transaction != null)
						transaction.Commit();
				}
			}
		}

		#endregion


		#region Public interface

		/// <summary>
		/// Entry point for the custom serializer. The returned object's stream must start with the
		/// base data, followed by the Version written by Serialize.
		/// </summary>
		public static object Load(ICustomDeserializer deserializer)
		{
			return new OPCDAConnectorObject(deserializer);
		}

		/// <summary>
		/// Sets the fields directly instead of through the setters, so creation needs no read-only
		/// check, creates no undo transaction and raises no change events. CheckServerPeriod,
		/// AttemptsToReinitializeServer and the dialog settings keep their initial values, and
		/// AfterCreate runs only once all four given values are in place.
		/// </summary>
		public static OPCDAConnectorObject Create(Guid id, string programId, string description, string computer)
		{
			Constraints.CheckNotNull(programId, "programId"); //NON-NLS
			Constraints.CheckNotNull(description, "description"); //NON-NLS
			Constraints.CheckNotNull(computer, "computer"); //NON-NLS

			var obj = new OPCDAConnectorObject
			{
				m_serverId = id,
				m_serverName = programId,
				m_serverDescription = description,
				m_computerName = computer
			};
			obj.AfterCreate();
			return obj;
		}

		public override TaggedObjectRuntime CreateRuntimeObject(TaggedObjectPrimaryTreeNode node)
		{
			return new OPCDAConnectorRuntime(node);
		}

		/// <summary>
		/// When the host has no UI, this goes ahead without asking. Otherwise it acts only if the
		/// user answers Yes, and any other answer leaves the configuration file untouched.
		/// </summary>
		public void EnableShowTagNamesChangeDialogs()
		{
			if (!HostConfiguration.Instance.IsUIEnabled || MessageBox.Show(Strings.EnableToShowTagNamesChangeDialogs,
                    HostConfiguration.Instance.Name, MessageBoxButtons.YesNo,
                    MessageBoxIcon.Question, MessageBoxDefaultButton.Button1,
                    UIUtilities.CreateMessageBoxOptions(null)) == DialogResult.Yes)
			{
				//Sync
				using (var mutex = new FileSync("{FA63EFAF-288C-43e5-BE29-C0125CAC2982}"))
				{
					// The configuration file name comes from this object, and the read, edit and
					// save all happen while the FileSync from the using block is held.
					var config = HostConfiguration.OpenCustomConfiguration(TagNamesChangeConfigurationSection.CreateConfigFileName(this));
					var section = (TagNamesChangeConfigurationSection)config.GetSection("tagNamesChange"); //NON-NLS

					// A missing "tagNamesChange" section means no element is changed, but Save is
					// still called.
					if (section != null)
					{
						foreach (TagNamesChangeConfigurationElement element in section.Servers)
							element.IsShowTagNamesChangeDialog = true;
					}
					// A failed save is logged to the OPC client trace and not rethrown, so callers
					// get no sign that the flag was not stored.
					try
					{
						config.Save();
					}
					catch (Exception exc)
					{
						Log.TraceError(OPCClientLog.Trace, exc);
					}
				}
			}
		}

		#endregion


		#region Overrides

		/// <summary>
		/// Marks ServerId, ServerName and ServerDescription as read-only for the property grid no
		/// matter the object state, while Computer and the other properties defer to the base
		/// class. The setters themselves check only IsReadOnly, so code can still assign these
		/// three.
		/// </summary>
		public override bool GetPropertyReadOnlyState(string propertyName)
		{
			if (propertyName.Equals(ServerIdProperty))
				return true;
			if (propertyName.Equals(ServerNameProperty))
				return true;
			if (propertyName.Equals(ServerDescriptionProperty))
				return true;

			return base.GetPropertyReadOnlyState(propertyName);
		}

        /// <summary>
        /// Writes every key, including those that the deserialisation constructor treats as
        /// optional. The key constants must match the ones read there.
        /// </summary>
        [SecurityPermission(SecurityAction.Demand, SerializationFormatter = true)]
		public override void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			Constraints.CheckNotNull(info, "info"); //NON-NLS

			base.GetObjectData(info, context);

			info.AddValue(ServerIdProperty, m_serverId);
			info.AddValue(ServerNameProperty, m_serverName);
			info.AddValue(ServerDescriptionProperty, m_serverDescription);
			info.AddValue(ComputerProperty, m_computerName);
			info.AddValue(CheckServerPeriodProperty, m_checkServerPeriod);
			info.AddValue(AttemptsToReinitializeServerProperty, m_attemptsToReinitializeServer);
			info.AddValue(IsOpenTagNamesChangeDialogProperty, m_isOpenTagNamesChangeDialog);
			info.AddValue(TagNamesChangeSettingsProperty, m_tagNamesChangeSettings);
		}

		/// <summary>
		/// The order of the writes here is the file format that the ICustomDeserializer constructor
		/// reads back. Base data goes first, then Version, then the fields.
		/// </summary>
		public override void Serialize(ICustomSerializer serializer)
		{
			base.Serialize(serializer);

			serializer.Write(Version);
			CustomSerializerHelper.WriteGuid(serializer, m_serverId);
			serializer.Write(m_serverName);
			serializer.Write(m_serverDescription);
			serializer.Write(m_computerName);
			serializer.Write(m_checkServerPeriod);
			serializer.Write(m_attemptsToReinitializeServer);
			serializer.Write(m_isOpenTagNamesChangeDialog);
			// A length prefix lets the reader size the array before reading the pairs. An empty
			// array writes just 0.
			serializer.Write(m_tagNamesChangeSettings.Length);
			foreach (var item in m_tagNamesChangeSettings)
			{
				serializer.Write(item.Key);
				serializer.Write(item.Value);
			}
		}

		/// <summary>
		/// Runs the base handling first. Then, only when a project item is set, each tag
		/// descriptor's type is updated against that item.
		/// </summary>
		protected override void OnProjectItemChanged()
		{
			base.OnProjectItemChanged();
			if (ProjectItem != null)
			{
				foreach (TagDescriptor tagDescriptor in TagDescriptors)
					Ralvatix.ObjectModel.Utilities.UpdateTagDescriptorTypeAfterProjectItemChanged(tagDescriptor, ProjectItem);
			}
		}

		#endregion


		#region Event raising

		/// <summary>
		/// Handlers are not held in a delegate field. They are stored in
		/// PropertyChangedEventHandlerMap under the same property-name constant that the matching
		/// On*Changed method uses to invoke them.
		/// </summary>
		public event PropertyChangedEventHandler ServerIdChanged
		{
			add { PropertyChangedEventHandlerMap.AddHandler(ServerIdProperty, value); }
			remove { PropertyChangedEventHandlerMap.RemoveHandler(PropertyChangedEventHandlerMap, ServerIdProperty, value); }
		}

		public event PropertyChangedEventHandler ServerNameChanged
		{
			add { PropertyChangedEventHandlerMap.AddHandler(ServerNameProperty, value); }
			remove { PropertyChangedEventHandlerMap.RemoveHandler(PropertyChangedEventHandlerMap, ServerNameProperty, value); }
		}

		public event PropertyChangedEventHandler ServerDescriptionChanged
		{
			add { PropertyChangedEventHandlerMap.AddHandler(ServerDescriptionProperty, value); }
			remove { PropertyChangedEventHandlerMap.RemoveHandler(PropertyChangedEventHandlerMap, ServerDescriptionProperty, value); }
		}

		public event PropertyChangedEventHandler ComputerChanged
		{
			add { PropertyChangedEventHandlerMap.AddHandler(ComputerProperty, value); }
			remove { PropertyChangedEventHandlerMap.RemoveHandler(PropertyChangedEventHandlerMap, ComputerProperty, value); }
		}

		public event PropertyChangedEventHandler CheckServerPeriodChanged
		{
			add { PropertyChangedEventHandlerMap.AddHandler(CheckServerPeriodProperty, value); }
			remove { PropertyChangedEventHandlerMap.RemoveHandler(PropertyChangedEventHandlerMap, CheckServerPeriodProperty, value); }
		}

		public event PropertyChangedEventHandler AttemptsToReinitializeServerChanged
		{
			add { PropertyChangedEventHandlerMap.AddHandler(AttemptsToReinitializeServerProperty, value); }
			remove { PropertyChangedEventHandlerMap.RemoveHandler(PropertyChangedEventHandlerMap, AttemptsToReinitializeServerProperty, value); }
		}

		/// <summary>
		/// Keyed by IsOpenTagNamesChangeDialogProperty, so it fires from
		/// OnIsOpenTagNamesChangeDialogChanged despite its shorter event name.
		/// </summary>
		public event PropertyChangedEventHandler IsOpenNameChangeDialogChanged
		{
			add { PropertyChangedEventHandlerMap.AddHandler(IsOpenTagNamesChangeDialogProperty, value); }
			remove { PropertyChangedEventHandlerMap.RemoveHandler(PropertyChangedEventHandlerMap, IsOpenTagNamesChangeDialogProperty, value); }
		}

		public event PropertyChangedEventHandler TagNamesChangeSettingsChanged
		{
			add { PropertyChangedEventHandlerMap.AddHandler(TagNamesChangeSettingsProperty, value); }
			remove { PropertyChangedEventHandlerMap.RemoveHandler(PropertyChangedEventHandlerMap, TagNamesChangeSettingsProperty, value); }
		}

		/// <summary>
		/// Each On*Changed method sets IsDirty before notifying, so a handler already sees the
		/// object as dirty. It invokes handlers only when the map reports some for that key. These
		/// methods are called from inside the setters' transactions, before Commit.
		/// </summary>
		private void OnServerIdChanged()
		{
			IsDirty = true;
			if (PropertyChangedEventHandlerMap.CanInvoke(ServerIdProperty))
				PropertyChangedEventHandlerMap.InvokeHandler(ServerIdProperty, this, new PropertyChangedEventArgs(ServerIdProperty));
		}

		private void OnServerNameChanged()
		{
			IsDirty = true;
			if (PropertyChangedEventHandlerMap.CanInvoke(ServerNameProperty))
				PropertyChangedEventHandlerMap.InvokeHandler(ServerNameProperty, this, new PropertyChangedEventArgs(ServerNameProperty));
		}

		private void OnServerDescriptionChanged()
		{
			IsDirty = true;
			if (PropertyChangedEventHandlerMap.CanInvoke(ServerDescriptionProperty))
				PropertyChangedEventHandlerMap.InvokeHandler(ServerDescriptionProperty, this, new PropertyChangedEventArgs(ServerDescriptionProperty));
		}

		private void OnComputerChanged()
		{
			IsDirty = true;
			if (PropertyChangedEventHandlerMap.CanInvoke(ComputerProperty))
				PropertyChangedEventHandlerMap.InvokeHandler(ComputerProperty, this, new PropertyChangedEventArgs(ComputerProperty));
		}

		private void OnCheckServerPeriodChanged()
		{
			IsDirty = true;
			if (PropertyChangedEventHandlerMap.CanInvoke(CheckServerPeriodProperty))
				PropertyChangedEventHandlerMap.InvokeHandler(CheckServerPeriodProperty, this, new PropertyChangedEventArgs(CheckServerPeriodProperty));
		}

		private void OnAttemptsToReinitializeServerChanged()
		{
			IsDirty = true;
			if (PropertyChangedEventHandlerMap.CanInvoke(AttemptsToReinitializeServerProperty))
				PropertyChangedEventHandlerMap.InvokeHandler(AttemptsToReinitializeServerProperty, this, new PropertyChangedEventArgs(AttemptsToReinitializeServerProperty));
		}

		private void OnIsOpenTagNamesChangeDialogChanged()
		{
			IsDirty = true;
			if (PropertyChangedEventHandlerMap.CanInvoke(IsOpenTagNamesChangeDialogProperty))
				PropertyChangedEventHandlerMap.InvokeHandler(IsOpenTagNamesChangeDialogProperty, this, new PropertyChangedEventArgs(IsOpenTagNamesChangeDialogProperty));
		}

		/// <summary>
		/// Called on every TagNamesChangeSettings assignment, because that setter has no no-change
		/// test.
		/// </summary>
		private void OnTagNamesChangeSettingsChanged()
		{
			IsDirty = true;
			if (PropertyChangedEventHandlerMap.CanInvoke(TagNamesChangeSettingsProperty))
				PropertyChangedEventHandlerMap.InvokeHandler(TagNamesChangeSettingsProperty, this, new PropertyChangedEventArgs(TagNamesChangeSettingsProperty));
		}

		#endregion
	}
}
