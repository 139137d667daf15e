/*
 * Runs a file export at runtime and supplies a small time/value pair type. FileExporterRuntime
 * reads its settings from the FileSetup tag, which SetupSourceTag fills from the design-time
 * FileExporter while the item is being created. SaveData drives one export: it builds a
 * time-stamped file name, opens the file after a drive lookup and an optional fullness check, and
 * hands the stream to the overridable SaveDataCore. It retries for as long as the export state
 * asks it to. The DiskFull and DiskFailure tag attributes record the outcome, a failed or
 * cancelled export deletes its file, and a static lock serializes file creation across instances.
 */
using System;
using System.ComponentModel.Design;
using System.Diagnostics;
using System.IO;
using System.Runtime.InteropServices;
using Ralvatix.ObjectModel.HistoricalService.Resources;
using Ralvatix.ObjectModel.ProjectManaging;
using Ralvatix.ObjectModel.Trees;
using Ralvatix.Tools;
using Ralvatix.Tools.Utilities;
using Ralvatix.ObjectModel.HistoricalServiceInterfaces;


namespace Ralvatix.ObjectModel.HistoricalService.Export
{
    /// <summary>
    /// Pairs a timestamp with a value; ToString appends the milliseconds because the default
    /// DateTime text leaves them out.
    /// </summary>
    public class TrendValue
    {
        public DateTime Time;
        public AttributeValue Value;

        /// <summary>
        /// Starts at DateTime.MinValue with the default AttributeValue.
        /// </summary>
        public TrendValue()
            : this(DateTime.MinValue, default(AttributeValue))
        {
        }

        public TrendValue(DateTime Time, AttributeValue value)
        {
            this.Time = Time;
            this.Value = value;
        }

        /// <summary>
        /// Copies both fields from another instance; a null argument throws NullReferenceException.
        /// </summary>
        public void AssignFrom(TrendValue value)
        {
            Time = value.Time;
            Value = value.Value;
        }

        public override string ToString()
        {
            return String.Concat(this.Value.AsString, " [", Time, " ", Time.Millisecond, "]");
        }
    }

    public class FileExporterRuntime : ExporterBaseRuntime
    {
        #region Constants and Fields

        private static readonly object s_sync = new object();

        #endregion

        #region Constructors

        /// <summary>
        /// The node must be a TaggedObjectHolderTreeNode or the cast throws InvalidCastException; a
        /// stored object that is not a FileExporter gives an ArgumentException.
        /// </summary>
        public FileExporterRuntime(TaggedObjectPrimaryTreeNode node)
            : base(node)
        {
            var exporter = ((TaggedObjectHolderTreeNode) node).StoredObject as FileExporter;

            if (exporter == null)
            {
                throw new ArgumentException(Strings.FailedToGetFileExporter);
            }

            m_owner = exporter;
        }

        #endregion

        #region Properties

        /// <summary>
        /// These getters read the FileSetup tag, not the owner's fields, so they return the values
        /// SetupSourceTag copied in or the values set later at runtime.
        /// </summary>
        public string FileNameHeader
        {
            get
            {
                return GetValue(FileExporter.FileSetupTagName, FileExporter.FileNameHeaderAttribute).AsString;
            }
        }

        public string PathToSaveData
        {
            get
            {
                return GetValue(FileExporter.FileSetupTagName, FileExporter.PathToSaveDataAttribute).AsString;
            }
        }

        public bool CheckDriveFreeSpace
        {
            get
            {
                return GetValue(FileExporter.FileSetupTagName, FileExporter.CheckDriveFreeSpaceAttribute).AsBoolean;
            }
        }

        /// <summary>
        /// Stored as Single in the tag but read as double here, matching the double arithmetic of
        /// the fullness check in OpenFile.
        /// </summary>
        public double DriveFullPercent
        {
            get
            {
                return GetValue(FileExporter.FileSetupTagName, FileExporter.DriveFullPercentAttribute).AsDouble;
            }
        }

        /// <summary>
        /// Setting writes the tag attribute, so the flag is visible to anything that reads the
        /// FileSetup tag, not only to this object.
        /// </summary>
        public bool DiskFailure
        {
            get
            {
                return GetValue(FileExporter.FileSetupTagName, FileExporter.DiskFailureAttribute).AsBoolean;
            }
            set
            {
                SetValueInternal(FileExporter.FileSetupTagName, FileExporter.DiskFailureAttribute, new AttributeValue(value), false);
            }
        }

        public bool DiskFull
        {
            get
            {
                return GetValue(FileExporter.FileSetupTagName, FileExporter.DiskFullAttribute).AsBoolean;
            }
            set
            {
                SetValueInternal(FileExporter.FileSetupTagName, FileExporter.DiskFullAttribute, new AttributeValue(value), false);
            }
        }

        #endregion

        #region Implementation

        /// <summary>
        /// The design-time exporter this runtime was built from, used for its Name, ProjectItem,
        /// GetDefaultExt and the settings copied at creation.
        /// </summary>
        private readonly FileExporter m_owner;

