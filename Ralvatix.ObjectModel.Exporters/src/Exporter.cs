using System;
using System.ComponentModel;
using System.Drawing.Design;
using Ralvatix.ObjectModel.Exporters.Resources;
using Ralvatix.ObjectModel.HistoricalService;
using Ralvatix.ObjectModel.HistoricalServiceInterfaces;
using Ralvatix.ObjectModel.TagManaging;
using Ralvatix.Tools.CustomSerialize;
using Ralvatix.Tools.PropertyGridCustomize;
using Ralvatix.Tools.Utilities;
using Ralvatix.Tools.UndoServices;

namespace Ralvatix.ObjectModel.Exporters
{
	/// <summary>
	/// Base class for exporter complex object.
	/// </summary>
	[Serializable]
	public abstract class Exporter : TaggedObject, INotifyPropertyChanged
	{
		#region Private Fields

		/// <summary>
		/// The format version of this class's serialized fields, written after the base data. Raise
		/// it whenever the field layout in Serialize changes.
		/// </summary>
		private const int Version = 1;
		/// <summary>
		/// Changing this character would make previously saved ToAddresses values split
		/// differently.
		/// </summary>
		internal const char EmailSeparator = ';';

		private IHistoricalManager _historicalManager;

		private bool _checkDriveFreeSpace;
		private byte _driveFullPercent;

		private bool _isPublicationToFolder;
		private string _publicationFolder;
		private bool _isArchivePublication;

		private bool _isSendEmail;
		private string _fromAddress;
		private string _toAddresses;
		private string _replayToAddress;
		private string _subject;
		private string _body;
		private bool _isArchiveAttachments;

		#endregion

		#region .ctor

