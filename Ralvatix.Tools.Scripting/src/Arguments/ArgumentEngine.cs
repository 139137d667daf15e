using Ralvatix.Tools.Binding;
using Ralvatix.Tools.Collections;
using Ralvatix.Tools.CustomSerialize;
using Ralvatix.Tools.Synchronization;
using Ralvatix.Tools.UndoServices;
using Ralvatix.Tools.Utilities;
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Runtime.Serialization;
using System.Security;
using System.Security.Permissions;

namespace Ralvatix.Tools.Scripting.Arguments
{
    /// <summary>
    /// Представляет коллекцию аргументов.
    /// </summary>
    [Serializable()]
    public class ArgumentEngine : MarshalByRefObject, ISerializable, IArgumentEngine, IDeserializationCallback, IEnumerable, ICloneable, ICustomSerializable
    {
        #region Events

        /// <summary>
        /// Происходит при измененнии списка параметров.
        /// </summary>
        [Browsable(false)]
        public event CollectionChangeEventHandler ArgumentsChanged;

        #endregion

        #region Constants

        /// <summary>
        /// Текущая версия.
        /// </summary>
        private const int Version = 1;

        #endregion

        #region Fields

        /// <summary>
        /// Набор аргументов.
        /// </summary>
        private List<Argument> m_arguments = new List<Argument>();

        /// <summary>
        /// Коллекция аргументов.
        /// </summary>
        private ArgumentCollection m_argumentsCollection;

        /// <summary>
        /// Модуль скрипта.
        /// </summary>
        internal ScriptModule m_scriptModule;

        /// <summary>
        /// Коллекция аргументов, прочитанная из сериализованных данных.
        /// </summary>
        private ArgumentCollectionSerialization m_argumentCollectionSerialization;
        #endregion

        #region Construction & desctruction

        /// <summary>
        /// Инициализирует новый экземпляр класса <see cref="ArgumentEngine"/>.
        /// </summary>
        public ArgumentEngine()
        {
            // Builds the wrapping collection over m_arguments. The collection and the list share
            // storage, so arguments added to the list afterwards appear through Arguments.
            Initialize();
        }

        /// <summary>
        /// Инициализирует новый экземпляр класса <see cref="ArgumentEngine"/> заданным набором аргументов.
        /// </summary>
        /// <param name="arguments">Набор аргументов.</param>
        public ArgumentEngine(IEnumerable<Argument> arguments)
            : this()
        {
            Constraints.ParameterNotNull(arguments, "arguments");

            // Items are added after Initialize and still show through the collection because it
            // wraps the same list. No change notifications are raised for them.
            m_arguments.AddRange(arguments);
        }

        /// <summary>
        /// Инициализирует новый экземпляр класса <see cref="ArgumentEngine"/> с сериализованными данными.
        /// </summary>
        /// <param name="info"> Объект SerializationInfo, в котором хранятся данные сериализации объекта..</param>
        /// <param name="context">Поток StreamingContext, содержащий данные в сериализованном виде.</param>
        protected ArgumentEngine(SerializationInfo info, StreamingContext context)
        {
            Constraints.CheckNotNull(info, "info");

            // Older binary data stored the arguments under "ArgumentInfos" as a nested collection.
            // Initialize moves them into m_arguments once deserialization has finished.
            if (SerializationUtilities.IsValueExists("ArgumentInfos", info))
            {
                m_argumentCollectionSerialization = (ArgumentCollectionSerialization)info.GetValue("ArgumentInfos", typeof(ArgumentCollectionSerialization));
            }

            if (SerializationUtilities.IsValueExists("Arguments", info))
            {
                // Newer data holds the list directly. If both keys are present, the entries from
                // "ArgumentInfos" are appended to this list, so the same argument could appear
                // twice.
                m_arguments = (List<Argument>)info.GetValue("Arguments", typeof(List<Argument>));
            }
        }

        #endregion

        #region Proprerties

