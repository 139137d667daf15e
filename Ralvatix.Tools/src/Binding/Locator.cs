using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing.Design;
using System.Reflection;
using System.Runtime.Serialization;
using System.Security.Permissions;
using Ralvatix.Tools.CustomSerialize;
using Ralvatix.Tools.Resources;
using Ralvatix.Tools.Utilities;
using System.Diagnostics;
using Ralvatix.Tools.Logging;
using System.Collections.Generic;

namespace Ralvatix.Tools.Binding
{
    /// <summary>
    /// Базовый класс для локаторов.
    /// </summary>
    [Serializable]
    [TypeConverter(typeof (LocatorTypeConverter))]
    [Editor(typeof (LocatorEditor), typeof (UITypeEditor))]
    public abstract class Locator :
        ISerializable,
        ICloneable,
        ICustomSerializable
    {
        #region Fields
        // Строка, являющаяся подсказкой, то есть в некотором удобном представлении
        // хранит путь до объекта. 
        private String m_hintPath = String.Empty;

        // Тип локатора: абсолютный или
        // относительный.
        private readonly PathType m_pathType;

        #endregion

        #region Пары Тип1 - Тип2 - Стратегия

        /// <summary>
        /// Entries are searched in list order and the first match wins, so position decides
        /// priority among registrations.
        /// </summary>
        private static readonly IList m_typePairToFindRelativeRootStrategyList = new ArrayList();

        private class StrategyEntry
        {
            // Первый тип пары
            private readonly Type m_first;
            // Второй тип пары
            private readonly Type m_second;
            // Стратегия
            private readonly IObjectProvider m_strategy;

            public StrategyEntry(Type first, Type second, IObjectProvider strategy)
            {
                m_first = first;
                m_second = second;
                m_strategy = strategy;
            }

            public Type First
            {
                get { return m_first; }
            }

            public Type Second
            {
                get { return m_second; }
            }

            public IObjectProvider Strategy
            {
                get { return m_strategy; }
            }
        }

        #endregion

        /// <summary>
        /// В реализации должен быть атрибут ValidLocatorContextAttribute, и определено
        /// совместно с GetObjectType.
        /// </summary>
        public abstract Type ValidContextType { get; }

        /// <summary>
        /// В отношении какого типа написан локатор.
        /// </summary>
        public abstract Type GetObjectType(Object context);

        /// <summary>
        /// Возвращает подсказку, откуда был взят локатор.
        /// </summary>
        public abstract String GetHintPathFromItem(object locatedEntity, object context);

        #region Методы, вызов которых не дает получить локатор, если контекст неправильный иди не задан

        /// <summary>
        /// Производит поиск с помощью локатора, абсолютного типа.
        /// </summary>
        /// <param name="context">Контекст.</param>
        /// <returns>Найденный объект.</returns>
        protected abstract Object FindAbsolute(object context);

        /// <summary>
        /// Производит поиск с помощью локатора, относительного типа.
        /// </summary>
        /// <param name="context">Контекст.</param>
        /// <returns>Найденный объект.</returns>
        protected abstract Object FindRelative(object context);

        /// <summary>
        /// Преобразует локатор в абсолютный.
        /// </summary>
        /// <param name="locatedEntity">Найденный объект.</param>
        /// <param name="context">Контекст. Уже правильный подверженный анализу.</param>
        /// <returns>Абсолютный локатор.</returns>
        protected abstract Locator ConvertToAbsoluteImpl(Object locatedEntity, Object context);

        /// <summary>
        /// Преобразует локатор в относительный.
        /// </summary>
        /// <param name="locatedEntity">Найденный объект.</param>
        /// <param name="context">Контекст. Уже правильный подверженный анализу.</param>
        /// <returns>Относительный локатор.</returns>
        protected abstract Locator ConvertToRelativeImpl(Object locatedEntity, object context);
        
        #endregion

        #region Constructors

        /// <summary>
        /// Конструктор.
        /// </summary>
        /// <param name="pathType">Тип пути.</param>
        protected Locator(PathType pathType)
        {
            m_pathType = pathType;
        }

        /// <summary>
        /// Конструктор десериализации.
        /// </summary>
        /// <param name="info">Информация локатора.</param>
        /// <param name="context">Контекст.</param>
        protected Locator(
        SerializationInfo info,
        StreamingContext context)
        {
            if (info == null)
            {
                throw new ArgumentNullException(
                "info", Strings.ArgumentNull);
            }

            // PathType is stored as Int32 and cast back without a range check.
            m_pathType = (PathType) info.GetInt32("PathType");
            m_hintPath = info.GetString("HintPath");
        }

        /// <summary>
        /// Создание локатора по данным из десериализатора 
        /// </summary>
        /// <param name="deserializer">Десериализатор</param>
        protected Locator(ICustomDeserializer deserializer)
        {
            // Version 1 layout is path type as Int32, then the hint path string, as written by
            // Serialize.
            Int32 ver = deserializer.ReadInt32();
            if (ver == 1)
            {
                m_pathType = (PathType)deserializer.ReadInt32();
                m_hintPath = deserializer.ReadString();
            }
            else
                // Незнакомая версия
                throw new NotImplementedException(String.Format("Locator: Unknown version \"{0}\"", ver));
        }

        #endregion

        #region ISerializable Members

        [SecurityPermission(SecurityAction.Demand, SerializationFormatter = true)]
        public virtual void GetObjectData(
        SerializationInfo info,
        StreamingContext context)
        {
            if (info == null)
            {
                throw new ArgumentNullException(
                "info", Strings.ArgumentNull);
            }

            info.AddValue("PathType", (Int32) m_pathType);
            info.AddValue("HintPath", m_hintPath);
        }

        /// <summary>
        /// Запись в сериализатор 
        /// </summary>
        /// <param name="serializer">Сериализатор</param> 
        public virtual void Serialize(ICustomSerializer serializer)
        {
            serializer.Write(1);
            serializer.Write((int) m_pathType);
            serializer.Write(m_hintPath);
        }

        /// <summary>
        /// Чтение из десериалиазатора 
        /// </summary>
        /// <param name="deserializer">Десериализатор</param> 
        public virtual void Deserialize(ICustomDeserializer deserializer)
        {
            throw new NotImplementedException();
        }

        #endregion

        /// <summary>
        /// Тип локатора.
        /// </summary>
        public PathType PathType
        {
            get { return m_pathType; }
        }

        /// <summary>
        /// Подсказка, доступ к существующей сохраненной подсказке. Не попробует найти
        /// объект.
        /// </summary>
        public String SavedHintPath
        {
            get { return m_hintPath; }
        }

        /// <summary>
        /// Подсказка, актулизирует в случае незавершенной инициализации.
        /// </summary>
        /// <param name="context"></param>
        /// <returns></returns>
        public String GetHintPath(object context)
        {
            // The cached hint path is refreshed only when the object is found; otherwise the last
            // saved hint is returned as it was.
            object object_value = Find(context);

            if (object_value != null)
            {
                m_hintPath = this.GetHintPathFromItem(object_value, context);
            }
            
            return m_hintPath;
        }

        public virtual bool CheckValid(Object context)
        {
            return Find(context) != null;
        }

        /// <summary>
        /// Возвращает имя объекта, соответствующее объекту, на который указывает локатор,
        /// которое предлагается использовать вместо ссылки на объект.
        /// </summary>
        /// <param name="context"></param>
        /// <returns></returns>
        public virtual String GetNameForScript(Object context)
        {
            return String.Empty;
        }

        /// <summary>
        /// Возвращает имя объекта, соответствующее объекту, на который указывает локатор.
        /// </summary>
        /// <param name="context"></param>
        /// <returns></returns>
        public virtual String GetName(Object context)
        {
            return String.Empty;
        }

        /// <summary>
        /// Поиск объекта, на который указывает локатор.
        /// </summary>
        /// <param name="context"></param>
        /// <returns></returns>
        public Object Find(object context)
        {
            // Context adaptation here passes false, so a strategy returning no context yields a
            // null context rather than an ItemNotFoundException.
            return m_pathType == PathType.Absolute
                       ? FindAbsolute(AdjustContext(context, false))
                       : FindRelative(AdjustContext(context, false));
        }

        /// <summary>
        /// Поиск объекта, на который указывает локатор.
        /// </summary>
        /// <returns></returns>
        public Object FindAbsoluteWithoutContext()
        {
            // A relative locator always returns null here, since it cannot be resolved without a
            // context.
            return m_pathType == PathType.Absolute
                       ? FindAbsolute(null)
                       : null;
        }

        /// <summary>
        /// Преобразует локатор в абсолютный тип для определенного контекста.
        /// </summary>
        /// <param name="context">Контекст.</param>
        /// <returns>Полученный локатор.</returns>
        public Locator ConvertToAbsolute(Object context)
        {
            if (context == null)
            {
                return null;
            }

            // This overload checks the context, so a matching strategy that returns no context
            // throws ItemNotFoundException instead of returning null.
            context = AdjustContext(context);

            object object_value = Find(context); 
            if (object_value == null)
            {
                // A target that cannot be found is logged at information level and the conversion
                // returns null rather than throwing.
                Log.System.TraceData(TraceEventType.Information, 0, StringUtilities.Format("При конвертировании локатора в абсолютный не найден объект, на который ссылается локатор {0}",
                        GetHintPath(context)));
                return null;
            }

            return ConvertToAbsoluteImpl(object_value, context);
        }

        /// <summary>
        /// Конвертирует в абсолютный локатор и проверяет на правильность
        /// результата.
        /// </summary>
        /// <param name="context">Контекст.</param>
        /// <returns>Конвертированный или старый локатор.</returns>
        public Locator ConvertToAbsoluteAndCheckResult(object context)
        {
            Locator relative_and_satisfactory = ConvertToAbsolute(context);
            // Falls back to this locator when conversion fails, so the caller always gets a
            // non-null locator.
            return relative_and_satisfactory ?? this;
        }

        /// <summary>
        /// Преобразует локатор в относительный тип для определенного контекста.
        /// </summary>
        /// <param name="context">Контекст.</param>
        /// <returns>Полученный локатор.</returns>
        public Locator ConvertToRelative(Object context)
        {
            if (context == null)
            {
                return null;
            }

            context = AdjustContext(context);

            object object_value = Find(context); 
            if (object_value == null)
            {
                Log.System.TraceData(TraceEventType.Information, 0, StringUtilities.Format("При конвертировании локатора в относительный не найден объект, на который ссылается локатор {0}",
                        GetHintPath(context)));
                return null;
            }

            return ConvertToRelativeImpl(object_value, context);
        }

        /// <summary>
        /// Конвертирует в относительный локатор и проверяет на правильность
        /// результата.
        /// </summary>
        /// <param name="context">Контекст.</param>
        /// <returns>Конвертированный или старый локатор.</returns>
        public Locator ConvertToRelativeAndCheckResult(object context)
        {
            Locator relative_and_satisfactory = ConvertToRelative(context);
            return relative_and_satisfactory ?? this;
        }

        public object AdjustContext(object context)
        {
            return AdjustContext(ValidContextType, context,true);
        }

        public object AdjustContext(object context, bool isCheckContext)
        {
            return AdjustContext(ValidContextType, context, isCheckContext);
        }

        /// <summary>
        /// Находит контекст удовлетворяющий нужному типу и получает его за раз.
        /// Параметр contextType вычисляется функцией GetRelativeRootType.
        /// </summary>
        /// <param name="contextType">Тип контекста (параметр).</param>
        /// <param name="context">Виртуальный контекст.</param>
        /// <returns>Контекст.</returns>
        public static object AdjustContext(Type contextType, object context)
        {
            return AdjustContext(contextType, context, true);
        }

        public static object AdjustContext(Type contextType, object context, bool isCheckContext)
        {
            if (contextType == null)
            {
                throw new ArgumentNullException("contextType", Strings.No_valid_context_attribute);
            }

            if (context == null)
            {
                // A null context passes through unchanged, before any type check.
                return context;
            }

            // Снять обертки
            object uwContext = ObjectWrapperHelpers.GetUnwrappedObject(context, typeof(object));

            // Если тип уже подходящий, то он не нуждается в адаптации
            if (contextType.IsAssignableFrom(uwContext.GetType()))
            {
                return uwContext;
            }

            // The lookup is keyed by the unwrapped runtime type of the context as the owner type,
            // walking its base types.
            IObjectProvider strategy = GetFindValidContextStrategy(uwContext.GetType(), contextType);
            if (strategy == null)
            {
                // No registered strategy means no usable context; null is returned even when
                // isCheckContext is true.
                return null;
            }

            object newContext = strategy.GetObject(uwContext);

            if ((newContext == null) && (isCheckContext))
            {
                throw new ItemNotFoundException(StringUtilities.Format(Strings.Real_context_not_found, strategy));
            }

            return newContext;
        }

        /// <summary>
        /// Каким атрибутом обладает тип локатора
        /// </summary>
        /// <param name="locatorType">Тип локатора</param>
        /// <returns>Тип, представляющий контекст для создания локатора определенного типа</returns>
        public static Type GetValidContextType(MemberInfo locatorType)
        {
            if (locatorType == null)
            {
                throw new ArgumentNullException("locatorType", Strings.ArgumentNull);
            }

            // Inherited attributes are included, and the first ValidLocatorContextAttribute found
            // wins; null means the type declares none.
            foreach (Attribute attribute in locatorType.GetCustomAttributes(true))
            {
                ValidLocatorContextAttribute validLocatorContextAttribute = attribute as ValidLocatorContextAttribute;
                if(validLocatorContextAttribute != null)
                {
                    return validLocatorContextAttribute.ContextType;
                }
            }

            return null;
        }

        #region ICopyable Members

        /// <summary>
        /// Создает копию локатора.
        /// </summary>
        public virtual object Clone()
        {
            return MemberwiseClone();
        }

        #endregion

        /// <summary>
        /// Дает представление локатора. Не пытается найти объект.
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            return SavedHintPath;
        }

