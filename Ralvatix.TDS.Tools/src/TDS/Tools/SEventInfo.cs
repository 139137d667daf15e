/*
 * Represents one logged event (text, severity, time, project, application, component and unit
 * names, session and numeric ID) and stores it in two forms: tag attributes through Load/Save and
 * a binary stream through BinarySave/BinaryLoad, each pair using one fixed field order. Equality
 * and ordering both run through CompareTo, which orders by time first. The static LoadEventInfo
 * methods create an empty instance and fill it from either form.
 */
using System;
using System.Text;
using Ralvatix.Tools.Utilities;
using Ralvatix.WT.Tools;
using Ralvatix.WT.Tools.BinaryLoadAndSave;


namespace Ralvatix.TDS.Tools {
    [Serializable]
    public class SEventInfo : ISaveLoad, IComparable<SEventInfo> {
        /// <summary>
        /// Converted to UTC by the full constructor; Load and BinaryLoad assign whatever value was
        /// stored, without conversion.
        /// </summary>
        public DateTime DateTime;
        public string Text;
        public string ProjectName;
        public string AppName;
        public string CompName;

        //Обозначение объекта
        public string CompStructUnitName;

        public EventSerious Serious;
        /// <summary>
        /// No constructor sets this; it stays Guid.Empty unless assigned or loaded.
        /// </summary>
        public Guid SessionID = Guid.Empty;

        /// <summary>
        /// Neither EventId nor ProjectName takes part in CompareTo or Equals, so events differing
        /// only in these compare equal.
        /// </summary>
        public int EventId;

        /// <summary>
        /// An empty event whose fields the caller fills (LoadEventInfo from a loader).
        /// </summary>
        public SEventInfo() {}

        /// <summary>
        /// The shorter overloads fill in the current local time and empty application, unit and
        /// component names; the full constructor turns the time into UTC.
        /// </summary>
        public SEventInfo(string text, EventSerious serious) : 
            this(text, serious, DateTime.Now, string.Empty, string.Empty) {}

        public SEventInfo(string text, EventSerious serious, DateTime time) : 
            this(text, serious, time, string.Empty, string.Empty) { }

        public SEventInfo(string text, EventSerious serious, DateTime time, string appName, string unitName): 
            this(text, serious, time, appName, unitName, string.Empty){}

        public SEventInfo(string text, EventSerious serious, DateTime time, 
            string appName, string unitName, string compName) {

            // Text is passed to Constraints.CheckNotNullOrEmpty before any field is set; the other
            // strings are stored as given, and ProjectName, SessionID and EventId keep their
            // defaults.
            Constraints.CheckNotNullOrEmpty(text, "text");

            Text = text;
            Serious = serious;
            DateTime = time.ToUniversalTime();
            AppName = appName;
            CompStructUnitName = unitName;
            CompName = compName;
        }

        public override bool Equals(object obj) {
            // Exact type match is required, so an instance of a derived type never equals a base
            // instance.
            if(obj == null || GetType() != obj.GetType()) {
                return false;
            }
            return CompareTo((SEventInfo) obj) == 0;
        }

        public override int GetHashCode() {
            // Hashing only the time keeps equal events at equal hashes, since CompareTo returns 0
            // only when the times match.
            return DateTime.GetHashCode();
        }

        /// <summary>
        /// Returns 0 only when all seven compared fields match; otherwise the result orders by
        /// DateTime. When the times are equal but another field differs, the other fields decide the order.
        /// </summary>
        public int CompareTo(SEventInfo eventInfo) {
            // A null eventInfo throws NullReferenceException, since its fields are read with no
            // check.
            bool bFlag = true;
            bFlag &= AppName == eventInfo.AppName;
            bFlag &= CompName == eventInfo.CompName;
            bFlag &= CompStructUnitName == eventInfo.CompStructUnitName;
            bFlag &= DateTime == eventInfo.DateTime;
            bFlag &= Serious == eventInfo.Serious;
            bFlag &= SessionID == eventInfo.SessionID;
            bFlag &= Text == eventInfo.Text;

            if(bFlag) {
                return 0;
            }
            if(DateTime != eventInfo.DateTime) {
                return (DateTime > eventInfo.DateTime) ? 1 : -1;
            }
            // Ordinal chain of tie-breakers; for example, with equal times, AppName "A" against
            // "B" gives a negative result whatever the later fields hold.
            int r = string.CompareOrdinal(AppName, eventInfo.AppName);
            if(r == 0) r = string.CompareOrdinal(CompName, eventInfo.CompName);
            if(r == 0) r = string.CompareOrdinal(CompStructUnitName, eventInfo.CompStructUnitName);
            if(r == 0) r = ((int)Serious).CompareTo((int)eventInfo.Serious);
            if(r == 0) r = SessionID.CompareTo(eventInfo.SessionID);
            if(r == 0) r = string.CompareOrdinal(Text, eventInfo.Text);
            return r;
        }
        #region ISaveLoad members

