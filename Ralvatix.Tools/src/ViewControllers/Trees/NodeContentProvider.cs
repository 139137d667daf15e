using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Security.Permissions;
using System.Windows.Forms;
using Ralvatix.Tools.CustomSerialize;
using Ralvatix.Tools.Resources;
using Ralvatix.Tools.Utilities;

namespace Ralvatix.Tools.ViewControllers.Trees
{
    #region Packer / Unpacker

    /// <summary>
    /// The factory class, used to pack / unpack the clippling data.
    /// </summary>
    public abstract class ClipboardBoundObjectFactory
    {
        /// <summary>
        /// Packs the specified items.
        /// </summary>
        /// <param name="items">The items.</param>
        /// <returns>Returns packed items.</returns>
        public static IDataObject Pack(ClipboardBoundObjectCollection items)
        {
            // The collection is stored under its own type's format name, which is the key Unpack
            // asks for.
            IDataObject result = new DataObject();
            result.SetData(items);

            return result;
        }

        /// <summary>
        /// Unpacks the specified packed items.
        /// </summary>
        /// <param name="packedItems">The packed items.</param>
        /// <returns>Returns unpacked items.</returns>
        public static IList Unpack(IDataObject packedItems)
        {
            if (packedItems == null)
            {
                throw new ArgumentNullException("packedItems", Strings.ArgumentNull);
            }
            // Data stored under another format, or none at all, makes GetData return null, so
            // Unpack returns null rather than throwing.
            object packed = packedItems.GetData(typeof(ClipboardBoundObjectCollection));
            return packed as IList;
        }
    }
    #endregion

    #region ClipboardBoundObjectCollection

    /// <summary>
    /// Represents a collection of the <see cref="IClipboardBoundObject"/>.
    /// </summary>
    [Serializable]
    public class ClipboardBoundObjectCollection : IList, IEnumerable, ISerializable, IDeserializationCallback
    {
        private readonly ArrayList m_list;

