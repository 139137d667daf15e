/*
 * Hosts a chart presentation in a scrollable editor control and keeps a tree of nested split
 * containers and trend unit controls in step with the chart's region model. Opening a presentation
 * subscribes to its project item, name and chart events, builds the control tree from the active
 * settings group's TrendRegion, and replays project item states so that a running project reaches
 * runtime at once. Layout flows from model to controls in LoadRegions, and back from controls to
 * model in UpdateRegions, which is gated by the Initialized flag that LockResizeEvent and
 * UnlockResizeEvent toggle around every rebuild. In runtime state a one-second timer refreshes
 * every trend unit, and a runtime parameter panel is shown above the chart when the chart has
 * parameters. The control also answers selection, region and presentation service requests,
 * handles the print command, and computes zoom factors from the chart's stored size.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Windows.Forms;
using Ralvatix.InterfaceProvider;
using Ralvatix.InterfaceProvider.Interfaces;
using Ralvatix.Tools;
using Ralvatix.Tools.Parameters;
using Ralvatix.Tools.UIBlocks;
using Ralvatix.Tools.Utilities;
using Ralvatix.ObjectModel.PresentationManaging;
using Ralvatix.ObjectModel.ProjectManaging;
using Ralvatix.ObjectModel.Trees;
using Ralvatix.ObjectModel.TimeSeriesAnalysis.Chart.Design;
using Ralvatix.ObjectModel.TimeSeriesAnalysis.Interfaces;
using Ralvatix.ObjectModel.TimeSeriesAnalysis.Model;
using Ralvatix.ObjectModel.TimeSeriesAnalysis.Printing;
using Ralvatix.ObjectModel.TimeSeriesAnalysis.Resources;
using Ralvatix.Tools.PropertyGridCustomize;
using Ralvatix.ObjectModel.HistoricalServiceInterfaces;
using Point = System.Drawing.Point;
using SplitContainerWithFilling = Ralvatix.Tools.UIBlocks.SplitContainerWithFilling;
using Ralvatix.Tools.UndoServices;

namespace Ralvatix.ObjectModel.TimeSeriesAnalysis.Chart
{
    /// <summary>
    /// Представляет контрол для графического представления информации во временном аспекте 
    /// о значениях параметрических данных.
    /// </summary>
    public class AnaliticalChartPresentationControl : ScrollingControl, IControlRegionService, IPresentationControl, IDisposable,
        ISelectionService, IServiceProvider, ICommandSink, IEditor, IScalablePresentationControl, IRuntimeParametersViewControl
    {
        /// <summary>
        /// Имя поля с картинкой для вертикального разделителя.
        /// </summary>
        private const string VerticalSplitterImageKey = "VerticalSplitter";

        /// <summary>
        /// Имя поля с картинкой для горизонтального разделителя.
        /// </summary>
        private const string HorizontalSplitterImageKey = "HorizontalSplitter";

        /// <summary>
        /// Имя поля с картинкой для открытия окна свойств.
        /// </summary>
        private const string PropertiesImageKey = "Properties";

        /// <summary>
        /// While false, UpdateRegions returns without touching the model; it starts false and
        /// becomes true at the end of a successful chart OpenPresentation and at the end of each
        /// LoadTrend.
        /// </summary>
        private bool Initialized;

        /// <summary>
        /// Окно, которое обслуживает редактор.
        /// </summary>
        private IWnd _window;

        /// <summary>
        /// Открытый документ.
        /// </summary>
        private IPresentation _openedPresentation;

        /// <summary>
        /// Корневой регион.
        /// </summary>
        private TrendRegion _rootRegion;

        /// <summary>
        /// Выбранный объект.
        /// </summary>
        private Object _selectedObj;

        /// <summary>
        /// Trend unit controls paired with rectangles whose offsets are measured from the main
        /// panel's first child; Print refills it for the print dialog and sets it to null
        /// afterwards, and the Zoom setter resizes its entries only while it is not null.
        /// </summary>
        private List<KeyValuePair<AnaliticalTrendUnitControl, Rectangle>> m_controlsList = new List<KeyValuePair<AnaliticalTrendUnitControl, Rectangle>>();
        /// <summary>
        /// Starts at 1, meaning unscaled; the Zoom setter multiplies the chart's stored width and
        /// height by it.
        /// </summary>
        private float _zoom = 1.0f;
        /// <summary>
        /// Read by CalculateZoomFactor: ScaleType.No makes it return 1 without measuring.
        /// </summary>
        ScaleType _scaleType;
        /// <summary>
        /// Read by CalculateZoomFactor: GrowOnly turns any factor below 1 into 1.
        /// </summary>
        ScaleMode _scaleMode;
        /// <summary>
        /// Equals 10,485,760; GetMaxZoomLimit divides it by the chart's width times height times
        /// four.
        /// </summary>
        private const int CHART_MAX_VOL = 1024 * 1024 * 10;

        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.ImageList m_imageList;
        private System.Windows.Forms.Timer m_timer;
        /// <summary>
        /// Panel1 holds the runtime parameter editor and Panel2 the scrolling main panel, so
        /// collapsing Panel1 is how the parameters are hidden.
        /// </summary>
        private SplitContainerWithFilling m_regionsParametersSplitContainer;
        private RuntimeParamsEditControl m_runtimeParamsEditControl;
        /// <summary>
        /// Root of the trend layout: LoadRegions puts exactly one control into it, and
        /// UpdateRegions and Print read that control as Controls[0].
        /// </summary>
        private System.Windows.Forms.Panel m_mainPanel;

        /// <summary>
        /// Создает новый экземпляр класса <see cref="Ralvatix.ObjectModel.TimeSeriesAnalysis.Chart.AnaliticalChartPresentationControl"/>.
        /// </summary>
        public AnaliticalChartPresentationControl(Size size)
            : base(size)
        {
            // Must run first, because it creates the image list, timer and split container that
            // the following lines configure.
            InitializeComponent();
            InitializeImageList();
            // One-second refresh period; the timer is started only when the Runtime state is
            // handled and stopped on DesignTime.
            m_timer.Interval = 1000;
            m_timer.Tick += OnTimerTick;
            m_regionsParametersSplitContainer.Panel1Collapsed = false;
            // The parameter panel starts collapsed; LoadRunTimeParameters expands it only when the
            // editor accepts at least one parameter.
            HideParameters();
        }

        /// <summary>
        /// Each tick first calls OnUpdate on every AnaliticalTrendUnitControl in the tree, then
        /// DoUpdate on every IStateChange control, parents before their children.
        /// </summary>
        private void OnTimerTick(object sender, EventArgs e)
        {
            UpdateAnalyticalTrendUI();
            RecursiveUpdate(this);
        }

        /// <summary>
        /// Инициализирует контрол.
        /// </summary>
        public void Initialize(IWnd window)
        {
            // Kept so Select can activate the window after a selection change.
            _window = window;
            if (_window != null && _window.CommandSender != null)
            {
                // Registers this control with the window's command sender, which is how OnCommand,
                // CheckCommand and OnUIUpdate come to be called.
                _window.CommandSender.Advise(this);
            }
        }

        /// <summary>
        /// Перерисовывает контрол
        /// </summary>
        public void ResizeControl()
        {
            // Resizing saves the current splitter proportions into the model, so a later rebuild
            // restores the layout the user left.
            UpdateRegions();
        }

        /// <summary>
        /// Disables UpdateRegions so a control tree being torn down and rebuilt is not written back
        /// as the region model.
        /// </summary>
        public void LockResizeEvent()
        {
            Initialized = false;
        }

        /// <summary>
        /// Re-enables UpdateRegions; callers run it only after the control tree matches the model
        /// again.
        /// </summary>
        public void UnlockResizeEvent()
        {
            Initialized = true;
        }

        /// <summary>
        /// Инициализирует список картинок.
        /// </summary>
        private void InitializeImageList()
        {
            // Images are stored under the key constants so they can be looked up by name rather
            // than by index.
            m_imageList.Images.Add(VerticalSplitterImageKey,
                                   LR.GetIcon("BoundsVert2.ico").ToBitmap());
            m_imageList.Images.Add(HorizontalSplitterImageKey,
                                   LR.GetIcon("BoundsHorz2.ico").ToBitmap());
            m_imageList.Images.Add(PropertiesImageKey,
                                   LR.GetIcon("Properties.ico").ToBitmap());
        }

        #region выбор элемента

        /// <summary>
        /// событие, возникающее при изменении выбранного элемента.
        /// </summary>
        public event EventHandler SelectedItemChanging;

        /// <summary>
        /// событие, возникающее после изменении выбранного элемента.
        /// </summary>
        public event EventHandler SelectedItemChanged;

        /// <summary>
        /// Метод, возвращающий выбранный объект.
        /// </summary>
        /// <param name="context">Контекст.</param>
        /// <returns>Выбранный объект.</returns>
        public object GetSelectedItem(object context)
        {
            // The context is ignored; the result is whatever Select last stored, or null before
            // any selection.
            return _selectedObj;
        }

        /// <summary>
        /// Метод, возвращающий выбранные объекты.
        /// </summary>
        /// <param name="context">Контекст.</param>
        /// <returns>Выбранные объекты.</returns>
        public ComplexObject[] GetSelectedItems(object context)
        {
            // Wraps the single selected object, even a null one, in a one-element list inside one
            // ComplexObject, so the array always has length one.
            return new ComplexObject[] { new ComplexObject(new System.Collections.ArrayList() { GetSelectedItem(context) }) };
        }

        #endregion

        #region Выполнение комманд и публикаций.

        #region реорганизация модели регионов (разделение/объединение).

        /// <summary>
        /// Обновляет регионы.
        /// </summary>
        public void UpdateRegions()
        {
            // Skips the write-back while a rebuild is in progress or before a presentation has
            // been opened.
            if (!Initialized) return;

            // The model is rebuilt from scratch on every call instead of patched, so it always
            // mirrors the whole current control tree.
            _rootRegion = new TrendRegion();
            // Controls[0] is the single root control that LoadRegions placed in the main panel;
            // the panel must hold a child, since indexing an empty collection throws.
            SaveRegions(m_mainPanel.Controls[0], _rootRegion);
            var chartPresentation = _openedPresentation as IChartPresentation;
            if (chartPresentation != null)
            {
                // Replaces the active settings group's region model, which LoadTrend and
                // OpenPresentation read on the next rebuild.
                chartPresentation.Chart.ActiveSettingsGroup.Regions = _rootRegion;
            }
        }

        /// <summary>
        /// Сохраняет регионы.
        /// </summary>
        /// <param name="ctrl">контрол, расположенный в разделителе.</param>
        /// <param name="region">Модель, которая описывает положение трендов и разделителей.</param>
        static void SaveRegions(Control ctrl, TrendRegion region)
        {
            // A trend unit is a leaf: only its trend id is stored and the recursion stops here.
            AnaliticalTrendUnitControl trend = ctrl as AnaliticalTrendUnitControl;

            if (trend != null)
            {
                region.TrendId = trend.Trend.Id;
                return;
            }

            SplitContainer splitContainer = ctrl as SplitContainer;
            Constraints.ParameterNotNull(splitContainer, "splitContainer");

            if (splitContainer == null) return;

            // A vertical orientation means a vertical splitter bar, so the distance is measured
            // along the width.
            region.IsVerticalSplitter = (splitContainer.Orientation == Orientation.Vertical);
            float position;
            if (region.IsVerticalSplitter)
            {
                // Stored as a fraction so the layout survives size changes; a vertical container
                // 600 wide with SplitterDistance 150 stores 0.25.
                position = (float)splitContainer.SplitterDistance / (float)splitContainer.Width;
            }
            else
            {
                position = (float)splitContainer.SplitterDistance / (float)splitContainer.Height;
            }
            region.SplitterPosition = position;
            region.FirstRegion = new TrendRegion();
            region.SecondRegion = new TrendRegion();
            // Each panel is expected to hold exactly one control at index 0, which is how
            // LoadRegions builds it; the two children are saved depth-first into fresh regions.
            SaveRegions(splitContainer.Panel1.Controls[0], region.FirstRegion);
            SaveRegions(splitContainer.Panel2.Controls[0], region.SecondRegion);
        }

        #endregion

        #endregion

        #region Команды
        /// <summary>
        /// Returning null means this editor supplies no special undo policy.
        /// </summary>
        public UndoPolicy SpecialUndoPolicy
        {
            get { return null; }
        }

        /// <summary>
        /// Saves only when the opened presentation is an AnaliticalChartPresentation with unsaved
        /// changes; otherwise nothing happens.
        /// </summary>
        public void Save()
        {
            AnaliticalChartPresentation presentation = _openedPresentation as AnaliticalChartPresentation;
            if ((presentation != null) && (presentation.IsDirty))
            {
                presentation.Save();
            }
        }

        public IPresentation OpenedPresentation
        {
            get { return _openedPresentation; }
        }

        /// <summary>
        /// Распечатывает презентацию.
        /// </summary>
        public void Print()
        {
            if (_openedPresentation is IChartPresentation)
            {
                // A fresh list for each print run, since it is set to null when printing ends.
                m_controlsList = new List<KeyValuePair<AnaliticalTrendUnitControl, Rectangle>>();
                // A single trend filling the whole panel gets an empty rectangle, because it has
                // no offset and no split to describe.
                if (m_mainPanel.Controls[0] is ITrendPresentation)
                {
                    AnaliticalTrendUnitControl trend =
                        m_mainPanel.Controls[0] as AnaliticalTrendUnitControl;
                    m_controlsList.Add(new KeyValuePair<AnaliticalTrendUnitControl, Rectangle>(trend, new Rectangle(0, 0, 0, 0)));
                }
                else
                {
                    // Otherwise every trend nested in the split containers is collected with its
                    // offset, starting from the origin of the root container.
                    RecursiveGetAnaliticalTrendUnitControls(m_mainPanel.Controls[0], new Point());
                }
                // The dialog is shown only when at least one trend was found; the using block
                // disposes it after the modal dialog closes.
                if (m_controlsList.Count > 0)
                {
                    using (AnaliticalChartPrintSettingsForm printForm = new AnaliticalChartPrintSettingsForm(m_controlsList, _openedPresentation.FullName, m_mainPanel.Size))
                    {
                        printForm.ShowDialog();
                    }
                }
                // Cleared after printing, which also makes the Zoom setter stop resizing trend
                // controls.
                m_controlsList = null;
            }
        }

        /// <summary>
        /// Рекурсивно заполняет список контролов и их координат из дочернего контрола.
        /// </summary>
        /// <param name="cntrl">Родительский контрол.</param>
        /// <param name="startPoint">Координаты.</param>
        private void RecursiveGetAnaliticalTrendUnitControls(Control cntrl, Point startPoint)
        {
            #region Found all controls

            // Trends are collected before going deeper, and their rectangles use the parent's
            // offset. Nested offsets are summed over all outer containers.
            foreach (Control control in cntrl.Controls)
            {
                if (control is ITrendPresentation)
                {
                    // Uses the offset passed in for the parent rather than the trend's own
                    // location; a trend docked to fill its panel sits at 0,0 in it anyway.
                    Rectangle rect = new Rectangle(startPoint.X, startPoint.Y, control.Width, control.Height);
                    // Every ITrendPresentation met here is cast to AnaliticalTrendUnitControl, so
                    // another implementation would throw InvalidCastException.
                    m_controlsList.Add(new KeyValuePair<AnaliticalTrendUnitControl, Rectangle>((AnaliticalTrendUnitControl)control, rect));
                }
            }

            #endregion

            #region Find childs

            foreach (Control control in cntrl.Controls)
            {
                if (!(control is ITrendPresentation))
                {
                    // The child's location is added to the running offset: a root container at 0,0
                    // whose Panel2 sits at 303,0 passes 303,0 down, so a trend inside Panel2 gets
                    // a rectangle starting at 303,0.
                    RecursiveGetAnaliticalTrendUnitControls(control, new Point(startPoint.X + control.Location.X, startPoint.Y + control.Location.Y));
                }
            }

            #endregion
        }

        /// <summary>
        /// Возвращает true, если презентация действительна.
        /// </summary>
        /// <param name="checkingPresentation">Проверяемая презентация.</param>
        /// <returns>True, если презентация действительна, иначе false.</returns>
        public bool IsValidPresentation(IPresentation checkingPresentation)
        {
            // Only chart presentations are accepted; anything else is reported invalid.
            return checkingPresentation is IChartPresentation;
        }

        #region Workaround для открытия графика при навигации из автосводки.
        /// <summary>
        /// Работает с презентацией.
        /// </summary>
        /// <param name="openingPresentation">Презентация.</param>
        public void OpenPresentation(IPresentation openingPresentation)
        {
            // Forwards with no parameters only when the chart object exists; a chart presentation
            // without a chart is logged as an error and the current presentation stays open, and a
            // non-chart presentation is ignored.
            IChartPresentation chartPresentation = openingPresentation as IChartPresentation;
            if (chartPresentation != null)
            {
                if (chartPresentation.Chart != null)
                {
                    OpenPresentation(openingPresentation, null);
                    return;
                }
                TimeSeriesAnalysisLog.Trace.TraceEvent(TraceEventType.Error, 0, string.Format(Strings.InvalidChartPresentation, chartPresentation.FullName));
            }
        }

        #endregion //Workaround для открытия графика при навигации из автосводки.

        /// <summary>
        /// Открывает презентацию.
        /// </summary>
        /// <param name="openingPresentation">Открываемая презентация.</param>
        /// <param name="parameters">analitical parameters.</param>
        public void OpenPresentation(IPresentation openingPresentation, object parameters)
        {
            // Detaches every handler from the previously opened chart before switching, so its
            // events no longer reach this control, and notifies selection listeners.
            if (_openedPresentation is IChartPresentation)
            {
                IChartPresentation chartPresentation = (IChartPresentation)_openedPresentation;
                chartPresentation.ProjectItem.ProjectItemStateChanged -= OnDesignModePhaseChanged;
                chartPresentation.NameChanged -= OnNameChanged;
                chartPresentation.Chart.ChangedSize -= OnChangedSize;
                ((ObjectTreeNode)_openedPresentation.Owner.Owner).NameChanged -= OnNameChanged;
                UnAdvise(chartPresentation);
                if (SelectedItemChanged != null)
                {
                    SelectedItemChanged(this, EventArgs.Empty);
                }
            }
            // Assigned before the type check, so a non-chart presentation still replaces the old
            // one but gets no subscriptions, layout or title.
            _openedPresentation = openingPresentation;
            if (_openedPresentation is IChartPresentation)
            {                
                IChartPresentation chartPresentation = (IChartPresentation)_openedPresentation;
                //Подписываемся на события ProjectItem-а, т.к. состояние графика недоступно здесь,
                //то подписываемся на него.
                chartPresentation.ProjectItem.ProjectItemStateChanged += OnDesignModePhaseChanged;
                // Both this presentation's name and its owner's owner name appear in the title,
                // hence the two NameChanged subscriptions.
                chartPresentation.NameChanged += OnNameChanged;
                ((ObjectTreeNode)_openedPresentation.Owner.Owner).NameChanged += OnNameChanged;
                // Hooks settings group and trend collection events; if the project is running, the
                // Starting phase below removes these and Runtime adds them again, leaving one
                // subscription.
                Advise(chartPresentation);
                // The saved region model of the active settings group drives the initial layout.
                _rootRegion = chartPresentation.Chart.ActiveSettingsGroup.Regions;
                // The main panel takes the chart's stored size without zoom; scrolling in Panel2
                // covers any overflow.
                m_mainPanel.Size = new Size(chartPresentation.Chart.Width, chartPresentation.Chart.Height);
                chartPresentation.Chart.ChangedSize += OnChangedSize;
                // Builds the split container and trend unit tree from the model into the main
                // panel.
                LoadRegions(m_mainPanel, _rootRegion);
                // For a project that is not in design mode the state phases are replayed in order,
                // so Runtime handling rebuilds the trends, loads runtime parameters and starts the
                // timer.
                if (!_openedPresentation.ProjectItem.IsDesignMode)
                {
                    ChangeDesignModePhase(ProjectItemState.BeforeCreating);
                    ChangeDesignModePhase(ProjectItemState.Creating);
                    ChangeDesignModePhase(ProjectItemState.Starting);
                    ChangeDesignModePhase(ProjectItemState.Runtime);
                }

                //Встромляем загрузку значений параметров (тк. нет managed представления)
                if (parameters is ValueParametersCollection)
                {
                    PresentationValueParametersHelper.SetValueParameters(chartPresentation, chartPresentation.Chart, parameters as ValueParametersCollection);                    
                }
                if (chartPresentation.Chart != null)
                {
                    // Selecting the presentation raises SelectedItemChanged and activates the
                    // window.
                    Select(chartPresentation);
                }
                Focus();
                // Only now, with the tree fully built, may UpdateRegions write layout back into
                // the model.
                UnlockResizeEvent();
            }
            else
            {
                return;
            }
            // Reached only for chart presentations, since the else branch returns early.
            UpdateTitle();
        }

        #region Обработка событий

        /// <summary>
        /// Обрабатывает событие смены активной группы.
        /// </summary>
        /// <param name="sender">отправитель.</param>
        /// <param name="e">аргументы.</param>
        private void OnChangedSelectedActiveGroup(object sender, EventArgs e)
        {
            // Rebuilds from the newly active group's regions and subscribes to that group's trend
            // collection, pairing with OnChangingSelectedActiveGroup, which unsubscribes the old
            // group.
            IChartPresentation presentation = _openedPresentation as IChartPresentation;
            if (presentation != null)
            {
                LockResizeEvent();
                LoadTrend(presentation);
                UnlockResizeEvent();
                presentation.Chart.ActiveSettingsGroup.Trends.CollectionChanged += OnTrendsCollectionChanged;
            }
        }

        /// <summary>
        /// Обрабатывает событие изменения коллекции трендов.
        /// </summary>
        /// <param name="sender">отправитель.</param>
        /// <param name="e">аргументы.</param>
        private void OnTrendsCollectionChanged(object sender, System.ComponentModel.CollectionChangeEventArgs e)
        {
            // Any change to the trend collection triggers a full rebuild from the region model
            // rather than an incremental update.
            IChartPresentation presentation = _openedPresentation as IChartPresentation;
            if (presentation != null)
            {
                LockResizeEvent();
                LoadTrend(presentation);
                UnlockResizeEvent();
            }
        }

        /// <summary>
        /// Загружает тренд.
        /// </summary>
        /// <param name="presentation">Презентация</param>
        private void LoadTrend(IChartPresentation presentation)
        {
            // Disables UpdateRegions for the rebuild and re-enables it at the end, so Initialized
            // is true when this returns.
            LockResizeEvent();
            _rootRegion = presentation.Chart.ActiveSettingsGroup.Regions;
            LoadRegions(m_mainPanel, _rootRegion);
            UnlockResizeEvent();
        }

        /// <summary>
        /// Обрабатывает событие об предстоящей смене активной группы.
        /// </summary>
        /// <param name="sender">отправитель.</param>
        /// <param name="e">аргументы.</param>
        private void OnChangingSelectedActiveGroup(object sender, EventArgs e)
        {
            // Runs before the switch, while ActiveSettingsGroup still returns the old group, so
            // its trend handler can be detached.
            IChartPresentation presentation = _openedPresentation as IChartPresentation;
            if (presentation != null)
            {
                presentation.Chart.ActiveSettingsGroup.Trends.CollectionChanged -= OnTrendsCollectionChanged;
            }
        }

        /// <summary>
        /// Обрабатывает событие изменения колекции групп настроек.
        /// </summary>
        /// <param name="sender">отправитель.</param>
        /// <param name="e">аргументы.</param>
        private void OnSettingsGroupsCollectionChanged(object sender, EventArgs e)
        {
            // Adding or removing settings groups rebuilds from whichever group is active
            // afterwards.
            IChartPresentation presentation = _openedPresentation as IChartPresentation;
            if (presentation != null)
            {
                LockResizeEvent();
                LoadTrend(presentation);
                UnlockResizeEvent();
            }
        }

        /// <summary>
        /// Обрабатывает событие изменения размера графика.
        /// </summary>
        /// <param name="sender">отправитель.</param>
        /// <param name="e">аргументы.</param>
        private void OnChangedSize(object sender, EventArgs e)
        {
            // Resets the main panel to the chart's raw size, without applying the current zoom.
            IChartPresentation presentation = _openedPresentation as IChartPresentation;
            if (presentation != null)
            {
                m_mainPanel.Size = new Size(presentation.Chart.Width, presentation.Chart.Height);
            }
        }

        /// <summary>
        /// Обрабатывает событие изменения имени графика.
        /// </summary>
        /// <param name="sender">отправитель.</param>
        /// <param name="e">аргументы.</param>
        private void OnNameChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            UpdateTitle();
        }

        /// <summary>
        /// Обновляет заголовок.
        /// </summary>
        private void UpdateTitle()
        {
            // Title is the owner's owner name, a dot, then the presentation name; a node named
            // Unit1 with a presentation named Chart gives "Unit1.Chart".
            if (_openedPresentation != null)
            {
                this.Text = ((ObjectTreeNode)_openedPresentation.Owner.Owner).Name + "." + _openedPresentation.Name;
            }
            else
            {
                this.Text = String.Empty;
            }
        }

        #region режимы работы
        /// <summary>
        /// Обрабатывает событие смены режима работы.
        /// </summary>
        /// <param name="sender">отправитель.</param>
        /// <param name="e">аргументы.</param>
        private void OnDesignModePhaseChanged(object sender, ProjectItemStateChangedEventArgs e)
        {
            // Follows the project item's state changes with the same handling used when opening a
            // running project.
            ChangeDesignModePhase(e.State);
        }

        /// <summary>
        /// Изменяет режим работы.
        /// </summary>
        /// <param name="state">Новый режим работы.</param>
        private void ChangeDesignModePhase(ProjectItemState state)
        {
            // Does nothing until a chart presentation is open, including skipping the child
            // notifications below.
            IChartPresentation presentation = _openedPresentation as IChartPresentation;
            if (presentation == null)
            {
                return;
            }
            switch (state)
            {
                // Collection and group events are not handled between Starting and Runtime.
                case ProjectItemState.Starting:
                    {
                        UnAdvise(presentation);
                    }
                    break;
                // Rebuilds the trends, re-attaches handlers, takes the chart out of design mode,
                // loads runtime parameters and starts the refresh timer.
                case ProjectItemState.Runtime:
                    {
                        LockResizeEvent();
                        LoadTrend(presentation);
                        UnlockResizeEvent();
                        Advise(presentation);
                        presentation.Chart.OnDesignModeChanged(false);
                        LoadRunTimeParameters();
                        m_timer.Start();
                    }
                    break;
                // Detaches handlers; the timer keeps running until DesignTime stops it.
                case ProjectItemState.Stopping:
                    {
                        UnAdvise(presentation);
                    }
                    break;
                // Rebuilds and re-attaches as in Runtime, but stops the timer, hides the parameter
                // panel and puts the chart back into design mode.
                case ProjectItemState.DesignTime:
                    {
                        LockResizeEvent();
                        LoadTrend(presentation);
                        UnlockResizeEvent();
                        Advise(presentation);
                        m_timer.Stop();
                        HideParameters();
                        presentation.Chart.OnDesignModeChanged(true);
                    }
                    break;
                case ProjectItemState.Clearing:
                    break;
            }
            // Every state, including Clearing and any state without a case, is passed on to
            // IStateChange controls after the local handling.
            RecursiveChangeState(state);
        }

        /// <summary>
        /// Добавляет обработчики на события презентации.
        /// </summary>
        /// <param name="presentation">Презентация.</param>
        private void Advise(IChartPresentation presentation)
        {
            // Attaches four handlers; because each += adds another subscription, calls must stay
            // paired with UnAdvise or the handlers would run more than once per event.
            presentation.Chart.SettingsGroups.CollectionChanged += OnSettingsGroupsCollectionChanged;
            presentation.Chart.ChangingSelectedSettingsGroup += OnChangingSelectedActiveGroup;
            presentation.Chart.ChangedSelectedSettingsGroup += OnChangedSelectedActiveGroup;
            presentation.Chart.ActiveSettingsGroup.Trends.CollectionChanged += OnTrendsCollectionChanged;
        }

        /// <summary>
        /// Удаляет обработчики на события презентации.
        /// </summary>
        /// <param name="presentation">Презентация.</param>
        private void UnAdvise(IChartPresentation presentation)
        {
            presentation.Chart.SettingsGroups.CollectionChanged -= OnSettingsGroupsCollectionChanged;
            presentation.Chart.ChangingSelectedSettingsGroup -= OnChangingSelectedActiveGroup;
            presentation.Chart.ChangedSelectedSettingsGroup -= OnChangedSelectedActiveGroup;
            // Affects the trend collection of whichever group is active at the time of the call.
            presentation.Chart.ActiveSettingsGroup.Trends.CollectionChanged -= OnTrendsCollectionChanged;
        }
        #endregion

        #region загрузка параметров

        public void LoadRunTimeParameters()
        {
            // Requires an opened presentation; the null check on the chart follows for the cast
            // and its descriptors.
            Constraints.CheckNotNull(_openedPresentation.ParameterDescriptors, "_openedPresentation.Parameters");
            IChartPresentation chart = _openedPresentation as IChartPresentation;
            if (chart != null && chart.ParameterDescriptors != null)
            {
                // Gathers the runtime parameters from the chart object itself rather than from the
                // presentation's descriptors.
                IRuntimeParametersCollection runtimeParameters = Ralvatix.Tools.Parameters.ParametersHelper.GetAllRuntimeParameters(chart.Chart);
                if (runtimeParameters != null && runtimeParameters.Count > 0)
                {
                    // The panel is shown only when the editor reports a positive count back; zero
                    // leaves it collapsed.
                    if (m_runtimeParamsEditControl.SetParameters(runtimeParameters, true) > 0)
                    {
                        ShowParameters();
                    }
                }
            }
        }
        #endregion

        #region видимость окна параметров
        /// <summary>
        /// Скрывает окно для пользовательского ввода рантаймового параметра.
        /// </summary>
        public void HideParameters()
        {
            m_regionsParametersSplitContainer.Panel1Collapsed = true;
        }

        /// <summary>
        /// Отображает окно для пользовательского ввода рантаймового параметра.
        /// </summary>
        public void ShowParameters()
        {
            m_regionsParametersSplitContainer.Panel1Collapsed = false;
        }
        #endregion

        /// <summary>
        /// Рекурсивно выставляет состояние IStateChange контролам.
        /// </summary>
        /// <param name="state">Состояние.</param>
        private void RecursiveChangeState(ProjectItemState state)
        {
            // Starts from this control, so every IStateChange descendant, including trend units
            // inside the split containers, gets the state.
            RecursiveChangeState(this, state);
        }

        /// <summary>
        /// Рекурсивно выставляет контролам состояние IStateChange.
        /// </summary>
        /// <param name="cntrl">Родительский контрол.</param>
        /// <param name="state">Состояние.</param>
        private static void RecursiveChangeState(Control cntrl, ProjectItemState state)
        {
            // All direct children are notified before any grandchild, so each level sees the state
            // before its descendants.
            foreach (Control ctrl in cntrl.Controls)
            {
                IStateChange stateCtrl = ctrl as IStateChange;
                if (stateCtrl != null)
                {
                    stateCtrl.StateChange(state);
                }
            }
            foreach (Control ctrl in cntrl.Controls)
            {
                RecursiveChangeState(ctrl, state);
            }
        }

        /// <summary>
        /// Рекурсивно обновляет контролы.
        /// </summary>
        /// <param name="cntrl">Родительский контрол.</param>
        private static void RecursiveUpdate(Control cntrl)
        {
            // Same parent-first order as RecursiveChangeState, but calls DoUpdate instead of
            // passing a state.
            foreach (Control ctrl in cntrl.Controls)
            {
                IStateChange stateCtrl = ctrl as IStateChange;
                if (stateCtrl != null)
                {
                    stateCtrl.DoUpdate();
                }
            }
            foreach (Control ctrl in cntrl.Controls)
            {
                RecursiveUpdate(ctrl);
            }
        }

        /// <summary>
        /// Загружает регионы.
        /// </summary>
        /// <param name="ctrl">Контрол, расположенный в разделителе.</param>
        /// <param name="region">Регион.</param>
        private void LoadRegions(Control ctrl, TrendRegion region)
        {
            // Existing children are disposed first, so each rebuild leaves exactly the controls
            // described by the new region.
            foreach (var c in ctrl.Controls)
            {
                ((Control)c).Dispose();
            }
            // A null region leaves the container empty.
            if (region == null) return;

            // Requires an opened chart presentation; another type makes this cast throw.
            IChartPresentation chart = (IChartPresentation) _openedPresentation;
            // A non-empty trend id marks a leaf; its split positions and subregions are not read.
            if (region.TrendId != Guid.Empty)
            {
                Trend trend = chart.Chart.ActiveSettingsGroup.GetTrend(region.TrendId);
                // Filled docking makes the trend take the whole panel, which is why Print can
                // treat the panel offset as the trend's position.
                AnaliticalTrendUnitControl trendUnitControl = new AnaliticalTrendUnitControl(this, trend) { Dock = DockStyle.Fill };
                // A newly created unit missed earlier state broadcasts, so it is brought to the
                // project item's current state at once.
                trendUnitControl.StateChange(chart.ProjectItem.ProjectItemState);
                ctrl.Controls.Add(trendUnitControl);
                return;
            }

            SplitContainerWithFilling container = new SplitContainerWithFilling()
            {
                Dock = DockStyle.Fill,
                Orientation = (region.IsVerticalSplitter ? Orientation.Vertical : Orientation.Horizontal),
                FixedPanel = FixedPanel.None
            };
            // Added before the distance is computed so that fill docking has already given the
            // container its parent's size.
            ctrl.Controls.Add(container);
            int splitterDistance;
            if (region.IsVerticalSplitter)
            {
                // Fraction to pixels, truncated: a position of 0.25 in a container 800 wide gives
                // a distance of 200.
                splitterDistance = (int)(region.SplitterPosition * container.Width);
            }
            else
            {
                splitterDistance = (int)(region.SplitterPosition * container.Height);
            }
            container.SplitterDistance = splitterDistance;
            // Both halves are built recursively, first region into Panel1 and second into Panel2,
            // mirroring SaveRegions.
            LoadRegions(container.Panel1, region.FirstRegion);
            LoadRegions(container.Panel2, region.SecondRegion);
        }
        #endregion

        #endregion

        #region реализация ICommandSink

        /// <summary>
        /// Исполняет команду.
        /// </summary>
        /// <param name="cmd">Команда.</param>
        public void OnCommand(Command cmd)
        {
            // Only the command with this GUID is handled, and it prints; every other command is
            // ignored.
            if (cmd.GUID.Equals(new Guid("bb137493-aea8-4c97-bee2-8aa544aa542c")))
            {
                Print();
            }
        }

        /// <summary>
        /// Проверяет команду.
        /// </summary>
        /// <param name="cmd">Команда.</param>
        /// <returns>True, если проверка прошла успешно, иначе false.</returns>
        public bool CheckCommand(Command cmd)
        {
            // Reports support for the same command that OnCommand prints with, and for nothing
            // else.
            if (cmd.GUID.Equals(new Guid("bb137493-aea8-4c97-bee2-8aa544aa542c")))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Обновляет UI команд.
        /// </summary>
        /// <param name="cmd">Команда.</param>
        public void OnUIUpdate(Command cmd)
        {
            Constraints.CheckNotNull(cmd, "cmd");

            // Within the command group with this GUID, only the print command is enabled; Guid
            // parsing ignores letter case, so it matches the lowercase GUID used above.
            if (cmd.GroupCommand.GUID.Equals(new Guid("570504C8-BB2A-4613-A4E2-3FC1D75280D8")))
            {
                cmd.Enabled = cmd.GUID.Equals(new Guid("BB137493-AEA8-4C97-BEE2-8AA544AA542C"));
            }

            // Every UI update also refreshes all trend units, whether or not the command was
            // handled.
            UpdateAnalyticalTrendUI();
        }
        #endregion

        /// <summary>
        /// Walks the whole control tree with an explicit stack instead of recursion, starting with
        /// this control itself, and calls OnUpdate on each trend unit found.
        /// </summary>
        private void UpdateAnalyticalTrendUI()
        {
            Stack<Control> stack = new Stack<Control>();
            stack.Push(this);

            while (stack.Count > 0)
            {
                Control current = stack.Pop();
                foreach (Control control in current.Controls)
                {
                    stack.Push(control);
                }

                AnaliticalTrendUnitControl trendUnitControl = current as AnaliticalTrendUnitControl;
                if (trendUnitControl != null)
                {
                    trendUnitControl.OnUpdate();
                }
            }
        }

        /// <summary>
        /// Инициализирует контекстное меню окна.
        /// </summary>
        /// <param name="point">Точка, в которой отобразится контекстное меню.</param>
        /// <param name="contextMenuInfo">Информация о контекстном меню.</param>
        /// <returns>True, если контекстное меню инициализировано успешно, иначе false.</returns>
        public bool OnInitContextMenu(Point point, ContextMenuInfo contextMenuInfo)
        {
            // No context menu is supplied; false is returned for any point.
            return false;
        }

        #region реализация IServiceProvider
        /// <summary>
        /// Selection and region services are served by this control and the bound project item
        /// object is the presentation itself; every other type is delegated to the opened
        /// presentation, which must be open and implement IServiceProvider.
        /// </summary>
        public object GetService(Type serviceType)
        {
            if (serviceType == typeof(ISelectionService))
            {
                return this;
            }
            if (serviceType == typeof(IControlRegionService))
            {
                return this;
            }
            if (serviceType == typeof(IProjectItemBoundObject))
            {
                return _openedPresentation;
            }
            if (serviceType == typeof(ITrendProvider))
            {
                return ((IServiceProvider) _openedPresentation).GetService(serviceType);
            }
            if (serviceType == typeof(IHistoricalManager))
            {
                return ((IServiceProvider)_openedPresentation).GetService(typeof(IHistoricalManager));    
            }
            return ((IServiceProvider)(_openedPresentation)).GetService(serviceType);
        }
        #endregion

        #region реализация ISelectionService

        /// <summary>
        /// Инициирует событие выбранного объекта.
        /// </summary>
        /// <param name="obj">Выбранный объект.</param>
        public void Select(object obj)
        {
            // Stores the object, raises SelectedItemChanged and then activates the window when one
            // was given to Initialize.
            Constraints.ParameterNotNull(obj, "obj");

            _selectedObj = obj;
            OnSelectChanged();

            if (_window != null)
            {
                _window.Activate();
            }
        }

        /// <summary>
        /// Оповещает о событии выбора объекта.
        /// </summary>
        private void OnSelectChanged()
        {
            // Copying the delegate to a local means the null check and the call see the same
            // handler list.
            EventHandler handler = SelectedItemChanged;
            if (handler != null)
                handler(this, EventArgs.Empty);
        }
        #endregion

        public ScaleType ScaleType
        {
            get
            {
                return _scaleType;
            }
            set
            {
                _scaleType = value;
            }
        }

        public ScaleMode ScaleMode
        {
            get
            {
                return _scaleMode;
            }
            set
            {
                _scaleMode = value;
            }
        }

        /// <summary>
        /// Fits the chart to the visible client area: with a 400 by 300 client and an 800 by 400
        /// chart the ratios are 0.5 and 0.75, the limit is 8.192, so the zoom is 0.5, or 1 under
        /// GrowOnly.
        /// </summary>
        public float CalculateZoomFactor()
        {
            if (_scaleType == ScaleType.No)
                return 1.0f;
            IChartPresentation chat = _openedPresentation as IChartPresentation;
            if (chat == null)
                return 1.0f;
            Size visibleSize = ClientSize;
            SizeF presentationSize = new SizeF(chat.Chart.Width, chat.Chart.Height);
            // Integer client sizes are divided by float chart sizes, so the ratios keep their
            // fractions.
            float ratioX = (visibleSize.Width) / presentationSize.Width;
            float ratioY = (visibleSize.Height) / presentationSize.Height;
            // The smaller ratio keeps the whole chart visible, and the volume limit caps
            // enlargement of large charts.
            float zoom = Math.Min(Math.Min(ratioX, ratioY),GetMaxZoomLimit());
            if ((_scaleMode == ScaleMode.GrowOnly) && (zoom < 1.0f))
                return 1.0f;
            return zoom;
        }

        public float GetMaxZoomLimit()
        {
            IChartPresentation chat = _openedPresentation as IChartPresentation;
            if (chat == null)
                return 1.0f;
            // sizeof(float) divided by sizeof(byte) is integer division giving 4, so an 800 by 400
            // chart counts as 1,280,000.
            float presentationVolume = chat.Chart.Width * chat.Chart.Height * (float)(sizeof(float) / sizeof(byte));
            // For that 800 by 400 chart the limit is 10,485,760 divided by 1,280,000, which is
            // 8.192.
            return CHART_MAX_VOL / presentationVolume;
        }

        public float Zoom
        {
            get
            {
                return _zoom;
            }
            set
            {
                // Values differing by less than float.Epsilon are treated as unchanged, so no
                // resize happens.
                if (Math.Abs(_zoom - value) < float.Epsilon)
                    return;
                _zoom = value;
                IChartPresentation chat = _openedPresentation as IChartPresentation;
                if (chat == null)
                    return;
                // Panel size is the chart's stored size times the zoom, truncated: an 800 by 400
                // chart at 1.5 gives 1200 by 600.
                m_mainPanel.Size = new Size((int)(chat.Chart.Width  * _zoom), (int)(chat.Chart.Height * _zoom));
                if (m_controlsList == null)
                    return;
                foreach (var res in m_controlsList)
                {
                    AnaliticalTrendUnitControl ctrl = res.Key;
                    Rectangle startRect = res.Value;
                    // Trend controls are sized from their recorded rectangles, not from their
                    // current size, so repeated zooms do not compound.
                    ctrl.Size = new Size((int)(startRect.Width * Zoom), (int)(startRect.Height * Zoom));
                }
            }
        }
        #region реализация IDisposable
        /// <summary>
        /// Освобождает используемые ресурсы.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // Runs only on explicit disposal and only when the designer container exists.
            if (disposing && (components != null))
            {
                if (_openedPresentation != null)
                {
                    // A running presentation is first taken through Stopping, which detaches the
                    // group and trend handlers.
                    if (!_openedPresentation.IsDesignMode)
                    {
                        ChangeDesignModePhase(ProjectItemState.Stopping);
                    }
                    // Every handler attached in OpenPresentation and Advise is removed so the
                    // presentation holds no reference back to this control.
                    _openedPresentation.ProjectItem.ProjectItemStateChanged -= OnDesignModePhaseChanged;
                    IChartPresentation chartPresentation = _openedPresentation as IChartPresentation;
                    if (chartPresentation != null)
                    {
                        chartPresentation.NameChanged -= OnNameChanged;
                        ((ObjectTreeNode)_openedPresentation.Owner.Owner).NameChanged -= OnNameChanged;
                        chartPresentation.Chart.ChangedSize -= OnChangedSize;
                        chartPresentation.Chart.SettingsGroups.CollectionChanged -= OnSettingsGroupsCollectionChanged;
                        chartPresentation.Chart.ChangingSelectedSettingsGroup -= OnChangingSelectedActiveGroup;
                        chartPresentation.Chart.ChangedSelectedSettingsGroup -= OnChangedSelectedActiveGroup;
                        chartPresentation.Chart.ActiveSettingsGroup.Trends.CollectionChanged -= OnTrendsCollectionChanged;
                    }
                }
                // Drops the selection so the selected object is no longer referenced.
                _selectedObj = null;
                // Disposes the container that owns the image list and the timer.
                components.Dispose();
            }

            // Always reached, so the base control is disposed even when components is null.
            base.Dispose(disposing);
        }
        #endregion

        #region Component Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.m_imageList = new System.Windows.Forms.ImageList(this.components);
            this.m_timer = new System.Windows.Forms.Timer(this.components);
            this.m_regionsParametersSplitContainer = new Ralvatix.Tools.UIBlocks.SplitContainerWithFilling();
            this.m_runtimeParamsEditControl = new Ralvatix.Tools.Parameters.RuntimeParamsEditControl();
            this.m_mainPanel = new System.Windows.Forms.Panel();
            this.m_regionsParametersSplitContainer.Panel1.SuspendLayout();
            this.m_regionsParametersSplitContainer.Panel2.SuspendLayout();
            this.m_regionsParametersSplitContainer.SuspendLayout();
            this.SuspendLayout();
            // 
            // m_imageList
            // 
            this.m_imageList.ColorDepth = System.Windows.Forms.ColorDepth.Depth8Bit;
            this.m_imageList.ImageSize = new System.Drawing.Size(16, 16);
            this.m_imageList.TransparentColor = System.Drawing.Color.Transparent;
            // 
            // m_regionsParametersSplitContainer
            // 
            this.m_regionsParametersSplitContainer.BackColor = System.Drawing.SystemColors.Control;
            this.m_regionsParametersSplitContainer.Dock = System.Windows.Forms.DockStyle.Fill;
            this.m_regionsParametersSplitContainer.Location = new System.Drawing.Point(0, 0);
            this.m_regionsParametersSplitContainer.Name = "m_regionsParametersSplitContainer";
            this.m_regionsParametersSplitContainer.Orientation = System.Windows.Forms.Orientation.Horizontal;
            // 
            // m_regionsParametersSplitContainer.Panel1
            // 
            this.m_regionsParametersSplitContainer.Panel1.Controls.Add(this.m_runtimeParamsEditControl);
            // 
            // m_regionsParametersSplitContainer.Panel2
            // 
            this.m_regionsParametersSplitContainer.Panel2.AutoScroll = true;
            this.m_regionsParametersSplitContainer.Panel2.Controls.Add(this.m_mainPanel);
            this.m_regionsParametersSplitContainer.Size = new System.Drawing.Size(800, 600);
            this.m_regionsParametersSplitContainer.SplitterDistance = 120;
            this.m_regionsParametersSplitContainer.TabIndex = 1;
            // 
            // m_runtimeParamsEditControl
            // 
            this.m_runtimeParamsEditControl.Dock = System.Windows.Forms.DockStyle.Fill;
            this.m_runtimeParamsEditControl.ForeColor = System.Drawing.Color.Transparent;
            this.m_runtimeParamsEditControl.Location = new System.Drawing.Point(0, 0);
            this.m_runtimeParamsEditControl.Name = "m_runtimeParamsEditControl";
            this.m_runtimeParamsEditControl.Size = new System.Drawing.Size(800, 120);
            this.m_runtimeParamsEditControl.TabIndex = 4;
            // 
            // m_mainPanel
            // 
            this.m_mainPanel.AutoScroll = true;
            this.m_mainPanel.Location = new System.Drawing.Point(0, 0);
            this.m_mainPanel.Name = "m_mainPanel";
            this.m_mainPanel.Size = new System.Drawing.Size(800, 600);
            this.m_mainPanel.TabIndex = 0;
            // 
            // AnaliticalChartPresentationControl
            // 
            this.Controls.Add(this.m_regionsParametersSplitContainer);
            this.Size = new System.Drawing.Size(800, 600);
            this.m_regionsParametersSplitContainer.Panel1.ResumeLayout(false);
            this.m_regionsParametersSplitContainer.Panel2.ResumeLayout(false);
            this.m_regionsParametersSplitContainer.ResumeLayout(false);
            this.ResumeLayout(false);

        }
        #endregion
    }
}
