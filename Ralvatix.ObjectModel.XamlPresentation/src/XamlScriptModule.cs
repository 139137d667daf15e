using System;
using System.Runtime.Serialization;
using System.Windows;
using System.Windows.Controls;
using Ralvatix.ObjectModel.ProjectManaging;
using Ralvatix.Tools.CustomSerialize;
using Ralvatix.Tools.Scripting.BoundValueBasedScripting;
using System.Collections.Generic;
using System.Text;

namespace Ralvatix.ObjectModel.XamlPresentation
{
    /// <summary>
    /// XAML описывает пользовательский интерфейс в декларативном виде.
    /// Модуль скрипта для реализации непосредственного доступа элементов 
    /// обрабатывающих события событий пользователя.
    /// </summary>
    /// <remarks>
    /// Добавление спец кода:
    ///  * CreateScriptChecker. Для 'локальных' скриптов.
    ///  * QueryCustomClassCode. Всё понятно.
    ///  * QueryScriptCodeBegin/End.
    /// </remarks>
    [Serializable]
    public sealed class XamlScriptModule : BoundValueBasedScriptModule
    {
        /// <summary>
        /// Версия формата сериализации.
        /// </summary>
        private const int Version = 1;

        /// <summary>
        /// Initializes a new instance of this class.
        /// </summary>
        /// <param name="argumentEngine">
        /// The argument engine.
        /// </param>
        public XamlScriptModule(Tools.Scripting.Arguments.ArgumentEngine argumentEngine)
            : base(argumentEngine)
        {
        }

        /// <summary>
        /// Initializes a new instance of this class with serialized data.
        /// </summary>
        /// <param name="info">The serialization information.</param>
        /// <param name="context">The streaming context.</param>
        public XamlScriptModule(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }

        /// <summary>
        /// Инициализирует новый экземпляр класса <see cref="XamlScriptModule"/> с
        /// сериализованными данными.
        /// </summary>
        /// <param name="deserializer">
        /// Объект <see cref="ICustomDeserializer"/>, из которого
        /// будут десериализованы данные.
        /// </param>
        /// <exception cref="ArgumentNullException">
        /// Параметр <paramref name="deserializer"/> имеет значение <see langword="null"/>.
        /// </exception>
        public XamlScriptModule(ICustomDeserializer deserializer)
            : base(deserializer)
        {
            // Consumes the version written last by Serialize; it is not checked.
            deserializer.ReadInt32();
        }

        /// <summary>
        /// Gets a value indicating whether the script is compiled with the 3.5 compiler.
        /// </summary>
        /// <value>
        /// Always <see langword="true"/>.
        /// </value>
        public override bool IsUse35Compiler
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// Функция десериализации объекта.
        /// </summary>
        /// <param name="deserializer">
        /// Объект <see cref="Ralvatix.Tools.CustomSerialize.ICustomDeserializer"/>, содержащий сериализованные данные.
        /// </param>
        /// <returns>Десериализованный объект.</returns>
        public static object Load(ICustomDeserializer deserializer)
        {
            var instance = new XamlScriptModule(deserializer);
            instance.OnDeserialization(null);
            return instance;
        }

        /// <summary>
        /// Собирает именованные элементы логического дерева, начиная с указанного элемента.
        /// </summary>
        /// <param name="element">Корневой элемент.</param>
        /// <param name="elements">Словарь, в который добавляются элементы по имени.</param>
        public static void GetNamedElements(UIElement element, IDictionary<string, FrameworkElement> elements)
        {
            // Children not of type FrameworkElement, including plain text content, become null
            // below and end recursion here.
            var frameworkElement = element as FrameworkElement;

            if (frameworkElement == null)
            {
                return;
            }

            // Unnamed elements are skipped but their children are still searched.
            if (!String.IsNullOrEmpty(frameworkElement.Name))
            {
                // Indexer assignment, so a duplicate name keeps the element visited last instead
                // of throwing.
                elements[frameworkElement.Name] = frameworkElement;
            }

            foreach (var child in LogicalTreeHelper.GetChildren(element))
            {
                // Only the logical tree is walked, so elements created by templates are not
                // collected.
                GetNamedElements(child as FrameworkElement, elements);
            }
        }