        /// <summary>
        /// Получает аргументы скрипта.
        /// </summary>
        public IArgumentCollection Arguments
        {
            get
            {
                // The collection is null after the serialization constructor until
                // OnDeserialization runs. This lazy call covers access that happens before that
                // callback.
                if (m_argumentsCollection == null)
                {
                    Initialize();
                }

                return m_argumentsCollection;
            }
        }

        /// <summary>
        /// Получает модуль родитель.
        /// </summary>
        public ScriptModule ScriptModule
        {
            get { return m_scriptModule; }
        }

        /// <summary>
        /// Получает сервис отмены действий в приложении.
        /// </summary>
        public UndoPolicy UndoPolicy
        {
            get
            {
                return UndoPolicy.Current;
            }
        }

        /// <summary>
        /// Возвращает признак, является ли данный экземпляр доступным только для чтения.
        /// </summary>
        internal bool IsReadOnly
        {
            get { return false; }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Возвращает аргумент с указанным именем.
        /// </summary>
        /// <param name="nameForScript">Имя аргумента</param>
        /// <returns>Аргумент.</returns>
        [Obsolete("Устаревшее, в свежем коде использовать GetArgument(Guid guid)")]
        public Argument GetArgument(string nameForScript)
        {
            // This is a linear search, and the first match wins. Script names are not checked for
            // uniqueness here, so a duplicate name hides any later argument with that name.
            foreach (Argument argument in Arguments)
            {
                if (argument.NameForScript == nameForScript)
                {
                    return argument;
                }
            }

            return null;
        }

        /// <summary>
        /// Возвращает аргумент с указанным Id.
        /// </summary>
        /// <param name="id">Имя аргумента.</param>
        /// <returns>Аргумент.</returns>
        public Argument GetArgument(Guid id)
        {
            foreach (Argument argument in Arguments)
            {
                if (argument.Id.Equals(id))
                {
                    return argument;
                }
            }

            return null;
        }

        /// <summary>
        /// Генерирует код конструктора скрипта.
        /// </summary>
        /// <returns>Код конструктора скрипта.</returns>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Performance", "CA1822:MarkMembersAsStatic")]
        public virtual string GenerateConstructorCode()
        {
            return string.Empty;
        }

        /// <summary>
        /// Генерирует код тела скрипта.
        /// </summary>
        /// <returns>Код тела скрипта.</returns>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Performance", "CA1822:MarkMembersAsStatic")]
        public virtual string GenerateClassBodyCode()
        {
            return string.Empty;
        }

        /// <summary>
        /// Вызывается перед запуском скрипта.
        /// </summary>
        public virtual void BeforeRun()
        {
        }

        /// <summary>
        /// Вызывается после остановки скрипта.
        /// </summary>
        public virtual void AfterStop()
        {
        }

        /// <summary>
        /// Переинициализирует список аргументов обновляя отображение аргументов в соответствующем контроле.  
        /// </summary>
        /// <param name="arguments">Набор аргументов.</param>
        public void ReloadArguments(System.Collections.Generic.IList<Argument> arguments)
        {
            // A null or empty list is ignored rather than clearing the arguments, so callers
            // cannot use this method to empty the engine.
            if (arguments != null && arguments.Count > 0)
            {
                m_arguments.Clear();
                m_arguments.AddRange(arguments);

                // This check is always true at this point, because the list was just filled from a
                // non-empty input.
                if (m_arguments.Count > 0)
                {
                    // The new collection wraps m_arguments, so the list and the collection share
                    // storage.
                    m_argumentsCollection = new ArgumentCollection(this, m_arguments);
                }
            }
        }

        /// <summary>
        /// Возвращает перечислитель, осуществляющий итерацию по коллекции.
        /// </summary>
        /// <returns>Значение <see cref="T:System.Collections.IEnumerator"/> которое можно использовать для итерации по коллекции.</returns>
        public IEnumerator GetEnumerator()
        {
            return Arguments.GetEnumerator();
        }

        #region IEnumerable Members

        /// <summary>
        /// Возвращает перечислитель, осуществляющий итерацию по коллекции.
        /// </summary>
        /// <returns>Значение <see cref="T:System.Collections.IEnumerator"/> которое можно использовать для итерации по коллекции.</returns>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1033:InterfaceMethodsShouldBeCallableByChildTypes")]
        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        #endregion

        #region ICloneable Members

        /// <summary>
        /// Создает новый объект, являющийся копией текущего экземпляра.
        /// </summary>
        /// <returns>Новый объект, являющийся копией данного экземпляра.</returns>
        public virtual object Clone()
        {
            ArgumentEngine clone = (ArgumentEngine)MemberwiseClone();
            // MemberwiseClone copies the event delegate, so subscribers are dropped. Otherwise
            // changes to the clone would notify the original object's listeners.
            clone.ArgumentsChanged = null;

            // The arguments are deep-copied so that edits to the clone do not reach the original.
            // Argument.Clone also drops bound values.
            clone.m_arguments = Utilities.ArrayUtilities.DeepClone(m_arguments);
            // The clone is detached from the module, so its changes neither mark the script as
            // dirty nor add references to it.
            clone.m_scriptModule = null;
            // The collection is rebuilt over the cloned list. The copied field still points to a
            // collection wrapping the original list and original engine.
            clone.Initialize();

            return clone;
        }

        #endregion

        #region ISerializable Members

        /// <summary>
        /// Выполняет сериализацию данных.
        /// </summary>
        /// <param name="info">Объект SerializationInfo, который необходимо заполнить данными.</param>
        /// <param name="context">Контекст назначения сериализации.</param>
        [SecurityPermission(SecurityAction.Demand, SerializationFormatter=true)]
        public virtual void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            // Only the "Arguments" key is written. The legacy "ArgumentInfos" key is read back but
            // never produced.
            info.AddValue("Arguments", m_arguments);
        }

