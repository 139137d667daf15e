using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Resources;
using System.Text;

namespace Ralvatix.ObjectModel.HistoricalServiceInterfaces.Resources
{
    [GeneratedCode("System.Resources.Tools.StronglyTypedResourceBuilder", "15.0.0.0")]
    [DebuggerNonUserCode]
    internal class Strings
    {
        private static ResourceManager resourceMan;

        private static CultureInfo resourceCulture;

        [EditorBrowsable(EditorBrowsableState.Advanced)]
        internal static ResourceManager ResourceManager
        {
            get
            {
                if (Strings.resourceMan == null)
                {
                    Strings.resourceMan = new ResourceManager("Ralvatix.ObjectModel.HistoricalServiceInterfaces.Resources.Strings", typeof(Strings).Assembly);
                }
                return Strings.resourceMan;
            }
        }

        [EditorBrowsable(EditorBrowsableState.Advanced)]
        internal static CultureInfo Culture
        {
            get
            {
                return Strings.resourceCulture;
            }
            set
            {
                Strings.resourceCulture = value;
            }
        }

        internal static string ArgumentTimePeriod
        {
            get
            {
                return Strings.ResourceManager.GetString("ArgumentTimePeriod", Strings.resourceCulture);
            }
        }

        internal static string Bad
        {
            get
            {
                return Strings.ResourceManager.GetString("Bad", Strings.resourceCulture);
            }
        }

        internal static string CannotConvertStringToTimeStamp
        {
            get
            {
                return Strings.ResourceManager.GetString("CannotConvertStringToTimeStamp", Strings.resourceCulture);
            }
        }

        internal static string CannotGetTrendDataFromDataSource
        {
            get
            {
                return Strings.ResourceManager.GetString("CannotGetTrendDataFromDataSource", Strings.resourceCulture);
            }
        }

        internal static string CompareHistory
        {
            get
            {
                return Strings.ResourceManager.GetString("CompareHistory", Strings.resourceCulture);
            }
        }

        internal static string DataSourceCollectionReceivingError
        {
            get
            {
                return Strings.ResourceManager.GetString("DataSourceCollectionReceivingError", Strings.resourceCulture);
            }
        }

        internal static string DataSourceNotFound
        {
            get
            {
                return Strings.ResourceManager.GetString("DataSourceNotFound", Strings.resourceCulture);
            }
        }

        internal static string DefaultSettingsGroup
        {
            get
            {
                return Strings.ResourceManager.GetString("DefaultSettingsGroup", Strings.resourceCulture);
            }
        }

        internal static string DeletePointFromTrendStorage
        {
            get
            {
                return Strings.ResourceManager.GetString("DeletePointFromTrendStorage", Strings.resourceCulture);
            }
        }

        internal static string DeletePointFromTrendStorageMesage
        {
            get
            {
                return Strings.ResourceManager.GetString("DeletePointFromTrendStorageMesage", Strings.resourceCulture);
            }
        }

        internal static string Description_Limit_HighAlarmLimit
        {
            get
            {
                return Strings.ResourceManager.GetString("Description_Limit_HighAlarmLimit", Strings.resourceCulture);
            }
        }

        internal static string Description_Limit_HighScaleLimit
        {
            get
            {
                return Strings.ResourceManager.GetString("Description_Limit_HighScaleLimit", Strings.resourceCulture);
            }
        }

        internal static string Description_Limit_HighWarningLimit
        {
            get
            {
                return Strings.ResourceManager.GetString("Description_Limit_HighWarningLimit", Strings.resourceCulture);
            }
        }

        internal static string Description_Limit_LowAlarmLimit
        {
            get
            {
                return Strings.ResourceManager.GetString("Description_Limit_LowAlarmLimit", Strings.resourceCulture);
            }
        }

        internal static string Description_Limit_LowScaleLimit
        {
            get
            {
                return Strings.ResourceManager.GetString("Description_Limit_LowScaleLimit", Strings.resourceCulture);
            }
        }

        internal static string Description_Limit_LowWarningLimit
        {
            get
            {
                return Strings.ResourceManager.GetString("Description_Limit_LowWarningLimit", Strings.resourceCulture);
            }
        }

        internal static string FileEventsExtenstionIsInvalid
        {
            get
            {
                return Strings.ResourceManager.GetString("FileEventsExtenstionIsInvalid", Strings.resourceCulture);
            }
        }

        internal static string FileNameIsEmpty
        {
            get
            {
                return Strings.ResourceManager.GetString("FileNameIsEmpty", Strings.resourceCulture);
            }
        }

        internal static string Good
        {
            get
            {
                return Strings.ResourceManager.GetString("Good", Strings.resourceCulture);
            }
        }

        internal static string HistoryDataDifferent
        {
            get
            {
                return Strings.ResourceManager.GetString("HistoryDataDifferent", Strings.resourceCulture);
            }
        }

        internal static string HistoryDataIdentical
        {
            get
            {
                return Strings.ResourceManager.GetString("HistoryDataIdentical", Strings.resourceCulture);
            }
        }

