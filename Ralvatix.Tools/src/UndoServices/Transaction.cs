/*
 * Wraps the id that an UndoPolicy returns for a begun transaction. Commit commits the transaction
 * and clears the id, and Dispose rolls back only if Commit never ran.
 */
using System;

namespace Ralvatix.Tools.UndoServices
{
    public class Transaction:IDisposable
    {
        object m_id;
        readonly UndoPolicy m_strategy;
        public Transaction(object id, UndoPolicy strategy)
        {
            m_id = id;
            m_strategy = strategy;
        }

        public object Id
        {
            get { return m_id; }
        }

        public void Commit()
        {
            if (m_id != null && m_strategy != null)
            {
               m_strategy.CommitTransaction(m_id);
            }
            // Clearing the id turns a later Dispose, such as one at the end of a using block, into
            // a no-op.
            m_id = null;
        }

       public void Dispose()
        {
            if (m_id != null && m_strategy != null)
            {
                m_strategy.RollbackTransaction(m_id);
            }
         }
    }
}
