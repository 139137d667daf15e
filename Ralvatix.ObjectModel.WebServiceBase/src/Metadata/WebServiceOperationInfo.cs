using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.ServiceModel.Description;
using Ralvatix.ObjectModel.WebServicesInterfaces;
using Ralvatix.Tools.Utilities;


namespace Ralvatix.ObjectModel.WebServiceBase.Metadata
{
    /// <summary>
    /// Snapshot of one contract operation: its sync method name, one-way flag, async method names
    /// and parameters including the return value.
    /// </summary>
    public class WebServiceOperationInfo
    {
        #region ==[ Fields ]===============================================

        readonly OperationDescription m_OperationDescription;
        readonly WebServiceParameterInfoCollection m_Params = new WebServiceParameterInfoCollection();

        #endregion

        #region ==[ Construction ]=========================================

        public WebServiceOperationInfo(OperationDescription oper)
        {
            Constraints.CheckNotNull(oper, "oper");

            m_OperationDescription = oper;

            #region ===== Build =====

            // An operation described only by Begin/End methods has no SyncMethod, so the operation
            // name is used instead.
            NativeName = m_OperationDescription.SyncMethod != null ? m_OperationDescription.SyncMethod.Name : m_OperationDescription.Name;
            IsOneWay = m_OperationDescription.IsOneWay;

            // Empty string, not null, marks a missing async method so callers can test with
            // IsNullOrEmpty.
            NativeBeginMethodName = m_OperationDescription.BeginMethod != null ? m_OperationDescription.BeginMethod.Name : string.Empty;
            NativeEndMethodName = m_OperationDescription.EndMethod != null ? m_OperationDescription.EndMethod.Name : string.Empty;

            // Runs after NativeName is set because the return parameter falls back to a name built
            // from it.
            MakeInfo();

            #endregion
        }

        #endregion

        #region ==[ Properties ]===========================================
        /// <summary>
        /// Name of service method.
        /// </summary>
        public string NativeName
        { get; protected set; }

        /// <summary>
        /// <para>If service operation is one-way operation then client can invoke method and don't wait any response from web service.</para>
        /// <para><c>true</c> if this operation is one-way operation.</para>
        /// </summary>
        public bool IsOneWay
        { get; protected set; }

        /// <summary>
        /// Name of asynchronous begin method of service.
        /// </summary>
        public string NativeBeginMethodName
        { get; protected set; }

        /// <summary>
        /// Name of asynchronous end method of service.
        /// </summary>
        public string NativeEndMethodName
        { get; protected set; }

        /// <summary>
        /// Collection of method parameters, sorted by <see cref="WebServiceParameterInfo.Position"/>.
        /// </summary>
        public ReadOnlyCollection<WebServiceParameterInfo> Params
        { get { return new ReadOnlyCollection<WebServiceParameterInfo>(m_Params.ToSortedByPositionList().Where(info => info.Direction != WebParameterDirection.Return || !info.FullParamType.Equals("System.Void", StringComparison.InvariantCultureIgnoreCase)).ToList()); } }

        #endregion

        #region ==[ Making ]===============================================

        /// <summary>
        /// The return parameter is added first under its own key; a method parameter with the same
        /// name as that key would make Add throw.
        /// </summary>
        void MakeInfo()
        {
            m_Params.Clear();

            // Return parameter gets Position -1, so it sorts ahead of all real parameters in
            // Params.
            var syncMethod = m_OperationDescription.SyncMethod;
            var resultMethod = syncMethod ?? m_OperationDescription.EndMethod;
            m_Params.Add(new WebServiceReturnParameterInfo(NativeName, resultMethod.ReturnParameter));
            var inputs = (syncMethod ?? m_OperationDescription.BeginMethod).GetParameters();
            // A Begin method ends with the AsyncCallback and state parameters, which are not operation parameters.
            if (syncMethod == null)
                inputs = inputs.Take(inputs.Length - 2).ToArray();
            foreach (var info in inputs)
                m_Params.Add(new WebServiceParameterInfo(info));
        }
        #endregion
    }
}
