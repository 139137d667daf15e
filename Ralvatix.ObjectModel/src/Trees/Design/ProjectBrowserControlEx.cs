/*
 * Wraps two tree browsers, one for project items and one for library items, in a tab control and
 * exposes the selection of whichever tab is open. The peek style decides which tabs exist, and
 * UpdateUI rebuilds the tab set, caches the open tree's node in m_selectedElement and sets
 * IsElementSelected when that node's type is assignable to one of the types to select. Tree and
 * tab changes run UpdateUI first and then raise SelectedItemChanged, so handlers read the
 * refreshed state. OnLoad restores saved tree layouts by key and pushes the stored selection into
 * the trees; SaveState writes the layouts back under the same keys.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;
using Ralvatix.ObjectModel.ProjectManaging;
using Ralvatix.Tools.UIBlocks;
using Ralvatix.Tools.ViewControllers;
using Ralvatix.Tools.ViewControllers.Trees;

namespace Ralvatix.ObjectModel.Trees.Design {
    /// <summary>
    /// Представляет аргументы события поиска объекта в дереве
    /// </summary>
    public class SelectFindEventArgs: EventArgs {
        /// <summary>
        /// Объект найденный в дереве
        /// </summary>
        public object Object { get; set; }
    }

    /// <summary>
    /// Проводник проектов и библиотек.
    /// Отображает дерево с двумя ветвями - одна для проекта, другая для библиотек.
    /// Проводник может функционировать в двух режимах - в первом отображает обе ветви проекта и библиотек, во втором - только одну ветвь (ветвь проекта).
    /// </summary>
    public partial class ProjectBrowserControlEx : UserControl {
        /// <summary>
        /// PeekBoth keeps both tabs; UpdateUI treats any style other than the two single-branch
        /// ones the same way.
        /// </summary>
        private PeekStyle m_style = PeekStyle.PeekBoth;
        /// <summary>
        /// An empty array matches nothing, so IsElementSelected stays false and SelectedElements
        /// stays empty until types are set.
        /// </summary>
        private Type[] m_typeToSelects = new Type[0];

        /// <summary>
        /// Keys under which SaveState stores and OnLoad restores each tree's layout; both methods
        /// must use the same pair.
        /// </summary>
        private const string ProjectViewerControlStateKey = "Ralvatix.ObjectModel.Trees.Design.ProjectBrowserControl.ProjectViewerControlStateKey";
        private const string LibraryViewerControlStateKey = "Ralvatix.ObjectModel.Trees.Design.ProjectBrowserControl.LibraryViewerControlStateKey";

        /// <summary>
        /// Last node seen in the open tree, or a value assigned through SelectedElement before
        /// load; OnLoad passes it to the trees.
        /// </summary>
        private object m_selectedElement = null;
        /// <summary>
        /// Re-entrancy guard for UpdateUI, since adding or removing tab pages can change the
        /// selected tab and call back into UpdateUI.
        /// </summary>
        private bool m_isInUpdateUI;
        private bool m_isElementSelected;
        /// <summary>
        /// Set while the project is closed so that selection changes in the trees are ignored.
        /// </summary>
        private bool m_projectClosed;

        /// <summary>
        /// Событие возбуждается при изменении выбираемого элемента дерева
        /// </summary>
        public event EventHandler SelectedItemChanged;

        /// <summary>
        /// Создает проводник проектов и библиотек
        /// </summary>
        public ProjectBrowserControlEx() {
            this.InitializeComponent();

            // Runs after InitializeComponent, so it overrides the designer's MultiSelect = true on
            // both trees.
            this.m_projectViewerControl.MultiSelect = false;
            this.m_librariesViewerControl.MultiSelect = false;

            this.m_projectClosed = false;

            // Static project events; the designer partial's Dispose unsubscribes both so the
            // control is not kept alive by them.
            Project.Closed += new EventHandler(this.Project_Closed);
            Project.Opened += new EventHandler(this.Project_Opened);
        }

        /// <summary>
        /// Возвращает или задает текущий стиль выбора (из проекта, из библиотек или из обоих).
        /// </summary>
        [Browsable(false)]
        public PeekStyle CurrentPeekStyle {
            get {
                return this.m_style;
            }
            set {
                // Assigning the same style skips the tab rebuild.
                if(this.m_style == value) return;
                this.m_style = value;
                this.UpdateUI();
            }
        }

        /// <summary>
        /// Возвращает или задает надпись над деревом проекта и библиотек
        /// </summary>
        public string Caption {
            get {
                return this.m_captionText.Text;
            }
            set {
                this.m_captionText.Text = value;
            }
        }

        /// <summary>
        /// Возвращает признак того, что выбран элемент одного из допустимых типов.
        /// </summary>
        [Browsable(false)]
        public bool IsElementSelected {
            get {
                return this.m_isElementSelected;
            }
        }

        /// <summary>
        /// Устанавливает или возвращает флаг, определяющий можно ли выделять несколько или только один элемент.
        /// </summary>
        [Browsable(false)]
        public bool MultiSelect {
            get {
                // Only the project tree is read; the setter keeps both trees equal.
                return this.m_projectViewerControl.MultiSelect;
            }
            set {
                this.m_projectViewerControl.MultiSelect = value;
                this.m_librariesViewerControl.MultiSelect = value;
            }
        }

        /// <summary>
        /// Возвращает или задает выбранный элемент дерева.
        /// </summary>
        [Browsable(false)]
        public object SelectedElement {
            get {
                // The tree is consulted only when nothing is cached or the cached node did not
                // match; if no type matches, the earlier value is returned unchanged.
                if(this.m_selectedElement == null || (!this.m_isElementSelected)) {
                    if(this.m_tabControl.SelectedTab == this.m_projectTabPage) {
                        if(this.m_projectViewerControl.SelectedNode != null) {
                            // The first type assignable from the node's type wins. Example: types
                            // {A} and a node of a type derived from A stores that node.
                            foreach(Type typeToSelect in this.m_typeToSelects) {
                                if(typeToSelect.IsAssignableFrom(TypeProvider.GetType(this.m_projectViewerControl.SelectedNode))) {
                                    this.m_selectedElement = this.m_projectViewerControl.SelectedNode;
                                    break;
                                }
                            }
                        }
                    }
                    if(this.m_tabControl.SelectedTab == this.m_librariesTabPage) {
                        if(this.m_librariesViewerControl.SelectedNode != null) {
                            foreach(Type typeToSelect in this.m_typeToSelects) {
                                if(typeToSelect.IsAssignableFrom(TypeProvider.GetType(this.m_librariesViewerControl.SelectedNode))) {
                                    this.m_selectedElement = this.m_librariesViewerControl.SelectedNode;
                                    break;
                                }
                            }
                        }
                    }
                }
                // Also returns a value set before the control loads, even if no tab shows it yet.
                return this.m_selectedElement;
            }
            set {
                this.m_selectedElement = value;
                // Only the open tab's tree receives the element; the other tab keeps its own node.
                if(this.m_tabControl.SelectedTab == this.m_projectTabPage) {
                    // The tree's node is assigned whenever a non-null element is given, replacing
                    // any existing selection in the open tab. The field still
                    // takes the new value, and UpdateUI may then replace it with the tree's node.
                    if(this.m_selectedElement != null) {
                        this.m_projectViewerControl.SelectedNode = this.m_selectedElement;
                    }
                }
                if(this.m_tabControl.SelectedTab == this.m_librariesTabPage) {
                    if(this.m_selectedElement != null) {
                        this.m_librariesViewerControl.SelectedNode = this.m_selectedElement;
                    }
                }
                // UpdateUI may replace the field with the tree's actual node and recomputes
                // IsElementSelected.
                this.UpdateUI();
            }
        }

        /// <summary>
        /// Возвращает список обентов.соответствующих выбранным элементам дерева.
        /// </summary>
        [Browsable(false)]
        public List<Object> SelectedElements {
            get {
                var re = new List<Object>();
                if(this.m_tabControl.SelectedTab == this.m_projectTabPage) {
                    var objs = this.m_projectViewerControl.GetSelectedObjects();
                    if(objs != null) {
                        // Keeps objects whose type is assignable to any type to select; with no
                        // types set, the list is empty.
                        re.AddRange(objs.Where(obj => this.m_typeToSelects.Any(type => type.IsAssignableFrom(TypeProvider.GetType(obj)))));
                    }
                }
                if(this.m_tabControl.SelectedTab == this.m_librariesTabPage) {
                    var objs = this.m_librariesViewerControl.GetSelectedObjects();
                    if(objs != null) {
                        re.AddRange(objs.Where(obj => this.m_typeToSelects.Any(type => type.IsAssignableFrom(TypeProvider.GetType(obj)))));
                    }
                }
                return re;
            }
        }
        /// <summary>
        /// Возвращает узел, выбранный в дереве открытой вкладки, без проверки его типа.
        /// Возвращает значение null, если ни один элемент дерева не выбран.
        /// </summary>
        [Browsable(false)]
        public object SelectedElementAsNode {
            get {
                object re = null;
                // A TabControl has one selected tab, so at most one branch runs; with no tab open
                // the result is null.
                if(this.m_tabControl.SelectedTab == this.m_projectTabPage) {
                    re = this.m_projectViewerControl.SelectedNode;
                }
                if(this.m_tabControl.SelectedTab == this.m_librariesTabPage) {
                    re = this.m_librariesViewerControl.SelectedNode;
                }
                return re;
            }
        }

        /// <summary>
        /// Возвращает выбранный элемент дерева
        /// </summary>
        [Browsable(false)]
        public TreeNodeViewControllerTag SelectedElementAsTag {
            get {
                TreeNodeViewControllerTag re = null;
                // The tag comes from the tree as is, with no filtering by the types to select.
                if(this.m_tabControl.SelectedTab == this.m_projectTabPage) {
                    re = m_projectViewerControl.SelectedItemAsTag;
                }
                if(this.m_tabControl.SelectedTab == this.m_librariesTabPage) {
                    re = m_librariesViewerControl.SelectedItemAsTag;
                }
                return re;
            }
        }

        /// <summary>
        /// Возвращает выбранные элементы дерева
        /// </summary>
        [Browsable(false)]
        public List<TreeNodeViewControllerTag> SelectedElementsAsTag {
            get {
                List<TreeNodeViewControllerTag> re = new List<TreeNodeViewControllerTag>();
                if(this.m_tabControl.SelectedTab == this.m_projectTabPage) {
                    // A null tag array from the tree yields an empty list rather than null.
                    TreeNodeViewControllerTag[] tags = this.m_projectViewerControl.SelectedItemsAsTag;
                    if(tags != null) {
                        re.AddRange(tags);
                    }
                }
                if(this.m_tabControl.SelectedTab == this.m_librariesTabPage) {
                    TreeNodeViewControllerTag[] tags = this.m_librariesViewerControl.SelectedItemsAsTag;
                    if(tags != null) {
                        re.AddRange(tags);
                    }
                }
                return re;
            }
        }

        /// <summary>
        /// Получает или задает тип элемента дерева для показа
        /// </summary>
        [Browsable(false)]
        public Type TypeToSelect {
            get {
                // Only the first of the types to select is exposed here; others set through
                // SetTypesToSelect stay hidden.
                if(this.m_typeToSelects.Length == 0) return null;
                return this.m_typeToSelects[0];
            }
            set {
                // A null value clears the list and returns before UpdateUI, so IsElementSelected
                // keeps its old value until the next refresh.
                if(value == null) {
                    this.m_typeToSelects = new Type[0];
                    return;
                }

                // An empty list gets one slot to hold the new type.
                if(this.m_typeToSelects.Length == 0) {
                    this.m_typeToSelects = new Type[1];
                }

                if(this.m_typeToSelects[0] == value) return;
                // Only the first slot is replaced. Example: types {A, B} and value C give {C, B}.
                this.m_typeToSelects[0] = value;

                this.UpdateUI();
            }
        }

        /// <summary>
        /// Возвращает типы объектов, которые можно выделить в дереве
        /// </summary>
        /// <returns>Типы объектов, которые можно выделить в дереве</returns>
        public Type[] GetTypesToSelect() {
            return this.m_typeToSelects;
        }
        public void DeselectFirstChildObject(bool isDeselect) {
            // The same flag goes to both trees so behaviour does not depend on which tab is open.
            this.m_projectViewerControl.FirstChildObjectNoSelected = isDeselect;
            this.m_librariesViewerControl.FirstChildObjectNoSelected = isDeselect;
        }

        /// <summary>
        /// Задает типы объектов, которые можно выделить в дереве
        /// </summary>
        /// <param name="value">Типы объектов, которые можно выделить в дереве</param>
        public void SetTypesToSelect(params Type[] value) {
            // Calling with no arguments passes an empty array instead of null, which reaches the
            // branch below and triggers UpdateUI.
            if(value == null) {
                this.m_typeToSelects = new Type[0];
                return;
            }
            this.m_typeToSelects = value;
            this.UpdateUI();
        }

        /// <summary>
        /// Сохраняет настройки структуры панели
        /// </summary>
        public void SaveState() {
            // Saves the layout of both trees, including the one on a hidden tab.
            TreeViewState.GetState(ProjectBrowserControlEx.ProjectViewerControlStateKey).Save(this.m_projectViewerControl.TreeBuilder.TreeView);
            TreeViewState.GetState(ProjectBrowserControlEx.LibraryViewerControlStateKey).Save(this.m_librariesViewerControl.TreeBuilder.TreeView);
        }

        private void OnLoad(object sender, EventArgs e) {
            // The trees get the types to select before their layouts are restored and before any
            // node is selected.
            this.m_librariesViewerControl.SetShowTypes(this.m_typeToSelects);
            this.m_projectViewerControl.SetShowTypes(this.m_typeToSelects);

                    TreeViewState.GetState(ProjectBrowserControlEx.ProjectViewerControlStateKey).Update(this.m_projectViewerControl.TreeBuilder.TreeView);
                    TreeViewState.GetState(ProjectBrowserControlEx.LibraryViewerControlStateKey).Update(this.m_librariesViewerControl.TreeBuilder.TreeView);

            // Only the trees of tabs that the peek style shows receive the stored element.
            if(this.CurrentPeekStyle == PeekStyle.PeekFromProject || this.CurrentPeekStyle == PeekStyle.PeekBoth) {
                this.m_projectViewerControl.SelectedNode = this.m_selectedElement;
            }
            if(this.CurrentPeekStyle == PeekStyle.PeekFromLibrary || this.CurrentPeekStyle == PeekStyle.PeekBoth) {
                this.m_librariesViewerControl.SelectedNode = this.m_selectedElement;
            }

            // Rebuilds the tabs for the current style and reads back whichever node the open tree
            // accepted.
            this.UpdateUI();
        }

        private void TabControlSelectedIndexChanged(object sender, EventArgs e) {
            // The open tab changed, so the cached element and IsElementSelected are recomputed
            // before listeners are notified.
            this.UpdateUI();
            if(this.SelectedItemChanged != null)
                this.SelectedItemChanged(this, EventArgs.Empty);
        }

        private void Project_Opened(object sender, EventArgs e) {
            // Clears the flag so tree selection changes are handled again.
            this.m_projectClosed = false;
        }

        private void Project_Closed(object sender, EventArgs e) {
            this.m_projectClosed = true;
        }
        private void OnSelectedItemChanged(object sender, EventArgs e) {
            // While the project is closed, neither the refresh nor the public event runs.
            if(this.m_projectClosed) return;
            this.UpdateUI();
            if(this.SelectedItemChanged != null)
                this.SelectedItemChanged(this, EventArgs.Empty);
        }

        private void UpdateUI() {
            // A nested call returns at once; the finally block resets the flag even if a step
            // throws.
            if(this.m_isInUpdateUI) return;
            try {
                this.m_isInUpdateUI = true;
                switch(this.CurrentPeekStyle) {
                case PeekStyle.PeekFromProject:
                // Only the project tab stays; removing the libraries tab first keeps a single
                // selected tab.
                if (this.m_tabControl.TabPages.Contains(this.m_librariesTabPage)) {
                    this.m_tabControl.TabPages.Remove(this.m_librariesTabPage);
                }
                if (!this.m_tabControl.TabPages.Contains(this.m_projectTabPage)) {
                    this.m_tabControl.TabPages.Add(this.m_projectTabPage);
                }
                break;
                case PeekStyle.PeekFromLibrary:
                if (this.m_tabControl.TabPages.Contains(this.m_projectTabPage)) {
                    this.m_tabControl.TabPages.Remove(this.m_projectTabPage);
                }
                if (!this.m_tabControl.TabPages.Contains(this.m_librariesTabPage)) {
                    this.m_tabControl.TabPages.Add(this.m_librariesTabPage);
                }
                break;
                default:
                // If either tab is missing, both are re-added with the project tab first, keeping
                // a fixed order.
                if (!this.m_tabControl.TabPages.Contains(this.m_projectTabPage) || !this.m_tabControl.TabPages.Contains(this.m_librariesTabPage)) {
                    this.m_tabControl.TabPages.Clear();
                    this.m_tabControl.TabPages.Add(this.m_projectTabPage);
                    this.m_tabControl.TabPages.Add(this.m_librariesTabPage);
                }
                break;
                }

                // Stays false when no tab, no node or no matching type is found.
                bool result = false;

                if(this.m_tabControl.SelectedTab == this.m_projectTabPage) {
                    if(this.m_projectViewerControl.SelectedNode != null) {
                        foreach(Type typeToSelect in this.m_typeToSelects) {
                            if(typeToSelect.IsAssignableFrom(TypeProvider.GetType(this.m_projectViewerControl.SelectedNode))) {
                                // The loop does not stop at the first match; any match is enough
                                // to set the flag.
                                result = true;
                            }
                        }
                        // The node is cached whether or not its type matched, so SelectedElement
                        // can hold a node of another type while IsElementSelected is false.
                        this.m_selectedElement = this.m_projectViewerControl.SelectedNode;
                    }
                }

                if(this.m_tabControl.SelectedTab == this.m_librariesTabPage) {
                    if(this.m_librariesViewerControl.SelectedNode != null) {
                        foreach(Type typeToSelect in this.m_typeToSelects) {
                            if(typeToSelect.IsAssignableFrom(TypeProvider.GetType(this.m_librariesViewerControl.SelectedNode))) {
                                result = true;
                            }
                        }
                        this.m_selectedElement = this.m_librariesViewerControl.SelectedNode;
                    }
                }

                // Only this assignment changes IsElementSelected, so its value reflects the latest
                // refresh.
                this.m_isElementSelected = result;
            } finally {
                this.m_isInUpdateUI = false;
            }
        }
    }
}
