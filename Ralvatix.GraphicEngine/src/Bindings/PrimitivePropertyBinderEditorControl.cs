/*
 * A WinForms control that lets the user pick one property of a primitive from a mnemoscheme tree
 * and turn it into a PrimitivePropertyBinder. Initialize must run first, because it builds the
 * child controls and hooks tree selection. Setting Context then fills the tree from the context
 * primitive's mnemoscheme. Selecting a node puts a builder wrapper into the property grid and
 * updates HintPath, which raises HintPathChanged. CreateBinder turns that wrapper into a locator
 * and a new binder. Setting Binder does the reverse, feeding the tree and HintPath from an
 * existing binder. Tree state and splitter position are kept through TreeViewState and the
 * configuration element.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Ralvatix.GraphicEngine.Design;
using Ralvatix.GraphicEngine.Resources;
using Ralvatix.Tools;
using Ralvatix.Tools.Binding;
using Ralvatix.Tools.HostFramework;
using Ralvatix.Tools.PropertyGridCustomize;
using Ralvatix.Tools.UIBlocks;

namespace Ralvatix.GraphicEngine.Bindings
{
    [EditorSortIndex(1)]
    public class PrimitivePropertyBinderEditorControl : UserControl, IObjectBinderEditor
    {
        #region Constants
        /// <summary>
        /// The same key is used by SaveState and OnLoad, so the tree state saved by one instance is
        /// restored by the next one.
        /// </summary>
        private const string PrimitivePropertyBinderEditorControlStateKey = "Ralvatix.ObjectModel.Binding.Design.PrimitivePropertyBinderEditorControl";
        #endregion

        #region Fields
        private System.ComponentModel.Container components = null;
        /// <summary>
        /// Loaded once per control. BinderIcon makes a fresh bitmap from these icons on each read.
        /// </summary>
        private readonly System.Drawing.Icon m_OKIcon = LR.GetIcon("Ok_small.ico");
        private readonly System.Drawing.Icon m_errorIcon = LR.GetIcon("exclamation_small.ico");
        private System.Windows.Forms.Panel m_leftPanel;
        private PrimitivesTree m_primitiveTree;
        private System.Windows.Forms.Splitter m_splitter;
        private System.Windows.Forms.Panel m_rightPanel;
        private System.Windows.Forms.PropertyGrid m_binderBuilderGrid;
        private PrimitivePropertyBinder m_binder;
        private object m_context;
        /// <summary>
        /// Makes Initialize idempotent, so the child controls are built and the AfterSelect handler
        /// is attached once.
        /// </summary>
        private bool m_isInitialized = false;
        private bool m_isReadOnly;
        private string m_hintPath = string.Empty;
        #endregion

        #region Events

        public event PropertyChangedEventHandler HintPathChanged;
        #endregion

        #region ConfigurationEvents
        /// <summary>
        /// Saves the tree state under the shared key. It uses m_primitiveTree, so Initialize must
        /// have been called.
        /// </summary>
        public void SaveState()
        {
            TreeViewState treeViewState = TreeViewState.GetState(PrimitivePropertyBinderEditorControlStateKey);
            treeViewState.Save(m_primitiveTree.TreeView);
        }

        #endregion

        #region Constructors

        #endregion

        #region ConfigurationSupport

        /// <summary>
        /// Carries only the control Id and the splitter position; LoadConfigurationElement reads
        /// back just the splitter position.
        /// </summary>
        public ConfigurationElementWithCachedProperties GetConfigurationElement()
        {
            return new ObjectBindingControlConfigurationElement()
              {
                  ControlId = Id,
                  MainSplitterDistance = m_splitter.SplitPosition
              };
        }

        public void LoadConfigurationElement(
          ConfigurationElementWithCachedProperties element)
        {
            // A null element or an element of another type leaves the splitter where it is.
            if (element != null)
            {
                if (element is ObjectBindingControlConfigurationElement)
                {
                    ObjectBindingControlConfigurationElement controlElement =
                      (ObjectBindingControlConfigurationElement)element;
                    m_splitter.SplitPosition = controlElement.MainSplitterDistance;
                }
            }
        }

        #endregion

        #region Properties


        public override string Text
        {
            get
            {
                return Ralvatix.GraphicEngine.Resources.Strings.Mnemoscheme;
            }
        }

        public ObjectBinder Binder
        {
            get
            {
                return m_binder;
            }
            set
            {
                // Any binder that is not a PrimitivePropertyBinder throws InvalidCastException.
                // Null is accepted, and OnBinderChanged then clears HintPath.
                m_binder = (PrimitivePropertyBinder)value;
                OnBinderChanged();
            }
        }

        public object Context
        {
            get
            {
                return m_context;
            }
            set
            {
                m_context = value;

                // Redrawing is suspended while the tree is refilled; the finally block makes
                // EndUpdate run even if reading the mnemoscheme throws.
                m_primitiveTree.TreeView.BeginUpdate();
                try
                {
                    Primitive primitive = value as Primitive;
                    if (primitive != null)
                    {
                        // The cast requires the mnemoscheme's OwnerObject to implement INamed. A
                        // context that is not a Primitive empties the tree. Neither branch touches
                        // the binder or HintPath.
                        m_primitiveTree.PresentationName = ((INamed)primitive.Mnemoscheme.OwnerObject).Name;
                        m_primitiveTree.Mnemoscheme = primitive.Mnemoscheme;
                    }
                    else
                    {
                        m_primitiveTree.Mnemoscheme = null;
                    }
                }
                finally
                {
                    m_primitiveTree.TreeView.EndUpdate();
                }
            }
        }

        public Bitmap BinderIcon
        {
            get
            {
                // No hint path means nothing has been chosen yet, so no icon is shown.
                if (m_hintPath.Length == 0)
                {
                    return null;
                }
                else
                {
                    // Shows the error icon only if three things hold: a binder exists, the grid is
                    // not holding a builder for a freshly selected property, and the binder's
                    // locator does not resolve in the current context. For example, once a tree
                    // node is selected, the grid holds a wrapper and the OK icon appears even if
                    // the old binder is broken.
                    if (m_binder != null &&
                        !(m_binderBuilderGrid.SelectedObject is PrimitivePropertyBinderBuilderCustomTypeDescriptorWrapper) &&
                        !m_binder.Locator.CheckValid(m_context))
                    {
                        return m_errorIcon.ToBitmap();
                    }
                    else
                    {
                        return m_OKIcon.ToBitmap();
                    }
                }
            }
        }

        public bool IsReadOnly
        {
            get
            {
                return m_isReadOnly;
            }
            set
            {
                m_isReadOnly = value;
            }
        }

        public Control Control
        {
            get { return this; }
        }

        public Guid Id
        {
            get
            {
                // The value is fixed, so every instance reports the same Id. That lets the saved
                // configuration element be matched to this editor.
                return new Guid("{ABD62869-6E71-4c21-B61B-26C2F6DDE263}");
            }
        }

        public string HintPath
        {
            get
            {
                return m_hintPath;
            }
            set
            {
                // HintPathChanged is raised on every assignment, even when the value does not
                // change.
                m_hintPath = value;
                OnHintPathChanged();
            }
        }

        /// <summary>
        /// Stored only for callers; nothing in this control reads it.
        /// </summary>
        public Type ObjectBinderType
        {
            get;
            set;
        }

        public Type ValidLocatorContextType
        {
            get
            {
                return typeof(Primitive);
            }
        }

        #endregion

        #region IObjectBinderEditor Members

        /// <summary>
        /// Returns None after showing a message when the grid holds no builder wrapper, for example
        /// when nothing is selected or the selection had an empty property bag. Otherwise it builds
        /// a locator from the wrapper's primitive, property name and path type for the current
        /// context, and stores the created binder in m_binder. OnBinderChanged is not called, so
        /// HintPath keeps the value set by the tree selection.
        /// </summary>
        public DialogResult CreateBinder()
        {
            PrimitivePropertyBinderBuilderCustomTypeDescriptorWrapper binderBuilder =
              m_binderBuilderGrid.SelectedObject as PrimitivePropertyBinderBuilderCustomTypeDescriptorWrapper;
            if (binderBuilder == null)
            {
                MessageBox.Show(Resources.Strings.ArgumentInvalidType, this.Name, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                return DialogResult.None;
            }

            PrimitivePropertyBinderBuilder unwrappedObject = (PrimitivePropertyBinderBuilder)binderBuilder.Unwrap;

            unwrappedObject.Locator = PrimitivePropertyLocator.Create(binderBuilder.Primitive, binderBuilder.PropertyName, m_context, binderBuilder.PathType);

            m_binder = (PrimitivePropertyBinder)unwrappedObject.Create();

            return DialogResult.OK;
        }

        #endregion

        #region Methods

        /// <summary>
        /// Must run before Context, Binder, SaveState or OnLoad are used, since all of them reach
        /// m_primitiveTree, which is created here.
        /// </summary>
        public void Initialize()
        {
            if (!m_isInitialized)
            {
                InitializeComponent();
                m_primitiveTree.TreeView.AfterSelect += TreeView_AfterSelect;
                m_isInitialized = true;
            }
        }

        #endregion

        #region Overrides

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }

                // Detaches the handler attached in Initialize.
                m_primitiveTree.TreeView.AfterSelect -= TreeView_AfterSelect;
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Restores the saved tree state, then re-runs OnBinderChanged so that a binder assigned
        /// before the control was shown appears in the tree and HintPath.
        /// </summary>
        protected override void OnLoad(EventArgs e)
        {
            TreeViewState treeViewState = TreeViewState.GetState(PrimitivePropertyBinderEditorControlStateKey);
            treeViewState.Update(m_primitiveTree.TreeView);

            OnBinderChanged();
        }

        /// <summary>
        /// With no binder, only HintPath is cleared. Otherwise the locator is resolved in the
        /// current context. If it finds a primitive, the tree gets a bag holding that primitive and
        /// the binder's property name. If it finds nothing, the tree's previous bag stays. HintPath
        /// comes from the locator in both cases.
        /// </summary>
        protected virtual void OnBinderChanged()
        {
            if (m_binder == null)
            {
                HintPath = string.Empty;
                return;
            }

            Primitive locatedPrimitive = m_binder.Locator.Find(m_context) as Primitive;
            if (locatedPrimitive != null)
            {
                m_primitiveTree.PrimitivePropertyBag = new PrimitivePropertyBag(locatedPrimitive, ((PrimitivePropertyLocator)m_binder.Locator).PropertyName);
            }

            HintPath = m_binder.Locator.GetHintPath(m_context);
        }

        protected virtual void OnHintPathChanged()
        {
            if (HintPathChanged != null)
            {
                HintPathChanged(this, new PropertyChangedEventArgs("HintPath"));
            }
        }

        #endregion

        #region Private

        /// <summary>
        /// Only the first entry of the tree's bag is used: a bag of three pairs yields a builder
        /// and hint path for index 0 alone. The hint path has the form FullName[Property]. An empty
        /// bag clears the grid and HintPath, so CreateBinder then refuses.
        /// </summary>
        private void TreeView_AfterSelect(object sender, TreeViewEventArgs e)
        {
            if (m_primitiveTree.PrimitivePropertyBag.Count > 0)
            {
                m_binderBuilderGrid.SelectedObject = PrimitivePropertyBinderBuilderCustomTypeDescriptorWrapper.Create(
                  m_binder,
                  m_primitiveTree.PrimitivePropertyBag.GetPrimitive(0),
                  m_primitiveTree.PrimitivePropertyBag.GetProperty(0),
                  m_context,
                  m_isReadOnly);

                HintPath = PrimitivePropertyLocator.GetHintPathFromItem(m_primitiveTree.PrimitivePropertyBag.GetPrimitive(0), m_primitiveTree.PrimitivePropertyBag.GetProperty(0));
            }
            else
            {
                m_binderBuilderGrid.SelectedObject = null;
                HintPath = string.Empty;
            }
        }

        #endregion

        #region Designer Support

        /// <summary>
        /// Инициализация элементов 
        /// </summary>
        private void InitializeComponent()
        {
            this.m_leftPanel = new System.Windows.Forms.Panel();
            this.m_primitiveTree = new PrimitivesTree();
            this.m_splitter = new System.Windows.Forms.Splitter();
            this.m_rightPanel = new System.Windows.Forms.Panel();
            this.m_binderBuilderGrid = new System.Windows.Forms.PropertyGrid();
            this.m_leftPanel.SuspendLayout();
            this.m_rightPanel.SuspendLayout();
            this.SuspendLayout();
            // 
            // m_leftPanel
            // 
            this.m_leftPanel.Controls.Add(this.m_primitiveTree);
            this.m_leftPanel.Dock = System.Windows.Forms.DockStyle.Left;
            this.m_leftPanel.Location = new System.Drawing.Point(0, 0);
            this.m_leftPanel.Name = "m_leftPanel";
            this.m_leftPanel.Size = new System.Drawing.Size(208, 400);
            this.m_leftPanel.TabIndex = 0;
            // 
            // m_primitiveTree
            // 
            this.m_primitiveTree.Dock = System.Windows.Forms.DockStyle.Fill;
            this.m_primitiveTree.IsPropertyVisible = true;
            this.m_primitiveTree.Location = new System.Drawing.Point(0, 0);
            this.m_primitiveTree.Mnemoscheme = null;
            this.m_primitiveTree.Name = "m_primitiveTree";
            this.m_primitiveTree.Size = new System.Drawing.Size(208, 400);
            this.m_primitiveTree.TabIndex = 0;
            // 
            // m_splitter
            // 
            this.m_splitter.Location = new System.Drawing.Point(208, 0);
            this.m_splitter.Name = "m_splitter";
            this.m_splitter.Size = new System.Drawing.Size(5, 400);
            this.m_splitter.TabIndex = 1;
            this.m_splitter.TabStop = false;
            // 
            // m_rightPanel
            // 
            this.m_rightPanel.Controls.Add(this.m_binderBuilderGrid);
            this.m_rightPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.m_rightPanel.Location = new System.Drawing.Point(213, 0);
            this.m_rightPanel.Name = "m_rightPanel";
            this.m_rightPanel.Size = new System.Drawing.Size(283, 400);
            this.m_rightPanel.TabIndex = 2;
            // 
            // m_binderBuilderGrid
            // 
            this.m_binderBuilderGrid.CommandsVisibleIfAvailable = true;
            this.m_binderBuilderGrid.Cursor = System.Windows.Forms.Cursors.HSplit;
            this.m_binderBuilderGrid.Dock = System.Windows.Forms.DockStyle.Fill;
            this.m_binderBuilderGrid.LargeButtons = false;
            this.m_binderBuilderGrid.LineColor = System.Drawing.SystemColors.ScrollBar;
            this.m_binderBuilderGrid.Location = new System.Drawing.Point(0, 0);
            this.m_binderBuilderGrid.Name = "m_binderBuilderGrid";
            this.m_binderBuilderGrid.Size = new System.Drawing.Size(283, 400);
            this.m_binderBuilderGrid.TabIndex = 6;
            this.m_binderBuilderGrid.Text = "PropertyGrid";
            this.m_binderBuilderGrid.ViewBackColor = System.Drawing.SystemColors.Window;
            this.m_binderBuilderGrid.ViewForeColor = System.Drawing.SystemColors.WindowText;
            // 
            // PrimitivePropertyBinderEditorControl
            // 
            this.Controls.Add(this.m_rightPanel);
            this.Controls.Add(this.m_splitter);
            this.Controls.Add(this.m_leftPanel);
            this.Name = "PrimitivePropertyBinderEditorControl";
            this.Size = new System.Drawing.Size(496, 400);
            this.m_leftPanel.ResumeLayout(false);
            this.m_rightPanel.ResumeLayout(false);
            this.ResumeLayout(false);

        }
        #endregion
    }
}
