/*
 * Keeps the bound values created for object binders whose locators point at one property of a
 * primitive. RegisterBinder resolves the binder's locator against a context and wraps the found
 * primitive and property in a PrimitivePropertyBoundValue, which it stores. If nothing is found,
 * it logs a warning and returns null. Start and Stop activate or deactivate every stored value,
 * while UnregisterBinder deactivates and drops the entries tied to one binder. Serialization
 * writes and reads nothing, so a deserialized manager starts with an empty list and its values
 * must be registered again.
 */
using Ralvatix.GraphicEngine.Resources;
using Ralvatix.Tools;
using Ralvatix.Tools.Binding;
using Ralvatix.Tools.Logging;
using Ralvatix.Tools.Utilities;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Runtime.Serialization;
using System.Security.Permissions;

namespace Ralvatix.GraphicEngine.Bindings
{
    /// <summary>
    /// Менеджер привязок к св-вам примитивов.
    /// Обеспечивает создание локаторов и подключение их к объектам содержащим 
    /// атрибуты.
    /// </summary>
    [Serializable()]
    public class PrimitivePropertyBindManager : ISerializable
    {
        #region Fields

        /// <summary>
        /// Entries are added only by RegisterBinder. The Binders property hands subclasses this
        /// same list object.
        /// </summary>
        private List<BoundValue> m_binders = new List<BoundValue>();


        #endregion

        #region Constructors

        public PrimitivePropertyBindManager()
        {
        }

        protected PrimitivePropertyBindManager(
            SerializationInfo info,
            StreamingContext context)
        {
        }

        #endregion

        #region Methods

        /// <summary>
        /// The casts require binder.Locator to be a PrimitivePropertyLocator and Find to return a
        /// Primitive or null; anything else throws InvalidCastException. This method never calls
        /// Activate on the new value; Start does that for all stored values.
        /// </summary>
        public virtual BoundValue RegisterBinder(ObjectBinder binder, object context)
        {
            PrimitivePropertyLocator locator = (PrimitivePropertyLocator)binder.Locator;
            Primitive locatedObject = (Primitive)locator.Find(context);
            if (locatedObject == null)
            {
                // The message is built only when the warning switch lets warnings through. The
                // context is named by its FullName when it implements INamed, otherwise by
                // Strings.None.
                if (Log.Warnings.Switch.ShouldTrace(TraceEventType.Warning))
                {
                    string contextName = Strings.None;
                    INamed namedContext = context as INamed;
                    if (namedContext != null)
                    {
                        contextName = namedContext.FullName;
                    }
                    Log.Warnings.TraceData(TraceEventType.Warning, 0, StringUtilities.Format(Strings.PrimitiveNotFound, locator.SavedHintPath, contextName));

                }
                // A missing primitive is reported by a null result rather than an exception, and
                // nothing is added to the list.
                return null;
            }

            PrimitivePropertyBoundValue binderWorker = new PrimitivePropertyBoundValue(binder, ((PrimitivePropertyLocator)binder.Locator).PropertyName, locatedObject);
            m_binders.Add(binderWorker);
            return binderWorker;
        }

        /// <summary>
        /// Walks the list from the end and checks only entries that are ObjectPropertyBoundValue,
        /// comparing their Binder with ==. The loop does not stop at the first match, so every
        /// entry created for the same binder is deactivated and removed.
        /// </summary>
        public virtual void UnregisterBinder(ObjectBinder binder)
        {
            for (int i = m_binders.Count - 1; i >= 0; i--)
            {
                ObjectPropertyBoundValue binderWorker = m_binders[i] as ObjectPropertyBoundValue;
                if (binderWorker != null && binderWorker.Binder == binder)
                {
                    binderWorker.Deactivate();
                    // The loop runs backwards, so removing an entry does not shift the ones
                    // still to be examined.
                    m_binders.RemoveAt(i);
                }
            }
        }

        /// <summary>
        /// Calls Activate on each non-null entry in registration order. Nothing records whether
        /// values are already active, so a second Start calls Activate on each of them again.
        /// </summary>
        public void Start()
        {
            if (m_binders != null &&
                m_binders.Count > 0)
            {
                foreach (BoundValue worker in m_binders)
                {
                    if (worker != null)
                    {
                        worker.Activate();
                    }
                }
            }
        }

        /// <summary>
        /// Deactivates without removing anything, so a later Start can activate the same entries
        /// again.
        /// </summary>
        public void Stop()
        {
            if (m_binders != null &&
                m_binders.Count > 0)
            {
                foreach (BoundValue worker in m_binders)
                {
                    if (worker != null)
                    {
                        worker.Deactivate();
                    }
                }
            }
        }

        /// <summary>
        /// Adds nothing to the stream, so the registered bound values are not persisted.
        /// </summary>
        [SecurityPermission(SecurityAction.Demand, SerializationFormatter = true)]
        public virtual void GetObjectData(SerializationInfo info, StreamingContext context)
        {
        }
        #endregion

        #region Properties

        protected IList Binders
        {
            get
            {
                return m_binders;
            }
        }
        #endregion

    }
}
