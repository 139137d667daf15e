/*
 * Holds an identifier whose public setter a subclass can lock by overriding CanSetIDValue, while
 * SetIDValue lets the subclass itself assign the ID regardless of that lock.
 */
using System;

namespace DataBase.Tools.Data
{
    /// <summary>
    /// Объект БД с идентификатором.
    /// </summary>
    public abstract class DBObject<T>
    {
        private T m_id;

        public T ID
        {
            get { return m_id; }
            set
            {
                if (!CanSetIDValue)
                    throw new InvalidOperationException();
                m_id = value;
            }
        }

        protected virtual Boolean CanSetIDValue
        {
            get { return true; }
        }

        protected void SetIDValue(T id)
        {
            m_id = id;
        }
    }
}
