/*
 * Describes a trend pen bound to a data source: a locator for the source, the names of its
 * timestamp, quality and value columns, and the names of the query parameters for start time, end
 * time, count and include-bounds. Settings are saved in two ways: by name-keyed .NET
 * serialization, and by a positional custom format that starts with a version number and a flag
 * telling whether a locator follows. IsBinding decides whether the binding is usable and gates the
 * hint path, the binding info, Check and ToString. A synchronous reader is built on first request
 * from a runtime provider found through the context, then cached; clones drop that cache.
 */
using System;
using System.Runtime.Serialization;
using Ralvatix.ObjectModel.Binding;
using Ralvatix.ObjectModel.HistoricalServiceInterfaces.HistoryReaders;
using Ralvatix.Tools.Binding;
using Ralvatix.Tools.CustomSerialize;
using Ralvatix.Tools.Utilities;

namespace Ralvatix.ObjectModel.HistoricalServiceInterfaces.TrendBinding
{
    /// <summary>
    /// Описывает привязки пера тренда к источнику данных.
    /// </summary>
    [Serializable]
    public sealed class BindingToDataSource : ITrendSourceBinding, ISerializable
    {
        /// <summary>
        /// Written first by Serialize, and checked by CheckVersion before anything else is read
        /// when loading.
        /// </summary>
        private const int Version = 1;

        /// <summary>
        /// Reader returned by GetSyncReader; null until first requested, and cleared in each clone
        /// so a copy does not reuse the original's reader.
        /// </summary>
        private DataSourceSyncReader m_syncReader;


        #region Constructors

        public BindingToDataSource()
            : this((DataSourceDescriptorLocator)null)
        {
        }

        /// <summary>
        /// String settings start as empty strings rather than null, so IsBinding can read their
        /// Length on a new instance; IsStartTimeDateTime and IsEndTimeDateTime both default to
        /// true.
        /// </summary>
        public BindingToDataSource(DataSourceDescriptorLocator dataSourceDescriptorLocator)
        {
            DataSourceLocator = dataSourceDescriptorLocator;
            TimeStampColumn = string.Empty;
            QualityColumn = string.Empty;
            ValueColumn = string.Empty;
            StartTimeParameter = string.Empty;
            EndTimeParameter = string.Empty;
            CountParameter = string.Empty;
            IncludeBoundsParameter = string.Empty;
            IsStartTimeDateTime = true;
            IsEndTimeDateTime = true;
        }

        /// <summary>
        /// Reads the same keys that GetObjectData writes; renaming a key on one side stops saved
        /// data from loading.
        /// </summary>
        private BindingToDataSource(SerializationInfo info, StreamingContext context)
        {
            Constraints.ParameterNotNull(info, "info");

            DataSourceLocator = (DataSourceDescriptorLocator)info.GetValue(
                "DataSourceDescriptorLocator",
                typeof(DataSourceDescriptorLocator));

            TimeStampColumn = info.GetString("TimeStampColumn");
            QualityColumn = info.GetString("QualityColumn");
            ValueColumn = info.GetString("ValueColumn");
            StartTimeParameter = info.GetString("StartTimeParameter");
            EndTimeParameter = info.GetString("EndTimeParameter");
            CountParameter = info.GetString("CountParameter");
            IncludeBoundsParameter = info.GetString("IncludeBoundsParameter");
            IsStartTimeDateTime = info.GetBoolean("IsStartTimeDateTime");
            IsEndTimeDateTime = info.GetBoolean("IsEndTimeDateTime");
        }
        #endregion

        #region ISerializable Members
        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            Constraints.ParameterNotNull(info, "info");

            info.AddValue("DataSourceDescriptorLocator", DataSourceLocator, typeof(AttributeDescriptorLocator));
            info.AddValue("TimeStampColumn", TimeStampColumn);
            info.AddValue("QualityColumn", QualityColumn);
            info.AddValue("ValueColumn", ValueColumn);
            info.AddValue("StartTimeParameter", StartTimeParameter);
            info.AddValue("EndTimeParameter", EndTimeParameter);
            info.AddValue("CountParameter", CountParameter);
            info.AddValue("IncludeBoundsParameter", IncludeBoundsParameter);
            info.AddValue("IsStartTimeDateTime", IsStartTimeDateTime);
            info.AddValue("IsEndTimeDateTime", IsEndTimeDateTime);
        }
        #endregion

        #region ICustomSerializable Members

        public static BindingToDataSource Load(ICustomDeserializer deserializer)
        {
            return new BindingToDataSource(deserializer);
        }

        /// <summary>
        /// Reads fields in exactly the order Serialize writes them. The version is checked first,
        /// and when the presence flag is false DataSourceLocator stays null.
        /// </summary>
        internal BindingToDataSource(ICustomDeserializer deserializer)
        {
            Constraints.ParameterNotNull(deserializer, "deserializer");

            Constraints.CheckVersion(deserializer.ReadInt32(), Version);

            if (deserializer.ReadBoolean())
            {
                DataSourceLocator = (DataSourceDescriptorLocator)
                                    DataSourceDescriptorLocator.Create(
                                        deserializer);
            }

            TimeStampColumn = deserializer.ReadString();
            QualityColumn = deserializer.ReadString();
            ValueColumn = deserializer.ReadString();
            StartTimeParameter = deserializer.ReadString();
            EndTimeParameter = deserializer.ReadString();
            CountParameter = deserializer.ReadString();
            IncludeBoundsParameter = deserializer.ReadString();
            IsStartTimeDateTime = deserializer.ReadBoolean();
            IsEndTimeDateTime = deserializer.ReadBoolean();
        }
        /// <summary>
        /// The format is positional with no names, so the order here must stay in step with the
        /// deserializing constructor. A binding without a locator writes 1, then false, then the
        /// seven strings and the two flags.
        /// </summary>
        public void Serialize(ICustomSerializer serializer)
        {
            Constraints.ParameterNotNull(serializer, "serializer");

            serializer.Write(Version);

            serializer.Write(DataSourceLocator != null);
            if (DataSourceLocator != null)
            {
                DataSourceLocator.Serialize(serializer);
            }
            serializer.Write(TimeStampColumn);
            serializer.Write(QualityColumn);
            serializer.Write(ValueColumn);
            serializer.Write(StartTimeParameter);
            serializer.Write(EndTimeParameter);
            serializer.Write(CountParameter);
            serializer.Write(IncludeBoundsParameter);
            serializer.Write(IsStartTimeDateTime);
            serializer.Write(IsEndTimeDateTime);
        }
        /// <summary>
        /// This method always throws NotSupportedException; loading goes through Load or the
        /// deserializing constructor instead.
        /// </summary>
        public void Deserialize(ICustomDeserializer deserializer)
        {
            throw new NotSupportedException();
        }
        #endregion

