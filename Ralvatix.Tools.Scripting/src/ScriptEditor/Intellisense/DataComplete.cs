using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Threading;
using Ralvatix.Tools.Logging;

namespace Ralvatix.Tools.Scripting.ScriptEditor.Intellisense {
    /// <summary>
    /// Класс содержащий сведения о доступных типах и выражениях для языка Krugol.
    /// </summary>
    /// <definedin file="Scripting/ScriptEditor/Intellisense/DataComplete.cs" />
    internal class DataComplete {
        /// <summary>
        /// Список типов.
        /// </summary>
        private Node m_namespaces;

        /// <summary>
        /// Дерево объектов <see cref="NodeParameters" />.
        /// </summary>
        private Node m_AST_Tree;

        /// <summary>
        /// Признак загрузки типов.
        /// </summary>
        private bool m_isListLoad;

        /// <summary>
        /// Массив библиотек по умолчанию.
        /// </summary>
        private string[] m_references;

        /// <summary>
        /// Массив всех доступных объектов.
        /// </summary>
        private string[] m_allTypes;

        /// <summary>
        /// Массив блиотек.
        /// </summary>
        private string[] m_assembles;

        /// <summary>
        /// Массив массивов постоптных библиотек скриптового языка.
        /// </summary>
        private IList<byte[]> m_assemblesBytes;

        /// <summary>
        /// Словарь внешних аргументов.
        /// </summary>
        private readonly IDictionary<string, Type> m_arguments;

        /// <summary>
        /// Объект синхронизации загрузки типов.
        /// </summary>
        private readonly object m_loadLock = new object();

        /// <summary>
        /// Номер текущей загрузки типов.
        /// </summary>
        private int m_loadVersion;

        /// <summary>
        /// Конструктор класса <see cref="DataComplete" />.
        /// </summary>
        /// <param name="referencesList">Массив библиотек по умолчанию.</param>
        /// <param name="assembles">Массив библиотек.</param>
        /// <param name="binAssembles">Массив массивов постоптных библиотек скриптового языка.</param>
        /// <param name="arguments">Словарь внешних аргументов.</param>
        public DataComplete(string[] referencesList, string[] assembles, IList<byte[]> binAssembles, IDictionary<string, Type> arguments) {
            this.m_AST_Tree = new Node();
            this.m_arguments = arguments;
            this.m_allTypes = new string[0];
            this.m_namespaces = new Node();
            this.SetReferences(referencesList, assembles, binAssembles);
        }

        /// <summary>
        /// Метод устанавливает массив библиотек по умолчанию <see cref="m_references" /> и массив
        /// библиотек <see cref="m_assembles" /> и загружает сведения о типах.
        /// </summary>
        /// <param name="referencesList">Массив библиотек по умолчанию.</param>
        /// <param name="assembles">Массив библиотек.</param>
        /// <param name="binAssembles">Массив массивов постоптных библиотек скриптового языка.</param>
        public void SetReferences(string[] referencesList, string[] assembles, IList<byte[]> binAssembles) {
            // "System" and "mscorlib" are always appended, so they are present even when the lists
            // given are empty; a duplicate entry can result.
            var referencesCol = new List<string>(referencesList) {"System"};
            var assemblesCol = new List<string>(assembles) {"mscorlib"};
            var assemblesBytesCol = new List<byte[]>(binAssembles);

            lock(this.m_loadLock) {
                this.m_references = referencesCol.ToArray();
                this.m_assembles = assemblesCol.ToArray();
                this.m_assemblesBytes = assemblesBytesCol;
                this.m_loadVersion++;

                // The flag is cleared before the thread starts, so lookups return the "Loading"
                // placeholder until the new tree is ready.
                this.m_isListLoad = false;
            }

            // The background thread does not keep the process alive. Each call starts a new
            // thread, and the fields it writes are also read by the UI thread.
            var loadThread = new Thread(this.LoadTypeInfo) { IsBackground = true };
            loadThread.Start();
        }