        #region Constructors
        /// <summary>
        /// Initializes a new instance of the <see cref="ClipboardBoundObjectCollection"/> class.
        /// </summary>
        public ClipboardBoundObjectCollection()
        {
            m_list = new ArrayList();
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ClipboardBoundObjectCollection"/> class.
        /// </summary>
        /// <param name="capacity">
        /// Initial capacity.
        /// </param>
        public ClipboardBoundObjectCollection(int capacity)
        {
            m_list = new ArrayList(capacity);
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ClipboardBoundObjectCollection"/> class.
        /// </summary>
        /// <param name="info">
        /// Serialization information.
        /// </param>
        /// <param name="context">
        /// Serialization context.
        /// </param>
        public ClipboardBoundObjectCollection(SerializationInfo info, StreamingContext context)
        {
            // Items read here may still be SerializationWrapper instances; they are replaced only
            // in OnDeserialization, once the whole graph is restored.
            m_list = (ArrayList)info.GetValue("List", typeof(ArrayList));
        }
        #endregion

        #region Public Members

        /// <summary>
        /// Copies the elements of the <see cref="ClipboardBoundObjectCollection"/> to an array, starting at the specified index of the target array.
        /// </summary>
        /// <param name="array">The array that receives the copied data.</param>
        /// <param name="index">The index to start from when copying</param>
        public void CopyTo(IClipboardBoundObject[] array, int index)
        {
            m_list.CopyTo(array, index);
        }

        /// <summary>
        /// Adds the specified clipboard bound object.
        /// </summary>
        /// <param name="value">The clipboard bound object.</param>
        /// <returns>Returns *adding* index.</returns>
        public int Add(IClipboardBoundObject value)
        {
            return m_list.Add(value);
        }

        /// <summary>
        /// Adds the range.
        /// </summary>
        /// <param name="value">The value.</param>
        public void AddRange(ClipboardBoundObjectCollection value)
        {
            // The argument is added as an enumerable of its items, so a null argument fails inside
            // ArrayList.
            m_list.AddRange(value);
        }

        /// <summary>
        /// Gets or sets the <see cref="IClipboardBoundObject"/> at the specified index.
        /// </summary>
        public IClipboardBoundObject this[int index]
        {
            // The cast throws if an item stored through the non-generic IList members is not an
            // IClipboardBoundObject.
            get { return ((IClipboardBoundObject)(m_list[index])); }
            set { m_list[index] = value; }
        }

        /// <summary>
        /// Contanses the specified clipboard bound object.
        /// </summary>
        /// <param name="value">The clipboard bound object.</param>
        /// <returns>Returns <c>true</c> is item is contained.</returns>
        public bool Contains(IClipboardBoundObject value)
        {
            return m_list.Contains(value);
        }

        /// <summary>
        /// Indixes the of the specified clipboard bound object.
        /// </summary>
        /// <param name="value">The clipboard bound object.</param>
        /// <returns>Returns index.</returns>
        public int IndexOf(IClipboardBoundObject value)
        {
            return m_list.IndexOf(value);
        }

        /// <summary>
        /// Inserts the specified clipboard bound object at the index.
        /// </summary>
        /// <param name="index">The index.</param>
        /// <param name="value">The clipboard bound object.</param>
        public void Insert(int index, IClipboardBoundObject value)
        {
            m_list.Insert(index, value);
        }

        /// <summary>
        /// Removes the specified value.
        /// </summary>
        /// <param name="value">The clipboard bound object.</param>
        public void Remove(IClipboardBoundObject value)
        {
            m_list.Remove(value);
        }

        /// <summary>
        /// Removes at.
        /// </summary>
        /// <param name="index">The index.</param>
        public void RemoveAt(int index)
        {
            m_list.RemoveAt(index);
        }
        #endregion

        #region IList Implementation

        /// <summary>
        /// Gets a value indicating whether this <see cref="ClipboardBoundObjectCollection"/> is read only.
        /// </summary>
        /// <value><c>false</c></value>
        public bool IsReadOnly
        {
            get { return false; }
        }
        
        /// <summary>
        /// Gets a value indicating whether this <see cref="ClipboardBoundObjectCollection"/> has fixed size.
        /// </summary>
        /// <value><c>false</c></value>
        public bool IsFixedSize
        {
            get { return false; }
        }        
        
        int IList.Add(object value)
        {
            // Routing through the typed Add makes a value of the wrong type fail with an
            // InvalidCastException here.
            return Add((IClipboardBoundObject)value);
        }
        
        bool IList.Contains(object value)
        {
            return m_list.Contains(value);
        }
        
        int IList.IndexOf(object value)
        {
            return m_list.IndexOf(value);
        }
        
        /// <summary>
        /// Unlike IList.Add, the non-generic Insert and the setter below store values without any
        /// type check.
        /// </summary>
        void IList.Insert(int index, object value)
        {
            m_list.Insert(index, value);
        }
        
        void IList.Remove(object value)
        {
            m_list.Remove(value);
        }
        
        object IList.this[int index]
        {
            get { return m_list[index]; }
            set { m_list[index] = value; }
        }
        #endregion

        #region ICollection Implementation
       
        IEnumerator IEnumerable.GetEnumerator()
        {
            return m_list.GetEnumerator();
        }
        
        void ICollection.CopyTo(Array array, int index)
        {
            m_list.CopyTo(array, index);
        }
        
        /// <summary>
        /// Gets the count.
        /// </summary>
        /// <value>The count.</value>
        public int Count
        {
            get { return m_list.Count; }
        }
        
        /// <summary>
        /// Gets the sync root.
        /// </summary>
        /// <value>The sync root.</value>
        public object SyncRoot
        {
            // The collection itself serves as the lock object; no member here takes that lock.
            get { return this; }
        }
        
        /// <summary>
        /// Gets a value indicating whether this <see cref="ClipboardBoundObjectCollection"/> is synchronized.
        /// </summary>
        /// <value><c>false</c></value>
        public bool IsSynchronized
        {
            get { return false; }
        }
        #endregion
        
        #region Clear method
        
        /// <summary>
        /// Clears this instance.
        /// </summary>
        public void Clear()
        {
            m_list.Clear();
        }
        #endregion
        
        #region ISerializable Members
        
        /// <summary>
        /// When implemented by a class, populates a <see cref="T:System.Runtime.Serialization.SerializationInfo"/> with the data needed to serialize the target object.
        /// </summary>
        /// <param name="info">The <see cref="T:System.Runtime.Serialization.SerializationInfo"/> to populate with data.</param>
        /// <param name="context">The destination (see <see cref="T:System.Runtime.Serialization.StreamingContext"/>) for this serialization.</param>
        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            // Items that implement ICustomSerializable are wrapped so the formatter writes a
            // SerializationWrapper in their place; other items must be serializable by the
            // formatter themselves.
            var serialized = new ArrayList(m_list.Count);
            foreach (object item in m_list)
            {
                var customSerializable = item as ICustomSerializable;
                serialized.Add(customSerializable != null ? new SerializationWrapper(customSerializable) : item);
            }
            // The key "List" must match the one read in the deserialization constructor.
            info.AddValue("List", serialized);
        }
        #endregion
        
        #region OnDeserialization method
        
        /// <summary>
        /// Runs when the entire object graph has been deserialized.
        /// </summary>
        /// <param name="sender">The object that initiated the callback. The functionality for this parameter is not currently implemented.</param>
        [SecurityPermission(SecurityAction.Demand, SerializationFormatter = true)]
        void IDeserializationCallback.OnDeserialization(object sender)
        {
            // Wrappers are unwrapped first so that every element is the real object before any
            // item's callback runs.
            for (int i = 0; i < m_list.Count; i++)
            {
                var wrapper = m_list[i] as SerializationWrapper;
                if (wrapper != null)
                {
                    // The unwrapped object is read back as ICustomSerializable; the loop below
                    // then needs it to implement IClipboardBoundObject as well.
                    m_list[i] = wrapper.GetObject<ICustomSerializable>();
                }
            }
            // The foreach cast throws if any element is not an IClipboardBoundObject, so every
            // stored item must implement it.
            foreach (IClipboardBoundObject item in m_list)
            {
                // Each item gets its own deserialization callback only after all wrappers are
                // replaced.
                item.OnDeserialization(sender);
            }
        }
        #endregion
    }
    #endregion