        #endregion

        #region ICustomSerializable Members

        /// <summary>
        /// Сериализация объекта.
        /// </summary>
        /// <param name="serializer">Cериализатор.</param>
        public virtual void Serialize(ICustomSerializer serializer)
        {
            Constraints.CheckNotNull(serializer, "serializer");

            serializer.Write(Version);
            CustomSerializerHelper.WriteCollection<Argument>(serializer, m_arguments);
        }

        /// <summary>
        /// Десериализация объекта
        /// </summary>
        /// <param name="deserializer">Десериализатор.</param>
        public virtual void Deserialize(ICustomDeserializer deserializer)
        {
            Constraints.CheckNotNull(deserializer, "deserializer");

            // The version comes first, matching Serialize. Any version other than 1 throws
            // NotImplementedException instead of being skipped.
            int version = deserializer.ReadInt32();

            if (version == Version)
            {
                // Items are appended to the existing list and not replaced, so deserializing into
                // a non-empty engine keeps its current arguments.
                CustomSerializerHelper.ReadCollection<Argument>(deserializer, m_arguments, false);
            }
            else
            {
                throw new NotImplementedException(
                    StringUtilities.Format(Resources.Strings.InvalidVersion, version));
            }
        }

        #endregion

        #region IDeserializationCallback Members

        /// <summary>
        /// Осуществляет обратный вызов после того как все десериализованные объекты сообщили о завершении десериализации.
        /// </summary>
        /// <param name="sender">Объект, инициирующий этот обратный вызов.</param>
        public void OnDeserialization(object sender)
        {
            // This runs after the whole object graph is restored, so the legacy collection is
            // populated before its items are copied out.
            Initialize();
        }

        #endregion

        /// <summary>
        /// Вызывается перед изменением коллекции аргументов.
        /// </summary>
        /// <param name="item">Аргумент.</param>
        /// <param name="action">Произведенное действие над коллекцией.</param>
        protected internal virtual void OnArgumentsChanging(Argument item, CollectionChangeAction action)
        {
        }

