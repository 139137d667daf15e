using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing.Design;
using System.Globalization;
using System.Linq;
using System.Runtime.Serialization;
using System.Security.Permissions;

using Ralvatix.ObjectModel.Binding;
using Ralvatix.ObjectModel.ConditionManaging;
using Ralvatix.ObjectModel.DataBase;
using Ralvatix.ObjectModel.ProjectManaging;
using Ralvatix.ObjectModel.Resources;
using Ralvatix.ObjectModel.Trees;
using Ralvatix.Tools;
using Ralvatix.Tools.CustomSerialize;
using Ralvatix.Tools.Security;
using Ralvatix.Tools.UndoServices;
using Ralvatix.Tools.Utilities;
using Ralvatix.Tools.Binding;

using LDN = Ralvatix.ObjectModel.Resources.LDisplayNameAttribute;
using LDS = Ralvatix.ObjectModel.Resources.LDescriptionAttribute;
using LCT = Ralvatix.ObjectModel.Resources.LCategoryAttribute;
using Ralvatix.ObjectModel.AttributeManaging;
using Ralvatix.Tools.PropertyGridCustomize;
using Ralvatix.Tools.TreeWalking;
using Ralvatix.Tools.Collections;


namespace Ralvatix.ObjectModel.TagManaging
{
	/// <summary>
	/// Дескриптор тэга содержит множество полей, которые описывают поведение тэга и его хранимые данные.
	/// </summary>
	[Serializable]
  [ValidParent(typeof(TaggedObject))]
	[LDN("TagDescriptorName")]
	public class TagDescriptor : ProjectItemBoundObject, INamed, ICustomSerializable, ISecurityObject
	{
		/// <summary>
		/// Версия сериализатора
		/// </summary>
		const int Version = 2;

		public const string NameProperty = "Name";
		public const string DescriptionProperty = "Description";
		public const string TagBinderProperty = "TagBinder";
		public const string IsLibraryProperty = "IsLibrary";
		public const string AttributeDescriptorsProperty = "AttributeDescriptors";
		public const string TagDescriptorTypeLocatorProperty = "TagDescriptorTypeLocator";

		private TagDescriptorType m_type;			// Тип тэга
		private ObjectTreeNodeLocator m_typeLocator = null;			// Тип тэга не хранится в файле с тэгами, а находится в другом месте в дереве объектов и для доступа к нему используется этот локатор
		private string m_name;						// Имя тэга
		private string m_description;				// Описание тэга
		private TagBinder m_binder;					// Связывание с тэгом
		private bool m_isLibrary;					// Признак того, что тэг является библиотечным
		private AttributeDescriptorCollection m_attributeDescriptors; // Коллекция описателей атрибутов
		private AlarmConditionTypeCollection m_conditionTypes; // Коллекция описателей типов условий
    #region protection

    [Browsable(false)]
    public event EventHandler ProtectionChanged;

    [Browsable(false)]
    public AlarmConditionSecurityObjectCollection AlarmConditionSecurityObject
    {
      get
      {
        return m_conditionSecurityObjectCollection;
      }
      set
      {
        m_conditionSecurityObjectCollection = value;
        IsDirty = true;
      }
    }

    [Browsable(false)]
    public SecurityObjectCollection SecurityObjects
    {
      get
      {
        return m_securityObjects;
      }

      set
      {
        using (Transaction tr = PropertyCommand<SecurityObjectCollection>.CreateTransaction(UndoPolicy.Current,
                                                 string.Format(Strings.SecuritySettingsChanged, Name),
                                                 this, "SecurityObjects", m_securityObjects))
        {
          bool oldIsProtected = IsProtected;
          m_securityObjects = value;

          if (oldIsProtected != IsProtected)
            OnProtectionChanged();
          
          IsDirty = true;

          if (tr != null)
            tr.Commit();
        }
      }
    }

    private SecurityObjectCollection m_securityObjects;

    private AlarmConditionSecurityObjectCollection m_conditionSecurityObjectCollection;

    [Browsable(false)]
    public bool IsProtected
    {
      get { return m_securityObjects.Count > 0; }
    }

    [Browsable(false)]
    public bool ShowUnallowedMessage { get; set; }

    public Type[] GetChildTypes()
    {
      return ProtectedTypesMap.Instance.GetChildTypes(typeof(TagDescriptor));
    }

    public void ResetChildSecurityObjects()
    {
      return;
    }

    #endregion

    #region TagDescriptorTypeLocatorUndoCommand (private class)

    private class TagDescriptorTypeLocatorUndoCommand : UndoCommand
    {
      private readonly ObjectTreeNodeLocator m_oldTagDescriptorTypeLocator;

      private TagDescriptorTypeLocatorUndoCommand(string name, TagDescriptor target, ObjectTreeNodeLocator oldLocator)
        : base(name, TagDescriptorLocator.Load(target, null, PathType.Absolute))
      {
        m_oldTagDescriptorTypeLocator = oldLocator;
      }

      public static Transaction CreateTransaction(UndoPolicy policy, string name, TagDescriptor target,
                                         ObjectTreeNodeLocator oldLocator)
      {
        if (policy == null || !policy.CanUndo())
          return null;
        UndoCommand command = new TagDescriptorTypeLocatorUndoCommand(name, target, oldLocator);

        return new Transaction(policy.BeginTransaction(command), policy);
      }