		/// <summary>
		/// Fields keep their type defaults here (false, null and 0), not the values shown by
		/// DefaultValue attributes. Only types in this assembly can use this constructor.
		/// </summary>
		internal Exporter()
		{
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="T:Exporter"/> class.
		/// </summary>
		/// <param name="deserializer">Serialized data.</param>
		protected Exporter(ICustomDeserializer deserializer)
			: base(deserializer)
		{
			// The version is read immediately after the base data, matching the write order in
			// Serialize. The stored value is checked against Version before any field of this
			// class is read.
			Constraints.CheckVersion(deserializer.ReadInt32(), Version);

			// File settings
			_checkDriveFreeSpace = deserializer.ReadBoolean();
			// The byte is taken as stored. The 0 to 100 bounds check in the DriveFullPercent
			// setter is not applied on load.
			_driveFullPercent = deserializer.ReadByte();

			// Folder setup
			_isPublicationToFolder = deserializer.ReadBoolean();
			_publicationFolder = deserializer.ReadString();
			_isArchivePublication = deserializer.ReadBoolean();

			// Email setup
			_isSendEmail = deserializer.ReadBoolean();
			_fromAddress = deserializer.ReadString();
			_toAddresses = deserializer.ReadString();
			_replayToAddress = deserializer.ReadString();
			_subject = deserializer.ReadString();
			_body = deserializer.ReadString();
			_isArchiveAttachments = deserializer.ReadBoolean();
		}

		#endregion

		#region INotifyPropertyChanged members

		/// <summary>
		/// Occurs when property changed.
		/// </summary>
		public event PropertyChangedEventHandler PropertyChanged;

		/// <summary>
		/// Called when a property value to be changed.
		/// </summary>
		/// <param name="propertyName">Name of the property to be changed.</param>
		protected virtual void OnPropertyChanged(string propertyName)
		{
			// The handler is copied to a local so that a subscriber removed between the null check
			// and the call cannot cause a null invocation.
			var handler = PropertyChanged;
			if (handler != null)
				handler.Invoke(this, new PropertyChangedEventArgs(propertyName));
		}

		#endregion

		#region Overrides

		/// <summary>
		/// Serializes the current instance with the specific object.
		/// </summary>
		/// <param name="serializer">The specific object to be used to serialize the current instance.</param>
		public override void Serialize(ICustomSerializer serializer)
		{
			base.Serialize(serializer);
			// The write order below must match the read order in the deserializing constructor
			// field for field. Adding, removing or reordering a field without changing both, and
			// raising Version, would make old data read into the wrong fields.
			serializer.Write(Version);

			// File settings
			serializer.Write(_checkDriveFreeSpace);
			serializer.Write(_driveFullPercent);

			// Folder setup
			serializer.Write(_isPublicationToFolder);
			serializer.Write(_publicationFolder);
			serializer.Write(_isArchivePublication);

			// Email setup
			serializer.Write(_isSendEmail);
			serializer.Write(_fromAddress);
			serializer.Write(_toAddresses);
			serializer.Write(_replayToAddress);
			serializer.Write(_subject);
			serializer.Write(_body);
			serializer.Write(_isArchiveAttachments);
		}

		/// <summary>
		/// When overridden in a derived class, returns a copy of this object.
		/// </summary>
		/// <returns>
		/// A copy of the <see cref="T:Object"/>.
		/// </returns>
		public override object Clone()
		{
			var clone = (Exporter)base.Clone();

			// It is no sense to have handlers copied too
			clone.PropertyChanged = null;

			return clone;
		}

		/// <summary>
		/// Called when the value of the Project Item property changed.
		/// </summary>
		protected override void OnProjectItemChanged()
		{
			base.OnProjectItemChanged();

			if (ProjectItem != null)
			{
				// Undo is disabled so that updating tag types and auto-creating setup tags are not
				// recorded as user-undoable steps. The finally block re-enables undo even if one
				// of these steps throws.
				UndoPolicy.DisableUndo();

				try
				{
					// Existing tag descriptors are updated against the new project item before the
					// setup tags are ensured.
					foreach (TagDescriptor tagDescriptor in TagDescriptors)
						Utilities.UpdateTagDescriptorTypeAfterProjectItemChanged(tagDescriptor, ProjectItem);

					// Each Ensure method adds its tag only when no descriptor with that key
					// exists, so calling this again does not create duplicates.
					EnsureFileSetupTagCreated();
					EnsureFolderPublicationSetupTagCreated();
					EnsureEmailPublicationSetupTagCreated();
				}
				finally
				{
					UndoPolicy.EnableUndo();
				}
			}
		}

		#endregion

		#region File Setup Tag Methods

		private void EnsureFileSetupTagCreated()
		{
			// Undo is disabled here as well, so the tag is added without an undo step even when
			// this method is reached outside OnProjectItemChanged.
			if (TagDescriptors["FileSetup"] == null)
			{
				UndoPolicy.DisableUndo();

				TagDescriptor tagDescriptor;

				try
				{
					tagDescriptor = CreateFileSetupTag();

					TagDescriptors.Add(tagDescriptor);
				}
				finally
				{
					UndoPolicy.EnableUndo();
				}
			}
		}

		private TagDescriptor CreateFileSetupTag()
		{
			// The tag type is ensured in the library of ProjectItem before the descriptor is
			// created from it. ProjectItem must therefore be set before this runs.
			return ExporterFileSetupTagDescriptor.Create(Utilities.EnsureTagDescriptorTypeExistsInLib(ProjectItem, ExporterFileSetupTagDescriptor.CreateTagType()));
		}

		private void EnsureEmailPublicationSetupTagCreated()
		{
			if (TagDescriptors["EmailPublicationSetup"] == null)
			{
				UndoPolicy.DisableUndo();

				TagDescriptor tagDescriptor;

				try
				{
					tagDescriptor = CreateEmailPublicationSetupTag();

					TagDescriptors.Add(tagDescriptor);
				}
				finally
				{
					UndoPolicy.EnableUndo();
				}
			}
		}

		private TagDescriptor CreateEmailPublicationSetupTag()
		{
			return ExporterEmailPublicationSetupTagDescriptor.Create(Utilities.EnsureTagDescriptorTypeExistsInLib(ProjectItem, ExporterEmailPublicationSetupTagDescriptor.CreateTagType()));
		}

		#endregion

		#region Folder Publication Tag Methods

		private void EnsureFolderPublicationSetupTagCreated()
		{
			if (TagDescriptors["FolderPublicationSetup"] == null)
			{
				UndoPolicy.DisableUndo();

				TagDescriptor tagDescriptor;

				try
				{
					tagDescriptor = CreateFolderPublicationSetupTag();

					TagDescriptors.Add(tagDescriptor);
				}
				finally
				{
					UndoPolicy.EnableUndo();
				}
			}
		}

		private TagDescriptor CreateFolderPublicationSetupTag()
		{
			return ExporterFolderPublicationSetupTagDescriptor.Create(Utilities.EnsureTagDescriptorTypeExistsInLib(ProjectItem, ExporterFolderPublicationSetupTagDescriptor.CreateTagType()));
		}

		#endregion

		#region Service Members

		/// <summary>
		/// Service for exporter tags calculation.
		/// </summary>
		[Browsable(false)]
		internal IHistoricalManager HistoricalManager
		{
			get
			{
				// The service is looked up on first use and cached. A null result is not cached,
				// so the lookup is repeated on the next access.
				if (_historicalManager == null)
					_historicalManager = (IHistoricalManager)GetService(typeof(IHistoricalManager));

				return _historicalManager;
			}
		}
		#endregion

		#region File Settings Properties

		/// <summary>
		/// Gets or sets a value indicating whether [check drive free space].
		/// </summary>
		/// <value><c>true</c> if [check drive free space]; otherwise, <c>false</c>.</value>
		[LCategory("Exporter_FileSetup")]
		[LDisplayName("Property_Exporter_CheckDriveFreeSpace")]
		[LDescription("Property_Exporter_CheckDriveFreeSpace_Description")]
		[SortIndex(0)]
		public bool CheckDriveFreeSpace
		{
			get { return _checkDriveFreeSpace; }

			set
			{
				// The read-only check comes before the equality check, so assigning the current
				// value to a read-only object still throws. Every setter below follows the same
				// order: read-only check, no-op on an equal value, validation, then the change
				// inside an undo transaction that records the old value.
				Constraints.CheckNotIsReadOnly(IsReadOnly);

				// Do nothing if no change was performed
				if (_checkDriveFreeSpace == value)
					return;

				// Post undo/redo command
				using (Transaction transaction = PropertyCommand<bool>.CreateTransaction(UndoPolicy, string.Format(Ralvatix.ObjectModel.Exporters.Resources.Strings.PropertyChanged, Ralvatix.ObjectModel.Exporters.Resources.Strings.Property_Exporter_CheckDriveFreeSpace), this, "CheckDriveFreeSpace", _checkDriveFreeSpace))
				{
					// Set updated property
					_checkDriveFreeSpace = value;

					// Notify subscribers
					OnPropertyChanged("CheckDriveFreeSpace");

					// Commit Transaction
					if (transaction != null)
						transaction.Commit();
				}

				// IsDirty is set after the using block, so it is set whether or not a transaction
				// existed. It is never set when the value was unchanged, because of the early
				// return.
				IsDirty = true;
			}
		}

		/// <summary>
		/// Gets or sets value of drive full percent.
		/// </summary>
		/// <value>Value of drive full percent.</value>
		[LCategory("Exporter_FileSetup")]
		[LDisplayName("Property_Exporter_DriveFullPercent")]
		[LDescription("Property_Exporter_DriveFullPercent_Description")]
		[SortIndex(1)]
		[DefaultValue(90)]
		public byte DriveFullPercent
		{
			get { return _driveFullPercent; }
			
			set
			{
				Constraints.CheckNotIsReadOnly(IsReadOnly);
				// The byte type already rules out negative values, so only the upper bound of 100
				// can reject a value. Values out of range throw before the equality check.
				Constraints.CheckBounds(value, 0, 100, Ralvatix.ObjectModel.Exporters.Resources.Strings.Property_Exporter_DriveFullPercent);


				// Do nothing if no change was performed
				if (_driveFullPercent == value)
					return;

				// Post undo/redo command
				using (Transaction transaction = PropertyCommand<byte>.CreateTransaction(UndoPolicy, string.Format(Ralvatix.ObjectModel.Exporters.Resources.Strings.PropertyChanged, Ralvatix.ObjectModel.Exporters.Resources.Strings.Property_Exporter_DriveFullPercent), this, "DriveFullPercent", _driveFullPercent))
				{
					// Set updated property
					_driveFullPercent = value;

					// Notify subscribers
					OnPropertyChanged("DriveFullPercent");

					// Commit Transaction
					if (transaction != null)
						transaction.Commit();
				}

				IsDirty = true;
			}
		}
		#endregion

		#region Folder Publication Properties

		/// <summary>
		/// Gets or sets a value indicating whether [is publication to folder].
		/// </summary>
		/// <value>
		///   <c>true</c> if [is publication to folder]; otherwise, <c>false</c>.
		/// </value>
		[LCategory("Exporter_FolderPublicationSetup")]
		[LDisplayName("Property_Exporter_IsPublicationToFolder")]
		[LDescription("Property_Exporter_IsPublicationToFolder_Description")]
		[SortIndex(0)]
		public bool IsPublicationToFolder
		{
			get { return _isPublicationToFolder; }

			set
			{
				Constraints.CheckNotIsReadOnly(IsReadOnly);

				// Do nothing if no change was performed
				if (_isPublicationToFolder == value)
					return;

				// Post undo/redo command
				using (Transaction transaction = PropertyCommand<bool>.CreateTransaction(UndoPolicy, string.Format(Ralvatix.ObjectModel.Exporters.Resources.Strings.PropertyChanged, Ralvatix.ObjectModel.Exporters.Resources.Strings.Property_Exporter_IsPublicationToFolder), this, "IsPublicationToFolder", _isPublicationToFolder))
				{
					// Set updated property
					_isPublicationToFolder = value;

					// Notify subscribers
					OnPropertyChanged("IsPublicationToFolder");

					// Commit Transaction
					if (transaction != null)
						transaction.Commit();
				}

				IsDirty = true;
			}
		}

		/// <summary>
		/// Gets or sets value of publication folder.
		/// </summary>
		/// <value>Value of publication folder.</value>
		[LCategory("Exporter_FolderPublicationSetup")]
		[LDisplayName("Property_Exporter_PublicationFolder")]
		[LDescription("Property_Exporter_PublicationFolder_Description")]
		[SortIndex(1)]
		[Editor(typeof(System.Windows.Forms.Design.FolderNameEditor), typeof(UITypeEditor))]
		public string PublicationFolder
		{
			get { return _publicationFolder; }

			set
			{
				Constraints.CheckNotIsReadOnly(IsReadOnly);

				// Do nothing if no change was performed
				if (_publicationFolder == value)
					return;

				// Post undo/redo command
				using (Transaction transaction = PropertyCommand<string>.CreateTransaction(UndoPolicy, string.Format(Ralvatix.ObjectModel.Exporters.Resources.Strings.PropertyChanged, Ralvatix.ObjectModel.Exporters.Resources.Strings.Property_Exporter_PublicationFolder), this, "PublicationFolder", _publicationFolder))
				{
					// Set updated property
					_publicationFolder = value;

					// Notify subscribers
					OnPropertyChanged("PublicationFolder");

					// Commit Transaction
					if (transaction != null)
						transaction.Commit();
				}

				IsDirty = true;
			}
		}

		/// <summary>
		/// Gets or sets a value indicating whether the publication is archived.
		/// </summary>
		/// <value><c>true</c> if the publication is archived; otherwise, <c>false</c>.</value>
		[LCategory("Exporter_FolderPublicationSetup")]
		[LDisplayName("Property_Exporter_IsArchivePublication")]
		[LDescription("Property_Exporter_IsArchivePublication_Description")]
		[SortIndex(2)]
		public bool IsArchivePublication
		{
			get { return _isArchivePublication; }

			set
			{
				Constraints.CheckNotIsReadOnly(IsReadOnly);

				// Do nothing if no change was performed
				if (_isArchivePublication == value)
					return;

				// Post undo/redo command
				using (Transaction transaction = PropertyCommand<bool>.CreateTransaction(UndoPolicy, string.Format(Ralvatix.ObjectModel.Exporters.Resources.Strings.PropertyChanged, Ralvatix.ObjectModel.Exporters.Resources.Strings.Property_Exporter_IsArchivePublication), this, "IsArchivePublication", _isArchivePublication))
				{
					// Set updated property
					_isArchivePublication = value;

					// Notify subscribers
					OnPropertyChanged("IsArchivePublication");

					// Commit Transaction
					if (transaction != null)
						transaction.Commit();
				}

				IsDirty = true;
			}
		}
		#endregion

		#region Email Publication Properties

		/// <summary>
		/// Gets or sets a value indicating whether [is send email].
		/// </summary>
		/// <value>
		///   <c>true</c> if [is send email]; otherwise, <c>false</c>.
		/// </value>
		[LCategory("Exporter_EmailPublicationSetup")]
		[LDisplayName("Property_Exporter_IsSendEmail")]
		[LDescription("Property_Exporter_IsSendEmail_Description")]
		[SortIndex(0)]
		public bool IsSendEmail
		{
			get { return _isSendEmail; }

			set
			{
				Constraints.CheckNotIsReadOnly(IsReadOnly);

				// Do nothing if no change was performed
				if (_isSendEmail == value)
					return;

				// Post undo/redo command
				using (Transaction transaction = PropertyCommand<bool>.CreateTransaction(UndoPolicy, string.Format(Ralvatix.ObjectModel.Exporters.Resources.Strings.PropertyChanged, Ralvatix.ObjectModel.Exporters.Resources.Strings.Property_Exporter_IsSendEmail), this, "IsSendEmail", _isSendEmail))
				{
					// Set updated property
					_isSendEmail = value;

					// Notify subscribers
					OnPropertyChanged("IsSendEmail");

					// Commit Transaction
					if (transaction != null)
						transaction.Commit();
				}

				IsDirty = true;
			}
		}

		/// <summary>
		/// Gets or sets the value of from address.
		/// </summary>
		/// <value>Value of from address.</value>
		[LCategory("Exporter_EmailPublicationSetup")]
		[LDisplayName("Property_Exporter_FromAddress")]
		[LDescription("Property_Exporter_FromAddress_Description")]
		[SortIndex(1)]
		public string FromAddress
		{
			get { return _fromAddress; }

			set
			{
				Constraints.CheckNotIsReadOnly(IsReadOnly);

				// Do nothing if no change was performed
				if (_fromAddress == value)
					return;

				// Null or empty clears the address without validation. An invalid address throws
				// before the transaction is created, so the field and undo history stay unchanged.
				if (!string.IsNullOrEmpty(value) && !EmailUtilities.VerifyEmail(value))
					throw new ArgumentException(Ralvatix.ObjectModel.Exporters.Resources.Strings.Exporter_InvalidEmailError);

				// Post undo/redo command
				using (Transaction transaction = PropertyCommand<string>.CreateTransaction(UndoPolicy, string.Format(Ralvatix.ObjectModel.Exporters.Resources.Strings.PropertyChanged, Ralvatix.ObjectModel.Exporters.Resources.Strings.Property_Exporter_FromAddress), this, "FromAddress", _fromAddress))
				{
					// Set updated property
					_fromAddress = value;

					// Notify subscribers
					OnPropertyChanged("FromAddress");

					// Commit Transaction
					if (transaction != null)
						transaction.Commit();
				}

				IsDirty = true;
			}

		}

		/// <summary>
		/// Gets or sets the value of the to addresses.
		/// </summary>
		/// <value>Value of the to addresses.</value>
		[LCategory("Exporter_EmailPublicationSetup")]
		[LDisplayName("Property_Exporter_ToAddresses")]
		[LDescription("Property_Exporter_ToAddresses_Description")]
		[SortIndex(2)]
		public string ToAddresses
		{
			get { return _toAddresses; }

			set
			{
				Constraints.CheckNotIsReadOnly(IsReadOnly);

				// Do nothing if no change was performed
				if (_toAddresses == value)
					return;

				if (!string.IsNullOrEmpty(value))
				{
					// Split string to emails array
					string[] toAddressesList = value.Split(new char[] { EmailSeparator }, StringSplitOptions.RemoveEmptyEntries);

					// Check all addresses
					Array.ForEach(toAddressesList, address =>
					{
						// The first invalid address throws before the transaction is created, so
						// the old value stays and no undo step is recorded.
						if (!EmailUtilities.VerifyEmail(address))
							throw new ArgumentException(Ralvatix.ObjectModel.Exporters.Resources.Strings.Exporter_InvalidEmailError);
					});
				}

				// Post undo/redo command
				using (Transaction transaction = PropertyCommand<string>.CreateTransaction(UndoPolicy, string.Format(Ralvatix.ObjectModel.Exporters.Resources.Strings.PropertyChanged, Ralvatix.ObjectModel.Exporters.Resources.Strings.Property_Exporter_ToAddresses), this, "ToAddresses", _toAddresses))
				{
					// Set updated property
					_toAddresses = value;

					// Notify subscribers
					OnPropertyChanged("ToAddresses");

					// Commit Transaction
					if (transaction != null)
						transaction.Commit();
				}

				IsDirty = true;
			}

		}

		/// <summary>
		/// Gets or sets the value of the replay to address.
		/// </summary>
		/// <value>Value of the replay to address.</value>
		[LCategory("Exporter_EmailPublicationSetup")]
		[LDisplayName("Property_Exporter_ReplayToAddress")]
		[LDescription("Property_Exporter_ReplayToAddress_Description")]
		[SortIndex(3)]
		public string ReplayToAddress
		{
			get { return _replayToAddress; }

			set
			{
				Constraints.CheckNotIsReadOnly(IsReadOnly);

				// Do nothing if no change was performed
				if (_replayToAddress == value)
					return;

				// The same rule as FromAddress applies: empty clears, and an invalid address
				// throws before anything changes.
				if (!string.IsNullOrEmpty(value) && !EmailUtilities.VerifyEmail(value))
					throw new ArgumentException(Ralvatix.ObjectModel.Exporters.Resources.Strings.Exporter_InvalidEmailError);

				// Post undo/redo command
				using (Transaction transaction = PropertyCommand<string>.CreateTransaction(UndoPolicy, string.Format(Ralvatix.ObjectModel.Exporters.Resources.Strings.PropertyChanged, Ralvatix.ObjectModel.Exporters.Resources.Strings.Property_Exporter_ReplayToAddress), this, "ReplayToAddress", _replayToAddress))
				{
					// Set updated property
					_replayToAddress = value;

					// Notify subscribers
					OnPropertyChanged("ReplayToAddress");

					// Commit Transaction
					if (transaction != null)
						transaction.Commit();
				}

				IsDirty = true;
			}
		}

		/// <summary>
		/// Gets or sets the value of the subject.
		/// </summary>
		/// <value>Value of the subject.</value>
		[LCategory("Exporter_EmailPublicationSetup")]
		[LDisplayName("Property_Exporter_Subject")]
		[LDescription("Property_Exporter_Subject_Description")]
		[SortIndex(4)]
		public string Subject
		{
			get { return _subject; }

			set
			{
				Constraints.CheckNotIsReadOnly(IsReadOnly);

				// Do nothing if no change was performed
				if (_subject == value)
					return;

				// Post undo/redo command
				using (Transaction transaction = PropertyCommand<string>.CreateTransaction(UndoPolicy, string.Format(Ralvatix.ObjectModel.Exporters.Resources.Strings.PropertyChanged, Ralvatix.ObjectModel.Exporters.Resources.Strings.Property_Exporter_Subject), this, "Subject", _subject))
				{
					// Set updated property
					_subject = value;

					// Notify subscribers
					OnPropertyChanged("Subject");

					// Commit Transaction
					if (transaction != null)
						transaction.Commit();
				}

				IsDirty = true;
			}
		}

		/// <summary>
		/// Gets or sets the value of the body.
		/// </summary>
		/// <value>Value of the body.</value>
		[LCategory("Exporter_EmailPublicationSetup")]
		[LDisplayName("Property_Exporter_Body")]
		[LDescription("Property_Exporter_Body_Description")]
		[SortIndex(5)]
		[Editor(typeof(System.ComponentModel.Design.MultilineStringEditor), typeof(UITypeEditor))]
		public string Body
		{
			get { return _body; }

			set
			{
				Constraints.CheckNotIsReadOnly(IsReadOnly);

				// Do nothing if no change was performed
				if (_body == value)
					return;

				// Post undo/redo command
				using (Transaction transaction = PropertyCommand<string>.CreateTransaction(UndoPolicy, string.Format(Ralvatix.ObjectModel.Exporters.Resources.Strings.PropertyChanged, Ralvatix.ObjectModel.Exporters.Resources.Strings.Property_Exporter_Body), this, "Body", _body))
				{
					// Set updated property
					_body = value;

					// Notify subscribers
					OnPropertyChanged("Body");

					// Commit Transaction
					if (transaction != null)
						transaction.Commit();
				}

				IsDirty = true;
			}
		}

		/// <summary>
		/// Gets or sets a value indicating whether [is archive attachments].
		/// </summary>
		/// <value>
		///   <c>true</c> if [is archive attachments]; otherwise, <c>false</c>.
		/// </value>
		[LCategory("Exporter_EmailPublicationSetup")]
		[LDisplayName("Property_Exporter_IsArchiveAttachments")]
		[LDescription("Property_Exporter_IsArchiveAttachments_Description")]
		[SortIndex(6)]
		public bool IsArchiveAttachments
		{
			get { return _isArchiveAttachments; }

			set
			{
				Constraints.CheckNotIsReadOnly(IsReadOnly);

				// Do nothing if no change was performed
				if (_isArchiveAttachments == value)
					return;

				// Post undo/redo command
				using (Transaction transaction = PropertyCommand<bool>.CreateTransaction(UndoPolicy, string.Format(Ralvatix.ObjectModel.Exporters.Resources.Strings.PropertyChanged, Ralvatix.ObjectModel.Exporters.Resources.Strings.Property_Exporter_IsArchiveAttachments), this, "IsArchiveAttachments", _isArchiveAttachments))
				{
					// Set updated property
					_isArchiveAttachments = value;

					// Notify subscribers
					OnPropertyChanged("IsArchiveAttachments");

					// Commit Transaction
					if (transaction != null)
						transaction.Commit();
				}

				IsDirty = true;
			}
		}
		#endregion
	}
}
