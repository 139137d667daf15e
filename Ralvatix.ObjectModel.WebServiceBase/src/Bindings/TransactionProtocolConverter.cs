using System;
using System.ServiceModel;

namespace Ralvatix.ObjectModel.WebServiceBase.Bindings
{
    /// <summary>
    /// A static class to convert from <see cref="TransactionProtocolWrapper"/> to <see cref="TransactionProtocol"/>
    /// and the other way around.
    /// </summary>
    public static class TransactionProtocolConverter
    {
        /// <summary>
        /// Converts from <see cref="TransactionProtocolWrapper"/> to <see cref="TransactionProtocol"/>
        /// </summary>
        public static TransactionProtocol ToSystem(TransactionProtocolWrapper tpw)
        {
            // Any value without a case of its own, including undefined enum values, maps to
            // OleTransactions.
            switch (tpw)
            {
                case TransactionProtocolWrapper.WSAtomicTransaction11:
                    return TransactionProtocol.WSAtomicTransaction11;

                case TransactionProtocolWrapper.WSAtomicTransactionOctober2004:
                    return TransactionProtocol.WSAtomicTransactionOctober2004;

                default:
                    //
                    // Also covers the TransactionProtocolWrapper.OleTransactions case.
                    //
                    return TransactionProtocol.OleTransactions;
            }
        }

        /// <summary>
        /// Converts from <see cref="TransactionProtocol"/> to <see cref="TransactionProtocolWrapper"/>
        /// </summary>
        public static TransactionProtocolWrapper FromSystem(TransactionProtocol tp)
        {
            //
            // NOTE: So far there is only support for these two transaction protocols.
            // If suport for more protocols is added in the future, we can alter the default
            // and 'defined' cases accordingly. In the meantime, OleTransactions is the default.
            //
            if (tp.Equals(TransactionProtocol.WSAtomicTransaction11))
            {
                // TransactionProtocol members are static instances, so Equals is used instead of a
                // switch; any protocol other than these two falls through to OleTransactions.
                return TransactionProtocolWrapper.WSAtomicTransaction11;
            }
            else if (tp.Equals(TransactionProtocol.WSAtomicTransactionOctober2004))
            {
                return TransactionProtocolWrapper.WSAtomicTransactionOctober2004;
            }
            else
            {
                return TransactionProtocolWrapper.OleTransactions;
            }
        }
    }
}