      protected override void DoUndo()
      {
        TagDescriptorLocator tdl = Target as TagDescriptorLocator;

        if (tdl == null)
          throw new ObjectModelException(Strings.Invalid_cast);

        TagDescriptor td = tdl.Find(null) as TagDescriptor;
        if (td == null)
          throw new ObjectModelException(string.Format(Strings.TagByNameNotFound, tdl.TagDescriptorName));

        td.m_typeLocator = m_oldTagDescriptorTypeLocator;

        TagDescriptorType newType = td.FindTagDescriptorType();
        if ((td.m_type != null) && (newType != null) && (td.m_type.Id != newType.Id) || ((td.m_type == null) ^ (newType == null)))
        {
          td.m_type = newType;
          td.OnTagDescriptorTypeChanged();
        }
        td.IsDirty = true;
      }

      protected override UndoCommand CreateReversed()
      {
        TagDescriptorLocator tdl = Target as TagDescriptorLocator;

        if (tdl == null)
          throw new ObjectModelException(Strings.Invalid_cast);

        TagDescriptor td = tdl.Find(null) as TagDescriptor;
        if (td == null)
          throw new ObjectModelException(string.Format(Strings.TagByNameNotFound, tdl.TagDescriptorName));

        return new TagDescriptorTypeLocatorUndoCommand(Name, td, td.m_typeLocator);
      }
    }

    #endregion

    #region Events

    [Browsable(false)]
    public virtual event PropertyChangedEventHandler NameChanged
    {
      add { PropertyChangedEventHandlerMap.AddHandler(NameProperty, value); }
      remove { PropertyChangedEventHandlerMap.RemoveHandler(NameProperty, value); }
    }
    [Browsable(false)]
    public virtual event PropertyChangedEventHandler TagDescriptorTypeLocatorChanged
    {
      add { PropertyChangedEventHandlerMap.AddHandler(TagDescriptorTypeLocatorProperty, value); }
      remove { PropertyChangedEventHandlerMap.RemoveHandler(TagDescriptorTypeLocatorProperty, value); }
    }

    [Browsable(false)]
    public event PropertyChangedEventHandler DescriptionChanged
    {
      add { PropertyChangedEventHandlerMap.AddHandler(DescriptionProperty, value); }
      remove { PropertyChangedEventHandlerMap.RemoveHandler(DescriptionProperty, value); }
    }

    [Browsable(false)]
    public event PropertyChangedEventHandler TagBinderChanged
    {
      add { PropertyChangedEventHandlerMap.AddHandler(TagBinderProperty, value); }
      remove { PropertyChangedEventHandlerMap.RemoveHandler(TagBinderProperty, value); }
    }

    [Browsable(false)]
    public event PropertyChangedEventHandler IsLibraryChanged
    {
      add { PropertyChangedEventHandlerMap.AddHandler(IsLibraryProperty, value); }
      remove { PropertyChangedEventHandlerMap.RemoveHandler(IsLibraryProperty, value); }
    }

    [Browsable(false)]
    public event CollectionChangeEventHandler AttributeDescriptorsChanged
    {
      add { TagDescriptorType.AttributeDescriptorsChanged += value; }
      remove { TagDescriptorType.AttributeDescriptorsChanged -= value; }
    }

    #endregion

    /// <summary>
    /// Тип, хранивший в себе только имя тэга
    /// </summary>
    /// <param name="name">Имя тэга</param>
    /// <param name="type">Тип тэга, содержащий его атрибуты</param>
		public TagDescriptor(string name, TagDescriptorType type)
      :
			this(name, name, type, null)
		{ }

    /// <summary>
    /// Тип, хранящий в себе имя и описание тэга
    /// </summary>
    /// <param name="name">Имя тэга</param>
    /// <param name="description">Описание тэга</param>
    /// <param name="type">Тип тэга, содержащий его атрибуты</param>
    public TagDescriptor(string name, string description, TagDescriptorType type, TagBinder binder)
		{
			// Проверяем переданные параметры
			Constraints.CheckOPCPathPart(name, "name");
			Constraints.CheckNotNull(type, "type");
      Utilities.CheckNameLengthLessMax(name, "name");

			// Устанавливаем значения
			m_type = type;
			if(type.Owner != null)
			{
				m_typeLocator = ObjectTreeNodeLocator.Create((ObjectTreeNode)type.Owner);
			}
			m_name = name;
			m_description = description;
			m_binder = binder;
      m_securityObjects = new SecurityObjectCollection();
      CreateAlarmConditionSecurityObjects();

			// Инициализируем собственные поля
			Initialize();
		}

    /// <summary>
    /// Создает тэг-дескриптор с указанным локатором типа тэга
    /// </summary>
    /// <param name="name"></param>
    /// <param name="description"></param>
    /// <param name="locator"></param>
    /// <param name="type"></param>
    public TagDescriptor(string name, string description, ObjectTreeNodeLocator locator, TagDescriptorType type, TagBinder binder)
    {
      // Проверяем переданные параметры
      Constraints.CheckOPCPathPart(name, "name");
      Constraints.CheckNotNull(type, "name");
      Utilities.CheckNameLengthLessMax(name, "name");

      // Устанавливаем значения
      m_type = type;
      m_typeLocator = locator;
      m_name = name;
      m_description = description;
      m_binder = binder;
      m_securityObjects = new SecurityObjectCollection();
      CreateAlarmConditionSecurityObjects();

      // Инициализируем собственные поля
      Initialize();
    } // end of constructor

