using Ralvatix.ObjectModel.WebServiceBase.Resources;

namespace Ralvatix.ObjectModel.WebServiceBase.Bindings
{
    /// <summary>
    /// Represents the supported transaction protocols for different versions of WS-AtomicTransaction (WS-AT).
    /// </summary>
    public enum TransactionProtocolWrapper
    {
        /// <summary>
        /// The transaction protocol used for WS-AT used for interoperability transactions is OleTransactions.
        /// </summary>
        #region Enum formatting

        [LDisplayName("BOleTransactions_Protocol")]
        [LDescription("BOleTransactions_Protocol_Desc")]
        #endregion
        OleTransactions,

        /// <summary>
        /// The transaction protocol used for WS-AT is WSAtomicTransaction11.
        /// </summary>
        #region Enum formatting

        [LDisplayName("BWSAtomicTransaction11_Protocol")]
        [LDescription("BWSAtomicTransaction11_Protocol_Desc")]
        #endregion
        WSAtomicTransaction11,

        /// <summary>
        /// The transaction protocol used for WS-AT is WSAtomicTransactionOctober2004.
        /// </summary>
        #region Enum formatting

        [LDisplayName("BWSAtomicTransactionOctober2004_Protocol")]
        [LDescription("BWSAtomicTransactionOctober2004_Desc")]
        #endregion
        WSAtomicTransactionOctober2004
    }
}
