/*
 * Wraps a service contract type and turns its WCF ContractDescription into a collection of
 * WebServiceOperationInfo entries. The constructor only stores the type, so NativeName and
 * Operations hold data only after Build has run. Build clears and refills the operation collection
 * on each call, so a repeated call replaces earlier results. Operations wraps the live collection
 * in a new read-only view on each access.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.ServiceModel.Description;
using Ralvatix.Tools.Utilities;


namespace Ralvatix.ObjectModel.WebServiceBase.Metadata
{
    /// <summary>
    /// Generated from ContractDescription using <see cref="System.ServiceModel.Description.ContractDescription.GetContract(Type)"/>. 
    /// </summary>
    public class WebServiceContractInfo
    {
        #region ==[ Fields ]===============================================

        readonly Type m_ContractType;
        /// <summary>
        /// Keyed by each operation's NativeName, so two operations with the same name make Add
        /// throw an ArgumentException inside Build.
        /// </summary>
        readonly WebServiceOperationInfoCollection m_Operations = new WebServiceOperationInfoCollection();

        #endregion

        #region ==[ Construction ]=========================================

        public WebServiceContractInfo(Type typeContract)
        {
            Constraints.CheckNotNull(typeContract, "typeContract");

            m_ContractType = typeContract;
        }
        #endregion

        #region ==[ Properties ]===========================================

        public string NativeName
        { get; protected set; }

        public ReadOnlyCollection<WebServiceOperationInfo> Operations
        { get { return new ReadOnlyCollection<WebServiceOperationInfo>(m_Operations); } }

        #endregion

        #region ==[ Making ]================================================

        /// <returns>true if contract successfully builded</returns>
        public bool Build()
        {
            #region ===== Build =====

            ContractDescription contractDescription = ContractDescription.GetContract(m_ContractType);
            if (contractDescription == null)
                return false;
            
            NativeName = contractDescription.ContractType.Name;
            m_Operations.Clear();
            foreach (var oper in contractDescription.Operations)
                m_Operations.Add(new WebServiceOperationInfo(oper));

            #endregion
           
            // A contract with no operations counts as a failure, even though NativeName and the
            // cleared collection have already been updated.
            if (m_Operations.Count == 0)
                return false;

            return true;
        }

        #endregion
    }
}