        /// <summary>
        /// Settings are copied only in the Creating state; other state changes leave the current
        /// tag values untouched.
        /// </summary>
        protected override void OnDesignModeChanging(ProjectItemState state)
        {
            base.OnDesignModeChanging(state);

            if (state != ProjectItemState.Creating)
            {
                return;
            }

            SetupSourceTag();
        }

        protected override void SaveData(ExportState state)
        {
            // A cancel before the start returns without creating or deleting any file.
            if (state.IsCancel)
            {
                return;
            }

            state.SetOperationName(Strings.PrepareSaveData);

            var failed = false;

            // The name is computed once, so every retry reuses the same timestamp instead of
            // making a new one.
            var fileName =
                GetFileName();

            // Each pass tries one full open and write; success leaves through the break at the
            // end, while a failure either loops again or sets failed, which ends the loop.
            while (!failed)
            {
                try
                {
                    using(var stream = OpenFile(fileName))
                    {
                        // Keeps the name that was actually opened, which may carry a suffix from
                        // GetUniqueFileName, so the delete below and any retry use it.
                        fileName = stream.Name;
                        try
                        {
                            SaveDataCore(state, stream);
                        }
                        catch (Exception e)
                        {
                            // Only the Win32 disk-full errors mark the disk as full.
                            var code = Marshal.GetHRForException(e) & 0xFFFF;
                            if (e is IOException && (code == 0x70 || code == 0x27))
                            {
                                // DiskFull is set before the rethrow, so the outer handler still
                                // marks DiskFailure and runs the retry logic.
                                DiskFull = true;
                            }
                            throw;
                        }
                    }

                    // Both flags are cleared only after SaveDataCore has finished and the stream
                    // has closed without error.
                    DiskFull = false;
                    DiskFailure = false;
                }
                catch (Exception exc)
                {
                    // Every failure sets DiskFailure, including a missing drive or a full disk
                    // reported by OpenFile; DiskFull stays as the failing step left it.
                    DiskFailure = true;

                    if (IsSendMessageToEventLog)
                    {
                        SendMessage(
                            StringUtilities.Format(
                                Strings.ErrorExportToFile,
                                exc.Message));
                    }

                    // AskToTryAgain is not called once the state is cancelled; a cancel or a false
                    // answer stops retrying. Example: the first open fails, the retry is accepted
                    // and succeeds, so failed stays false and the completion message is sent.
                    failed = state.IsCancel || !state.AskToTryAgain(exc);

                    HistoricalServiceLog.Trace.TraceData(
                        TraceEventType.Error,
                        0,
                        exc);

                    continue;
                }

                break;
            }

            // delete file

            if ((failed) || (state.IsCancel))
            {
                // A partial file from a failed or cancelled export is removed; errors while
                // deleting are only traced, so they don't replace the original outcome.
                try
                {
                    if (File.Exists(fileName))
                    {
                        File.Delete(fileName);
                    }
                }
                catch (Exception e)
                {
                    HistoricalServiceLog.Trace.TraceData(
                        TraceEventType.Error,
                        0,
                        e);
                }
            }
            else
            {
                if (IsSendMessageToEventLog)
                {
                    SendMessage(
                        Strings.ExportCompleted);
                }
            }
        }

        /// <summary>
        /// The base implementation writes nothing and reports success; SaveData ignores the
        /// returned value and treats only exceptions as failure.
        /// </summary>
        protected virtual bool SaveDataCore(
            ExportState state,
            FileStream stream)
        {
            return true;
        }

        /// <summary>
        /// Example: an exporter named Exp1 with header Daily stores Exp1_Daily, and an empty header
        /// stores Exp1; both disk flags start false.
        /// </summary>
        private void SetupSourceTag()
        {
            string fileNameHeader;

            if (m_owner.FileNameHeader.Length == 0)
            {
                fileNameHeader = m_owner.Name;
            }
            else
            {
                fileNameHeader = m_owner.Name + "_" + m_owner.FileNameHeader;
            }

            SetValueInternal(FileExporter.FileSetupTagName, FileExporter.FileNameHeaderAttribute, new AttributeValue(fileNameHeader), false);
            SetValueInternal(FileExporter.FileSetupTagName, FileExporter.PathToSaveDataAttribute, new AttributeValue(m_owner.PathToSaveData), false);
            SetValueInternal(FileExporter.FileSetupTagName, FileExporter.CheckDriveFreeSpaceAttribute, new AttributeValue(m_owner.CheckDriveFreeSpace), false);
            SetValueInternal(FileExporter.FileSetupTagName, FileExporter.DriveFullPercentAttribute, new AttributeValue(m_owner.DriveFullPercent), false);
            SetValueInternal(FileExporter.FileSetupTagName, FileExporter.DiskFailureAttribute, new AttributeValue(false), false);
            SetValueInternal(FileExporter.FileSetupTagName, FileExporter.DiskFullAttribute, new AttributeValue(false), false);
        }