        /// <summary>
        /// Вызывает событие <see cref="ArgumentsChanged"/>.
        /// </summary>
        /// <param name="item">Аргумента.</param>
        /// <param name="action">Произведенное действие над коллекцией.</param>
        protected internal virtual void OnArgumentsChanged(Argument item, CollectionChangeAction action)
        {
            if (m_scriptModule != null)
            {
                // Any collection change marks the script as modified, including removals and
                // refreshes.
                m_scriptModule.IsDirty = true;

                if (action == CollectionChangeAction.Add)
                {
                    // Only additions bring in references. A removed argument leaves its assembly
                    // reference and import in the script.
                    AddAssemblyReferences(item);
                }

                if (m_scriptModule.Client != null)
                {
                    m_scriptModule.Client.OnArgumentsChanged();
                }
            }

            // The event fires even when no module is attached, for example on a clone.
            if (ArgumentsChanged != null)
            {
                ArgumentsChanged(this,
                    new CollectionChangeEventArgs(action, item));
            }
        }

        /// <summary>
        /// Метод добавляющий необходимые сборки в модуль скрипта.
        /// Метод вызывается при установке звязки.
        /// </summary>
        /// <param name="item">Аргумент.</param>
        public void AddAssemblyReferences(Argument item)
        {
            if (item == null)
            {
                throw new ArgumentNullException("item");
            }

            // Without a binder, a locator or a module there is nothing to resolve, so the method
            // returns silently.
            if (item.ObjectBinder == null ||
                item.ObjectBinder.Locator == null ||
                m_scriptModule == null)
            {
                return;
            }

            object context = m_scriptModule.Client != null ?
                ScriptModule.Client.Context : null;
            bool isConnected = false;

            try
            {
                if (context != null)
                {
                    // Connecting is needed to learn the runtime type of the bound object. The
                    // result is kept as the argument's BoundValue even after the disconnect
                    // further down.
                    item.BoundValue = item.ObjectBinder.ConnectToBindManager(context);
                    isConnected = true;

                    if (item.BoundValue != null)
                    {
                        System.Type type = item.BoundValue.ValueType;

                        if (type != null)
                        {
                            string assemblyName = type.Assembly.GetName().Name;

                            // mscorlib and system references are loaded for the script already, so
                            // adding them again would duplicate the entry. Example: a type from an
                            // assembly named X adds "X.dll" to the user references.
                            if (assemblyName != "mscorlib" && !m_scriptModule.SystemReferences.Contains(assemblyName))
                            {
                                assemblyName += ".dll";
                                List<string> references = new List<string>(
                                    m_scriptModule.GetUserReferences());

                                if (!references.Contains(assemblyName))
                                {
                                    references.Add(assemblyName);
                                    m_scriptModule.SetUserReferences(references.ToArray());
                                }

                                // The namespace is imported even if the reference already existed,
                                // so that an earlier manual reference still gets its import.
                                if (Array.IndexOf(m_scriptModule.GetImports(), type.Namespace) < 0)
                                {
                                    m_scriptModule.AddImport(type.Namespace);
                                }
                            }
                        }
                    }

                    // This runs only on success. If an exception is thrown after the connect, the
                    // catch block disconnects instead.
                    isConnected = false;
                    item.ObjectBinder.DisconnectFromBindManager(context);
                }
            }
            catch(Exception error)
            {
                // Binding failures are only logged as warnings, so adding or editing an argument
                // never fails because of them.
                ScriptingLog.Trace.TraceData(
                    TraceEventType.Warning, 0, error);

                if (isConnected)
                {
                    item.ObjectBinder.DisconnectFromBindManager(context);
                }
            }
        }