        public override bool Equals(object obj)
        {
            if (obj == null || GetType() != obj.GetType())
            {
                return false;
            }

            // Equality compares only the runtime type and path type; the hint path and subclass
            // fields are ignored unless a subclass overrides this.
            return m_pathType == ((Locator) obj).m_pathType;
        }

        public override int GetHashCode()
        {
            return m_pathType.GetHashCode();
        }

        /// <summary>
        /// Регистрация стратегий получения нужного контекста для пары 
        /// Тип владельца локатора и тип контекста
        /// </summary>
        /// <param name="locatorOwnerType">Тип владельца локатора</param>
        /// <param name="contextType">Тип контекста</param>
        /// <param name="strategy">Стратегия проверки контекста</param>
        /// <param name="isFirst">Добавить в начало списка</param>
        public static void RegisterFindValidContextStrategy(Type locatorOwnerType,
                                                            Type contextType,
                                                            IObjectProvider strategy,
                                                            bool isFirst)
        {
            if (isFirst)
            {
                // Inserting at the front makes this registration win over every earlier one for
                // the same owner type.
                m_typePairToFindRelativeRootStrategyList.Insert(0, new StrategyEntry(locatorOwnerType, contextType, strategy));
            }
            else
            {
                m_typePairToFindRelativeRootStrategyList.Add(new StrategyEntry(locatorOwnerType, contextType, strategy));
            }
        }

