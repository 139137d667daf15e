using System;
using System.ComponentModel;
using System.Security.Permissions;
using System.Runtime.Serialization;
using Ralvatix.ObjectModel.Resources;
using Ralvatix.ObjectModel.ProjectManaging.WebServices.Editors;
using Ralvatix.Tools;
using Ralvatix.Tools.CustomSerialize;
using Ralvatix.Tools.Utilities;
using Ralvatix.Tools.UndoServices;
using Ralvatix.Tools.PropertyGridCustomize;

namespace Ralvatix.ObjectModel.ProjectManaging.WebServices.Endpoints
{
	/// <summary>
	/// Конечная точка веб-сервиса. У полей этого класса устанавливаются понятные имена /
	/// описания. Для свойств указывается категория, сортировка, понятное имя, описание
	/// </summary>
	[Serializable]
	[TypeConverter(typeof(ReadonlyExpandablePropertiesConverter))]
	public class WebServiceEndpoint : IWebServiceEndpoint, INamed, IDirtyState, IReadOnlyState, ISerializable, ICustomSerializable, INotifyPropertyChanged, ICloneable
	{
		/// <summary>
		/// Текущая версия сериализуемых данных
		/// </summary>
		private const int Version = 1;

		#region Fields
		/// <summary>
		/// Веб-сервис, владелец точки
		/// </summary>
		[NonSerialized]
		WebService m_Owner;

		/// <summary>
		/// Имя
		/// </summary>
		private string m_Name;

		/// <summary>
		/// Абсолютный адрес
		/// </summary>
		private string m_AbsoluteAddress = string.Empty;

		/// <summary>
		/// Тип привязки
		/// </summary>
		private string m_BindingType = string.Empty;

		/// <summary>
		/// Имя контракта
		/// </summary>
		private string m_ContractName = string.Empty;
		#endregion

		#region Создание объекта класса

		/// <summary>
		/// Создает новую конечную точку
		/// </summary>
		public WebServiceEndpoint(WebService owner)
			: this(owner, null)
		{
		}

		/// <summary>
		/// Создает новую конечную точку
		/// </summary>
		/// <param name="owner">веб-сервис, владелец этого объекта</param>
		/// <param name="name">имя конечной точки</param>
		/// <exception cref="ArgumentNullException">owner == null</exception>
		public WebServiceEndpoint(WebService owner, string name)
		{
			Constraints.CheckNotNull(owner, @"owner");

			// A null or empty name is replaced by one the owner generates. A supplied name is
			// taken as is, without a duplicate check.
			if (string.IsNullOrEmpty(name))
				m_Name = owner.CreateEndpointName(Strings.EndpointBaseName);
			else
				m_Name = name;

			// Owner is assigned only after the name is built, and IsDirty is set because a new
			// endpoint has never been saved.
			Owner = owner;
			IsDirty = true;
		}


		/// <summary>
		/// Конструктор для десериализации объекта. Необходим для сериализуемых классов.
		/// </summary>
		/// <param name="info">Контейнер сериализованных данных</param>
		/// <param name="context">Контекст сериализации</param>
		protected WebServiceEndpoint(SerializationInfo info, StreamingContext context)
		{
			Constraints.CheckNotNull(info, @"info");

			// A stream without a name gets a new GUID string, so Name is never null after loading.
			// A missing address, binding or contract keeps its empty-string default. Owner is not
			// stored and stays null until the caller sets it, and every setter reads
			// Owner.UndoPolicy.
			m_Name = info.GetValueOrDefault("Name_Value", Guid.NewGuid().ToString("D"));
			if (info.IsValueExists("AbsoluteAddress_Value"))
				m_AbsoluteAddress = info.GetString("AbsoluteAddress_Value");
			if (info.IsValueExists("BindingType_Value"))
				m_BindingType = info.GetString("BindingType_Value");
			if (info.IsValueExists("ContractName_Value"))
				m_ContractName = info.GetString("ContractName_Value");
		}

		/// <summary>
		/// Сериализует данные объекта
		/// </summary>
		/// <param name="info">контейнер данных для сериализации</param>
		/// <param name="context">Контекст сериализации</param>
		[SecurityPermission(SecurityAction.Demand, SerializationFormatter = true)]
		public void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			Constraints.CheckNotNull(info, @"info");

			info.AddValue("Name_Value", m_Name);
			info.AddValue("AbsoluteAddress_Value", m_AbsoluteAddress);
			info.AddValue("BindingType_Value", m_BindingType);
			info.AddValue("ContractName_Value", m_ContractName);
		}

		#endregion

		#region ICustomSerializable Members

		/// <summary>
		/// Конструктор для десериализации объекта.
		/// </summary>
		/// <param name="deserializer">Десериализатор</param>
		protected WebServiceEndpoint(ICustomDeserializer deserializer)
		{
			// This path leaves Owner null and IsDirty false; the caller attaches the owner.
			Deserialize(deserializer);
		}

