/*
 * Mutable value type pairing a ContractItem with two Guids; the one-argument constructor sets both
 * Guids to Guid.Empty, and the three-argument one stores every value as given.
 */
using System;

namespace Ralvatix.ObjectModel.WebServiceBase.Design.ContractsEditor
{
    public struct  EditorContractInfo
    {
        public ContractItem Item;
        public Guid Id;
        public Guid ContractId;

        public EditorContractInfo(ContractItem item)
        {
            Item = item;
            Id = Guid.Empty;
            ContractId = Guid.Empty;
        }
        public EditorContractInfo(ContractItem item, Guid id, Guid contractid)
        {
            Item = item;
            Id = id;
            ContractId = contractid;
        }
    }
}