        /// <summary>
        /// Метод возвращает дерево типов, соответсвующее строке <see cref="string" />.
        /// </summary>
        /// <param name="text">Строка <see cref="string" />, для которой необходимо получить
        /// дерево типов.</param>
        /// <param name="currentIndex">Индекс в строке <see cref="string" />, выше которого
        /// более не обрабатывается символы.</param>
        /// <returns>Возвращает дерево типов.</returns>
        public Node[] GetType(string text, int currentIndex) {
            // While types are loading, a single placeholder node named "Loading" is returned
            // instead of the tree.
            if(!m_isListLoad) {
                return new[] { new Node("Loading") };
            }

            if(text.Length > 0) {
                var parser = new SimpleParser(m_allTypes);
                var typeStr = parser.GetType(text, currentIndex);
                if(!string.IsNullOrEmpty(typeStr)) {
                    var parameters = FindNode(typeStr, m_AST_Tree.Nodes);
                    if(parameters != null) {
                        return new[] { parameters };
                    }
                }
            }

            // When no type is resolved from the text, the top-level nodes are returned as the
            // completion list.
            var treeNodeList = new List<Node>();

            foreach(Node node in m_AST_Tree.Nodes) {
                treeNodeList.Add(node);
            }

            var treeNodes = new Node[treeNodeList.Count];
            treeNodeList.CopyTo(treeNodes);

            return treeNodes;
        }

        /// <summary>
        /// Метод возвращает список типов.
        /// </summary>
        /// <returns>Возвращает список типов.</returns>
        public Node GetNamespaces() {
            return m_namespaces;
        }

        /// <summary>
        /// Метод возвращает строку с описанием доступных выражений процедур и функций.
        /// </summary>
        /// <param name="word">Выражение.</param>
        /// <returns>Возвращает строку с описанием выражения.</returns>
        public string GetToolTip(string word) {

            var toolTip = string.Empty;

            var parameters = FindNode(word, m_AST_Tree.Nodes);

            if(parameters != null) {
                var info = (NodeParameters)parameters.Tag;

                if(info != null) {
                    toolTip = info.ParameterString;
                }
            }

            return toolTip;
        }

        /// <summary>
        /// Возвращает заметки о методе.
        /// </summary>
        /// <param name="text">Строка, для которой необходимо сформировать массив текста заметок
        /// метода.</param>
        /// <param name="currentIndex">Индекс в строке, выше которого символы не обрабатываются.</param>
        /// <returns>Возвращает массив строк, содержащих текст заметок метода.</returns>
        public string[] GetMethodInfo(string text, int currentIndex) {

            if(!m_isListLoad) {
                return new[] { "Loading" };
            }

            var infoList = new List<string>();

            if(text.Length > 0)
            {
                var parser = new SimpleParser(m_allTypes);

                string method;
                var typeStr = parser.GetType(text, currentIndex, out method);

                if(!string.IsNullOrEmpty(typeStr)) {
                    var parameters = FindNode(typeStr, m_AST_Tree.Nodes);

                    if(parameters != null) {
                        foreach(Node node in parameters.Nodes) {
                            // Collects every method node with the given name. Overloads are merged
                            // into one node, so normally a single string is returned, with one
                            // line per overload.
                            if(((NodeParameters)node.Tag).NodeType == NodeType.Method && node.Text == method) {
                                infoList.Add(((NodeParameters)node.Tag).ParameterString);
                            }
                        }
                        // A resolved type with no matching method yields an empty array, not the
                        // fallback below.
                        return infoList.ToArray();
                    }
                }
            }

            return new string[0];
        }

        /// <summary>
        /// Метод возвращает узел с указанным путём и типом узла.
        /// </summary>
        /// <param name="path">Полное имя типа, находящегося в одном из узлов.</param>
        /// <param name="treeNodes">Дерево типов.</param>
        /// <param name="nodeType">Тип узла.</param>
        /// <returns>Возвращает узел объекта, имя которого совпадает с
        /// <paramref name="path" />.</returns>
        private static Node FindNode(string path, IList<Node> treeNodes, NodeType nodeType) {
            var under_path = string.Empty;
            var up_path = path;
            // Example: "System.Text" matches "System" at this level and then looks for "Text"
            // among that node's children.
            var i = path.IndexOf('.');
            if(i != -1) {
                under_path = path.Substring(i + 1);
                up_path = path.Substring(0, i);
            }

            for(int j = 0; j < treeNodes.Count; j++) {
                if(treeNodes[j].Text == up_path) {
                    if(under_path != string.Empty) {
                        return FindNode(under_path, treeNodes[j].Nodes, nodeType);
                    }
                    if(treeNodes[j].Tag is NodeParameters parameters && parameters.NodeType == nodeType) {
                        return treeNodes[j];
                    }
                }
            }

            // If there is no match at this level, the whole path is searched again under every
            // child, so the search is depth-first over the entire tree.
            for(int sum = 0; sum < treeNodes.Count; sum++) {
                var findNode = FindNode(path, treeNodes[sum].Nodes, nodeType);
                if(findNode != null) {
                    return findNode;
                }
            }

            return null;
        }

