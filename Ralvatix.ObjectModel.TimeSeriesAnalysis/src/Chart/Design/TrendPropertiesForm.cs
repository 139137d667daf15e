/*
 * Lets the user edit a chart's trends and pens. A tree lists the active settings group's trends
 * with their pens, and a property grid shows whatever nodes are selected. ShowFormDialog is the
 * entry point: it clones the chart into _backup, hooks chart and tree events and runs the modal
 * dialog inside a transaction sequence. Afterwards it commits the sequence (design mode) or
 * restores the backup (runtime), depending on the result, and unhooks everything. Toolbar buttons
 * add, delete and reorder pens, delete trends, and create, rename, switch or delete settings
 * groups, while UpdateButtonStates recomputes which of them are enabled. Each trend and pen shown
 * in the tree is subscribed through Advise and unsubscribed through UnAdvise whenever its nodes
 * are rebuilt, and nodes are named by Id so lookups like Nodes[0].Nodes[trendId].Nodes[penId] find
 * them.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System.Globalization;
using System.Linq;
using System.Windows.Forms;

using Ralvatix.InterfaceProvider;
using Ralvatix.Tools;
using Ralvatix.Tools.Binding;
using Ralvatix.Tools.Logging;
using Ralvatix.Tools.HostFramework;
using Ralvatix.Tools.PropertyGridCustomize;
using Ralvatix.Tools.UIBlocks;
using Ralvatix.Tools.UndoServices;
using Ralvatix.Tools.Utilities;

using Ralvatix.ObjectModel.Binding;
using Ralvatix.ObjectModel.Binding.Design;
using Ralvatix.ObjectModel.HistoricalService;
using Ralvatix.ObjectModel.HistoricalServiceInterfaces.TrendBinding;
using Ralvatix.ObjectModel.PresentationManaging;
using Ralvatix.ObjectModel.ProjectManaging;
using Ralvatix.ObjectModel.TimeSeriesAnalysis.Interfaces;
using Ralvatix.ObjectModel.TimeSeriesAnalysis.Model;
using Ralvatix.ObjectModel.TimeSeriesAnalysis.Resources;

using Pen = Ralvatix.ObjectModel.TimeSeriesAnalysis.Model.Pen;

namespace Ralvatix.ObjectModel.TimeSeriesAnalysis.Chart.Design
{
	/// <summary>
	/// Окно свойств трендов.
	/// </summary>
	public sealed class TrendPropertiesForm : Form
	{
		/// <summary>
		/// Keys under which icons are registered in the two image lists; InitializeToolbar reads
		/// toolbar images by these strings, and tree node image indexes come from
		/// GetIndexTreeImageList with the tree keys.
		/// </summary>
		private const string AddTrendPenImageKey = "AddTrendPen";
		private const string AddAlarmPenImageKey = "AddAlarmPen";
		private const string AlarmPenImageKey = "AlarmPens";
		private const string DelPenImageKey = "DelPen";
		private const string DelTrendImageKey = "DelTrend";
		private const string UpImageKey = "Up";
		private const string DownImageKey = "Down";
		private const string ResetPropsImageKey = "ResetProperties";
		private const string CreateSettingsImageKey = "CreateSettings";
		private const string DeleteSettingsImageKey = "DeleteSettings";
		private const string GroupTrendImageKey = "GroupTrend";
		private const string TrendImageKey = "Trend";
		private const string TrendPenImageKey = "TrendPens";
		private const string AddPenTrendBindImageKey = "AddPenTrendBind";
		private const string RenameSettingsGroupsImageKey = "RenameSettingsGroups";
		/// <summary>
		/// Read by SelectNode while the form loads to preselect a trend or pen node, and cleared
		/// when ShowFormDialog returns.
		/// </summary>
		private object _selectedItem; // переменная в которую запоминается узел после перехоода с одного диалога на другое

		private AnalyticChart _chart;
		/// <summary>
		/// Clone of the chart taken when the dialog opens; ResetProperties and the group switch
		/// restore from a fresh clone of it, while a runtime close with No restores from this
		/// object directly.
		/// </summary>
		private AnalyticChart _backup;
		/// <summary>
		/// Set by edits within the current settings group; a group switch folds it into _isASGDirty
		/// and clears it, and OnClosing asks whether to keep changes if either flag is set.
		/// </summary>
		private bool _isDirty;
		private bool _isASGDirty; // хранит значения о грязных настройках в ассоциированном списке

		private IContainer components;
		private ToolStrip _toolStrip;
		private SplitContainer _splitContainer;
		private TreeViewMultiSelection _treeView;
		private ShellPropertyGrid _propertyGrid;
		private ToolStripButton _toolbar_addTrendPen;
		private ToolStripButton _toolbar_deletePens;
		private ToolStripButton _toolbar_up;
		private ToolStripButton _toolbar_down;
		private ToolStripButton _toolbar_resetprops;
		private ImageList _imageList;
		private ImageList _treeImageList;
		private ToolStripSeparator separator1;
		private ToolStripButton _toolbar_newSettings;
		private ToolStripButton _toolbar_deleteSettings;
		private ToolStripButton _toolbar_addAlarmPen;
		private ToolStripButton _toolbar_deleteTrend;
		private ToolStripSeparator toolStripSeparator1;
		private ToolStripSeparator toolStripSeparator2;
		private ToolStripDropDownButton _toolbar_SettingsSplit;
		private ToolStripButton _toolStripButton_addPenTrendBind;
		private ContextMenuStrip _contextMenu;
		private ToolStripMenuItem _toolStripMenuItem_addEventPen;
		private ToolStripButton _toolStripButton_Rename;

		public TrendPropertiesForm()
		{
			// Must run first, since the image lists, toolbar buttons and menu item used below are
			// created there.
			InitializeComponent();

			// The form closes as its frame's close box closes it (OnClosing asks whether to keep the
			// changes); a window without a frame closes through this button.
			Button closeButton = new Button { Text = "Close", DialogResult = DialogResult.Cancel };
			FlowLayoutPanel buttons = new FlowLayoutPanel { Dock = DockStyle.Bottom, FlowDirection = FlowDirection.RightToLeft, AutoSize = true };
			buttons.Controls.Add(closeButton);
			this.Controls.Add(buttons);
			// With CancelButton set, Escape clicks this button; its Cancel result closes the form,
			// and OnClosing may replace that result with Yes or No.
			this.CancelButton = closeButton;

			// инициализация images
			this._imageList.Images.Add(AddTrendPenImageKey,
				Ralvatix.ObjectModel.TimeSeriesAnalysis.Resources.LR.GetIcon("AddTrendPen.ico"));
			this._imageList.Images.Add(AddAlarmPenImageKey,
				Ralvatix.ObjectModel.TimeSeriesAnalysis.Resources.LR.GetIcon("AddAlarmPen.ico"));
			this._imageList.Images.Add(DelPenImageKey,
				Ralvatix.ObjectModel.TimeSeriesAnalysis.Resources.LR.GetIcon("DeletePen.ico"));
			this._imageList.Images.Add(DelTrendImageKey,
				Ralvatix.ObjectModel.TimeSeriesAnalysis.Resources.LR.GetIcon("DeleteTrend.ico"));
			this._imageList.Images.Add(UpImageKey,
				Ralvatix.ObjectModel.TimeSeriesAnalysis.Resources.LR.GetIcon("UpArrow.ico"));
			this._imageList.Images.Add(DownImageKey,
				Ralvatix.ObjectModel.TimeSeriesAnalysis.Resources.LR.GetIcon("DownArrow.ico"));
			this._imageList.Images.Add(ResetPropsImageKey,
				Ralvatix.ObjectModel.TimeSeriesAnalysis.Resources.LR.GetIcon("RestoreSettings.ico"));
			this._imageList.Images.Add(CreateSettingsImageKey,
				Ralvatix.ObjectModel.TimeSeriesAnalysis.Resources.LR.GetIcon("CreateSettings.ico"));
			this._imageList.Images.Add(DeleteSettingsImageKey,
				Ralvatix.ObjectModel.TimeSeriesAnalysis.Resources.LR.GetIcon("DeleteSettings.ico"));
			this._imageList.Images.Add(AddPenTrendBindImageKey,
				Ralvatix.ObjectModel.TimeSeriesAnalysis.Resources.LR.GetIcon("AddPenTrendBind.ico"));
			this._imageList.Images.Add(RenameSettingsGroupsImageKey,
				Ralvatix.ObjectModel.TimeSeriesAnalysis.Resources.LR.GetIcon("SettingsGroupsRename.ico"));

			// InitializeToolbar looks images up in _imageList by key, so it has to follow the
			// registrations above.
			this.InitializeToolbar();

			// Tree icons are only resolved to indexes later, when InitializeTree and
			// AddPenNodeToTree create nodes.
			this._treeImageList.Images.Add(GroupTrendImageKey,
				Ralvatix.ObjectModel.TimeSeriesAnalysis.Resources.LR.GetIcon("EnergyChart.ico"));
			this._treeImageList.Images.Add(TrendImageKey,
				Ralvatix.ObjectModel.TimeSeriesAnalysis.Resources.LR.GetIcon("AGraph.ico"));
			this._treeImageList.Images.Add(TrendPenImageKey,
				Ralvatix.ObjectModel.TimeSeriesAnalysis.Resources.LR.GetIcon("TrendPens.ico"));
			this._treeImageList.Images.Add(AlarmPenImageKey,
				Ralvatix.ObjectModel.TimeSeriesAnalysis.Resources.LR.GetIcon("AlarmPens.ico"));

			this._toolStripMenuItem_addEventPen.Text = Strings.AddAlarmPen;
			this.Text = Strings.TrendFormTitle;
		}

		/// <summary>
		/// selectedItem is a trend or pen to preselect, or null; chart is edited in place and must
		/// not be null. Handlers are attached before ShowDialog, so the tree built during Load
		/// already reports changes. Drag-and-drop handlers are attached only for a writable chart,
		/// and IsReadOnly is read again at the end to detach the same set.
		/// </summary>
		public void ShowFormDialog(object selectedItem, AnalyticChart chart)
		{
			Constraints.ParameterNotNull(chart, "chart");

			// The clone is taken before any handler is attached or any edit is made, so it holds
			// the chart as it was when the dialog opened.
			this._backup = (AnalyticChart)chart.Clone();
			this._chart = chart;
			this._selectedItem = selectedItem;

			this._chart.ChangingSelectedSettingsGroup += this.OnChangingSelectedGroupSettings;
			this._chart.ChangedSelectedSettingsGroup += this.OnChangedSelectedGroupSettings;
			this._chart.SettingsGroups.CollectionChanged += this.OnSettingsGroupsChanged;
			this._chart.ChangedSize += this.OnChart_ChangedSize;

			// Подписываемся на события перемещения трендов и каналов
			this._treeView.AfterSelect += this.OnTreeViewAfterSelect;
			if (!this._chart.IsReadOnly)
			{
				this._treeView.ItemDrag += this.OnTreeViewItemDrag;
				this._treeView.DragDrop += this.OnTreeViewDragDrop;
				this._treeView.DragOver += this.OnTreeViewDragOver;
			}

			using (var ts = TransactionSequence.Create(UndoPolicy.Current, Strings.TrendFormTitle))
			{
				// The modal loop runs inside the sequence's using scope; ts may be null, which the
				// commit check allows for.
				DialogResult result = ShowDialog();

				// In design mode the only action is Commit, taken for a Yes result. At runtime the
				// only action is Restore from the backup, taken for No. A Cancel result, which the
				// close button gives when OnClosing did not ask, triggers neither.
				if (chart.DesignMode)
				{
					if (result == DialogResult.Yes && ts != null)
					{
						ts.Commit();
					}
				}
				else
				{
					if (result == DialogResult.No)
					{
						chart.Restore(this._backup);
					}
				}
			}
			// Detaching mirrors the subscriptions above, so the chart's events stop pointing at
			// this form once the dialog is over.
			this._chart.SettingsGroups.CollectionChanged -= this.OnSettingsGroupsChanged;
			this._chart.ChangingSelectedSettingsGroup -= this.OnChangingSelectedGroupSettings;
			this._chart.ChangedSelectedSettingsGroup -= this.OnChangedSelectedGroupSettings;
			this._chart.ChangedSize -= this.OnChart_ChangedSize;

			// Отписываемся от события перемещения тренд и каналов
			this._treeView.AfterSelect -= this.OnTreeViewAfterSelect;
			if (!this._chart.IsReadOnly)
			{
				this._treeView.ItemDrag -= this.OnTreeViewItemDrag;
				this._treeView.DragDrop -= this.OnTreeViewDragDrop;
				this._treeView.DragOver -= this.OnTreeViewDragOver;
			}

			// UnAdviseSettingsGroup reads _chart, so it has to run before _chart is cleared below.
			UnAdviseSettingsGroup();
			this._propertyGrid.SelectedObject = null;
			this._treeView.Nodes.Clear();

			this._selectedItem = null;
			this._chart = null;
		}

		/// <summary>
		/// A size change of the chart counts as an unsaved edit, so closing afterwards asks whether
		/// to keep it.
		/// </summary>
		private void OnChart_ChangedSize(object sender, EventArgs e)
		{
			this._isDirty = true;
		}

		/// <summary>
		/// Returns the index that ImageList's IndexOfKey gives for the key, which is -1 when the
		/// key is not registered.
		/// </summary>
		private int GetIndexTreeImageList(string key)
		{
			Constraints.ParameterNotNullOrEmpty(key, "key");

			return this._treeImageList.Images.IndexOfKey(key);
		}

		/// <summary>
		/// Возвращает кнопку в выпадающем списке, соответствующая <see cref="SettingsGroup"/>.
		/// </summary>
		/// <param name="group">Группа настроек, для которой необходимо найти кнопку.</param>
		/// <returns>Кнопка, соответствующая переданной параметром <paramref name="group"/> или
		/// <c>null</c>, если группа не найдена.</returns>
		private ToolStripItem GetSelectedDropDownItemBySettingsGroup(SettingsGroup group)
		{
			Constraints.ParameterNotNull(group, "group");
			// Drop-down items carry their SettingsGroup in Tag; the match is by reference, and the
			// first hit or null is returned.
			return this._toolbar_SettingsSplit.DropDownItems.Cast<ToolStripItem>().FirstOrDefault(item => item.Tag == group);
		}

		#region Методы работы с пенами (создание, перемещение, удаление)

		/// <summary>
		/// Добавляет на панель узел трендового пера.
		/// </summary>
		private TreeNode AddPenNodeToTree(TreeNode rootNode, Pen pen)
		{
			// PenTrend instances get the trend-pen icon; every other pen type gets the alarm-pen
			// icon.
			int imageid;
			if (pen is PenTrend)
			{
				imageid = this.GetIndexTreeImageList(TrendPenImageKey);
			}
			else
			{
				imageid = this.GetIndexTreeImageList(AlarmPenImageKey);
			}
			// The node's Name is the pen Id as text, which is the key that lookups such as
			// Nodes[pen.Id.ToString()] depend on.
			TreeNode newPen = new TreeNode(pen.Name, imageid, imageid)
			{
				Tag = pen,
				Name = pen.Id.ToString()
			};

			rootNode.Nodes.Add(newPen);
			// Each node added here subscribes its pen, so discarding the node calls for UnAdvise,
			// as UpdateBranch does before it rebuilds a branch.
			this.Advise(pen);
			return newPen;
		}

		/// <summary>
		/// Toolbar handler: the creator ignores its binder argument and builds a PenAlarm with a
		/// new name from the trend; AddAlarmPen(CreateAlarmPen) sets the chosen binder on the pen
		/// afterwards.
		/// </summary>
		private void AddAlarmPen(object sender, EventArgs e)
		{
			this.AddAlarmPen(
				(trend, penBinding) => new PenAlarm(trend, trend.GetNewPenName(), null));
		}

		/// <summary>
		/// Добавляет новое перо.
		/// </summary>
		private void AddPen(CreatePen penCreator)
		{
			// GetTrendNode maps a selected pen to its parent trend node, so the new pen goes into
			// the trend of whatever is selected; without a selected trend or pen nothing happens.
			TreeNode node = this.GetTrendNode();
			if (node == null)
			{
				return;
			}

			var trend = node.Tag as Trend;
			// не получается добавлять перья без привязок!!!
			if (trend == null)
			{
				return;
			}
			// The binding starts as an empty BindingToAttribute and is passed by ref so the wizard
			// can replace it; trend.Owner.Owner.Owner and trend.Owner give the wizard its context.
			ITrendSourceBinding oldBinding = new BindingToAttribute();
			PenBindingWizardHelper.ChangeBinding(trend.Owner.Owner.Owner, trend.Owner, ref oldBinding);

			// A binding whose IsBinding is false ends the method before a pen exists, so neither
			// the trend nor the tree changes.
			if (!oldBinding.IsBinding)
			{
				return;
			}

			// The creator decides the pen type; AddTrendPen passes one that wraps the
			// PenSourceInfo in a PenTrend named by GetNewPenName.
			var newPen = penCreator(trend, new PenSourceInfo(oldBinding));
			trend.Pens.Add(newPen);

			this._isDirty = true;

			// Selecting the new node raises AfterSelect, which puts the pen into the property grid
			// and refreshes button states.
			this._treeView.SelectedNode = this.AddPenNodeToTree(node, newPen);
		}

		/// <summary>
		/// Добавляет новое перо.
		/// </summary>
		private void AddAlarmPen(CreateAlarmPen penCreator)
		{
			// Same trend lookup as AddPen, but the pen's source is an ObjectBinder picked in
			// ObjectBinderEditorForm, which is given only the alarm-condition editor control type.
			TreeNode node = this.GetTrendNode();
			if (node == null)
			{
				return;
			}

			var trend = node.Tag as Trend;
			// не получается добавлять перья без привязок!!!
			if (trend == null)
			{
				return;
			}
			ObjectBinder defaultBinder = null;

			using (var form = new ObjectBinderEditorForm())
			{
				DialogResult result = form.ShowDialog(
					null, trend, false, new[] { typeof(AlarmConditionBinderEditorControl) });
				// Binder is read before the result is checked, but it is used only after both
				// checks below have passed.
				defaultBinder = form.Binder;

				if (result != DialogResult.OK)
				{
					return;
				}
				// A CombinedConditionBinder is refused with a message box and a logged warning,
				// and no pen is created.
				if (form.Binder is CombinedConditionBinder)
				{
					MessageBox.Show(
						Strings.UnableToUseCombinedConditionBinding,
						HostConfiguration.Instance.Name,
						MessageBoxButtons.OK,
						MessageBoxIcon.Exclamation);
					Log.TraceWarning(
						Log.Warnings,
						new Exception(Strings.UnableToUseCombinedConditionBinding),
						null,
						false);
					return;
				}
			}

			// The creator gets null because the binder is assigned to the pen directly, together
			// with AlarmSourceMode None.
			var newPen = penCreator(trend, null);
			newPen.PenAlarmConditionAlarmBind = defaultBinder;
			newPen.AlarmSourceMode = ConstBindedValueMode.None;
			trend.Pens.Add(newPen);

			this._isDirty = true;

			this._treeView.SelectedNode = this.AddPenNodeToTree(node, newPen);
		}

		/// <summary>
		/// Добавляет перья тренда на дерево вьюхи.
		/// </summary>
		/// <param name="trend">Тренд.</param>
		/// <param name="rootNode">Корневой узел.</param>
		private void SetPens(Trend trend, TreeNode rootNode)
		{
			Constraints.ParameterNotNull(trend, "trend");
			Constraints.ParameterNotNull(rootNode, "rootNode");

			// Nodes are created for the pens GetLoadablePens returns, in that order, and each one
			// is subscribed through AddPenNodeToTree.
			foreach (Ralvatix.ObjectModel.TimeSeriesAnalysis.Model.Pen pen in trend.GetLoadablePens())
			{
				this.AddPenNodeToTree(rootNode, pen);
			}
		}
		#region Перемещение перьев

		/// <summary>
		/// Создает и возвращает копии перьев трендов для перемещения в указанном дереве вьюхи.
		/// </summary>
		/// <param name="nodes">Список выделенных узлов для перемещения.</param>
		/// <returns>Массив перьев.</returns>
		private static Pen[] CreatePenCopies(IEnumerable<TreeNode> nodes)
		{
			// Each node's Tag is cast to Pen, so only pen nodes may be passed; OnTreeViewItemDrag
			// starts a drag only when every selected node is a pen.
			Constraints.ParameterNotNull(nodes, "nodes");
			if (nodes == null)
			{
				return null;
			}
			// Если у нас все выделенные узлы пера трендов, то создаем копии трендовых
			// перьев
			return nodes
				.Select(node => (Pen)node.Tag)
				.Select(pen => new
				{
					Pen = pen,
					TrendPen = pen as PenTrend
				})
				.Select(a => {
					// Pens other than PenTrend are duplicated with Clone, and PenTrend instances
					// with Copy, so the results are new objects that can be inserted while the
					// originals stay where they are.
					if (a.TrendPen == null)
						return (Pen)a.Pen.Clone();
					return a.TrendPen.Copy();
				})
				.ToArray();
		}

		/// <summary>
		/// Вставляет пера <paramref name="pens"/> в тренд, родительский к узлу <paramref name="treeNode"/>, в позиции
		/// с номером <paramref name="index"/>.
		/// </summary>
		/// <param name="treeNode">Узел дерева.</param>
		/// <param name="pens">Список перьев для вставки в тренд.</param>
		[SuppressMessage("Microsoft.Design", "CA1062:Проверить аргументы или открытые методы", Justification = "Метод в дизайнере")]
		private void CopyPens(TreeNode treeNode, IList<Pen> pens)
		{
			Constraints.ParameterNotNull(treeNode, "treeNode");
			Constraints.ParameterNotNull(pens, "pens");

			TreeNode trendNode;

			// A drop on the root node, or on anything that is neither trend nor pen, is ignored.
			if (treeNode.Tag is Trend)
			{
				trendNode = treeNode;
			}
			else if (treeNode.Tag is Pen)
			{
				trendNode = treeNode.Parent;
			}
			else
			{
				return;
			}

			var trend = trendNode.Tag as Trend;

			if (trend == null)
			{
				return;
			}

			// Dropping on a trend node inserts at the start of that trend; dropping on a pen node
			// inserts right after it. Example: a drop on the pen at node position 2 inserts the
			// copies from position 3 on.
			int insertedIndex = 0;
			if (treeNode.Tag is Pen)
			{
				insertedIndex = treeNode.Index + 1;
			}

			// Names are made unique against the target trend's pens before insertion, so a pen
			// copied into its own trend gets a new name.
			CreatePenNames(pens, trend.Pens);
			trend.Pens.InsertItemsAt(insertedIndex, pens);

			// UpdateScriptModule is called only on the PenTrend copies, after they are in the
			// trend.
			foreach (PenTrend pen in pens.OfType<PenTrend>())
			{
				pen.UpdateScriptModule();
			}

			// UpdateBranch rebuilds the trend's child nodes from the model, which is how the
			// inserted pens show up in the tree.
			this.UpdateBranch(trend);
		}

		/// <summary>
		/// Задает перьям <paramref name="pens"/> имена, не совпадающие с именами уже существующих перьев.
		/// </summary>
		/// <param name="pens">Список вставляемых перьев.</param>
		/// <param name="existsPens">Список существующих перьев.</param>
		private static void CreatePenNames(IEnumerable<Pen> pens, IEnumerable<Pen> existsPens)
		{
			// names grows with each pen handled, so two incoming pens with the same name also end
			// up distinct. Example: existing A and B, incoming A and A; the first A is renamed by
			// CreateUniqueName against A and B, that name is added, and the second A is renamed
			// against the larger list.
			List<string> names = existsPens.Select(pen => pen.Name).ToList();

			foreach (Pen pen in pens)
			{
				if (!names.Contains(pen.Name))
				{
					names.Add(pen.Name);
				}
				else
				{
					pen.Name = ArrayUtilities.CreateUniqueName(names, pen.Name);
					names.Add(pen.Name);
				}
			}
		}

		/// <summary>
		/// Удаляет узлы, переданные параметром <paramref name="nodes"/>.
		/// </summary>
		/// <param name="nodes">Список узлов для удаления.</param>
		[SuppressMessage("Microsoft.Design", "CA1062:Проверить аргументы или открытые методы", Justification = "Метод в дизайнере")]
		private void DeletePens(IList<TreeNode> nodes)
		{
			Constraints.ParameterNotNull(nodes, "nodes");
			if (nodes == null || nodes.Count <= 0)
			{
				return;
			}

			// Used after a move drop; the parent of the first node gives the trend for the whole
			// list, so all nodes are expected to belong to one trend.
			TreeNode parentNode = nodes[0].Parent;

			var trend = parentNode.Tag as Trend;

			List<Pen> pens = nodes.Select(node => node.Tag).OfType<Pen>().ToList();

			if (trend != null)
			{
				trend.Pens.DeleteItemsAt(pens);
			}
			this.UpdateBranch(trend);
		}
		#endregion
		#endregion

		/// <summary>
		/// Инициализирует дерево вьюхи (трендами, перьями и линиями).
		/// </summary>
		private void InitializeTree()
		{
			this._treeView.BeginUpdate();
			try
			{

				// Subscriptions in every settings group are removed first, because the loop below
				// subscribes each trend and pen of the active group again.
				this.UnAdviseSettingsGroup();

				// The root node stands for the chart's owner, cast to INamed for its caption; its
				// Tag is that owner rather than a trend or pen, which is how the handlers tell it
				// apart.
				TreeNode mainNode = new TreeNode(((INamed)this._chart.Owner).Name,
					this.GetIndexTreeImageList(GroupTrendImageKey),
					this.GetIndexTreeImageList(GroupTrendImageKey))
				{
					Tag = this._chart.Owner
				};

				// Тренды (настройки)
				foreach (Trend trend in this._chart.ActiveSettingsGroup.Trends)
				{
					// Trend nodes are named by trend Id so UpdateBranch and the selection helpers
					// can find them with Nodes[0].Nodes[id].
					TreeNode trendNode = new TreeNode(trend.Name, this.GetIndexTreeImageList(TrendImageKey),
						this.GetIndexTreeImageList(TrendImageKey))
					{
						Tag = trend,
						Name = trend.Id.ToString()
					};

					mainNode.Nodes.Add(trendNode);
					this.Advise(trend);
					// Перья
					this.SetPens(trend, trendNode);
				}
				// Old nodes are cleared only after the new tree is built, and all of it happens
				// between BeginUpdate and EndUpdate, so the view is redrawn once.
				this._treeView.Nodes.Clear();

				// установка на поддерево
				this._treeView.Nodes.Add(mainNode);
				this._treeView.ExpandAll();
			}
			finally
			{
				this._treeView.EndUpdate();
			}
		}
		
		/// <summary>
		/// Buttons given a null handler here (delete trend, new group, delete group) get their
		/// Click handler in InitializeComponent and take only the image and tooltip from this call.
		/// </summary>
		private void InitializeToolbar()
		{
			InitToolBarButton(this._toolbar_addTrendPen, this._imageList.Images[AddTrendPenImageKey],
				Strings.AddTrendPen, this.AddTrendPen);
			InitToolBarButton(this._toolbar_addAlarmPen, this._imageList.Images[AddAlarmPenImageKey],
				Strings.AddAlarmPen, this.AddAlarmPen);
			InitToolBarButton(this._toolbar_deletePens, this._imageList.Images[DelPenImageKey], Strings.DeletePen,
				this.DeletePen);
			InitToolBarButton(this._toolbar_deleteTrend, this._imageList.Images[DelTrendImageKey],
				Strings.DeleteTrendToolTip, null);
			InitToolBarButton(this._toolbar_up, this._imageList.Images[UpImageKey], Strings.MoveUpPen,
				this.MoveUpPen);
			InitToolBarButton(this._toolbar_down, this._imageList.Images[DownImageKey], Strings.MoveDownPen,
				this.MoveDownPen);
			InitToolBarButton(this._toolbar_resetprops, this._imageList.Images[ResetPropsImageKey],
				Strings.ResetProperties, this.ResetProperties);
			InitToolBarButton(this._toolbar_newSettings, this._imageList.Images[CreateSettingsImageKey],
				Strings.CreateSettingsGroupFromCurrent, null);
			InitToolBarButton(this._toolbar_deleteSettings, this._imageList.Images[DeleteSettingsImageKey],
				Strings.DeleteSettingsGroup, null);
			InitToolBarButton(this._toolStripButton_addPenTrendBind, this._imageList.Images[AddPenTrendBindImageKey],
				Strings.AddPensFromBindingFormText, this.AddPenTrendBind);
			InitToolBarButton(this._toolStripButton_Rename, this._imageList.Images[RenameSettingsGroupsImageKey],
				Strings.RenameSettingsGroup, this.RenameSettingsGroup);
		}

		private static void InitToolBarButton(ToolStripItem button, Image image, string tooltipText,
			EventHandler handler)
		{
			// A null handler leaves Click untouched; the tooltip and image are set in every case.
			button.ToolTipText = tooltipText;
			if (handler != null)
			{
				button.Click += handler;
			}
			button.Image = image;
		}

		/// <summary>
		/// Добавляет трендовое перо.
		/// </summary>
		private void AddTrendPen(object sender, EventArgs e)
		{
			// The creator wraps the PenSourceInfo that AddPen built from the wizard's binding in a
			// new PenTrend.
			this.AddPen((trend, penBinding) => new PenTrend(trend, trend.GetNewPenName(), penBinding));
		}

		/// <summary>
		/// Вызывает мастер создания привязок и добавляет перья в таблицу свойств.
		/// </summary>
		private void AddPenTrendBind(object sender, EventArgs e)
		{
			TreeNode node = this.GetTrendNode();
			if (node == null)
			{
				return;
			}

			var trend = node.Tag as Trend;
			if (trend == null)
			{
				return;
			}
			// Comparing the pen count before and after the binding form shows whether pens were
			// added; only a change sets _isDirty. Example: 3 then 5 sets it; 3 then 3 leaves it as
			// it was.
			int count = trend.Pens.Count;
			AddPensFromBindingForm.AddPensFromBinding(this._chart.BindingGroups, trend);
			this._isDirty |= trend.Pens.Count != count;
			this.UpdateBranch(trend);
		}

		private void RenameSettingsGroup(object sender, EventArgs e)
		{
			var settings = this._chart.ActiveSettingsGroup;
			// Renaming is done by creating a group from the current one under the new name,
			// removing the old group and calling OnDeleted on it; the collection changes reach
			// OnSettingsGroupsChanged, which updates the drop-down.
			using (CreateGroupSettingsForm nameForm = new CreateGroupSettingsForm(this._chart.SettingsGroups, settings.Name))
			{
				if (nameForm.ShowDialog(this) == DialogResult.OK)
				{
					this._chart.CreateNewSettingsGroupFromCurrent(nameForm.SettingsGroupName);
					this._chart.SettingsGroups.Remove(settings);
					settings.OnDeleted();
				}
			}
		}

		/// <summary>
		/// Вызывает событие сброса настроек.
		/// </summary>
		private void ResetProperties(object sender, EventArgs e)
		{
			// Does nothing in design mode; the chart is otherwise given a clone of the backup, so
			// _backup stays usable for later resets. Only _isDirty is cleared, and _isASGDirty is
			// left as it is.
			if (this._chart.DesignMode)
			{
				return;
			}

			this._chart.Restore((AnalyticChart)this._backup.Clone());
			this._isDirty = false;
		}

		/// <summary>
		/// Перемещает перо выбранного тренда ближе к поверхности.
		/// </summary>
		private void MoveDownPen(object sender, EventArgs e)
		{
			// List positions of all selected pens within their owning trends.
			var indexes = new List<TreeNode>(this._treeView.SelectedNodes)
				.Select(treeNode => treeNode.Tag)
				.OfType<Pen>()
				.Select(pent => pent.Owner.Pens.IndexOf(pent));

			// Appending 0 keeps Max defined on an empty sequence; with pens at positions 1 and 4
			// selected, max is 4 and MoveDown receives 4.
			int max = indexes.Concat(new[] { 0 }).Max();

			// The owner of the first selected pen is the trend whose list is moved and whose
			// branch is rebuilt.
			Pen pen = this._treeView.SelectedNodes[0].Tag as Pen;

			if (pen == null || pen.Owner == null) // трогать пока нельзя...
			{
				return;
			}

			// перемещение в сам объект
			pen.Owner.Pens.MoveDown(max);
			this._isDirty = true;

			this.UpdateBranch(pen.Owner);
			// After the rebuild, the first selected pen's node is found again by trend Id and pen
			// Id and reselected.
			this._treeView.SelectedNode = this._treeView.Nodes[0].Nodes[pen.Owner.Id.ToString()].Nodes[pen.Id.ToString()];
		}

		/// <summary>
		/// Перемещает перо выбранного тренда дальше от поверхности.
		/// </summary>
		private void MoveUpPen(object sender, EventArgs e)
		{
			var indexes = new List<TreeNode>(this._treeView.SelectedNodes)
				.Select(treeNode => treeNode.Tag)
				.OfType<Pen>()
				.Select(pent => pent.Owner.Pens.IndexOf(pent));

			// int.MaxValue keeps Min defined on an empty sequence; with pens at positions 2 and 5
			// selected, min is 2 and MoveUp receives 2.
			int min = indexes.Concat(new[] { int.MaxValue }).Min();

			Pen pen = this._treeView.SelectedNodes[0].Tag as Pen;
			if (pen == null || pen.Owner == null) // трогать пока нельзя....
			{
				return;
			}

			// перемещение в сам объект
			pen.Owner.Pens.MoveUp(min);
			this._isDirty = true;

			this.UpdateBranch(pen.Owner);
			this._treeView.SelectedNode = this._treeView.Nodes[0].Nodes[pen.Owner.Id.ToString()].Nodes[pen.Id.ToString()];
		}

		/// <summary>
		/// Обновляет переданную ветвь тренда.
		/// </summary>
		/// <param name="trend">Тренд.</param>
		private void UpdateBranch(Trend trend)
		{
			// Finds the trend node by Id under the root, clears its children, unsubscribes each
			// pen still in trend.Pens and re-adds nodes through SetPens, which subscribes them
			// again. Pens already removed from trend.Pens are not reached here, so DeletePen
			// unsubscribes them before deleting.
			TreeNode trendNode = this._treeView.Nodes[0].Nodes[trend.Id.ToString()];
			trendNode.Nodes.Clear();

			trend.Pens.ForEach(this.UnAdvise);

			this.SetPens(trend, trendNode); // обновление ветви 
		}

		/// <summary>
		/// Удаляет выбранные перья тренда.
		/// </summary>
		private void DeletePen(object sender, EventArgs e)
		{
			TreeNode trendNode = this.GetTrendNode();
			if (trendNode == null)
			{
				return;
			}

			// получаем ближайший объект, который останется после удаления
			object nearestNodeTag = GetNearestNodeTag(trendNode, this._treeView.SelectedNodes);

			var trend = trendNode.Tag as Trend;
			var penList = new List<Pen>();

			// Only pen nodes in the selection are unsubscribed and deleted; a selected trend node
			// is skipped.
			foreach (TreeNode node in this._treeView.SelectedNodes)
			{
				var pen = node.Tag as Pen; // проверяем дочерний узел
				if (pen != null)
				{
					this.UnAdvise(pen);
					penList.Add(pen);
				}
			}

			if (trend != null)
			{
				trend.Pens.DeleteItemsAt(penList);
				this._isDirty = true;
			}
			this.UpdateBranch(trend);

			// селектим near-элемент
			this.SelectNodeByTag(trendNode, nearestNodeTag);
		}

		private void SelectNodeByTag(TreeNode rootNode, object obj)
		{
			// The root is matched with Equals, and its children by reference on Tag. On a root
			// match the selection is set to null first, so the assignment is a real change even
			// when rootNode was already selected.
			if (rootNode.Tag.Equals(obj))
			{
				this._treeView.SelectedNode = null;
				this._treeView.SelectedNode = rootNode;
				return;
			}

			TreeNode[] nodes = new TreeNode[rootNode.Nodes.Count];
			rootNode.Nodes.CopyTo(nodes, 0);
			TreeNode result = Array.Find(nodes, treeNode => treeNode.Tag == obj);

			if (result != null)
			{
				this._treeView.SelectedNode = result;
			}
		}

		[SuppressMessage("Microsoft.Design",
			"CA1062:Проверить аргументы или открытые методы", Justification = "Метод в дизайнере")]
		private static object GetNearestNodeTag(TreeNode trendNode, IEnumerable<TreeNode> nodes)
		{
			// minIndex becomes the lowest list position among the selected pens, or -1 when a
			// non-pen node is in the selection. Above 0, the node just before it is picked, which
			// cannot be selected since minIndex is the smallest. At 0, the next node is picked
			// when there are at least two children; otherwise the trend itself. Example: five
			// pens, pens 2 and 3 selected, gives pen 1; pen 0 alone of three gives pen 1; pen 0 as
			// the only pen gives the trend.
			var nodeslist = new List<TreeNode>(nodes);
			TreeNode nearestNode = trendNode;

			int minIndex = int.MaxValue;
			foreach (TreeNode node in nodeslist)
			{
				if (node.Tag is Pen)
				{
					int index = (node.Tag as Pen).Owner.Pens.IndexOf(node.Tag as Pen);
					if (index < minIndex)
					{
						minIndex = index;
					}
				}
				else
				{
					minIndex = -1;
				}
			}
			int nearestDeleteNodeIndex = minIndex;
			if (nearestDeleteNodeIndex > 0)
			{
				nearestNode = trendNode.Nodes[nearestDeleteNodeIndex - 1];
			}
			else if (nearestDeleteNodeIndex <= trendNode.Nodes.Count - 2 && nearestDeleteNodeIndex != -1)
			{
				nearestNode = trendNode.Nodes[nearestDeleteNodeIndex + 1];
			}

			return nearestNode.Tag;
		}

		/// <summary>
		/// Возвращает узел дерева, имеющий тип <see cref="Trend"/>.
		/// </summary>
		/// <returns>Значение по умолчанию для типа <see cref="TreeNode"/> или <see cref="TreeNode"/>.
		/// </returns>
		private TreeNode GetTrendNode()
		{
			// Returns the selected trend node, the parent of a selected pen node, or null for the
			// root or an empty selection; only SelectedNode is checked, not the rest of a
			// multi-selection.
			TreeNode pen = null;
			if (this._treeView.SelectedNode != null && this._treeView.SelectedNode.Tag is Pen)
			{
				pen = this._treeView.SelectedNode.Parent;
			}
			if (this._treeView.SelectedNode != null && this._treeView.SelectedNode.Tag is Ralvatix.ObjectModel.TimeSeriesAnalysis.Model.Trend)
			{
				pen = this._treeView.SelectedNode;
			}

			return pen;
		}

		/// <summary>
		/// Обновляет состояние кнопок.
		/// </summary>
		[SuppressMessage("Microsoft.Design", "CA1062:Проверить аргументы или открытые методы", Justification = "Метод в дизайнере")]
		private void UpdateButtonStates()
		{
			// These three depend only on the chart and its active group, so they run before the
			// selection-based checks.
			this.CheckEnableResetSettings();
			this.CheckEnableDeleteSettingsGroup();
			this.CheckEnableCreateSettingsGroup();

			// With nothing selected or a read-only chart, each pen and trend editing button is
			// disabled.
			if (this._treeView.SelectedNodes.Count == 0 || this._chart.IsReadOnly)
			{
				this._toolbar_addTrendPen.Enabled = false;
				this._toolbar_addAlarmPen.Enabled = false;
				this._toolStripButton_addPenTrendBind.Enabled = false;
				this._toolbar_deletePens.Enabled = false;
				this._toolbar_deleteTrend.Enabled = false;
				this._toolbar_down.Enabled = false;
				this._toolbar_up.Enabled = false;
			}
			else
			{
				List<TreeNode> list = new List<TreeNode>(this._treeView.SelectedNodes);
				List<TreeNode> trendNodes = list.FindAll(treeNode => treeNode.Tag is Ralvatix.ObjectModel.TimeSeriesAnalysis.Model.Trend);
				List<TreeNode> penNodes = list.FindAll(treeNode => treeNode.Tag is Ralvatix.ObjectModel.TimeSeriesAnalysis.Model.Pen);

				bool allIsPen = list.TrueForAll(treeNode => treeNode.Tag is Ralvatix.ObjectModel.TimeSeriesAnalysis.Model.Pen);
				// Needs at least one selected trend and each selected pen owned by the first
				// selected trend. Example: a trend with two of its own pens gives true; a trend
				// with a pen of another trend gives false.
				bool allPensOfOneTrend = trendNodes.Count > 0 && penNodes.TrueForAll(treeNode => treeNode.Tag is Ralvatix.ObjectModel.TimeSeriesAnalysis.Model.Pen && ((Ralvatix.ObjectModel.TimeSeriesAnalysis.Model.Pen)treeNode.Tag).Owner.Equals((Ralvatix.ObjectModel.TimeSeriesAnalysis.Model.Trend)trendNodes[0].Tag));

				// CheckEnableDeletePens also sets the delete-trend button, and
				// CheckEnableDeleteTrend runs right after it, so the later value is the one that
				// sticks.
				this.CheckEnableDeletePens(allIsPen);
				this.CheckEnableDeleteTrend(trendNodes, allPensOfOneTrend);
				this.CheckEnableAddPens(trendNodes, allIsPen, allPensOfOneTrend);
				this.CheckEnableResetSettings();
				this.CheckEnableUpDownArrow(list, allIsPen);
			}
		}
		/// <summary>
		/// Проверяет и задает активность кнопок создания группы настроек.
		/// </summary>
		private void CheckEnableCreateSettingsGroup()
		{
			// The drop-down and the new-group button are switched together, and both are off for a
			// read-only chart.
			this._toolbar_SettingsSplit.Enabled = this._toolbar_newSettings.Enabled = !this._chart.IsReadOnly;
		}

		/// <summary>
		/// Проверяет активность кнопки сброса настроек и задает её.
		/// </summary>
		private void CheckEnableResetSettings()
		{
			bool isDirty = false;
			// The chart is asked, as an IServiceProvider, for IProjectItemBoundObject; the active
			// group's IsDirty counts only when that service is there. Reset is then enabled only
			// if the chart has an owner, cast to IProjectItemBoundObject, that is not in design
			// mode.
			IServiceProvider provider = this._chart;
			if (provider != null && (IProjectItemBoundObject)provider.GetService(typeof(IProjectItemBoundObject)) != null)
			{
				isDirty = this._chart.ActiveSettingsGroup.IsDirty;
			}
			this._toolbar_resetprops.Enabled = (this._chart.Owner != null && !((IProjectItemBoundObject)this._chart.Owner).IsDesignMode) && isDirty;
		}

		/// <summary>
		/// Проверяет активность кнопки удаления тренда и задает её.
		/// </summary>
		/// <param name="listTrendNodes">Список тренд-узлов.</param>
		/// <param name="allPensOfOneTrend">Все перья одного тренда.</param>
		private void CheckEnableDeleteTrend(IList<TreeNode> listTrendNodes, bool allPensOfOneTrend)
		{
			// Needs exactly one selected trend, another node beside it under the root, each
			// selected pen owned by it, and an ITrendProvider from the chart's owner. Example: two
			// trends with one selected gives 2 > 1; a single trend gives 1 > 1, so the button
			// stays off.
			var trendProvider = this._chart.Owner == null ? null : (ITrendProvider)((IServiceProvider)this._chart.Owner).GetService(typeof(ITrendProvider));
			this._toolbar_deleteTrend.Enabled = (listTrendNodes.Count == 1 && listTrendNodes[0].Parent.Nodes.Count > listTrendNodes.Count && allPensOfOneTrend && trendProvider != null);
		}

		/// <summary>
		/// Проверяет активность кнопок создания перьев и задает их.
		/// </summary>
		/// <param name="listTrendNodes">Список тренд-узлов.</param>
		/// <param name="allIsPen">Все перья.</param>
		/// <param name="allPensOfOneTrend">Все перья одного тренда.</param>
		private void CheckEnableAddPens(ICollection<TreeNode> listTrendNodes, bool allIsPen, bool allPensOfOneTrend)
		{
			// IsRTClient turns off adding trend and alarm pens, but not adding pens from bindings.
			bool isRestService = !this._chart.IsRTClient;
			bool isParentTrend = false;
			if (listTrendNodes != null)
			{
				// With one selected trend, each selected pen must be its own; with no trend, the
				// selection must be pens only, and GetTrendNode later takes the parent of
				// SelectedNode. Two or more trends leave isParentTrend false and all three buttons
				// off.
				if (listTrendNodes.Count == 1)
				{
					isParentTrend = allPensOfOneTrend;
				}
				if (listTrendNodes.Count == 0)
				{
					isParentTrend = allIsPen;
				}
			}
			this._toolbar_addTrendPen.Enabled = isParentTrend & isRestService;
			this._toolStripButton_addPenTrendBind.Enabled = isParentTrend;
			this._toolbar_addAlarmPen.Enabled = isParentTrend & isRestService;
		}

		/// <summary>
		/// Проверяет активность удаления перьев и задает её.
		/// </summary>
		/// <param name="allIsPen">Все перья.</param>
		private void CheckEnableDeletePens(bool allIsPen)
		{
			bool isPen = allIsPen;
			if (isPen)
			{
				isPen = !this._treeView.SelectedNodes.Contains(this._treeView.Nodes[0]);
			}
			// кнопка "Удаление тренда" меняется одновременно с кнопкой удаления
			this._toolbar_deleteTrend.Enabled = isPen;
			this._toolbar_deletePens.Enabled = isPen;
		}

		/// <summary>
		/// Проверяет активность кнопок перемещения вверх, вниз и задает их.
		/// </summary>
		/// <param name="trendNodeList">Список тренд-узлов.</param>
		/// <param name="allIsPen">Все перья.</param>
		private void CheckEnableUpDownArrow(IEnumerable<TreeNode> trendNodeList, bool allIsPen)
		{
			// min and max are the lowest and highest list positions of the selected pens. Up is
			// off when min is 0; down is off when max is the last position in the first selected
			// pen's trend. Example: four pens with 1 and 3 selected enable up and disable down.
			if (allIsPen)
			{
				int min = int.MaxValue;
				int max = 0;

				foreach (TreeNode node in trendNodeList)
				{
					var pen = node.Tag as Pen;
					if (pen != null)
					{
						int penIndex = pen.Owner.Pens.IndexOf(pen);
						if (penIndex < min)
						{
							min = penIndex;
						}

						if (penIndex > max)
						{
							max = penIndex;
						}
					}
				}

				this._toolbar_up.Enabled = min != 0;
				var firentPen = this._treeView.SelectedNodes[0].Tag as Pen;

				if (firentPen != null)
				{
					Trend trend = firentPen.Owner;

					if (trend != null)
					{
						this._toolbar_down.Enabled = !(max == trend.Pens.Count - 1);
					}
				}
			}
			else
			{
				this._toolbar_up.Enabled = false;
				this._toolbar_down.Enabled = false;
			}
		}

		/// <summary>
		/// Проверяет активность кнопки удаления группы настроек и задает её.
		/// </summary>
		private void CheckEnableDeleteSettingsGroup()
		{
			// Deleting is offered only for a non-default active group on a writable chart that has
			// at least one group.
			this._toolbar_deleteSettings.Enabled = this._chart.SettingsGroups.Count > 0 && !this._chart.IsReadOnly &&
				!this._chart.ActiveSettingsGroup.IsDefault;
		}

		#region Обработка DragDrop-событий

		/// <summary>
		/// Вызывается при начале перетаскивания.
		/// </summary>
		private void OnTreeViewItemDrag(object sender, ItemDragEventArgs e)
		{
			// A drag starts only when every selected node is a pen, carrying the selected
			// TreeNodes as an array with copy and move allowed. Shift held alone starts nothing;
			// Ctrl alone and any other key state start the same drag.
			if (
				!Array.TrueForAll(
					this._treeView.SelectedNodes.ToArray(),
					treeNode => treeNode.Tag is Pen))
			{
				return;
			}

			if (ModifierKeys == Keys.Control)
			{
				this.DoDragDrop(this._treeView.SelectedNodes.ToArray(), DragDropEffects.Copy | DragDropEffects.Move);
			}
			else if (ModifierKeys != Keys.Control && ModifierKeys != Keys.Shift)
			{
				this.DoDragDrop(this._treeView.SelectedNodes.ToArray(), DragDropEffects.Copy | DragDropEffects.Move);
			}
		}

		/// <summary>
		/// Вызывается в процессе перемещения перетаскиваемого объекта.
		/// </summary>
		[SuppressMessage("Microsoft.Design", "CA1062:Проверить аргументы или открытые методы", Justification = "Метод в дизайнере")]
		private void OnTreeViewDragOver(object sender, DragEventArgs e)
		{
			// The screen point is converted to tree coordinates and hit-tested, and a pen target
			// is widened to its trend node.
			TreeViewHitTestInfo hitInfo = this._treeView.HitTest(this._treeView.PointToClient(new Point(e.X, e.Y)));
			if (hitInfo.Node == null)
			{
				return;
			}

			TreeNode trendNode = hitInfo.Node;
			if (hitInfo.Node.Tag is Pen)
			{
				trendNode = hitInfo.Node.Parent;
			}

			Constraints.ParameterNotNull(trendNode, "trendNode");

			if (!e.Data.GetDataPresent(typeof(TreeNode[])))
			{
				return;
			}

			var pens = (TreeNode[])e.Data.GetData(typeof(TreeNode[]));

			// Ctrl alone gives Copy on any node with a Tag. Any other key state except Shift alone
			// gives Move only when the target trend differs from the first dragged pen's trend;
			// otherwise None. Example: pens of trend A over a pen of trend B show Move, over trend
			// A show None. Shift alone leaves Effect unchanged.
			if (hitInfo.Node.Tag == null)
			{
				e.Effect = DragDropEffects.None;
			}
			else if (ModifierKeys == Keys.Control)
			{
				e.Effect = DragDropEffects.Copy;
			}
			else if (ModifierKeys != Keys.Control && ModifierKeys != Keys.Shift)
			{
				e.Effect = (pens[0].Parent.Tag != trendNode.Tag) ? DragDropEffects.Move : DragDropEffects.None;
			}
		}

		/// <summary>
		/// Вызывается при завершении перетаскивания.
		/// </summary>
		[SuppressMessage("Microsoft.Design", "CA1062:Проверить аргументы или открытые методы", Justification = "Метод в дизайнере")]
		[SuppressMessage("Microsoft.Design", "CA1806:DoNotIgnoreMethodResults", MessageId = "Ralvatix.ObjectModel.TimeSeriesAnalysis.Chart.Pen.#.ctor(Ralvatix.ObjectModel.TimeSeriesAnalysis.Chart.Trend,Ralvatix.ObjectModel.TimeSeriesAnalysis.Chart.Pen)", Justification = "Перо добавлено в тред")]
		private void OnTreeViewDragDrop(object sender, DragEventArgs e)
		{
			// Copies are always built first. For Copy they are inserted at the drop node; for Move
			// they are inserted and then the originals are deleted. The copies, not the originals,
			// end up selected under the target trend.
			TreeViewHitTestInfo hitInfo = this._treeView.HitTest(this._treeView.PointToClient(new Point(e.X, e.Y)));
			if (hitInfo.Node == null)
			{
				return;
			}

			TreeNode trendNode = hitInfo.Node;
			if (trendNode.Tag is Pen)
			{
				trendNode = trendNode.Parent;
			}

			if (!e.Data.GetDataPresent(typeof(TreeNode[])))
			{
				return;
			}

			var pens = CreatePenCopies((TreeNode[])e.Data.GetData(typeof(TreeNode[])));
			if (e.Effect == DragDropEffects.Copy)
			{
				this.CopyPens(hitInfo.Node, pens);
			}
			else if (e.Effect == DragDropEffects.Move)
			{
				this.CopyPens(hitInfo.Node, pens);
				// DeletePens receives the dragged nodes and takes the trend to delete from out of
				// the first node's parent.
				this.DeletePens((TreeNode[])e.Data.GetData(typeof(TreeNode[])));
			}
			this.SelectNodes(trendNode, pens);
		}
		#endregion

		#region Обработка событий формы
		/// <summary>
		/// Вызывается при загрузке формы.
		/// </summary>
		private void OnLoad(object sender, EventArgs e)
		{
			// Добавление наименований на комбо-бокс настроек
			this.LoadSettingsGroup();
			// Добавление узлов в дерево вьюхи
			this.InitializeTree();
			// Разворачиваем дерево
			this._treeView.ExpandAll();

			// Preselection runs after the tree exists, since SelectNode finds nodes by trend and
			// pen Id.
			this.SelectNode();
			this._treeView.Invalidate(true);
		}

		#region Изменения набора групп настроек
		/// <summary>
		/// Вызывается изменении выбранной группы настроек.
		/// </summary>
		private void OnChangedSelectedGroupSettings(object sender, EventArgs e)
		{
			// Runs after the active group has changed, with the old group already unsubscribed by
			// OnChangingSelectedGroupSettings; it shows the new name, rebuilds the tree with its
			// first trend selected and refreshes the buttons.
			this._isDirty = true;
			this._toolbar_SettingsSplit.Text = this._chart.ActiveSettingsGroup.Name;
			this.LoadGroupSettings();
			this.UpdateButtonStates();
		}

		/// <summary>
		/// Вызывается при изменении списка групп настроек.
		/// </summary>
		private void OnSettingsGroupsChanged(object sender, CollectionChangeEventArgs e)
		{
			this._isDirty = true;
			// e.Element is cast to SettingsGroup for every action; Refresh rebuilds both the
			// drop-down and the tree.
			ToolStripItem item = this.GetSelectedDropDownItemBySettingsGroup((SettingsGroup)e.Element);
			switch (e.Action)
			{
				case CollectionChangeAction.Remove:
					this._toolbar_SettingsSplit.DropDownItems.Remove(item);
					break;
				case CollectionChangeAction.Add:
					this.CreateSettingsGroupItem((SettingsGroup)e.Element);
					break;
				case CollectionChangeAction.Refresh:
					this.LoadSettingsGroup();
					this.LoadGroupSettings();
					break;
			}
		}
		#endregion

		/// <summary>
		/// Вызывается при изменении свойства одного из тренодов и перьев.
		/// </summary>
		private void OnTreeNodePropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			// Any property change of a subscribed trend or pen marks the form dirty. Only a Name
			// change touches the tree: a trend node is found directly under the root by Id, and a
			// pen node under its owner's trend node.
			this._isDirty = true;
			this.UpdateButtonStates();
			if (e.PropertyName != "Name")
			{
				return;
			}

			if (sender is Ralvatix.ObjectModel.TimeSeriesAnalysis.Model.Trend || sender is Ralvatix.ObjectModel.TimeSeriesAnalysis.Model.Pen)
			{
				var trend = sender as Ralvatix.ObjectModel.TimeSeriesAnalysis.Model.Trend;
				if (trend != null)
				{
					this._treeView.Nodes[0].Nodes[trend.Id.ToString()].Text = trend.Name;
				}
				var pen = sender as Ralvatix.ObjectModel.TimeSeriesAnalysis.Model.Pen;
				if (pen != null)
				{
					this._treeView.Nodes[0].Nodes[pen.Owner.Id.ToString()].Nodes[pen.Id.ToString()].Text = pen.Name;
				}
			}
		}

		private void OnCreateSettings_Click(object sender, EventArgs e)
		{
			this.CreateNewGroupSettings();
		}

		/// <summary>
		/// Вызывается при нажатии на кнопке в выпадающем списке.
		/// </summary>
		private void OnGroupItemClicked(object sender, ToolStripItemClickedEventArgs e)
		{
			// отмечаем одну активную галочку
			foreach (ToolStripMenuItem item in this._toolbar_SettingsSplit.DropDownItems.OfType<ToolStripMenuItem>())
			{
				// Leaves only the clicked item checked; DropDownClosed then reads the checked item
				// as the choice.
				item.Checked = item == e.ClickedItem;
			}
		}

		/// <summary>
		/// Вызывается при закрытии всплывающего списка.
		/// </summary>
		private void OnToolbar_SettingsSplit_DropDownClosed(object sender, EventArgs e)
		{
			// получение выбранной группы из списка
			var group = (SettingsGroup)this._toolbar_SettingsSplit.DropDownItems.OfType<ToolStripMenuItem>().First(item => item.Checked).Tag;
			if (this._chart.ActiveSettingsGroup == group)
			{
				return;
			}

			// At runtime with unsaved edits, the user is asked whether to keep them; No restores
			// the chart from a clone of the backup before the switch. Design mode and a clean
			// state skip the question.
			if (!this._chart.DesignMode && this._isDirty &&
				MessageBox.Show(
				this,
				string.Format(CultureInfo.CurrentCulture, Strings.ChangeSettingsGroup, this._chart.ActiveSettingsGroup.Name),
				Strings.ChangedSettingsGroup,
				MessageBoxButtons.YesNo,
				MessageBoxIcon.Question) == DialogResult.No)
			{
				this._chart.Restore((AnalyticChart)this._backup.Clone());
			}
			this._chart.ActiveSettingsGroup = group;
			
			// Edits made before the switch are carried into _isASGDirty, so OnClosing still asks
			// about them after _isDirty is cleared for the new group.
			this._isASGDirty |= this._isDirty;
			this._isDirty = false;
		}

		/// <summary>
		/// Вызывается при открытии всплывающего списка.
		/// </summary>
		private void OnToolbar_SettingsSplit_DropDownOpening(object sender, EventArgs e)
		{
			// When the list opens, only the active group's item is checked, matched by reference
			// on Tag.
			foreach (ToolStripMenuItem item in this._toolbar_SettingsSplit.DropDownItems.OfType<ToolStripMenuItem>())
			{
				item.Checked = item.Tag == this._chart.ActiveSettingsGroup;
			}
		}

		/// <summary>
		/// Вызывается при закрытии формы.
		/// </summary>
		private void OnClosing(object sender, FormClosingEventArgs e)
		{
			// Asks only when something changed. Yes and No become the dialog result that
			// ShowFormDialog acts on, and Cancel keeps the form open by cancelling the close. With
			// nothing changed, the close goes ahead with the result already set, Cancel for the
			// close button.
			if (this._isDirty || this._isASGDirty)
			{
				switch (MessageBox.Show(
						string.Format(
							CultureInfo.CurrentCulture, Strings.ChangeSettingsGroup, this._chart.ActiveSettingsGroup.Name),
						Strings.ChangedSettingsGroup,
						MessageBoxButtons.YesNoCancel,
						MessageBoxIcon.Question))
				{
					case DialogResult.Yes:
						this.DialogResult = DialogResult.Yes;
						return;
					case DialogResult.No:
						this.DialogResult = DialogResult.No;
						return;
					case DialogResult.Cancel: // cancel
						break;
				}

				e.Cancel = true;
			}
		}

		/// <summary>
		/// Вызывается при нажатии кнопки удаления тренда.
		/// </summary>
		private void OnTrendDelete(object sender, EventArgs e)
		{
			// Acts only when exactly one trend node is selected. The trend and its pens are
			// unsubscribed before RemoveTrend, and then the node is removed from the tree directly
			// instead of rebuilding it.
			var lst = new List<TreeNode>(this._treeView.SelectedNodes);
			TreeNode[] treeNodes = lst.FindAll(treeNode => treeNode.Tag is Ralvatix.ObjectModel.TimeSeriesAnalysis.Model.Trend).ToArray();
			if (treeNodes.Length != 1)
			{
				return;
			}
			var trend = treeNodes[0].Tag as Ralvatix.ObjectModel.TimeSeriesAnalysis.Model.Trend;
			if (trend == null)
			{
				return;
			}

			this.UnAdvise(trend);
			trend.Pens.ForEach(this.UnAdvise);

			this._chart.ActiveSettingsGroup.RemoveTrend(trend);

			if (treeNodes[0] != null && treeNodes[0].Parent != null)
			{
				treeNodes[0].Parent.Nodes.Remove(treeNodes[0]);
			}
		}
		#endregion

		/// <summary>
		/// Вызывается при отображении контекстного меню вьюхи.
		/// </summary>
		private void OnContextMenu_Opening(object sender, CancelEventArgs e)
		{
			// The menu's single item is enabled when the first selected node is a PenTrend; the
			// menu is cancelled when no item is enabled, so it does not open empty.
			this._toolStripMenuItem_addEventPen.Enabled = this._treeView.SelectedNodes.Count > 0 &&
				this._treeView.SelectedNodes[0].Tag is Ralvatix.ObjectModel.TimeSeriesAnalysis.Model.PenTrend;
			e.Cancel = this._contextMenu.Items.Cast<ToolStripItem>().All(tsi => !tsi.Enabled);
		}

		[SuppressMessage("Microsoft.Design", "CA1806:DoNotIgnoreMethodResults", MessageId = "Ralvatix.ObjectModel.TimeSeriesAnalysis.Chart.PenTrend.#.ctor(Ralvatix.ObjectModel.TimeSeriesAnalysis.Chart.Trend,Ralvatix.ObjectModel.TimeSeriesAnalysis.Chart.PenTrend)", Justification = "Перо добавлено в тренд")]
		private void OnToolStripMenuItem_addEventPen_Click(object sender, EventArgs e)
		{
			if (this._treeView.SelectedNodes.Count == 0)
			{
				return;
			}

			var pen = this._treeView.SelectedNodes[0].Tag as Ralvatix.ObjectModel.TimeSeriesAnalysis.Model.PenTrend;
			if (pen == null)
			{
				return;
			}

			// The PenAlarm is built from the selected trend pen, added to that pen's trend and
			// given a node under the selected node's parent, which AddPenNodeToTree subscribes.
			PenAlarm newPen = new PenAlarm(pen);
			pen.Owner.Pens.Add(newPen);
			this.AddPenNodeToTree(this._treeView.SelectedNodes[0].Parent, newPen);
		}

		private void SelectNodes(TreeNode trendNode, IEnumerable<Pen> pens)
		{
			// Each selected node is deselected through SelectNode(node, false) before each copied
			// pen's node is found under trendNode by reference and selected.
			foreach (TreeNode node in this._treeView.SelectedNodes)
			{
				this._treeView.SelectNode(node, false);
			}

			foreach (Pen pen in pens)
			{
				this.SelectNodeByTag(trendNode, pen);
			}
		}

		#region События treeView
		/// <summary>
		/// Вызывается после выбора узла в дереве вьюхи.
		/// </summary>
		private void OnTreeViewAfterSelect(object sender, TreeViewEventArgs e)
		{
			// One selected node puts its Tag, wrapped in CustomTypeDescriptorWrapper, into the
			// grid. Several nodes put each Tag into a collection wrapper that gets
			// ExcludeUniquePropertiesStrategyForObjectCollecton. An empty selection leaves the
			// grid as it is.
			if (this._treeView.SelectedNodes.Count == 1)
			{
				this._propertyGrid.SelectedObject = new CustomTypeDescriptorWrapper(this._treeView.SelectedNode.Tag);
			}
			else if (this._treeView.SelectedNodes.Count > 1)
			{
				object[] selectedObjects = new object[this._treeView.SelectedNodes.Count];
				for (int i = 0; i < this._treeView.SelectedNodes.Count; i++)
				{
					selectedObjects[i] = new CustomTypeDescriptorWrapperForObjectCollection(this._treeView.SelectedNodes[i].Tag, false, new ExcludeUniquePropertiesStrategyForObjectCollecton());
				}
				this._propertyGrid.SelectedObjects = selectedObjects;
			}

			this.UpdateButtonStates();
		}
		#endregion

		/// <summary>
		/// Выбирает узел в зависимости от того, с какой страницы пришли.
		/// </summary>
		private void SelectNode()
		{
			// Nothing happens without a preselected item or before the tree has a root; trends and
			// pens each go to their own lookup, and other types are ignored.
			if (this._selectedItem == null || this._treeView.Nodes.Count <= 0)
			{
				return;
			}

			if (this._selectedItem is Ralvatix.ObjectModel.TimeSeriesAnalysis.Model.Trend)
			{
				this.SelectTrendNode(this._selectedItem as Ralvatix.ObjectModel.TimeSeriesAnalysis.Model.Trend);
			}
			else if (this._selectedItem is Pen)
			{
				this.SelectPenNode(this._selectedItem as Pen);
			}
		}

		/// <summary>
		/// Выбирает узел переданного параметром пера.
		/// </summary>
		private void SelectPenNode(Pen pen)
		{
			try
			{
				// A pen whose trend has no node makes the chain null before its last step, and the
				// resulting exception is traced at error level instead of escaping from the form's
				// load.
				this._treeView.SelectedNode = this._treeView.Nodes[0].Nodes[pen.Owner.Id.ToString()].Nodes[pen.Id.ToString()];
			}
			catch (Exception exception)
			{
				TimeSeriesAnalysisLog.Trace.TraceEvent(TraceEventType.Error, 0, exception.Message);
			}
		}

		/// <summary>
		/// Выбирает узел переданного параметром тренда.
		/// </summary>
		private void SelectTrendNode(Ralvatix.ObjectModel.TimeSeriesAnalysis.Model.Trend trend)
		{
			try
			{
				// The string indexer yields null for a trend without a node; any exception from
				// the lookup is traced at error level.
				this._treeView.SelectedNode = this._treeView.Nodes[0].Nodes[trend.Id.ToString()];
			}
			catch (Exception exception)
			{
				TimeSeriesAnalysisLog.Trace.TraceEvent(TraceEventType.Error, 0, exception.Message);
			}
		}

		/// <summary>
		/// Загружает группу настроек.
		/// </summary>
		private void LoadGroupSettings()
		{
			this.InitializeTree();
			// After the rebuild, the first trend is selected, or the root when the group has no
			// trends, so the grid has an object to show.
			this._treeView.SelectedNode = this._treeView.Nodes[0].Nodes.Count == 0
										   ? this._treeView.Nodes[0]
										   : this._treeView.Nodes[0].Nodes[0];
		}

		/// <summary>
		/// Заполняет выпадающий список групп настроек.
		/// </summary>
		private void LoadSettingsGroup()
		{
			this._toolbar_SettingsSplit.DropDownItems.Clear(); // пересоздание набора кнопок на выпадающий список
			foreach (var group in this._chart.SettingsGroups)
			{
				this.CreateSettingsGroupItem(group); // заполняем комбо-бокс
			}

			// у выделенного объекта устанавливаем имя
			this._toolbar_SettingsSplit.Text = this._chart.ActiveSettingsGroup.Name;

			// ставим выбранную кнопку
			var selectedItem = this.GetSelectedDropDownItemBySettingsGroup(this._chart.ActiveSettingsGroup);
			// Select only highlights the item; its checked mark is set separately in
			// DropDownOpening.
			if (selectedItem != null)
			{
				selectedItem.Select();
			}
		}

		/// <summary>
		/// Создает кнопку для указанной группы.
		/// </summary>
		private void CreateSettingsGroupItem(SettingsGroup group)
		{
			// The item's text is the group name at creation time, and its Tag is the group itself,
			// which GetSelectedDropDownItemBySettingsGroup and the drop-down handlers match on.
			Constraints.ParameterNotNull(group, "group");

			// создаем кнопку в выпадающем списке
			this._toolbar_SettingsSplit.DropDownItems.Add(group.Name).Tag = group;
		}

		/// <summary>
		/// Создает новую группу настроек.
		/// </summary>
		private void CreateNewSettingsGroup(string name)
		{
			// Отписываемся
			this.UnAdviseSettingsGroup();
			// Создаем новую группу настроек, на основе текущих трендов(отсоединенных трендов и перьев)
			this._chart.CreateNewSettingsGroupFromCurrent(name);
		}

		/// <summary>
		/// Создает группу на основе текущих группы.
		/// </summary>
		private void CreateNewGroupSettings()
		{
			// Вызов формы - ввод имени новой группы настроек.
			using (CreateGroupSettingsForm form = new CreateGroupSettingsForm(this._chart.SettingsGroups))
			{
				form.ShowDialog(this);
				// The form is given the existing groups; only an OK result creates a group from
				// the current one under the entered name.
				if (form.DialogResult == DialogResult.OK)
				{
					this.CreateNewSettingsGroup(form.SettingsGroupName);
				}
			}
		}

		/// <summary>
		/// Удаляет группу настроек.
		/// </summary>
		private void OnDeleteSettingsGroup(object sender, EventArgs e)
		{
			// Subscriptions are removed before DeleteActiveSettingsGroup, so trends and pens of
			// the deleted group no longer call OnTreeNodePropertyChanged.
			this.UnAdviseSettingsGroup();
			this._chart.DeleteActiveSettingsGroup();
			this.UpdateButtonStates();
		}

		/// <summary>
		/// Вызывается перед сменой группы настроек.
		/// </summary>
		private void OnChangingSelectedGroupSettings(object sender, EventArgs e)
		{
			// Runs before the active group changes, so the old group's trends and pens are
			// unsubscribed while still reachable; InitializeTree subscribes the new group's
			// objects afterwards.
			this.UnAdviseSettingsGroup();
		}

		/// <summary>
		/// Выполняет отписку от всех свойств группы настроек.
		/// </summary>
		private void UnAdviseSettingsGroup()
		{
			// Walks the trends and pens of every group, not only those of the active group.
			foreach (object item in this._chart.SettingsGroups)
			{
				foreach (Trend trend in ((SettingsGroup)item).Trends)
				{
					this.UnAdvise(trend);
					foreach (Ralvatix.ObjectModel.TimeSeriesAnalysis.Model.Pen pen in trend.Pens)
					{
						this.UnAdvise(pen);
					}
				}
			}
		}

		/// <summary>
		/// Advise and UnAdvise are the only places OnTreeNodePropertyChanged is attached or
		/// detached; here they are given trends and pens.
		/// </summary>
		private void Advise(INotifyPropertyChanged obj)
		{
			Constraints.ParameterNotNull(obj, "obj");
			obj.PropertyChanged += this.OnTreeNodePropertyChanged;
		}

		private void UnAdvise(INotifyPropertyChanged obj)
		{
			Constraints.ParameterNotNull(obj, "obj");
			obj.PropertyChanged -= this.OnTreeNodePropertyChanged;
		}

		protected override void Dispose(bool disposing)
		{
			// components owns the image lists and the context menu created in InitializeComponent,
			// so disposing it releases them too.
			if (disposing && (this.components != null))
			{
				this.components.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// Creates the controls, applies localized resources and wires toolbar, menu and form
		/// handlers; selection, drag-and-drop and chart handlers are attached later, in
		/// ShowFormDialog.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new Container();
			ComponentResourceManager resources = new ComponentResourceManager(typeof(TrendPropertiesForm));
			this._splitContainer = new SplitContainer();
			this._contextMenu = new ContextMenuStrip(this.components);
			this._toolStripMenuItem_addEventPen = new ToolStripMenuItem();
			this._treeImageList = new ImageList(this.components);
			this._toolStrip = new ToolStrip();
			this._toolbar_addTrendPen = new ToolStripButton();
			this._toolStripButton_addPenTrendBind = new ToolStripButton();
			this._toolbar_addAlarmPen = new ToolStripButton();
			this._toolbar_deletePens = new ToolStripButton();
			this._toolbar_deleteTrend = new ToolStripButton();
			this.toolStripSeparator1 = new ToolStripSeparator();
			this._toolbar_up = new ToolStripButton();
			this._toolbar_down = new ToolStripButton();
			this.toolStripSeparator2 = new ToolStripSeparator();
			this._toolbar_resetprops = new ToolStripButton();
			this.separator1 = new ToolStripSeparator();
			this._toolStripButton_Rename = new ToolStripButton();
			this._toolbar_SettingsSplit = new ToolStripDropDownButton();
			this._toolbar_newSettings = new ToolStripButton();
			this._toolbar_deleteSettings = new ToolStripButton();
			this._imageList = new ImageList(this.components);
			this._treeView = new TreeViewMultiSelection();
			this._propertyGrid = new ShellPropertyGrid();
			((ISupportInitialize)this._splitContainer).BeginInit();
			this._splitContainer.Panel1.SuspendLayout();
			this._splitContainer.Panel2.SuspendLayout();
			this._splitContainer.SuspendLayout();
			this._contextMenu.SuspendLayout();
			this._toolStrip.SuspendLayout();
			this.SuspendLayout();
			// 
			// _splitContainer
			// 
			resources.ApplyResources(this._splitContainer, "_splitContainer");
			this._splitContainer.Name = "_splitContainer";
			// 
			// _splitContainer.Panel1
			// 
			this._splitContainer.Panel1.Controls.Add(this._treeView);
			// 
			// _splitContainer.Panel2
			// 
			this._splitContainer.Panel2.Controls.Add(this._propertyGrid);
			// 
			// _contextMenu
			// 
			this._contextMenu.Items.AddRange(new ToolStripItem[] {
				this._toolStripMenuItem_addEventPen});
			this._contextMenu.Name = "_contextMenu";
			resources.ApplyResources(this._contextMenu, "_contextMenu");
			this._contextMenu.Opening += new CancelEventHandler(this.OnContextMenu_Opening);
			// 
			// _toolStripMenuItem_addEventPen
			// 
			this._toolStripMenuItem_addEventPen.Name = "_toolStripMenuItem_addEventPen";
			resources.ApplyResources(this._toolStripMenuItem_addEventPen, "_toolStripMenuItem_addEventPen");
			this._toolStripMenuItem_addEventPen.Click += new EventHandler(this.OnToolStripMenuItem_addEventPen_Click);
			// 
			// _treeImageList
			// 
			this._treeImageList.ColorDepth = ColorDepth.Depth8Bit;
			resources.ApplyResources(this._treeImageList, "_treeImageList");
			this._treeImageList.TransparentColor = Color.Transparent;
			// 
			// _toolStrip
			// 
			this._toolStrip.GripStyle = ToolStripGripStyle.Hidden;
			this._toolStrip.Items.AddRange(new ToolStripItem[] {
				this._toolbar_addTrendPen,
				this._toolStripButton_addPenTrendBind,
				this._toolbar_addAlarmPen,
				this._toolbar_deletePens,
				this._toolbar_deleteTrend,
				this.toolStripSeparator1,
				this._toolbar_up,
				this._toolbar_down,
				this.toolStripSeparator2,
				this._toolbar_resetprops,
				this.separator1,
				this._toolStripButton_Rename,
				this._toolbar_SettingsSplit,
				this._toolbar_newSettings,
				this._toolbar_deleteSettings});
			resources.ApplyResources(this._toolStrip, "_toolStrip");
			this._toolStrip.Name = "_toolStrip";
			this._toolStrip.RenderMode = ToolStripRenderMode.System;
			// 
			// _toolbar_addTrendPen
			// 
			this._toolbar_addTrendPen.DisplayStyle = ToolStripItemDisplayStyle.Image;
			resources.ApplyResources(this._toolbar_addTrendPen, "_toolbar_addTrendPen");
			this._toolbar_addTrendPen.Name = "_toolbar_addTrendPen";
			// 
			// _toolStripButton_addPenTrendBind
			// 
			this._toolStripButton_addPenTrendBind.DisplayStyle = ToolStripItemDisplayStyle.Image;
			resources.ApplyResources(this._toolStripButton_addPenTrendBind, "_toolStripButton_addPenTrendBind");
			this._toolStripButton_addPenTrendBind.Name = "_toolStripButton_addPenTrendBind";
			// 
			// _toolbar_addAlarmPen
			// 
			this._toolbar_addAlarmPen.DisplayStyle = ToolStripItemDisplayStyle.Image;
			resources.ApplyResources(this._toolbar_addAlarmPen, "_toolbar_addAlarmPen");
			this._toolbar_addAlarmPen.Name = "_toolbar_addAlarmPen";
			// 
			// _toolbar_deletePens
			// 
			this._toolbar_deletePens.DisplayStyle = ToolStripItemDisplayStyle.Image;
			resources.ApplyResources(this._toolbar_deletePens, "_toolbar_deletePens");
			this._toolbar_deletePens.Name = "_toolbar_deletePens";
			// 
			// _toolbar_deleteTrend
			// 
			this._toolbar_deleteTrend.DisplayStyle = ToolStripItemDisplayStyle.Image;
			resources.ApplyResources(this._toolbar_deleteTrend, "_toolbar_deleteTrend");
			this._toolbar_deleteTrend.Name = "_toolbar_deleteTrend";
			this._toolbar_deleteTrend.Click += new EventHandler(this.OnTrendDelete);
			// 
			// toolStripSeparator1
			// 
			this.toolStripSeparator1.Name = "toolStripSeparator1";
			resources.ApplyResources(this.toolStripSeparator1, "toolStripSeparator1");
			// 
			// _toolbar_up
			// 
			this._toolbar_up.DisplayStyle = ToolStripItemDisplayStyle.Image;
			resources.ApplyResources(this._toolbar_up, "_toolbar_up");
			this._toolbar_up.Name = "_toolbar_up";
			// 
			// _toolbar_down
			// 
			this._toolbar_down.DisplayStyle = ToolStripItemDisplayStyle.Image;
			resources.ApplyResources(this._toolbar_down, "_toolbar_down");
			this._toolbar_down.Name = "_toolbar_down";
			// 
			// toolStripSeparator2
			// 
			this.toolStripSeparator2.Name = "toolStripSeparator2";
			resources.ApplyResources(this.toolStripSeparator2, "toolStripSeparator2");
			// 
			// _toolbar_resetprops
			// 
			this._toolbar_resetprops.DisplayStyle = ToolStripItemDisplayStyle.Image;
			resources.ApplyResources(this._toolbar_resetprops, "_toolbar_resetprops");
			this._toolbar_resetprops.Name = "_toolbar_resetprops";
			// 
			// separator1
			// 
			this.separator1.Name = "separator1";
			resources.ApplyResources(this.separator1, "separator1");
			// 
			// _toolStripButton_Rename
			// 
			this._toolStripButton_Rename.DisplayStyle = ToolStripItemDisplayStyle.Image;
			resources.ApplyResources(this._toolStripButton_Rename, "_toolStripButton_Rename");
			this._toolStripButton_Rename.Name = "_toolStripButton_Rename";
			// 
			// _toolbar_SettingsSplit
			// 
			this._toolbar_SettingsSplit.DisplayStyle = ToolStripItemDisplayStyle.Text;
			resources.ApplyResources(this._toolbar_SettingsSplit, "_toolbar_SettingsSplit");
			this._toolbar_SettingsSplit.Name = "_toolbar_SettingsSplit";
			this._toolbar_SettingsSplit.DropDownClosed += new EventHandler(this.OnToolbar_SettingsSplit_DropDownClosed);
			this._toolbar_SettingsSplit.DropDownOpening += new EventHandler(this.OnToolbar_SettingsSplit_DropDownOpening);
			this._toolbar_SettingsSplit.DropDownItemClicked += new ToolStripItemClickedEventHandler(this.OnGroupItemClicked);
			// 
			// _toolbar_newSettings
			// 
			this._toolbar_newSettings.DisplayStyle = ToolStripItemDisplayStyle.Image;
			resources.ApplyResources(this._toolbar_newSettings, "_toolbar_newSettings");
			this._toolbar_newSettings.Name = "_toolbar_newSettings";
			this._toolbar_newSettings.Click += new EventHandler(this.OnCreateSettings_Click);
			// 
			// _toolbar_deleteSettings
			// 
			this._toolbar_deleteSettings.DisplayStyle = ToolStripItemDisplayStyle.Image;
			resources.ApplyResources(this._toolbar_deleteSettings, "_toolbar_deleteSettings");
			this._toolbar_deleteSettings.Name = "_toolbar_deleteSettings";
			this._toolbar_deleteSettings.Click += new EventHandler(this.OnDeleteSettingsGroup);
			// 
			// _imageList
			// 
			this._imageList.ColorDepth = ColorDepth.Depth8Bit;
			resources.ApplyResources(this._imageList, "_imageList");
			this._imageList.TransparentColor = Color.Transparent;
			// 
			// _treeView
			// 
			this._treeView.AllowDrop = true;
			this._treeView.ContextMenuStrip = this._contextMenu;
			resources.ApplyResources(this._treeView, "_treeView");
			this._treeView.HideSelection = false;
			this._treeView.ImageList = this._treeImageList;
			this._treeView.Name = "_treeView";
			// 
			// _propertyGrid
			// 
			this._propertyGrid.CommandsActiveLinkColor = SystemColors.ActiveCaption;
			this._propertyGrid.CommandsDisabledLinkColor = SystemColors.ControlDark;
			this._propertyGrid.CommandsLinkColor = SystemColors.ActiveCaption;
			resources.ApplyResources(this._propertyGrid, "_propertyGrid");
			this._propertyGrid.Name = "_propertyGrid";
			this._propertyGrid.PropertySort = PropertySort.Categorized;
			// 
			// TrendPropertiesForm
			// 
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = AutoScaleMode.Font;
			this.Controls.Add(this._splitContainer);
			this.Controls.Add(this._toolStrip);
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "TrendPropertiesForm";
			this.ShowInTaskbar = false;
			this.FormClosing += new FormClosingEventHandler(this.OnClosing);
			this.Load += new EventHandler(this.OnLoad);
			this._splitContainer.Panel1.ResumeLayout(false);
			this._splitContainer.Panel2.ResumeLayout(false);
			((ISupportInitialize)this._splitContainer).EndInit();
			this._splitContainer.ResumeLayout(false);
			this._contextMenu.ResumeLayout(false);
			this._toolStrip.ResumeLayout(false);
			this._toolStrip.PerformLayout();
			this.ResumeLayout(false);
			this.PerformLayout();
		}

		#region Делегаты
		/// <summary>
		/// Alarm pen creators receive the trend and an ObjectBinder; AddAlarmPen passes null and
		/// sets the binder on the pen after it is created.
		/// </summary>
		private delegate PenAlarm CreateAlarmPen(Trend trend, ObjectBinder penBinding);

		/// <summary>
		/// Creators used by AddPen receive the trend and the PenSourceInfo built from the wizard's
		/// binding, and may return any Pen type.
		/// </summary>
		private delegate Ralvatix.ObjectModel.TimeSeriesAnalysis.Model.Pen CreatePen(Trend trend, PenSourceInfo penBinding);
		#endregion
	}
}
