/*
 * Holds the design-time settings of an exporter that writes to files: a file name header, a target
 * folder, and an optional drive-fullness check with its threshold percent. The four settings are
 * persisted by two separate mechanisms: the SerializationInfo constructor with GetObjectData, and
 * the versioned custom serializer. They are edited undoably from the property grid. Once the
 * exporter is attached to a project item it makes sure a FileSetup tag with six attributes exists,
 * which the runtime object returned by CreateRuntimeObject reads and updates while exporting.
 * DiskFailure and DiskFull are plain fields that neither serializer stores.
 */
using System;
using System.IO;
using System.Windows.Forms.Design;
using System.ComponentModel;
using System.Drawing.Design;
using System.Runtime.Serialization;
using Ralvatix.GraphicEngine;
using Ralvatix.ObjectModel.HistoricalService.Resources;
using Ralvatix.ObjectModel.ProjectManaging;
using Ralvatix.ObjectModel.TagManaging;
using Ralvatix.Tools;
using Ralvatix.Tools.CustomSerialize;
using Ralvatix.Tools.PropertyGridCustomize;
using Ralvatix.Tools.Utilities;
using Ralvatix.ObjectModel.AttributeManaging;
using Ralvatix.ObjectModel.HistoricalServiceInterfaces;
using Ralvatix.ObjectModel.Trees;
using Stream = System.IO.Stream;

namespace Ralvatix.ObjectModel.HistoricalService.Export
{
    /// <summary>
    /// The Serializable attribute goes with the SerializationInfo constructor and GetObjectData;
    /// the ICustomDeserializer constructor and Serialize form a second, independent format that
    /// carries its own version number.
    /// </summary>
    [Serializable]
    class FileExporter : ExporterBase
    {
        #region Constants and Fields

        // Version history:
        // 1 - initial version
        private const int Version = 1;

        /// <summary>
        /// Name of the tag descriptor that holds the file settings; FileExporterRuntime reads and
        /// writes every one of its attributes through this name.
        /// </summary>
        internal const string FileSetupTagName = "FileSetup";

        private const bool DefaultCheckDriveFreeSpace = false;
        /// <summary>
        /// Percent of the drive's total size that may be in use before the runtime refuses to open
        /// a file; it also feeds the DefaultValue attribute of DriveFullPercent, so the grid's
        /// reset value follows it.
        /// </summary>
        private const float DefaultDriveFullPercent = 90;

        private static readonly string DefaultFileNameHeader =
            string.Empty;

        /// <summary>
        /// Evaluated once, when the type is first initialized, so it holds the process working
        /// directory of that moment; it only serves as the tag attribute default, while new
        /// instances take their path from the project.
        /// </summary>
        private static readonly string DefaultPathToSaveData =
            System.Environment.CurrentDirectory;

        /// <summary>
        /// Each of these names is used as a SerializationInfo key, an undo property name and a
        /// FileSetup tag attribute name, so renaming one stops stored data written under the old
        /// name from being read.
        /// </summary>
        public const string FileNameHeaderAttribute = "FileNameHeader";
        public const string PathToSaveDataAttribute = "PathToSaveData";
        public const string CheckDriveFreeSpaceAttribute = "CheckDriveFreeSpace";
        public const string DriveFullPercentAttribute = "DriveFullPercent";
        public const string DiskFailureAttribute = "DiskFailure";
        public const string DiskFullAttribute = "DiskFull";


        private string m_fileNameHeader;
        private string m_pathToSaveData;
        private bool m_checkDriveFreeSpace;
        private float m_driveFullPercent;
        /// <summary>
        /// Neither serialized form includes these two flags; they only supply the initial values of
        /// the matching tag attributes.
        /// </summary>
        private bool m_diskFailure;
        private bool m_diskFull;

        #endregion

        #region Constructors

        /// <summary>
        /// If no project instance exists, the path stays null. Example: a project file
        /// C:\Proj\plant.prj gives C:\Proj\Export.
        /// </summary>
        protected FileExporter()
        {
            m_fileNameHeader = DefaultFileNameHeader;

            var project =
                Project.Instance;

            if (project != null)
            {
                m_pathToSaveData = Path.GetDirectoryName(project.FileName) + "\\Export";
            }

            m_checkDriveFreeSpace = DefaultCheckDriveFreeSpace;
            m_driveFullPercent = DefaultDriveFullPercent;
        }

        /// <summary>
        /// Reads the keys that GetObjectData writes; the disk flags are not restored and keep their
        /// default false.
        /// </summary>
        protected FileExporter(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
            m_fileNameHeader = info.GetString(FileNameHeaderAttribute);
            m_pathToSaveData = info.GetString(PathToSaveDataAttribute);
            m_checkDriveFreeSpace = info.GetBoolean(CheckDriveFreeSpaceAttribute);
            m_driveFullPercent = info.GetSingle(DriveFullPercentAttribute);
        }