        /// <summary>
        /// A rooted PathToSaveData is used as it is, a relative one is combined with the folder of
        /// the project file after path macros are expanded, and an empty one falls back to that
        /// folder.
        /// </summary>
        private string GetFileName()
        {
            var pathToSaveData =
                PathToSaveData;

            var path =
                Path.GetDirectoryName(PathMacroses.ProcessPathMacroses(m_owner.ProjectItem.FileName));

            if (!string.IsNullOrEmpty(pathToSaveData))
            {
                path = Path.IsPathRooted(pathToSaveData)
                           ? pathToSaveData
                           : Path.Combine(path, pathToSaveData);
            }

            // next part is used to avoid situation when header or exporter name 
            // contain extension, i.e. example.txt, for xml exporter this cause 
            // bad error when Excel couldn't read file. after this code 
            // file name will be as expected (or we'll try to do this =) 
            // 1. Header is under my control, so set real extension to it
            // extension will be added if header doesn't contain any within.
            var headerExtension = Path.GetExtension(FileNameHeader);            
            // The timestamp uses the local clock down to milliseconds. Example: header
            // Exp1_Report.csv becomes Exp1_Report plus _yyyy_MM_dd_HH_mm_ss_fff plus .csv, and a
            // header without an extension gets GetDefaultExt() instead.
            string fileName = Path.GetFileNameWithoutExtension(FileNameHeader) + DateTime.Now.ToString("_yyyy_MM_dd_HH_mm_ss_fff") + 
                (string.IsNullOrEmpty(headerExtension) ? m_owner.GetDefaultExt() : headerExtension);

            var fullName = Path.Combine(path, fileName);

            return fullName;            
        }

        private FileStream OpenFile(string fileName)
        {
            DriveInfo drive = null;

            foreach (var d in DriveInfo.GetDrives())
            {
                if (!fileName.StartsWith(d.Name))
                {
                    continue;
                }

                drive = d;
                break;
            }

            if (drive == null)
            {
                throw new ApplicationException(
                    StringUtilities.Format(
                        Strings.FileExporter_LogicalDiskNotFound,
                        Path.GetPathRoot(fileName)));
            }

            if (CheckDriveFreeSpace)
            {
                var totalSize = drive.TotalSize;
                var totalFreeSpace = drive.TotalFreeSpace;

                // Used share of the drive in percent. Example: 500 GB total with 40 GB free gives
                // 92, which is above a threshold of 90, so DiskFull is set and the export fails
                // before any file is created.
                if (100.0 * (totalSize - totalFreeSpace) / totalSize
                    > DriveFullPercent)
                {
                    DiskFull = true;
                    throw new ApplicationException(
                        StringUtilities.Format(
                            Strings.FileExporter_LogicalDiskIsFull,
                            Path.GetPathRoot(fileName)));
                }
            }

            // The lock covers the directory check, the name check and file creation, so two
            // instances in this process cannot both take the same free name.
            lock (s_sync)
            {
                string path = Path.GetDirectoryName(fileName);

                if (!Directory.Exists(path))
                {
                    // A directory created just now cannot hold the file yet, so the name check
                    // only runs when the directory already existed.
                    Directory.CreateDirectory(path);                                        
                }
                else
                { 
                    if(File.Exists(fileName))
                    {
                        fileName = GetUniqueFileName(fileName);
                    }
                }
                // The renamed path from GetUniqueFileName reaches SaveData through the stream's
                // Name, so the later delete uses the opened name.
                return new FileStream(fileName, FileMode.Create);
            }
        }

        /// <summary>
        /// Appends _1, _2 and so on to the whole name, after any extension: a.csv becomes a.csv_1,
        /// or a.csv_2 if that exists; the loop stops at the first name not found on disk.
        /// </summary>
        private static string GetUniqueFileName(string fileName)
        {
            int suffix = 1;

            var result = fileName + "_" + suffix;

            while (File.Exists(result))
            {
                result = fileName + "_" + ++suffix;
            }

            return result;
        }

        /// <summary>
        /// Maps the NoDataValue setting to the text written for missing values; an enum value not
        /// listed in the switch keeps the Strings.NoData default.
        /// </summary>
        protected string GetNoDataStringValue()
        {
            var noDataValue =
                NoDataValue;

            var result =
                Strings.NoData;

            switch (noDataValue)
            {
                case ExporterNoDataValue.EmptyString:
                    {
                        result = string.Empty;
                        break;
                    }
                case ExporterNoDataValue.Hyphen:
                    {
                        result = "-";
                        break;
                    }
                case ExporterNoDataValue.NoDataString:
                    {
                        result = Strings.NoData;
                        break;
                    }
                case ExporterNoDataValue.Null:
                    {
                        result = "Null";
                        break;
                    }
                case ExporterNoDataValue.Space:
                    {
                        result = " ";
                        break;
                    }
            }

            return result;
        }

        #endregion
    }
}