        /// <summary>
        /// Формирует код для модуля в виде строки.
        /// </summary>
        /// <returns>Строка с кодом сформированная для этого модуля.</returns>
        protected override string QueryCustomClassCode()
        {
            // Client must be a XamlView whose Owner implements IProjectItemBoundObject, or the
            // cast throws and is reported as a script error.
            var xaml = ((XamlView)Client).Xaml;

            var code = new StringBuilder();
            try
            {
                // The markup is parsed here only to learn element names and types for the
                // generated fields; the parsed tree is then discarded.
                var root = (FrameworkElement)XamlExternalResourcesResolver.ParseXaml(((IProjectItemBoundObject)((XamlView)Client).Owner).ProjectItem, xaml);

                // Ordered like GetNamedElements, so the generated assignments and fields follow
                // the order in the markup.
                var elements = new Dictionary<string, FrameworkElement>(10);
                GetNamedElements(root, elements);

                code.AppendLine("public void InitializeElements(System.Windows.UIElement root, System.Collections.Generic.IDictionary<string, System.Windows.FrameworkElement> namedElements)");
                code.AppendLine("{");
                code.AppendLine("var fe = root as System.Windows.FrameworkElement;");
                code.AppendLine("if(fe != null)");
                // Setting the script object as DataContext lets bindings in the markup reach its
                // properties, with change notification from OnPropertyChanged.
                code.AppendLine("fe.DataContext = this;");

                foreach (var element in elements)
                {
                    // For example, a Button named okButton yields "okButton =
                    // (System.Windows.Controls.Button)namedElements["okButton"];". A nested type
                    // or a name that is not a valid identifier would produce code that does not
                    // compile.
                    code.AppendFormat("\t{2} = ({0}.{1})namedElements[\"{2}\"];", element.Value.GetType().Namespace, element.Value.GetType().Name, element.Value.Name);
                    code.AppendLine();
                }

                code.AppendLine("_Root = root;");
                code.AppendLine("}");

                // поля
                foreach (var element in elements)
                {
                    // Each field has the element's exact runtime type, so handlers can use control
                    // members without casting.
                    code.AppendFormat("private {0}.{1} {2};",
                        element.Value.GetType().Namespace,
                        element.Value.GetType().Name,
                        element.Value.Name);

                    code.AppendLine();
                }
                // Used by the handler prologue to reach the UI dispatcher.
                code.AppendLine("private System.Windows.UIElement _Root;");

                // Changed property supporting --
                code.AppendLine("public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;");
                code.AppendLine("void OnPropertyChanged(string name)");
                code.AppendLine("{");
                code.AppendLine("\tSystem.ComponentModel.PropertyChangedEventHandler handler = PropertyChanged;");
                code.AppendLine("\tif(handler != null)");
                code.AppendLine("\t\thandler(this, new System.ComponentModel.PropertyChangedEventArgs(name));");
                code.AppendLine("}");
            }
            catch (Exception e)
            {
                // A markup parse failure is shown as one script error at position zero, and the
                // empty code string makes compilation fail.
                ScriptAssembly.ScriptError.AddErrorInfo(new Tools.Scripting.ErrorInfo(0, 0, 0, "0", e.Message, string.Empty, false));
                return string.Empty;
            }
            return code.ToString();
        }

        /// <summary>
        /// Создаёт проверщик условий. Для 'локальных' скриптов.
        /// </summary>
        /// <returns>Новый проверщик для этого модуля.</returns>
        public override Tools.Scripting.IScriptChecker CreateScriptChecker()
        {
            return new ScriptChecker(this);
        }

        /// <summary>
        /// Returns the list of additional interfaces implemented by the generated class.
        /// </summary>
        /// <returns>
        /// The custom class interfaces code.
        /// </returns>
        protected override string QueryCustomInterfacesCode()
        {
            // The leading comma appends these interfaces to the base list of the generated class;
            // RunScript depends on IXamlScript being present.
            return ",Ralvatix.ObjectModel.XamlPresentation.IXamlScript, System.ComponentModel.INotifyPropertyChanged";
        }

        /// <summary>
        /// Returns the code that is placed before the code of each script handler.
        /// </summary>
        /// <returns>
        /// The code that precedes the handler code.
        /// </returns>
        protected override string QueryScriptCodeBegin()
        {
            // Each handler body is queued on the UI dispatcher at background priority, so it runs
            // after the current input is processed and not within the raising call. It assumes the
            // handler has a sender with a Name property, and that InitializeElements has set
            // _Root.
            return "_Root.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Background,(System.Threading.SendOrPostCallback)delegate {try{ OnPropertyChanged(sender.Name); ";
        }

        /// <summary>
        /// Returns the code that is placed after the code of each script handler.
        /// </summary>
        /// <returns>
        /// The code that follows the handler code.
        /// </returns>
        protected override string QueryScriptCodeEnd()
        {
            // Closes the try and the delegate opened in QueryScriptCodeBegin; an exception in a
            // handler is logged as a warning and does not reach the dispatcher.
            return "} catch(Exception ex){ Ralvatix.Tools.Logging.Log.System.TraceData(System.Diagnostics.TraceEventType.Warning, 0, ex);} }, null);";
        }

        /// <summary>
        /// Сохраняет сериализованные данные в указанный объект.
        /// </summary>
        /// <param name="serializer">
        /// Объект <see cref="Ralvatix.Tools.CustomSerialize.ICustomSerializer"/>, в который
        /// будет сериализован объект.
        /// </param>
        /// <exception cref="ArgumentNullException"> 
        /// Параметр <paramref name="serializer"/> имеет значение <see langword="null"/>.
        /// </exception>
        public override void Serialize(ICustomSerializer serializer)
        {
            base.Serialize(serializer);
            // The version is written last, matching the read in the deserializing constructor.
            serializer.Write(Version);
        }
    }
}
