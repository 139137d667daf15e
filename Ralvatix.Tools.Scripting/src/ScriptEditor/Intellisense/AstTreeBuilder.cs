/*
 * Builds the editor's completion tree by reflection over the given assemblies. Namespace nodes
 * hold type nodes, type nodes hold member nodes, and each node's Tag carries a NodeParameters with
 * a kind and a display string. GetTree adds every public type whose namespace is listed in the
 * usings twice: once under a node named by the full namespace, and once under a chain of nodes,
 * one per dotted segment. It then adds a "none" node holding the external arguments. GetNamespaces
 * returns a flat list of namespace names, and AddMembers fills a type node with its members and
 * sets the node's own kind.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Text;
using Ralvatix.Tools.Logging;
using Ralvatix.Tools.Scripting.Resources;

namespace Ralvatix.Tools.Scripting.ScriptEditor.Intellisense
{
    /// <summary>
    /// Дерево объектов <see cref="NodeParameters" />.
    /// </summary>
    /// <definedin file="Scripting/ScriptEditor/Intellisense/AstTreeBuilder.cs" />
    internal class AstTreeBuilder
    {
        /// <summary>
        /// Имя файла сборки, определяющей классы Krugol.
        /// </summary>
        const string KrugolAssemblyName = "Ralvatix.Krugol.dll";

        /// <summary>
        /// Возвращает дерево объектов <see cref="NodeParameters" />.
        /// </summary>
        /// <param name="assembly">Массив сборок, для которых требуется построить дерево объектов <see cref="NodeParameters" />.</param>
        /// <param name="usings">Массив параметров-ссылок, используем выражением using.</param>
        /// <param name="arguments">Словарь внешних аргументов.</param>
        /// <returns>Дерево объектов <see cref="NodeParameters" />.</returns>
        public static Node GetTree(Assembly[] assembly, string[] usings, IDictionary<string, Type> arguments)
        {
            // Maps a namespace string, either the full name or its first segment, to its node
            // directly under root, so a namespace met again reuses that node instead of getting a
            // duplicate.
            var nodes = new Hashtable();

            var usingsList = new List<string>(usings);
            var types = new List<Type>();

            foreach (Assembly asm in assembly) {
                try {
                    // If GetTypes throws, this assembly contributes no types at all; the error is
                    // logged and the remaining assemblies are still read.
                    types.AddRange(asm.GetTypes());
                }
                catch (Exception e) {
                    Ralvatix.Tools.Logging.Log.TraceError(ScriptingLog.Trace, e, null, false);
                }
            }


            var root = new Node();

            foreach (Type type in types) {
                // IsPublic is false for nested types, so only top-level public types are listed,
                // and the namespace must match a using exactly: a using of "System" does not bring
                // in "System.IO".
                if (type.Namespace != null && type.IsPublic && usingsList.Contains(type.Namespace)) {

                    Node node;

                    if (nodes.ContainsKey(type.Namespace)) {
                        node = (Node)nodes[type.Namespace];
                    }
                    else {
                        node = root.Add(type.Namespace);
                        node.Tag = new NodeParameters(NodeType.Namespace, Ralvatix.Tools.Scripting.Resources.Strings.TypeNamespace + type.Namespace);
                        nodes.Add(type.Namespace, node);
                    }

                    // When two types share a simple name in one namespace, only the first one met
                    // gets a node and members.
                    if (node.GetNode(type.Name) == null) {
                        node = node.Add(type.Name);
                        AddMembers(node, type, false);
                    }

                    // Second placement, by segments: "System.Collections.Generic" splits into
                    // "System", "Collections", "Generic".
                    var names = type.Namespace.Split('.');
                    if (names.Length != 0) {
                        // For a one-segment namespace such as "System", this is the same node
                        // created above, so the type is already present and the check below skips
                        // it.
                        if (nodes.ContainsKey(names[0])) {
                            node = (Node)nodes[names[0]];
                        }
                        else {
                            node = root.Add(names[0]);
                            node.Tag = new NodeParameters(NodeType.Namespace, Ralvatix.Tools.Scripting.Resources.Strings.TypeNamespace + names[0]);
                            nodes.Add(names[0], node);
                        }

                        int i = 0;

                        // Walks down the segments, creating any missing child; for the example
                        // above it ends at root → System → Collections → Generic, and the
                        // Collections node is tagged with the joined prefix "System.Collections".
                        while (names.Length - 1 != i) {
                            i++;
                            Node parentNode = node.GetNode(names[i]);

                            if (parentNode == null) {
                                node = node.Add(names[i]);

                                var builder = new StringBuilder();

                                for (int j = 0; j < i + 1; j++) {
                                    builder.Append(names[j] + (j != i ? "." : ""));
                                }

                                node.Tag = new NodeParameters(NodeType.Namespace, Ralvatix.Tools.Scripting.Resources.Strings.TypeNamespace + builder);
                            }
                            else {
                                node = parentNode;
                            }
                        }

                        // The type now hangs under the deepest segment node, so it can be reached
                        // both through the full-namespace node and through the segment chain.
                        if (node.GetNode(type.Name) == null) {
                            node = node.Add(type.Name);
                            AddMembers(node, type, false);
                        }
                    }

                }
            }

            // The "none" node gets no Tag itself; each argument becomes a child named by its key
            // and tagged Argument by AddMembers.
            var argumetnsRoot = root.Add("none");

            foreach (KeyValuePair<string, Type> argument in arguments) {
                AddMembers(argumetnsRoot.Add(argument.Key), argument.Value, true);
            }

            return root;
        }

        /// <summary>
        /// Построить список используемых в выражениях пространств имён.
        /// </summary>
        /// <param name="assembly">Массив сборок, с которых необходимо построить список пространств имён.</param>
        /// <returns>Возвращает список пространств имён, содержащихся в указанных сборках.</returns>
        public static Node GetNamespaces(Assembly[] assembly)
        {
            var types = new List<Type>();

            foreach (Assembly asm in assembly) {
                try {
                    types.AddRange(asm.GetTypes());
                }
                catch (Exception e) {
                    Ralvatix.Tools.Logging.Log.TraceError(ScriptingLog.Trace, e, null, false);
                }
            }

            var root = new Node();

            // Only the namespace names are kept, one level deep, without tags; the GetNode check
            // drops repeats from types sharing a namespace.
            foreach (Type type in types) {
                if (type.Namespace != null) {
                    if (root.GetNode(type.Namespace) == null) {
                        root.Nodes.Add(new Node(type.Namespace));
                    }
                }
            }

            return root;
        }

        /// <summary>
        /// Удалить начало имени пространства имён.
        /// </summary>
        /// <param name="name">Строка.</param>
        /// <returns>Возвращает строку.</returns>
        private static string ToShort(string name)
        {
            // Keeps the text after the last dot that precedes any type arguments, for example
            // "System.EventHandler" becomes "EventHandler"; a name without a dot is returned whole.
            var end = name.IndexOf('[');
            // Searching backward from the '[' skips dots inside type arguments:
            // "System.Action`1[System.String]" gives "Action`1[System.String]".
            var index = end == -1 ? name.LastIndexOf('.') : name.LastIndexOf('.', end);
            if (index == -1) {
                index = 0;
            }
            else {
                index++;
            }

            return name.Substring(index);
        }

        /// <summary>
        /// Добавить узел.
        /// </summary>
        /// <param name="treeNode">Узел.</param>
        /// <param name="type">Тип.</param>
        /// <param name="isArgument">Признак аргумента.</param>
        private static void AddMembers(Node treeNode, Type type, bool isArgument)
        {
            // Without binding flags, the reflection calls here return public instance and static
            // members, inherited ones included. Members are added in the order events, fields,
            // methods, properties.
            var events = type.GetEvents();
            for (int i = 0; i < events.Length; i++) {
                Node node = treeNode.Add(events[i].Name);

                string text = Ralvatix.Tools.Scripting.Resources.Strings.TypeEvent;
                Type evType = events[i].EventHandlerType;
                if (evType != null) {
                    text += ToShort(evType.ToString()) + " ";
                }
                // The declaring type is appended in full, unlike the shortened handler type.
                text += events[i].DeclaringType;

                node.Tag = new NodeParameters(NodeType.Event, text);
            }

            var fields = type.GetFields();
            for (int i = 0; i < fields.Length; i++) {
                if (!fields[i].IsSpecialName && fields[i].IsPublic) {
                    Node node = treeNode.Add(fields[i].Name);
                    node.Tag = new NodeParameters(NodeType.Field, Ralvatix.Tools.Scripting.Resources.Strings.TypeField + ToShort(fields[i].FieldType.ToString()) + " " + fields[i].DeclaringType.FullName);
                }
            }

            var methods = type.GetMethods();
            for (int i = 0; i < methods.Length; i++) {
                // For types from the Krugol module file, instance methods are skipped and only
                // static methods are listed.
                if (type.Module.Name == KrugolAssemblyName && !methods[i].IsStatic)
                    continue;

                // IsSpecialName filters out property accessors, event add/remove methods and
                // operators, which are already shown through their properties and events or are
                // not meant to be called by name.
                if (!methods[i].IsSpecialName && methods[i].IsPublic) {
                    Node node;
                    var def = false;
                    // Overloads share one node: the first one creates the node and its tag, and
                    // each later one appends a line to that tag's text.
                    if ((node = treeNode.GetNode(methods[i].Name)) == null) {
                        node = treeNode.Add(methods[i].Name);
                        def = true;
                    }

                    var pars = methods[i].GetParameters();
                    var builder = new StringBuilder();
                    for (int j = 0; j < pars.Length; j++) {
                        if (j != 0) {
                            builder.Append(", ");
                        }

                        // Parameter types are written with their full names, unlike the shortened
                        // field and property types.
                        builder.Append(pars[j].ParameterType);
                        builder.Append(" ");
                        builder.Append(pars[j].Name);
                    }

                    if (pars.Length == 0) {
                        builder.Append(Ralvatix.Tools.Scripting.Resources.Strings.NoParams);
                    }
                    else {
                        // With parameters, the text reads "(System.Int32 x):", so a method
                        // displays as "System.Void Foo(System.Int32 x):"; without parameters, the
                        // NoParams text is used instead.
                        builder.Insert(0, "(");
                        builder.Append("):");
                    }

                    if (def) {
                        node.Tag = new NodeParameters(NodeType.Method, Ralvatix.Tools.Scripting.Resources.Strings.TypeMethod + methods[i].ReturnType + " " + methods[i].Name + builder);
                    }
                    else {
                        // If an event or field of this type already used the name, the overload
                        // line is appended to that member's tag, and the node keeps the earlier
                        // kind.
                        var parameters = (NodeParameters)node.Tag;
                        parameters.ParameterString += Environment.NewLine + methods[i].ReturnType + " " + methods[i].Name + builder;
                    }
                }
            }

            var properties = type.GetProperties();
            for (int i = 0; i < properties.Length; i++) {
                Node node = treeNode.Add(properties[i].Name);
                node.Tag = new NodeParameters(NodeType.Property, Ralvatix.Tools.Scripting.Resources.Strings.TypeProperty + ToShort(properties[i].PropertyType.ToString()) + " " + properties[i].DeclaringType);
            }

            // The first matching test wins. The argument flag overrides the real kind. Delegates
            // are classes, so they are tested before IsClass. Interfaces are abstract, so they are
            // tested before IsAbstract. Enums are value types, so they are tested before
            // IsValueType.
            if (isArgument) {
                treeNode.Tag = new NodeParameters(NodeType.Argument, Ralvatix.Tools.Scripting.Resources.Strings.TypeArgument + type.FullName);
            }
            else if (type.IsSubclassOf(typeof(Delegate))) {
                treeNode.Tag = new NodeParameters(NodeType.Delegate, Ralvatix.Tools.Scripting.Resources.Strings.TypeDelegate + type.FullName);
            }
            else if (type.IsInterface) {
                treeNode.Tag = new NodeParameters(NodeType.Interface, Ralvatix.Tools.Scripting.Resources.Strings.TypeInterface + type.FullName);
            }
            else if (type.IsClass || type.IsAbstract) {
                treeNode.Tag = new NodeParameters(NodeType.Class, Ralvatix.Tools.Scripting.Resources.Strings.TypeClass + type.FullName);
            }
            else if (type.IsEnum) {
                treeNode.Tag = new NodeParameters(NodeType.Enum, Ralvatix.Tools.Scripting.Resources.Strings.TypeEnum + type.FullName);
            }
            else if (type.IsValueType) {
                treeNode.Tag = new NodeParameters(NodeType.Struct, Ralvatix.Tools.Scripting.Resources.Strings.TypeStruct + type.FullName);
            }
        }
    }
}