        /// <summary>
        /// Регистрация стратегий получения нужного контекста для пары 
        /// Тип владельца локатора и тип контекста
        /// </summary>
        /// <param name="locatorOwnerType">Тип владельца локатора</param>
        /// <param name="contextType">Тип контекста</param>
        /// <param name="strategy">Стратегия проверки контекста</param>
        public static void RegisterFindValidContextStrategy(Type locatorOwnerType,
                                                            Type contextType,
                                                            IObjectProvider strategy)
        {
            RegisterFindValidContextStrategy(locatorOwnerType, contextType, strategy, false);
        }


        /// <summary>
        /// Получение стратегии проверки контекста для пары тип локатора
        /// и тип контекста подлежащего адаптации.
        /// </summary>
        /// <param name="locatorOwnerType">Тип владельца локатора</param>
        /// <param name="relativeRootType">Тип контекста</param>
        /// <returns></returns>
        public static IObjectProvider GetFindValidContextStrategy(Type locatorOwnerType, Type relativeRootType)
        {
            Type currentType = locatorOwnerType;
            do
            {
                // The owner type must match exactly, while the registered context type may be any
                // type assignable to the requested one; each base type of the owner is tried in
                // turn, nearest first.
                for (int i = 0; i < m_typePairToFindRelativeRootStrategyList.Count; i++)
	            {
                    StrategyEntry validContextEntry = (StrategyEntry) m_typePairToFindRelativeRootStrategyList[i];

                    // первый тип - всегда точно, а второй может быть любым производным
                    // выбирается первый подходящий для первого
                    if (validContextEntry.First.Equals(currentType) &&
                        relativeRootType.IsAssignableFrom(validContextEntry.Second))
                    {
                        return validContextEntry.Strategy;
                    }
	            }

                currentType = currentType.BaseType;
            } while(!typeof(object).Equals(currentType));

            return null;
        }

        #region Protected members

        /// <summary>
        /// Инициализация локатора.
        /// </summary>
        /// <param name="entityToLocate">Объект для поиска.</param>
        /// <param name="context">Контекст.</param>
        /// <param name="pathType">Тип пути.</param>
        protected virtual void Initialize(
        object entityToLocate,
        object context,
        PathType pathType)
        {
            m_hintPath = GetHintPathFromItem(entityToLocate, context);
        }
        #endregion
    }
}