		/// <summary>
		/// Сериализует данные.
		/// </summary>
		/// <param name="serializer">Сериализатор данных</param>
		public void Serialize(ICustomSerializer serializer)
		{
			Constraints.CheckNotNull(serializer, @"serializer");

			// The version goes first, and the fields follow in the exact order Deserialize reads
			// them. Adding, removing or reordering a field needs both methods changed and Version
			// raised.
			serializer.Write(Version);
			serializer.Write(m_Name);
			serializer.Write(m_AbsoluteAddress);
			serializer.Write(m_BindingType);
			serializer.Write(m_ContractName);
		}

		/// <summary>
		/// Десериализует данные.
		/// </summary>
		/// <param name="deserializer">Десериализатор данных</param>
		public void Deserialize(ICustomDeserializer deserializer)
		{
			Constraints.CheckNotNull(deserializer, @"deserializer");

			int version = deserializer.ReadInt32();
			// The stored version is checked against Version before any field is read.
			Constraints.CheckVersion(version, Version);

			m_Name = deserializer.ReadString();
			m_AbsoluteAddress = deserializer.ReadString();
			m_BindingType = deserializer.ReadString();
			m_ContractName = deserializer.ReadString();
		}

		#endregion

		#region Events
		/// <summary>
		/// Событие по изменению состояния ReadOnly
		/// </summary>
		[field: NonSerialized]
		public event PropertyChangedEventHandler IsReadOnlyChanged;

		/// <summary>
		/// Событие по изменению свойства
		/// </summary>
		[field: NonSerialized]
		[Browsable(false)]
		public event PropertyChangedEventHandler PropertyChanged;

		#endregion

		#region Protected methods
		/// <summary>
		/// Вызывает событие по изменению свойства PropertyChanged при
		/// необходимости
		/// </summary>
		/// <param name="propertyName">Имя измененного свойства</param>
		protected void NotifyPropertyChanged(string propertyName)
		{
			// Every change marks the object dirty, even when nobody listens. The handler is copied
			// to a local first, so a listener removed between the check and the call cannot lead
			// to a call on null.
			IsDirty = true;
			PropertyChangedEventHandler h = PropertyChanged;
			if (h != null)
				h(this, new PropertyChangedEventArgs(propertyName));
		}
		#endregion

		#region IWebServiceEndpoint Members

		/// <summary>
		/// Ссылка на владельца
		/// </summary>
		[Browsable(false)]
		public WebService Owner
		{
			get
			{
				return m_Owner;
			}
			set
			{
				if (m_Owner == value)
					return;

				m_Owner = value;
			}
		}

		#endregion

		#region Скомпонованные public-методы
		/// <summary>
		/// Признак наличия несохраненных изменений
		/// </summary>
		[Browsable(false)]
		public bool IsDirty { get; set; }
		#endregion

		#region INamed Members

		/// <summary>
		/// Служебное имя
		/// </summary>
		[LCategory("General")]
		[LDisplayName("WSEndP_Name")]
		[LDescription("WSEndP_Name_Description")]
		[SortIndex(0)]
		public string Name
		{
			get
			{
				return m_Name;
			}

			set
			{
				// Setting an equal value returns here, so no undo step is recorded and IsDirty is
				// left as it was. The comparison is ordinal and case-sensitive, so "a" to "A"
				// counts as a change.
				if (value == m_Name)
					return;

				// The first delegate holds the checks: read-only state and, for Name, a duplicate
				// in the owner. The second stores the value it receives and raises
				// PropertyChanged, which also sets IsDirty.
				UndoRedoHelper.SetUndoProperty("Name", FormatProperty(Strings.WSEndP_Name), Owner.UndoPolicy, this, m_Name, value,
					delegate
					{
						Constraints.CheckNotIsReadOnly(IsReadOnly);

						if (Owner.ContainsEndpointName(@value))
							throw new Exception(Strings.NameExists);
					},
					delegate(string newValue)
					{
						m_Name = newValue;
						NotifyPropertyChanged("Name");
					});
			}
		}

		#endregion

		#region IReadOnlyState Members

		/// <summary>
		/// Флаг ReadOnly
		/// </summary>
		[Browsable(false)]
		public bool IsReadOnly
		{
			get
			{
				// Without an owner the endpoint is never read-only, so clones and loaded copies
				// stay editable until they are attached.
				return Owner != null && Owner.IsReadOnly;
			}
		}

		/// <summary>
		/// Возвращает статус ReadOnly для свойства с именем propertyName
		/// </summary>
		/// <param name="propertyName">Имя свойства</param>
		/// <returns>ReadOnly-статус</returns>
		public virtual bool GetPropertyReadOnlyState(string propertyName)
		{
			return IsReadOnly;
		}