		/// <summary>
		/// Метод для десериализации объекта
		/// </summary>
		/// <param name="info"></param>
		/// <param name="context"></param>
		protected TagDescriptor(SerializationInfo info, StreamingContext context)
      :
			base(info, context)
		{
			if (info == null)
			{
				throw new ArgumentNullException("info", Strings.ArgumentNull);
			}

			// Читаем данные при помощи utilities
			m_type = (TagDescriptorType) info.GetValue("Type", typeof(TagDescriptorType));
			m_typeLocator = (ObjectTreeNodeLocator) info.GetValue("TypeLocator", typeof (ObjectTreeNodeLocator));
			m_name = info.GetString(NameProperty);
			m_description = info.GetString(DescriptionProperty);

      if (!(context.Context is ProjectSerializationContext))
      {
        // Библиотечная часть
        if (SerializationUtilities.IsValueExists(TagBinderProperty, info))
          m_binder = (TagBinder)info.GetValue(TagBinderProperty, typeof(TagBinder));
      }
      m_securityObjects = SerializationUtilities.IsValueExists(info, "SecurityObjects")
                            ? (SecurityObjectCollection) info.GetValue("SecurityObjects", typeof (SecurityObjectCollection))
                            : new SecurityObjectCollection();
      m_conditionSecurityObjectCollection = new AlarmConditionSecurityObjectCollection(this, new List<AlarmConditionSecurityObject>());
		} // End of TagDescriptor: constructor

		/// <summary>
		/// Явный кастомный конструктор для кастомного дессериализатора
		/// </summary>
		/// <param name="deserializer"></param>
		public TagDescriptor(ICustomDeserializer deserializer)
      :
			base(deserializer)
		{
			// Проверяем версию сериализатора при помощи Utilities
			int sVersion = deserializer.ReadInt32();
			Constraints.CheckVersion(sVersion, Version);

			// Производим чтение объектов
      if (deserializer.ReadBoolean())
        m_type = (TagDescriptorType)CustomSerializerHelper.ReadWithBinaryFormatter(deserializer);
			m_typeLocator = deserializer.ReadRegisteregObject<ObjectTreeNodeLocator>();
			m_name = deserializer.ReadString();
			m_description = deserializer.ReadString();

      if (!(deserializer.Context is ProjectSerializationContext) )
      {
        // Библиотечная часть
        m_binder = deserializer.ReadRegisteregObject<TagBinder>();
      }
      m_securityObjects = new SecurityObjectCollection();
      m_conditionSecurityObjectCollection = new AlarmConditionSecurityObjectCollection(this, new List<AlarmConditionSecurityObject>());
      if (sVersion > 1)
      {
        CustomSerializerHelper.ReadObject(deserializer, m_securityObjects);
        CustomSerializerHelper.ReadObject(deserializer, m_conditionSecurityObjectCollection);
      }
		} // End of TagDescriptor: constructor

    /// <summary>
    /// Описание тэга
    /// </summary>
    [LCT("Basic")]
    [LDN("Description")]
    [LDS("TagDescriptor_description")]
    [SortIndexAttribute(3)]
    public string Description
    {
      get { return m_description; }
      set
      {
        // Проверяем переданный параметр
        Constraints.CheckNotIsReadOnly(IsReadOnly);
        Constraints.CheckNotNull(value, "value");

        // Ничего не делаем, если значение не изменилось
        if (m_description.Equals(value))
          return;

        // Назначем значение свойства если все прошло хорошо
        using (Transaction tr = PropertyCommand<string>.CreateTransaction(UndoPolicy,
                                StringUtilities.Format(Strings.TagDescriptor_description_changed, m_name), 
                                this, DescriptionProperty, m_description))
        {
          m_description = value;
          OnDescriptionChanged();
          if (tr != null)
            tr.Commit();
        }
      }
    }

    /// <summary>
    /// Назначенный с помощью связки данных тэг
    /// </summary>
    [LCT("Basic")]
    [LDN("TagBinder")]
    [LDS("TagBinder_descriptor")]
    [SortIndexAttribute(5)]
    [UniqueMember]
    public virtual TagBinder TagBinder
    {
      get
      {
        return m_binder;

      }
      set
      {
        // Проверяем параметр
        Constraints.CheckNotIsReadOnly(GetPropertyReadOnlyState(TagBinderProperty));
        
        // Назначем значение свойства если все прошло хорошо
        if (value != null)
        {
          TagDescriptor target = (TagDescriptor)value.Locator.Find(Owner.Owner);
          if (target == this)
            throw new ArgumentException(Strings.Tag_bind_self, "value");
        }
        using (Transaction tr = PropertyCommand<TagBinder>.CreateTransaction(UndoPolicy, 
                                StringUtilities.Format(Strings.TagDescriptor_tag_binding_descriptor_changed, m_name),
                                this, TagBinderProperty, m_binder))
        {
          m_binder = value;
          OnTagBinderChanged();
          if (tr != null)
            tr.Commit();
        }
      }
    } // End of TagBinder property