        /// <summary>
        /// Вызывает событие <see cref="ArgumentsChanged"/>.
        /// </summary>
        /// <param name="oldItem">Старый аргумент.</param>
        /// <param name="item">Новый аргумент.</param>
        protected internal virtual void OnArgumentsChanged(Argument oldItem, Argument item)
        {
            if (m_scriptModule != null)
            {
                // The binder is not part of this comparison, so rebinding alone does not mark the
                // script dirty. m_defaultValue must not be null here.
                bool isChanged = !oldItem.m_id.Equals(item.m_id) ||
                    !string.Equals(oldItem.m_name, item.m_name) ||
                    !string.Equals(oldItem.m_nameAlias, item.m_nameAlias) ||
                    !string.Equals(oldItem.m_nameForScript, item.m_nameForScript) ||
                    oldItem.m_typeCode != item.m_typeCode ||
                    !oldItem.m_defaultValue.Equals(item.m_defaultValue) ||
                    !(oldItem.m_isStartScript == item.m_isStartScript);

                if (isChanged)
                {
                    m_scriptModule.IsDirty = true;
                }

                // References are refreshed on every replacement, even an unchanged one, so a
                // changed binder still adds its assembly.
                AddAssemblyReferences(item);
                if (isChanged && m_scriptModule.Client != null)
                {
                    m_scriptModule.Client.OnArgumentsChanged();
                }
            }

            if (ArgumentsChanged != null)
            {
                // Replacements are always reported as Refresh with the new item, whether or not
                // anything changed.
                ArgumentsChanged(this,
                    new CollectionChangeEventArgs(CollectionChangeAction.Refresh, item));
            }
        }

        #endregion

        #region Private methods

        /// <summary>
        /// Инициализирует коллекцию аргументов.
        /// </summary>
        void Initialize()
        {
            if (m_argumentCollectionSerialization != null)
            {
                // This sets the capacity of an empty list, when it is called from
                // OnDeserialization. When the list already has items, a capacity smaller than the
                // count would throw.
                m_arguments.Capacity = m_argumentCollectionSerialization.Arguments.Count;

                foreach (Argument argument in m_argumentCollectionSerialization.Arguments)
                {
                    m_arguments.Add(argument);
                }

                // The legacy data is cleared so that later calls to Initialize do not append the
                // same arguments again.
                m_argumentCollectionSerialization = null;
            }

            m_argumentsCollection = new ArgumentCollection(this, m_arguments);
        }

        #endregion

        #region Nested type

        /// <summary>
        /// Представляет серилизованную коллекцию аргументов.
        /// </summary>
        [Serializable()]
        internal class ArgumentCollectionSerialization : Collection<Argument, SingleThreadSynchronizer>, ISerializable
        {
            /// <summary>
            /// Инициализирует новый экземпляр класса <see cref="ArgumentCollection"/>.
            /// </summary>
            public ArgumentCollectionSerialization()
                : base(new List<Argument>())
            {
                // With no serialized list, the collection refers to itself, so iterating Arguments
                // walks this collection.
                Arguments = this;
            }

            /// <summary>
            /// Инициализирует новый экземпляр класса <see cref="ArgumentCollection"/> с сериализованными данными.
            /// </summary>
            /// <param name="info">Объект SerializationInfo, в котором хранятся данные сериализации объекта..</param>
            /// <param name="context">Поток StreamingContext, содержащий данные в сериализованном виде.</param>
            public ArgumentCollectionSerialization(SerializationInfo info, StreamingContext context)
                : base(new List<Argument>())
            {
                // The key is the field name used by CollectionBase in older data, and it has to
                // stay exactly as written to read those files.
                if (SerializationUtilities.IsValueExists("CollectionBase+list", info))
                {
                    Arguments = (IList)info.GetValue(
                        "CollectionBase+list", typeof(IList));
                }
            }

            /// <summary>
            /// Выполняет сериализацию данных.
            /// </summary>
            /// <param name="info">Объект SerializationInfo, который необходимо заполнить данными.</param>
            /// <param name="context">Контекст назначения сериализации.</param>
            [SecurityPermission(SecurityAction.Demand, SerializationFormatter = true)]
            public void GetObjectData(SerializationInfo info, StreamingContext context)
            {
            }

            /// <summary>
            /// Набор аргументов.
            /// </summary>
            public readonly IList Arguments;
        }
        #endregion
    }
}
