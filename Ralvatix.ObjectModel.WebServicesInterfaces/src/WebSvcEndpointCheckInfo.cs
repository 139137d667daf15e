/*
 * Mutable record of one endpoint's identity: the service, endpoint and contract ids and names plus
 * the endpoint's message address, with value equality over all eight fields. Instances are copied
 * field by field through the copy constructor, which BaseInfo uses to return a fresh base-typed
 * snapshot.
 */
using System;

namespace Ralvatix.ObjectModel.WebServicesInterfaces
{
    //*****************************************************************************
    /// <summary>
    /// Информация о проверке связи с расположением эндпоинта.
    /// </summary>
    public class WebSvcEndpointCheckInfo
    {
        /// <summary>
        /// Пустой конструктор.
        /// </summary>
        public WebSvcEndpointCheckInfo() { }
        /// <summary>
        /// Конструктор-копия.
        /// </summary>
        /// <param name="source"></param>
        public WebSvcEndpointCheckInfo(WebSvcEndpointCheckInfo source)
        {
            // Copies all eight values; a null source throws NullReferenceException on the first
            // read.
            ServiceId = source.ServiceId;
            ServiceName = source.ServiceName;
            EndpointId = source.EndpointId;
            EndpointName = source.EndpointName;
            EndpointMessageAddress = source.EndpointMessageAddress;

            ContractId = source.ContractId;
            ContractName = source.ContractName;
            ContractNativeName = source.ContractNativeName;
        }
        /// <summary>
        /// Конструктор непосредственной инициализации.
        /// </summary>
        /// <param name="svcId"></param>
        /// <param name="svcName"></param>
        /// <param name="endpId"></param>
        /// <param name="endpName"></param>
        /// <param name="endpAddr"></param>
        /// <param name="cntId"></param>
        /// <param name="cntName"></param>
        /// <param name="cntNativeName"></param>
        public WebSvcEndpointCheckInfo(Guid svcId, string svcName, Guid endpId, string endpName, string endpAddr,
          Guid cntId, string cntName, string cntNativeName)
        {
            ServiceId = svcId;
            ServiceName = svcName;
            EndpointId = endpId;
            EndpointName = endpName;
            EndpointMessageAddress = endpAddr;
            ContractId = cntId;
            ContractName = cntName;
            ContractNativeName = cntNativeName;
        }

        public Guid ServiceId { get; set; }
        public string ServiceName { get; set; }
        public Guid EndpointId { get; set; }
        public string EndpointName { get; set; }
        public string EndpointMessageAddress { get; set; }
        public Guid ContractId { get; set; }
        public string ContractName { get; set; }
        public string ContractNativeName { get; set; }

        public WebSvcEndpointCheckInfo BaseInfo
        {
            // Each access builds a new base-typed copy, even from a derived instance, so it equals
            // this object only when this object's runtime type is exactly WebSvcEndpointCheckInfo,
            // because Equals requires matching types.
            get { return new WebSvcEndpointCheckInfo(this); }
        }


        public override int GetHashCode()
        {
            // XORs the hashes of all eight fields, with 0 for each null string; every property has
            // a setter and changing one alters the hash, so an instance should not be modified
            // while it is a key in a hashed collection.
            return ServiceId.GetHashCode() ^
              (ServiceName != null ? ServiceName.GetHashCode() : 0) ^
              EndpointId.GetHashCode() ^
              (EndpointName != null ? EndpointName.GetHashCode() : 0) ^
              (EndpointMessageAddress != null ? EndpointMessageAddress.GetHashCode() : 0) ^
              ContractId.GetHashCode() ^
              (ContractName != null ? ContractName.GetHashCode() : 0) ^
              (ContractNativeName != null ? ContractNativeName.GetHashCode() : 0);
        }

        public override bool Equals(object obj)
        {
            // Exact runtime types must match, so a derived instance never equals a base one;
            // strings compare ordinally, and two nulls count as equal.
            if (obj == null || GetType() != obj.GetType())
                return false;
            var other = (WebSvcEndpointCheckInfo)obj;
            return (ServiceId == other.ServiceId)
              && (string.Equals(ServiceName, other.ServiceName))
              && (EndpointId == other.EndpointId)
              && (string.Equals(EndpointName, other.EndpointName))
              && (string.Equals(EndpointMessageAddress, other.EndpointMessageAddress))
              && (ContractId == other.ContractId)
              && (string.Equals(ContractName, other.ContractName))
              && (string.Equals(ContractNativeName, other.ContractNativeName));
        }
    }
}
