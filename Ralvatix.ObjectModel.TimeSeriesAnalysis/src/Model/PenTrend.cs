namespace Ralvatix.ObjectModel.TimeSeriesAnalysis.Model
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.ComponentModel; 
    using System.Runtime.Serialization;    
    using System.Drawing.Design;
    using System.Drawing;
    using System.Text;
    using TimeSeriesAnalysis.Chart;
    using Ralvatix.ObjectModel;
    using Ralvatix.Tools.UIBlocks.OperationProgress;
    using Ralvatix.ObjectModel.HistoricalServiceInterfaces;
    using Ralvatix.ObjectModel.HistoricalServiceInterfaces.TrendBinding;
    using Ralvatix.ObjectModel.HistoricalService.Primitives.CommonTrend.Limits;
    using Ralvatix.ObjectModel.HistoricalService.Primitives.CommonTrend.Binding;
    using Ralvatix.ObjectModel.HistoricalService.Primitives.PrimitiveTrend;
    using Ralvatix.Tools;
    using Ralvatix.Tools.Scripting;
    using Ralvatix.Tools.Binding;
    using Ralvatix.Tools.TypeConverters;
    using Ralvatix.Tools.TreeWalking;
    using Ralvatix.Tools.Utilities;
    using Ralvatix.Tools.PropertyGridCustomize;
    using Ralvatix.Tools.Logging;
    using Ralvatix.Tools.Scripting.Algorithms;
    using Ralvatix.Tools.Scripting.EventsBasedScripting;
    using Ralvatix.GraphicEngine;
    using Ralvatix.GraphicEngine.Algorithms;
    using TimeSeriesAnalysis;
    using Binding;
    using Ralvatix.ObjectModel.Binding;
    using TimeSeriesAnalysis.UITypeEditors;
    using UILineWidthTypeEditor = Ralvatix.ObjectModel.TimeSeriesAnalysis.UITypeEditors.UILineWidthTypeEditor;
    using TimeSeriesAnalysis.Resources;
    using TimeSeriesAnalysis.Scripts.Design;
    /// <summary>
    /// Кривая на тренде.
    /// </summary>
    [Serializable]
    [TypeDescriptionProvider(typeof(Ralvatix.ObjectModel.TimeSeriesAnalysis.UITypeEditors.PenTrendTypeDescriptionProvider))]
    public sealed class PenTrend : Pen, IVisitable
    {         
        #region Static Fields and Constants
        /// <summary>
        /// Минимально возможное значение для уровней.
        /// </summary>
        public const double MinLimitValue = -1e20;
        /// <summary>
        /// Максимально возможное значение для уровней.
        /// </summary>
        public const double MaxLimitValue = 1e20;
        /// <summary>
        /// Минимально возможное значение для коэффициента
        /// </summary>
        public const double MinCoeffValue = 1e-5;
        /// <summary>
        /// Максимально возможное значение для коэффициента
        /// </summary>
        public const double MaxCoeffValue = 100000;
        public const string UpdateScriptProperty = "UpdateScript";
        /// <summary>
        /// Событие прихода данных.
        /// </summary>
        private const string DataReceivedEvent = "DataReceived";
        #endregion
        #region Static Fields and Constants (private)
        /// <summary>
        /// Высота верхнего уровня по умолчанию.
        /// </summary>
        private const double DefaultHiLimit = 1.0;
        /// <summary>
        /// Высота нижнего уровня по умолчанию.
        /// </summary>
        private const double DefaultLoLimit = -DefaultHiLimit;
        #endregion
        #region Fields
        #region Simple Fields
        /// <summary>
        /// Привязанное значение коэффициента.
        /// </summary>
        [NonSerialized]
        private Ralvatix.Tools.Binding.BoundValue m_coefficientBoundedValue;

        /// <summary>
        /// Backs VisibleLimits. It changes only through the undo lambda in that property's setter.
        /// </summary>
        private bool _visibleLimits;

        /// <summary>
        /// Holds one PenLimit per LimitType, indexed by the enum value. InitializeLimits fills
        /// every slot from HighScaleLimit through LowScaleLimit. The HighScaleLimit…LowScaleLimit
        /// properties return the LineStyle of these entries, so edits made through them change the
        /// stored limits directly.
        /// </summary>
        private LimitDataSetEx<PenLimit> _penLimits = new LimitDataSetEx<PenLimit>();

        /// <summary>
        /// Binder for the coefficient. ConnectToBindManager turns it into
        /// m_coefficientBoundedValue, and GetCoefficientValue reads that value only while
        /// CoefficientBindMode is Binding.
        /// </summary>
        private ObjectBinder _coefficientBind;

        /// <summary>
        /// Decides whether GetCoefficientValue returns the constant Coefficient or the value read
        /// through the coefficient binder.
        /// </summary>
        private ConstBindedValueMode _coefficientBindMode;

        /// <summary>
        /// Флаг, указывающий, как рисовать график по данным:
        /// если задано <см cref="PenStyle.Spline"/>, то по методу last-point-carried, то есть
        /// прямые линии рисуются как горизонтальные до следующей точки (в режиме Исторических данных)
        /// если задано <см cref="PenStyle.Line"/>, то, то по методу midpoint-to-midpoint, то есть
        /// прямые линии рисуются примерно по середине между точками (у этих значений данных)
        /// </summary>
        private bool _completeChart = true; // по умолчанию рисуем по методу last-point-carried

        /// <summary>
        /// Constant coefficient. The Coefficient setter keeps it between MinCoeffValue and
        /// MaxCoeffValue, and GetCoefficientValue returns it whenever CoefficientBindMode is not
        /// Binding.
        /// </summary>
        private double _coefficient = 1;

        /// <summary>
        /// Цвет линии.
        /// </summary>
        private Color _lineColor;

        /// <summary>
        /// Line width. It starts at 1 and the LineWidth setter keeps it in the range 1..50.
        /// </summary>
        private int _lineWidth = 1;

        /// <summary>
        /// Свойство, задающее стиль линии
        /// </summary>
        private System.Drawing.Drawing2D.DashStyle _dashStyle;

        /// <summary>
        /// Цвет заливки
        /// </summary>
        private Color _fillingColor;

        /// <summary>
        /// Признак заливки.
        /// </summary>
        private bool _showFilling;

        /// <summary>
        /// Стиль отрисовки.
        /// </summary>
        private PenStyle _penStyle;
        /// <summary>
        /// Wraps _penLimits for the property grid and for the locator methods. It is not
        /// serialized, so OnDeserialization and Clone each build a new one over the pen's current
        /// _penLimits.
        /// </summary>
        [NonSerialized]
        private PenLimitBindingsCollection _penLimitBindings;
        /// <summary>
        /// Задаем тип ограничения
        /// </summary>
        private LimitMode _limitMode;
        /// <summary>
        /// Задает тип характеристики на шкале
        /// </summary>
        [OptionalField]
        [DefaultValue(LimitModeCustomization.Constant)]
        private LimitModeCustomization _limitModeCustomization;
        /// <summary>
        /// Определяет атрибут привязки для параметра "нижний уровень" шкалы
        /// </summary>
        [OptionalField]
        private ObjectBinder _loLimitBinderToAttribute = null;
        /// <summary>
        /// Определяет высоту нижнего уровня привязанную
        /// </summary>
        [NonSerialized]
        private BoundValue _loLimitBoundValue = null;
        /// <summary>
        /// Определяет ссылку на атрибут привязки для параметра "верхний уровень" шкалы
        /// </summary>
        [OptionalField]
        private ObjectBinder _hiLimitBinderToAttribute = null;
        /// <summary>
        /// Определяет высоту верхнего уровня привязанную
        /// </summary>
        [NonSerialized]
        private BoundValue _hiLimitBoundValue = null;
        /// <summary>
        /// Параметры отображения/возможности редактирования уровней.
        /// </summary>
        private LimitScale _loLimitScale = new LimitScale();

        /// <summary>
        /// Параметры отображения/возможности редактирования уровней.
        /// </summary>
        private LimitScale _hiLimitScale = new LimitScale();

        /// <summary>
        /// Style of painting pen's bounds or hitarea.
        /// </summary>        
        private PointStyleProperties _pointStyle = new PointStyleProperties();

        /// <summary>
        /// Высота верхнего уровня.
        /// </summary>
        private double _hiLimit = DefaultHiLimit;

        /// <summary>
        /// Высота нижнего уровня.
        /// </summary>
        private double _loLimit = DefaultLoLimit;

        /// <summary>
        /// Показывать или нет прогресс чтения данных
        /// </summary>
        [OptionalField]
        [DefaultValue(false)]
        private bool m_showProgress;

        /// <summary>
        /// Прозрачность прогресса чтения данных.
        /// </summary>
        [OptionalField]
        [DefaultValue(50)]
        private int m_progressOpacity = 50;

        /// <summary>
        /// Задержка загадывания прогресса чтения данных.
        /// </summary>
        [OptionalField]
        [DefaultValue(3)]
        private int m_progressDelay = 3;

        /// <summary>
        /// Update script run on DataReceived. It stays null until the UpdateScript getter creates
        /// it. Whether it is null also decides whether OnDeserialization touches the script module
        /// and whether a restored pen with an empty id receives a new one.
        /// </summary>
        [OptionalField]
        private AlgorithmUserScript m_updateScript;

        /// <summary>
        /// Данные.
        /// </summary>
        [NonSerialized]
        private IList<AttributeValue> m_data;

        /// <summary>
        /// Уникальный Id источника события.
        /// </summary>
        [OptionalField]
        private Guid m_eventSourceId;

        /// <summary>
        /// Параметры кэширования данных
        /// </summary>
        [OptionalField]
        [DefaultValue(true)]
        private bool _cacheData = true;

        /// <summary>
        /// Включать ли граничные значения в получаемые исторические данные.
        /// </summary>
        [NonSerialized]
        private bool _includeBounds = true;

        /// <summary>
        /// Включать ли граничные значения в получаемые исторические данные.
        /// </summary>
        [OptionalField]
        [DefaultValue(1)]
        private int m_includeBounds = 1;

        /// <summary>
        /// Хост компонента визуализации исторических данных на тренде.
        /// </summary>
        [NonSerialized]
        private AnaliticalChartPenAsyncReadProgressHost progressHost = null;

        /// <summary>
        /// Отображение компоненты визуализации исторических данных на тренде.
        /// </summary>
        [NonSerialized]
        private LinesOnCircleProgress progress = null;

        /// <summary>
        /// Менеджер операции загрузки исторических данных на тренде.
        /// </summary>
        [NonSerialized]
        private OperationProgressManager progressManager = null;
        #endregion
        #endregion
        #region Construstors
        /// <summary>
        /// Создает экземпляр кривой на тренде.
        /// </summary>
        public PenTrend()
            : base()
        {
            // The limits, their subscriptions, the starting line color, the empty data list and
            // the event source id are set up after the base constructor has run. A deserialized
            // pen does not pass through here, which is why OnDeserialization attaches the same
            // handlers itself.
            InitializeLimits();
        }

        /// <summary>
        /// Создает экземпляр кривой на тренде в указанной группе кривых.
        /// </summary>
        /// <param name="trend">Trend that owns the pen.</param>        
        /// <param name="name">Имя кривой.</param>
        public PenTrend(Trend trend, string name)
            : base(trend, name)
        {
            // Same setup as the parameterless constructor, after the base class has stored the
            // owning trend and the name.
            InitializeLimits();
        }

        /// <summary>
        /// Создает экземпляр кривой на тренде с указанными параметрами источника данных.
        /// </summary>
        /// <param name="trend">Trend that owns the pen.</param>        
        /// <param name="name">Имя кривой.</param>
        /// <param name="penBinding">Параметры источника данных.</param>
        public PenTrend(Trend trend, string name, PenSourceInfo penBinding)
            : base(trend, name, penBinding)
        {
            // Same setup again. The base class receives the data source parameters first.
            InitializeLimits();
        }
        #endregion

        #region IVisitable Members
        /// <summary>
        /// Принять вызов посетителя по дереву.
        /// </summary>
        /// <param name="visitor">Посетитель.</param>
        public void AcceptVisitor(Visitor visitor)
        {
            // An ArrayList collects the neighbours. m_updateScript may still be null here, and it
            // is added as it is.
            ArrayList childs = new ArrayList();
            // When the visitor descends, the children are the owner's script module and this pen's
            // update script. When it ascends, the only neighbour is the owning trend. Reading
            // ScriptModule dereferences Owner, so descending needs a pen that has an owner.
            if (visitor.IsGoChild())
            {
                childs.Add(ScriptModule);
                childs.Add(m_updateScript);
            }
            else
            {
                childs.Add(Owner);
            }

            // The pen and its chosen neighbours are passed to the visitor together in one call.
            visitor.Visit(this, childs.ToArray());
        }
        #endregion

        #region Events

        /// <summary>
        /// Событие поступления новых данных
        /// </summary>
        [field: NonSerialized]
        public event EventHandler DataReceived;

        /// <summary>
        /// Событие очистки кеша
        /// </summary>
        [field: NonSerialized]
        public event EventHandler ClearedCache;
        #endregion

        #region Event Handlers (Private)

        /// <summary>
        /// Обработчик события изменения свойства.
        /// </summary>
        /// <param name="sender">Объект-источник события.</param>
        /// <param name="e">Аргументы события.</param>
        private void OnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Re-raises a nested object's change with this pen as sender and the original
            // arguments. Listeners on the pen therefore see changes to limits, point style and
            // limit scales as changes of the pen itself.
            NotifyPropertyChanged(this, e);
        }

        /// <summary>
        /// Обработчик события на изменение состояния привязки к серверу Historical Data AE Service
        /// </summary>
        /// <param name="sender">Объект-источник события.</param>
        /// <param name="e">Аргументы события.</param>
        private void OnLimitBindingChanged(object sender, EventArgs e)
        {
            // Unlike OnPropertyChanged, the sender stays the binding object. The property name is
            // always "LimitBinding", whatever part of the binding changed.
            NotifyPropertyChanged(sender, new PropertyChangedEventArgs("LimitBinding"));
        }
        #endregion

        #region Event Handlers (Protected)
        /// <summary>
        /// Обработчик события десериализации.
        /// </summary>
        /// <param name="sender">The object that initiated the callback. The functionality for this parameter is not currently implemented.</param>
        public override void OnDeserialization(object sender)
        {
            // The base class restores its own state first. The wiring below reads Owner and Name
            // when it handles the update script.
            base.OnDeserialization(sender);

            // Handlers and line-style owners are attached again here, in the same way
            // InitializeLimits does it for a new pen. The loop walks LimitType by incrementing the
            // enum from HighScaleLimit to LowScaleLimit, so it relies on those values being
            // consecutive.
            for (LimitType type = LimitType.HighScaleLimit; type <= LimitType.LowScaleLimit; ++type)
            {
                _penLimits[type].PropertyChanged += new PropertyChangedEventHandler(OnPropertyChanged);
                _penLimits[type].LineStyle.Owner = this;
                _penLimits[type].LimitBinding.BindingChanged += new EventHandler(OnLimitBindingChanged);
            }
            // _penLimitBindings is NonSerialized, so it is rebuilt over the restored limits with
            // this pen as owner.
            _penLimitBindings = new PenLimitBindingsCollection(_penLimits, this);

            // The point style reports to this pen again and forwards its changes through
            // OnPropertyChanged.
            _pointStyle.Owner = this;
            _pointStyle.PropertyChanged += new PropertyChangedEventHandler(OnPropertyChanged);

            // Both limit scales forward their changes as well, matching the subscriptions that
            // InitializeLimits makes.
            _hiLimitScale.PropertyChanged += new PropertyChangedEventHandler(OnPropertyChanged);
            _loLimitScale.PropertyChanged += new PropertyChangedEventHandler(OnPropertyChanged);

            // m_data is NonSerialized. An empty list keeps Data non-null until the first
            // OnDataReceived.
            m_data = new List<AttributeValue>(0);

            // A stored delay outside 0..100000 is replaced by the default of 3. That range is the
            // one the ProgressDelay setter accepts.
            if (m_progressDelay < 0 || m_progressDelay > 100000) { m_progressDelay = 3; }
            // Data saved before the event source id existed has an empty id, so each such pen
            // gets its own id here; a pen whose update script is stored keeps the event source
            // name that the trend's stored script module uses.
            if (m_eventSourceId == Guid.Empty && m_updateScript == null) { m_eventSourceId = Guid.NewGuid(); }
            // A stored update script is pointed at the current owner and name. It gets the event
            // name built from the restored or newly assigned id, and its handler text is written
            // into the owner's script module again.
            if (m_updateScript != null)
            {
                m_updateScript.Client = Owner;
                m_updateScript.SetDefaultName(Name);
                m_updateScript.PropertyName = CreatEventUniqueName(m_eventSourceId);

                UpdateScriptModule();
            }

            // m_includeBounds is the stored form of IncludeBounds: 1 means include and 2 means
            // exclude. Data without the optional field yields 0, which also reads as include. So 0
            // gives _includeBounds true and is normalised to 1; 1 stays 1; 2 gives false and stays
            // 2.
            _includeBounds = (m_includeBounds < 2);
            m_includeBounds = _includeBounds ? 1 : 2;
        }


        /// <summary>
        /// Освобождает ресурсы.
        /// </summary>
        public override void Dispose()
        {
            // Removing with a new delegate instance works because delegates compare equal when
            // they share target and method. These lines therefore undo the subscriptions made in
            // InitializeLimits, OnDeserialization or Clone.
            for (LimitType type = LimitType.HighScaleLimit; type <= LimitType.LowScaleLimit; ++type)
            {
                _penLimits[type].PropertyChanged -= new PropertyChangedEventHandler(OnPropertyChanged);
                _penLimits[type].LimitBinding.BindingChanged -= new EventHandler(OnLimitBindingChanged);
            }

            // The point style subscription is dropped the same way.
            _pointStyle.PropertyChanged -= new PropertyChangedEventHandler(OnPropertyChanged);

            // Both limit scales are unsubscribed the same way.
            _hiLimitScale.PropertyChanged -= new PropertyChangedEventHandler(OnPropertyChanged);
            _loLimitScale.PropertyChanged -= new PropertyChangedEventHandler(OnPropertyChanged);

            // Progress objects are released after the base disposal. DisposeProgress nulls its
            // fields, so a later call finds nothing left to dispose.
            base.Dispose();
            DisposeProgress();
        }
        #endregion

        #region Clone Members
        /// <summary>
        /// Creates new instance of pen trend which is a copy of this instance
        /// with a new event source id.
        /// </summary>
        public PenTrend Copy()
        {
            // Clone does not change m_eventSourceId. Copy assigns a fresh id, so the copy's event
            // name from CreatEventUniqueName differs from this pen's and each can have its own
            // handler in a script module.
            PenTrend copyingPenTrend = (PenTrend)Clone();            
            copyingPenTrend.m_eventSourceId = Guid.NewGuid();

            return copyingPenTrend;
        }

        /// <summary>
        /// Создает клон данного экземпляра кривой на тренде.
        /// </summary>
        /// <returns>Клон данного экземпляра кривой.</returns>
        public override object Clone()
        {
            // After the base clone, each nested object with its own state is replaced by a clone,
            // and the clone's handlers are subscribed to it. The copy's point style, scales and
            // limits are therefore separate objects that report to the copy.
            PenTrend clonePenTrend = (PenTrend)base.Clone();
            clonePenTrend._pointStyle = (PointStyleProperties)this._pointStyle.Clone();
            clonePenTrend._pointStyle.Owner = clonePenTrend;
            clonePenTrend._pointStyle.PropertyChanged += new PropertyChangedEventHandler(clonePenTrend.OnPropertyChanged);
            // Subscribers of the original's events are not carried over, and the clone starts
            // without an owning trend.
            clonePenTrend.ClearedCache = null;
            clonePenTrend.DataReceived = null;
            clonePenTrend.Owner = null;
            // Each scale is cloned and subscribed to the clone's handler, so a change to one pen's
            // scale reaches only that pen.
            clonePenTrend._loLimitScale = (LimitScale)_loLimitScale.Clone();
            clonePenTrend._loLimitScale.PropertyChanged += new PropertyChangedEventHandler(clonePenTrend.OnPropertyChanged);
            clonePenTrend._hiLimitScale = (LimitScale)_hiLimitScale.Clone();
            clonePenTrend._hiLimitScale.PropertyChanged += new PropertyChangedEventHandler(clonePenTrend.OnPropertyChanged);
            // The limits set is cloned before the bindings collection is built over it.
            clonePenTrend._penLimits = (LimitDataSetEx<PenLimit>)_penLimits.Clone();
            // The collection is built with the clone as its owner.
            clonePenTrend._penLimitBindings = new PenLimitBindingsCollection(clonePenTrend._penLimits, clonePenTrend);
            // Each cloned limit reports to the clone: its line style gets the clone as owner, and
            // both its property and binding changes are forwarded by the clone's handlers.
            foreach (PenLimit penLimit in clonePenTrend._penLimits)
            {
                penLimit.LineStyle.Owner = clonePenTrend;
                penLimit.PropertyChanged += new PropertyChangedEventHandler(clonePenTrend.OnPropertyChanged);
                penLimit.LimitBinding.BindingChanged += new EventHandler(clonePenTrend.OnLimitBindingChanged);
            }
            // Binders are cloned only when set, so the clone never shares a binder object with the
            // original.
            if (_hiLimitBinderToAttribute != null)
                clonePenTrend._hiLimitBinderToAttribute = (ObjectBinder)this._hiLimitBinderToAttribute.Clone();
            if (_loLimitBinderToAttribute != null)
                clonePenTrend._loLimitBinderToAttribute = (ObjectBinder)this._loLimitBinderToAttribute.Clone();
            // Progress objects are tied to the original's host control. The clone starts with none
            // until SetProgressHostControl is called on it.
            clonePenTrend.progressHost = null;
            clonePenTrend.progressManager = null;
            clonePenTrend.progress = null;

            // The update script is cloned so the two pens can edit it separately. Its Client is
            // set from this pen's Owner because the clone's own Owner was cleared above.
            if (m_updateScript != null)
            {
                clonePenTrend.m_updateScript = (AlgorithmUserScript)(m_updateScript as Algorithm).Clone();
                (clonePenTrend.m_updateScript as Algorithm).Client = Owner;
                (clonePenTrend.m_updateScript as Algorithm).PropertyName = (clonePenTrend.m_updateScript as Algorithm).PropertyName;
            }
            // The clone keeps the original's event source id; Copy is the path that changes it.
            return clonePenTrend;
        }
        #endregion

        #region EventSource
        /// <summary>
        /// Adds to the bag, with this pen as context, every limit binding that is of type Attribute
        /// and actually bound. Constant and unbound limit bindings contribute nothing.
        /// </summary>
        protected override void GetLocatorsForPen(LocatorWithContextBag locators)
        {
            foreach (LimitBindingProperties lbp in _penLimitBindings)
            {
                PenLimitBindingInfo info = lbp.Source;
                if (info.BindingType == PenLimitBindingType.Attribute && info.BindingToAttribute.IsBinding)
                {
                    locators.Add(info.BindingToAttribute.AttributeLocator, this);
                }
            }
        }

        /// <summary>
        /// Finds a bound Attribute limit binding whose locator equals the given one and points it
        /// at the prototype instead.
        /// </summary>
        protected override bool ReplaceLocatorForPen(Locator locator, Locator prototype)
        {
            foreach (LimitBindingProperties lbp in _penLimitBindings)
            {
                PenLimitBindingInfo info = lbp.Source;
                if (info.BindingType == PenLimitBindingType.Attribute && info.BindingToAttribute.IsBinding && info.BindingToAttribute.AttributeLocator.Equals(locator))
                {
                    // prototype is cast to AttributeDescriptorLocator, so a locator of any other
                    // type throws InvalidCastException. Only the first matching binding is
                    // replaced, and returning true ends the search.
                    info.BindingToAttribute = new BindingToAttributeInfo((AttributeDescriptorLocator)prototype);
                    return true;
                }
            }
            // False tells the caller that no bound Attribute limit used the locator.
            return false;
        }
        #endregion

        #region Trend.Bindings Members
        /// <summary>
        /// Делает привязку к источнику данных.
        /// </summary>
        public override void AdvisePenBindings()
        {
            // Base bindings are made first, then the limit and coefficient binders are connected
            // to the owner's bind manager.
            base.AdvisePenBindings();
            ConnectToBindManager();
        }

        /// <summary>
        /// Отменяет привязку к источнику данных.
        /// </summary>
        public override void UnadvisePenBindings()
        {
            // The base bindings are released first, then the pen's own bound values are
            // disconnected and cleared.
            base.UnadvisePenBindings();
            DisconnectFromBindManager();
        }
        #endregion

        #region ICloneable Members

        /// <summary>
        /// Метод сообщает, доступно ли свойство только для чтения
        /// </summary>
        /// <param name="propertyName"> Имя свойства</param>
        /// <returns> True - если свойство только для чтение False - если доступно на запись</returns>
        public override bool GetPropertyReadOnlyState(string propertyName)
        {
            // A property that the base class marks read-only stays read-only here.
            if (base.GetPropertyReadOnlyState(propertyName))
                return true;

            switch (propertyName)
            {
                // Coefficient is always editable here, even while CoefficientBindMode is Binding
                // and the constant is not used.
                case "Coefficient": return false;

                // CompleteChart is locked while PenStyle is Spline and editable with any other
                // style.
                case "CompleteChart": return PenStyle == PenStyle.Spline;

                default: return false;
            }
        }
        #endregion

        #region Properties (Realization of the virtual ones)
        /// <summary>
        /// Признак включения/выключения кэширования группы полученных данных
        /// с сервера Historical Edit AE.
        /// </summary>
        [LCategory("Category_Basic")]
        [LDisplayName("Name_CacheData")]
        [LDescription("Desc_CacheData")]
        [TypeConverter(typeof(LBooleanConverter))]
        [DefaultValue(true)]
        [SortIndex(1)]
        public bool CacheData
        {
            get
            {
                lock (SyncObject) { return _cacheData; }
            }

            set
            {
                lock (SyncObject)
                {
                    // The setters below share this pattern. Under SyncObject, an unchanged value
                    // returns without an undo step or notification. Otherwise the field is written
                    // only inside the lambda handed to UndoHelper.SetUndoProperty together with
                    // the old and new values, and PropertyChanged is raised afterwards with the
                    // property's name.
                    if (_cacheData == value)
                    { return; }

                    UndoHelper.SetUndoProperty(
                        "CacheData",
                        Strings.Name_CacheData,
                        this,
                        _cacheData,
                        value,
                        (newValue) =>
                        { _cacheData = newValue; });

                    NotifyPropertyChanged(this, new PropertyChangedEventArgs("CacheData"));
                }
            }
        }

        /// <summary>
        /// Включать ли граничные значения в получаемые исторические данные.
        /// </summary>
        [LCategory("Category_Basic")]
        [LDisplayName("Name_IncludeBounds")]
        [LDescription("Desc_IncludeBounds")]
        [TypeConverter(typeof(LBooleanConverter))]
        [DefaultValue(true)]
        [SortIndex(2)]
        public bool IncludeBounds
        {
            get
            {
                lock (SyncObject)
                {
                    return _includeBounds;
                }
            }

            set
            {
                lock (SyncObject)
                {
                    if (_includeBounds == value)
                    {
                        return;
                    }

                    UndoHelper.SetUndoProperty(
                        "IncludeBounds",
                        Strings.Name_IncludeBounds,
                        this,
                        _includeBounds,
                        value,
                        (newValue) =>
                        {
                            // Both fields change together, so the serialized m_includeBounds (1
                            // for include, 2 for exclude) matches _includeBounds after every
                            // change, undo and redo.
                            _includeBounds = newValue;
                            m_includeBounds = _includeBounds ? 1 : 2;
                        });

                    NotifyPropertyChanged(this, new PropertyChangedEventArgs("IncludeBounds"));
                }
            }
        }

        /// <summary>
        /// Свойство возвращает (задает) признак того, как рисовать график по данным:
        /// если задано <см cref="PenStyle.Spline"/>, то по методу last-point-carried, то есть
        /// прямые линии рисуются как горизонтальные до следующей точки (в режиме Исторических данных)
        /// если задано <см cref="PenStyle.Line"/>, то, то по методу midpoint-to-midpoint, то есть
        /// прямые линии рисуются примерно по середине между точками (у этих значений данных)
        /// </summary>
        [LCategory("Category_Basic")]
        [LDisplayName("Limit_Name_CompleteChart")]
        [LDescription("Limit_Desc_CompleteChart")]
        [TypeConverter(typeof(LBooleanConverter))]
        [DefaultValue(true)]
        [SortIndex(3)]
        public bool CompleteChart
        {
            get
            {
                lock (SyncObject)
                {
                    return _completeChart;
                }
            }

            set
            {
                lock (SyncObject)
                {
                    if (_completeChart == value)
                    {
                        return;
                    }

                    // Whether this may be changed depends on PenStyle; see
                    // GetPropertyReadOnlyState.
                    UndoHelper.SetUndoProperty(
                        "CompleteChart",
                        Strings.Limit_Name_CompleteChart,
                        this,
                        _completeChart,
                        value,
                        (newValue) =>
                        {
                            _completeChart = newValue;
                        });

                    NotifyPropertyChanged(this, new PropertyChangedEventArgs("CompleteChart"));
                }
            }
        }
        /// <summary>
        /// Коэффициент
        /// </summary>
        [LCategory("Category_Basic")]
        [LDisplayName("Limit_Name_Coefficient")]
        [LDescription("Limit_Desc_Coefficient")]
        [TypeConverter(typeof(DoubleConverter))]
        [DefaultValue(1d)]
        [SortIndex(5)]
        public double Coefficient
        {
            get
            {
                lock (SyncObject) { return _coefficient; }
            }

            set
            {
                lock (SyncObject)
                {
                    // Single.Epsilon is the smallest positive float, about 1.4e-45, so only a
                    // practically identical value is skipped; going from 1 to 1.0000001 still
                    // counts as a change. The equality test comes before the range check.
                    if (Math.Abs(_coefficient - value) < Single.Epsilon)
                    { return; }

                    // The constant coefficient is held between 1e-5 and 100000. For example, 0.5
                    // lies inside the range, while 0 and -2 fall outside it.
                    Constraints.CheckBounds(value, MinCoeffValue, MaxCoeffValue, "value");

                    UndoHelper.SetUndoProperty(
                        "Coefficient",
                        Strings.Limit_Name_Coefficient,
                        this,
                        _coefficient,
                        value,
                        (newValue) =>
                        {
                            _coefficient = newValue;
                        });

                    NotifyPropertyChanged(this, new PropertyChangedEventArgs("Coefficient"));
                }
            }
        }

        /// <summary>
        /// Привязка для коэффициента
        /// </summary>
        [LCategory("Category_Basic")]
        [LDisplayName("Limit_Name_CoefficientBind")]
        [LDescription("Limit_Desc_CoefficientBind")]
        [Editor(typeof(AlarmSourceBinderEditor), typeof(UITypeEditor))]
        [DefaultValue(null)]
        [SortIndex(5)]
        public ObjectBinder CoefficientBind
        {
            get { lock (SyncObject) { return _coefficientBind; } }
            set
            {
                lock (SyncObject)
                {

                    // This setter has no equality check, so assigning the same binder still
                    // records an undo step and raises PropertyChanged. A new binder reaches
                    // GetCoefficientValue only after ConnectToBindManager runs again.
                    UndoHelper.SetUndoProperty(
                        "CoefficientBind",
                        Strings.Limit_Name_CoefficientBind,
                        this,
                        _coefficientBind,
                        value,
                        (newValue) =>
                        {
                            _coefficientBind = newValue;
                        });

                    NotifyPropertyChanged(this, new PropertyChangedEventArgs("CoefficientBind"));
                }
            }
        }

        /// <summary>
        /// Свойство задает режим задания коэффициента
        /// </summary>
        [LCategory("Category_Basic")]
        [LDisplayName("Limit_Name_CoefficientBindMode")]
        [LDescription("Limit_Desc_CoefficientBindMode")]
        [Editor(typeof(LimitBindUITypeEditor), typeof(UITypeEditor))]
        [DefaultValue(null)]
        [RefreshProperties(RefreshProperties.All)]
        [SortIndex(4)]
        public ConstBindedValueMode CoefficientBindMode
        {
            get { lock (SyncObject) { return _coefficientBindMode; } }
            set
            {
                lock (SyncObject)
                {
                    // This setter has no equality check either. RefreshProperties.All makes the
                    // property grid reload every property after this one changes.
                    UndoHelper.SetUndoProperty(
                        "CoefficientBindMode",
                        Strings.Limit_Name_CoefficientBindMode,
                        this,
                        _coefficientBindMode,
                        value,
                        (newValue) =>
                        {
                            _coefficientBindMode = newValue;
                        });

                    NotifyPropertyChanged(this, new PropertyChangedEventArgs("CoefficientBindMode"));
                }
            }
        }

        [LCategory("Category_Basic")]
        [LDisplayName("Limit_Name_LineColor")]
        [LDescription("Limit_Desc_LineColor")]
        [TypeConverter(typeof(LColorConverter))]
        [SortIndex(6)]
        public Color LineColor
        {
            get
            {
                lock (SyncObject) { return _lineColor; }
            }

            set
            {
                lock (SyncObject)
                {
                    if (_lineColor == value)
                    { return; }

                    // The undo entry carries the localized Limit_Name_LineColor as its display
                    // text, while the notification uses the plain property name.
                    UndoHelper.SetUndoProperty(
                        "LineColor",
                        Strings.Limit_Name_LineColor,
                        this,
                        _lineColor,
                        value,
                        (newValue) =>
                        {
                            _lineColor = newValue;
                        });

                    NotifyPropertyChanged(this, new PropertyChangedEventArgs("LineColor"));
                }
            }
        }

        /// <summary>
        /// Свойство, задающее ширину линии
        /// </summary>
        [LCategory("Category_Basic")]
        [LDisplayName("Limit_Name_LineWidth")]
        [LDescription("Limit_Desc_LineWidth")]
        [Editor(typeof(UILineWidthTypeEditor), typeof(UITypeEditor))]
        [SortIndex(7)]
        public int LineWidth
        {
            get
            {
                lock (SyncObject) { return _lineWidth; }
            }

            set
            {
                lock (SyncObject)
                {
                    // The range 1..50 is checked before equality, so an out-of-range value is
                    // refused even when it would leave the pen unchanged.
                    Constraints.CheckBounds(value, 1, 50, "LineWidth");

                    if (_lineWidth == value)
                    { return; }

                    UndoHelper.SetUndoProperty(
                        "LineWidth",
                        Strings.Limit_Name_LineWidth,
                        this,
                        _lineWidth,
                        value,
                        (newValue) =>
                        {
                            _lineWidth = newValue;
                        });

                    NotifyPropertyChanged(this, new PropertyChangedEventArgs("LineWidth"));
                }
            }
        }


        [LCategory("Category_Basic")]
        [LDisplayName("Limit_Name_DashStyle")]
        [LDescription("Limit_Desc_DashStyle")]
        [Editor(typeof(Ralvatix.GraphicEngine.UIDashStyleTypeEditor), typeof(UITypeEditor))]
        [TypeConverter(typeof(Ralvatix.GraphicEngine.DashStyleTypeConverter))]
        [SortIndex(8)]
        public System.Drawing.Drawing2D.DashStyle DashStyle
        {
            get
            {
                lock (SyncObject) { return _dashStyle; }
            }

            set
            {
                lock (SyncObject)
                {
                    if (_dashStyle == value)
                    { return; }

                    // The dash style is stored as chosen; this setter applies no range rule.
                    UndoHelper.SetUndoProperty(
                        "DashStyle",
                        Strings.Limit_Name_DashStyle,
                        this,
                        _dashStyle,
                        value,
                        (newValue) =>
                        {
                            _dashStyle = newValue;
                        });

                    NotifyPropertyChanged(this, new PropertyChangedEventArgs("DashStyle"));
                }
            }
        }


        [LCategory("Category_Basic")]
        [LDisplayName("Limit_Name_FillingColor")]
        [LDescription("Limit_Desc_FillingColor")]
        [TypeConverter(typeof(LColorConverter))]
        [SortIndex(9)]
        public Color FillingColor
        {
            get
            {
                lock (SyncObject) { return _fillingColor; }
            }

            set
            {
                lock (SyncObject)
                {
                    if (_fillingColor == value)
                    { return; }

                    // Only the color is stored. ShowFilling decides whether the fill is drawn, and
                    // it can also set this color itself.
                    UndoHelper.SetUndoProperty(
                        "FillingColor",
                        Strings.Limit_Name_FillingColor,
                        this,
                        _fillingColor,
                        value,
                        (newValue) =>
                        {
                            _fillingColor = newValue;
                        });

                    NotifyPropertyChanged(this, new PropertyChangedEventArgs("FillingColor"));
                }
            }
        }

        [LCategory("Category_Basic")]
        [LDisplayName("Limit_Name_ShowFilling")]
        [LDescription("Limit_Desc_ShowFilling")]
        [TypeConverter(typeof(LBooleanConverter))]
        [DefaultValue(false)]
        [SortIndex(10)]
        public bool ShowFilling
        {
            get
            {
                lock (SyncObject) { return _showFilling; }
            }

            set
            {
                lock (SyncObject)
                {
                    if (_showFilling == value)
                    { return; }

                    UndoHelper.SetUndoProperty(
                        "ShowFilling",
                        Strings.Limit_Name_ShowFilling,
                        this,
                        _showFilling,
                        value,
                        (newValue) =>
                        {
                            // _showFilling still holds the old value here, so this branch runs
                            // when filling is being switched on. An empty Color means no fill
                            // color was chosen, so one is derived from the line color with alpha
                            // 100 of 255. For example, an opaque red line gives ARGB (100, 255, 0,
                            // 0). FillingColor's setter runs inside this lambda under the same
                            // lock; Monitor locks are reentrant, and that setter records its own
                            // undo step.
                            if (_showFilling == false)
                            {
                                // Если заливка только включается
                                if (_fillingColor.Equals(new Color()))
                                {
                                    // если цвет заливки не задан, задан прозрачный, то используем цвет заливки из цвета линии
                                    FillingColor = Color.FromArgb(100, LineColor);
                                }
                            }

                            _showFilling = newValue;
                        });

                    NotifyPropertyChanged(this, new PropertyChangedEventArgs("ShowFilling"));
                }
            }
        }

        [LCategory("Category_Basic")]
        [LDisplayName("Limit_Name_PointStyle")]
        [LDescription("Limit_Desc_PointStyle")]
        [SortIndex(11)]
        public PointStyleProperties PointStyle
        {
            get
            {
                lock (SyncObject) { return _pointStyle; }
            }

            set
            {
                lock (SyncObject)
                {
                    // Point styles are compared by reference, so assigning another instance with
                    // equal settings still counts as a change.
                    if (_pointStyle == value)
                    { return; }

                    UndoHelper.SetUndoProperty(
                        "PointStyle",
                        Strings.Limit_Name_PointStyle,
                        this,
                        _pointStyle,
                        value,
                        (newValue) =>
                        {
                            // The pen takes ownership of a newly assigned point style, and the
                            // PropertyChanged subscription is moved from the old instance to
                            // the new one.
                            if (_pointStyle != null)
                            {
                                _pointStyle.PropertyChanged -= new PropertyChangedEventHandler(OnPropertyChanged);
                            }
                            if (newValue != null)
                            {
                                newValue.Owner = this;
                                newValue.PropertyChanged += new PropertyChangedEventHandler(OnPropertyChanged);
                            }

                            _pointStyle = newValue;
                        });

                    NotifyPropertyChanged(this, new PropertyChangedEventArgs("PointStyle"));
                }
            }
        }

        [LCategory("Category_Limits")]
        [LDisplayName("Limit_Name_VisibleLimits")]
        [LDescription("Limit_Desc_VisibleLimits")]
        [TypeConverter(typeof(LBooleanConverter))]
        [SortIndex(13)]
        public bool VisibleLimits
        {
            get
            {
                lock (SyncObject) { return _visibleLimits; }
            }

            set
            {
                lock (SyncObject)
                {
                    if (_visibleLimits == value)
                    { return; }

                    // Only the flag is stored here. The limit lines themselves are held in
                    // _penLimits.
                    UndoHelper.SetUndoProperty(
                        "VisibleLimits",
                        Strings.Limit_Name_VisibleLimits,
                        this,
                        _visibleLimits,
                        value,
                        (newValue) =>
                        {
                            _visibleLimits = newValue;
                        });

                    NotifyPropertyChanged(this, new PropertyChangedEventArgs("VisibleLimits"));
                }
            }
        }

        /// <summary>
        /// Задаем рисование графика. По умолчанию рисуем исторические данные.
        /// </summary>
        [LCategory("Category_Basic")]
        [LDisplayName("Limit_Name_PenStyle")]
        [LDescription("Limit_Desc_PenStyle")]
        [TypeConverter(typeof(LEnumTypeConverter))]
        [DefaultValue(PenStyle.Line)]
        [SortIndex(0)]
        public PenStyle PenStyle
        {
            get
            {
                lock (SyncObject) { return _penStyle; }
            }

            set
            {
                lock (SyncObject)
                {
                    if (_penStyle == value)
                    { return; }

                    // Changing PenStyle also changes whether CompleteChart is editable; see
                    // GetPropertyReadOnlyState.
                    UndoHelper.SetUndoProperty(
                        "PenStyle",
                        Strings.Limit_Name_PenStyle,
                        this,
                        _penStyle,
                        value,
                        (newValue) =>
                        {
                            _penStyle = newValue;
                        });

                    NotifyPropertyChanged(this, new PropertyChangedEventArgs("PenStyle"));
                }
            }
        }

        /// <summary>
        /// Свойство определяет режим ограничения шкалы
        /// </summary>
        [LCategory("Category_ValueAxis")]
        [LDisplayName("LimitKind_Name")]
        [TypeConverter(typeof(LEnumTypeConverter))]
        [SortIndex(14)]
        [RefreshProperties(RefreshProperties.All)]
        public LimitMode LimitMode
        {
            get
            {
                lock (SyncObject) { return _limitMode; }
            }
            set
            {
                lock (SyncObject)
                {
                    // Any change of mode is refused while the constant limits are out of order
                    // (HiLimit <= LoLimit). This holds even when switching to a mode that does not
                    // use them. With the defaults 1 and -1 the check passes.
                    if (_limitMode == value)
                        return;

                    // верхний уровень должен быть больше нижнего уровня
                    if (_hiLimit <= _loLimit)
                    {
                        throw new ArgumentException(Strings.InvalidLimits);
                    }

                    UndoHelper.SetUndoProperty(
                        "LimitMode",
                        Strings.LimitKind_Name,
                        this,
                        _limitMode,
                        value,
                        (newValue) =>
                        {
                            _limitMode = newValue;
                        });

                    NotifyPropertyChanged(this, new PropertyChangedEventArgs("LimitMode"));
                }
            }
        }

        /// <summary>
        /// Свойство определяет тип ограничений для шкалы
        /// </summary>
        [LCategory("Category_ValueAxis")]
        [LDisplayName("LimitCustomizationKind_Name")]
        [LDescription("LimitCustomizationKind_Name_Description")]
        [SortIndex(15)]
        [RefreshProperties(RefreshProperties.All)]
        public LimitModeCustomization LimitModeCustomization
        {
            get
            {
                lock (SyncObject) { return _limitModeCustomization; }
            }
            set
            {
                // Unlike most setters here, this one takes no lock and checks IsReadOnly through
                // Constraints.CheckNotIsReadOnly before recording the change.
                if (_limitModeCustomization == value)
                    return;

                Constraints.CheckNotIsReadOnly(IsReadOnly);

                UndoHelper.SetUndoProperty(
                    "LimitModeCustomization",
                    Strings.LimitCustomizationKind_Name,
                    this,
                    _limitModeCustomization,
                    value,
                    (newValue) =>
                    {
                        // The lambda stores newValue, so undo and redo each restore their own
                        // value.
                        _limitModeCustomization = newValue;
                    });

                NotifyPropertyChanged(this, new PropertyChangedEventArgs("LimitModeCustomization"));
            }
        }

        #region HiLimit
        [LCategory("Category_ValueAxis")]
        [LDisplayName("Limit_Name_HiLimitScaleValue")]
        [LDescription("Limit_Desc_HiLimitScaleValue")]
        [SortIndex(16)]
        public double HiLimit
        {
            get
            {
                lock (SyncObject) { return _hiLimit; }
            }

            set
            {
                lock (SyncObject)
                {
                    // Order is checked against the current constant LoLimit before the range
                    // check. With LoLimit -1, HiLimit 0.5 is accepted, while -1 or -3 throws
                    // ArgumentException. To move both limits, set them so that HiLimit > LoLimit
                    // holds at every step: to go from (-1, 1) to (5, 10), set HiLimit 10 first,
                    // then LoLimit 5.
                    if (Math.Abs(_hiLimit - value) < Single.Epsilon)
                    { return; }

                    // верхний уровень должен быть больше нижнего уровня
                    if (value <= _loLimit)
                    {
                        throw new ArgumentException(Strings.InvalidLimits);
                    }

                    // Accepted values lie between MinLimitValue and MaxLimitValue, that is ±1e20.
                    Constraints.CheckBounds(value, MinLimitValue, MaxLimitValue, "value");

                    UndoHelper.SetUndoProperty(
                        "HiLimitValue",
                        Strings.HiLimit_Value_Name,
                        this,
                        _hiLimit,
                        value,
                        (newValue) =>
                        {
                            _hiLimit = newValue;
                        });


                    NotifyPropertyChanged(this, new PropertyChangedEventArgs("HiLimit"));
                }
            }
        }
        #endregion

        #region LoLimit
        [LCategory("Category_ValueAxis")]
        [LDisplayName("Limit_Name_LoLimitScaleValue")]
        [LDescription("Limit_Desc_LoLimitScaleValue")]
        [SortIndex(17)]
        public double LoLimit
        {
            get
            {
                lock (SyncObject) { return _loLimit; }
            }

            set
            {
                lock (SyncObject)
                {

                    // Mirror of HiLimit. With HiLimit 1, LoLimit 0.9 is accepted, while 1 or 2
                    // throws ArgumentException. Going down from (-1, 1) to (-10, -5) needs LoLimit
                    // -10 first, then HiLimit -5.
                    if (Math.Abs(_loLimit - value) < Single.Epsilon)
                    { return; }

                    // верхний уровень должен быть больше нижнего уровня
                    if (_hiLimit <= value)
                    {
                        throw new ArgumentException(Strings.InvalidLimits);
                    }

                    // The same ±1e20 range applies as for the high limit.
                    Constraints.CheckBounds(value, MinLimitValue, MaxLimitValue, "value");

                    UndoHelper.SetUndoProperty(
                        "LoLimitValue",
                        Strings.LoLimit_Value_Name,
                        this,
                        _loLimit,
                        value,
                        (newValue) =>
                        {
                            _loLimit = newValue;
                        });


                    NotifyPropertyChanged(this, new PropertyChangedEventArgs("LoLimit"));
                }
            }
        }
        #endregion

        #region HiLimitValue
        /// <summary>
        /// Возвращает значение для верхнего уровня шкалы
        /// </summary>
        [Browsable(false)]
        public double HiLimitValue
        {
            get
            {
                // Gives the effective upper limit. Only LimitMode.Customize uses configured
                // values: Constant gives HiLimit and Attribute gives the bound value. Any other
                // mode or customization value gives DefaultHiLimit, 1.0. For example, Customize
                // with Constant and HiLimit 50 yields 50, while any non-Customize mode yields 1.0.
                LimitMode mode = LimitMode;
                if (mode == LimitMode.Customize)
                {
                    switch (LimitModeCustomization)
                    {
                        case LimitModeCustomization.Constant:
                            return HiLimit;
                        case LimitModeCustomization.Attribute: return BindedHiLimitValue;
                    }
                }
                return DefaultHiLimit;
            }
            set
            {
                // Outside Customize mode, or with a customization other than Constant or
                // Attribute, the assignment is ignored without an error.
                LimitMode mode = LimitMode;
                if (mode == LimitMode.Customize)
                {
                    switch (LimitModeCustomization)
                    {
                        case LimitModeCustomization.Constant: HiLimit = value; break;
                        case LimitModeCustomization.Attribute: BindedHiLimitValue = value; break;
                    }
                }
            }
        }
        /// <summary>
        /// Свойство устанавливает и запрашивает высоту верхего уровня, если она привязана
        /// </summary>
        [Browsable(false)]
        private double BindedHiLimitValue
        {
            get
            {
                // Falls back to 1.0 when no bound value is connected, which is the case before
                // AdvisePenBindings and after UnadvisePenBindings. Outside design time it also
                // falls back when the value's quality is not good; at design time a value of any
                // quality is used. The design-time check reads Owner, so an owner is needed once a
                // bound value exists.
                if (_hiLimitBoundValue == null)
                    return DefaultHiLimit;
                // определяем имеет ли смысл передавать высоту
                AttributeValue val = _hiLimitBoundValue.GetValue();
                if (!QualityUtilities.IsGoodQuality(val.Quality) && !Owner.IsDesigntime)
                    return DefaultHiLimit;
                return val.AsDouble;
            }
            set
            {

                // Writing needs a connected bound value. The new height must exceed the current
                // effective bound low limit, which may itself be the fallback -1.0, and it must
                // lie within ±1e20. Only then is it written through the bound value.
                if (_hiLimitBoundValue == null)
                    throw new ArgumentException(string.Format(Strings.InvalidHiLimitsBindings, Name));
                
                if (value <= BindedLoLimitValue)
                    throw new ArgumentException(Strings.InvalidLimits);

                Constraints.CheckBounds(value, MinLimitValue, MaxLimitValue, "value");
                // устанавливаем высоту
                _hiLimitBoundValue.SetValue(new AttributeValue(value));
            }
        }
        #endregion

        #region LoLimitValue
        /// <summary>
        /// Возвращает значение для нижнего обрезания
        /// </summary>
        [Browsable(false)]
        public double LoLimitValue
        {
            get
            {
                // Mirror of HiLimitValue with the fallback DefaultLoLimit, -1.0. For example,
                // Customize with Attribute and no connected bound value yields -1.0.
                LimitMode mode = LimitMode;
                if (mode == LimitMode.Customize)
                {
                    switch (LimitModeCustomization)
                    {
                        case LimitModeCustomization.Constant: return LoLimit;
                        case LimitModeCustomization.Attribute: return BindedLoLimitValue;
                    }
                }
                return DefaultLoLimit;
            }
            set
            {
                LimitMode mode = LimitMode;
                // As with HiLimitValue, assignments outside Customize with Constant or Attribute
                // have no effect.
                if (mode == LimitMode.Customize)
                {
                    switch (LimitModeCustomization)
                    {
                        case LimitModeCustomization.Constant: LoLimit = value;
                            break;
                        case LimitModeCustomization.Attribute: BindedLoLimitValue = value; break;
                    }
                }
            }
        }
        /// <summary>
        /// Свойство устанавливает и запрашивает высоту нижнего уровня, если она привязана
        /// </summary>
        [Browsable(false)]
        private double BindedLoLimitValue
        {
            get
            {
                // Falls back to -1.0 in the same cases as BindedHiLimitValue: no connected value,
                // or bad quality outside design time.
                if (_loLimitBoundValue == null)
                    return DefaultLoLimit;
                // определяем имеет ли смысл передавать высоту
                AttributeValue val = _loLimitBoundValue.GetValue();
                if (!QualityUtilities.IsGoodQuality(val.Quality) && !Owner.IsDesigntime)
                    return DefaultLoLimit;
                return val.AsDouble;
            }
            set
            {

                // Mirror of BindedHiLimitValue's setter, checked against the effective bound high
                // limit. With a bound high of 10, a low of 9.5 is accepted and a low of 10 is
                // refused.
                if (_loLimitBoundValue == null)
                    throw new ArgumentException(string.Format(Strings.InvalidLoLimitsBindings, Name));

                if (BindedHiLimitValue <= value)
                    throw new ArgumentException(Strings.InvalidLimits);

                Constraints.CheckBounds(value, MinLimitValue, MaxLimitValue, "value");
                // устанавливаем высоту
                _loLimitBoundValue.SetValue(new AttributeValue(value));
            }
        }

        #endregion

        #region LoLimitBinderToAttribute
        /// <summary>
        /// Свойство устанавливает/запрашивает привязку значения для нижней границы шкалы
        /// </summary>
        [LCategory("Category_ValueAxis")]
        [LDisplayName("LimitCustomizationKind_Name_LoLimitBinder")]
        [SortIndex(19)]
        [Editor(typeof(AttributeBinderEditor), typeof(UITypeEditor))]
        public ObjectBinder LoLimitBinderToAttribute
        {
            get
            {
                return _loLimitBinderToAttribute;
            }
            set
            {
                // Binders are compared by reference. The new binder is only stored here;
                // _loLimitBoundValue is replaced once AdvisePenBindings connects binders again.
                if (_loLimitBinderToAttribute == value)
                    return;

                Constraints.CheckNotIsReadOnly(IsReadOnly);

                UndoHelper.SetUndoProperty(
                    "LoLimitBinderToAttribute",
                    Strings.LimitCustomizationKind_Name_LoLimitBinder,
                    this,
                    _loLimitBinderToAttribute,
                    value,
                    (newValue) =>
                    {
                        // The notification name "LoLimitBinder" does not match the property name.
                        _loLimitBinderToAttribute = newValue;
                    });

                NotifyPropertyChanged(this, new PropertyChangedEventArgs("LoLimitBinder"));
            }
        }
        #endregion

        #region HiLimitBinderToAttribute
        /// <summary>
        /// Свойство устанавливает/запрашивает привязку значения для верхней границы шкалы
        /// </summary>
        [LCategory("Category_ValueAxis")]
        [LDisplayName("LimitCustomizationKind_Name_HiLimitBinder")]
        [SortIndex(18)]
        [Editor(typeof(AttributeBinderEditor), typeof(UITypeEditor))]
        public ObjectBinder HiLimitBinderToAttribute
        {
            get
            {
                return _hiLimitBinderToAttribute;
            }
            set
            {
                // Same as LoLimitBinderToAttribute: stored only, connected later by
                // ConnectToBindManager, and announced under the name "HiLimitBinder".
                if (_hiLimitBinderToAttribute == value)
                    return;

                Constraints.CheckNotIsReadOnly(IsReadOnly);

                UndoHelper.SetUndoProperty(
                    "HiLimitBinderToAttribute",
                    Strings.LimitCustomizationKind_Name_HiLimitBinder,
                    this,
                    _hiLimitBinderToAttribute,
                    value,
                    (newValue) =>
                    {
                        _hiLimitBinderToAttribute = newValue;
                    });

                NotifyPropertyChanged(this, new PropertyChangedEventArgs("HiLimitBinder"));
            }
        }
        #endregion

        #region HiLimitScale1
        [LCategory("Category_ValueAxis")]
        [LDisplayName("Limit_Name_HiLimitScaleValue")]
        [LDescription("Limit_Desc_HiLimitScaleValue")]
        [SortIndex(14)]
        [Browsable(false)]
        public LimitScale HiLimitScale1
        {
            get
            {
                lock (SyncObject) { return _hiLimitScale; }
            }

            set
            {
                lock (SyncObject)
                {
                    // Scales are compared by reference. The lambda moves the PropertyChanged
                    // subscription from the old scale to the new one, so only the current scale
                    // forwards its changes. Browsable(false) hides this property from the property
                    // grid.
                    if (_hiLimitScale == value)
                    { return; }

                    UndoHelper.SetUndoProperty(
                        "HiLimitScale",
                        Strings.Limit_Name_HiLimitScaleValue,
                        this,
                        _hiLimitScale,
                        value,
                        (newValue) =>
                        {
                            if (_hiLimitScale != null)
                            {
                                _hiLimitScale.PropertyChanged -= new PropertyChangedEventHandler(OnPropertyChanged);
                            }
                            if (newValue != null)
                            {
                                newValue.PropertyChanged += new PropertyChangedEventHandler(OnPropertyChanged);
                            }
                            _hiLimitScale = newValue;
                        });

                    NotifyPropertyChanged(this, new PropertyChangedEventArgs("HiLimitScale"));
                }
            }
        }
        #endregion

        #region LoLimitScale1
        [LCategory("Category_ValueAxis")]
        [LDisplayName("Limit_Name_LoLimitScaleValue")]
        [LDescription("Limit_Desc_LoLimitScaleValue")]
        [SortIndex(15)]
        [Browsable(false)]
        public LimitScale LoLimitScale1
        {
            get
            {
                lock (SyncObject) { return _loLimitScale; }
            }

            set
            {
                lock (SyncObject)
                {
                    // Same subscription hand-over as HiLimitScale1, applied to the low scale.
                    if (_loLimitScale == value)
                    { return; }

                    UndoHelper.SetUndoProperty(
                        "LoLimitScale",
                        Strings.Limit_Name_LoLimitScaleValue,
                        this,
                        _loLimitScale,
                        value,
                        (newValue) =>
                        {
                            if (_loLimitScale != null)
                            {
                                _loLimitScale.PropertyChanged -= new PropertyChangedEventHandler(OnPropertyChanged);
                            }
                            if (newValue != null)
                            {
                                newValue.PropertyChanged += new PropertyChangedEventHandler(OnPropertyChanged);
                            }
                            _loLimitScale = newValue;
                        });

                    NotifyPropertyChanged(this, new PropertyChangedEventArgs("LoLimitScale"));
                }
            }
        }
        #endregion
        #region Limits
        /// <summary>
        /// Привязки уровней
        /// </summary>
        /// <remarks>Отображается в PropertyGrid</remarks>
        [LCategory("Category_Limits")]
        [LDisplayName("Property_Pen_LimitBindings")]
        [LDescription("Description_Pen_LimitBindings")]
        [Editor(typeof(LimitBindingSetEditor), typeof(UITypeEditor))]
        [SortIndex(12)]
        public PenLimitBindingsCollection PenLimitBindings
        {
            get
            {
                // Has no setter. The collection is built over _penLimits in InitializeLimits,
                // OnDeserialization and Clone.
                return _penLimitBindings;
            }
        }
        /// <summary>
        /// Преконфигурированные линии уровней
        /// </summary>
        /// <remarks>Отображается в PropertyGrid</remarks>
        [LCategory("Category_Limits")]
        [LDisplayName("Limit_Name_HighScaleLimit")]
        [LDescription("Limit_Desc_HighScaleLimit")]
        [SortIndex(16)]
        public LineStyle HighScaleLimit
        {
            get
            {
                // Returns the LineStyle object held by the stored limit rather than a copy, so the
                // property grid edits it in place. Its Owner is this pen, and its default color is
                // blue.
                return _penLimits[LimitType.HighScaleLimit].LineStyle;
            }
        }
        [LCategory("Category_Limits")]
        [LDisplayName("Limit_Name_HighAlarmLimit")]
        [LDescription("Limit_Desc_HighScaleLimit")]
        [SortIndex(17)]
        public LineStyle HighAlarmLimit
        {
            get
            {
                // Same pattern for the high alarm limit, which is red by default.
                return _penLimits[LimitType.HighAlarmLimit].LineStyle;
            }
        }
        [LCategory("Category_Limits")]
        [LDisplayName("Limit_Name_HighWarningLimit")]
        [LDescription("Limit_Desc_HighScaleLimit")]
        [SortIndex(18)]
        public LineStyle HighWarningLimit
        {
            get
            {
                // Same pattern for the high warning limit, which is yellow by default.
                return _penLimits[LimitType.HighWarningLimit].LineStyle;
            }
        }

        [LCategory("Category_Limits")]
        [LDisplayName("Limit_Name_LowWarningLimit")]
        [LDescription("Limit_Desc_HighScaleLimit")]
        [SortIndex(19)]
        public LineStyle LowWarningLimit
        {
            get
            {
                // Same pattern for the low warning limit, which is yellow by default.
                return _penLimits[LimitType.LowWarningLimit].LineStyle;
            }
        }

        [LCategory("Category_Limits")]
        [LDisplayName("Limit_Name_LowAlarmLimit")]
        [LDescription("Limit_Desc_HighScaleLimit")]
        [SortIndex(20)]
        public LineStyle LowAlarmLimit
        {
            get
            {
                // Same pattern for the low alarm limit, which is red by default.
                return _penLimits[LimitType.LowAlarmLimit].LineStyle;
            }
        }

        [LCategory("Category_Limits")]
        [LDisplayName("Limit_Name_LowScaleLimit")]
        [LDescription("Limit_Desc_HighScaleLimit")]
        [SortIndex(21)]
        public LineStyle LowScaleLimit
        {
            get
            {
                // Same pattern for the low scale limit, which is blue by default.
                return _penLimits[LimitType.LowScaleLimit].LineStyle;
            }
        }

        #endregion

        #endregion

        #region ScriptModule Properties

        /// <summary>
        /// Gets the script module.
        /// </summary>
        /// <value>The script module.</value>
        [Browsable(true)]
        [LCategory("Category_Basic")]
        [LDisplayName("PenTrend_Script")]
        [TypeConverter(typeof(ScriptModuleConverter))]
        [LDescription("PenTrend_Script")]
        [Editor(typeof(ScriptModuleEditor), typeof(UITypeEditor))]
        [SortIndex(22)]
        public ScriptModule ScriptModule
        {
            get
            {
                // The module belongs to the owning trend. Reading it on a pen without an owner
                // throws NullReferenceException.
                return Owner.ScriptModule;
            }
        }

        #endregion

        #region ShowProgress Block
        /// <summary>
        /// Показывать или нет прогресс чтения данных.
        /// </summary>
        [LCategory("Category_Progress")]
        [LDisplayName("PenTrend_Property_ShowProgress")]
        [LDescription("PenTrend_Description_ShowProgress")]
        [SortIndex(23)]
        public bool ShowProgress
        {
            get
            {
                lock (SyncObject) { return m_showProgress; }
            }

            set
            {
                lock (SyncObject)
                {
                    if (m_showProgress == value)
                    { return; }

                    // The flag is stored through the undo lambda and announced; the progress
                    // objects are built separately by SetProgressHostControl.
                    UndoHelper.SetUndoProperty(
                        "ShowProgress",
                        Strings.PenTrend_Property_ShowProgress,
                        this,
                        m_showProgress,
                        value,
                        (newValue) =>
                        {
                            m_showProgress = newValue;
                        });

                    NotifyPropertyChanged(this, new PropertyChangedEventArgs("ShowProgress"));
                }
            }
        }
        #endregion

        #region ProgressOpacity Block
        /// <summary>
        /// Получает или задает прозрачность прогресса чтения данных.
        /// </summary>
        [Browsable(true)]
        [LCategory("Category_Progress")]
        [LDisplayName("PenTrend_Property_ProgressOpacity")]
        [LDescription("PenTrend_Description_ProgressOpacity")]
        [SortIndex(24)]
        public int ProgressOpacity
        {
            get
            {
                lock (SyncObject) { return m_progressOpacity; }
            }

            set
            {
                lock (SyncObject)
                {
                    if (m_progressOpacity == value)
                    { return; }

                    // Opacity is checked against 0..100 after the equality test. The lambda also
                    // pushes the new value to a live progress indicator, so the change shows
                    // without recreating it.
                    Constraints.CheckBounds(value, 0, 100, "value");

                    UndoHelper.SetUndoProperty(
                        "ProgressOpacity",
                        Strings.PenTrend_Property_ProgressOpacity,
                        this,
                        m_progressOpacity,
                        value,
                        (newValue) =>
                        {
                            m_progressOpacity = newValue;
                            if (progress != null)
                            {
                                progress.Opacity = m_progressOpacity;
                            }
                        });

                    NotifyPropertyChanged(this, new PropertyChangedEventArgs("ProgressOpacity"));
                }
            }
        }
        #endregion
        #region ProgressDelay Block
        /// <summary>
        /// Получает или задает задержку загадывания прогресса чтения данных.
        /// </summary>
        [Browsable(true)]
        [LCategory("Category_Progress")]
        [LDisplayName("PenTrend_Property_ProgressDelay")]
        [LDescription("PenTrend_Description_ProgressDelay")]
        [SortIndex(25)]
        public int ProgressDelay
        {
            get
            {
                return m_progressDelay;
            }

            set
            {
                lock (SyncObject)
                {
                    if (m_progressDelay == value)
                    { return; }

                    // The delay is held in 0..100000, the same range OnDeserialization enforces.
                    // The lambda also updates a live OperationProgressManager.
                    Constraints.CheckBounds(value, 0, 100000, "value");

                    UndoHelper.SetUndoProperty(
                        "ProgressDelay",
                        Strings.PenTrend_Property_ProgressDelay,
                        this,
                        m_progressDelay,
                        value,
                        (newValue) =>
                        {
                            m_progressDelay = newValue;
                            if (progressManager != null) { progressManager.Delay = m_progressDelay; }
                        });

                    NotifyPropertyChanged(this, new PropertyChangedEventArgs("ProgressDelay"));
                }
            }
        }
        #endregion

        #region IList Properties
        /// <summary>
        /// Полученные данные.
        /// </summary>
        [Browsable(false)]
        public IList<AttributeValue> Data
        {
            get
            {
                // Returns the list last passed to OnDataReceived, as the same reference rather
                // than a copy. Before that it is the empty list set at construction or
                // deserialization.
                return m_data;
            }
        }
        #endregion

        #region ForScript Members
        internal AlgorithmUserScript UpdateScript
        {
            get
            {
                // The first access creates the script and registers its handler in the owner's
                // script module. Later accesses only refresh Client, default name and event name,
                // so a renamed pen or a new owner is picked up. The handler text is rewritten only
                // by UpdateScriptModule.
                if (m_updateScript == null)
                {
                    m_updateScript = new AlgorithmUserScript() { Client = Owner };
                    m_updateScript.SetDefaultName(Name);
                    m_updateScript.PropertyName = CreatEventUniqueName(m_eventSourceId);
                    UpdateScriptModule();
                }
                else
                {
                    m_updateScript.Client = Owner;
                    m_updateScript.SetDefaultName(Name);
                    m_updateScript.PropertyName = CreatEventUniqueName(m_eventSourceId);
                }
                return m_updateScript;
            }
        }
        #endregion
        #region Properties (Internal)
        /// <summary>
        /// Время последнего получения данных.
        /// </summary>
        internal DateTime LastReceiveDataTime
        {
            // Set in UTC by OnDataReceived. It stays default(DateTime) until data first arrives.
            get;
            private set;
        }
        #endregion
        #region Methods (Public)
        /// <summary>
        /// Очищает кеш.
        /// </summary>
        public void ClearCache()
        {
            // The delegate is copied to a local first, so a handler removed on another thread
            // between the null check and the call cannot leave a null to invoke. The pen itself
            // keeps m_data; clearing is left to the subscribers.
            EventHandler h = ClearedCache;
            if (h != null)
                h(this, EventArgs.Empty);
        }
        #endregion
        #region Methods (Internal)
        internal object GetEventSourceInstance(string itemName)
        {
            // Answers only to the name CreatEventUniqueName builds from this pen's id; any other
            // name gives null.
            if (itemName != CreatEventUniqueName(m_eventSourceId))
                return null;
            return this;
        }

        internal void UpdateScriptModule()
        {
            if (m_updateScript == null)
            {
                return;
            }

            // Both names are derived from the id. The event source is "DataReceived_" followed by
            // 32 hex digits, and the handler method is "On" plus that same string.
            string propertyName = CreatEventUniqueName(m_eventSourceId);
            string methodName = "On" + propertyName;
            // The owner's module must be an EventsBasedScriptModule, otherwise the cast throws
            // InvalidCastException. A pen without an owner throws NullReferenceException here.
            EventsBasedScriptModule scriptModule = (EventsBasedScriptModule)Owner.ScriptModule;

            // The event source and handler are added only when missing, so repeated calls do not
            // duplicate them. The handler body is replaced on every call with the text generated
            // from the current update script.
            if (!scriptModule.ContainsEventSource(propertyName))
            {
                scriptModule.AddEventSource(propertyName, this.GetType());
            }
            if (!scriptModule.ContainsEventHandler(propertyName, "DataReceived", methodName))
            {
                scriptModule.AddEventHandler(propertyName, "DataReceived", methodName);
            }

            // The generated script text is passed on unchanged.
            StringBuilder strScript = new StringBuilder();
            strScript.Append(m_updateScript.GenerateScript());

            scriptModule.SetEventHandlerScript(propertyName, "DataReceived", methodName, strScript.ToString());
        }

        internal void RemoveEventSource()
        {
            // A pen without an update script registered nothing, so it returns at once. Otherwise
            // the event source named from this pen's id is removed from the owner's module.
            if (m_updateScript == null)
            {
                return;
            }
            string propertyName = CreatEventUniqueName(m_eventSourceId);
            ((EventsBasedScriptModule)Owner.ScriptModule).RemoveEventSource(propertyName);
        }

        /// <summary>
        /// Вызывает событие загрузки данных. В дополнительных операциях не требуется.
        /// </summary>
        internal void OnDataReceiving()
        {
            // Starts the progress display for a read. Without a host set by
            // SetProgressHostControl, this does nothing.
            if (progressHost != null)
            { progressHost.ReadData(); }
        }

        /// <summary>
        /// Вызывает событие с новыми данными
        /// </summary>
        internal void OnDataReceived(List<AttributeValue> data)
        {
            // Order matters here: timestamp first, then the progress host is told the read ended,
            // then the list is stored, and only then is DataReceived raised. Handlers, including
            // the script handler registered under DataReceived, therefore see the new Data.
            LastReceiveDataTime = DateTime.UtcNow;

            if (progressHost != null)
            {
                progressHost.RecivedData();
            }

            // The list is stored by reference and replaces the previous one. No copy is made, so
            // later changes by the caller show through Data.
            m_data = data;

            // Local copy of the delegate, for the same reason as in ClearCache.
            EventHandler h = DataReceived;
            if (h != null) { h(this, EventArgs.Empty); }
        }

        /// <summary>
        /// Задает контрол, который должен показывать прогресс чтения данных.
        /// </summary>
        /// <param name="hostControl">Контрол, который должен показывать прогресс чтения данных.</param>
        internal void SetProgressHostControl(Dundas.Charting.WinControl.Chart hostControl)
        {
            // Old progress objects are released before new ones are made, so the pen holds at most
            // one set. A null control leaves the pen without a progress display.
            DisposeProgress();
            CreateProgress(hostControl);
        }
        #endregion
        #region Methods (Private)
        #region Binding Members
        /// <summary>
        /// Привязывает элемент к серверу Historical Data AE Service.
        /// </summary>
        private void ConnectToBindManager()
        {
            // выполняем привязку для нижнего уровня, если он привязан 
            if (_loLimitBinderToAttribute != null)
            {
                // An existing bound value is dropped after disconnecting the binder, so repeated
                // AdvisePenBindings calls do not stack connections. The newly returned bound value
                // is what BindedLoLimitValue reads.
                if (_loLimitBoundValue != null)
                {
                    _loLimitBinderToAttribute.DisconnectFromBindManager(Owner);
                    _loLimitBoundValue = null;
                }
                _loLimitBoundValue = _loLimitBinderToAttribute.ConnectToBindManager(Owner);
            }
            // выполняем привязку для верхнего уровня, если он привязан 
            if (_hiLimitBinderToAttribute != null)
            {
                // Same reconnect sequence for the high limit; BindedHiLimitValue reads the result.
                if (_hiLimitBoundValue != null)
                {
                    _hiLimitBinderToAttribute.DisconnectFromBindManager(Owner);
                    _hiLimitBoundValue = null;
                }
                _hiLimitBoundValue = _hiLimitBinderToAttribute.ConnectToBindManager(Owner);
            }
            
             // Same sequence for the coefficient binder. The result is read by GetCoefficientValue
             // only in Binding mode.
             if (CoefficientBind != null)
            {
                if (m_coefficientBoundedValue != null)
                {
                    CoefficientBind.DisconnectFromBindManager(Owner);
                    m_coefficientBoundedValue = null;
                }
                m_coefficientBoundedValue = CoefficientBind.ConnectToBindManager(Owner);
            }
        }


        /// <summary>
        /// Отвязывает элемент от сервера Historical Data AE Service.
        /// </summary>
        private void DisconnectFromBindManager()
        {
            // Each binder that is set is disconnected from the owner's bind manager, and then all
            // three bound values are cleared. Afterwards the bound limit values fall back to ±1.0,
            // and GetCoefficientValue in Binding mode returns 1.
            if (_loLimitBinderToAttribute != null)
                _loLimitBinderToAttribute.DisconnectFromBindManager(Owner);
            if (_hiLimitBinderToAttribute != null)
                _hiLimitBinderToAttribute.DisconnectFromBindManager(Owner);
            if (_coefficientBind != null)
                _coefficientBind.DisconnectFromBindManager(Owner);

            // A chained assignment nulls all three fields at once, including those whose binders
            // were null.
            _loLimitBoundValue = _hiLimitBoundValue = m_coefficientBoundedValue = null;
        }
        #endregion
        #region Progress Block
        /// <summary>
        /// Создает все необходимое для показа прогресса чтения данных.
        /// </summary>
        /// <param name="hostControl">Контрол, на котором показывается прогресс чтения данных.</param>
        private void CreateProgress(Dundas.Charting.WinControl.Chart hostControl)
        {
            // A null control creates nothing and leaves all three progress fields null.
            if (hostControl == null)
            { return; }

            progressHost = new AnaliticalChartPenAsyncReadProgressHost(this, hostControl);
            // The indicator takes the pen's name and current line color once. Later LineColor
            // changes do not reach an existing indicator, while ProgressOpacity and ProgressDelay
            // changes do.
            progress = new LinesOnCircleProgress(Name, _lineColor, ProgressOpacity);
            progressManager = new OperationProgressManager(progressHost, progress) { Delay = ProgressDelay };
        }

        /// <summary>
        /// Освобождает пренадлежащие этой кривой ресурсы отображения прогресса чтения данных.
        /// </summary>
        private void DisposeProgress()
        {
            // The manager is disposed before the host it was created with. The indicator field is
            // only set to null.
            if (progressManager != null) { progressManager.Dispose(); }
            progressManager = null;

            if (progressHost != null) { progressHost.Dispose(); }
            progressHost = null;

            progress = null;
        }
        #endregion
        private void InitializeLimits()
        {
            // Creates a PenLimit for every LimitType from HighScaleLimit to LowScaleLimit, each
            // with a binding that knows its own type. Each limit is subscribed for property and
            // binding changes as soon as it is stored.
            for (LimitType type = LimitType.HighScaleLimit; type <= LimitType.LowScaleLimit; ++type)
            {
                PenLimit penLimit = new PenLimit()
                {
                    LimitBinding = new PenLimitBindingInfo() { LimitType = type }
                };
                _penLimits[type] = penLimit;
                _penLimits[type].PropertyChanged += new PropertyChangedEventHandler(OnPropertyChanged);
                _penLimits[type].LimitBinding.BindingChanged += new EventHandler(OnLimitBindingChanged);
            }
            /*
             *  Красно-желтые линенийки
             */
            _penLimits[LimitType.HighScaleLimit].LineStyle.Color = Color.Blue;
            // Default colors: scale limits are blue (set just above), alarm limits red and warning
            // limits yellow, the same for the high and low side.
            _penLimits[LimitType.HighAlarmLimit].LineStyle.Color = Color.Red;
            _penLimits[LimitType.HighWarningLimit].LineStyle.Color = Color.Yellow;
            _penLimits[LimitType.LowWarningLimit].LineStyle.Color = Color.Yellow;
            _penLimits[LimitType.LowAlarmLimit].LineStyle.Color = Color.Red;
            _penLimits[LimitType.LowScaleLimit].LineStyle.Color = Color.Blue;

            // A second pass makes every limit's line style report to this pen.
            for (LimitType t = LimitType.HighScaleLimit; t <= LimitType.LowScaleLimit; ++t)
            {
                _penLimits[t].LineStyle.Owner = this;
            }
            // The bindings collection is built only after every slot is filled, so it wraps the
            // complete set.
            _penLimitBindings = new PenLimitBindingsCollection(_penLimits, this);

            // The point style from the field initializer is subscribed and owned here;
            // OnDeserialization and Clone repeat this.
            _pointStyle.PropertyChanged += new PropertyChangedEventHandler(OnPropertyChanged);
            _pointStyle.Owner = this;

            // Both scales from the field initializers forward their changes to this pen.
            _hiLimitScale.PropertyChanged += new PropertyChangedEventHandler(OnPropertyChanged);
            _loLimitScale.PropertyChanged += new PropertyChangedEventHandler(OnPropertyChanged);

            // The starting line color comes from ColorProvider.Instance.GetNextColor rather than a
            // fixed default.
            _lineColor = ColorProvider.Instance.GetNextColor();
            // Data starts as an empty list with no reserved capacity.
            m_data = new List<AttributeValue>(0);

            // The id is created once here and then kept through serialization; only Copy replaces
            // it, and loading data without an id assigns one.
            m_eventSourceId = Guid.NewGuid();
        }

        private static string CreatEventUniqueName(Guid id)
        {
            // Guid.ToString() gives the 36-character form with four hyphens. Dropping them leaves
            // 32 hex digits, so the name is "DataReceived_" plus those digits, 45 characters in
            // all.
            return "DataReceived_" + id.ToString().Replace("-", "");
        }
        #endregion

        #region Другие методы
        /// <summary>
        /// Метод возвращает для PenTrend его коэффициент.
        /// если включено свойство CoefficientBindMode
        /// и привязка является правильной то в качестве коэффициента возращается занчение привязки
        /// </summary>
        public double GetCoefficientValue()
        {
            // Returns the constant Coefficient unless CoefficientBindMode is Binding. In that mode
            // a connected bound value is used, and without one the result is 1.
            ConstBindedValueMode mode = CoefficientBindMode;
            if (mode == ConstBindedValueMode.Binding)
            {
                if (m_coefficientBoundedValue != null)
                {
                    // The absolute value is used, so a bound -2.5 gives 2.5. A bound value within
                    // 1e-10 of zero is replaced by 1 and logged as a warning, so the result is
                    // never 0 in this branch.
                    double value = Math.Abs(m_coefficientBoundedValue.GetValue().AsDouble);
                    if (Math.Abs(value - 0) < 1e-10)
                    {
                        value = 1;
                        Log.Warnings.TraceInformation(Strings.CoefficientValueChanged, value);
                    }
                    return value;
                }
                else
                {
                    // Binding mode without a connected value, for example before AdvisePenBindings
                    // or after UnadvisePenBindings, gives 1.
                    return 1;
                }
            }
            else
            {
                // Outside Binding mode the constant from the Coefficient property is returned,
                // which its setter keeps in 1e-5..100000.
                return Coefficient;
            }
        }
        #endregion
    }
}