    /// <summary>
    /// Признак того, что тэг является библиотечным
    /// </summary>
    [LCT("Basic")]
    [LDN("IsLibrary")]
    [LDS("TagDescriptor_is_library")]
    [SortIndexAttribute(1)]
    public bool IsLibrary
    {
      get
      {
        return m_isLibrary;
      }
      set
      {
        if (IsReadOnly && m_isLibrary == false)
          throw new InvalidOperationException(Strings.NotSupported_ReadOnly);

        if (value == true && !UndoManager.Instance.IsInOperation
            && Owner != null && Owner.Owner != null)
        {
          TaggedObject to = (TaggedObject) Owner;
          if(!to.IsLibrarySupported || to.LibraryPartLocator == null)
          {
						throw new NotSupportedException(Strings.Library_mode_not_supported)
          {
            HelpLink = HelpUtilities.MakeUrl("Tags", "LibrarianProperty")
          };
          }
          var libParent = (ObjectTreeNode)to.LibraryPartLocator.Find(Owner.Owner);
          if(libParent == null)
          {
            throw new ItemNotFoundException(string.Format(CultureInfo.InvariantCulture,
              Strings.Library_part_not_found, to.LibraryPartLocator.GetHintPath(Owner.Owner)));
          }
          if(((ITaggedObjectTreeNode)libParent).StoredObject == null)
          {
						throw new NotSupportedException(Strings.Library_mode_not_supported)
          {
            HelpLink = HelpUtilities.MakeUrl("Tags", "LibrarianProperty")
          };
          }
          if (((ITaggedObjectTreeNode)libParent).StoredObject.TagDescriptors[Name] == null)
          {
						throw new NotSupportedException(Strings.Library_mode_not_supported)
            {
              HelpLink = HelpUtilities.MakeUrl("Tags", "LibrarianProperty")
            };
          }
        }
        ChangeIsLibrary(value);
      }
    } // End of property


    /// <summary>
    /// Возвращает или устанавливает признак того, что объект работает только для чтения
    /// </summary>
    [LCT("Basic")]
    [LDN("IsReadOnly")]
    [LDS("TagDescriptor_is_readonly")]
    public override bool IsReadOnly
    {
      get
      {
        if (m_isLibrary)
        {
          return true;
        }
        return base.IsReadOnly;
      }
    }


    /// <summary>
    /// Признак того, что объект имеет изменения
    /// </summary>
    [Browsable(false)]
    public override bool IsDirty
    {
      get
      {
        if (m_typeLocator == null)
        {
          if (m_type.IsDirty)
            return true;
        }
        if (m_conditionSecurityObjectCollection != null && m_conditionSecurityObjectCollection.IsDirty)
          return true;
        return base.IsDirty;
      }
    } // End of TagDescriptor: IsDirty property


    /// <summary>
    /// Коллекция атрибутов тэга
    /// </summary>
    [LCT("Basic")]
    [LDN("AttributeDescriptorCollection")]
    [LDS("TagDescriptor_attributes")]
    [SortIndexAttribute(0)]
    [UniqueMember]
    [Editor(typeof(AttributeManaging.Design.AttributeDescriptorCollectionEditor), typeof(UITypeEditor))]
    public AttributeDescriptorCollection AttributeDescriptors
    {
      get
      {
        if (m_attributeDescriptors == null)
        {
          TagDescriptorType type = TagDescriptorType;
          if (type != null)
            m_attributeDescriptors = new AttributeDescriptorCollection(type, type.AttributeDescriptors, true);
        }
        return m_attributeDescriptors;
      }
    } // End of TagDescriptor: AttributeDescriptors property

    /// <summary>
    /// Коллекция типов условий
    /// </summary>
    [LCT("Basic")]
    [LDN("AlarmConditionTypeCollection")]
    [LDS("TagDescriptor_conditions")]
    [UniqueMember]
    [Browsable(false)]
    public AlarmConditionTypeCollection AlarmConditionTypes
    {
      get
      {
        if (m_conditionTypes == null)
        {
          TagDescriptorType type = TagDescriptorType;
          if (type != null)
            m_conditionTypes = new AlarmConditionTypeCollection(type, type.AlarmConditionTypes, true);
        }
        return m_conditionTypes;
      }
    }  // End of TagDescriptor: AlarmConditionTypes property


    /// <summary>
    /// Локатор типа тэга
    /// </summary>
    [LCT("Basic")]
    [LDN("TypeLocator")]
    [LDS("TagDescriptor_type_locator")]
    [SortIndexAttribute(4)]
    [Editor(typeof(TagDescriptorTypeLocatorEditor), typeof(UITypeEditor))]
    public ObjectTreeNodeLocator TagDescriptorTypeLocator
    {
      get { return m_typeLocator; }
      set
      {
        // Проверяем параметр
        Constraints.CheckNotNull(value, "value");
        
        
        // Назначем значение свойства если все прошло хорошо
        if (Equals(m_typeLocator, value)) return;
        using (Transaction tr = TagDescriptorTypeLocatorUndoCommand.CreateTransaction(UndoPolicy,
                                       StringUtilities.Format(Strings.TagDescriptorTypeLocatorChanged, m_name),
                                       this, m_typeLocator))
        {
          m_typeLocator = value;
          TagDescriptorType type = FindTagDescriptorType();
          if ((m_type != null) && (type != null) && (m_type.Id != type.Id) || ((m_type == null) ^ (type == null)))
          {
            m_type = type;
            OnTagDescriptorTypeChanged();
          }
          IsDirty = true;

          if (tr != null)
            tr.Commit();
        }
      }
    } // End of TagDescriptorTypeLocator property


