using System;
using System.Collections;
using System.ComponentModel;
using System.Runtime.Serialization;
using System.Windows;
using Ralvatix.Tools;
using Ralvatix.Tools.CustomSerialize;
using Ralvatix.Tools.Scripting;
using Ralvatix.Tools.Scripting.Arguments;
using Ralvatix.Tools.TreeWalking;
using Ralvatix.Tools.Utilities;

namespace Ralvatix.ObjectModel.XamlPresentation
{
    /// <summary>
    /// Текст XAML пользовательского интерфейса вместе с его скриптами.
    /// </summary>
    [Serializable]
    public class XamlView
		: ICloneable, IVisitable, IDirtyState, IPathProvider, IArgumentHolder3, IArgumentHolder, IReadOnlyState, ICustomSerializable,
		IScriptModuleClient, IDeserializationCallback
	{
        /// <summary>
        /// Version.
        /// </summary>
        private const int Version = 1;

        /// <summary>
        /// Владелец представления.
        /// </summary>
        [NonSerialized]
        private object m_owner;

        /// <summary>
		/// Флаг выражающий изменения одного из параметров.
		/// </summary>
		[NonSerialized]
        private bool m_isDirty;

        /// <summary>
        /// Модуль скрипта представления.
        /// </summary>
        private XamlScriptModule m_scriptModule;

        /// <summary>
        /// Активный скрипт привязанный к представлению Xaml.
        /// </summary>
        [NonSerialized]
        private IDisposable m_activeScript;

        /// <summary>
        /// Внутреннее представление текста.
        /// </summary>
        private string m_xaml = DefaultXaml;

        /// <summary>
        /// Сборка скриптов представления.
        /// </summary>
        private XamlScriptAssembly m_scriptAssembly = new XamlScriptAssembly();

        #region ctor
        /// <summary>
        /// Инициализирует новый экземпляр класса <see cref="XamlView"/>.
        /// </summary>
        public XamlView()
        {
            // The referenced assemblies and imports let the generated code and the user handlers
            // use WPF types without full names.
            m_scriptModule = new XamlScriptModule(new Tools.Scripting.Arguments.ArgumentEngineWithBoundValues());
            m_scriptModule.SetUserReferences(new string[] { "PresentationCore.dll", "PresentationFramework.dll", "WindowsBase.dll", "UIAutomationProvider.dll", "System.Core.dll" });
            m_scriptModule.AddImport("System.Windows");
            m_scriptModule.AddImport("System.Windows.Controls");
            m_scriptModule.AddImport("System.Windows.Input");
            m_scriptModule.AddImport("System.Windows.Shapes");
            m_scriptModule.AddImport("Ralvatix.ObjectModel.XamlPresentation");
            // The client has to be set before the module is compiled, since QueryCustomClassCode
            // reads the markup and owner through it.
            m_scriptModule.Client = this;

            // The module is owned by this view's assembly; Clone and OnDeserialization register it
            // again the same way.
            m_scriptAssembly.AddModule(m_scriptModule);
        }

        /// <summary>
        /// Инициализирует новый экземпляр класса <see cref="XamlView"/> с
        /// сериализованными данными.
        /// </summary>
        /// <param name="deserializer">
        /// Объект <see cref="ICustomDeserializer"/>, из которого
        /// будут десериализованы данные.
        /// </param>
        /// <exception cref="ArgumentNullException">
        /// Параметр <paramref name="deserializer"/> имеет значение <see langword="null"/>.
        /// </exception>
        public XamlView(ICustomDeserializer deserializer)
        {
            // Field order must match Serialize exactly: version, markup, module, assembly.
            Constraints.CheckVersion(deserializer.ReadInt32(), Version);

            m_xaml = deserializer.ReadString();

            m_scriptModule = (XamlScriptModule)XamlScriptModule.Load(deserializer);
            // The module is not yet attached to the assembly or bound to this client here;
            // OnDeserialization does that and must run before compiling.
            m_scriptAssembly = (XamlScriptAssembly)XamlScriptAssembly.Load(deserializer);
        }
        #endregion

        #region Properties

        /// <summary>
        /// Gets /set the owner.
        /// </summary>
        /// <value>The owner.</value>
        public object Owner
        {
            get { return m_owner; }
            set
            {
                m_owner = value;
                // Binds the client again so the module keeps referring to this view.
                m_scriptModule.Client = this;
            }
        }

        /// <summary>
        ///  Возвращает и устанавливет описывающий текст пользовательский интерфейс.
        /// </summary>
        public string Xaml
        {
            get { return m_xaml; }
            set
            {
                // Setting the same text does nothing, so the view is not marked dirty without a
                // real change.
                if (m_xaml == value) return;

                m_xaml = value;
                IsDirty = true;
                // The module is marked dirty because its generated code depends on the named
                // elements in the markup.
                m_scriptModule.IsDirty = true;
            }
        }

        #endregion

        #region Functions

        /// <summary>
        /// Функция десериализации объекта.
        /// </summary>
        /// <param name="deserializer">
        /// Объект <see cref="ICustomDeserializer"/>, содержащий сериализованные данные.
        /// </param>
        /// <returns>Десериализованный объект.</returns>
        public static object Load(ICustomDeserializer deserializer)
        {
            return new XamlView(deserializer);
        }

        /// <summary>
        /// Компилирует при необходимости и запускает скрипты для указанного элемента.
        /// </summary>
        public void Start(UIElement element)
        {
            var assembly = m_scriptAssembly;

            if (!assembly.IsCompiled)
            {
                // If compilation fails, IsCompiled stays false and no script is started.
                assembly.Compile();
            }

            // Any previous active script is overwritten without being stopped, so Stop must be
            // called before Start again.
            m_activeScript = assembly.IsCompiled ? assembly.Run(element) : null;
        }

        /// <summary>
        /// Останавливает запущенные скрипты.
        /// </summary>
        public void Stop()
        {
            if (m_activeScript != null)
            {
                // Cleared after disposal, so calling Stop twice does nothing.
                m_activeScript.Dispose();
                m_activeScript = null;
            }
        }
        #endregion

        #region ICloneable Members

        /// <summary>
        /// Создает производный экземпляр.
        /// </summary>
        /// <returns>Новый производный объект.</returns>
        public object Clone()
        {
            // Create the clone.
            var clone = (XamlView)MemberwiseClone();

            // Clone sufficiently.
            clone.m_isDirty = true;
            // The clone starts without an owner; a new one must be set before paths, read-only
            // state or code generation can use it.
            clone.m_owner = null;
            clone.m_activeScript = null;
            // The cloned module is added to the cloned assembly next, so the clone does not share
            // script objects with the original.
            clone.m_scriptAssembly = (XamlScriptAssembly)m_scriptAssembly.Clone();
            clone.m_scriptModule = (XamlScriptModule)m_scriptModule.Clone();

            // Without this the cloned module would still generate code from the original view's
            // markup.
            clone.m_scriptModule.Client = clone;

            clone.m_scriptAssembly.AddModule(clone.m_scriptModule);

            return clone;
        }

        #endregion

        #region  IVisitable Members

        /// <summary>
        /// Добавляет посетителя.
        /// </summary>
        /// <param name="visitor">Посетитель.</param>
        public void AcceptVisitor(Visitor visitor)
        {
            var children = new ArrayList();

            // When going down, the script module is the only child; when going up, the owner is
            // visited instead.
            if (visitor.IsGoChild())
            {
                children.Add(m_scriptModule);
            }
            else
            {
                children.Add(Owner);
            }

            visitor.Visit(this, children.ToArray());
        }

        #endregion
        #region Implementation of IDirtyState

        /// <summary>
        /// Gets or sets the dirty flag that indicates if at least one of the
        /// settings has changed.
        /// </summary>
        public bool IsDirty
        {
            // Dirty if either this view's own flag or its module's flag is set.
            get { return (m_scriptModule.IsDirty) || m_isDirty; }
            set
            {
                m_isDirty = value;
                m_scriptModule.IsDirty = value;
                // The setter writes all three flags, so clearing it after a save resets the module
                // and the assembly as well.
                m_scriptAssembly.IsDirty = value;
            }
        }
        #endregion

        #region IPathProvider members

        /// <summary>
        /// Gets the full path and file name.
        /// </summary>
        /// <value>The full file name.</value>
        [Browsable(false)]
        public string FullFileName
        {
            get
            {
                var pathProvider = Owner as IPathProvider;
                if (pathProvider == null)
                {
                    return String.Empty;
                }
                return pathProvider.FullFileName;
            }
        }

        #endregion
        #region Implementation of IArgumentHolder

        /// <summary>
        /// Gets the argument engine of the script module.
        /// </summary>
        /// <value>Not <see langword="null" />.</value>
        [Browsable(false)]
        public IArgumentEngine ArgumentEngine
        {
            get { return m_scriptModule.ArgumentEngine; }
        }
        #endregion
        #region Implementation of IArgumentHolder3
        /// <summary>
        /// Gets a value indicating whether the object binder is in read only mode.
        /// </summary>
        [Browsable(false)]
        public bool IsObjectBinderReadOnly
        {
            get { return IsReadOnly; }
        }

        /// <summary>
        /// Gets a value indicating whether the run script part is read only.
        /// </summary>
        [Browsable(false)]
        public bool IsRunScriptReadOnly
        {
            get { return IsReadOnly; }
        }

        /// <summary>
        /// Gets a value indicating whether the argument properties are read only.
        /// </summary>
        [Browsable(false)]
        public bool IsArgumentPropertiesReadOnly
        {
            get { return IsReadOnly; }
        }
        #endregion
        #region Implementation of ICustomSerializable

        /// <summary>
        /// Сохраняет сериализованные данные в указанный объект.
        /// </summary>
        /// <param name="serializer">
        /// Объект <see cref="ICustomSerializer"/>, в который
        /// будет сериализован объект.
        /// </param>
        /// <exception cref="ArgumentNullException"> 
        /// Параметр <paramref name="serializer"/> имеет значение <see langword="null"/>.
        /// </exception>
        public void Serialize(ICustomSerializer serializer)
        {
            serializer.Write(Version);

            serializer.Write(m_xaml);

            m_scriptModule.Serialize(serializer);
            m_scriptAssembly.Serialize(serializer);
        }

        /// <summary>
        /// Заполняет объект (на момент вызова) из указанного объекта.
        /// </summary>
        /// <param name="deserializer">
        /// Объект <see cref="ICustomDeserializer"/>, из которого
        /// будут десериализованы данные.
        /// </param>
        /// <remarks>Не поддерживается. Используется статический <see cref="XamlView.Load"/>.</remarks>
        public void Deserialize(ICustomDeserializer deserializer)
        {
            // Deserialization is done only through the constructor via Load.
            throw new NotSupportedException();
        }
        #endregion

        #region IReadOnlyState Members

        /// <summary>
        /// Occurs when <see cref="IsReadOnly"/> changes.
        /// </summary>
        public event PropertyChangedEventHandler IsReadOnlyChanged
        {
            add
            {
                // Without an owner that implements IReadOnlyState, subscribing and unsubscribing
                // do nothing, and IsReadOnly stays false.
                var readOnlyState = m_owner as IReadOnlyState;
                if (readOnlyState != null)
                {
                    readOnlyState.IsReadOnlyChanged += value;
                }
            }
            remove
            {
                var readOnlyState = m_owner as IReadOnlyState;
                if (readOnlyState != null)
                {
                    readOnlyState.IsReadOnlyChanged -= value;
                }
            }
        }

        /// <summary>
        /// Gets a values indicating if the object is read only.
        /// </summary>
        public bool IsReadOnly
        {
            get
            {
                var readOnlyState = m_owner as IReadOnlyState;
                return readOnlyState != null && readOnlyState.IsReadOnly;
            }
        }

        /// <summary>
        /// Gets a value indicating if the particular property is read only.
        /// </summary>
        /// <param name="propertyName">Name of the property.</param>
        /// <returns>
        /// <see langword="true"/> if a property is read only, otherwise <see langword="false"/>.
        /// </returns>
        public bool GetPropertyReadOnlyState(string propertyName)
        {
            var readOnlyState = m_owner as IReadOnlyState;
            return readOnlyState != null && readOnlyState.GetPropertyReadOnlyState(propertyName);
        }

        #endregion

        /// <summary>
        /// Gets the owner object in context of breakpoint processing.
        /// </summary>
        [Browsable(false)]
        public object OwnerObject
        {
            get { return m_owner; }
        }

        /// <summary>
        /// Gets the object acting as a context in terms of script debugging.
        /// </summary>
        [Browsable(false)]
        public object Context
        {
            get { return m_owner; }
        }

        /// <summary>
        /// Gets the script module associated with the view.
        /// </summary>
        [Browsable(false)]
        public ScriptModule ScriptModule
        {
            get { return m_scriptModule; }
        }

        /// <summary>
        /// Specifies whether the script invoke code will be generated or not.
        /// </summary>
        /// <value>
        /// Always returns <see langword="false"/>.
        /// </value>
        [Browsable(false)]
        public bool NoScriptInvoke
        {
            get
            {
                return false;
            }
        }

        /// <summary>
        /// Gets the full or short path of the owner.
        /// </summary>
        /// <param name="type"> Full path or short path type.</param>
        /// <returns> Не <see langword="null"/>.</returns>
        public string GetPath(PathType type)
        {
            var named = m_owner as INamed;
            if (named == null)
            {
                return "";
            }
            // Any path type other than the default gets the owner's full name.
            if (type != default(PathType))
            {
                return named.FullName;
            }
            return named.Name;
        }

        /// <summary>
        /// Returns the event source instance for the specified item.
        /// </summary>
        /// <param name="itemName">Один из разрешённых идентификаторов класса.</param>
        /// <returns>Always <see langword="null"/>.</returns>
        public object GetEventSourceInstance(string itemName)
        {
            return null;
        }

        /// <summary>
        /// Allows the script persistent representation holder to notify its client when
        /// the arguments have changed.
        /// </summary>
        public void OnArgumentsChanged()
        {
            IsDirty = true;
        }

        /// <summary>
        /// Gets a value indicating whether the object belongs to a library.
        /// </summary>
        public bool IsLibraryStatus()
        {
            return false;
        }

        /// <summary>
        /// Восстанавливает связи после десериализации.
        /// </summary>
        public void OnDeserialization(object sender)
        {
            // The assembly is restored first, and only then is the module linked to the client and
            // added to the assembly.
            m_scriptAssembly.OnDeserialization(sender);
            m_scriptModule.Client = this;
            m_scriptAssembly.AddModule(m_scriptModule);
        }

        #region Basic Xaml Text
        /// <summary>
        /// Базовый код Xaml - заготовка.
        /// </summary>
        private static readonly string DefaultXaml = "<Grid" + Environment.NewLine +
            "\txmlns='http://schemas.microsoft.com/winfx/2006/xaml/presentation'" + Environment.NewLine +
            "\txmlns:x='http://schemas.microsoft.com/winfx/2006/xaml'" + Environment.NewLine +
            ">" + Environment.NewLine +
            "</Grid>";
        #endregion
    }
}