        internal static string HistoryFileExtention
        {
            get
            {
                return Strings.ResourceManager.GetString("HistoryFileExtention", Strings.resourceCulture);
            }
        }

        internal static string HistoryFileFilter
        {
            get
            {
                return Strings.ResourceManager.GetString("HistoryFileFilter", Strings.resourceCulture);
            }
        }

        internal static string HistoryLoadingTime
        {
            get
            {
                return Strings.ResourceManager.GetString("HistoryLoadingTime", Strings.resourceCulture);
            }
        }

        internal static string HistoryLoadingTwoPensTime
        {
            get
            {
                return Strings.ResourceManager.GetString("HistoryLoadingTwoPensTime", Strings.resourceCulture);
            }
        }

        internal static string InvalidPath
        {
            get
            {
                return Strings.ResourceManager.GetString("InvalidPath", Strings.resourceCulture);
            }
        }

        internal static string NoBinding
        {
            get
            {
                return Strings.ResourceManager.GetString("NoBinding", Strings.resourceCulture);
            }
        }

        internal static string None
        {
            get
            {
                return Strings.ResourceManager.GetString("None", Strings.resourceCulture);
            }
        }

        internal static string PenLimitBindingType_Constant
        {
            get
            {
                return Strings.ResourceManager.GetString("PenLimitBindingType_Constant", Strings.resourceCulture);
            }
        }

        internal static string PenLimitBindingType_CurrentValue
        {
            get
            {
                return Strings.ResourceManager.GetString("PenLimitBindingType_CurrentValue", Strings.resourceCulture);
            }
        }

        internal static string PenLimitBindingType_None
        {
            get
            {
                return Strings.ResourceManager.GetString("PenLimitBindingType_None", Strings.resourceCulture);
            }
        }

        internal static string PointsMasterReserveCount
        {
            get
            {
                return Strings.ResourceManager.GetString("PointsMasterReserveCount", Strings.resourceCulture);
            }
        }

        internal static string PointsTwoPensCount
        {
            get
            {
                return Strings.ResourceManager.GetString("PointsTwoPensCount", Strings.resourceCulture);
            }
        }

        internal static string Property_Limit_HighAlarmLimit
        {
            get
            {
                return Strings.ResourceManager.GetString("Property_Limit_HighAlarmLimit", Strings.resourceCulture);
            }
        }

        internal static string Property_Limit_HighScaleLimit
        {
            get
            {
                return Strings.ResourceManager.GetString("Property_Limit_HighScaleLimit", Strings.resourceCulture);
            }
        }

        internal static string Property_Limit_HighWarningLimit
        {
            get
            {
                return Strings.ResourceManager.GetString("Property_Limit_HighWarningLimit", Strings.resourceCulture);
            }
        }

        internal static string Property_Limit_LowAlarmLimit
        {
            get
            {
                return Strings.ResourceManager.GetString("Property_Limit_LowAlarmLimit", Strings.resourceCulture);
            }
        }

        internal static string Property_Limit_LowScaleLimit
        {
            get
            {
                return Strings.ResourceManager.GetString("Property_Limit_LowScaleLimit", Strings.resourceCulture);
            }
        }

        internal static string Property_Limit_LowWarningLimit
        {
            get
            {
                return Strings.ResourceManager.GetString("Property_Limit_LowWarningLimit", Strings.resourceCulture);
            }
        }

        internal static string RuntimeParameterNotFound
        {
            get
            {
                return Strings.ResourceManager.GetString("RuntimeParameterNotFound", Strings.resourceCulture);
            }
        }

        internal static string ServiceNotSupported
        {
            get
            {
                return Strings.ResourceManager.GetString("ServiceNotSupported", Strings.resourceCulture);
            }
        }

        internal static string TrendPenNotBound
        {
            get
            {
                return Strings.ResourceManager.GetString("TrendPenNotBound", Strings.resourceCulture);
            }
        }

        internal static string Uncertain
        {
            get
            {
                return Strings.ResourceManager.GetString("Uncertain", Strings.resourceCulture);
            }
        }

        internal static string UseUnitMode_Binding
        {
            get
            {
                return Strings.ResourceManager.GetString("UseUnitMode_Binding", Strings.resourceCulture);
            }
        }

        internal static string UseUnitMode_Constant
        {
            get
            {
                return Strings.ResourceManager.GetString("UseUnitMode_Constant", Strings.resourceCulture);
            }
        }

        internal static string UseUnitMode_None
        {
            get
            {
                return Strings.ResourceManager.GetString("UseUnitMode_None", Strings.resourceCulture);
            }
        }

        internal static string WaitGetHistoryFromHistorySource
        {
            get
            {
                return Strings.ResourceManager.GetString("WaitGetHistoryFromHistorySource", Strings.resourceCulture);
            }
        }

        internal static string WrongAsyncResultArg
        {
            get
            {
                return Strings.ResourceManager.GetString("WrongAsyncResultArg", Strings.resourceCulture);
            }
        }

        internal Strings()
        {
        }
    }
}