    /// <summary>
    /// Тип тэга
    /// </summary>
    [Browsable(false)]
    public TagDescriptorType TagDescriptorType
    {
      get
      {
        // Востанавливаем тип из локатора
        TagDescriptorType type = FindTagDescriptorType();

        // Если требовалось обновление - создаем тип по умолчанию и выполняем обновление
        bool needUpdate = m_type == null;
        if ((m_type != null) && (type == null) && (m_typeLocator != null))
          m_type = new TagDescriptorType();
        else if (m_type == null)
          m_type = (type != null) ? type : new TagDescriptorType();
        
        // Если требовалось обновление - оповещаем об обновлении описания
        if (needUpdate)
          OnTagDescriptorTypeChanged();

        // Возвращаем результат
        return m_type;
      }
    } // End of TagDescriptorType

    #region Public methods
    /// <summary>
    /// Десериализатор объекта
    /// </summary>
    /// <param name="deserializer">Представляет интерфейс деступа потоку для чтения сериализованных данных</param>
    /// <returns></returns>
    public static object Load(ICustomDeserializer deserializer)
    {
      return new TagDescriptor(deserializer);
    }
    #endregion
    #region Protected methods
    protected virtual void GetTypeObjectData(SerializationInfo info)
		{
			if (m_typeLocator != null)
			{
				// Если задан локатор, тогда сам тип не сохраняем
				info.AddValue("Type", null);
			}
			else
			{
				info.AddValue("Type", m_type);
			}
		} // End of GetTypeObjectData method

		/// <summary>
		/// Сериализация типа тэга
		/// </summary>
		/// <param name="serializer"></param>
		protected virtual void GetTypeObjectData(ICustomSerializer serializer)
		{
			serializer.Write(true);
			CustomSerializerHelper.WriteWithBinaryFormatter(serializer, m_type);
		} // End of GetTypeObjectData method

		/// <summary>
		/// Возвращает или задает тип связки, назначенной тэгу.
		/// </summary>
		protected internal TagBinder TagBinderInternal
		{
			get
			{
				return m_binder;
			}
			set
			{
				m_binder = value;
			} // End of set TagBinderInternal
		} // End of TagBinderInternal property

		/// <summary>
		/// Копирует об’єкт з оновленими даними контекста. Метод не викликає клонування таблиці значень атрибутів.
		/// </summary>
		/// <param name="context"></param>
		/// <returns></returns>
		protected internal virtual TagDescriptor CloneWithContext(CloneContext context)
		{
			// Создаем дубликат
			var clone = (TagDescriptor)base.Clone();

			// Дублируем тип, если тот задан
			TagDescriptorType type = null;
			if(m_typeLocator != null)
			{
				type = FindTagDescriptorType();
			}

			if (type == null)
			{
                if(m_type != null)
                {
                    clone.m_type = Utilities.EnsureTagDescriptorTypeExistsInLib(Project.Instance.ProjectItems[Project.Instance.ProjectItems.Count - 1], (TagDescriptorType)m_type.Clone());
                }
                clone.m_typeLocator = (clone.m_type != null && clone.m_type.Owner != null) ? ObjectTreeNodeLocator.Create((ObjectTreeNode)clone.m_type.Owner) : null;
			}
			else
			{
				clone.m_type = type;
			}

            // обнуляем подписку
            clone.ProtectionChanged = null;

            clone.m_securityObjects = (SecurityObjectCollection)m_securityObjects.Clone();
            clone.m_conditionSecurityObjectCollection = new AlarmConditionSecurityObjectCollection(clone, m_conditionSecurityObjectCollection.Select(item => (AlarmConditionSecurityObject)item.Clone()).ToList());
			// Инициализируем собственные переменные
			clone.Initialize();

			// Обрабатываем контекст
			if (context == CloneContext.Empty)
			{
				clone.m_isLibrary = false;
			}
			else if(context == CloneContext.AssignLibraryPart)
			{
				clone.m_isLibrary = true;
				clone.IsDirty = false;
			}

			// Возвращаем результат
			return clone;
		} // End of CloneWithContext method

    protected internal virtual void ConvertToLibraryObject(TagDescriptor prototype, IProjectItem targetProjectItem)
    {
      if (prototype.TagBinder == null)
        return;
      if(prototype.TagBinder.Locator.PathType == PathType.Absolute)
      {
        TagBinder binder = 
          (TagBinder) ObjectBinderBuilder.SetLocator(TagBinder, 
            prototype.TagBinder.Locator.ConvertToRelativeAndCheckResult(prototype.Owner.Owner));
        TagBinder = binder;
      }
    }

		#endregion
		#region Internal methods
    protected override void ResetDirtyRecursive()
    {
      base.ResetDirtyRecursive();
      m_conditionSecurityObjectCollection.ToList().ForEach(item => item.IsDirty = false);
    }

    protected internal virtual TagDescriptorType FindTagDescriptorType()
    {
      if (m_typeLocator != null)
      {
        TagDescriptorTypeTreeNode node = (TagDescriptorTypeTreeNode)(m_typeLocator.Find(null));
        if (node != null && node.StoredObject != null)
          return node.StoredObject;
      }
      if (ObjectModelLog.Trace.Switch.ShouldTrace(TraceEventType.Warning))
        ObjectModelLog.Trace.TraceData(TraceEventType.Warning, 0, Strings.TagDescriptorType_not_found + " - " + m_name);
      return null;
    } // End of FindTagDescriptorType method