        public void Load(IDataLoadTag iLoader) {
            iLoader.GetAttribute(TagName.NAME, out ProjectName);
            iLoader.GetAttribute(TagName.DateTime, out DateTime);
            iLoader.GetAttribute(TagName.Text, out Text);
            iLoader.GetAttribute(TagName.SessionID, out SessionID);
            iLoader.GetAttribute(TagName.AppName, out AppName);
            iLoader.GetAttribute(TagName.ComponentSourceName, out CompName);
            iLoader.GetAttribute(TagName.CompStructUnitName, out CompStructUnitName);

            int n;
            iLoader.GetAttribute(TagName.Serious, out n);
            Serious = (EventSerious)n;
            int nEventID;
            iLoader.GetAttribute(TagName.EventID, out nEventID);
            EventId = nEventID;
        }

        public void Save(IDataSaver iSaver) {
            iSaver.WriteStartElement(TagName.SEventInfo);
            iSaver.WriteAttribute(TagName.NAME, ProjectName);
            iSaver.WriteAttribute(TagName.DateTime, DateTime);
            iSaver.WriteAttribute(TagName.Text, Text);
            iSaver.WriteAttribute(TagName.SessionID, SessionID);
            iSaver.WriteAttribute(TagName.AppName, AppName);
            iSaver.WriteAttribute(TagName.ComponentSourceName, CompName);
            iSaver.WriteAttribute(TagName.CompStructUnitName, CompStructUnitName);
            iSaver.WriteAttribute(TagName.Serious, (int)Serious);
            iSaver.WriteAttribute(TagName.EventID, EventId);
            iSaver.WriteEndElement();
        }

        public void BinarySave(FastMemoryStream iSaver) {
            // BinaryLoad reads the fields back in exactly this order, so any change here must be
            // matched there.
            iSaver.Write(DateTime);
            iSaver.Write(Text);
            iSaver.Write(ProjectName);
            iSaver.Write(AppName);
            iSaver.Write(CompName);
            iSaver.Write(CompStructUnitName);
            iSaver.Write((int)Serious);
            iSaver.Write(SessionID);
            iSaver.Write(EventId);
        }

        public void BinaryLoad(FastMemoryStream iLoader) {
            DateTime = iLoader.ReadDateTime();
            Text = ReadString(iLoader);
            ProjectName = ReadString(iLoader);
            AppName = ReadString(iLoader);
            CompName = ReadString(iLoader);
            CompStructUnitName = ReadString(iLoader);
            int n = iLoader.ReadInt32();
            Serious = (EventSerious)n;
            SessionID = iLoader.ReadGuid();
            EventId = iLoader.ReadInt32();
        }

        private static string ReadString(FastMemoryStream iLoader) {
            int length = iLoader.ReadInt32();

            // Expects an Int32 character count followed by a byte array and decodes count*2 bytes
            // as UTF-16; a count of 3 takes the first 6 bytes.
            return Encoding.Unicode.GetString(iLoader.ReadByteArray(), 0, length*2);
        }
        #endregion

        public static SEventInfo LoadEventInfo(IDataLoadTag iLoader) {
            Constraints.CheckNotNull(iLoader, "iLoader");
            SEventInfo r = new SEventInfo();
            // The parameterless constructor skips the text check, so that check does not apply to
            // loaded events.
            r.Load(iLoader);
            return r;
            
        }

        public static SEventInfo LoadEventInfo(FastMemoryStream iLoader) {
            Constraints.CheckNotNull(iLoader, "iLoader");
            SEventInfo r = new SEventInfo();
            r.BinaryLoad(iLoader);
            // The stream is disposed after one event is read, so the caller cannot read further
            // from it.
            iLoader.Dispose();
            return r;

        }
    }
}
