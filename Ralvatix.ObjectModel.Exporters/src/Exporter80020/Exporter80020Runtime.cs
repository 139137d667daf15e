/*
 * Exports metered history as 80020 XML messages on a background thread and then publishes them.
 * Writing true to the Make attribute of the setup tag calls StartExport, which lets only one
 * worker run at a time through m_exportThread, guarded by m_sync. The worker runs Export, which
 * validates interval and depth, checks disk space and writes one file per day through
 * WriteMessage, with ReadValues supplying each channel's values; Publish then copies or zips the
 * files into a folder and queues an e-mail. On success or failure alike, the worker clears
 * m_exportThread and writes Make back to false, and clearing the project item waits for a running
 * worker.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using System.Xml;
using Ionic.Zip;
using Ralvatix.ObjectModel.Binding;
using Ralvatix.ObjectModel.Exporters.Resources;
using Ralvatix.ObjectModel.HistoricalServiceInterfaces;
using Ralvatix.ObjectModel.ProjectManaging;
using Ralvatix.ObjectModel.Trees;
using Ralvatix.Tools;
using Ralvatix.Tools.Email;
using Ralvatix.Tools.HostFramework;

namespace Ralvatix.ObjectModel.Exporters.Exporter80020
{
    /// <summary>
    /// Runtime of an 80020 exporter. Writing true to ExporterSetup.Make starts an export on a worker
    /// thread, one at a time: for each day of the depth ending with the operational period, the values of
    /// every channel's pen at each interval go into one 80020 XML message, which is then published to the
    /// folder and sent by e-mail as the setup tags say. Make is cleared when the export ends.
    /// </summary>
    internal sealed class Exporter80020Runtime : TaggedObjectRuntime
    {
        private const string SetupTag = ExporterSetupTagDescriptor.TagName;
        /// <summary>
        /// 1440 minutes; the interval must divide this evenly, so each day holds a whole number of
        /// periods.
        /// </summary>
        private const int MinutesPerDay = 24 * 60;

        /// <summary>
        /// Guards m_exportThread only.
        /// </summary>
        private readonly object m_sync = new object();
        private readonly Exporter80020Object m_owner;
        /// <summary>
        /// Non-null only while an export runs; StartExport sets it and the finally block of
        /// DoExport clears it, both under m_sync.
        /// </summary>
        private Thread m_exportThread;

        public Exporter80020Runtime(TaggedObjectPrimaryTreeNode node)
            : base(node)
        {
            // The primary node is expected to be a holder node whose stored object is the 80020
            // exporter; any other node type fails this cast when the runtime is constructed.
            m_owner = (Exporter80020Object)((TaggedObjectHolderTreeNode)node).StoredObject;
        }

        /// <summary>
        /// Folder the messages are written to before they are published.
        /// </summary>
        internal string WorkingFolder
        {
            // Each exporter node gets its own subfolder under the system temp folder, keyed by its
            // Id in "N" format, so exporters with different Ids write into different folders.
            get { return Path.Combine(Path.GetTempPath(), "Exporter80020", ObjectTreeNode.Id.ToString("N")); }
        }

        protected override void OnDesignModeChanging(ProjectItemState state)
        {
            base.OnDesignModeChanging(state);
            if (state == ProjectItemState.Creating)
            {
                // Seeds the runtime tags from the stored settings when the item is created.
                SetupTags();
            }
            else if (state == ProjectItemState.Clearing)
            {
                Thread exportThread;
                lock (m_sync)
                {
                    // The thread is read under the lock but joined outside it: the finally block
                    // of DoExport takes m_sync to clear the field, so joining while holding the
                    // lock would deadlock.
                    exportThread = m_exportThread;
                }
                // Clearing waits here until an export in progress has finished.
                if (exportThread != null)
                    exportThread.Join();
            }
        }

        protected override void OnAttributeValueSetting(string tagName, string attributeName, AttributeValue value)
        {
            // Only a write of true to Make starts an export; writing false, or any other
            // attribute, just passes through. StartExport runs before the base handler is called.
            if (tagName == SetupTag && attributeName == ExporterSetupTagDescriptor.MakeAttribute && value.AsBoolean)
            {
                StartExport();
            }
            base.OnAttributeValueSetting(tagName, attributeName, value);
        }

        /// <summary>
        /// The setup tags start from the exporter's settings; Make is cleared first, and none of these
        /// writes starts an export.
        /// </summary>
        private void SetupTags()
        {
            // Make starts at false, so a freshly created runtime is idle. Null strings in the
            // settings become empty strings, and DriveFullPercent is stored as an int.
            SetValueInternal(SetupTag, ExporterSetupTagDescriptor.MakeAttribute, new AttributeValue(false), false);
            SetValueInternal(SetupTag, Exporter80020SetupTagDescriptor.SenderInnAttribute, new AttributeValue(m_owner.SenderInn ?? string.Empty), false);
            SetValueInternal(SetupTag, Exporter80020SetupTagDescriptor.SenderNameAttribute, new AttributeValue(m_owner.SenderName ?? string.Empty), false);
            SetValueInternal(SetupTag, Exporter80020SetupTagDescriptor.DayLightSavingTimeAttribute, new AttributeValue(m_owner.DayLightSavingTime), false);
            SetValueInternal(SetupTag, Exporter80020SetupTagDescriptor.CodePageAttribute, new AttributeValue(m_owner.CodePage), false);
            SetValueInternal(ExporterFileSetupTagDescriptor.TagName, ExporterFileSetupTagDescriptor.CheckDriveFreeSpaceAttribute, new AttributeValue(m_owner.CheckDriveFreeSpace), false);
            SetValueInternal(ExporterFileSetupTagDescriptor.TagName, ExporterFileSetupTagDescriptor.DriveFullPercentAttribute, new AttributeValue((int)m_owner.DriveFullPercent), false);
            SetValueInternal(ExporterFolderPublicationSetupTagDescriptor.TagName, ExporterFolderPublicationSetupTagDescriptor.IsPublicationToFolderAttribute, new AttributeValue(m_owner.IsPublicationToFolder), false);
            SetValueInternal(ExporterFolderPublicationSetupTagDescriptor.TagName, ExporterFolderPublicationSetupTagDescriptor.PublicationFolderAttribute, new AttributeValue(m_owner.PublicationFolder ?? string.Empty), false);
            SetValueInternal(ExporterFolderPublicationSetupTagDescriptor.TagName, ExporterFolderPublicationSetupTagDescriptor.IsArchivePublicationAttribute, new AttributeValue(m_owner.IsArchivePublication), false);
            SetValueInternal(ExporterEmailPublicationSetupTagDescriptor.TagName, ExporterEmailPublicationSetupTagDescriptor.IsSendEmailAttribute, new AttributeValue(m_owner.IsSendEmail), false);
            SetValueInternal(ExporterEmailPublicationSetupTagDescriptor.TagName, ExporterEmailPublicationSetupTagDescriptor.FromAddressAttribute, new AttributeValue(m_owner.FromAddress ?? string.Empty), false);
            SetValueInternal(ExporterEmailPublicationSetupTagDescriptor.TagName, ExporterEmailPublicationSetupTagDescriptor.ToAddressesAttribute, new AttributeValue(m_owner.ToAddresses ?? string.Empty), false);
            SetValueInternal(ExporterEmailPublicationSetupTagDescriptor.TagName, ExporterEmailPublicationSetupTagDescriptor.ReplayToAddressAttribute, new AttributeValue(m_owner.ReplayToAddress ?? string.Empty), false);
            SetValueInternal(ExporterEmailPublicationSetupTagDescriptor.TagName, ExporterEmailPublicationSetupTagDescriptor.SubjectAttribute, new AttributeValue(m_owner.Subject ?? string.Empty), false);
            SetValueInternal(ExporterEmailPublicationSetupTagDescriptor.TagName, ExporterEmailPublicationSetupTagDescriptor.BodyAttribute, new AttributeValue(m_owner.Body ?? string.Empty), false);
            SetValueInternal(ExporterEmailPublicationSetupTagDescriptor.TagName, ExporterEmailPublicationSetupTagDescriptor.IsArchiveAttachmentsAttribute, new AttributeValue(m_owner.IsArchiveAttachments), false);
        }

        private void StartExport()
        {
            lock (m_sync)
            {
                if (m_exportThread != null)
                {
                    // A second request while an export runs is logged and dropped, not queued.
                    ExportersLog.Trace.TraceData(TraceEventType.Warning, 0, string.Format(Strings.CannotStartExportBusy, m_owner.FullName));
                    return;
                }
                // A background thread does not keep the process alive at exit.
                m_exportThread = new Thread(DoExport) { IsBackground = true };
                m_exportThread.Start();
            }
        }

        private void DoExport()
        {
            // A new thread takes the host's UI language again, for the messages' resource strings.
            HostConfiguration.Instance.ApplyLanguageToThread();
            try
            {
                // Publishing runs only when every file was written; any exception from Export or
                // Publish is logged with the exporter's name and ends this export.
                List<string> files = Export();
                Publish(files);
                ExportersLog.Trace.TraceData(TraceEventType.Information, 0, string.Format(Strings.Exporter_ExportingCompleted, m_owner.FullName));
            }
            catch (Exception exception)
            {
                ExportersLog.Trace.TraceData(TraceEventType.Error, 0, new ExporterException(string.Format(Strings.Exporter_ExportingError, m_owner.FullName), exception));
            }
            finally
            {
                lock (m_sync)
                {
                    // The field is cleared before Make is reset. If the order were reversed, a
                    // true written between the two steps would still find the thread set and be
                    // dropped as busy.
                    m_exportThread = null;
                }
                // Make returns to false after success and failure alike.
                SetValueInternal(SetupTag, ExporterSetupTagDescriptor.MakeAttribute, new AttributeValue(false), false);
            }
        }

        /// <summary>
        /// Writes one message per day of the depth and returns the files.
        /// </summary>
        private List<string> Export()
        {
            // Interval is in minutes and depth in days. With interval 30, 1440 % 30 == 0 and a day
            // has 48 periods; interval 7 leaves 1440 % 7 == 5, so the export fails with
            // PeriodsCountNotValid, as it does for zero or a negative value.
            int interval = GetValue(SetupTag, Exporter80020SetupTagDescriptor.IntervalAttribute).AsInt32;
            int depth = GetValue(SetupTag, Exporter80020SetupTagDescriptor.DepthAttribute).AsInt32;
            // A day is split into whole intervals only.
            if (interval <= 0 || depth <= 0 || MinutesPerDay % interval != 0)
                throw new ExporterException(string.Format(Strings.Exporter80020_PeriodsCountNotValid, m_owner.FullName, interval, depth));

            // The folder is created, or left as is, before the free-space check, which finds the
            // drive from this path.
            Directory.CreateDirectory(WorkingFolder);
            CheckFreeSpace(WorkingFolder);

            // The operational period is converted to local time and cut to midnight, so every
            // message day is a local calendar day.
            DateTime operationalDay = GetValue(SetupTag, Exporter80020SetupTagDescriptor.OperationalPeriodAttribute).AsDateTime.ToLocalTime().Date;
            // Each file takes the next number, starting from the MessageNumber attribute; the
            // attribute itself is not advanced here.
            int messageNumber = GetValue(SetupTag, Exporter80020SetupTagDescriptor.MessageNumberAttribute).AsInt32;
            var files = new List<string>();
            // Days run oldest first and end with the operational day. With depth 3 and operational
            // day D, files are written for D-2, D-1 and D, numbered n, n+1 and n+2. Depth is at
            // least 1, so the list is never empty.
            for (int day = depth - 1; day >= 0; day--)
            {
                files.Add(WriteMessage(operationalDay.AddDays(-day), interval, messageNumber++));
            }
            return files;
        }

        private void CheckFreeSpace(string folder)
        {
            string fileSetup = ExporterFileSetupTagDescriptor.TagName;
            // With the check turned off nothing is measured, and the DiskFailure and DiskFull
            // attributes keep their values.
            if (!GetValue(fileSetup, ExporterFileSetupTagDescriptor.CheckDriveFreeSpaceAttribute).AsBoolean)
                return;
            bool isFull;
            try
            {
                var drive = new DriveInfo(Path.GetPathRoot(Path.GetFullPath(folder)));
                // The drive counts as full when its used share reaches the percentage, compared in
                // integers: a total of 100 GB with 15 GB free and 80 percent gives 85 * 100 = 8500
                // >= 100 * 80 = 8000, so it is full. DiskFailure is cleared once the drive could
                // be read.
                isFull = (drive.TotalSize - drive.AvailableFreeSpace) * 100 >= drive.TotalSize * GetValue(fileSetup, ExporterFileSetupTagDescriptor.DriveFullPercentAttribute).AsInt64;
                SetValueInternal(fileSetup, ExporterFileSetupTagDescriptor.DiskFailureAttribute, new AttributeValue(false), true);
            }
            catch (Exception)
            {
                // Any failure to query the drive sets DiskFailure and is rethrown, which ends the
                // export in DoExport.
                SetValueInternal(fileSetup, ExporterFileSetupTagDescriptor.DiskFailureAttribute, new AttributeValue(true), true);
                throw;
            }
            // DiskFull is updated on every check, so it clears again once space is freed; a full
            // drive stops the export before any file is written.
            SetValueInternal(fileSetup, ExporterFileSetupTagDescriptor.DiskFullAttribute, new AttributeValue(isFull), true);
            if (isFull)
                throw new NotEnoughSpaceException();
        }

        /// <summary>
        /// The message of one day: sender, then each consumer with its measuring points and their
        /// channels, each channel with one value per interval.
        /// </summary>
        private string WriteMessage(DateTime day, int interval, int messageNumber)
        {
            string senderInn = GetValue(SetupTag, Exporter80020SetupTagDescriptor.SenderInnAttribute).AsString;
            // Files are named from the sender INN, the day and the number, formatted with the
            // invariant culture, so the date part is always yyyyMMdd.
            string file = Path.Combine(WorkingFolder, string.Format(CultureInfo.InvariantCulture, "80020_{0}_{1:yyyyMMdd}_{2}.xml", senderInn, day, messageNumber));
            var timeStamps = new List<DateTime>();
            // Stamps run from midnight to the following midnight, both included. With interval 30
            // there are 49 stamps bounding 48 periods, and the last period ends at 0000 of the
            // next day.
            for (int minute = 0; minute <= MinutesPerDay; minute += interval)
                timeStamps.Add(day.AddMinutes(minute));

            // The encoding comes from the CodePage attribute; Encoding.GetEncoding throws for an
            // unknown code page, and that fails the export.
            var settings = new XmlWriterSettings
            {
                Encoding = Encoding.GetEncoding(GetValue(SetupTag, Exporter80020SetupTagDescriptor.CodePageAttribute).AsInt32),
                Indent = true
            };
            using (XmlWriter writer = XmlWriter.Create(file, settings))
            {
                writer.WriteStartElement("message");
                writer.WriteAttributeString("class", "80020");
                writer.WriteAttributeString("version", "2");
                writer.WriteAttributeString("number", messageNumber.ToString(CultureInfo.InvariantCulture));
                writer.WriteStartElement("datetime");
                // The timestamp is the local time of writing, while day is the day the message
                // covers.
                writer.WriteElementString("timestamp", DateTime.Now.ToString("yyyyMMddHHmmss", CultureInfo.InvariantCulture));
                writer.WriteElementString("daylightsavingtime", GetValue(SetupTag, Exporter80020SetupTagDescriptor.DayLightSavingTimeAttribute).AsInt32.ToString(CultureInfo.InvariantCulture));
                writer.WriteElementString("day", day.ToString("yyyyMMdd", CultureInfo.InvariantCulture));
                writer.WriteEndElement();
                writer.WriteStartElement("sender");
                writer.WriteElementString("inn", senderInn);
                writer.WriteElementString("name", GetValue(SetupTag, Exporter80020SetupTagDescriptor.SenderNameAttribute).AsString);
                writer.WriteEndElement();
                // Consumers, points and channels are read from the live model in list order, and
                // each becomes an area, measuringpoint or measuringchannel element.
                foreach (Consumer consumer in m_owner.ExporterModel.Consumers)
                {
                    writer.WriteStartElement("area");
                    writer.WriteElementString("inn", consumer.INN);
                    writer.WriteElementString("name", consumer.Name);
                    foreach (MeasuringPoint point in consumer.MeasuringPoints)
                    {
                        writer.WriteStartElement("measuringpoint");
                        writer.WriteAttributeString("code", point.Code);
                        writer.WriteAttributeString("name", point.Name);
                        foreach (MeasuringChannel channel in point.MeasuringChannels)
                        {
                            writer.WriteStartElement("measuringchannel");
                            writer.WriteAttributeString("code", channel.Code);
                            writer.WriteAttributeString("desc", channel.Description);
                            // Value i becomes a period from stamp i to stamp i + 1, both formatted
                            // HHmm.
                            IList<AttributeValue> values = ReadValues(channel, timeStamps);
                            for (int i = 0; i < values.Count; i++)
                            {
                                writer.WriteStartElement("period");
                                writer.WriteAttributeString("start", timeStamps[i].ToString("HHmm", CultureInfo.InvariantCulture));
                                writer.WriteAttributeString("end", timeStamps[i + 1].ToString("HHmm", CultureInfo.InvariantCulture));
                                // The invariant culture keeps a dot as the decimal separator
                                // whatever the thread's language.
                                writer.WriteElementString("value", values[i].AsDouble.ToString(CultureInfo.InvariantCulture));
                                writer.WriteEndElement();
                            }
                            writer.WriteEndElement();
                        }
                        writer.WriteEndElement();
                    }
                    writer.WriteEndElement();
                }
                // Closes the message element; disposing the writer flushes the file before its
                // path is returned.
                writer.WriteEndElement();
            }
            return file;
        }

        /// <summary>
        /// The channel's pen over the day, one value per interval (HistoryValuesHelper.InterpolateValues).
        /// </summary>
        private IList<AttributeValue> ReadValues(MeasuringChannel channel, IList<DateTime> timeStamps)
        {
            AttributeDescriptorLocator locator = channel.Locator;
            // The locator is resolved relative to the exporter object. A channel with no binding,
            // or one whose target cannot be found, fails the whole export with the channel's
            // binding name.
            object node = locator == null ? null : locator.ObjectLocator.Find(m_owner);
            if (node == null)
                throw new ExporterException(string.Format(Strings.Exporter_BindingWrong, m_owner.FullName, channel.BindingName));
            // History is read in UTC from the channel's history group, over the whole day from the
            // first stamp to the last.
            AttributeValue[] values = HistoricalServiceHelper.ReadRaw(node, locator.TagDescriptorName, locator.AttributeDescriptorName,
                channel.HistoryGroupName, timeStamps[0].ToUniversalTime(), timeStamps[timeStamps.Count - 1].ToUniversalTime(), true);
            // Raw samples are fitted onto the stamps using the channel's PointInIntervalIfMany
            // choice.
            return values.ToList().InterpolateValues(timeStamps, channel.PointInIntervalIfMany);
        }

        /// <summary>
        /// Copies the files to the publication folder and mails them, each zipped when so set.
        /// </summary>
        private void Publish(List<string> files)
        {
            string folderSetup = ExporterFolderPublicationSetupTagDescriptor.TagName;
            // Folder and e-mail publication are independent, so either, both or neither may run.
            if (GetValue(folderSetup, ExporterFolderPublicationSetupTagDescriptor.IsPublicationToFolderAttribute).AsBoolean)
            {
                string folder = GetValue(folderSetup, ExporterFolderPublicationSetupTagDescriptor.PublicationFolderAttribute).AsString;
                // Zipped publication puts one archive in the folder; otherwise each file is
                // copied, overwriting any file of the same name.
                if (GetValue(folderSetup, ExporterFolderPublicationSetupTagDescriptor.IsArchivePublicationAttribute).AsBoolean)
                    Zip(files, folder);
                else
                    files.ForEach(file => File.Copy(file, Path.Combine(folder, Path.GetFileName(file)), true));
            }

            string emailSetup = ExporterEmailPublicationSetupTagDescriptor.TagName;
            if (GetValue(emailSetup, ExporterEmailPublicationSetupTagDescriptor.IsSendEmailAttribute).AsBoolean)
            {
                // E-mail goes through the project item, which must implement IEmailManager2; if it
                // does not, the export fails after any folder publication has already happened.
                var emailManager = m_owner.ProjectItem as IEmailManager2;
                if (emailManager == null)
                    throw new ExporterException(string.Format(Strings.Exporter_EmailManagerNotFound, m_owner.FullName));
                IEnumerable<string> attachments = files;
                // When archiving is set, a separate archive is built in the working folder, even
                // if one was already built for the folder publication.
                if (GetValue(emailSetup, ExporterEmailPublicationSetupTagDescriptor.IsArchiveAttachmentsAttribute).AsBoolean)
                    attachments = new[] { Zip(files, WorkingFolder) };
                // Recipients are split on Exporter.EmailSeparator, empty entries are dropped, each
                // address is trimmed and the results are joined with commas. An entry that holds
                // only spaces survives the split and becomes empty after trimming.
                string to = string.Join(",", GetValue(emailSetup, ExporterEmailPublicationSetupTagDescriptor.ToAddressesAttribute).AsString
                    .Split(new[] { Exporter.EmailSeparator }, StringSplitOptions.RemoveEmptyEntries).Select(address => address.Trim()));
                // The message is queued through AddEmailMessage with the From, Subject, Body and
                // reply-to attributes.
                emailManager.AddEmailMessage(GetValue(emailSetup, ExporterEmailPublicationSetupTagDescriptor.FromAddressAttribute).AsString, to,
                    GetValue(emailSetup, ExporterEmailPublicationSetupTagDescriptor.SubjectAttribute).AsString,
                    GetValue(emailSetup, ExporterEmailPublicationSetupTagDescriptor.BodyAttribute).AsString,
                    GetValue(emailSetup, ExporterEmailPublicationSetupTagDescriptor.ReplayToAddressAttribute).AsString, 2, false, attachments);
            }
        }

        private static string Zip(List<string> files, string folder)
        {
            // The archive is named after the last file, which is the operational day's message,
            // with .zip in place of .xml. Export always returns at least one file, so this index
            // is valid for its list.
            string archive = Path.Combine(folder, Path.GetFileNameWithoutExtension(files[files.Count - 1]) + ".zip");
            using (var zip = new ZipFile())
            {
                // An empty directory path places every file at the root of the archive.
                files.ForEach(file => zip.AddFile(file, string.Empty));
                zip.Save(archive);
            }
            return archive;
        }
    }
}
