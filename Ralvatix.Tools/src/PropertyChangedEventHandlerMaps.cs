using System;
using System.Collections;
using System.ComponentModel;

namespace Ralvatix.Tools
{
    /// <summary>
    /// Represents EventArgs class for NameChanged event.
    /// </summary>
    /// <remarks>Used WinForms PropertyChanged design pattern.</remarks>
    public class NameChangedEventArgs : PropertyChangedEventArgs
    {
        private String m_oldName;
        
        public NameChangedEventArgs(String propertyName, String oldName)
            : base(propertyName)
        {
            // OldName holds the value before the change; the new value is read from the sender.
            m_oldName = oldName;
        }

        /// <summary>
        /// Gets the name of the old.
        /// </summary>
        /// <value>The name of the old.</value>
        public String OldName
        {
            get { return m_oldName; }
        }
    }

    /// <summary>
    /// Represents dynamic delegate Hash-map.
    /// </summary>
    /// <remarks>Used WinForms PropertyChanged design pattern.</remarks>
    public class PropertyChangedEventHandlerMap
    {
        /// <summary>
        /// The table holds one multicast delegate per key and is also the lock object for add,
        /// remove and invoke.
        /// </summary>
        private readonly Hashtable m_map = new Hashtable();
        
        /// <summary>
        /// Adds the handler to HashTable.
        /// </summary>
        /// <param name="key">The key.</param>
        /// <param name="handler">The handler.</param>
        public void AddHandler(Object key, PropertyChangedEventHandler handler)
        {
            lock (m_map)
            {
                PropertyChangedEventHandler currentHandler = (PropertyChangedEventHandler)m_map[key];
                if (currentHandler == null)
                {
                    // The first handler is stored as it is, and later ones are combined in
                    // subscription order, which is also their invoke order. A null key makes the
                    // Hashtable throw.
                    m_map[key] = handler;
                }
                else
                {
                    m_map[key] = Delegate.Combine(currentHandler, handler);
                }
            }
        }

        /// <summary>
        /// Removes the handler of this map, as <see cref="RemoveHandler(PropertyChangedEventHandlerMap, object, PropertyChangedEventHandler)"/>.
        /// </summary>
        public void RemoveHandler(Object key, PropertyChangedEventHandler handler)
        {
            RemoveHandler(this, key, handler);
        }

        /// <summary>
        /// Whether this map holds the key, as <see cref="CanInvoke(PropertyChangedEventHandlerMap, object)"/>.
        /// </summary>
        public bool CanInvoke(Object key)
        {
            return CanInvoke(this, key);
        }

        /// <summary>
        /// Invokes the handler of this map, as <see cref="InvokeHandler(PropertyChangedEventHandlerMap, object, object, PropertyChangedEventArgs)"/>.
        /// </summary>
        public void InvokeHandler(Object key, Object sender, PropertyChangedEventArgs e)
        {
            InvokeHandler(this, key, sender, e);
        }

        /// <summary>
        /// Removes the handler from HashTable.
        /// </summary>
        /// <param name="map">The map.</param>
        /// <param name="key">The key.</param>
        /// <param name="handler">The handler.</param>
        public static void RemoveHandler(PropertyChangedEventHandlerMap map, Object key, PropertyChangedEventHandler handler)
        {
            // A null map is a no-op, so callers may pass a map field that has not been created
            // yet.
            if (map == null)
            {
                return;
            }

            lock (map.m_map)
            {
                PropertyChangedEventHandler currentHandler = (PropertyChangedEventHandler)map.m_map[key];
                if (currentHandler != null)
                {
                    // Removing the last handler leaves null in the slot, but the key stays in the
                    // table.
                    map.m_map[key] = Delegate.Remove(currentHandler, handler);
                }
            }    
        }

        /// <summary>
        /// Determines whether this instance can invoke the specified key from HashTable.
        /// </summary>
        /// <param name="map">The map.</param>
        /// <param name="key">The key.</param>
        /// <returns>
        /// 	<c>true</c> if the specified key can be invoked; otherwise, <c>false</c>.
        /// </returns>
        public static bool CanInvoke(PropertyChangedEventHandlerMap map, Object key)
        {
            // This checks only that the key is present and takes no lock. A key whose handlers
            // were all removed still returns true, and InvokeHandler then finds null and does
            // nothing.
            if (map == null || !map.m_map.Contains(key))
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Invokes the handler from HashTable.
        /// </summary>
        /// <param name="map">The map.</param>
        /// <param name="key">The key.</param>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="System.ComponentModel.PropertyChangedEventArgs"/> instance containing the event data.</param>
        public static void InvokeHandler(PropertyChangedEventHandlerMap map, Object key, Object sender, PropertyChangedEventArgs e)
        {
            if (map == null)
            {
                return;
            }
            
            lock (map.m_map)
            {
                PropertyChangedEventHandler currentHandler = (PropertyChangedEventHandler)map.m_map[key];
                if (currentHandler != null)
                {
                    // Handlers run inside the lock. Monitor is reentrant, so a handler may add or
                    // remove handlers on the same thread, but other threads wait until every
                    // handler returns.
                    currentHandler(sender, e);
                }
            }
        }

        /// <summary>
        /// Provides safe invoking of the handler from HashTable.
        /// </summary>
        /// <param name="map">The map.</param>
        /// <param name="key">The key.</param>
        /// <param name="sender">The sender.</param>
        /// <param name="propertyName">Name of the property.</param>
        public static void InvokeHandlerSafe(PropertyChangedEventHandlerMap map, Object key, Object sender, String propertyName)
        {
            // The event args are only allocated when the key is present.
            if (CanInvoke(map, key))
            {
                PropertyChangedEventArgs e = new PropertyChangedEventArgs(propertyName);
                InvokeHandler(map, key, sender, e);
            }
        }
    }
}