		#endregion

		#region INamed Members

		/// <summary>
		/// Ключевое имя
		/// </summary>
		[Browsable(false)]
		public string FullName
		{
			get
			{
				return string.Empty;
			}
		}

		#endregion

		#region IVisibleNameObject Members

		/// <summary>
		/// определяет, должно ли имя object отображаться в дереве (в Tree Explorer)
		/// </summary>
		[Browsable(false)]
		public bool IsVisibleName
		{
			get { return false; }
		}

		#endregion

		#region IEndpoint Members

		/// <summary>
		/// Абсолютный адрес
		/// </summary>
		[LCategory("General")]
		[LDisplayName("WSEndP_AbsAddr")]
		[LDescription("WSEndP_AbsAddr_Description")]
		[SortIndex(1)]
		public string AbsoluteAddress
		{
			get
			{
				return m_AbsoluteAddress;
			}
			set
			{
				if (value == m_AbsoluteAddress)
					return;

				UndoRedoHelper.SetUndoProperty("AbsoluteAddress", FormatProperty(Strings.WSEndP_AbsAddr), Owner.UndoPolicy, this, m_AbsoluteAddress, value,
					delegate
					{
						Constraints.CheckNotIsReadOnly(IsReadOnly);
					},
					delegate(string newValue)
					{
						m_AbsoluteAddress = newValue;
						NotifyPropertyChanged("AbsoluteAddress");
					});
			}
		}

		/// <summary>
		/// Binding
		/// </summary>
		[LCategory("General")]
		[LDisplayName("WSEndP_Binding")]
		[LDescription("WSEndP_Binding_Description")]
		[SortIndex(2)]
		public string BindingType
		{
			get
			{
				return m_BindingType;
			}
			set
			{
				if (value == m_BindingType)
					return;

				UndoRedoHelper.SetUndoProperty("BindingType", FormatProperty(Strings.WSEndP_Binding), Owner.UndoPolicy, this, m_BindingType, value,
					delegate
					{
						Constraints.CheckNotIsReadOnly(IsReadOnly);
					},
					delegate(string newValue)
					{
						m_BindingType = newValue;
						NotifyPropertyChanged("BindingType");
					});
			}
		}

		/// <summary>
		/// Контракт
		/// </summary>
		[LCategory("General")]
		[LDisplayName("WSEndP_Contract")]
		[LDescription("WSEndP_Contract_Description")]
		[SortIndex(3)]
		public string ContractName
		{
			get
			{
				return m_ContractName;
			}
			set
			{
				if (value == m_ContractName)
					return;

				UndoRedoHelper.SetUndoProperty("ContractName", FormatProperty(Strings.WSEndP_Contract), Owner.UndoPolicy, this, m_ContractName, value,
					delegate
					{
						Constraints.CheckNotIsReadOnly(IsReadOnly);
					},
					delegate(string newValue)
					{
						m_ContractName = newValue;
						NotifyPropertyChanged("ContractName");
					});
			}
		}

		#endregion

		#region ICloneable members
		/// <summary>
		/// Клонирует объект
		/// </summary>
		/// <returns>Клонированный объект</returns>
		public virtual object Clone()
		{
			// MemberwiseClone shares the string fields, which are immutable, and also the owner
			// and the event subscribers. Those are cleared next, so the clone neither belongs to
			// the source's owner nor notifies its listeners.
			WebServiceEndpoint clone = (WebServiceEndpoint)MemberwiseClone();
			clone.Owner = null;
			clone.PropertyChanged = null;
			clone.IsReadOnlyChanged = null;
			// A clone has not been saved, so it starts dirty.
			clone.IsDirty = true;

			return clone;
		}
		#endregion

		#region Скомпонованные public-методы

		/// <summary>
		/// Возвращает клон этого объекта с указанным владельцем
		/// </summary>
		/// <param name="owner">Владелец для клонированного объекта</param>
		/// <returns>Клон объекта</returns>
		public object FullClone(WebService owner)
		{
			Constraints.ParameterNotNull(owner, @"owner");

			// The clone keeps the source name, and no duplicate check against the new owner is
			// made here.
			WebServiceEndpoint clone = (WebServiceEndpoint)Clone();
			clone.Owner = owner;
			return clone;
		}
		#endregion

		#region Auxiliary METHODS...


		/// <summary>
		/// Формирует полное имя свойства
		/// </summary>
		/// <param name="propertyname">Имя свойства</param>
		/// <returns>Правильное имя свойства</returns>
		private string FormatProperty(string propertyname)
		{
			return StringUtilities.FormatString(Strings.WSEndpointRight, propertyname);
		}

		#endregion
	}
}