        protected FileExporter(ICustomDeserializer deserializer)
            : base(deserializer)
        {
            // The version has to be read first because Serialize writes it right after the base
            // class data; CheckVersion compares it with the current version before any field is
            // read.
            Constraints.CheckVersion(deserializer.ReadInt32(), Version);

            // The read order must match the write order in Serialize exactly: header, path, check
            // flag, percent.
            m_fileNameHeader = deserializer.ReadString();
            m_pathToSaveData = deserializer.ReadString();
            m_checkDriveFreeSpace = deserializer.ReadBoolean();
            m_driveFullPercent = deserializer.ReadSingle();
        }

        #endregion

        #region Serialization

        /// <summary>
        /// Every key added here needs a matching read in the SerializationInfo constructor,
        /// otherwise the value is written but lost on load.
        /// </summary>
        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            base.GetObjectData(info, context);

            info.AddValue(FileNameHeaderAttribute, m_fileNameHeader);
            info.AddValue(PathToSaveDataAttribute, m_pathToSaveData);
            info.AddValue(CheckDriveFreeSpaceAttribute, m_checkDriveFreeSpace);
            info.AddValue(DriveFullPercentAttribute, m_driveFullPercent);
        }

        public override void Serialize(ICustomSerializer serializer)
        {
            base.Serialize(serializer);

            serializer.Write(Version);

            serializer.Write(m_fileNameHeader);
            serializer.Write(m_pathToSaveData);
            serializer.Write(m_checkDriveFreeSpace);
            serializer.Write(m_driveFullPercent);
        }

        #endregion

        #region Properties

        /// <summary>
        /// Prefix for exported file names; at runtime the exporter name is joined in front of it.
        /// </summary>
        [LCategory("FileExporter_FileSetup")]

        [LDisplayName("Property_FileExporter_FileNameHeader")]
        [LDescription("Description_FileExporter_FileNameHeader")]
        [SortIndex(0)]
        [Transform(false)]
        public string FileNameHeader
        {
            get
            {
                return m_fileNameHeader;
            }
            set
            {
                // Null and names that fail the file name check raise exceptions, unlike the path
                // and percent setters, which drop bad input without any message.
                if (value == null)
                {
                    throw new ArgumentNullException("value");
                }

                if (!PathUtilities.IsValidFileName(value))
                {
                    throw new ArgumentException(Strings.InvalidExporterHeader); 
                }

                // The field is written only inside the delegate, which SetUndoHoldProperty
                // receives together with the old and new values so the change is recorded for
                // undo.
                SetUndoHoldProperty<string>(
                    FileNameHeaderAttribute,
                    FileNameHeaderAttribute,
                    m_fileNameHeader,
                    value,
                    delegate(string newValue)
                    {
                        m_fileNameHeader = newValue;
                    });
            }
        }

        [LCategory("FileExporter_FileSetup")]

        [LDisplayName("Property_FileExporter_PathToSaveData")]
        [LDescription("Description_FileExporter_PathToSaveData")]
        [SortIndex(1)]
        [Editor(typeof(FolderNameEditor), typeof(UITypeEditor))]
        [Transform(false)]
        public string PathToSaveData
        {
            get
            {
                return m_pathToSaveData;
            }
            set
            {
                // A path rejected by CheckPath is ignored and the previous value stays.
                if (!PathUtilities.CheckPath(value))
                {
                    return;
                }

                SetUndoHoldProperty<string>(
                    PathToSaveDataAttribute,
                    PathToSaveDataAttribute,
                    m_pathToSaveData,
                    value,
                    delegate(string newValue)
                    {
                        m_pathToSaveData = newValue;
                    });
            }
        }

        [LCategory("FileExporter_FileSetup")]

        [LDisplayName("Property_FileExporter_CheckDriveFreeSpace")]
        [LDescription("Description_FileExporter_CheckDriveFreeSpace")]
        [DefaultValue(false)]
        [SortIndex(2)]
        [Transform(false)]
        public bool CheckDriveFreeSpace
        {
            get
            {
                return m_checkDriveFreeSpace;
            }
            set
            {
                SetUndoHoldProperty<bool>(
                    CheckDriveFreeSpaceAttribute,
                    CheckDriveFreeSpaceAttribute,
                    m_checkDriveFreeSpace,
                    value,
                    delegate(bool newValue)
                    {
                        m_checkDriveFreeSpace = newValue;
                    });
            }
        }

        [LCategory("FileExporter_FileSetup")]

        [LDisplayName("Property_FileExporter_DriveFullPercent")]
        [LDescription("Description_FileExporter_DriveFullPercent")]
        [DefaultValue(DefaultDriveFullPercent)]
        [SortIndex(3)]
        [Transform(false)]
        public float DriveFullPercent
        {
            get
            {
                return m_driveFullPercent;
            }
            set
            {
                // The range is inclusive: 0 and 100 are stored, while -1 or 100.5 are ignored and
                // the old value stays.
                if (value < 0 || value > 100)
                {
                    return;
                }

                SetUndoHoldProperty<float>(
                    DriveFullPercentAttribute,
                    DriveFullPercentAttribute,
                    m_driveFullPercent,
                    value,
                    delegate(float newValue)
                    {
                        m_driveFullPercent = newValue;
                    });
            }
        }