        #region ICloneable Members
        /// <summary>
        /// MemberwiseClone copies references, so the clone shares the original's DataSourceLocator
        /// object; only the cached reader is cleared, so the clone builds its own.
        /// </summary>
        public object Clone()
        {
            BindingToDataSource clone = (BindingToDataSource) MemberwiseClone();
            clone.m_syncReader = null;
            return clone;
        }
        #endregion

        #region IEquatable<ITrendSourceBinding> Members
        /// <summary>
        /// Null, or any other binding type, is unequal. Strings are compared by value; the locator
        /// is compared with its own Equals, and two missing locators count as equal.
        /// </summary>
        public bool Equals(ITrendSourceBinding other)
        {
            var tmp = other as BindingToDataSource;

            if(tmp == null)
            {
                return false;
            }

            if (tmp.TimeStampColumn != TimeStampColumn ||
                tmp.QualityColumn != QualityColumn ||
                tmp.ValueColumn != ValueColumn ||
                tmp.StartTimeParameter != StartTimeParameter ||
                tmp.EndTimeParameter != EndTimeParameter ||
                tmp.CountParameter != CountParameter ||
                tmp.IncludeBoundsParameter != IncludeBoundsParameter ||
                tmp.IsStartTimeDateTime != IsStartTimeDateTime ||
                tmp.IsEndTimeDateTime != IsEndTimeDateTime)
            {
                return false;
            }

            if (DataSourceLocator != null)
            {
                return DataSourceLocator.Equals(tmp.DataSourceLocator);
            }

            return tmp.DataSourceLocator == null;
        }
        #endregion

        /// <summary>
        /// True only with a locator and non-empty timestamp, quality and value column names; the
        /// query parameter names are not required.
        /// </summary>
        public bool IsBinding
        {
            get
            {
                return DataSourceLocator != null && TimeStampColumn.Length > 0 &&
                    QualityColumn.Length > 0 && ValueColumn.Length > 0;
            }
        }

        public string HintPath
        {
            get
            {
                if (!IsBinding)
                {
                    return string.Empty;
                }

                return DataSourceLocator.SavedHintPath;
            }
        }

        /// <summary>
        /// Needs both a complete binding and a locator that resolves to something in the given
        /// context.
        /// </summary>
        public bool Check(object context)
        {
            return IsBinding && DataSourceLocator.Find(context) != null;
        }

        public string GetBindingInfo(object context)
        {
            if (!IsBinding)
            {
                return string.Empty;
            }

            return DataSourceLocator.GetHintPath(context);
        }

        /// <summary>
        /// The first call builds the reader from its context; later calls return the cached one.
        /// </summary>
        public IHistorySyncReaderEx GetSyncReader(IHistoricalManager manager, object context)
        {
            return m_syncReader ?? (m_syncReader = CreateSyncReader(context));
        }

        /// <summary>
        /// Always returns null for this binding type.
        /// </summary>
        public IHistoryAsyncReader1Ex GetAsyncReader(IHistoricalManager manager, object context)
        {
            return null;
        }

        /// <summary>
        /// Falls back to the resource text for a missing binding when IsBinding is false; otherwise
        /// shows the saved hint path.
        /// </summary>
        public override string ToString()
        {
            if (!IsBinding)
            {
                return Resources.Strings.NoBinding;
            }

            return HintPath;
        }

        public DataSourceDescriptorLocator DataSourceLocator { get; set; }

        public string TimeStampColumn { get; set; }

        public string QualityColumn { get; set; }

        public string ValueColumn { get; set; }

        public string StartTimeParameter { get; set; }

        public bool IsStartTimeDateTime { get; set; }

        public string EndTimeParameter { get; set; }

        public bool IsEndTimeDateTime { get; set; }

        public string CountParameter { get; set; }

        public string IncludeBoundsParameter { get; set; }

        /// <summary>
        /// Resolves the data-sources-and-parameters runtime provider through Locator.AdjustContext.
        /// If the context yields none, it throws ArgumentException naming the missing service. The
        /// new reader receives this binding.
        /// </summary>
        private DataSourceSyncReader CreateSyncReader(object context)
        {
            Tools.DataSources.IDataSourcesAndParametersRuntimeProvider dspProvider =
                Locator.AdjustContext(typeof(Tools.DataSources.IDataSourcesAndParametersRuntimeProvider), context)
                as Tools.DataSources.IDataSourcesAndParametersRuntimeProvider;

            if (dspProvider == null)
            {
                throw new ArgumentException(string.Format(
                    Resources.Strings.ServiceNotSupported,
                    "IDataSourcesAndParametersRuntimeProvider"));
            }

            return new DataSourceSyncReader(dspProvider, this);
        }
    }
}
