using System;
using System.ComponentModel;
using Ralvatix.Tools.UndoServices;

namespace Ralvatix.Tools.Base
{
    /// <summary>
    /// Presents any model item as an <see cref="IModelItemOwner"/>: name, state and undo policy
    /// are those of the wrapped item.
    /// </summary>
    public class ModelItemOwnerStub : IModelItemOwner, IServiceProvider
    {
        private readonly INamelessModelItem m_owner;

        #region Constructor

        public ModelItemOwnerStub(INamelessModelItem owner)
        {
            m_owner = owner;
        }

        #endregion Constructor

        public INamelessModelItem WrappedOwner
        {
            get { return m_owner; }
        }

        public string Name
        {
            get { return m_owner is INamed ? ((INamed)m_owner).Name : string.Empty; }
            set { }
        }

        public string FullName
        {
            get { return m_owner is INamed ? ((INamed)m_owner).FullName : string.Empty; }
        }

        public bool IsVisibleName
        {
            get { return m_owner is INamed && ((INamed)m_owner).IsVisibleName; }
        }

        public IModelItemOwner Owner
        {
            get { return m_owner is IModelItem ? ((IModelItem)m_owner).Owner : null; }
        }

        public UndoPolicy UndoPolicy
        {
            get { return m_owner != null ? m_owner.UndoPolicy : null; }
        }

        public bool IsDirty
        {
            get { return m_owner != null && m_owner.IsDirty; }
            set
            {
                if (m_owner != null)
                    m_owner.IsDirty = value;
            }
        }

        public virtual bool IsReadOnly
        {
            get { return m_owner == null || m_owner.IsReadOnly; }
        }

        public bool GetPropertyReadOnlyState(string propertyName)
        {
            return m_owner == null || m_owner.GetPropertyReadOnlyState(propertyName);
        }

        /// <summary>
        /// Child names come from the wrapped item when it provides them; otherwise the base name
        /// is taken as it is.
        /// </summary>
        public string CreateChildItemName<T>(string baseName) where T : IModelItem
        {
            return m_owner is IChildNameProvider ? ((IChildNameProvider)m_owner).CreateChildItemName<T>(baseName) : baseName;
        }

        public bool ContainsChildItemName<T>(string name) where T : IModelItem
        {
            return m_owner is IChildNameProvider && ((IChildNameProvider)m_owner).ContainsChildItemName<T>(name);
        }

        /// <summary>
        /// The services of the wrapped item, which the stub stands for (e.g. the manager of a
        /// service being created).
        /// </summary>
        public object GetService(Type serviceType)
        {
            return m_owner is IServiceProvider ? ((IServiceProvider)m_owner).GetService(serviceType) : null;
        }

        public event PropertyChangedEventHandler IsReadOnlyChanged
        {
            add { if (m_owner != null) m_owner.IsReadOnlyChanged += value; }
            remove { if (m_owner != null) m_owner.IsReadOnlyChanged -= value; }
        }

        public event PropertyChangedEventHandler PropertyChanged
        {
            add { if (m_owner != null) m_owner.PropertyChanged += value; }
            remove { if (m_owner != null) m_owner.PropertyChanged -= value; }
        }
    }
}
