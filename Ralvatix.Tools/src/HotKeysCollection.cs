using System;
using System.Collections;

namespace Ralvatix.Tools
{
    /// <summary>
    /// Store HotKeys objects.
    /// </summary>
    [Serializable]
    public class HotKeysCollection: CollectionBase, ICloneable
    {
        /// <summary>
        /// Access HotKeys by index.
        /// </summary>
        public HotKeys this[int index]
        {
            // The setter goes through OnValidate, the same as Add and Insert.
            get { return (HotKeys)List[index]; }
            set { List[index] = value; }
        }

        public object Clone()
        {
            var collection = new HotKeysCollection();
            var count = Count;
            for(var i = 0; i < count; ++i)
            {
                collection.List.Add(this[i].Clone());
            }
            return collection;
        }

        /// <summary>
        ///  Add HotKeys.
        /// </summary>
        /// <param name="value">HotKeys instance.</param>
        /// <returns></returns>
        public int Add(HotKeys value)
        {
            return List.Add(value);
        }

        /// <summary>
        /// Gets index of HotKeys.
        /// </summary>
        /// <param name="value">HotKeys instance.</param>
        /// <returns></returns>
        public int IndexOf(HotKeys value)
        {
            // IndexOf, Contains and Remove compare with HotKeys.Equals, so they match by value,
            // not by reference. The first equal entry is the one found.
            return List.IndexOf(value);
        }

        /// <summary>
        /// Insert HotKeys instance.
        /// </summary>
        /// <param name="index"></param>
        /// <param name="value"></param>
        public void Insert(int index, HotKeys value)
        {   
            List.Insert(index, value);
        }
        
        /// <summary>
        /// Remove HotKeys instance.
        /// </summary>
        /// <param name="value">HotKeys instance.</param>
        public void Remove(HotKeys value)
        {
            List.Remove(value);
        }

        /// <summary>
        /// Defines which HotKeys instance are in the collection.
        /// </summary>
        /// <param name="value">HotKeys instance</param>
        /// <returns>true of exists, otherwise - false.</returns>
        public bool Contains(HotKeys value)
        {
            return List.Contains(value);
        }

        /// <summary>
        /// Validate element if it has the need type.
        /// </summary>
        /// <param name="value"></param>
        protected override void OnValidate(Object value)
        {
            // This is an exact type check, so instances of types derived from HotKeys are rejected
            // as well.
            if (value.GetType() != typeof(HotKeys))
            {
                throw new ArgumentException("value must be of type HotKeys.", "value");
            }
        }
    }
}
