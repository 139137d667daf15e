using System;
using System.Collections;

namespace Ralvatix.GraphicEngine.Algorithms.Reactions
{
    /// <summary>
    /// Represents Event-collection.
    /// </summary>
    [Serializable]
    public class EventCollection : CollectionBase , ICloneable

    {
        /// <summary>
        /// Clone method.
        /// </summary>
        /// <returns>Deep copy of this EventCollection</returns>
        public object Clone()
        {
            // Items are cloned, so the copy's events have no owner and are in design mode.
            var result = new EventCollection();
            foreach ( Event item in List )
            {
                result.List.Add( item.Clone() );
            }
            return result;
        }
        /// <summary>
        /// Default member. Provides access to items in Event-collection.
        /// </summary>
        /// <param name="index">Item index in collection</param>
        /// <returns>Event-item in collection</returns>
        public Event this[ int index ]
        {
            get { return (Event)List[index]; }
            set { List[index] = value; }
        }
        #region IList implementation
        /// <summary>
        /// Adds new item in collection
        /// </summary>
        /// <param name="value">New item to add in collection</param>
        /// <returns></returns>
        public int Add( Event value )
        {
            return List.Add( value );
        }
        /// <summary>
        /// Searches item by its instance.
        /// </summary>
        /// <param name="value">Item to search</param>
        /// <returns>Item index or -1 if item was not found</returns>
        public int IndexOf( Event value )
        {
            return List.IndexOf( value );
        }
        /// <summary>
        /// Inserts new item at index.
        /// </summary>
        /// <param name="index">Insert index</param>
        /// <param name="value">New item</param>
        public void Insert( int index, Event value )
        {
            List.Insert( index, value );
        }
        /// <summary>
        /// Removes item from collection.
        /// </summary>
        /// <param name="value">Event-object to remove from collection</param>
        public void Remove( Event value )
        {
            List.Remove( value );
        }
        /// <summary>
        /// Determines whether the collection contains specified item.
        /// </summary>
        /// <param name="value">Instance of item to search</param>
        /// <returns>true if item is contains, otherwise - false.</returns>
        public bool Contains( Event value )
        {
            return List.Contains( value );
        }
        #endregion
        /// <summary>
        /// Only the base null check is made: no type check is made, so items of any type can be stored; the typed
        /// indexer and Clone then throw InvalidCastException on a non-Event item.
        /// </summary>
        protected override void OnValidate( object value )
        {
            base.OnValidate( value );
        }
    }
}
