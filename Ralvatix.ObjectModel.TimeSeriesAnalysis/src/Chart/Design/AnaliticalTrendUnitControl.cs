/*
 * A WinForms user control that shows one Trend model as a chart with a pen legend pager and a
 * toolbar, and acts as that trend's toolbar command target, presentation and project-state
 * listener. The constructor builds a TrendManager for the data side and a ChartManager that draws
 * onto the chart control. Toolbar commands, property changes and periodic DoUpdate calls all reach
 * ChartManager under the shared _sync lock. StateChange connects the data side when the project
 * enters Runtime and disconnects it on Stopping. Dropping attributes onto the control adds bound
 * pens, optionally shaped by a binding template. Printing and image export draw a header line, the
 * scaled chart and a row of colour swatches; Dispose removes the subscriptions made by the
 * constructor and OnLoad.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Dundas.Charting.WinControl;
using Ralvatix.ObjectModel.Binding;
using Ralvatix.ObjectModel.HistoricalService;
using Ralvatix.ObjectModel.HistoricalServiceInterfaces;
using Ralvatix.ObjectModel.HistoricalServiceInterfaces.TrendBinding;
using Ralvatix.ObjectModel.ProjectManaging;
using Ralvatix.ObjectModel.TagBindingTemplates;
using Ralvatix.ObjectModel.TimeSeriesAnalysis.Chart.DundasChartManagement;
using Ralvatix.ObjectModel.TimeSeriesAnalysis.Interfaces;
using Ralvatix.ObjectModel.TimeSeriesAnalysis.Model;
using Ralvatix.ObjectModel.TimeSeriesAnalysis.Resources;
using Ralvatix.ObjectModel.TimeSeriesAnalysis.TrendDataSource;
using Ralvatix.Tools;
using Ralvatix.Tools.Binding;
using Ralvatix.Tools.DateTimeTools;
using Ralvatix.Tools.Logging;
using Ralvatix.Tools.Printing;
using Ralvatix.Tools.Synchronization;
using Ralvatix.Tools.Utilities;
using Pen = Ralvatix.ObjectModel.TimeSeriesAnalysis.Model.Pen;

namespace Ralvatix.ObjectModel.TimeSeriesAnalysis.Chart.Design
{
    /// <summary>
    /// Универсальный тренд
    /// </summary>
    public sealed class AnaliticalTrendUnitControl
        : UserControl
        , IAnaliticalTrendToolbar
        // команды для Trend
        , IValueChangedCallback                  // Текущее время тренда
        , ITrendPresentation                     // Presentation для тренда
        , IStateChange                           // Обработка запуска/остановки проекта
    {
        /// <summary>
        /// Lets AddPen and AddPenByTemplate take the pen type from the caller; both drop paths pass
        /// a lambda that builds a PenTrend named by Trend.GetNewPenName().
        /// </summary>
        private delegate Pen CreatePen( Trend trend );      // Метод создания пера

        /// <summary>
        /// Passed to every TrendPenInfo built in UpdateTrendPens.
        /// </summary>
        private const int PointCount = 200;

        #region Поля

        /// <summary>
        /// Created only in OnLoad, and only after both the project service and the chart
        /// presentation service were found, so it can stay null; Dispose checks for that.
        /// </summary>
        private Timer _progressTimer;
        /// <summary>
        /// Header text in PrintFooter uses this size; PaintLegend uses the same family at size 8.
        /// </summary>
        private const float FontSize = 10f;                                                                                                             // размер шрифта
        private const string FontFamilyName = "Verdana";                                                                                                // семейство шрифтов

        /// <summary>
        /// Null only when the parameterless constructor is used alone; OnResize and OnFocusEnter
        /// test for that, most other handlers call GetService on it directly.
        /// </summary>
        private readonly IServiceProvider _provider;                                                                                                    // Провайдер сервиса
        /// <summary>
        /// Both start at the DateTime default, so the first UpdateState passes the period check and
        /// fetches data at once; both are compared against DateTime.UtcNow.
        /// </summary>
        private DateTime _lastRefreshTime, _lastRedrawTime;                                                                                             // Время последнего обновления

        // источники данных
        private readonly DundasChartManagement.ITrendManager _trendManager;                                                                             // Менеджер тренда
        /// <summary>
        /// Set by AdviseTrendNameChanged when the project enters Runtime and cleared by
        /// UnadviseTrendNameChanged or Dispose; GetTrendName reads the trend's display name through
        /// it while it is set.
        /// </summary>
        private BoundValue _boundValue;                                                                                                                 // привязка имени
        /// <summary>
        /// Assigned once in the binding constructor; it stays null after the parameterless
        /// constructor, which is why the drag-and-drop and context-menu code test it before use.
        /// </summary>
        public Trend Trend { get; private set; }                                                                                                        // Модель
        /// <summary>
        /// WndProc compares this value with the WParam of every message it receives.
        /// </summary>
        private const int WM_LBUTTONDOWN = 0x0201;                                                                                                      // дескриптор левой кнопки мыши
        #endregion

        #region Конструктор
        /// <summary>
        /// Конструктор
        /// </summary>
        public AnaliticalTrendUnitControl()
        {
            // Must run first: every following line uses the menu, image list, pager, toolbar or
            // chart created inside InitializeComponent.
            InitializeComponent();
            // _trendService is readonly, so it can only be set in a constructor; the binding
            // constructor reaches it through this().
            _trendService = new TrendPropertiesService();


            // The image list is filled before InitializeContextMenu runs because that method reads
            // the images back by key.
            ContextMenuStrip = _contextMenu;
            _contextMenu.Opening += ContextMenuOpening;
            InitializeImageList();
            InitializeContextMenu();
            InitializeToolBar();
        }
        /// <summary>
        /// Конструктор
        /// </summary>
        /// <param name="provider"> Контекст</param>
        /// <param name="trend"> Модель тренда </param>
        public AnaliticalTrendUnitControl(IServiceProvider provider, Trend trend)
            : this()
        {
            //проверяем входные параметры
            Constraints.ParameterNotNull(trend, @"trend");
            // Both arguments are checked before any manager is created, so a null argument throws
            // before any subscription is made.
            Constraints.ParameterNotNull(provider, @"provider");

            //запоминаем настройки
            _provider = provider;
            // The pager gets the provider and the trend before ChartManager is built, because
            // ChartManager receives the pager as an argument.
            _penLegendPagerControl.ServiceProvider = _provider;
            Trend = trend;
            _penLegendPagerControl.Trend = Trend;

            //создаем менеджеров
            _trendManager = new TrendManager(Trend, _provider);
            // TrendManager must exist before ChartManager, which takes it as its data source.
            Chart.BackColor = Trend.BackColor;
            ChartManager = new ChartManager(Chart, _trendManager, _penLegendPagerControl);

            // One PrintDocument serves Print, PreviewDialog, PageSetting and GetPrintDocument;
            // each page it prints is drawn by OnPrintDocumentPrintPage.
            _chartCtl.Printing.PrintDocument = new System.Drawing.Printing.PrintDocument();
            _chartCtl.Printing.PrintDocument.PrintPage += OnPrintDocumentPrintPage;

            // DragEnter and DragOver only set the allowed effect; OnDragDrop does the binding
            // work.
            AllowDrop = true;
            DragOver += OnDragOver;
            DragEnter += OnDragEnter;
            DragDrop += OnDragDrop;

            // подписываемся на события тренда
            LoadSettingsGroups();
            // The settings-group drop-down is filled before the trend's own PropertyChanged
            // handler is attached.
            Trend.PropertyChanged += OnTrendPropertyChanged;
            // подписываемся на события аналитических графиков проекта
            AnalyticChart analyticChart = Trend.Owner.Owner;
            // These two subscriptions to the owning analytic chart are undone in Dispose; both
            // rebuild the settings-group drop-down.
            analyticChart.SettingsGroups.CollectionChanged += OnSettingsGroupsChanged;
            analyticChart.ChangedSelectedSettingsGroup += OnSelectedSettingsGroupChanged;
            // Applies the saved legend dock, raises UpdateEvent for listeners, and only then hands
            // the toolbar its command target.
            UpdatePenLegendDock();
            OnUpdate();
            _toolbar.ToolbarService = this;
        }

        /// <summary>
        /// Rebuilds the drop-down from nothing on each call: one item per settings group of the
        /// owning chart, checked when its name equals the active group's name. It is called on
        /// group list changes and on active group changes, so the checkmark always follows the
        /// model.
        /// </summary>
        private void LoadSettingsGroups()
        {
            _toolbar.SettingsGroupsTSDDButton.DropDownItems.Clear();
            foreach (var item in Trend.Owner.Owner.SettingsGroups)
            {
                var menuItem = new ToolStripMenuItem(item.Name)
                {
                    Checked = item.Name == Trend.Owner.Owner.ActiveSettingsGroup.Name
                };
                menuItem.Click += OnSettingsGroupTsddItemClick;
                _toolbar.SettingsGroupsTSDDButton.DropDownItems.Add(menuItem);
            }
        }

        /// <summary>
        /// The clicked item is matched to a group by comparing its text with group names; the first
        /// group with that name becomes active, and if none matches the active group is left as it
        /// was.
        /// </summary>
        private void OnSettingsGroupTsddItemClick(object sender, EventArgs eventArgs)
        {
            var item = (ToolStripMenuItem)sender;
            var analyticChart = Trend.Owner.Owner;
            foreach (SettingsGroup group in analyticChart.SettingsGroups)
            {
                if (group.Name == item.Text)
                {
                    analyticChart.ActiveSettingsGroup = group;
                    break;
                }
            }
        }

        private void OnSettingsGroupsChanged(object sender, CollectionChangeEventArgs e)
        {
            LoadSettingsGroups();
        }
        /// <summary>
        /// Обработка изменения выбора группы настроек перьев
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnSelectedSettingsGroupChanged(object sender, EventArgs e)
        {
            LoadSettingsGroups();
        }
        #endregion

        /// <summary>
        /// Выбор эффекта при Drag and Drop
        /// </summary>
        /// <param name="data">переменная drag drop</param>
        /// <returns>эффект drag drop</returns>
        private DragDropEffects QueryDragDropEffects( object data )
        {
            // если аргументы пера контрола не равно null и контрол не в ReadOnly и в списке есть переменные
            return Trend != null && !Trend.IsReadOnly && ObjectBinderFactory.GetFactories( data, Trend ).Length != 0
                // то возвращаем эффект копирования
                ? DragDropEffects.Copy
                // иначе возвращаем отсутствующий эффект
                : DragDropEffects.None;
        }

        /// <summary>
        /// Обработка входа в зону Drag and Drop
        /// </summary>
        /// <param name="sender">контрол вызывающий событие</param>
        /// <param name="e">аргументы события</param>
        private void OnDragEnter( object sender, DragEventArgs e )
        {
            // Recomputed on entry and on every DragOver, so the cursor shows Copy only while the
            // trend exists, is writable and ObjectBinderFactory finds at least one factory for the
            // dragged data.
            e.Effect = QueryDragDropEffects( e.Data );
        }

        /// <summary>
        /// Обработка состояния Drag and Drop
        /// </summary>
        /// <param name="sender">контрол вызывающий событие</param>
        /// <param name="e">аргументы события</param>
        private void OnDragOver( object sender, DragEventArgs e )
        {
            // Same rule as DragEnter; the effect is re-evaluated on each move because the trend
            // can become read-only while the drag is in progress.
            e.Effect = QueryDragDropEffects( e.Data );
        }

        /// <summary>
        /// Обработка drop события
        /// </summary>
        /// <param name="sender">контрол вызывающий событие</param>
        /// <param name="e">аргументы события</param>
        private void OnDragDrop( object sender, DragEventArgs e )
        {
            // проверяем на режим runtime
            bool isRuntime = ModifierKeys == Keys.Alt;

            //если pen не равно null и контрол не в ReadOnly режиме
            if (Trend != null && !Trend.IsReadOnly)
            {
                //перебираем PenBindBinderFactory полученные из объекта
                foreach (ObjectBinderFactory factory in ObjectBinderFactory.GetFactories( e.Data, Trend.Context ))
                {
                    // Only attribute and history-source binder factories are used; every other
                    // factory returned for the dragged data is skipped.
                    if(!(factory is ObjectModel.Binding.Design.AttributeBinderFactory) && 
                       !(factory is HistoricalService.HistorySourceBinderFactory)) continue;

                    // Without Alt each binder whose locator is an AttributeDescriptorLocator adds
                    // one pen bound to that attribute; binders with other locator kinds add
                    // nothing.
                    if (!isRuntime)
                    {
                        // в PenBindBinderFactory получаем привязанные объекты
                        foreach (ObjectBinderExtendedProperties props in factory.CreateBinders( e.Data, Trend.Context, new[] { typeof( AttributeBinder ) } ))
                        {
                            // и если объект привязан к атрибуту
                            if(props.Binder.Locator is AttributeDescriptorLocator)
                            {
                                // создаем пустое перо тренда
                                AttributeDescriptorLocator locator = (AttributeDescriptorLocator)props.Binder.Locator;
                                BindingToAttribute binding = CreateBinding(locator);
                                // The lambda receives the trend but names the pen through the
                                // Trend property; AddPen adds it only if the binding reports
                                // IsBinding.
                                AddPen(trend => new PenTrend(trend, Trend.GetNewPenName()), binding);
                            }
                        }
                    }
                    else // режим runtime
                    {
                        // Holding Alt at drop time opens the template picker instead; the dialog
                        // opens once for each accepted factory, and Cancel leaves template null so
                        // that factory adds no pen.
                        TagToTrendBindingTemplate template = null;
                        using (var form = new SelectTagToTrendTemplateForm( LoadSaveTagToTrendTemplatesHelper.LoadTemplates() ))
                        {
                            if (form.ShowDialog() == DialogResult.OK)
                            {
                                template = form.SelectedTemplate;
                            }
                        }

                        if (template != null)
                        {
                            // Выяисляем - есть ли в привязанном теге поле с именем атрибута
                            var tagAttributeName = string.Empty;
                            // The template pair whose First equals the display name of
                            // PenPropertyEnum.Value names the attribute that feeds the pen's main
                            // value; the first such pair wins.
                            string tagAttributeNamesKey = TypeUtilities.GetEnumValueDisplayName(PenPropertyEnum.Value, typeof(PenPropertyEnum));
                            foreach (var pair in template.SourceDestinyPairs)
                            {
                                if (pair.First != tagAttributeNamesKey) continue;
                                tagAttributeName = pair.Second;
                                break;
                            }

                            // A template without that pair adds nothing and shows no message.
                            if (!string.IsNullOrEmpty(tagAttributeName))
                            {
                                // Если есть - то создаем привязку и к ней все остальные привязки
                                ObjectBinderExtendedProperties[] binders = factory.CreateBindersByAttribute(e.Data, Trend.Context, new[] { typeof(AttributeBinder) }, tagAttributeName);
                                if (binders.Length != 0)
                                {
                                    foreach (ObjectBinderExtendedProperties props in binders)
                                    {
                                        if (props.Binder.Locator is AttributeDescriptorLocator)
                                        {
                                            // создаем пустое перо тренда
                                            AttributeDescriptorLocator locator = (AttributeDescriptorLocator)props.Binder.Locator;
                                            BindingToAttribute binding = CreateBinding(locator);
                                            AddPenByTemplate(trend => new PenTrend(trend, Trend.GetNewPenName()), binding, template);
                                        }
                                    }
                                }
                                else
                                {
                                    // Shown when the template names an attribute but no binder
                                    // could be made for it.
                                    MessageBox.Show( Resources.Strings.TemplatesNothingBindings, Text, MessageBoxButtons.OK, MessageBoxIcon.Warning );
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Создает привязку тренда к атрибуту
        /// </summary>
        /// <param name="locator">дескриптор атрибута</param>
        /// <returns>привязка тренда к атрибуту</returns>
        private BindingToAttribute CreateBinding(AttributeDescriptorLocator locator)
        {
            // History-source locators are looked up by HistoryGroupId among the
            // IHistoricalManager's groups; when a group matches and has a non-empty name, the
            // binding is built with that name, otherwise only from the locator. Example: a locator
            // whose HistoryGroupId equals the Id of a group named Hourly gives a binding built
            // with Hourly.
            BindingToAttribute result;
            if(locator is HistorySourceLocator)
            {
                var historyLocator = locator as HistorySourceLocator;
                IHistoricalManager manager = (IHistoricalManager) _provider.GetService( typeof (IHistoricalManager) );
                string name = string.Empty;
                foreach (var group in manager.HistorySettingsGroups)
                {
                    if (historyLocator.HistoryGroupId == group.Id)
                    {
                        name = group.Name;
                        break;
                    }
                }
                if(!string.IsNullOrEmpty(name))
                    result = new BindingToAttribute( historyLocator, name );
                else
                    result = new BindingToAttribute( locator );
            }
            else
                result = new BindingToAttribute( locator );
            // Every path returns a new binding; plain attribute locators never consult the
            // historical manager.
            return result;
        }
        /// <summary>
        /// Добавление пера
        /// </summary>
        /// <param name="penCreator">делегат создания пера</param>
        /// <param name="binding">привязка</param>
        private void AddPen(CreatePen penCreator, ITrendSourceBinding binding)
        {
            //создаем перо
            var newPen = penCreator(Trend);
            // A creator returning null adds nothing.
            if (newPen == null)
            {
                return;
            }

            //если аргумент не привязан к чему либо
            if (!binding.IsBinding)
            {
                // A binding that is not bound discards the new pen, so an unbound pen is never
                // added to the trend.
                return;
            }

            //привязываем перо тренда к аргументу
            newPen.PenBind = new PenSourceInfo( binding );

            //добавляем созданное перо в трнд
            Trend.Pens.Add(newPen);
        }
        /// <summary>
        /// Добавление пера по шаблону
        /// </summary>
        /// <param name="penCreator">делегат создания пера</param>
        /// <param name="binding">привязка</param>
        /// <param name="selectTemplate">шаблон</param>
        private void AddPenByTemplate(CreatePen penCreator, ITrendSourceBinding binding, TagToTrendBindingTemplate selectTemplate)
        {
            // проверяем входные параметры
            Constraints.CheckNotNull(penCreator, @"penCreator");
            // Unlike AddPen, this checks its arguments first; the template itself may be null, in
            // which case the result matches AddPen.
            Constraints.CheckNotNull(binding, @"binding");

            //создаем перо
            var newPen = penCreator(Trend);
            if (newPen == null)
            {
                // PenBind must be set before the template loop, because every Create...Binding
                // helper reads the main locator back from pen.PenBind.Binding.
                return;
            }

            //если аргумент не привязан к чему либо
            if (!binding.IsBinding)
            {
                return;
            }

            //привязываем перо тренда к аргументу
            newPen.PenBind = new PenSourceInfo( binding );

            //создаем привязки по шаблону
            if (selectTemplate != null)
            {
                // создаем привязки              
                foreach (var pair in selectTemplate.SourceDestinyPairs)
                {
                    // Template keys are display names, so each is mapped back to a PenPropertyEnum
                    // member before the switch.
                    var penProperty = (PenPropertyEnum)TypeUtilities.GetEnumValueByDisplayName(pair.First, typeof (PenPropertyEnum));
                    var attributeName = pair.Second;

                    // Only the four listed properties get an extra binder; the Value pair, already
                    // used for the main binding, and any other key fall through unchanged.
                    switch (penProperty)
                    {
                        case PenPropertyEnum.HiLimit:
                            // Each helper clones the pen's main locator and only swaps the
                            // attribute name, so extra bindings read sibling attributes of the
                            // same source.
                            CreateHiLimitBinding(newPen, attributeName);
                            break;

                        case PenPropertyEnum.LoLimit:
                            CreateLoLimitBinding(newPen, attributeName);
                            break;

                        case PenPropertyEnum.UserName:
                            CreateUserNameBinding(newPen, attributeName);
                            break;

                        case PenPropertyEnum.Unit:
                            CreateUnitModeBinding(newPen, attributeName);
                            break;
                    }
                }
            }

            //добавляем созданное перо в трнд
            Trend.Pens.Add(newPen);
        }

        /// <summary>
        /// Создание привязки лимита по шаблону
        /// </summary>
        /// <param name="pen">перо</param>
        /// <param name="attributeName">имя атрибута</param>
        private void CreateHiLimitBinding(Pen pen, string attributeName)
        {
            // Only PenTrend pens carry limit settings; for any other pen type the template entry
            // is ignored.
            var penTrend = pen as PenTrend;
            if(penTrend != null)
            {
                // режим пользователя на выбор
                if (penTrend.LimitMode != LimitMode.Customize)
                    penTrend.LimitMode = LimitMode.Customize;

                // режим выбора источника на на атрибут
                if (penTrend.LimitModeCustomization != LimitModeCustomization.Attribute)
                    penTrend.LimitModeCustomization = LimitModeCustomization.Attribute;

                // дескриптор атрибута
                var locator = (AttributeDescriptorLocator)((BindingToAttribute)pen.PenBind.Binding).AttributeLocator.Clone();
                // After this line the locator points at the attribute named by the template pair
                // instead of the value attribute.
                locator.AttributeDescriptorName = attributeName;        // задаем имя атрибута

                // задаем привязку к атрибуту по шаблону
                penTrend.HiLimitBinderToAttribute = new AttributeBinder(locator, new Tools.Binding.ExchangeStrategy());
            }
        }
        /// <summary>
        /// Создание привязки лимита по шаблону
        /// </summary>
        /// <param name="pen">перо</param>
        /// <param name="attributeName">имя атрибута</param>
        private void CreateLoLimitBinding(Pen pen, string attributeName)
        {
            // Mirrors CreateHiLimitBinding for the low limit: switches to attribute-driven custom
            // limits and binds LoLimitBinderToAttribute to a cloned locator.
            var penTrend = pen as PenTrend;
            if (penTrend != null)
            {
                // режим пользователя на выбор
                if (penTrend.LimitMode != LimitMode.Customize)
                    penTrend.LimitMode = LimitMode.Customize;

                // режим выбора источника на на атрибут
                if (penTrend.LimitModeCustomization != LimitModeCustomization.Attribute)
                    penTrend.LimitModeCustomization = LimitModeCustomization.Attribute;

                // дескриптор атрибута
                var locator = (AttributeDescriptorLocator)((BindingToAttribute)pen.PenBind.Binding).AttributeLocator.Clone();
                // Only the attribute name differs from the pen's main locator.
                locator.AttributeDescriptorName = attributeName;        // задаем имя атрибута

                // задаем привязку к атрибуту по шаблону
                penTrend.LoLimitBinderToAttribute = new AttributeBinder(locator, new Tools.Binding.ExchangeStrategy());
            }
        }

        /// <summary>
        /// Создание привязки имени пера по шаблону
        /// </summary>
        /// <param name="pen">перо</param>
        /// <param name="attributeName">имя атрибута</param>
        private void CreateUserNameBinding(Pen pen, string attributeName)
        {
            // Unlike the limit helpers, this throws on an empty name or null pen before checking
            // the pen type.
            Constraints.CheckNotNullOrEmpty(attributeName, @"attributeName");
            Constraints.CheckNotNull(pen, @"pen");
            if (pen is PenTrend)
            {
                // дескриптор атрибута
                var locator = (AttributeDescriptorLocator)((BindingToAttribute)pen.PenBind.Binding).AttributeLocator.Clone();
                locator.AttributeDescriptorName = attributeName;        // задаем имя атрибута

                // The visible name is switched to binding mode so legends and prints show the
                // attribute value instead of the pen name.
                pen.UseVisibleName = true;
                pen.VisibleNameMode = ConstBindedValueMode.Binding;
                pen.VisibleNameBinder = new AttributeBinder(locator, new Tools.Binding.ExchangeStrategy());
            }
        }
        /// <summary>
        /// Создание привязки единицы измерения
        /// </summary>
        /// <param name="pen">перо</param>
        /// <param name="attributeName">имя атрибута</param>
        private void CreateUnitModeBinding(Pen pen, string attributeName)
        {
            // Non-PenTrend pens are left untouched; the unit binder feeds UnitValue, which
            // PaintLegend appends to the pen name.
            if (pen is PenTrend)
            {
                // дескриптор атрибута
                var locator = (AttributeDescriptorLocator)((BindingToAttribute)pen.PenBind.Binding).AttributeLocator.Clone();
                locator.AttributeDescriptorName = attributeName;        // задаем имя атрибута

                pen.UseUnitMode = ConstBindedValueMode.Binding;
                pen.UnitBinder = new AttributeBinder(locator, new Tools.Binding.ExchangeStrategy());
            }
        }
        /// <summary>
        /// Обработка события перерисовки контрола
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnResize(object sender, EventArgs e)
        {
            // Attached in OnLoad only after the project service is found; without the provider or
            // the region service the resize does nothing.
            if (_provider == null) return;
            IControlRegionService region = (IControlRegionService) _provider.GetService( typeof (IControlRegionService) );
            if (region == null) return;
            region.ResizeControl();
        }
        /// <summary>
        /// Обновление состояния трендаа
        /// </summary>
        private void UpdateState()
        {
            //обновление по таймингу данных
            if (Math.Abs( ( DateTime.UtcNow - _lastRefreshTime ).TotalSeconds ) >= Trend.PeriodRefresh)
            {
                // если работа в режиме офлайн, то выгружаем данные из архива
                UpdateData();
                // Data is fetched at most once per PeriodRefresh seconds; Math.Abs makes a clock
                // moved back by more than the period trigger a fetch too. Example: PeriodRefresh 5
                // and last fetch at 12:00:00; a call at 12:00:03 skips the fetch, one at 12:00:05
                // fetches and restamps.
                _lastRefreshTime = DateTime.UtcNow;
            }
            // _updateComplete is false only while a redraw below is running, so a call arriving
            // during a redraw skips drawing; the data fetch above still runs.
            if (!_updateComplete)
            {
                // если тренд не обработал предыдущее событие, то выходим
                return;
            }
            // With no loadable trend pens there is nothing to redraw and Max below would throw on
            // an empty list.
            if(TrendPens.Count <= 0)
            {
                // если нет перьев, то выходим 
                return;
            }
            // Redraws when any pen received data at or after the last redraw, or, in timer-refresh
            // mode, when PeriodRefresh seconds have passed since it.
            if ((TrendPens.Max( item => item.LastReceiveDataTime ) >= _lastRedrawTime) ||
                (ChartManager.CanTimerRefresh && (Math.Abs( ( DateTime.UtcNow - _lastRedrawTime ).TotalSeconds ) >= Trend.PeriodRefresh)))
            {
                //запрещаем обновлять тренд
                _updateComplete = false;
                // Stamped before drawing, so data received during the redraw counts as new on the
                // next call.
                _lastRedrawTime = DateTime.UtcNow;
                try
                {
                    //обновляем диаграмму тренда
                    RefreshChart();
                }
                catch (Exception e)
                {
                    // A failed redraw is logged as a warning and not rethrown.
                    Log.TraceWarning(TimeSeriesAnalysisLog.Trace, e);
                }
                finally
                {
                    // Resetting in finally keeps one failed redraw from blocking every later one.
                    _updateComplete = true;
                }
            }
        }
        /// <summary>
        /// Получение временного интервала
        /// </summary>
        public static void GetTimeWindow(Trend trend, DateTime startPoint, DateTimeRounding rounding, out DateTime startTime, out DateTime endTime)
        {
            // The axis interval value and type serve as both the interval and its step; only
            // startTime from GetIntervalBounds is kept.
            DateTimeInterval intervalCalculator = new DateTimeInterval(trend.AxisTimeInterval.Value, trend.AxisTimeInterval.Type, rounding, trend.AxisTimeInterval.Value, trend.AxisTimeInterval.Type);
            DateTime endPoint;  //временная точка
            intervalCalculator.GetIntervalBounds(startPoint, out startTime, out endPoint);
            // The window end is startTime plus the axis interval measured by GetTimeSpan from
            // startTime with the same rounding; the end bound from GetIntervalBounds is not used.
            endTime = startTime + trend.AxisTimeInterval.GetTimeSpan(startTime, rounding);
        }
        
        /// <summary>
        /// Обработка изменения свойств тренда
        /// </summary>
        /// <param name="sender">объект вызвавший событие</param>
        /// <param name="e">аргументы события</param>
        private void OnTrendPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // задаем цвет графика
            Chart.BackColor = Trend.BackColor;

            // UpdateEvent fires for every trend property change before the property-specific
            // handling below.
            OnUpdate();

            // An Offset change only repositions the chart around its base time point and returns,
            // skipping the data reload in the final else.
            if(e.PropertyName == "Offset")
            {
                lock (_sync) 
                    ChartManager.UpdateChartByBaseTimePoint();
                return;
            }
            else if(e.PropertyName == "ShowValue")
            {
                // After clearing the series a ShowValue change matches none of the names below, so
                // it falls through to the final else and UpdateChart redraws from fresh data.
                lock (_sync)
                    ChartManager.ClearSeriesTrend(); // трюк, необходимо для того чтобы очистить график тренда от "старых" областей по которым рисовалась (раскрашивались) кривая при наличии bool перьев.
            }

            if (e.PropertyName == "PenLegendDock")
            {
                // A dock change only moves the pager; the chart is not reloaded.
                UpdatePenLegendDock();
            }
            else if (e.PropertyName == "PenLegendLength")
            {
                // A length change only resizes the pager.
                _penLegendPagerControl.SetupSize();
            }
            else if (e.PropertyName == "TrendTitleMode" ||
                     e.PropertyName == "TrendTitleFont" ||
                     e.PropertyName == "TrendTitleColor" ||
                     e.PropertyName == "TrendTitleConst" ||
                     e.PropertyName == "TrendTitleBinderToAttribute" 
                     )
            {
                // обновление отображения заголовка графика
                lock (_sync)
                    ChartManager.UpdateChartTitle();
            }
            
            else
            {
                // Any property not handled above reloads data and redraws the whole chart.
                UpdateChart();
            }
        }

        /// <summary>
        /// Обновление расположения контрола пэйджера
        /// </summary>
        private void UpdatePenLegendDock()
        {
            // Maps the model's dock style onto the pager; a value outside the four cases leaves
            // the current dock unchanged.
            if (Trend == null) return;
            lock (_sync)
            {
                switch (Trend.PenLegendDock)
                {
                    case PenLegendDockStyle.Top:
                        _penLegendPagerControl.Dock = DockStyle.Top;
                        break;
                    case PenLegendDockStyle.Bottom:
                        _penLegendPagerControl.Dock = DockStyle.Bottom;
                        break;
                    case PenLegendDockStyle.Left:
                        _penLegendPagerControl.Dock = DockStyle.Left;
                        break;
                    case PenLegendDockStyle.Right:
                        _penLegendPagerControl.Dock = DockStyle.Right;
                        break;
                }
            }
        }

        /// <summary>
        /// Обработка клика по контекстному меню стиля расположения pager'а
        /// </summary>
        /// <param name="sender">объект вызвавший событие</param>
        /// <param name="e">аргументы события</param>
        private void OnToolStripMenuItemLegendTopClick( object sender, EventArgs e )
        {
            // The menu items only change the model; the pager moves when OnTrendPropertyChanged
            // sees PenLegendDock and calls UpdatePenLegendDock.
            Trend.PenLegendDock = PenLegendDockStyle.Top;
        }

        /// <summary>
        /// Обработка клика по контекстному меню стиля расположения pager'а
        /// </summary>
        /// <param name="sender">объект вызвавший событие</param>
        /// <param name="e">аргументы события</param>
        private void OnToolStripMenuItemLegendBottomClick( object sender, EventArgs e )
        {
            // Same path as the Top item, through the PenLegendDock property change.
            Trend.PenLegendDock = PenLegendDockStyle.Bottom;
        }

        /// <summary>
        /// Обработка клика по контекстному меню стиля расположения pager'а
        /// </summary>
        /// <param name="sender">объект вызвавший событие</param>
        /// <param name="e">аргументы события</param>
        private void OnToolStripMenuItemLegendLeftClick( object sender, EventArgs e )
        {
            // Same path as the Top item, through the PenLegendDock property change.
            Trend.PenLegendDock = PenLegendDockStyle.Left;
        }

        /// <summary>
        /// Обработка клика по контекстному меню стиля расположения pager'а
        /// </summary>
        /// <param name="sender">объект вызвавший событие</param>
        /// <param name="e">аргументы события</param>
        private void OnToolStripMenuItemLegendRightClick( object sender, EventArgs e )
        {
            // Same path as the Top item, through the PenLegendDock property change.
            Trend.PenLegendDock = PenLegendDockStyle.Right;
        }

        /// <summary>
        /// Обработчик пункта контекстного меню "Удалить"
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void DeleteChart(object sender, EventArgs e)
        {
            // Removal goes through the ITrendProvider service; without it the click does nothing.
            ITrendProvider service = (ITrendProvider)_provider.GetService(typeof(ITrendProvider));
            if (service != null)
                service.RemoveTrend(Trend);
        }

        /// <summary>
        /// Обработчик пункта контекстного меню "Добавить график вертикально"
        /// </summary>
        /// <param name="sender">контрол вызывающий событие</param>
        /// <param name="args">аргументы события</param>
        private void AddVerticalChartUnitRegion(object sender, EventArgs args)
        {
            ITrendProvider trend = (ITrendProvider)_provider.GetService(typeof(ITrendProvider));
            if(trend != null)
            {
                // Asks the trend provider for a new trend next to this one by Id, passing true
                // here and false for the horizontal item, with 0.5f in both.
                trend.CreateTrend( Trend.Id, true, 0.5f );
            }
        }

        /// <summary>
        /// Обработчик пункта контекстного меню "Добавить график горизонтально"
        /// </summary>
        /// <param name="sender">контрол вызывающий событие</param>
        /// <param name="args">аргументы события</param>
        private void AddHorizontalChartUnitRegion(object sender, EventArgs args)
        {
            ITrendProvider trend = (ITrendProvider)_provider.GetService(typeof(ITrendProvider));
            if (trend != null)
            {
                // Same request as the vertical item with false as the second argument.
                trend.CreateTrend( Trend.Id, false, 0.5f );
            }
        }

        /// <summary>
        /// Обработчик пункта контекстного меню "Свойства"
        /// </summary>
        /// <param name="sender">контрол вызывающий событие</param>
        /// <param name="args">аргументы события</param>
        private void ShowProperties( object sender, EventArgs args )
        {
            // Opens the settings UI of the properties service created in the constructor for this
            // trend.
            _trendService.ShowSettings( Trend );
        }

        /// <summary>
        /// Обработчик перед показом контекстного меню
        /// </summary>
        /// <param name="sender">объект вызвавший событие</param>
        /// <param name="e">аргументы события</param>
        private void ContextMenuOpening(object sender, CancelEventArgs e)
        {
            // Delete is shown only when the control sits directly inside a SplitterPanel.
            SplitterPanel panel = Parent as SplitterPanel;
            ToolStripMenuItem deleteItem = ( ToolStripMenuItem ) _contextMenu.Items[ _contextMenuItem_DeleteChart.Name ];
            ITrendProvider trend = (ITrendProvider)_provider.GetService(typeof(ITrendProvider));
            deleteItem.Visible = ( panel != null );
            // No trend, a read-only trend or no ITrendProvider disables both add items and Delete.
            if (Trend == null || Trend.IsReadOnly || trend == null)
            {
                _contextMenuItem_AddRegionHorizontal.Enabled = false;
                _contextMenuItem_AddRegionVertical.Enabled = false;
                _contextMenuItem_DeleteChart.Enabled = false;
            }
            else
            {
                // A temporary SplitContainer supplies the default panel minimum sizes; a split is
                // offered only when the control is larger than twice the smaller one. Example:
                // both minimums 25 gives min 50, so the horizontal item is enabled only when
                // Height exceeds 50.
                SplitContainer sc = new SplitContainer();
                int min = sc.Panel1MinSize;
                if (min > sc.Panel2MinSize) min = sc.Panel2MinSize;
                min = min*2;
                _contextMenuItem_AddRegionHorizontal.Enabled = Height > min;
                _contextMenuItem_AddRegionVertical.Enabled = Width > min;
                _contextMenuItem_DeleteChart.Enabled = true;
            }
            // Checkmarks read the pager's real dock, so they match even a dock set from code
            // rather than from the menu.
            toolStripMenuItem_legendTop.Checked = _penLegendPagerControl.Dock == DockStyle.Top;
            toolStripMenuItem_legendBottom.Checked = _penLegendPagerControl.Dock == DockStyle.Bottom;
            toolStripMenuItem_legendLeft.Checked = _penLegendPagerControl.Dock == DockStyle.Left;
            toolStripMenuItem_legendRight.Checked = _penLegendPagerControl.Dock == DockStyle.Right;

            // Properties is enabled in design mode, or at run time when the owning analytic chart
            // allows run-time changes.
            _contextMenuItem_Properties.Enabled = IsDesignMode() || ( Trend != null && Trend.Owner.Owner.IsRuntimeChanged );
        }
        /// <summary>
        /// Обработчик входа курсора в зону действия контрола
        /// </summary>
        /// <param name="sender">контрол вызывающий событие</param>
        /// <param name="e">аргументы события</param>
        void OnFocusEnter(object sender, EventArgs e)
        {
            // Publishes this trend to the designer's selection service; called on Enter and from
            // WndProc on a left click outside the pager.
            if (_provider == null) return;
            ISelectionService selectionService  = ( ISelectionService )_provider.GetService( typeof( ISelectionService ) );
            selectionService.Select( Trend );
        }

        /// <summary>
        /// Обработчик события Load контрола
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnLoad(object sender, EventArgs e)
        {
            //получаем перья тренда
            Trend.Pens.CollectionChanged += OnTrendPensCollectionChanged;
            //если сервис проекта отсутствует, то ничего не делаем
            IProjectItemBoundObject projetService = ( IProjectItemBoundObject ) _provider.GetService( typeof( IProjectItemBoundObject ) );
            // The pen collection subscription above exists either way; without the project service
            // the pen list, resize handling, data providers and timer are all skipped.
            if (projetService == null) return;

            // The pen info list and resize handling need only the project service; the data
            // providers and the timer also need IChartPresentation.
            UpdateTrendPens();
            Resize += OnResize;

            //если сервис провайдера не доступен, то ничего не делаем 
            IChartPresentation presentationProvider = (IChartPresentation)_provider.GetService(typeof(IChartPresentation));
            // Without the presentation service the pens are listed but ChartManager and
            // TrendManager are never initialized here.
            if (presentationProvider == null)
                return;

            // инициализируем менеджеры
            InitializeDataProviders();

            // задействуем таймер, для обработки анимации недоступности перьев.
            _progressTimer = new Timer {Interval = 500};
            // Refreshes the chart every 500 ms.
            _progressTimer.Tick += ( object obj, EventArgs args ) => Chart.Refresh();
            _progressTimer.Start();
        }

        /// <summary>
        /// Обработчик события изменения коллекции перьев тренда
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnTrendPensCollectionChanged(object sender, CollectionChangeEventArgs e)
        {
            // Any add or remove in the trend's pen collection rebuilds the pen info list and
            // rebinds the pager.
            UpdateTrendPens();
        }

        /// <summary>
        /// Подписка к событию изменения имени тренда
        /// </summary>
        private void AdviseTrendNameChanged()
        {
            // аргумент тренда
            Ralvatix.Tools.Scripting.Arguments.Argument argument = Trend.GetArgument();
            // если аргумент тренда отсутствует, то выходим
            if (argument == null) return;
            // сервис привязки атрибутов
            IProjectItemBoundObject projetService = ( IProjectItemBoundObject ) _provider.GetService( typeof(IProjectItemBoundObject));
            // если сервис проекта отсутствует, то выходим
            if(projetService == null) return;
            // инициализация данных атрибута
            _boundValue = argument.ObjectBinder.ConnectToBindManager( projetService );
            // подписка к событию
            _boundValue.Advise( this );
        }

        /// <summary>
        /// Отписка от событий изменения имени тренда
        /// </summary>
        private void UnadviseTrendNameChanged()
        {
            // аргумент тренда
            Ralvatix.Tools.Scripting.Arguments.Argument argument = Trend.GetArgument();
            // если аргумент тренда отсутствует, то выходим
            if(argument == null) return;
            // сервис привязки атрибутов
            IProjectItemBoundObject projetService = ( IProjectItemBoundObject ) _provider.GetService( typeof(IProjectItemBoundObject));
            // если сервис проекта отсутствует, то выходим
            if(projetService == null) return;
            // если привязка переменой отсутствует, то выходим
            if(_boundValue == null) return;
            // отключаемся от событий изменения данных
            _boundValue.Unadvise( this );
            // отключаемся от источника данных
            argument.ObjectBinder.DisconnectFromBindManager( projetService );
            // обнуляем ссылку на биндменеджер
            _boundValue = null;
        }

        /// <summary>
        /// Запуск тренда
        /// </summary>
        /// <param name="mode">режим отключения/подключения к источнику</param>
        private void Run(bool mode)
        {
            // если mode = true, то отключаемся от источника данных 
            if (mode)
            {
                // True disconnects the trend manager; false runs the full initialization again.
                // StateChange passes true on Stopping and false on Runtime.
                _trendManager.DeInitialize();
            }
            else
            // если mode = false, то подключаемся к источнику данных
            {
                // инициализация мастадатов
                InitializeDataProviders();
            }
        }

        /// <summary>
        /// Инициализация менеджеров
        /// </summary>
        private void InitializeDataProviders()
        {
            //назначить временную ось если сервис провайдеров не равен null
            ChartManager.Initialize();

            //подключение к сервису провайдеров аналитик
            _trendManager.Initialize();

            // ChartManager initializes before TrendManager; the chart and its title are then
            // redrawn from the connected data.
            ChartManager.UpdateChart();
            ChartManager.UpdateChartTitle();
        }

        /// <summary>
        /// Задание пункта контекстного меню
        /// </summary>
        /// <param name="itemName">имя пункта</param>
        /// <param name="text">текст пункта</param>
        /// <param name="image">рисунок пункта</param>
        /// <param name="handler">обработчик события пункта</param>
        private void SetContextMenuItem( string itemName, string text, Image image, EventHandler handler )
        {
            // Looks the item up by name among the menu's top-level items; each call adds another
            // Click handler, so calling twice for one item runs the handler twice.
            ToolStripMenuItem menuItem = ( ToolStripMenuItem ) _contextMenu.Items[ itemName ];
            menuItem.Text = text;
            menuItem.Image = image;
            menuItem.Click += handler;
        }

        /// <summary>
        /// Получение списка перьев тренда
        /// </summary>
        /// <returns></returns>
        public List<TrendPenInfo> GetPenInfoList()
        {
            // Returns the field itself; UpdateTrendPens clears and refills it in place, so a held
            // reference sees each rebuild.
            return _penInfoList;
        }

        /// <summary>
        /// Обновление перьев
        /// </summary>
        private void UpdateTrendPens()
        {
            // Reassigning the trend lets the pager rebuild its own pen list.
            _penLegendPagerControl.Trend = Trend;

            // Rebuilt from TrendPens, so only loadable pens of type PenTrend get an info entry.
            _penInfoList.Clear();
            // собираем информацию о перьях тренда
            foreach (var pen in TrendPens)
            {
                _penInfoList.Add( new TrendPenInfo( pen, PointCount ) );
                // Each pen draws its progress state on the chart, which the 500 ms timer
                // refreshes.
                pen.SetProgressHostControl( Chart );
            }
        }

        /// <summary>
        /// Обновление диаграммы
        /// </summary>
        private void UpdateChart()
        {
            // The data fetch runs outside the lock; only the chart redraw is serialized with other
            // ChartManager calls.
            UpdateData();
            lock(_sync)
                ChartManager.UpdateChart();
        }

        /// <summary>
        /// Обновления данных
        /// </summary>
        private void UpdateData()
        {
            // In timer-refresh mode data is requested up to one second past the offset time and
            // drawing is left to UpdateState; otherwise data is loaded for the current chart time
            // and the chart is redrawn at once.
            if (ChartManager.CanTimerRefresh)
            {
                _trendManager.UpdateTrendDataProvider( ChartManager.GetOffsetTime().AddSeconds( 1 ) );
            }
            else
            {
                _trendManager.UpdateTrendDataProvider( ChartManager.GetTime() );
                ChartManager.UpdateChart();
            }
            // The pager is invalidated on every fetch so its values are repainted.
            _penLegendPagerControl.Invalidate();
        }

        /// <summary>
        /// Обновление отображения выбранных каналов
        /// </summary>
        private void RefreshChart()
        {
            lock (_sync)
            {
                // Timer-refresh mode redraws at the offset time; otherwise the chart redraws at
                // its own current time.
                if (ChartManager.CanTimerRefresh)
                {
                    ChartManager.UpdateChart( ChartManager.GetOffsetTime() );
                }
                else
                {
                    ChartManager.UpdateChart();
                }
            }
        }
        /// <summary>
        /// Обработка оконных дескрипторов
        /// </summary>
        /// <param name="m">сообщение дескриптора</param>
        protected override void WndProc( ref Message m )
        {
            // When the WParam equals WM_LBUTTONDOWN and the mouse is outside the pager, the trend
            // is selected as if the control had gained focus; the message always continues to the
            // base handler.
            if(m.WParam == ((IntPtr)WM_LBUTTONDOWN))
            {
                // если мышь установлена на пэйджере
                if (!_penLegendPagerControl.DisplayRectangle.Contains( _penLegendPagerControl.PointToClient( Control.MousePosition ) ))
                {
                    OnFocusEnter( this, EventArgs.Empty );
                }
            }
            base.WndProc( ref m );
        }

        #region Свойства

        /// <summary>
        /// Получение диаграммы
        /// </summary>
        private Dundas.Charting.WinControl.Chart Chart
        {
            // All chart drawing, printing and export target this single chart control.
            get { return _chartCtl; }
        }


        /// <summary>
        /// Менеджер графика
        /// </summary>
        private ChartManager ChartManager { get; set; }

        #endregion

        #region Команды

        /// <summary>
        /// Получение имени тренда
        /// </summary>
        /// <returns></returns>
        public string GetTrendName()
        {
            // Resolved in order under the lock: no argument or no bound value or design mode gives
            // Trend.Name; a missing binding service gives a formatted "service not found" text; an
            // invalid locator gives the "binding not valid" text; otherwise the bound attribute
            // value converted to string.
            lock (_sync)
            {
                // Аргумент тренда не может быть null
                Ralvatix.Tools.Scripting.Arguments.Argument argument = Trend.GetArgument();

                // Если аргумент не привязан, то возвращаем имя тренда
                if(argument == null)
                {
                    return Trend.Name;
                }

                // Если привязка отсутствует или в state=Configure, то возвращаем имя тренда
                if(_boundValue == null || _isDesignMode)
                {
                    return Trend.Name;
                }

                // Получаем сервис привязки атрибутов
                IProjectItemBoundObject projetService = ( IProjectItemBoundObject ) _provider.GetService( typeof(IProjectItemBoundObject));

                // Если сервис привязки атрибутов не подключен, то возвращаем строку "сервис не найден"
                if(projetService == null)
                {
                    // The format text receives the service interface name as its only argument.
                    return string.Format( Ralvatix.ObjectModel.TimeSeriesAnalysis.Resources.Strings.ServiceNotFound, "IProjectItemBoundObject" );
                }

                // Проверяем состояние привязки. Если привязка не завалидирована, то возвращаем строку "привязка не валидна"
                if(!argument.ObjectBinder.Locator.CheckValid( projetService ))
                {
                    return Ralvatix.ObjectModel.TimeSeriesAnalysis.Resources.Strings.BindingNotValid;
                }

                // Получаем значение атрибута в типизированном виде и возвращаем имя тренда
                AttributeValue value = this._boundValue.GetValue();             
                // The value comes from the BoundValue that AdviseTrendNameChanged connected when
                // the project entered Runtime.
                return (string)value.GetValue( typeof (string) );
            }
        }

        /// <summary>
        /// Смещение на один шаг в сторону старых значений
        /// </summary>
        public void StepToBack()
        {
            // Each navigation command holds _sync so it cannot interleave with a redraw from
            // UpdateState or a property change; none of them reloads data itself.
            lock (_sync)
                ChartManager.StepToBack();
        }

        /// <summary>
        /// Смещение на один шаг в сторону новых значений
        /// </summary>
        public void StepToForward()
        {
            // Same locking as StepToBack.
            lock (_sync)
                ChartManager.StepToForward();
        }

        /// <summary>
        /// Смещение на одну страницу в сторону старых значений
        /// </summary>
        public void StepPageToBack()
        {
            // Same locking as StepToBack.
            lock (_sync)
                ChartManager.StepPageToBack();
        }

        /// <summary>
        /// Смещение на одну страницу в сторону новых значений
        /// </summary>
        public void StepPageToForward()
        {
            // Same locking as StepToBack.
            lock (_sync)
                ChartManager.StepPageToForward();
        }

        /// <summary>
        /// Переход к самым старым значениям
        /// </summary>
        public void StepToBackEnd()
        {
            // Same locking as StepToBack.
            lock (_sync)
                ChartManager.StepToBackEnd();
        }

        /// <summary>
        /// Переход к самым впоследних значениям
        /// </summary>
        public void StepToForwardEnd()
        {
            // Same locking as StepToBack.
            lock (_sync)
                ChartManager.StepToForwardEnd();
        }

        /// <summary>
        /// Переход к указанному моменту времени
        /// </summary>
        /// <param name="dateTime">точка указанного времени</param>
        public void GoToTime( DateTime dateTime )
        {
            // The time is set under the lock, released, and then UpdateChart fetches data and
            // takes the lock again for the redraw.
            lock (_sync)
                ChartManager.SetTime( dateTime );
            UpdateChart();
        }

        /// <summary>
        /// Задание автомасштабирования
        /// </summary>
        /// <param name="autoBounds">включить автомасштабирования</param>
        public void SetAutoBounds(bool autoBounds)
        {
            lock(_sync)
            {
                // Turning auto-bounds on sets the trend and every loadable PenTrend to Automatic;
                // turning it off only sets the trend to Customize and leaves each pen's mode as it
                // was.
                if (autoBounds)
                {
                    Trend.LimitMode = LimitMode.Automatic;
                    foreach (PenTrend pen in TrendPens)
                    {
                        pen.LimitMode = LimitMode.Automatic;
                    }
                }
                else
                {
                    Trend.LimitMode = LimitMode.Customize;
                }
            }
            // Reloads data and redraws after the lock is released.
            UpdateChart();
        }

        /// <summary>
        /// Задание верхней границы автомасштабирования
        /// </summary>
        /// <param name="bound">верхняя граница диапазона</param>
        public void SetTopBound(double bound)
        {
            lock (_sync)
            {
                // Every loadable pen is forced to custom limits; a low limit at or above the new
                // top moves to one below it. Example: Lo 50, Hi 80 and SetTopBound(40) give Lo 39,
                // Hi 40.
                foreach (PenTrend pen in TrendPens)
                {
                    pen.LimitMode = LimitMode.Customize;
                    if (pen.LoLimitValue >= bound)
                    {
                        pen.LoLimitValue = bound - 1;
                    }
                    pen.HiLimitValue = bound;
                }
            }
            UpdateChart();
        }

        /// <summary>
        /// Задание нижней границы автомасштабирования
        /// </summary>
        /// <param name="bound">нижняя граница диапазона</param>
        public void SetBottomBound(double bound)
        {
            // Mirror of SetTopBound: a high limit at or below the new bottom moves to one above
            // it. Example: Lo 0, Hi 10 and SetBottomBound(20) give Hi 21, Lo 20.
            lock (_sync)
            {
                foreach (PenTrend pen in TrendPens)
                {
                    pen.LimitMode = LimitMode.Customize;
                    if (pen.HiLimitValue <= bound)
                    {
                        pen.HiLimitValue = bound + 1;
                    }
                    pen.LoLimitValue = bound;
                }
            }
            UpdateChart();
        }

        /// <summary>
        /// Задание временного окна
        /// </summary>
        /// <param name="timeInterval">временное окно</param>
        public void SetTimeWindow(TimeInterval timeInterval)
        {
            lock (_sync)
            {
                // A null interval throws inside the lock before the trend is changed, and
                // UpdateChart is then not reached.
                Constraints.ParameterNotNull(timeInterval, @"timeInterval");
                Trend.AxisTimeInterval = timeInterval;
            }
            UpdateChart();
        }

        /// <summary>
        /// Включение светового пера
        /// </summary>
        /// <param name="enable">флаг-включателя</param>
        public void SetLightPen(bool enable)
        {
            // The light pen flag is set under the lock; the chart is redrawn afterwards.
            lock (_sync)
                Trend.LightPenEnable = enable;
            UpdateChart();
        }

        /// <summary>
        /// Включение режима масштабирования
        /// </summary>
        /// <param name="enable">флаг-включателя</param>
        public void SetZooming(bool enable)
        {
            // Only the flag changes; no redraw is requested. StateChange calls this with false on
            // Stopping.
            lock (_sync)
                Trend.LightPenZoom = enable;
        }

        /// <summary>
        /// Задание фиксированного временного интервала для синхронизации
        /// </summary>
        /// <param name="type">тип синхронизации</param>
        public void Synchronize(SynchronizeType type)
        {
            // The synchronize type is handed to ChartManager under the shared lock.
            lock (_sync)
                ChartManager.Synchronize(type);
        }

        /// <summary>
        /// Изменение цвета фона графика
        /// </summary>
        /// <param name="backColor">цвет фона</param>
        public void SetChartBackColor( Color backColor )
        {
            // Changes only the chart manager's colour; Trend.BackColor is not updated, so the next
            // trend property change reapplies the model colour.
            lock (_sync)
                ChartManager.SetBackColor( backColor );
        }

        

        /// <summary>
        /// Команда: свойства тренда
        /// </summary>
        public void ShowProperties()
        {
            // Toolbar counterpart of the context-menu Properties handler.
            _trendService.ShowSettings( Trend );
        }

        /// <summary>
        /// Обработка события постраничной печати контрола
        /// </summary>
        /// <param name="sender">контрол вызвавший событие</param>
        /// <param name="e">аругменты события</param>
        private void OnPrintDocumentPrintPage( object sender, System.Drawing.Printing.PrintPageEventArgs e )
        {
            Graphics graphics = e.Graphics;
            // The whole trend always fits one page; HasMorePages is false on every call.
            e.HasMorePages = false;
            e.Cancel = false;
            Rectangle workingRect = e.MarginBounds;
            // The header is drawn first and returns the y where the chart starts.
            int y = PrintFooter(workingRect, graphics);

            // The on-screen chart size is the base that gets scaled to the page.
            Size sizeChart = GetChartSize();

            // определяем отступ и ширину менеджера истории
            Rectangle chartSize = new Rectangle( workingRect.X, y, sizeChart.Width, sizeChart.Height );

            // подгоняем размер печатной формы под размеры области печати
            float scaleX = ( float ) workingRect.Width / ( float ) chartSize.Width;
            // One factor, the smaller ratio, scales both sides so the chart keeps its aspect.
            // Example: margins 700x900 and chart 827x333 give ratios 0.846 and 2.70, so the chart
            // prints at 700x281.
            float scaleY = ( float ) workingRect.Height / ( float ) chartSize.Height;
            chartSize.Width = ( int ) ( chartSize.Width * Math.Min( scaleX, scaleY ) );
            chartSize.Height = ( int ) ( chartSize.Height * Math.Min( scaleX, scaleY ) );

            // The chart control paints itself into the scaled rectangle.
            _chartCtl.Printing.PrintPaint( graphics, chartSize );

            // The legend is sized from the unscaled chart width but placed below the scaled chart.
            PaintLegend( graphics, sizeChart, chartSize );
        }

        /// <summary>
        /// Вывод шапки печати
        /// </summary>
        /// <param name="workingRect">вабочий регион печати</param>
        /// <param name="graphics">средство графики</param>
        /// <returns>точка верхней границы рабочего региона печати</returns>
        private int PrintFooter(Rectangle workingRect, Graphics graphics)
        {
            // The header holds local date, local time and the name from GetTrendName.
            string message = string.Format("{0} {1} - {2}", DateTime.Now.ToShortDateString(),
                                           DateTime.Now.ToShortTimeString(), GetTrendName());

            // определяем отступ и ширину шапки
            Rectangle rc = new Rectangle(workingRect.X + 10, workingRect.Y, workingRect.Width, workingRect.Height);

            // Вывод страницы печати на устройство
            System.Drawing.Font font = new Font(FontFamilyName, FontSize);
            SizeF stringSize = graphics.MeasureString(message, font);
            rc.Height = (int)(stringSize.Height);
            StringFormat format = new StringFormat
                                      {
                                          Alignment = StringAlignment.Near
                                      };
            // Clears a white area from the page origin before the header is drawn.
            graphics.FillRectangle(Brushes.White, 0, 0, workingRect.Width, workingRect.Height);
            graphics.DrawString(message, font, Brushes.Black, rc, format);
            font.Dispose();
            format.Dispose();
            // Leaves 10 pixels between the header and the chart.
            return rc.Bottom + 10;
        }

        /// <summary>
        /// Рисование графика
        /// </summary>
        /// <param name="graphics">средство графики</param>
        /// <param name="chartPosition">позиция и размер графика</param>
        public void PrintPaint(Graphics graphics, Rectangle chartPosition)
        {
            // Shared by SaveImage and callers that compose their own print output.
            _chartCtl.Printing.PrintPaint(graphics, chartPosition);
        }

        /// <summary>
        /// Получение документа для печати
        /// </summary>
        /// <returns>документ для печати</returns>
        public System.Drawing.Printing.PrintDocument GetPrintDocument()
        {
            // The same document set up in the constructor and used by Print, preview and page
            // setup.
            return _chartCtl.Printing.PrintDocument;
        }

        /// <summary>
        /// Команда: Печатать
        /// </summary>
        public void Print()
        {
            _chartCtl.Printing.Print( false );
        }

        /// <summary>
        /// Команда: Сохранить в файл
        /// </summary>
        public void SaveImage()
        {
            // Диалог с пользователем имя и местоположения файла 
            using (SaveFileDialog sd = new SaveFileDialog())
            {
                // формат файла
                sd.Filter = "PNG (*.png)|*.png|JPEG (*.jpg)|*.jpg|Bitmap (*.bmp)|*.bmp|EMF (*.emf)|*.emf|GIF (*.gif)|*.gif|TIFF (*.tif)|*.tif";
                // тип по умолчанию
                sd.FilterIndex = 1;
                // The first filter, PNG, is preselected.
                sd.RestoreDirectory = true;

                if (sd.ShowDialog() == DialogResult.OK)
                {
                    System.Drawing.Imaging.ImageFormat format = System.Drawing.Imaging.ImageFormat.Png;
                    // The format follows the file name ending, tested in this order; a name
                    // matching none of them is saved as PNG. Example: report.jpg saves as JPEG.
                    if (sd.FileName.EndsWith("bmp"))
                        format = System.Drawing.Imaging.ImageFormat.Bmp;
                    else if (sd.FileName.EndsWith("jpg"))
                        format = System.Drawing.Imaging.ImageFormat.Jpeg;
                    else if (sd.FileName.EndsWith("emf"))
                        format = System.Drawing.Imaging.ImageFormat.Emf;
                    else if (sd.FileName.EndsWith("gif"))
                        format = System.Drawing.Imaging.ImageFormat.Gif;
                    else if (sd.FileName.EndsWith("png"))
                        format = System.Drawing.Imaging.ImageFormat.Png;
                    else if (sd.FileName.EndsWith("tif"))
                        format = System.Drawing.Imaging.ImageFormat.Tiff;
                    int width = _chartCtl.Width;
                    // The bitmap is 100 pixels taller than the chart to leave room for the header
                    // above and the legend strip below.
                    int height = _chartCtl.Height + 100;
                    Bitmap btm = new Bitmap(width, height, System.Drawing.Imaging.PixelFormat.Format32bppArgb);
                    Graphics graphics = Graphics.FromImage(btm);
                    // The working area equals the chart size, so both ratios below are 1 and the
                    // chart is copied at full size. Example: a 827x333 chart is drawn at 827x333
                    // just under the header.
                    Rectangle workingRect = new Rectangle(0, 0, _chartCtl.Width, _chartCtl.Height);
                    int y = workingRect.Y;
                    y = PrintFooter(workingRect, graphics);

                    Size sizeChart = GetChartSize();

                    // определяем отступ и ширину менеджера истории
                    Rectangle chartSize = new Rectangle(workingRect.X, y, sizeChart.Width, sizeChart.Height);

                    // подгоняем размер печатной формы под размеры области печати
                    float scaleX = (float)workingRect.Width / (float)chartSize.Width;
                    float scaleY = (float)workingRect.Height / (float)chartSize.Height;
                    chartSize.Width = (int)(chartSize.Width * Math.Min(scaleX, scaleY));
                    chartSize.Height = 
                        (int)(chartSize.Height * Math.Min(scaleX, scaleY));

                    PrintPaint(graphics, chartSize);

                    PaintLegend(graphics, sizeChart, chartSize);

                    // The image is written before the drawing surface and bitmap are released.
                    btm.Save(sd.FileName, format);
                    graphics.Dispose();
                    btm.Dispose();
                }
            }
        }

        /// <summary>
        /// Рисование легенды
        /// </summary>
        /// <param name="graphics">средство графики</param>
        /// <param name="size">размер</param>
        /// <param name="chartPosition">позиция и размер графика</param>
        private void PaintLegend(Graphics graphics, Size size, Rectangle chartPosition)
        {
            // Builds one entry per TrendPenInfo name; a duplicate name keeps the first pen. The
            // label is the visible name, or the pen name when that is empty, with ", unit"
            // appended when a unit is set.
            var visibleList = new Dictionary<string, KeyValuePair<string, Color>>();
            foreach (var item in _penInfoList)
            {
                var pen = item.Pen;
                string visibleName = !string.IsNullOrEmpty(pen.VisibleNameValue) ? pen.VisibleNameValue : pen.Name;

                // Имя графика
                if (!String.IsNullOrEmpty(pen.UnitValue))
                    visibleName = visibleName + @", " + pen.UnitValue;

                if (!visibleList.ContainsKey(item.Name))
                {
                    visibleList.Add(item.Name, new KeyValuePair<string, Color>(visibleName, item.Pen.LineColor));
                }
            }

            // Создаем область для печати законтура
            Rectangle rc = new Rectangle(chartPosition.X, chartPosition.Height + chartPosition.Y, size.Width, 25);
            var backBrush = new SolidBrush(_chartCtl.BackColor);
            var font = new Font(FontFamilyName, 8);
            graphics.FillRectangle(backBrush, rc);

            int offsetX = chartPosition.X;
            int ordinate = rc.Y;

            foreach (KeyValuePair<string, KeyValuePair<string, Color>> item in visibleList)
            {
                using( var colorBrush = new SolidBrush( item.Value.Value ) )
                {
                    // Each swatch is a 12x12 outline with the pen colour filled one pixel inside
                    // it.
                    graphics.DrawRectangle( SystemPens.Window, new Rectangle( offsetX + 10, ordinate + 5, 12, 12 ) );
                    graphics.FillRectangle( colorBrush, new Rectangle( offsetX + 11, ordinate + 6, 11, 11 ) );
                }

                // Text starts 27 pixels right of the entry start, in a 100-pixel-wide box whose
                // height is replaced by the measured text height.
                Rectangle txtRect = new Rectangle( offsetX + 10 + 12 + 5, ordinate + 6, 100, 25 );

                string name = item.Value.Key;
                SizeF size1 = graphics.MeasureString(name, font);

                txtRect.Height = (int)size1.Height;

                StringFormat format1 = new StringFormat
                                           {
                                               Alignment = StringAlignment.Near
                                           };
                graphics.DrawString(name, font, Brushes.Black, txtRect, format1);
                format1.Dispose();

                // Entries are a fixed 100 pixels apart. Example: the third entry starts at X+200,
                // its swatch at X+210 and its text at X+227.
                offsetX += 100;
            }
            backBrush.Dispose();
            font.Dispose();
        }

        /// <summary>
        /// Показать диалог предварительного просмотра печати
        /// </summary>
        public void PreviewDialog()
        {
            // Previews the shared print document, whose pages come from OnPrintDocumentPrintPage.
            PrintHelper.ShowPrintPreviewDialog(_chartCtl.Printing.PrintDocument);
        }

        /// <summary>
        /// Команда: View Size
        /// </summary>
        public Size GetChartSize()
        {
            // Used by printing and export as the unscaled chart size.
            return _chartCtl.Size;
        }

        /// <summary>
        /// Команда: Page Setup
        /// </summary>
        public void PageSetting()
        {
            // Page settings are stored on the shared print document and apply to later prints.
            PrintHelper.ShowPageSetupDialog(_chartCtl.Printing.PrintDocument);
        }

        /// <summary>
        /// Событие: Обновление состояния
        /// </summary>
        public void OnUpdate()
        {
            // Raised with a null sender after trend property changes, state changes and bound
            // attribute changes.
            if(UpdateEvent != null)
                UpdateEvent(null, EventArgs.Empty);
        }
        #endregion

        #region Presentation

        /// <summary>
        /// Событие изменения состояния
        /// </summary>
        public event EventHandler UpdateEvent;                                      
        
        /// <summary>
        /// Both are raised by StateChange, Started on Runtime and Stopped on Stopping.
        /// </summary>
        public event EventHandler ProjectStarted;
        public event EventHandler ProjectStopped;
        /// <summary>
        /// Проверка режима дизигнера
        /// </summary>
        /// <returns></returns>
        public bool IsDesignMode()
        {
            // True until StateChange sees Runtime; GetTrendName and the Properties menu item
            // depend on it.
            return _isDesignMode;
        }

        /// <summary>
        /// Получение текущего времени
        /// </summary>
        /// <returns>текущее время</returns>
        public DateTime GetTime()
        {
            // The chart's current time as held by ChartManager.
            return ChartManager.GetTime();
        }

        /// <summary>
        /// Получение значения временного окна
        /// </summary>
        /// <returns>значение временного окна</returns>
        public TimeInterval GetTimeWindow()
        {
            return Trend.AxisTimeInterval;
        }

        /// <summary>
        /// Получить описание таймингов для тренда
        /// </summary>
        /// <returns>описание таймингов для тренда</returns>
        public string GetTimeWindowText()
        {
            // Text takes the form "description: value" from the trend manager.
            return _trendManager.GetTimeWindowDescription() + @": " + _trendManager.GetTimeWindowValue();
        }

        /// <summary>
        /// Развернуть пейджер перьев
        /// </summary>
        public void ShowPensPager()
        {
            // Invalidating with children repaints the chart area that the pager frees or takes.
            _penLegendPagerControl.Restore();
            this.Invalidate(true);
        }

        /// <summary>
        /// Свернуть пейджер перьев
        /// </summary>
        public void HidePensPager()
        {
            // Same repaint as ShowPensPager after the pager shrinks.
            _penLegendPagerControl.Minimize();
            this.Invalidate(true);
        }

        #endregion

        #region CommonProperties
        /// <summary>
        /// Builds a new list on every read: the trend's loadable pens that are PenTrend, in the
        /// order given; other pen types are left out.
        /// </summary>
        private IList<PenTrend> TrendPens
        {
            get
            {
                List<PenTrend> list = new List<PenTrend>();
                // загружаемые перья тренда
                foreach(Pen pen in Trend.GetLoadablePens())
                {
                    // пункт trenda
                    PenTrend penTrend = pen as PenTrend;
                    // если перо не относится к тренду, то пропускаем перо
                    if(penTrend == null) continue;
                    // собираем список загружаемых пунктов тренда
                    list.Add( penTrend );
                }
                // Callers that read this property more than once get a separate list each time.
                return list;
            }
        }     
        /// <summary>
        /// Управление состояниями запуска/остановки проекта
        /// </summary>
        /// <param name="state">Состояние</param>
        public void StateChange( ProjectItemState state )
        {
            // состояние проект Configure:
            // 1. отписка от переменной, источника данных, отключение таймера;
            // 2. переход в DesignMode;
            if (state == ProjectItemState.Stopping)
            {
                // Отключаемся от событий изменения имени
                UnadviseTrendNameChanged();
                // On Stopping the name binding is released, the data side disconnected, light pen
                // and zoom turned off, and listeners told.
                Run( true );

                // выключаем световое перо
                Trend.LightPenEnable = false;
                SetZooming( false );
                ProjectStopped( this, EventArgs.Empty );
                OnUpdate();
            }
            // состояние Ready:
            // 1. выход из DesignMode;
            // 2. подписка на переменную, источник данных, включение таймера;
            else if (state == ProjectItemState.Runtime)
            {
                // Подписываемся на события изменения имени
                AdviseTrendNameChanged();
                // On Runtime the name binding is connected before the data providers are
                // initialized.
                Run( false );
                // _isDesignMode is assigned only after these branches, so ProjectStarted and
                // ProjectStopped handlers still see the previous design-mode value; it becomes
                // true for DesignTime and Stopping and false for Runtime or any other state.
                ProjectStarted( this, EventArgs.Empty );
                OnUpdate();
            }
            // состояние не учтено, считаем что оситоится в DesignMode.
            _isDesignMode = ( (state == ProjectItemState.DesignTime) || (state == ProjectItemState.Stopping) );
        }

        /// <summary>
        /// Обработка обновления тренд контрола
        /// </summary>
        public void DoUpdate()
        {
            // The only entry into UpdateState, so data fetching and redraw pace follow whoever
            // calls DoUpdate.
            UpdateState();
        }
        
        /// <summary>
        /// Обработка события изменения аргумента тренда
        /// </summary>
        /// <param name="sender">источник данных</param>
        public void OnAttributeChanged( BoundValue sender )
        {
            // A change of the bound name attribute only notifies listeners, which read the new
            // name through GetTrendName.
            OnUpdate();
        }

        #endregion
        #region Protected methods

        private void _chartCtl_Click(object sender, EventArgs e)
        {
        }

        #endregion

        #region Protected methods
        /// <summary>
        /// Освобождение ресурсов
        /// </summary>
        /// <param name="disposing">флаг освобождения</param>
        protected override void Dispose( bool disposing )
        {
            // если система содержит компоненты
            if (disposing && (components != null))
            {
                // отписываемся от событий контекстного меню
                _contextMenu.Opening -= ContextMenuOpening;

                // если свойству Trend присвоен объект
                if (Trend != null)
                {
                    // отписываемся от события изменения свойств тренда
                    Trend.PropertyChanged -= OnTrendPropertyChanged;
                    // отписываемся от событий аналитических графиков проекта
                    AnalyticChart analyticChart = Trend.Owner.Owner;
                    // Undoes the constructor subscriptions to the trend and its owning analytic
                    // chart.
                    analyticChart.SettingsGroups.CollectionChanged -= OnSettingsGroupsChanged;
                    analyticChart.ChangedSelectedSettingsGroup -= OnSelectedSettingsGroupChanged;
                    // если перья тренда не пусты
                    if (Trend.Pens != null)
                    {
                        // Undoes the pen collection subscription made in OnLoad.
                        Trend.Pens.CollectionChanged -= OnTrendPensCollectionChanged;
                    }
                }

                // если привязка переменой не равно null и не находится в режиме дизайнера
                if (_boundValue != null && ( !_isDesignMode ))
                {
                    // аргумент тренда
                    Ralvatix.Tools.Scripting.Arguments.Argument argument = Trend.GetArgument();
                    // отписываемся от события изменения аргумента
                    _boundValue.Unadvise( this );
                    // сервис привязки атрибутов
                    IProjectItemBoundObject projetService = ( IProjectItemBoundObject ) _provider.GetService( typeof( IProjectItemBoundObject ) );
                    // если сервис проекта отсутствует, то выходим
                    if (projetService != null && argument != null) argument.ObjectBinder.DisconnectFromBindManager( projetService );
                    // уничтожаем привязку тренда к аргументу
                    _boundValue = null;
                }
                // The timer is null if OnLoad returned before creating it.
                if (_progressTimer != null)
                {
                    _progressTimer.Dispose();
                }
                // менеджер графика отписывается от событий менеджера тренда
                if (ChartManager != null) ChartManager.Dispose();
                // Disposes the designer components, including the context menu and the image list.
                components.Dispose();
            }
            // Always reached, whatever the disposing flag.
            base.Dispose( disposing );
        }
        #endregion

        #region Component Designer generated code

        /// <summary>
        /// Required designer variable.
        /// </summary>

        private IContainer components;
        /// <summary>
        /// Context menu items are addressed by name through SetContextMenuItem and
        /// ContextMenuOpening.
        /// </summary>
        private ContextMenuStrip _contextMenu;
        private ImageList _imageList;
        private PenLegendPagerControl _penLegendPagerControl;
        private AnaliticalTrendToolbar _toolbar;
        private ToolStripMenuItem _contextMenuItem_AddRegionVertical;
        private ToolStripMenuItem _contextMenuItem_AddRegionHorizontal;
        private ToolStripMenuItem _contextMenuItem_Properties;
        private ToolStripMenuItem _contextMenuItem_DeleteChart;
        private Panel _chartPanel;
        /// <summary>
        /// Keys under which InitializeImageList stores icons and InitializeContextMenu reads them
        /// back.
        /// </summary>
        private const string VerticalSplitterImageKey = "VerticalSplitter";
        private const string HorizontalSplitterImageKey = "HorizontalSplitter";
        private const string PropertiesImageKey =  "Properties";
        private const string DeleteImageKey =  "Delete";
        private ToolStripSeparator toolStripSeparator1;

        private const string ToBeginImageKey = "ToBegin";
        private const string PageToBackImageKey = "BackToPage";
        private const string BackImageKey = "Back";
        private const string ToEndImageKey = "ToEnd";
        private const string PageToForwardImageKey = "ForwardToPage";
        private const string ForwardImageKey = "Forward";

        private const string GoToTimeImageKey = "GoToTime";

        private const string LightPenImageKey = "LightPen";

        private const string AutoBoundsImageKey = "AutoBounds";
        private const string TopBoundsImageKey = "TopBounds";
        private const string BottomBoundsImageKey = "BottomBounds";

        private const string TimeIntervalImageKey = "TimeInterval";

        private const string SyncPensImageKey = "SyncPens";
        private ToolStripMenuItem toolStripMenuItem_legend;
        private ToolStripMenuItem toolStripMenuItem_legendTop;
        private ToolStripMenuItem toolStripMenuItem_legendBottom;
        private ToolStripMenuItem toolStripMenuItem_legendLeft;
        private ToolStripMenuItem toolStripMenuItem_legendRight;
        private Dundas.Charting.WinControl.Chart _chartCtl;
        /// <summary>
        /// Guards ChartManager calls and trend writes made by toolbar commands, property change
        /// handling and redraws.
        /// </summary>
        private readonly object _sync = new object();                                                                                                   // синхронизатор
        /// <summary>
        /// Rebuilt by UpdateTrendPens; read by PaintLegend and handed out by GetPenInfoList.
        /// </summary>
        private readonly List<TrendPenInfo> _penInfoList = new List<TrendPenInfo>();                                                                    // информация о перьях тренда
        
        /// <summary>
        /// Cleared while RefreshChart runs inside UpdateState so overlapping update calls skip
        /// drawing.
        /// </summary>
        private bool _updateComplete = true;                                                                                                            // находится ли в данный момент процесс обновления контрола тренда
        /// <summary>
        /// Starts true and is recalculated at the end of each StateChange.
        /// </summary>
        private bool _isDesignMode = true;                                                                                                              // находится ли в режиме Designer       

        /// <summary>
        /// Set in the parameterless constructor and used by both Properties commands.
        /// </summary>
        private readonly ITrendPropertiesService _trendService;                                                                                         // сервис свойств тренда
        /// <summary>
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            Dundas.Charting.WinControl.ChartArea chartArea1 = new Dundas.Charting.WinControl.ChartArea();
            Dundas.Charting.WinControl.ChartArea chartArea2 = new Dundas.Charting.WinControl.ChartArea();
            Dundas.Charting.WinControl.Legend legend1 = new Dundas.Charting.WinControl.Legend();
            this._contextMenu = new System.Windows.Forms.ContextMenuStrip(this.components);
            this._contextMenuItem_AddRegionVertical = new System.Windows.Forms.ToolStripMenuItem();
            this._contextMenuItem_AddRegionHorizontal = new System.Windows.Forms.ToolStripMenuItem();
            this._contextMenuItem_Properties = new System.Windows.Forms.ToolStripMenuItem();
            this._contextMenuItem_DeleteChart = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
            this.toolStripMenuItem_legend = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem_legendTop = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem_legendBottom = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem_legendLeft = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem_legendRight = new System.Windows.Forms.ToolStripMenuItem();
            this._imageList = new System.Windows.Forms.ImageList(this.components);
            this._chartPanel = new System.Windows.Forms.Panel();
            this._penLegendPagerControl = new Ralvatix.ObjectModel.TimeSeriesAnalysis.Chart.Design.PenLegendPagerControl();
            this._toolbar = new Ralvatix.ObjectModel.TimeSeriesAnalysis.Chart.Design.AnaliticalTrendToolbar();
            this._chartCtl = new Dundas.Charting.WinControl.Chart();
            this._contextMenu.SuspendLayout();
            this._chartPanel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this._chartCtl)).BeginInit();
            this.SuspendLayout();
            // 
            // _contextMenu
            // 
            this._contextMenu.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this._contextMenuItem_AddRegionVertical,
            this._contextMenuItem_AddRegionHorizontal,
            this._contextMenuItem_Properties,
            this._contextMenuItem_DeleteChart,
            this.toolStripSeparator1,
            this.toolStripMenuItem_legend});
            this._contextMenu.Name = "_contextMenu";
            this._contextMenu.RenderMode = System.Windows.Forms.ToolStripRenderMode.System;
            this._contextMenu.Size = new System.Drawing.Size(181, 120);
            // 
            // _contextMenuItem_AddRegionVertical
            // 
            this._contextMenuItem_AddRegionVertical.Name = "_contextMenuItem_AddRegionVertical";
            this._contextMenuItem_AddRegionVertical.Size = new System.Drawing.Size(180, 22);
            this._contextMenuItem_AddRegionVertical.Text = "toolStripMenuItem1";
            // 
            // _contextMenuItem_AddRegionHorizontal
            // 
            this._contextMenuItem_AddRegionHorizontal.Name = "_contextMenuItem_AddRegionHorizontal";
            this._contextMenuItem_AddRegionHorizontal.Size = new System.Drawing.Size(180, 22);
            this._contextMenuItem_AddRegionHorizontal.Text = "toolStripMenuItem1";
            // 
            // _contextMenuItem_Properties
            // 
            this._contextMenuItem_Properties.Name = "_contextMenuItem_Properties";
            this._contextMenuItem_Properties.Size = new System.Drawing.Size(180, 22);
            this._contextMenuItem_Properties.Text = "toolStripMenuItem1";
            // 
            // _contextMenuItem_DeleteChart
            // 
            this._contextMenuItem_DeleteChart.Name = "_contextMenuItem_DeleteChart";
            this._contextMenuItem_DeleteChart.Size = new System.Drawing.Size(180, 22);
            this._contextMenuItem_DeleteChart.Text = "toolStripMenuItem1";
            // 
            // toolStripSeparator1
            // 
            this.toolStripSeparator1.Name = "toolStripSeparator1";
            this.toolStripSeparator1.Size = new System.Drawing.Size(177, 6);
            // 
            // toolStripMenuItem_legend
            // 
            this.toolStripMenuItem_legend.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripMenuItem_legendTop,
            this.toolStripMenuItem_legendBottom,
            this.toolStripMenuItem_legendLeft,
            this.toolStripMenuItem_legendRight});
            this.toolStripMenuItem_legend.Name = "toolStripMenuItem_legend";
            this.toolStripMenuItem_legend.Size = new System.Drawing.Size(180, 22);
            this.toolStripMenuItem_legend.Text = "Legend";
            // 
            // toolStripMenuItem_legendTop
            // 
            this.toolStripMenuItem_legendTop.Name = "toolStripMenuItem_legendTop";
            this.toolStripMenuItem_legendTop.Size = new System.Drawing.Size(114, 22);
            this.toolStripMenuItem_legendTop.Text = "Top";
            this.toolStripMenuItem_legendTop.Click += new System.EventHandler(this.OnToolStripMenuItemLegendTopClick);
            // 
            // toolStripMenuItem_legendBottom
            // 
            this.toolStripMenuItem_legendBottom.Name = "toolStripMenuItem_legendBottom";
            this.toolStripMenuItem_legendBottom.Size = new System.Drawing.Size(114, 22);
            this.toolStripMenuItem_legendBottom.Text = "Bottom";
            this.toolStripMenuItem_legendBottom.Click += new System.EventHandler(this.OnToolStripMenuItemLegendBottomClick);
            // 
            // toolStripMenuItem_legendLeft
            // 
            this.toolStripMenuItem_legendLeft.Name = "toolStripMenuItem_legendLeft";
            this.toolStripMenuItem_legendLeft.Size = new System.Drawing.Size(114, 22);
            this.toolStripMenuItem_legendLeft.Text = "Left";
            this.toolStripMenuItem_legendLeft.Click += new System.EventHandler(this.OnToolStripMenuItemLegendLeftClick);
            // 
            // toolStripMenuItem_legendRight
            // 
            this.toolStripMenuItem_legendRight.Name = "toolStripMenuItem_legendRight";
            this.toolStripMenuItem_legendRight.Size = new System.Drawing.Size(114, 22);
            this.toolStripMenuItem_legendRight.Text = "Right";
            this.toolStripMenuItem_legendRight.Click += new System.EventHandler(this.OnToolStripMenuItemLegendRightClick);
            // 
            // _imageList
            // 
            this._imageList.ColorDepth = System.Windows.Forms.ColorDepth.Depth8Bit;
            this._imageList.ImageSize = new System.Drawing.Size(16, 16);
            this._imageList.TransparentColor = System.Drawing.Color.Transparent;
            // 
            // _chartPanel
            // 
            this._chartPanel.Controls.Add(this._chartCtl);
            this._chartPanel.Controls.Add(this._penLegendPagerControl);
            this._chartPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this._chartPanel.Location = new System.Drawing.Point(0, 27);
            this._chartPanel.Name = "_chartPanel";
            this._chartPanel.Size = new System.Drawing.Size(827, 401);
            this._chartPanel.TabIndex = 5;
            // 
            // _penLegendPagerControl
            // 
            this._penLegendPagerControl.BackColor = System.Drawing.SystemColors.Control;
            this._penLegendPagerControl.Dock = System.Windows.Forms.DockStyle.Bottom;
            this._penLegendPagerControl.Location = new System.Drawing.Point(0, 333);
            this._penLegendPagerControl.Name = "_penLegendPagerControl";
            this._penLegendPagerControl.Size = new System.Drawing.Size(827, 68);
            this._penLegendPagerControl.TabIndex = 0;
            // 
            // _toolbar
            // 
            this._toolbar.BackColor = System.Drawing.SystemColors.Control;
            this._toolbar.Dock = System.Windows.Forms.DockStyle.Top;
            this._toolbar.Location = new System.Drawing.Point(0, 0);
            this._toolbar.Name = "_toolbar";
            this._toolbar.Size = new System.Drawing.Size(827, 27);
            this._toolbar.TabIndex = 2;
            // 
            // _chartCtl
            // 
            this._chartCtl.BorderLineStyle = Dundas.Charting.WinControl.ChartDashStyle.NotSet;
            chartArea1.AxisX.LabelStyle.Interval = 0D;
            chartArea1.AxisX.LabelStyle.IntervalOffset = 0D;
            chartArea1.AxisX.LabelStyle.IntervalOffsetType = Dundas.Charting.WinControl.DateTimeIntervalType.Number;
            chartArea1.AxisX.LabelStyle.IntervalType = Dundas.Charting.WinControl.DateTimeIntervalType.Number;
            chartArea1.AxisX.MajorGrid.Interval = 0D;
            chartArea1.AxisX.MajorGrid.IntervalOffset = 0D;
            chartArea1.AxisX.MajorGrid.IntervalOffsetType = Dundas.Charting.WinControl.DateTimeIntervalType.Number;
            chartArea1.AxisX.MajorGrid.IntervalType = Dundas.Charting.WinControl.DateTimeIntervalType.Number;
            chartArea1.AxisX.MajorTickMark.Interval = 0D;
            chartArea1.AxisX.MajorTickMark.IntervalOffset = 0D;
            chartArea1.AxisX.MajorTickMark.IntervalOffsetType = Dundas.Charting.WinControl.DateTimeIntervalType.Number;
            chartArea1.AxisX.MajorTickMark.IntervalType = Dundas.Charting.WinControl.DateTimeIntervalType.Number;
            chartArea1.AxisX2.LabelStyle.Interval = 0D;
            chartArea1.AxisX2.LabelStyle.IntervalOffset = 0D;
            chartArea1.AxisX2.LabelStyle.IntervalOffsetType = Dundas.Charting.WinControl.DateTimeIntervalType.Number;
            chartArea1.AxisX2.LabelStyle.IntervalType = Dundas.Charting.WinControl.DateTimeIntervalType.Number;
            chartArea1.AxisX2.MajorGrid.Interval = 0D;
            chartArea1.AxisX2.MajorGrid.IntervalOffset = 0D;
            chartArea1.AxisX2.MajorGrid.IntervalOffsetType = Dundas.Charting.WinControl.DateTimeIntervalType.Number;
            chartArea1.AxisX2.MajorGrid.IntervalType = Dundas.Charting.WinControl.DateTimeIntervalType.Number;
            chartArea1.AxisX2.MajorTickMark.Interval = 0D;
            chartArea1.AxisX2.MajorTickMark.IntervalOffset = 0D;
            chartArea1.AxisX2.MajorTickMark.IntervalOffsetType = Dundas.Charting.WinControl.DateTimeIntervalType.Number;
            chartArea1.AxisX2.MajorTickMark.IntervalType = Dundas.Charting.WinControl.DateTimeIntervalType.Number;
            chartArea1.AxisY.LabelStyle.Interval = 0D;
            chartArea1.AxisY.LabelStyle.IntervalOffset = 0D;
            chartArea1.AxisY.LabelStyle.IntervalOffsetType = Dundas.Charting.WinControl.DateTimeIntervalType.Number;
            chartArea1.AxisY.LabelStyle.IntervalType = Dundas.Charting.WinControl.DateTimeIntervalType.Number;
            chartArea1.AxisY.MajorGrid.Interval = 0D;
            chartArea1.AxisY.MajorGrid.IntervalOffset = 0D;
            chartArea1.AxisY.MajorGrid.IntervalOffsetType = Dundas.Charting.WinControl.DateTimeIntervalType.Number;
            chartArea1.AxisY.MajorGrid.IntervalType = Dundas.Charting.WinControl.DateTimeIntervalType.Number;
            chartArea1.AxisY.MajorTickMark.Interval = 0D;
            chartArea1.AxisY.MajorTickMark.IntervalOffset = 0D;
            chartArea1.AxisY.MajorTickMark.IntervalOffsetType = Dundas.Charting.WinControl.DateTimeIntervalType.Number;
            chartArea1.AxisY.MajorTickMark.IntervalType = Dundas.Charting.WinControl.DateTimeIntervalType.Number;
            chartArea1.AxisY2.LabelStyle.Interval = 0D;
            chartArea1.AxisY2.LabelStyle.IntervalOffset = 0D;
            chartArea1.AxisY2.LabelStyle.IntervalOffsetType = Dundas.Charting.WinControl.DateTimeIntervalType.Number;
            chartArea1.AxisY2.LabelStyle.IntervalType = Dundas.Charting.WinControl.DateTimeIntervalType.Number;
            chartArea1.AxisY2.MajorGrid.Interval = 0D;
            chartArea1.AxisY2.MajorGrid.IntervalOffset = 0D;
            chartArea1.AxisY2.MajorGrid.IntervalOffsetType = Dundas.Charting.WinControl.DateTimeIntervalType.Number;
            chartArea1.AxisY2.MajorGrid.IntervalType = Dundas.Charting.WinControl.DateTimeIntervalType.Number;
            chartArea1.AxisY2.MajorTickMark.Interval = 0D;
            chartArea1.AxisY2.MajorTickMark.IntervalOffset = 0D;
            chartArea1.AxisY2.MajorTickMark.IntervalOffsetType = Dundas.Charting.WinControl.DateTimeIntervalType.Number;
            chartArea1.AxisY2.MajorTickMark.IntervalType = Dundas.Charting.WinControl.DateTimeIntervalType.Number;
            chartArea1.Name = "AlarmArea";
            chartArea2.AxisX.LabelStyle.Interval = 0D;
            chartArea2.AxisX.LabelStyle.IntervalOffset = 0D;
            chartArea2.AxisX.LabelStyle.IntervalOffsetType = Dundas.Charting.WinControl.DateTimeIntervalType.Number;
            chartArea2.AxisX.LabelStyle.IntervalType = Dundas.Charting.WinControl.DateTimeIntervalType.Number;
            chartArea2.AxisX.MajorGrid.Interval = 0D;
            chartArea2.AxisX.MajorGrid.IntervalOffset = 0D;
            chartArea2.AxisX.MajorGrid.IntervalOffsetType = Dundas.Charting.WinControl.DateTimeIntervalType.Number;
            chartArea2.AxisX.MajorGrid.IntervalType = Dundas.Charting.WinControl.DateTimeIntervalType.Number;
            chartArea2.AxisX.MajorTickMark.Interval = 0D;
            chartArea2.AxisX.MajorTickMark.IntervalOffset = 0D;
            chartArea2.AxisX.MajorTickMark.IntervalOffsetType = Dundas.Charting.WinControl.DateTimeIntervalType.Number;
            chartArea2.AxisX.MajorTickMark.IntervalType = Dundas.Charting.WinControl.DateTimeIntervalType.Number;
            chartArea2.AxisX2.LabelStyle.Interval = 0D;
            chartArea2.AxisX2.LabelStyle.IntervalOffset = 0D;
            chartArea2.AxisX2.LabelStyle.IntervalOffsetType = Dundas.Charting.WinControl.DateTimeIntervalType.Number;
            chartArea2.AxisX2.LabelStyle.IntervalType = Dundas.Charting.WinControl.DateTimeIntervalType.Number;
            chartArea2.AxisX2.MajorGrid.Interval = 0D;
            chartArea2.AxisX2.MajorGrid.IntervalOffset = 0D;
            chartArea2.AxisX2.MajorGrid.IntervalOffsetType = Dundas.Charting.WinControl.DateTimeIntervalType.Number;
            chartArea2.AxisX2.MajorGrid.IntervalType = Dundas.Charting.WinControl.DateTimeIntervalType.Number;
            chartArea2.AxisX2.MajorTickMark.Interval = 0D;
            chartArea2.AxisX2.MajorTickMark.IntervalOffset = 0D;
            chartArea2.AxisX2.MajorTickMark.IntervalOffsetType = Dundas.Charting.WinControl.DateTimeIntervalType.Number;
            chartArea2.AxisX2.MajorTickMark.IntervalType = Dundas.Charting.WinControl.DateTimeIntervalType.Number;
            chartArea2.AxisY.LabelStyle.Interval = 0D;
            chartArea2.AxisY.LabelStyle.IntervalOffset = 0D;
            chartArea2.AxisY.LabelStyle.IntervalOffsetType = Dundas.Charting.WinControl.DateTimeIntervalType.Number;
            chartArea2.AxisY.LabelStyle.IntervalType = Dundas.Charting.WinControl.DateTimeIntervalType.Number;
            chartArea2.AxisY.MajorGrid.Interval = 0D;
            chartArea2.AxisY.MajorGrid.IntervalOffset = 0D;
            chartArea2.AxisY.MajorGrid.IntervalOffsetType = Dundas.Charting.WinControl.DateTimeIntervalType.Number;
            chartArea2.AxisY.MajorGrid.IntervalType = Dundas.Charting.WinControl.DateTimeIntervalType.Number;
            chartArea2.AxisY.MajorTickMark.Interval = 0D;
            chartArea2.AxisY.MajorTickMark.IntervalOffset = 0D;
            chartArea2.AxisY.MajorTickMark.IntervalOffsetType = Dundas.Charting.WinControl.DateTimeIntervalType.Number;
            chartArea2.AxisY.MajorTickMark.IntervalType = Dundas.Charting.WinControl.DateTimeIntervalType.Number;
            chartArea2.AxisY2.LabelStyle.Interval = 0D;
            chartArea2.AxisY2.LabelStyle.IntervalOffset = 0D;
            chartArea2.AxisY2.LabelStyle.IntervalOffsetType = Dundas.Charting.WinControl.DateTimeIntervalType.Number;
            chartArea2.AxisY2.LabelStyle.IntervalType = Dundas.Charting.WinControl.DateTimeIntervalType.Number;
            chartArea2.AxisY2.MajorGrid.Interval = 0D;
            chartArea2.AxisY2.MajorGrid.IntervalOffset = 0D;
            chartArea2.AxisY2.MajorGrid.IntervalOffsetType = Dundas.Charting.WinControl.DateTimeIntervalType.Number;
            chartArea2.AxisY2.MajorGrid.IntervalType = Dundas.Charting.WinControl.DateTimeIntervalType.Number;
            chartArea2.AxisY2.MajorTickMark.Interval = 0D;
            chartArea2.AxisY2.MajorTickMark.IntervalOffset = 0D;
            chartArea2.AxisY2.MajorTickMark.IntervalOffsetType = Dundas.Charting.WinControl.DateTimeIntervalType.Number;
            chartArea2.AxisY2.MajorTickMark.IntervalType = Dundas.Charting.WinControl.DateTimeIntervalType.Number;
            chartArea2.CursorX.UserEnabled = true;
            chartArea2.CursorX.UserSelection = true;
            chartArea2.CursorY.UserEnabled = true;
            chartArea2.CursorY.UserSelection = true;
            chartArea2.Name = "TrendArea";
            this._chartCtl.ChartAreas.Add(chartArea1);
            this._chartCtl.ChartAreas.Add(chartArea2);
            this._chartCtl.Dock = System.Windows.Forms.DockStyle.Fill;
            legend1.Enabled = false;
            legend1.Name = "Default";
            this._chartCtl.Legends.Add(legend1);
            this._chartCtl.Location = new System.Drawing.Point(0, 0);
            this._chartCtl.Name = "_chartCtl";
            this._chartCtl.Size = new System.Drawing.Size(827, 333);
            this._chartCtl.TabIndex = 1;
            this._chartCtl.Click += new System.EventHandler(this._chartCtl_Click);
            // 
            // AnaliticalTrendUnitControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.AutoScroll = true;
            this.Controls.Add(this._chartPanel);
            this.Controls.Add(this._toolbar);
            this.Name = "AnaliticalTrendUnitControl";
            this.Size = new System.Drawing.Size(827, 428);
            this.Load += new System.EventHandler(this.OnLoad);
            this.Enter += new System.EventHandler(this.OnFocusEnter);
            this._contextMenu.ResumeLayout(false);
            this._chartPanel.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this._chartCtl)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion

        #region Initialize creation
        /// <summary>
        /// Инициализация панели инструментов
        /// </summary>
        private void InitializeToolBar()
        {
        }

        /// <summary>
        /// Инициализация графических образов
        /// </summary>
        private void InitializeImageList()
        {
            // Each icon is converted to a bitmap and stored under its key; InitializeContextMenu
            // reads them back by the same keys.
            _imageList.Images.Add(VerticalSplitterImageKey, global::Ralvatix.ObjectModel.TimeSeriesAnalysis.Resources.LR.GetIcon("BoundsVert2.ico").ToBitmap());
            _imageList.Images.Add(HorizontalSplitterImageKey, global::Ralvatix.ObjectModel.TimeSeriesAnalysis.Resources.LR.GetIcon("BoundsHorz2.ico").ToBitmap());
            _imageList.Images.Add(PropertiesImageKey, global::Ralvatix.ObjectModel.TimeSeriesAnalysis.Resources.LR.GetIcon("Properties.ico").ToBitmap());
            _imageList.Images.Add(DeleteImageKey, global::Ralvatix.ObjectModel.TimeSeriesAnalysis.Resources.LR.GetIcon("Delete.ico").ToBitmap());
        }

        /// <summary>
        /// Инициализация контекстного меню
        /// </summary>
        private void InitializeContextMenu()
        {
            // Applies the shared renderer before item texts, images and click handlers are set.
            Ralvatix.Tools.Renderer.SetContextMenuStripRenderer( _contextMenu );
            // Each call wires one top-level item to its text, icon and handler; the handlers all
            // use the provider, so they work only after the binding constructor has run.
            SetContextMenuItem( _contextMenuItem_AddRegionVertical.Name, Resources.Strings.AddVerticalChart, _imageList.Images[ VerticalSplitterImageKey ], AddVerticalChartUnitRegion );
            SetContextMenuItem( _contextMenuItem_AddRegionHorizontal.Name, Resources.Strings.AddHorizontalChart, _imageList.Images[ HorizontalSplitterImageKey ], AddHorizontalChartUnitRegion );
            SetContextMenuItem( _contextMenuItem_Properties.Name, Resources.Strings.Properties, _imageList.Images[ PropertiesImageKey ], ShowProperties );
            SetContextMenuItem( _contextMenuItem_DeleteChart.Name, Resources.Strings.DeleteChart, _imageList.Images[ DeleteImageKey ], DeleteChart );
            
            // Legend submenu texts come from resources, replacing the fixed English texts set in
            // InitializeComponent.
            toolStripMenuItem_legend.Text = Resources.Strings.LegendLocation;
            toolStripMenuItem_legendTop.Text = Resources.Strings.Top;
            toolStripMenuItem_legendBottom.Text = Resources.Strings.Bottom;
            toolStripMenuItem_legendLeft.Text = Resources.Strings.Left;
            toolStripMenuItem_legendRight.Text = Resources.Strings.Right;
        }
        #endregion



    }
}
