/*
 * Connects a web request for an analytical chart presentation to a server-side chart handler and
 * forwards each trend-manager operation to it. Create checks the request's query parameters and
 * initializes an instance from the HTTP context. GetTrendManager splits the presentation name into
 * a name and a GUID and sends them to the server handler, together with the project, tree and
 * object identifiers held by the base class. Each ITrendManager member calls the server handler
 * once; if that throws, it resets the service handler and repeats the call a single time, so a
 * second failure reaches the caller.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Design;
using System.Drawing.Drawing2D;
using System.Web;

using Ralvatix.SCADA.WebControl.Lib;
using Ralvatix.SCADA.WebControl.Lib.HierarchicalDataSource;

namespace Ralvatix.SCADA.WebControl.Site.Code {

    /// <summary>
    /// Provides access to "Analytical Chart" presentation handler.
    /// </summary>
    public class AnalyticalChartHandler : PresentationHandler, ITrendManager {

        /// <summary>
        /// Icon path that ImageUrl returns for this presentation type.
        /// </summary>
        private const string m_imageUrl = "Images/EnergyChart.ico";
        /// <summary>
        /// Page name that PresentationPageName returns.
        /// </summary>
        private const string m_presentationPageName = "AnalyticalChart.aspx";

        /// <summary>
        /// Type code that a request's "Type" parameter must match for IfRequestValid to accept it;
        /// ServiceTypeCode reports the same value.
        /// </summary>
        public static readonly Guid SPresentationTypeCodeId = new Guid("A2EA1254-EA5F-4dd5-9CFA-A7940F0BD182");

        //PROPERTIES

        public override string ImageUrl {
            get { return m_imageUrl; }
        }

        public override Guid ServiceTypeCode {
            get { return SPresentationTypeCodeId; }
        }

        public override string PresentationPageName {
            get { return m_presentationPageName; }
        }

        /// <summary>
        /// Cast on every access and never cached here, so after ResetServiceHandler each retry uses
        /// whatever GetServiceHandler then returns. If the service handler does not implement
        /// IServerAnalyticalChartHandler, the cast throws InvalidCastException inside the try
        /// blocks, and that exception is caught and retried like any other.
        /// </summary>
        private IServerAnalyticalChartHandler Handler {
            get { return (IServerAnalyticalChartHandler)this.GetServiceHandler(); }
        }

        /// <summary>
        /// Returns true so the chart opens with its toolbar shown by default.
        /// </summary>
        protected override bool ShowToolBarByDefault {
            get { return true; }
        }

        //INITIALIZE

        public static AnalyticalChartHandler Create(HttpContext context) {
            // Checked first because IfRequestValid reads context.Request and would otherwise fail
            // with NullReferenceException.
            if (context == null) {
                throw new WebControlException("Context not provided!");
            }

            // Rejects a request that lacks any required parameter or names another presentation
            // type, so Initialize below only runs for a complete chart request.
            if (IfRequestValid(context.Request) == false) {
                throw new WebControlException("Request not valid!");
            }

            AnalyticalChartHandler handler = new AnalyticalChartHandler();
            // Initialization happens before the instance is returned, so Create never hands out an
            // uninitialized handler.
            handler.Initialize(context);

            return handler;
        }

        /// <summary>
        /// Requires all seven query parameters (Type, ObjectId, Name, ProjectName, ProjectItemId,
        /// TreeId and DesktopId) and a Type equal to SPresentationTypeCodeId.
        /// </summary>
        public static bool IfRequestValid(HttpRequest request) {
            // The && chain short-circuits, so the GUID is parsed only after every parameter is
            // present. A Type that is present but not in GUID form makes new Guid throw
            // FormatException instead of returning false. Object.Equals compares the boxed Guids
            // by value, so the letter case of the hex digits in the request does not matter.
            return (request["Type"] != null) && (request["ObjectId"] != null) &&
                (request["Name"] != null) && (request["ProjectName"] != null) &&
                (request["ProjectItemId"] != null) && (request["TreeId"] != null) &&
                (request["DesktopId"] != null) &&
                    Object.Equals(new Guid(Convert.ToString(request["Type"])), SPresentationTypeCodeId);
        }

        //METHODS

        public ITrendManager GetTrendManager(string userName, string sessionID) {
            // PresentationName is expected as a name and a GUID joined by '^', so "Boiler^"
            // followed by a GUID splits into two entries. RemoveEmptyEntries drops empty pieces:
            // "^" plus a GUID yields one entry, while "Boiler^^" plus a GUID still yields two.
            string[] strs = PresentationName.Split(new char[] { '^' },
                StringSplitOptions.RemoveEmptyEntries);
            // Any other count, such as a name with no '^' or three pieces, skips the server call
            // and returns this unchanged.
            if (strs.Length == 2) {
                // Overwrites the stored presentation name with the part before '^', so the server
                // receives the plain name rather than the joined string.
                m_presentationName = strs[0];
                // XmlConvert.ToGuid throws FormatException on a malformed second part; the call
                // sits outside the try block, so that error is not retried.
                Guid id = System.Xml.XmlConvert.ToGuid(strs[1]);
                // The server handler's return value is discarded; this object acts as the trend
                // manager and forwards later calls to the same service handler.
                try {
                    this.Handler.GetTrendManager(userName, sessionID, ProjectName,
                        ProjectItemId, TreeId, ObjectId, m_presentationName, id);
                } catch (Exception) {
                    // On any failure the service handler is reset and the call is repeated once
                    // with the same arguments; an exception from the second attempt propagates to
                    // the caller.
                    this.ResetServiceHandler();
                    this.Handler.GetTrendManager(userName, sessionID, ProjectName,
                        ProjectItemId, TreeId, ObjectId, m_presentationName, id);
                }
            }
            // Returned even when the name did not split into two parts, so callers always receive
            // a non-null manager.
            return this;
        }

        /// <summary>
        /// Value parameters sent to this presentation are accepted and ignored.
        /// </summary>
        public override void SetValueParameters(string userName, string sessionID, string valueParameters) {
            //do nothing
        }

        #region "ITrendManager Members"

        /// <summary>
        /// Parameterless ITrendManager overload, separate from the Initialize(context) call made by
        /// Create; it initializes the server handler and retries once after a reset.
        /// </summary>
        public void Initialize() {
            try {
                this.Handler.Initialize();
            } catch (Exception) {
                this.ResetServiceHandler();
                this.Handler.Initialize();
            }
        }

        public void DeInitialize() {
            try {
                this.Handler.DeInitialize();
            } catch (Exception) {
                this.ResetServiceHandler();
                this.Handler.DeInitialize();
            }
        }

        /// <summary>
        /// Forwards the time point to the server's alarm data provider; as in every member of this
        /// region, a failure resets the service handler and the call is repeated once.
        /// </summary>
        public void UpdateAlarmDataProvider(DateTime dateTime) {
            try {
                this.Handler.UpdateAlarmDataProvider(dateTime);
            } catch (Exception) {
                this.ResetServiceHandler();
                this.Handler.UpdateAlarmDataProvider(dateTime);
            }
        }

        /// <summary>
        /// Trend-data counterpart of UpdateAlarmDataProvider, with the same single retry.
        /// </summary>
        public void UpdateTrendDataProvider(DateTime dateTime) {
            try {
                this.Handler.UpdateTrendDataProvider(dateTime);
            } catch (Exception) {
                this.ResetServiceHandler();
                this.Handler.UpdateTrendDataProvider(dateTime);
            }
        }

        /// <summary>
        /// If both attempts throw, no fallback time is produced and the second exception reaches
        /// the caller.
        /// </summary>
        public DateTime GetFirstTime() {
            try {
                return this.Handler.GetFirstTime();
            } catch (Exception) {
                this.ResetServiceHandler();
                return this.Handler.GetFirstTime();
            }
        }

        public DateTime GetLastTime() {
            try {
                return this.Handler.GetLastTime();
            } catch (Exception) {
                this.ResetServiceHandler();
                return this.Handler.GetLastTime();
            }
        }

        public TimeSpan GetTimeSpan(DateTime dateTime) {
            try {
                return this.Handler.GetTimeSpan(dateTime);
            } catch (Exception) {
                this.ResetServiceHandler();
                return this.Handler.GetTimeSpan(dateTime);
            }
        }

        /// <summary>
        /// Forwards useAlignment unchanged; the one-argument overload above calls the server's
        /// one-argument overload rather than supplying a default here.
        /// </summary>
        public TimeSpan GetTimeSpan(DateTime dateTime, bool useAlignment) {
            try {
                return this.Handler.GetTimeSpan(dateTime, useAlignment);
            } catch (Exception) {
                this.ResetServiceHandler();
                return this.Handler.GetTimeSpan(dateTime, useAlignment);
            }
        }

        public PenInfo[] GetAlarmDataProviderPens() {
            try {
                return this.Handler.GetAlarmDataProviderPens();
            } catch (Exception) {
                this.ResetServiceHandler();
                return this.Handler.GetAlarmDataProviderPens();
            }
        }

        /// <summary>
        /// The out value is assigned by whichever attempt completes; if the first attempt throws,
        /// the retry assigns it again, so the caller sees only the successful attempt's time.
        /// </summary>
        public PenDataRangeInfo GetAlarmDataProviderData(PenInfo penInfo, out DateTime oldAlarmDateTime) {
            try {
                return this.Handler.GetAlarmDataProviderData(penInfo, out oldAlarmDateTime);
            } catch (Exception) {
                this.ResetServiceHandler();
                return this.Handler.GetAlarmDataProviderData(penInfo, out oldAlarmDateTime);
            }
        }

        public PenInfo[] GetTrendDataProviderPens() {
            try {
                return this.Handler.GetTrendDataProviderPens();
            } catch (Exception) {
                this.ResetServiceHandler();
                return this.Handler.GetTrendDataProviderPens();
            }
        }

        public PenDataRangeInfo GetTrendDataProviderData(PenInfo penInfo, out DateTime oldTrendDateTime) {
            try {
                return this.Handler.GetTrendDataProviderData(penInfo, out oldTrendDateTime);
            } catch (Exception) {
                this.ResetServiceHandler();
                return this.Handler.GetTrendDataProviderData(penInfo, out oldTrendDateTime);
            }
        }

        /// <summary>
        /// Limit types travel as plain integers; this class neither interprets nor checks them
        /// before passing them to LimitIsAssigned, GetLimitValue or GetLimitLineStyle on the
        /// server.
        /// </summary>
        public int[] GetLimitTypes() {
            try {
                return this.Handler.GetLimitTypes();
            } catch (Exception) {
                this.ResetServiceHandler();
                return this.Handler.GetLimitTypes();
            }
        }

        public bool LimitIsAssigned(PenInfo penInfo, int limitType) {
            try {
                return this.Handler.LimitIsAssigned(penInfo, limitType);
            } catch (Exception) {
                this.ResetServiceHandler();
                return this.Handler.LimitIsAssigned(penInfo, limitType);
            }
        }

        public double GetLimitValue(PenInfo penInfo, int limitType) {
            try {
                return this.Handler.GetLimitValue(penInfo, limitType);
            } catch (Exception) {
                this.ResetServiceHandler();
                return this.Handler.GetLimitValue(penInfo, limitType);
            }
        }

        /// <summary>
        /// The dash style is the return value, while color and width come back through out
        /// parameters, all taken from the attempt that completes.
        /// </summary>
        public DashStyle GetLimitLineStyle(PenInfo penInfo, int limitType, out Color color, out float width) {
            try {
                return this.Handler.GetLimitLineStyle(penInfo, limitType, out color, out width);
            } catch (Exception) {
                this.ResetServiceHandler();
                return this.Handler.GetLimitLineStyle(penInfo, limitType, out color, out width);
            }
        }

        public void PensLimitScaleModeToAutomatic(bool reset) {
            try {
                this.Handler.PensLimitScaleModeToAutomatic(reset);
            } catch (Exception) {
                this.ResetServiceHandler();
                this.Handler.PensLimitScaleModeToAutomatic(reset);
            }
        }

        /// <summary>
        /// Both time points pass through untouched; this class does not adjust them, whether reset
        /// is true or false.
        /// </summary>
        public void PensDrawingTimeToAutomatic(bool reset, DateTime currentTimePoint, DateTime dateTimeNearestToNow) {
            try {
                this.Handler.PensDrawingTimeToAutomatic(reset, currentTimePoint, dateTimeNearestToNow);
            } catch (Exception) {
                this.ResetServiceHandler();
                this.Handler.PensDrawingTimeToAutomatic(reset, currentTimePoint, dateTimeNearestToNow);
            }
        }

        /// <summary>
        /// Returns the time point that the server produces after restoring pen properties.
        /// </summary>
        public DateTime RestorePenProperties(DateTime currentTimePoint) {
            try {
                return this.Handler.RestorePenProperties(currentTimePoint);
            } catch (Exception) {
                this.ResetServiceHandler();
                return this.Handler.RestorePenProperties(currentTimePoint);
            }
        }

        public void SetDrawingTimePen(PenInfo penInfoDst, PenInfo penInfoSrc) {
            try {
                this.Handler.SetDrawingTimePen(penInfoDst, penInfoSrc);
            } catch (Exception) {
                this.ResetServiceHandler();
                this.Handler.SetDrawingTimePen(penInfoDst, penInfoSrc);
            }
        }

        /// <summary>
        /// Both out values are set by the attempt that completes; UpdateTrendPenInfo below handles
        /// its out values the same way.
        /// </summary>
        public void UpdateAlarmPenInfo(DateTime dateTime, Guid penId, out DateTime valueDateTime, out string value) {
            try {
                this.Handler.UpdateAlarmPenInfo(dateTime, penId, out valueDateTime, out value);
            } catch (Exception) {
                this.ResetServiceHandler();
                this.Handler.UpdateAlarmPenInfo(dateTime, penId, out valueDateTime, out value);
            }
        }

        public void UpdateTrendPenInfo(DateTime dateTime, Guid penId, out DateTime valueDateTime, out string value) {
            try {
                this.Handler.UpdateTrendPenInfo(dateTime, penId, out valueDateTime, out value);
            } catch (Exception) {
                this.ResetServiceHandler();
                this.Handler.UpdateTrendPenInfo(dateTime, penId, out valueDateTime, out value);
            }
        }

        public string[] GetTimeWindowDescriptions() {
            try {
                return this.Handler.GetTimeWindowDescriptions();
            } catch (Exception) {
                this.ResetServiceHandler();
                return this.Handler.GetTimeWindowDescriptions();
            }
        }

        public string GetTimeWindowDescription() {
            try {
                return this.Handler.GetTimeWindowDescription();
            } catch (Exception) {
                this.ResetServiceHandler();
                return this.Handler.GetTimeWindowDescription();
            }
        }

        public int GetTimeWindowValue() {
            try {
                return this.Handler.GetTimeWindowValue();
            } catch (Exception) {
                this.ResetServiceHandler();
                return this.Handler.GetTimeWindowValue();
            }
        }

        /// <summary>
        /// Returns the server's integer result unchanged; neither the description nor the value is
        /// validated here.
        /// </summary>
        public int SetTimeWindow(string description, int value) {
            try {
                return this.Handler.SetTimeWindow(description, value);
            } catch (Exception) {
                this.ResetServiceHandler();
                return this.Handler.SetTimeWindow(description, value);
            }
        }

        public void SetLightPenEnable(bool enable) {
            try {
                this.Handler.SetLightPenEnable(enable);
            } catch (Exception) {
                this.ResetServiceHandler();
                this.Handler.SetLightPenEnable(enable);
            }
        }

        public void SetLightPenZoom(bool enable) {
            try {
                this.Handler.SetLightPenZoom(enable);
            } catch (Exception) {
                this.ResetServiceHandler();
                this.Handler.SetLightPenZoom(enable);
            }
        }

        /// <summary>
        /// The low and high limit values are forwarded without being compared, so their ordering is
        /// left to the server.
        /// </summary>
        public void SetAutoLimits(Guid penId, double loLimitValue, double hiLimitValue, bool autoLimit) {
            try {
                this.Handler.SetAutoLimits(penId, loLimitValue, hiLimitValue, autoLimit);
            } catch (Exception) {
                this.ResetServiceHandler();
                this.Handler.SetAutoLimits(penId, loLimitValue, hiLimitValue, autoLimit);
            }
        }

        /// <summary>
        /// Only the pen identifier is sent; this class keeps no pen state of its own.
        /// </summary>
        public void ChangePenVisible(Guid penId) {
            try {
                this.Handler.ChangePenVisible(penId);
            } catch (Exception) {
                this.ResetServiceHandler();
                this.Handler.ChangePenVisible(penId);
            }
        }

        public void ChangePenShowFilling(Guid penId) {
            try {
                this.Handler.ChangePenShowFilling(penId);
            } catch (Exception) {
                this.ResetServiceHandler();
                this.Handler.ChangePenShowFilling(penId);
            }
        }

        public void SetPenInfo(PenInfo penInfo) {
            try {
                this.Handler.SetPenInfo(penInfo);
            } catch (Exception) {
                this.ResetServiceHandler();
                this.Handler.SetPenInfo(penInfo);
            }
        }

        public void SetTrendInfo(TrendInfo trendInfo) {
            try {
                this.Handler.SetTrendInfo(trendInfo);
            } catch (Exception) {
                this.ResetServiceHandler();
                this.Handler.SetTrendInfo(trendInfo);
            }
        }

        /// <summary>
        /// Property getters follow the same reset-and-retry pattern, so merely reading TrendInfo
        /// can reset the service handler.
        /// </summary>
        public TrendInfo TrendInfo {
            get {
                try {
                    return this.Handler.TrendInfo;
                } catch (Exception) {
                    this.ResetServiceHandler();
                    return this.Handler.TrendInfo;
                }
            }
        }

        public PenInfo[] AlarmPens {
            get {
                try {
                    return this.Handler.AlarmPens;
                } catch (Exception) {
                    this.ResetServiceHandler();
                    return this.Handler.AlarmPens;
                }
            }
        }

        public PenInfo[] TrendPens {
            get {
                try {
                    return this.Handler.TrendPens;
                } catch (Exception) {
                    this.ResetServiceHandler();
                    return this.Handler.TrendPens;
                }
            }
        }

        /// <summary>
        /// Pens, like AlarmPens and TrendPens, is fetched from the server on every get; nothing is
        /// cached here.
        /// </summary>
        public PenInfo[] Pens {
            get {
                try {
                    return this.Handler.Pens;
                } catch (Exception) {
                    this.ResetServiceHandler();
                    return this.Handler.Pens;
                }
            }
        }

        /// <summary>
        /// Returns the server's pen binding tree as is.
        /// </summary>
        public WebPenBindingTreeNode GetPenBindingData() {
            try {
                return this.Handler.GetPenBindingData();
            } catch (Exception) {
                this.ResetServiceHandler();
                return this.Handler.GetPenBindingData();
            }
        }

        public void RemovePen(Guid penId) {
            try {
                this.Handler.RemovePen(penId);
            } catch (Exception) {
                this.ResetServiceHandler();
                this.Handler.RemovePen(penId);
            }
        }

        /// <summary>
        /// Returns the server's list of binding groups unchanged; AddPens below sends
        /// BindingForPenInfo entries back without checking them.
        /// </summary>
        public List<BindingsGroupInfo> GetPenBindingsData() {
            try {
                return this.Handler.GetPenBindingsData();
            } catch (Exception) {
                this.ResetServiceHandler();
                return this.Handler.GetPenBindingsData();
            }
        }

        /// <summary>
        /// The list is passed to the server as given; this method does not check for a null or
        /// empty list.
        /// </summary>
        public void AddPens(List<BindingForPenInfo> bindingForPens) {
            try {
                this.Handler.AddPens(bindingForPens);
            } catch (Exception) {
                this.ResetServiceHandler();
                this.Handler.AddPens(bindingForPens);
            }
        }

        #endregion
    }
}