        /// <summary>
        /// Read-only alias for Name, hidden from the property grid.
        /// </summary>
        [Browsable(false)]
        [Transform(false)]
        public string ObjectName
        {
            get
            {
                return Name;
            }
        }

        /// <summary>
        /// Set directly, without undo; the runtime keeps these flags as attributes of the FileSetup
        /// tag and updates those instead.
        /// </summary>
        [Browsable(false)]
        [Transform(false)]
        public bool DiskFailure
        {
            get
            {
                return m_diskFailure;
            }
            set
            {
                m_diskFailure = value;
            }
        }

        [Browsable(false)]
        [Transform(false)]
        public bool DiskFull
        {
            get
            {
                return m_diskFull;
            }
            set
            {
                m_diskFull = value;
            }
        }
        #endregion

        #region Methods

        /// <summary>
        /// The returned runtime object reads this exporter through the node and refuses to work if
        /// the node does not hold a FileExporter.
        /// </summary>
        public override TaggedObjectRuntime CreateRuntimeObject(TaggedObjectPrimaryTreeNode node)
        {
            return new FileExporterRuntime(node);
        }

        #endregion

        #region Implementation

        /// <summary>
        /// The tag needs a project item, so nothing is created while detached; each later attach
        /// calls EnsureFileSetupTagCreated again, which returns early if the tag already exists.
        /// </summary>
        protected override void OnProjectItemChanged()
        {
            base.OnProjectItemChanged();

            if (ProjectItem == null)
            {
                return;
            }

            EnsureFileSetupTagCreated();
        }

        /// <summary>
        /// The base exporter adds no extension; a subclass returns its own, and the runtime appends
        /// it to the file name when the header carries no extension.
        /// </summary>
        internal virtual string GetDefaultExt()
        {
            return string.Empty;
        }

        private void EnsureFileSetupTagCreated()
        {
            var tagDescriptor =
                TagDescriptors[FileSetupTagName];


            // Makes the method safe to repeat: an existing FileSetup tag is kept as it is and no
            // second one is added.
            if (tagDescriptor != null)
            {
                return;
            }

            var type =
                new TagDescriptorType();

            // The first four attributes take the static defaults, not this instance's fields; the
            // runtime copies the instance values into the tag later, when the item is being
            // created.
            type.AttributeDescriptors.Add(new AttributeDescriptor(FileNameHeaderAttribute,
                                                                  Strings.Property_FileExporter_FileNameHeader,
                                                                  AttributeValue.TypeCode.String,
                                                                  DefaultFileNameHeader));

            type.AttributeDescriptors.Add(new AttributeDescriptor(PathToSaveDataAttribute,
                                                                  Strings.Property_FileExporter_PathToSaveData,
                                                                  AttributeValue.TypeCode.String,
                                                                  DefaultPathToSaveData));

            type.AttributeDescriptors.Add(new AttributeDescriptor(CheckDriveFreeSpaceAttribute,
                                                                  Strings.Property_FileExporter_CheckDriveFreeSpace,
                                                                  AttributeValue.TypeCode.Boolean,
                                                                  DefaultCheckDriveFreeSpace));

            type.AttributeDescriptors.Add(new AttributeDescriptor(DriveFullPercentAttribute,
                                                                  Strings.Property_FileExporter_DriveFullPercent,
                                                                  AttributeValue.TypeCode.Single,
                                                                  DefaultDriveFullPercent));

            // The two disk flags take the current property values as defaults and pass an extra
            // true argument that the first four descriptors do not.
            type.AttributeDescriptors.Add(new AttributeDescriptor(DiskFailureAttribute,
                                                                  Strings.Property_FileExporter_DiskFailure,
                                                                  AttributeValue.TypeCode.Boolean,
                                                                  DiskFailure,
                                                                  true));

            type.AttributeDescriptors.Add(new AttributeDescriptor(DiskFullAttribute,
                                                                  Strings.Property_FileExporter_DiskFull,
                                                                  AttributeValue.TypeCode.Boolean,
                                                                  DiskFull,
                                                                  true));

            // Creating the tag is not a user edit, so undo recording is switched off; the finally
            // block switches it back on even if adding the tag throws.
            UndoPolicy.DisableUndo();

            try
            {
                // The library call may return a type object other than the one built above, and
                // the tag descriptor is created from the returned one.
                type = Utilities.EnsureTagDescriptorTypeExistsInLib(ProjectItem, type);

                var exporterTagDescriptor =
                    new ExporterFileSetupTagDescriptor(FileSetupTagName, type);

                TagDescriptors.Add(exporterTagDescriptor);
            }
            finally
            {
                UndoPolicy.EnableUndo();
            }
        }

        #endregion
    }
}