		/// <summary>
		/// Изменяет связку тэга
		/// </summary>
		/// <param name="binder"></param>
		internal void ChangeTagBinder(TagBinder binder)
		{
			m_binder = binder;
			OnTagBinderChanged();
		} // End of ChangeTagBinder method

		internal void ChangeIsLibrary(bool isLibrary)
		{
			if (!IsDesignMode)
				throw new InvalidOperationException(Strings.NotSupported_RuntimeMode);
			if(m_isLibrary == isLibrary)
				return;

			using (var tr = PropertyCommand<bool>.CreateTransaction(UndoPolicy, String.Format(CultureInfo.InvariantCulture,
				Strings.TagDescriptor_is_library_changed, m_name), this, IsLibraryProperty, m_isLibrary))
			{
				m_isLibrary = isLibrary;
				OnIsLibraryChanged();

				if (tr != null)
					tr.Commit();
			}
		} // End of ChangeIsLibrary method
		#endregion
		#region INamed Members

		/// <summary>
		/// Имя тэга
		/// </summary>
		[LCT("Basic")]
		[LDN("Name")]
		[LDS("TagDescriptor_name")]
		[SortIndexAttribute(2)]
		[UniqueMember]
		public virtual string Name
		{
			get { return m_name; }
			set
			{
				// Проверяем переданные параметры
				Constraints.CheckNotIsReadOnly(IsReadOnly);
				Constraints.CheckOPCPathPart(value, "name");
        Utilities.CheckNameLengthLessMax(value, "name");

				// Если значение не изменилось - выходим из метода
				if (m_name.Equals(value))
					return;
				// Проверяем возможность назначения имени
				Constraints.CheckNameNotExist(value, (Owner != null)?((TaggedObject)Owner).TagDescriptors:null, "name");

				// Назначем значение свойства
				String oldName = m_name;
				using (Transaction tr = PropertyCommand<String>.CreateTransaction(UndoPolicy,
                                String.Format(CultureInfo.InvariantCulture, Strings.TagDescriptor_name_changed, m_name), 
                                this, NameProperty, m_name))
				{
					m_name = value;
					OnNameChanged(oldName);
          
					if (tr != null)
					  tr.Commit();
				}
			}
		}

    /// <summary>
    /// Возвращает путь формата OPC к данному тэгу (включая имя тэга и исключая имя объекта)
    /// </summary>
    [Browsable(false)]
    public String FullName
    {
      get
      {
        if (Owner != null)
          return ((INamed)Owner).FullName + "." + Name;

        return Name;
      }
    }

    /// <summary>
    /// Возвращает true, если имя этого объекта следует видеть в браузере конструктора (например, это свойство false для объектов Properties, чтобы они отображали имя свойства вместо "Properties") 
    /// </summary>
    [Browsable(false)]
    public bool IsVisibleName
    {
      get { return true; }
    }

		#endregion


		#region ISerializable Members

    /// <summary>
    /// Метод, необходимый для сериализации объектов
    /// </summary>
    [SecurityPermission(SecurityAction.Demand, SerializationFormatter = true)]
    public override void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			Constraints.CheckNotNull(info, "info");

			base.GetObjectData(info, context);

			GetTypeObjectData(info);
			info.AddValue("TypeLocator", m_typeLocator);
			info.AddValue(NameProperty, m_name);
			info.AddValue(DescriptionProperty, m_description);

			if (!(context.Context is ProjectSerializationContext))
			{
				info.AddValue(TagBinderProperty, m_binder);
			}
      info.AddValue("SecurityObjects", m_securityObjects);
		} // End of GetObjectData method

		#endregion



		#region ICloneable Members

		/// <summary>
		/// Создает отдельную копию данного экземпляра и возвращает ее
		/// </summary>
		/// <returns></returns>
		public override object Clone()
		{
			return CloneWithContext(CloneContext.Empty);
		} // End of Clone method

		#endregion

		#region Override protected members

		/// <summary>
		/// Возвращает признак доступности свойства для редактирования
		/// </summary>
		/// <param name="propertyName">имя свойства</param>
		/// <returns></returns>
		public override bool GetPropertyReadOnlyState(String propertyName)
		{
			// Проверяем параметры
			Constraints.CheckNotNull(propertyName, "propertyName");

			// Проверяем название свойства
      if (Owner != null && Owner.IsReadOnly)
        return true;
			if (propertyName.Equals(TagBinderProperty) && m_isLibrary)
				return false;
			if (propertyName.Equals(IsLibraryProperty) && m_isLibrary)
				return false;
			if (propertyName.Equals(TagDescriptorTypeLocatorProperty) && m_isLibrary)
				return true;

			return base.GetPropertyReadOnlyState(propertyName);
		} // End of GetPropertyReadOnlyState method

		/// <summary>
		/// Метод, необходимый для реализации интерфейса IVisitable
		/// </summary>
		/// <param name="visitor"></param>
		public override void AcceptVisitor(Visitor visitor)
		{
			var visitedObjects = new ArrayList();

			if (visitor.IsGoChild())
			{
				visitedObjects.Add(m_attributeDescriptors);
        visitedObjects.Add(m_conditionTypes);
			}
			else
			{
				visitedObjects.Add(Owner);
			}

			visitor.Visit(this, visitedObjects.ToArray());
		} // End of AcceptVisitor method

