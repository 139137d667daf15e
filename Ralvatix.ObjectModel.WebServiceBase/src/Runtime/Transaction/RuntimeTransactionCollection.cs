using System;
using System.Collections.Generic;
using System.Linq;
using Ralvatix.Tools.Collections;
using Ralvatix.Tools.Synchronization;

namespace Ralvatix.ObjectModel.WebServiceBase.Runtime.Transaction
{
    /// <summary>
    /// Коллекция транзакций вызова web-методов
    /// </summary>
    internal sealed class RuntimeTransactionCollection : Collection<WebSvcTransaction, MultyThreadSynchronizer>
    {
        /// <summary>
        /// The collection starts empty over a List, so InnerList has list order and FirstOrDefault
        /// returns the earliest added match.
        /// </summary>
        public RuntimeTransactionCollection()
            : base(new List<WebSvcTransaction>())
        {
        }

        /// <summary>
        /// Объект синхронизации коллекции
        /// </summary>
        public object MainSyncRoot
        {
            // This is the inner list's own SyncRoot, which is separate from the Synchronizer lock
            // that the members below take.
            get { return ((System.Collections.ICollection)InnerList).SyncRoot; }
        }

        /// <summary> Обходит коллекцию с указанной синхронизацией.</summary>
        /// <param name="action">Действие для каждого элемента.</param>
        public void ForEach(Action<WebSvcTransaction> action)
        {
            // The action runs while the lock is held, so a slow action blocks other callers for
            // its whole duration.
            using (var lck = new Lock(Synchronizer))
            {
                foreach (var item in InnerList)
                {
                    action.Invoke(item);
                }
            }
        }

        /// <summary> Обходит подколлекцию транзакций с указанной id операции с указанной синхронизацией.</summary>
        /// <param name="operationId">Id операции</param>
        /// <param name="action">Действие для каждого элемента.</param>
        public void ForEachByOperationId(Guid operationId, Action<WebSvcTransaction> action)
        {
            using (var lck = new Lock(Synchronizer))
            {
                // Only transactions whose Operation.Id equals operationId are passed to the
                // action, still under the same lock.
                foreach (var item in InnerList.Where(t => t.Operation.Id == operationId))
                {
                    action.Invoke(item);
                }
            }
        }

        /// <summary> Возвращает по условию или null</summary>
        /// <param name="predicate">предикат</param>
        /// <returns></returns>
        public WebSvcTransaction Find(Predicate<WebSvcTransaction> predicate)
        {
            using(var lck = new Lock(Synchronizer))
            {
                // Returns null when nothing matches. The predicate runs under the lock and is
                // tried against items in list order.
                return InnerList.FirstOrDefault(m => predicate(m));
            }
        }

        /// <summary> Возвращает подколлекцию транзакций с указанной id операции</summary>
        /// <param name="operationId">id операции</param>
        /// <returns></returns>
        public IList<WebSvcTransaction> this[Guid operationId]
        {
            get
            {
                using (var lck = new Lock(Synchronizer))
                {
                    // ToList copies the matches before the lock is released, so callers can
                    // enumerate the result while the collection changes. With no matches the list
                    // is empty, not null.
                    return InnerList.Where(item => item.Operation.Id == operationId).ToList();
                }
            }
        }

        /// <summary> Возвращает первую транзакцию указанной операции</summary>
        /// <param name="operationId">id операции</param>
        /// <returns></returns>
        public WebSvcTransaction GetFirstByOperationId(Guid operationId)
        {
            using (var lck = new Lock(Synchronizer))
            {
                return InnerList.FirstOrDefault(item => item.Operation.Id == operationId);
            }
        }

    }
}
