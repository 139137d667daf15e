/*
 * Shows a wizard page where each mnemoscheme of a host tree node is matched to scene mnemoschemes
 * of a transform source node, and then places the chosen scenes on the host's child mnemoschemes.
 * The constructor stores the two nodes and copies the relation list, and Init builds one row
 * builder per host mnemoscheme, adding a default relation where none exists. It binds the builders
 * to the grid through a BindingSource. Clicking a right-hand cell opens a RelationInfoControl in a
 * floating panel, and each value change there writes the row's relation back into the working
 * list. On Next or Ok, Verify builds relations for the host child nodes and creates scene
 * primitives on each host mnemoscheme inside one undo transaction with a progress display,
 * collecting and logging errors instead of throwing them.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;

using Ralvatix.Tools.Utilities;
using Ralvatix.GraphicEngine;
using Ralvatix.Tools.UIBlocks;
using Ralvatix.Tools.UIBlocks.Wizard;
using Ralvatix.ObjectModel.PresentationManaging;
using Ralvatix.ObjectModel.Trees;
using Ralvatix.Tools.UndoServices;
using Ralvatix.Tools.Logging;
using Ralvatix.SCADA.Core.Wizards.LibraryWizard.DataGridViewControls;
using System.Drawing;
using System.Linq;
using Ralvatix.SCADA.Core.Mnemoschemes;
using Ralvatix.Tools.BindingDataSource;

namespace Ralvatix.SCADA.Core.Wizards.LibraryWizard
{
    /// <summary>
    /// Wizard page control that hands itself to the wizard through Control and publishes the edited
    /// relation lists through two read-only properties.
    /// </summary>
    public class SelectSceneMnemoschemeControl : UserControl, IWizardPage
	{
		#region Constants

        /// <summary>
        /// One help topic key, used both to set up the HelpProvider in LoadControls and to show
        /// help in LoadHelpTopic.
        /// </summary>
        private const String HelpTopic = "WizardPageTuningScenes";

		#endregion 

		#region Fields

        /// <summary>
        /// Pop-up tooltip that the mouse-move handler fills with the Info text of the right-hand
        /// column, auto-hiding after 3000 ms.
        /// </summary>
        private ToolTip m_infoTooltip;
        /// <summary>
        /// Preview that the mouse-move handler points at the host mnemoscheme of the hovered
        /// left-hand cell.
        /// </summary>
        private ThumbnailPreview m_thumbnailPreview;
        private TaggedObjectHolderTreeNode m_HostParentNode;
        private TaggedObjectHolderTreeNode m_TransformSourceNode;
        /// <summary>
        /// Working copy of the relations. Init inserts defaults for host mnemoschemes that lack
        /// one, and SetRelation replaces entries in place keyed by host mnemoscheme.
        /// </summary>
        private IList<MnemoschemeScenesRelation> m_TransformSourceRelations;
        /// <summary>
        /// Starts empty and is refilled only by Verify, on Next or Ok, when child nodes were
        /// supplied.
        /// </summary>
        private IList<MnemoschemeScenesRelation> m_TransformHostChildRelations = new List<MnemoschemeScenesRelation>();
        private MnemoschemePresentationCollection m_HostParentNodeMnemos;
        private MnemoschemePresentationCollection m_TransformSourceNodeMnemos;
        private BindingSource m_BindingSource;
        /// <summary>
        /// Init replaces this initial empty list with one builder per host mnemoscheme; these
        /// builders are the grid rows.
        /// </summary>
        private FilteredBindingList<MnemoschemeScenesRelationBuilder> m_RelationBuilders = new FilteredBindingList<MnemoschemeScenesRelationBuilder>();
        /// <summary>
        /// Null when the constructor gets no child nodes; Verify then finishes without creating any
        /// scenes.
        /// </summary>
        private ObjectTreeNodeCollectionTransform m_TransformHostChildNodes;
        /// <summary>
        /// Created once in InitializeControls, then parented to m_panelControl and shown or hidden
        /// as cells are clicked.
        /// </summary>
        private RelationInfoControl m_RelationControl;
        /// <summary>
        /// Used as a (row, column) pair of the last opened Info cell, with X as the row and Y as
        /// the column, not as screen coordinates; (-1, -1) means no cell is open.
        /// </summary>
        private Point m_lastCellArgs;

        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.DataGridView m_dataGridView;
        private System.Windows.Forms.TextBox m_objectNameTextBox;
        private System.Windows.Forms.Label m_objectNameLabel;
        private System.Windows.Forms.HelpProvider helpProvider1;
        private System.Windows.Forms.TextBox m_sourceobjectNameTextBox;
        private System.Windows.Forms.Label m_sourceobjectNameLabel;
        private System.Windows.Forms.Panel m_panelMain;
        private System.Windows.Forms.Panel m_panelControl;

		#endregion Fields

		#region Constructor
        
		/// <summary>
        /// Настройка мнемосхем на мнемосхемы
		/// </summary>
        public SelectSceneMnemoschemeControl(TaggedObjectHolderTreeNode hostparentnode, TaggedObjectHolderTreeNode transformsourcenode, IEnumerable<MnemoschemeScenesRelation> transformsourceRelations, IEnumerable<TaggedObjectHolderTreeNode> transformhostchildnodes)
		{
            // Only the child-node sequence may be null; the other three arguments are required.
            Ralvatix.Tools.Utilities.Constraints.CheckNotNull(hostparentnode, "hostparentnode");
            Ralvatix.Tools.Utilities.Constraints.CheckNotNull(transformsourcenode, "transformsourcenode");
            Ralvatix.Tools.Utilities.Constraints.CheckNotNull(transformsourceRelations, "transformsourceRelations");

			// Must run before Init, because InitializeControls writes to the text boxes and the
			// grid that this creates.
			InitializeComponent();
            m_HostParentNode = hostparentnode;
            m_TransformSourceNode = transformsourcenode;
            // Copied into a new list so that insertions in Init and replacements in SetRelation
            // never touch the caller's sequence.
            m_TransformSourceRelations = new List<MnemoschemeScenesRelation>(transformsourceRelations);
            if (transformhostchildnodes != null)
            {
                m_TransformHostChildNodes = new ObjectTreeNodeCollectionTransform(new List<TaggedObjectHolderTreeNode>(transformhostchildnodes));
            }
            Init();

		}

        /// <summary>
        /// Starts the control hidden (Reset also clears m_lastCellArgs) and routes its value
        /// changes to the grid's current row.
        /// </summary>
        private void m_RelationControl_Create()
        {
            m_RelationControl = new RelationInfoControl();
            m_RelationControl_Reset();
            m_RelationControl.InfoValueChanged += new EventHandler<InfoValueEventArgs>(m_RelationControl_InfoValueChanged);
        }

        /// <summary>
        /// Hides the floating panel and forgets the open cell, so the next click on any Info cell
        /// opens the editor again; it does nothing until the control exists.
        /// </summary>
        private void m_RelationControl_Reset()
        {
            if (m_RelationControl != null)
            {
                m_panelControl.Visible = false;
                m_RelationControl.Hide();
                m_lastCellArgs = new Point(-1, -1);
            }
        }

        /// <summary>
        /// Unsubscribes with a new delegate instance, which still removes the handler because
        /// delegates to the same method on the same target compare equal.
        /// </summary>
        private void m_RelationControl_Dispose()
        {
            if (m_RelationControl != null)
            {
                m_RelationControl.InfoValueChanged -= new EventHandler<InfoValueEventArgs>(m_RelationControl_InfoValueChanged);
                m_RelationControl_Reset();
                m_RelationControl.Dispose();
                m_RelationControl = null;
            }
        }

		/// <summary>
		/// Final runs before the designer components are disposed, so the tooltip, preview, grid
		/// wiring and binding source are released first.
		/// </summary>
		protected override void Dispose(Boolean disposing)
		{
			if (disposing)
			{
                Final();
                if (components != null)
                {
                    components.Dispose();
                }
			}
			base.Dispose(disposing);
		}

        /// <summary>
        /// Returns the live working list, not a copy, so it reflects every edit made through the
        /// grid.
        /// </summary>
        public IList<MnemoschemeScenesRelation> TransformSourceRelations { get { return m_TransformSourceRelations; } }
        public IList<MnemoschemeScenesRelation> TransformHostChildRelations { get { return m_TransformHostChildRelations; } }

		#endregion 

		#region Methods

        /// <summary>
        /// Builds one builder per host mnemoscheme in host order. A host without a relation gets a
        /// default one, inserted at that host's position. Example: hosts A, B, C and existing
        /// relations [B] give A → insert at 0 → [A', B], then B found, then C → insert at 2 → [A',
        /// B, C'].
        /// </summary>
        private void Init ()
        {
            m_infoTooltip = new ToolTip () {AutoPopDelay = 3000, ReshowDelay = 0 };
            m_thumbnailPreview = new ThumbnailPreview();

            // The same variable is reused below for the transform source's mnemoschemes.
            var hostMnemos = TransformMnemoschemeHelper.GetHostMnemoschemes(m_HostParentNode);
            m_HostParentNodeMnemos = new MnemoschemePresentationCollection(hostMnemos);
            hostMnemos = TransformMnemoschemeHelper.GetTransformMnemoschemes(m_TransformSourceNode);
            m_TransformSourceNodeMnemos = new MnemoschemePresentationCollection(hostMnemos);

            // Name-based lookup of the source's mnemoschemes, passed to every builder.
            var transformMnemosByNames = TransformMnemoschemeHelper.GetNamesTransformMnemoschemesByNode(m_TransformSourceNode, m_TransformSourceNodeMnemos);

            List<MnemoschemeScenesRelationBuilder> builders = new List<MnemoschemeScenesRelationBuilder>();
            Int32 index = 0;
            foreach (MnemoSchemePresentation hm in m_HostParentNodeMnemos)
            {
                // Ищем по заданным в мнемосхеме правилам преобразования мнемосхемы.

                MnemoschemeScenesRelation r = GetRelation(hm);
                MnemoschemeScenesRelationBuilder builder;
                if (r != null)
                {
                    // An existing relation is wrapped as is, keeping the user's earlier choices.
                    builder = new MnemoschemeScenesRelationBuilder(r, m_TransformSourceNode, transformMnemosByNames);
                }
                else
                {
                    builder = new MnemoschemeScenesRelationBuilder(hm, m_TransformSourceNode, transformMnemosByNames);
                    // The builder's default relation is added to the working list, so Check and
                    // Verify also see hosts the user never touched.
                    m_TransformSourceRelations.Insert(index, builder.ToRelation());
                }

                builders.Add(builder);
                index++;
            }

            // The binding source is only prepared here; LoadControls attaches it to the grid when
            // the control loads.
            m_BindingSource = new BindingSource ();
            m_RelationBuilders = new FilteredBindingList<MnemoschemeScenesRelationBuilder>(builders);
            m_BindingSource.DataSource = m_RelationBuilders;

            InitializeControls ();
        }

        /// <summary>
        /// Both text boxes are read-only and show the project item name and the node's full name
        /// joined by a dot.
        /// </summary>
        private void InitializeControls ()
        {
            m_objectNameTextBox.ReadOnly = true;
            m_objectNameTextBox.Text = m_HostParentNode.ProjectItem.Name + "." + m_HostParentNode.FullName;

            m_sourceobjectNameTextBox.ReadOnly = true;
            m_sourceobjectNameTextBox.Text = m_TransformSourceNode.ProjectItem.Name + "." + m_TransformSourceNode.FullName;

            InitGrid();
            m_RelationControl_Create();
        }

        /// <summary>
        /// Adds two read-only columns bound to the builders' HostMnemoschemeName and Info. Info is
        /// edited only through the floating RelationInfoControl, not in the cell.
        /// </summary>
        private void InitGrid()
        {
            // Делаем, чтобы применялись SuspendLayout и ResumeLayout для предотвращения отображения грида до его полной инициализации,
            // т.к. ShowDialog на этом окне срабатывает до того, как окно отобразится, при этом инициализация грида состоит из нескольких операций,
            // что приводит к зависанию процесса открытия во время инициализации грида
            m_dataGridView.SuspendLayout();

            m_dataGridView.ReadOnly = false;
            // Without this, setting DataSource later would add a column for every public builder
            // property next to the two defined below.
            m_dataGridView.AutoGenerateColumns = false;
            m_dataGridView.AllowUserToOrderColumns = false;
            m_dataGridView.AllowUserToResizeColumns = true;
            m_dataGridView.AutoSizeRowsMode = DataGridViewAutoSizeRowsMode.None;
            m_dataGridView.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.None;

            m_dataGridView.RowHeadersVisible = true;
            m_dataGridView.RowHeadersWidthSizeMode = DataGridViewRowHeadersWidthSizeMode.DisableResizing;
            m_dataGridView.ColumnHeadersVisible = true;
            m_dataGridView.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.EnableResizing;
            m_dataGridView.AllowUserToAddRows = false;
            m_dataGridView.AllowUserToDeleteRows = false;
            m_dataGridView.AllowUserToResizeRows = false;
            m_dataGridView.SelectionMode = DataGridViewSelectionMode.RowHeaderSelect;
            m_dataGridView.MultiSelect = false;
            m_dataGridView.EditMode = DataGridViewEditMode.EditOnEnter;
            m_dataGridView.ClipboardCopyMode = DataGridViewClipboardCopyMode.EnableWithoutHeaderText;
            m_dataGridView.ShowCellToolTips = false;
            m_dataGridView.ShowCellErrors = true;
            m_dataGridView.ShowEditingIcon = true;

            var  hostNames = new DataGridViewTextBoxColumn
            {
                Name = "HostMnemoschemeName",
                DataPropertyName = "HostMnemoschemeName",
                DisplayIndex = 0,
                HeaderText = Core.Resources.Strings.LayoutMnemosName,
                Visible = true,
                ReadOnly = true,
                Resizable = DataGridViewTriState.True,
                MinimumWidth = 100,
                SortMode = DataGridViewColumnSortMode.NotSortable,
                AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill,
                HeaderCell = { Style = { Alignment = DataGridViewContentAlignment.MiddleLeft } }
            };

            var colTransform = new DataGridViewTextBoxColumn
            {
                Name = "Info",
                DataPropertyName = "Info",
                DisplayIndex = 1,
                HeaderText = Core.Resources.Strings.SceneMnemosName,
                Visible = true,
                ReadOnly = true,
                Resizable = DataGridViewTriState.True,
                MinimumWidth = 200,
                SortMode = DataGridViewColumnSortMode.NotSortable,
                AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill,
                HeaderCell = { Style = { Alignment = DataGridViewContentAlignment.MiddleLeft } }
            };

            // The host name column ends up at index 0 and Info at index 1; CellClick and MouseMove
            // test those indices directly.
            m_dataGridView.Columns.AddRange(new[] { hostNames, colTransform });
            
            m_dataGridView.CellToolTipTextNeeded += m_dataGridView_CellToolTipTextNeeded;
            m_dataGridView.ColumnWidthChanged += m_dataGridView_ColumnWidthChanged;
            m_dataGridView.CellClick += m_dataGridView_CellClick;
            m_dataGridView.CellLeave += m_dataGridView_CellLeave;
            m_dataGridView.MouseMove += m_dataGridView_MouseMove;

            // Делаем, чтобы применялись SuspendLayout и ResumeLayout для предотвращения отображения грида до его полной инициализации,
            // т.к. ShowDialog на этом окне срабатывает до того, как окно отобразится, при этом инициализация грида состоит из нескольких операций,
            // что приводит к зависанию процесса открытия во время инициализации грида
            m_dataGridView.ResumeLayout(false);
            // ResumeLayout(false) skips layout, so one explicit PerformLayout applies all the
            // settings above at once.
            m_dataGridView.PerformLayout();
        }

        /// <summary>
        /// Cancels any pending edit before unhooking the handlers and emptying the grid, so no
        /// half-finished edit is pushed into a builder during teardown.
        /// </summary>
        private void FinalGrid()
        {
            if (m_dataGridView.IsCurrentRowDirty || m_dataGridView.IsCurrentCellInEditMode)
                m_dataGridView.CancelEdit();

            m_dataGridView.ColumnWidthChanged -= m_dataGridView_ColumnWidthChanged;
            m_dataGridView.CellLeave -= m_dataGridView_CellLeave;
            m_dataGridView.CellClick -= m_dataGridView_CellClick;
            m_dataGridView.MouseMove -= m_dataGridView_MouseMove;
            m_dataGridView.CellToolTipTextNeeded -= m_dataGridView_CellToolTipTextNeeded;
            m_dataGridView.DataSource = null;
            m_dataGridView.Rows.Clear();
            m_dataGridView.Columns.Clear();
        }

        /// <summary>
        /// The relation control goes first because its reset touches the panel; the grid is cleared
        /// after it.
        /// </summary>
        private void FinalizeControls()
        {
            m_RelationControl_Dispose();
            FinalGrid();
        }

        /// <summary>
        /// Depends on Init having created the tooltip, preview and binding source. The binding
        /// source is detached from the builder list before the list is cleared.
        /// </summary>
        private void Final()
        {
            m_infoTooltip.Dispose();
            m_thumbnailPreview.Dispose();
            FinalizeControls();
            m_BindingSource.DataSource = null;
            m_RelationBuilders.Clear();
            m_BindingSource.Dispose();
        }

        /// <summary>
        /// Returns the first relation whose host mnemoscheme Equals the given one, or null; later
        /// duplicates are never found.
        /// </summary>
        private MnemoschemeScenesRelation GetRelation (MnemoSchemePresentation mnemo)
        {
            return m_TransformSourceRelations.FirstOrDefault(tr => tr.HostMnemoscheme.Equals(mnemo));
        }

        /// <summary>
        /// Keeps the relation's position when the host already has one, so list order still follows
        /// the grid rows, and appends only for a new host.
        /// </summary>
        private void SetRelation (MnemoschemeScenesRelation mnemoRelation)
        {
            MnemoschemeScenesRelation rel = GetRelation(mnemoRelation.HostMnemoscheme);
            if (rel != null)
            {
                Int32 index = m_TransformSourceRelations.IndexOf(rel);
                if (index < 0) { return; };
                m_TransformSourceRelations.RemoveAt(index);
                m_TransformSourceRelations.Insert(index, mnemoRelation);
            }
            else
            {
                m_TransformSourceRelations.Add (mnemoRelation);
            }
        }

        /// <summary>
        /// Runs from OnLoad. The grid gets its rows only at this point, not at construction.
        /// </summary>
        private void LoadControls()
        {
            HelpUtilities.InitHelpProvider(ref helpProvider1, this, HelpTopic);

            m_dataGridView.DataSource = m_BindingSource;
            UpdateUI();
        }

        /// <summary>
        /// Raised through NotifyDirty after every relation edit made in the floating control.
        /// </summary>
        [Browsable(false)]
        public event SetDirtyDelegate SetDirtyEvent;  

		#endregion Methods

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            LoadControls();
        }

        /// <summary>
        /// True when any relation has at least one band. An empty list gives false, which makes
        /// Verify block Next and Ok.
        /// </summary>
        public Boolean Check()
        {
            // Завершать  мастер, когда прохождение мнемосхем не заполнены и недоступно, не разрешаем. Доступно  только оформление трансформации.
            return m_TransformSourceRelations.Any(rel => rel.CountBands > 0);
        }

        #region	IWizardPage Members

        public Control Control { get { return this; } }

        public void ApplyChanges(IWizardPage page, WizardAction action)
        {
            if (action != WizardAction.Next)
            {
                return;
            }
        }

        /// <summary>
        /// Commits a pending cell edit first so the check sees current data. Back and Cancel then
        /// pass without checks, and a failed Check shows a message and keeps the page. Only Next
        /// and Ok go on to scene creation; any other action returns false.
        /// </summary>
        public Boolean Verify(WizardAction action)
        {
            if (m_dataGridView.IsCurrentRowDirty || m_dataGridView.IsCurrentCellInEditMode)
                m_dataGridView.EndEdit();

            if (action == WizardAction.Cancel || action == WizardAction.Back)
                return true;

            if (!Check())
            {
                MessageBox.Show(
                    Core.Resources.Strings.NoValidDataWizard,
                    Core.Resources.Strings.Attention,
                    MessageBoxButtons.OK,
                    MessageBoxIcon.Exclamation,
                    MessageBoxDefaultButton.Button1,
                    UIUtilities.CreateMessageBoxOptions(this));
                return false;
            }

            // Для Back/Cancel менять ничего не надо - проверили уже на этапе Back.
            if (action != WizardAction.Next && action != WizardAction.Ok)
                return false;

            // Without child nodes there is nothing to place scenes on, so the page is accepted as
            // it is.
            if (m_TransformHostChildNodes == null)
                return true;

            // Replaces the public child relation list; with no child relations the page is
            // accepted with nothing created.
            m_TransformHostChildRelations = TransformMnemoschemeHelper.MakeTransformHostChildRelations(m_TransformSourceNode, m_TransformSourceRelations, m_TransformHostChildNodes);
            if (m_TransformHostChildRelations.Count == 0)
                return true;

            // One progress step per relation (opening its mnemoscheme) plus one per scene.
            // Example: 2 relations holding 6 scenes in all give 8 steps.
            Int32 longProcessUISteps = m_TransformHostChildRelations.Count + TransformMnemoschemeHelper.GetCountScenesInRelations(m_TransformHostChildRelations);
            CompoundException exceptions = new CompoundException(Core.Resources.Strings.ErrorsWizardCreateScenes);

            // Начало процесса создания сцен и добавление их в мнемосхемы
            using (new LongProcessUI(longProcessUISteps, Core.Resources.Strings.CreateScenesProcess, true))
            {
                // All placements share one undo transaction, committed only after every relation
                // has been processed. Per-item failures are caught and collected so the loop goes
                // on; an exception that escapes the loop leaves the transaction disposed without
                // Commit.
                using (var transaction = TransactionSequence.Create(UndoPolicy.Current, Core.Resources.Strings.WizardScenesCreating))
                {
                    foreach (var relation in m_TransformHostChildRelations)
                    {
                        // Мнемосхема, на которую добавляются сцены.
                        Mnemoscheme mnemoscheme = relation.HostMnemoscheme.Mnemoscheme;

                        // Настройки расположения сцен на мнемосхеме.
                        CreatePrimitivesOptions options = relation.Options;

                        // Позиция, в которой начинается отрисовка сцен. Если она выходит за границы родительской мнемосхемы, тогда без авторазвертывания сцены не отображаются,
                        // чтобы избежать этого, передвигаем левый верхний угол на ширину или длину последней сцены
                        PointF startPosition = new PointF
                        {
                            X = options.StartPosition.X < mnemoscheme.Width || options.АutoresizeHostMnemoscheme ? options.StartPosition.X : mnemoscheme.Width - 1,
                            Y = options.StartPosition.Y < mnemoscheme.Height || options.АutoresizeHostMnemoscheme ? options.StartPosition.Y : mnemoscheme.Height - 1
                        };

                        // признак открытия мнемосхемы
                        Boolean mnemoOpen = false;
                        // The step text is shown in the progress display and also used as the
                        // message of any exception recorded for this mnemoscheme.
                        var step = StringUtilities.FormatString(Core.Resources.Strings.WizardOpenMnemoscheme, relation.HostMnemoscheme.FullName);
                        LongProcessUI.DoStep(step);

                        try
                        {
                            // A thrown exception is recorded, and mnemoOpen stays false, so this
                            // relation is skipped below.
                            mnemoOpen = TransformMnemoschemeHelper.OpenMnemoscheme(relation.HostMnemoscheme);
                        }
                        catch (Exception exc)
                        {
                            exceptions.Add(new Exception(step, exc));
                        }

                        // A mnemoscheme that did not open is skipped.
                        if (!mnemoOpen)
                        {
                            // Advances the progress by bands times the size of the first band, so
                            // the bar still moves on. Example: 3 bands with 4 scenes in the first
                            // give 12 steps; no bands give 0.
                            Int32 count = relation.CountBands > 0 ? relation.CountBands * relation.ElementAt(0).Count : 0;
                            LongProcessUI.DoSteps(count, step);
                            continue;
                        }

                        // Ширина и высота всех сцен для каждой полосы.
                        SizeF sizes = TransformMnemoschemeHelper.GetMaxWidthHeigt(relation);

                        // Шаг размещения сцен.
                        SizeF deltas = sizes + options.Spacing;

                        // Позиция расположения первой сцены.
                        SizeF location = new SizeF(startPosition);

                        // Цикл по полосам на мнемосхеме родительского узла.
                        foreach (var presentations in relation)
                        {
                            // Creates scene primitives for one band; each band is laid out
                            // starting where the previous one ended.
                            IList<Ralvatix.GraphicEngine.Primitive> scenes = TransformMnemoschemeHelper.CreateScenePrimitives(presentations.Cast<IPresentation>(), mnemoscheme.Context);

                            // Если сцены не создались - переходим к следующему прохождению.
                            if (scenes.Count == 0) { continue; }

                            // Вспомогательные переменные для установки последовательного расположения сцен на мнемосхеме по левому краю родительской мнемосхемы.
                            // Сдвиг для оси X, чтобы первая сцена была по левому краю мнемосхемы.
                            SizeF shift1 = new SizeF(0, 0);
                            // Размер первой сцены (совпадает с размером остальных).
                            SizeF dim11 = new SizeF(scenes[0].Size);
                            // Шаг сцен для оси X.
                            SizeF step1 = dim11 + options.Spacing;
                            // Размер всех сцен с шагом между ними (используется для определения необходимости автоподгонки размеров мнемосхемы).
                            SizeF area1 = new SizeF(deltas.Width * scenes.Count - options.Spacing.Width, deltas.Height * scenes.Count - options.Spacing.Height);
                            // Размер всех сцен без шага между ними (используется для определения необходимости автоподгонки размеров мнемосхемы).
                            SizeF area2 = new SizeF(step1.Width * scenes.Count - options.Spacing.Width, step1.Height * scenes.Count - options.Spacing.Height);

                            // Left or Top alignment (the defaults) uses the first scene's own size
                            // as the pitch. Center, Right, Middle and Bottom instead use the
                            // relation's largest scene size and shift each scene inside that cell.
                            // Example, Landscape Center: largest width 200, first scene 120 →
                            // shift 40, pitch 200 + spacing.
                            switch (options.Orientation)
                            {
                                // In Landscape a band is one row, so both area heights are one
                                // scene high.
                                case PrimitiveOrientation.Landscape:
                                    switch (options.AlignH)
                                    {
                                        case HorizontalAlign.Center:
                                            shift1.Width = (sizes.Width - dim11.Width) / 2;
                                            dim11.Width = sizes.Width;
                                            step1.Width = deltas.Width;
                                            area2.Width = area1.Width;
                                            break;
                                        case HorizontalAlign.Right:
                                            shift1.Width = sizes.Width - dim11.Width;
                                            dim11.Width = sizes.Width;
                                            step1.Width = deltas.Width;
                                            area2.Width = area1.Width;
                                            break;
                                    }
                                    // dim11.Height is still the first scene's height here, because
                                    // Landscape only adjusts widths.
                                    area1.Height = dim11.Height;
                                    area2.Height = dim11.Height;
                                    break;
                                // In Portret a band is one column, so both area widths are one
                                // scene wide.
                                case PrimitiveOrientation.Portret:
                                    switch (options.AlignV)
                                    {
                                        case VerticalAlign.Middle:
                                            shift1.Height = (sizes.Height - dim11.Height) / 2;
                                            dim11.Height = sizes.Height;
                                            step1.Height = deltas.Height;
                                            area2.Height = area1.Height;
                                            break;
                                        case VerticalAlign.Bottom:
                                            shift1.Height = sizes.Height - dim11.Height;
                                            dim11.Height = sizes.Height;
                                            step1.Height = deltas.Height;
                                            area2.Height = area1.Height;
                                            break;
                                    }
                                    area1.Width = dim11.Width;
                                    area2.Width = dim11.Width;
                                    break;
                            }

                            // Проверяется хватает ли места справа для размещения всех сцен.
                            SizeF dimMm = new SizeF(mnemoscheme.Width, mnemoscheme.Height);
                            // Only grows the mnemoscheme, and caps each side at 10000. Example:
                            // location.X 50, area2.Width 620, EndPosition.X 30 → required width
                            // 700; a width of 600 becomes 700, and a required 12000 becomes 10000.
                            if (options.АutoresizeHostMnemoscheme)
                            {
                                // Габариты, которые должна иметь родительская мнемосхема.
                                SizeF dimReq = location + area2 + new SizeF(options.EndPosition);
                                try
                                {
                                    // Если мнемосхема имеет габариты меньше вчисленного размера.
                                    if (dimMm.Width < dimReq.Width)
                                    {
                                        // A failing resize is recorded, and placement goes on with
                                        // the old size.
                                        mnemoscheme.Width = dimReq.Width > 10000 ? 10000 : dimReq.Width;
                                    }
                                    if (dimMm.Height < dimReq.Height)
                                    {
                                        mnemoscheme.Height = dimReq.Height > 10000 ? 10000 : dimReq.Height;
                                    }
                                }
                                catch (Exception exc)
                                {
                                    exceptions.Add(new Exception(step, exc));
                                }
                            }

                            // Получаем обновленный размер мнемосхемы, в которую вставляем сцены в случае, если отдействовала автоподгонка размера родительской мнемосхемы.
                            dimMm = new SizeF(mnemoscheme.Width, mnemoscheme.Height);

                            // current walks cell by cell from where the previous band stopped.
                            SizeF current = new SizeF(location);
                            // Цикл по созданным сценам.
                            for (int i = 0; i < scenes.Count; i++)
                            {
                                Boolean isLast = (i + 1) == scenes.Count;
                                step = StringUtilities.FormatString(Core.Resources.Strings.WizardCreateScene, scenes[i].FullName);
                                LongProcessUI.DoStep(step);
                                try
                                {
                                    // Each scene is placed at the cursor plus the alignment shift.
                                    // If creating it fails, the error is recorded and the cursor
                                    // still advances.
                                    PrimitiveHelper.CreateNamedPrimitiveDefault(null,
                                                                               new PointF(current.Width + shift1.Width, current.Height + shift1.Height),
                                                                               scenes[i],
                                                                               mnemoscheme);
                                }
                                catch (Exception exc)
                                {
                                    exceptions.Add(new Exception(step, exc));
                                }

                                // Moves along the row (or column) while the next position still
                                // starts inside the mnemoscheme; otherwise it wraps to the start
                                // and moves one row down (or one column right). Without
                                // autoresize, running out of space wraps back to the start
                                // position, so later scenes overlap earlier ones. The last scene
                                // always wraps, so the next band begins on a fresh row or column.
                                switch (options.Orientation)
                                {
                                    // Example: width 600, start X 50, pitch 210 → X 50, 260, 470;
                                    // 470 + 210 = 680 is not below 600, so the next scene returns
                                    // to X 50 one row lower.
                                    case PrimitiveOrientation.Landscape:
                                        if (!isLast && ((current.Width + step1.Width) < dimMm.Width))
                                        {
                                            current.Width += step1.Width;
                                        }
                                        else
                                        {
                                            current.Width = startPosition.X;
                                            if (((current.Height + step1.Height) < dimMm.Height) || options.АutoresizeHostMnemoscheme)
                                            {
                                                current.Height += step1.Height;
                                            }
                                            else
                                            {
                                                current.Height = startPosition.Y;
                                            }
                                        }
                                        break;
                                    // The same rule as Landscape with the axes swapped.
                                    case PrimitiveOrientation.Portret:
                                        if (!isLast && ((current.Height + step1.Height) < dimMm.Height))
                                        {
                                            current.Height += step1.Height;
                                        }
                                        else
                                        {
                                            current.Height = startPosition.Y;
                                            if (((current.Width + step1.Width) < dimMm.Width) || options.АutoresizeHostMnemoscheme)
                                            {
                                                current.Width += step1.Width;
                                            }
                                            else
                                            {
                                                current.Width = startPosition.X;
                                            }
                                        }
                                        break;
                                    default:
                                        break;
                                }
                            }
                            // The next band starts where this band's cursor ended, which after the
                            // forced wrap is the next row or column.
                            location.Width = current.Width;
                            location.Height = current.Height;
                        }
                    }
                    // Reached only when no exception escaped the loop; collected errors do not
                    // stop the commit.
                    if (transaction != null)
                        transaction.Commit();
                }
            }

            // Errors are logged together after all the work is done; Verify still returns true, so
            // the wizard goes on even when some scenes failed.
            if (exceptions.Count > 0)
            {
                Log.TraceError(Log.System, exceptions, this, true);
            }

            // Даем возможность поймать события Paint.
            this.Focus();

            return true;
        }

        /// <summary>
        /// Uses the grid's current cell, which depends on that cell still being in the row whose
        /// Info cell opened the editor. The row's builder is turned into a relation and stored by
        /// host mnemoscheme, and then only that row is refreshed.
        /// </summary>
        private void OnCurrentCellDirtyStateChanged(DataGridViewCell current)
        {
            if (current == null) { return; }

            MnemoschemeScenesRelationBuilder builder = current.OwningRow.DataBoundItem as MnemoschemeScenesRelationBuilder;
            if (builder != null)
            {
                SetRelation(builder.ToRelation());
                // ResetItem makes the Info cell repaint with the builder's new value.
                m_BindingSource.ResetItem(current.RowIndex);
            }

            UpdateUI();
            NotifyDirty();
        }

        /// <summary>
        /// Copies the handler into a local first, so a subscriber removed between the null check
        /// and the call cannot cause a null dereference.
        /// </summary>
        private void NotifyDirty()
        {
            SetDirtyDelegate handler = SetDirtyEvent;
            if (handler != null)
            {
                handler();
            }
        }        

        protected void UpdateUI()
        {

        }

        /// <summary>
        /// Shows the same page topic whatever page is passed in.
        /// </summary>
        public void LoadHelpTopic(IWizardPage page)
        {
            HelpUtilities.ShowTopic(this, HelpTopic);
        }

		#region Handlers Subscribe

        /// <summary>
        /// Every edit in the floating control goes through the grid's current cell.
        /// </summary>
        private void m_RelationControl_InfoValueChanged(object sender, InfoValueEventArgs e)
        {
            OnCurrentCellDirtyStateChanged(m_dataGridView.CurrentCell);
        }
        /// <summary>
        /// Skips header rows and an unbound grid, and otherwise takes the text from the row
        /// builder's Info.
        /// </summary>
        private void m_dataGridView_CellToolTipTextNeeded(object sender, DataGridViewCellToolTipTextNeededEventArgs e)
        {
            if (e.RowIndex < 0) { return; }
            if (m_dataGridView.DataSource == null) { return; }
            MnemoschemeScenesRelationBuilder builder = m_dataGridView.Rows[e.RowIndex].DataBoundItem as MnemoschemeScenesRelationBuilder;
            if (builder == null) { return; }
            e.ToolTipText = builder.Info.ToString();
        }
        /// <summary>
        /// The panel's position and width come from the column, so resizing any column hides it
        /// rather than leaving it misplaced.
        /// </summary>
        private void m_dataGridView_ColumnWidthChanged(object sender, DataGridViewColumnEventArgs e)
        {
            m_RelationControl_Reset();
        }
        /// <summary>
        /// Clicking the same Info cell twice closes the editor and clears the remembered cell, so a
        /// third click opens it again. Example: click (2,1) opens, click (2,1) hides and resets to
        /// (-1,-1), click (2,1) opens.
        /// </summary>
        private void m_dataGridView_CellClick(object sender, DataGridViewCellEventArgs e)
        {
            // Если были выделены ячейки, не принадлежащие полю "Соответствует мнемосхеме" (правая ячейка),
            // то сбрасываем информацию о последней ячейке.
            if ((e.RowIndex < 0) || (e.ColumnIndex != 1))
            {
                m_RelationControl_Reset();
                return;
            }

            // Получаем выбранную ячейку "Соответствует мнемосхеме".
            DataGridViewCell cell = m_dataGridView.Rows[e.RowIndex].Cells[e.ColumnIndex];

            // Если выбрали эту ячейку второй раз, то только прячем RelationControl.
            Boolean twiceClick = (m_lastCellArgs.X == e.RowIndex && m_lastCellArgs.Y == e.ColumnIndex);
            // Реинициализируем RelationControl
            m_RelationControl_Reset();
            if (twiceClick)
            {
                return;
            }

            // Индексы ячейки запоминаем, чтобы в последствии обработчики, являющиеся следствием
            // обработки CellClick, распознали, были ли они вызваны двойным кликом
            m_lastCellArgs = new Point(e.RowIndex, e.ColumnIndex);

            // Загружаем в RelationControl информацию от свзязе ячейки
            m_RelationControl.LoadValue(cell.Value as RelationInfo);
            // Display rectangle of the clicked cell; the panel is placed just under its bottom
            // edge.
            Rectangle rect = m_dataGridView.GetCellDisplayRectangle(e.ColumnIndex, e.RowIndex, true);

            // Зону отображения панели сдвигаем относительно нижней левой точки тек. ячейки на зазор, обуслов-й
            // ненулевым параметром Size левого верхнего угла зоны отображения, поэтому отнимаем от ширины
            //                      |      --------
            //                      |      |      |
            //                      |      | cell |
            //                      |      |      |
            //                      |      --------
            //                      | --------------------
            //                      | |    m_panelControl|
            //                      | --------------------
            Size size = new Size(0, 0);
            // Если ширина колонки меньше минимальной ширины RelationControl, то сдвигаем панель влево
            // и выставляем минимальную ширину RelationControl
            if (cell.OwningColumn.Width < m_RelationControl.MinimumSize.Width)
            {
                // A negative offset moves the panel left. Example: column 150 wide and control
                // minimum 250 → offset -100, control 250 wide, panel starting 100 px left of the
                // cell.
                size.Width = cell.OwningColumn.Width - m_RelationControl.MinimumSize.Width;
                m_RelationControl.Width = m_RelationControl.MinimumSize.Width;
            }
            else
            {
                // A wide enough column gives the control exactly the column width.
                m_RelationControl.Width = cell.OwningColumn.Width;
            }

            // Панель с контролом показывается во вне формы, поэтому принадлежность панели отображаемой зоне ячейки
            // сложно обосновать, но согласование зоны панели ячейке необходимо для понимания и реализации 
            // дальнейшей логики
            m_panelControl.Location = new Point(rect.Left + size.Width, rect.Bottom);
            // The panel takes the control's size, so the control fills it from (0, 0) below.
            m_panelControl.Size = m_RelationControl.Size;

            // View only when Visible true !!! 
            m_panelControl.Visible = true;

            // Привязываем родителем панель
            m_RelationControl.Parent = m_panelControl;
            // Position inside the panel, not inside the grid.
            m_RelationControl.Location = new Point(0, 0);
            m_RelationControl.Enabled = true;
            m_RelationControl.Show();
        }
        /// <summary>
        /// Hides the editor when the grid cell loses focus, unless focus has moved into the editor
        /// itself.
        /// </summary>
        private void m_dataGridView_CellLeave(object sender, DataGridViewCellEventArgs e)
        {
            // Прячем всегда RelationControl, кроме случая, когда она с фокусом.
            // Необходимо поэтому из-за отрисовки ячейки с зеленным фоном и не выполнения SetValue.
            // В обработчике события ValueChanged предусмотрено это на всякий случай.
            if (this.ActiveControl != m_RelationControl)
            {
                m_RelationControl_Reset();
            }
        }
        /// <summary>
        /// Over column 0 it shows the host mnemoscheme thumbnail. Over column 1 it paints the Info
        /// text straight onto the cell with a white background, sets the system tooltip, and
        /// invalidates the row so normal painting follows. Anywhere else an existing tooltip is
        /// removed, and the preview is given null.
        /// </summary>
        private void m_dataGridView_MouseMove(object sender, MouseEventArgs e)
        {
            // Получение информации о ячейке, находящейся под мышкой.
            DataGridView.HitTestInfo info = m_dataGridView.HitTest(e.X, e.Y);

            // Если мышь оказалась не над хедером, то вычисляем, была ли нарисована подсказка.
            Boolean shopToolTip = false;
            IThumbnailPreview thumbnail = null;
            if (info.Type == DataGridViewHitTestType.Cell && info.RowIndex > -1)
            {
                MnemoschemeScenesRelationBuilder builder = m_dataGridView.Rows[info.RowIndex].DataBoundItem as MnemoschemeScenesRelationBuilder;
                if (info.ColumnIndex == 0 && builder != null)
                {
                    thumbnail = builder.HostMnemoscheme;
                }
                if (info.ColumnIndex == 1 && builder != null)
                {
                    // Отрисовка подсказки для ячейки.
                    String tooltipString = builder.Info.ToolTipString();
                    Rectangle rect = m_dataGridView.GetCellDisplayRectangle(info.ColumnIndex, info.RowIndex, true);
                    // The graphics object comes from CreateGraphics and is disposed after this one
                    // paint.
                    using (Graphics grfx = m_dataGridView.CreateGraphics())
                    {
                        grfx.FillRectangle(Brushes.White, rect);
                        TextRenderer.DrawText(grfx, tooltipString, SystemFonts.DialogFont, rect, Color.Black, TextFormatFlags.WordEllipsis);
                        m_infoTooltip.SetToolTip(m_dataGridView, tooltipString);
                    }
                    shopToolTip = true;
                    // Queues a normal repaint of the row after the direct drawing above.
                    m_dataGridView.InvalidateRow(info.RowIndex);
                }
            }

            // Если подсказка не была нарисована, то уничтожаем ядром окна SysTooltip.
            if (!shopToolTip && !String.IsNullOrEmpty(m_infoTooltip.GetToolTip(m_dataGridView)))
            {
                // Clearing the tooltip and invalidating the whole grid removes any text left by a
                // previous hover.
                m_infoTooltip.RemoveAll();
                m_dataGridView.Invalidate();
            }
            // Called on every move; thumbnail is non-null only over a host-name cell that has a
            // builder.
            m_thumbnailPreview.SetPreview(m_dataGridView, thumbnail);
        }

		#endregion
		#endregion Methods

        #region Component Designer generated code

        /// <summary>
        /// Designer layout. InitGrid runs afterwards and overrides some grid settings set here, for
        /// example the column header height mode.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SelectSceneMnemoschemeControl));
            this.m_dataGridView = new System.Windows.Forms.DataGridView();
            this.m_objectNameTextBox = new System.Windows.Forms.TextBox();
            this.m_objectNameLabel = new System.Windows.Forms.Label();
            this.helpProvider1 = new System.Windows.Forms.HelpProvider();
            this.m_sourceobjectNameTextBox = new System.Windows.Forms.TextBox();
            this.m_sourceobjectNameLabel = new System.Windows.Forms.Label();
            this.m_panelMain = new System.Windows.Forms.Panel();
            this.m_panelControl = new System.Windows.Forms.Panel();
            ((System.ComponentModel.ISupportInitialize)(this.m_dataGridView)).BeginInit();
            this.m_panelMain.SuspendLayout();
            this.SuspendLayout();
            // 
            // m_dataGridView
            // 
            this.m_dataGridView.AllowUserToAddRows = false;
            this.m_dataGridView.AllowUserToDeleteRows = false;
            this.m_dataGridView.AllowUserToResizeRows = false;
            this.m_dataGridView.ClipboardCopyMode = System.Windows.Forms.DataGridViewClipboardCopyMode.EnableWithoutHeaderText;
            this.m_dataGridView.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            resources.ApplyResources(this.m_dataGridView, "m_dataGridView");
            this.m_dataGridView.MultiSelect = false;
            this.m_dataGridView.Name = "m_dataGridView";
            this.m_dataGridView.RowHeadersWidthSizeMode = System.Windows.Forms.DataGridViewRowHeadersWidthSizeMode.DisableResizing;
            this.helpProvider1.SetShowHelp(this.m_dataGridView, ((bool)(resources.GetObject("m_dataGridView.ShowHelp"))));
            // 
            // m_objectNameTextBox
            // 
            resources.ApplyResources(this.m_objectNameTextBox, "m_objectNameTextBox");
            this.m_objectNameTextBox.Name = "m_objectNameTextBox";
            this.helpProvider1.SetShowHelp(this.m_objectNameTextBox, ((bool)(resources.GetObject("m_objectNameTextBox.ShowHelp"))));
            // 
            // m_objectNameLabel
            // 
            resources.ApplyResources(this.m_objectNameLabel, "m_objectNameLabel");
            this.m_objectNameLabel.Name = "m_objectNameLabel";
            this.helpProvider1.SetShowHelp(this.m_objectNameLabel, ((bool)(resources.GetObject("m_objectNameLabel.ShowHelp"))));
            // 
            // m_sourceobjectNameTextBox
            // 
            resources.ApplyResources(this.m_sourceobjectNameTextBox, "m_sourceobjectNameTextBox");
            this.m_sourceobjectNameTextBox.Name = "m_sourceobjectNameTextBox";
            this.helpProvider1.SetShowHelp(this.m_sourceobjectNameTextBox, ((bool)(resources.GetObject("m_sourceobjectNameTextBox.ShowHelp"))));
            // 
            // m_sourceobjectNameLabel
            // 
            resources.ApplyResources(this.m_sourceobjectNameLabel, "m_sourceobjectNameLabel");
            this.m_sourceobjectNameLabel.Name = "m_sourceobjectNameLabel";
            this.helpProvider1.SetShowHelp(this.m_sourceobjectNameLabel, ((bool)(resources.GetObject("m_sourceobjectNameLabel.ShowHelp"))));
            // 
            // m_panelMain
            // 
            resources.ApplyResources(this.m_panelMain, "m_panelMain");
            this.m_panelMain.Controls.Add(this.m_panelControl);
            this.m_panelMain.Controls.Add(this.m_dataGridView);
            this.m_panelMain.Name = "m_panelMain";
            // 
            // m_panelControl
            // 
            resources.ApplyResources(this.m_panelControl, "m_panelControl");
            this.m_panelControl.Name = "m_panelControl";
            // 
            // SelectSceneMnemoschemeControl
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.m_panelMain);
            this.Controls.Add(this.m_sourceobjectNameTextBox);
            this.Controls.Add(this.m_sourceobjectNameLabel);
            this.Controls.Add(this.m_objectNameTextBox);
            this.Controls.Add(this.m_objectNameLabel);
            this.helpProvider1.SetHelpNavigator(this, ((System.Windows.Forms.HelpNavigator)(resources.GetObject("$this.HelpNavigator"))));
            this.MinimumSize = new System.Drawing.Size(350, 250);
            this.Name = "SelectSceneMnemoschemeControl";
            this.helpProvider1.SetShowHelp(this, ((bool)(resources.GetObject("$this.ShowHelp"))));
            ((System.ComponentModel.ISupportInitialize)(this.m_dataGridView)).EndInit();
            this.m_panelMain.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion
	}

}