        /// <summary>
        /// Метод возвращает узел с указанным путём, перебирая типы узлов.
        /// </summary>
        /// <param name="path">Полное имя типа, находящегося в одном из узлов.</param>
        /// <param name="treeNodes">Дерево типов.</param>
        /// <returns>Возвращает узел объекта, имя которого совпадает с
        /// <paramref name="path" />.</returns>
        private static Node FindNode(string path, IList<Node> treeNodes) {

            // The order decides priority when several node kinds share a name: namespaces win over
            // arguments, and arguments over classes.
            var node = FindNode(path, treeNodes, NodeType.Namespace);
            node = node ?? FindNode(path, treeNodes, NodeType.Argument);
            node = node ?? FindNode(path, treeNodes, NodeType.Class);
            node = node ?? FindNode(path, treeNodes, NodeType.Struct);
            node = node ?? FindNode(path, treeNodes, NodeType.Enum);
            node = node ?? FindNode(path, treeNodes, NodeType.Event);
            node = node ?? FindNode(path, treeNodes, NodeType.Delegate);
            node = node ?? FindNode(path, treeNodes, NodeType.Interface);
            node = node ?? FindNode(path, treeNodes, NodeType.Field);
            node = node ?? FindNode(path, treeNodes, NodeType.Property);
            node = node ?? FindNode(path, treeNodes, NodeType.Method);

            return node;
        }

        /// <summary>
        /// Метод заполняет массив строк <see cref="m_allTypes" /> перечнем доступных типов.
        /// </summary>
        private void GetAllTypes() {
            var list = new List<string>();

            // Only the second level is collected: types under root-level namespace nodes and
            // members of argument nodes, by their short names.
            if(m_AST_Tree.Nodes.Count > 0) {
                foreach(Node node in m_AST_Tree.Nodes) {
                    foreach(Node node2 in node.Nodes) {
                        if(node2.Tag is NodeParameters) {
                            list.Add(node2.Text);
                        }
                    }
                }
            }

            m_allTypes = new string[list.Count];
            list.CopyTo(m_allTypes);
        }

        /// <summary>
        /// Метод загружает сведения о типах, доступных для языка.
        /// </summary>
        private void LoadTypeInfo() {
            // Applies the host's language to this thread, so the resource strings used in tooltips
            // are read in that language.
            Ralvatix.Tools.HostFramework.HostConfiguration.Instance
                .ApplyLanguageToThread();

            int version;
            string[] assembles;
            string[] references;
            IList<byte[]> assemblesBytes;
            lock(this.m_loadLock) {
                version = this.m_loadVersion;
                assembles = this.m_assembles;
                references = this.m_references;
                assemblesBytes = this.m_assemblesBytes;
            }

            Node tree = null;
            Node namespaces = null;

            var assemblyList = new List<Assembly>();

            if(assembles.Length != 0 || assemblesBytes.Count > 0) {

                for(int i = 0; i < assembles.Length; i++) {
                    Assembly assembly = null;
                    try {
                        assembly = Assembly.Load(assembles[i]);
                    }
                    catch(Exception e) {
                        ScriptingLog.Trace.TraceData(System.Diagnostics.TraceEventType.Warning, 0, e);
                    }

                    // Duplicate assemblies are skipped, and a name that fails to load is logged
                    // and ignored.
                    if(assembly != null && !assemblyList.Contains(assembly)) {
                        assemblyList.Add(assembly);
                    }
                }

                foreach(byte[] asm in assemblesBytes) {
                    Assembly assembly = null;
                    try {
                        assembly = Assembly.Load(asm);
                    }
                    catch(Exception e) {
                        ScriptingLog.Trace.TraceData(System.Diagnostics.TraceEventType.Warning, 0, e);
                    }

                    if(assembly != null && !assemblyList.Contains(assembly)){
                        assemblyList.Add(assembly);
                    }
                }

                var assemblies = new Assembly[assemblyList.Count];
                assemblyList.CopyTo(assemblies);

                // When no assembly loads, the tree from the constructor is kept; the namespace
                // list is still rebuilt, but it comes out empty.
                if(assemblies.Length != 0) {
                    tree = AstTreeBuilder.GetTree(assemblies, references, this.m_arguments);
                }

                namespaces = AstTreeBuilder.GetNamespaces(assemblies);
            }

            lock(this.m_loadLock) {
                if(version != this.m_loadVersion) {
                    return;
                }

                if(tree != null) {
                    this.m_AST_Tree = tree;
                }

                if(namespaces != null) {
                    this.m_namespaces = namespaces;
                }

                this.GetAllTypes();

                // Set last, after the tree and the type list are assigned, so lookups wait until the
                // load has finished.
                this.m_isListLoad = true;
            }
        }
    }
}
