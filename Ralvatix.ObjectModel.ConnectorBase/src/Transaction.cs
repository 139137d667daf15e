/*
 * Adapts an undo-service transaction to the connector-facing ITransaction; a null inner
 * transaction is allowed and makes Commit and Dispose do nothing.
 */
namespace Ralvatix.ObjectModel.ConnectorBase
{
    internal sealed class Transaction : ITransaction
    {
        public Transaction(Tools.UndoServices.Transaction transaction)
        {
            m_transaction = transaction;
        }

        public void Commit()
        {
            if (m_transaction != null)
            {
                m_transaction.Commit();
            }
        }
        public void Dispose()
        {
            if (m_transaction != null)
            {
                m_transaction.Dispose();
            }
        }
        readonly Tools.UndoServices.Transaction m_transaction;
    }
}