    #region Controller Tags

    /// <summary>
    /// Implements <see cref="ViewControllerTag"/> for tree nodes.
    /// </summary>
    public class TreeNodeViewControllerTag : ViewControllerTag
    {
        private readonly TreeNode m_owner;

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="TreeNodeViewControllerTag"/> class.
        /// </summary>
        /// <param name="owner">The owner.</param>
        /// <param name="item">The item.</param>
        public TreeNodeViewControllerTag(TreeNode owner, object item) : base(item)
        {
            // These checks run after the base constructor has already looked up the controller and
            // subscribed to it, so a null item is used there before this check is reached.
            Constraints.CheckNotNull(owner, "owner");
            Constraints.CheckNotNull(item, "item");

            m_owner = owner;
            // Both image indexes are set so that the node shows the same icon whether or not it is
            // selected.
            m_owner.ImageIndex = Controller.SmallIconIndex;
            m_owner.SelectedImageIndex = Controller.SmallIconIndex;
        }
        #endregion

        #region Public
        /// <summary>
        /// Gets the owner.
        /// </summary>
        /// <value>The owner.</value>
        public TreeNode Owner
        {
            get
            {
                return m_owner;
            }
        }

        /// <summary>
        /// Called when [small icon index changed].
        /// </summary>
        protected override void OnSmallIconIndexChanged()
        {
            // This keeps the node's normal and selected icons equal to the controller's current
            // small icon index each time it changes.
            m_owner.ImageIndex = Controller.SmallIconIndex;
            m_owner.SelectedImageIndex = Controller.SmallIconIndex;
        }
        #endregion
    }
    #endregion
}
