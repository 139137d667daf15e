using System;
using System.Collections;
using Ralvatix.Tools.Logging;
using Strings=Ralvatix.Tools.Resources.Strings;

namespace Ralvatix.Tools.Binding
{
    /// <summary>
    /// Base for a bound property value; derives from MarshalByRefObject so instances can be used
    /// across remoting boundaries by reference.
    /// </summary>
    public abstract class BoundValue : MarshalByRefObject
    {
        /// <summary>
        /// Creates a new instance of the BoundValue class.
        /// </summary>
        /// <param name="binder">The binder object that owns the attribute.</param>
        protected BoundValue(ObjectBinder binder)
        {
            // Validate parameters
            if (binder == null)
            {
                throw new ArgumentNullException("binder", Strings.ArgumentNull);
            }

            m_binder = binder;
        }

        /// <summary>
        /// Gets the binder object that owns this attribute.
        /// </summary>
        /// <value>The binder object that owns this attribute.</value>
        public ObjectBinder Binder
        {
            get
            {
                // Return binder reference
                return (m_binder);
            }
        }

        /// <summary>
        /// Gets the type of the attribute's value.
        /// </summary>
        /// <value>The type of the attribute's value.</value>
        public virtual Type ValueType
        {
            // Null in the base class; subclasses report the actual value type.
            get
            {
                return (null);
            }
        }


        /// <summary>
        /// Gets or sets the name of this attribute.
        /// </summary>
        /// <value>The name of this attribute.</value>
        public string Name { get; set; }

        /// <summary>
        /// Loads the attribute's current value from the data source.
        /// </summary>
        public void Activate()
        {
            m_binder.ExchangeStrategy.ActivateBoundValue(this);
        }

        /// <summary>
        /// Saves the attribute's current value to the data source.
        /// </summary>
        public void Deactivate()
        {
            m_binder.ExchangeStrategy.DeactivateBoundValue(this);
        }

        /// <summary>
        /// Sets the extended latest value of the attribute.
        /// </summary>
        /// <param name="value">New attribute value.</param>
        public virtual void SetValueEx(AttributeValue value)
        {
        }

        /// <summary>
        /// Sets the attribute to extended mode.
        /// </summary>
        public virtual void SetExMode()
        {
        }

        /// <summary>
        /// Sets a bound value value changed callback.
        /// </summary>
        /// <param name="callback">Callback interface to use. This parameter cannot be <b>null</b> (<b>Nothing</b>).</param>
        /// <exception cref="ArgumentNullException">The <i>callback</i> parameter is a <b>null</b> reference.</exception>
        public virtual void Advise(IValueChangedCallback callback)
        {
            //  Validate parameter
            if (callback == null)
            {
                throw new ArgumentNullException("callback", Strings.ArgumentNull);
            }

            // Lock object
            lock (this)
            {
                // List initialized?
                if (m_callbacks == null)
                {
                    // No, initialize the list
                    m_callbacks = new ArrayList(1);
                }

                // Add callback interface to the list
                m_callbacks.Add(callback);
            }
        }

        /// <summary>
        /// Removes a bound value value changed callback.
        /// </summary>
        /// <param name="callback">Callback interface to remove.</param>
        public virtual void Unadvise(IValueChangedCallback callback)
        {
            // Lock object
            lock (this)
            {
                // List initialized?
                if (m_callbacks != null)
                {
                    // Yes, remove entry
                    m_callbacks.Remove(callback);
                }
            }
        }

        /// <summary>
        /// Invokes the attributes value changed event dispatcher.
        /// </summary>
        /// <param name="cookie">Optional cookie that identifies the change in some way.</param>
        protected void OnValueChanged(object cookie)
        {
            // Let the exchange strategy dispatch the event
            m_binder.ExchangeStrategy.OnBoundValueChanged(this, cookie);
        }

        /// <summary>
        /// Actual attribute value changed event dispatcher to invoke callback functions..
        /// </summary>
        /// <param name="cookie">Optional cookie that identifies the change in some way.</param>
        protected internal virtual void OnValueChangedImpl(object cookie)
        {
            // Create list of interfaces to callback to avoid problems
            // with users remove handlers inside callbacks
            ArrayList callbacks = null;

            // Lock object
            lock (this)
            {
                // List initialized                
                if (m_callbacks != null)
                {
                    // Yes, Create new list and copy entries
                    callbacks = new ArrayList(m_callbacks);
                }
            }

            // List created?
            if (callbacks != null)
            {
                // Yes, callback
                for (var i = 0; i < callbacks.Count; i++)
                {
                    // A failing callback is logged and does not stop the remaining callbacks.
                    try
                    {
                        // Get callback interface
                        var callback = (IValueChangedCallback)callbacks[i];

                        // Perform callback
                        callback.OnAttributeChanged(this);
                    }
                    catch (Exception ex)
                    {
                        Log.TraceError(Log.System, ex, null, false);
                    }
                }
            }
        }

        /// <summary>
        /// The binder object that owns this attribute.
        /// </summary>
        private readonly ObjectBinder m_binder;

        
        /// <summary>
        /// The callback list of this attribute.
        /// </summary>
        private IList m_callbacks;

        /// <summary>
        /// Returns a attribute value changed callback list.
        /// </summary>
        /// <returns>Bound value changed callback list.</returns>
        protected IList Callbacks
        {
            // Returns the live list, which may be null before the first Advise, and is not a copy
            // taken under the lock.
            get
            {
                return m_callbacks;
            }
        }

        #region Methods to be overriden by BoundValue subclasses

        /// <summary>
        /// Sets the attribute's current value.
        /// </summary>
        /// <param name="value">The new bound value.</param>
        public abstract void SetValue(AttributeValue value);

        /// <summary>
        /// Returns the attribute's current value.
        /// </summary>
        /// <returns>The bound value.</returns>
        public abstract AttributeValue GetValue();

        /// <summary>
        /// Add the binder to its data sources value change event handler list.
        /// </summary>
        protected internal abstract void AdviseToDataSource();


        /// <summary>
        /// Remove the binder from its data sources value change event handler list.
        /// </summary>
        protected internal abstract void UnadviseFromDataSource();

        #endregion
       
    }
}
