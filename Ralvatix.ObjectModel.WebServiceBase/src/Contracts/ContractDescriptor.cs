/*
 * Describes one web-service contract: its Id, a native name and a list of operations, shown in a
 * property grid through a wrapper collection. The operations live in m_OperationsList, and
 * DoAfterCreate builds m_OperationsCollection from it. Each path that creates or replaces that
 * list (the constructor, OnDeserialization, Deserialize and Clone) runs DoAfterCreate afterwards.
 * Both .NET serialization and the custom serializer store the same fields. Name changes go through
 * the undo helper, which checks that the owner has no other contract with the new name.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Runtime.Serialization;
using System.Security.Permissions;
using System.Text;
using Ralvatix.ObjectModel.WebServiceBase.Resources;
using Ralvatix.ObjectModel.WebServicesInterfaces;
using Ralvatix.Tools;
using Ralvatix.Tools.Base;
using Ralvatix.Tools.CustomSerialize;
using Ralvatix.Tools.UndoServices;
using Ralvatix.Tools.UIBlocks.HierarchicalPropertySheets;
using Ralvatix.Tools.Utilities;
using Ralvatix.Tools.PropertyGridCustomize;
using LCategoryAttribute = Ralvatix.ObjectModel.WebServiceBase.Resources.LCategoryAttribute;
using LDescriptionAttribute = Ralvatix.ObjectModel.WebServiceBase.Resources.LDescriptionAttribute;
using LDisplayNameAttribute = Ralvatix.ObjectModel.WebServiceBase.Resources.LDisplayNameAttribute;

namespace Ralvatix.ObjectModel.WebServiceBase.Contracts
{
    /// <summary>
    /// Класс ContractDescriptor можно использовать для описания контракта 
    /// <see cref="Ralvatix.ObjectModel.WebServicesInterfaces.IWebSvcContract"/> в сервисе
    /// <see cref="Ralvatix.ObjectModel.WebServicesInterfaces.IWebSvcObject.Contracts"/>.
    /// </summary>
    [TypeConverter(typeof(ExpandablePropertiesConverter))]
    [Serializable]
    public class ContractDescriptor : WebItemOwnerBase, 
        INativeNamed, 
        IWebSvcContractDescriptor, ICompositeObjectProvider, INotifyOwnerItemPropertiesChanged
    {
        /// <summary>
        /// Format version written after the base data and checked first by DeserializeImpl, so a
        /// stream carrying another number is rejected by Constraints.CheckVersion.
        /// </summary>
        private const Int32 Version = 1;

        protected Guid m_Id;
        private String m_NativeName;     // Нативное имя контракта
        private IList<IWebSvcOperation> m_OperationsList;         // Список операций контракта
        /// <summary>
        /// Not serialized, because DoAfterCreate rebuilds it from m_OperationsList; the wrapper
        /// must be rebuilt whenever that list field is replaced.
        /// </summary>
        [NonSerialized] private OperationDescriptorCollection m_OperationsCollection;

        #region Конструкторы

        /// <summary>
        /// A new contract gets a fresh Guid, a native name equal to the initial name passed to the
        /// base, and an empty operation list.
        /// </summary>
        public ContractDescriptor(IModelItemOwner owner, String nativename) : base(owner, nativename) 
        {
            m_Id = Guid.NewGuid();
            m_NativeName = nativename;
            m_OperationsList = new List<IWebSvcOperation>();
            DoAfterCreate();
        }

        private void DoAfterCreate()
        {
            m_OperationsCollection = new OperationDescriptorCollection(this, m_OperationsList);
        }

        #endregion

        #region Реализация сериализации .NET

        /// <summary>
        /// Only the fields are read here; the operations wrapper is built later by
        /// OnDeserialization. A stream without an "OperationsList_Value" entry yields an empty
        /// list.
        /// </summary>
        public ContractDescriptor(SerializationInfo info, StreamingContext context) : base(info, context)
        {
            m_Id = info.GetValue<Guid>("Id_Value");
            m_NativeName = info.GetString("NativeName_Value");
            m_OperationsList = info.GetValueOrDefault<IList<IWebSvcOperation>>("OperationsList_Value", new List<IWebSvcOperation>());
        }
       
        /// <summary>
        /// The keys must match those read by the serialization constructor, and the list is stored
        /// under its interface type.
        /// </summary>
        [SecurityPermission(SecurityAction.Demand, SerializationFormatter = true)]
        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            base.GetObjectData(info, context);
            info.AddValue("Id_Value", m_Id);
            info.AddValue("NativeName_Value", m_NativeName);
            info.AddValue("OperationsList_Value", m_OperationsList, typeof (IList<IWebSvcOperation>));
        }

        #endregion

        #region Реализация ICustomSerializable

        /// <summary>
        /// Only the fields are read here; Create then calls OnDeserialization so that the
        /// operations wrapper is built.
        /// </summary>
        protected ContractDescriptor(ICustomDeserializer deserializer) : base(deserializer)
        {
            DeserializeImpl(deserializer);
        }

        /// <summary>
        /// The order of version, Id, native name and operations must match DeserializeImpl. Every
        /// operation must be an OperationDescriptor, or the Cast throws InvalidCastException.
        /// </summary>
        public override void Serialize(ICustomSerializer serializer)
        {
            base.Serialize(serializer);
            serializer.Write(Version);
            serializer.WriteGuid(m_Id);
            serializer.Write(m_NativeName);
            serializer.WriteCollection(m_OperationsList.Cast<OperationDescriptor>().ToList());
        }

        /// <summary>
        /// Used on an existing instance, so the wrapper is rebuilt here directly; this path has no
        /// Create call to do it.
        /// </summary>
        public override void Deserialize(ICustomDeserializer deserializer)
        {
            base.Deserialize(deserializer);
            DeserializeImpl(deserializer);
            DoAfterCreate();
        }

        /// <summary>
        /// Operations are read as OperationDescriptor objects and then copied into a new list typed
        /// by the interface.
        /// </summary>
        private void DeserializeImpl(ICustomDeserializer deserializer)
        {
            Constraints.CheckVersion(deserializer.ReadInt32(), Version);
            m_Id = deserializer.ReadGuid();
            m_NativeName = deserializer.ReadString();
            var list = new List<OperationDescriptor>();
            deserializer.ReadCollection(list);
            m_OperationsList = new List<IWebSvcOperation>(list.Cast<IWebSvcOperation>());
        }

        public static Object Create(ICustomDeserializer deserializer) 
        {
            var result = new ContractDescriptor(deserializer);
            result.OnDeserialization(null);
            return result;
        }

        #endregion

        #region IDeserializationCallback

        public override void OnDeserialization(Object sender)
        {
            base.OnDeserialization(sender);
            DoAfterCreate();
        }

        #endregion

        #region Реализация ICompositeObjectProvider

        /// <summary>
        /// Returns a single entry under the localized main-properties key, which wraps this object
        /// for the property sheet.
        /// </summary>
        public virtual IDictionary<String, Object> GetNestedObjects()
        {
            return new Dictionary<String, Object>
            {
                {Strings.MainProperties, new CustomTypeDescriptorWrapper(this)},
            };
        }

        #endregion

        #region Свойства

        [Browsable(false)]
		public virtual Guid Id
		{
			get { return m_Id; }
		}

        [LCategory("General")]
        [LDisplayNameAttribute("Prop_Name")]
        [LDescription("Desc_Name_Contract")]
        [SortIndex(0)]
        public override string Name
        {
            get { return m_Name; }
            // An unchanged value does nothing. Otherwise the name must be non-empty, must pass the
            // path-part rule and the object must not be read-only before the undo step is
            // recorded.
            set
            {
                if (value == m_Name)
                {
                    return;
                }
                String _newName = value;
                Constraints.CheckNotNullOrEmpty(value, "Name");
                Constraints.CheckOPCPathPart(_newName, "Name");
                Constraints.CheckNotIsReadOnly(IsReadOnly);
                UndoRedoHelper.SetUndoProperty(
                    "Name",
                    FormatProperty(Strings.BaseName_Contract, Strings.Prop_Name),
                    UndoPolicy,
                    this,
                    m_Name,
                    _newName,
                    () =>
                    {
                        // The owner is asked whether another contract descriptor already has the
                        // new name; if so, this throws with Strings.NameExists.
                        if (Owner.ContainsChildItemName<IWebSvcContractDescriptor>(_newName))
                            throw new Exception(Strings.NameExists);
                    },
                    (newValue) =>
                    {
                        // Stores the name and raises the Name change notification.
                        m_Name = newValue;
                        NotifyPropertyChanged("Name");
                    }                    
                );
            }
        }
        [LCategory("General")]
        [LDisplayName("Prop_NativeName")]
        [LDescription("Desc_NativeName_Contract")]
        [ReadOnly(true)]
        [SortIndex(1)]
        public String NativeName
        {
            get { return m_NativeName; }
        }

        [LCategory("General")]
        [LDisplayName("Prop_Opers")]
        [LDescription("Desc_Opers_Contract")]
        [SortIndex(2)]
        [Browsable(false)]
        public OperationDescriptorCollection OperationsCollection
        {
            get { return m_OperationsCollection; }
        }

        [Browsable(false)]
        public IWebSvcOperationCollection Operations
        {
            get
            {
                return m_OperationsCollection;
            }
        }

        [Browsable(false)]
        public override bool IsDirty
        {
            // Dirty when this object or its operations collection is dirty. Setting true marks
            // only this object, while setting false also clears the collection's flag.
            get { 
                return base.IsDirty || OperationsCollection.IsDirty; 
            }
            set
            {
                base.IsDirty = value;
                if (value) return;
                OperationsCollection.IsDirty = false;
            }
        }
        [Browsable(false)]
        public override String FullName
        {
            // Example: with owner FullName "Svc1", Name "Orders" and NativeName "OrdersPort", the
            // result is "Svc1." followed by the contract base name and "[Orders(OrdersPort)]".
            get { return String.Format("{0}{1}{2}[{3}({4})]", Owner.FullName, '.', Strings.BaseName_Contract, Name, NativeName); }
        }

        #endregion

        public override bool GetPropertyReadOnlyState(string propertyName)
        {
            // NativeName is always reported read-only, whatever the base says; other properties
            // are left to the base.
            if (!String.IsNullOrEmpty(propertyName) && propertyName == "NativeName")
            {
                return true;
            }
            return base.GetPropertyReadOnlyState(propertyName);
        }

        #region Реализация IModelItemOwner

        public override String CreateChildItemName<T>(String baseName)
        {
            // Operation-descriptor names come from the operations collection; any other child type
            // gets a new brace-enclosed Guid string.
            if (typeof(IWebSvcOperationDescriptor).IsAssignableFrom(typeof(T)))
            {
                return OperationsCollection.CreateName(baseName);
            }
            return Guid.NewGuid().ToString("B");
        }

        public override Boolean ContainsChildItemName<T>(String name)
        {
            // Only operation-descriptor names are tracked, so any other T returns false.
            return (typeof(IWebSvcOperationDescriptor).IsAssignableFrom(typeof(T)) &&
                    OperationsCollection.ContainsName(name));
        }

        #endregion

        public void OnChildItemPropertyChanged(Object item, PropertyChangedEventArgs args)
        {
            // A property change on an operation item is raised as a change of
            // OperationsCollection, and other item types are ignored. The item must not be null,
            // since GetType is called on it.
            if (typeof(IWebSvcOperationDescriptor).IsAssignableFrom(item.GetType()))
            {
                NotifyPropertyChanged("OperationsCollection");
            }
        }

        #region Реализация IDeepClonable

        /// <summary>
        /// Объект, являющийся полной копией этого экземпляра.
        /// </summary>
        /// <returns>Новый объект, являющийся копией этого экземпляра.</returns>
        public override object Clone()
        {
            // The copy gets a new Id, a deep copy of the operations and its own wrapper built over
            // that copy, and it is marked dirty.
            var result = (ContractDescriptor)base.Clone();
            result.m_Id = Guid.NewGuid();
            result.m_NativeName = m_NativeName;
            result.m_OperationsList = m_OperationsList.DeepClone();
            result.DoAfterCreate();
            result.m_IsDirty = true;
            return result;
        }

        #endregion
    }
}