		#endregion

		#region ICustomSerializable Members

		/// <summary>
		/// Кастомный сериализатор
		/// </summary>
		/// <param name="serializer"></param>
		public virtual void Serialize(ICustomSerializer serializer)
		{
			// Пишем собственные хранимые данные
			serializer.Write(Version);

			GetTypeObjectData(serializer);
			serializer.Write((ICustomSerializable) m_typeLocator);
			serializer.Write(m_name);
			serializer.Write(m_description);

			if (!(serializer.Context is ProjectSerializationContext))
			{
				// Библиотечная часть
				serializer.Write((ICustomSerializable) m_binder);
			}
      CustomSerializerHelper.WriteObject(serializer, m_securityObjects);
      CustomSerializerHelper.WriteObject(serializer, m_conditionSecurityObjectCollection);
		} // End of Serialize method

		/// <summary>
		/// Запункает кастомный дессериализатор
		/// </summary>
		/// <param name="deserializer"></param>
		public void Deserialize(ICustomDeserializer deserializer)
		{
			throw new NotSupportedException();
		} // End of Deserialize method

		#endregion

		#region Private methods

		/// <summary>
		/// Обработчик события смены проекта
		/// </summary>
    protected override void OnProjectItemChanged()
		{
			if (ProjectItem != null)
			{
				var refreshed = RefreshTagDescriptorType();
				if (refreshed)
					OnTagDescriptorTypeChanged();
			}
			base.OnProjectItemChanged();
		} // End of OnProjectItemChanged method

		/// <summary>
		/// Обновляет тип тэга согласно тому что задает локатор
		/// </summary>
	  /// <returns>Признак того, что была произведена замена ссылки на тип тэга</returns>
		protected internal bool RefreshTagDescriptorType()
		{
			if (m_typeLocator != null)
			{
				TagDescriptorType type = FindTagDescriptorType();
				if ((m_type != null) && (type != null) && (m_type.Id != type.Id) || ((m_type != null) ^ (type != null)))
				{
					m_type = type;
              if (m_type != null)
              {
                  ReloadAlarmConditionsSecurity();
              }
            return true;
				}
			}
      return false;
		} // End of RefreshTagDescriptorType method

		/// <summary>
		/// Обработчик события смены имени тэга
		/// </summary>
		/// <param name="oldName">Старое имя тэга</param>
		protected virtual void OnNameChanged(string oldName)
		{
			// Устанавливае признак того, что объект изменился
			IsDirty = true;

			// Передаем уведомление подписчикам
			if (PropertyChangedEventHandlerMap.CanInvoke(NameProperty))
				PropertyChangedEventHandlerMap.InvokeHandler(NameProperty, this, new NameChangedEventArgs(NameProperty, oldName));

			// Оповещаем базу данных об изменении
			if (ProjectItem != null && Owner != null)
				RenameTagInDatabase(oldName);
		} // End of OnNameChanged method

		/// <summary>
		/// Обработчик события смены описания тэга
		/// </summary>
		protected virtual void OnDescriptionChanged()
		{
			// Устанавливае признак того, что объект изменился
			IsDirty = true;

			// Передаем уведомление подписчикам
			if (PropertyChangedEventHandlerMap.CanInvoke(DescriptionProperty))
				PropertyChangedEventHandlerMap.InvokeHandler(DescriptionProperty, this, new PropertyChangedEventArgs(DescriptionProperty));
		} // End of OnDescriptionChanged method

		/// <summary>
		/// Обработчик события смены связки тэга
		/// </summary>
		protected virtual void OnTagBinderChanged()
		{
			((TaggedObject) Owner).TagManager.IsDirty = true;
			// Передаем уведомление подписчикам
			if (PropertyChangedEventHandlerMap.CanInvoke(TagBinderProperty))
				PropertyChangedEventHandlerMap.InvokeHandler(TagBinderProperty, this, new PropertyChangedEventArgs(TagBinderProperty));
		} // End of OnTagBinderChanged method

		/// <summary>
		/// Обработчик события смены атрибута, показывающего: "является ли данный тэг библиотечным?"
		/// </summary>
		protected virtual void OnIsLibraryChanged()
		{
			// Устанавливае признак того, что объект изменился
			IsDirty = true;

			// Передаем уведомление подписчикам
			if (PropertyChangedEventHandlerMap.CanInvoke(IsLibraryProperty))
				PropertyChangedEventHandlerMap.InvokeHandler(IsLibraryProperty, this, new PropertyChangedEventArgs(IsLibraryProperty));

			// Сообщаем об изменении атрибута "IsReadOnly"
			OnIsReadOnlyChanged();
		} // End of OnIsLibraryChanged method

		/// <summary>
		/// Обработчик события завершения загрузки объекта из файла / БД
		/// </summary>
		/// <param name="loadingType"></param>
		protected override void OnCompleteLoading(SerializationType loadingType)
		{
			// Выполняем инициализацию объекта так как это необходимое действия для десериализации
			Initialize();
			// Используем реализацию предка
			base.OnCompleteLoading(loadingType);
		} // End of OnCompleteLoading method

		/// <summary>
		/// Обработчик события смены типа тэга
		/// </summary>
		protected virtual void OnTagDescriptorTypeChanged()
		{
			// Пересоздаем коллекцию атрибутов
			if (m_type != null)
			{
				m_attributeDescriptors = new AttributeDescriptorCollection(m_type,
																		   m_type.AttributeDescriptors, true);
        m_conditionTypes = new AlarmConditionTypeCollection(m_type, m_type.AlarmConditionTypeList, true);
			}
			else
			{
				m_attributeDescriptors = null;
        m_conditionTypes = null;
			}

			// Оповещаем базу данных об изменении
			IDataBaseService dataBaseService = (IDataBaseService)GetService(typeof(IDataBaseService));
			if (dataBaseService == null)
			{
				if (ProjectItem.ProjectItemType != ProjectItemType.Library)
					throw new ObjectModelException(Strings.FailedToGetDataBaseService);
				return;
			}
			TagDescriptorTable tagDescriptorTable;
			if (dataBaseService.TagDescriptorTable == null)
				tagDescriptorTable = new TagDescriptorTable(dataBaseService.DataStore);
			else
				tagDescriptorTable = dataBaseService.TagDescriptorTable;

			tagDescriptorTable.OnTagDescriptorTypeChanged(this);

      // Передаем уведомление подписчикам
      if (PropertyChangedEventHandlerMap.CanInvoke(TagDescriptorTypeLocatorProperty))
        PropertyChangedEventHandlerMap.InvokeHandler(TagDescriptorTypeLocatorProperty, this, new PropertyChangedEventArgs(TagDescriptorTypeLocatorProperty));
		} // End of OnTagDescriptorTypeChanged method

		/// <summary>
		/// Обработчик события загрузки объекта
		/// </summary>
		/// <param name="taggedObject"></param>
		internal void OnTaggedObjectReloading(TaggedObject taggedObject)
		{
			// Оповещаем базу данных об изменении
			IDataBaseService dataBaseService = (IDataBaseService) GetService(typeof (IDataBaseService));
			if (dataBaseService == null)
			{
				if (ProjectItem.ProjectItemType != ProjectItemType.Library)
					throw new ObjectModelException(Strings.FailedToGetDataBaseService);
				return;
			}
			TagDescriptorTable tagDescriptorTable;
			if (dataBaseService.TagDescriptorTable == null)
				tagDescriptorTable = new TagDescriptorTable(dataBaseService.DataStore);
			else
				tagDescriptorTable = dataBaseService.TagDescriptorTable;

			tagDescriptorTable.OnTaggedObjectReloading(((ObjectHolderTreeNode) taggedObject.Owner).Id,
													   this);
		} // End of OnTaggedObjectReloading method

    private void ReloadAlarmConditionsSecurity()
    {
        var items = new List<AlarmConditionSecurityObject>();
        foreach (var condition in m_type.AlarmConditionTypeList)
        {
            var previusSecurity = (AlarmConditionSecurityObject)m_conditionSecurityObjectCollection[condition.Name];
            items.Add(new AlarmConditionSecurityObject(condition.Name, previusSecurity != null ? previusSecurity.SecurityObjects : null));
        }
        m_conditionSecurityObjectCollection = new AlarmConditionSecurityObjectCollection(this, items);
    }

		/// <summary>
		/// Метод, выполняющий инциализацию объекта
		/// </summary>
		private void Initialize()
		{
			if (m_typeLocator == null)
			{
				// Регистрируем тип
				RegisterChild(m_type);

				// Создаем коллекцию свойств
				m_attributeDescriptors = new AttributeDescriptorCollection(m_type, m_type.AttributeDescriptorList, true);
        m_conditionTypes = new AlarmConditionTypeCollection(m_type, m_type.AlarmConditionTypeList, true);
        CreateAlarmConditionSecurityObjects();
			}
		} // End of Initialize method

		/// <summary>
		/// Переименовывает вашу БД тэг в соответствии с указанным именем
		/// </summary>
		/// <param name="oldName">Старое имя тэга</param>
		private void RenameTagInDatabase(string oldName)
		{
			// Получаем Id объекта
			Guid taggedObjectId = ((ObjectTreeNode)Owner.Owner).Id;

			// Получаем службу БД
			IDataBaseService dataBaseService = (IDataBaseService)GetService(typeof(IDataBaseService));
			if (dataBaseService == null)
				return;
			TagDescriptorTable tagDescriptorTable;
			if (dataBaseService.TagDescriptorTable == null)
				tagDescriptorTable = new TagDescriptorTable(dataBaseService.DataStore);
			else
				tagDescriptorTable = dataBaseService.TagDescriptorTable;

			// Передаем управление службе БД
			tagDescriptorTable.RenameTagDescriptor(Name, oldName, taggedObjectId);
		} // End of RenameTagInDatabase method


    /// <summary>
    /// Создаёт объекты защиты условий тегов
    /// </summary>
    private void CreateAlarmConditionSecurityObjects()
    {
      m_conditionSecurityObjectCollection = new AlarmConditionSecurityObjectCollection(this, new List<AlarmConditionSecurityObject>());
        foreach (AlarmConditionType conditionType in AlarmConditionTypes)
       {
           m_conditionSecurityObjectCollection.Add(new AlarmConditionSecurityObject(conditionType.Name));
       }
    }

    private void OnProtectionChanged()
    {
      EventHandler temp = ProtectionChanged;
      if (temp != null)
        temp(this, EventArgs.Empty);
    }

    #endregion

  }
}
