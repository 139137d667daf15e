/*
 * Keeps an analytic chart model and a list of binding groups for one presentation, and stores each
 * in its own custom-object stream of the owning project item, keyed by two GUIDs. Both are loaded
 * lazily: the Chart and BindingGroups getters read their stream on first access and cache the
 * result, so a null field means "not loaded yet" and clearing it forces a reload. On entering
 * runtime a clone of the chart shadows the design-time chart, so runtime edits go to the clone.
 * Under a project serialization context only the GUIDs are serialized and the streams carry the
 * data; otherwise the chart and groups are written inline. Width and Height are range-checked and
 * reported through PropertyChanged.
 */
using Ralvatix.InterfaceProvider.Interfaces;
using Ralvatix.ObjectModel.Binding;
using Ralvatix.ObjectModel.PresentationManaging;
using Ralvatix.ObjectModel.ProjectManaging;
using Ralvatix.ObjectModel.TimeSeriesAnalysis.Interfaces;
using Ralvatix.ObjectModel.TimeSeriesAnalysis.Model;
using Ralvatix.ObjectModel.TimeSeriesAnalysis.Server;
using Ralvatix.ObjectModel.TimeSeriesAnalysis.UITypeEditors;
using Ralvatix.Tools;
using Ralvatix.Tools.Binding;
using Ralvatix.Tools.CustomSerialize;
using Ralvatix.Tools.DataSources;
using Ralvatix.Tools.TreeWalking;
using Ralvatix.Tools.Utilities;
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Design;
using System.Runtime.Serialization;
using System.Security.Permissions;


namespace Ralvatix.ObjectModel.TimeSeriesAnalysis.Chart
{
    [Serializable]
    [ValidParent(typeof(TaggedObject))]
    [Resources.LDisplayName("AnaliticalChartPresentationName")]
    public sealed partial class AnaliticalChartPresentation : Presentation, INotifyPropertyChanged, IChartPresentation
    {
        #region Private fields

        /// <summary>
        /// Written by Serialize; the custom deserializer reads the id and chart for version 1 or
        /// higher, adds the binding-groups id and list for version 2, and throws for anything above
        /// this value.
        /// </summary>
        private const int Version = 2;
        /// <summary>
        /// Width and Height setters reject 0 to 149 and anything from MaxSize up, so 150 to 4999 is
        /// accepted, 149 and 5000 throw, and negative values pass both checks.
        /// </summary>
        private const int MinSize = 150;
        private const int MaxSize = 5000;

        /// <summary>
        /// Design-time chart; null until assigned by a constructor or loaded on demand from the
        /// stream keyed by _id.
        /// </summary>
        private Model.AnalyticChart _chart;
        /// <summary>
        /// Clone taken when the item enters runtime; while set, the Chart getter returns it instead
        /// of _chart, and it is dropped on return to design time.
        /// </summary>
        private Model.AnalyticChart _runtimeChart;
        /// <summary>
        /// Null means not loaded; the BindingGroups getter fills it from the stream keyed by
        /// _bindingsCollectionId.
        /// </summary>
        private List<BindingGroup> _bindingGroups;

        /// <summary>
        /// Created on the first GetService request and cached, so it keeps the chart that Chart
        /// returned at that moment.
        /// </summary>
        private IBindingSourceValidationService _validationService;

        #endregion

        /// <summary>
        /// Initializes a new instance of the <see cref="AnaliticalChartPresentation"/> class.
        /// </summary>
        /// <param name="name">Presentation name.</param>
        public AnaliticalChartPresentation(string name) : base(name)
        {
            // A fresh key gives the new presentation its own chart stream.
            _id = Guid.NewGuid();
            // Assigning through the property subscribes the size-change handler as well.
            this.Chart = new Model.AnalyticChart(){Owner = this};
            _bindingGroups = new List<BindingGroup>();
            Chart.ResetBingingGroupsChanges();
        }

        /// <summary>
        /// Deserialization constructor.
        /// </summary>
        /// <param name="info">Serialization info.</param>
        /// <param name="context">Streaming context.</param>
        public AnaliticalChartPresentation(SerializationInfo info, StreamingContext context): base(info, context)
        {
            Constraints.ParameterNotNull(info, "info");

            _id = (Guid)info.GetValue("Id", typeof(Guid));
            // Under a project context the chart is not in the data; _chart stays null and the
            // Chart getter later loads it from the project item by _id.
            if (!(context.Context is ProjectSerializationContext))
            {
                Chart = (Model.AnalyticChart)info.GetValue("AnalyticChart", typeof(Model.AnalyticChart));
            }

            // Data without this key leaves the field at the fresh GUID from its initializer.
            if (SerializationUtilities.IsValueExists("BindingsCollectionId", info))
            {
                _bindingsCollectionId = (Guid)info.GetValue("BindingsCollectionId", typeof(Guid));
            }
        }

        /// <summary>
        /// CustumDeserializer constructor. 
        /// </summary>
        /// <param name="deserializer">Deserializer object.</param>
        public AnaliticalChartPresentation(ICustomDeserializer deserializer)
            : base(deserializer)
        {
            // The version comes first after the base data and decides which of the later fields
            // are present.
            int version = deserializer.ReadInt32();

            if (version >= 1)
            {
                _id = CustomSerializerHelper.ReadGuid(deserializer);
                if (!(deserializer.Context is ProjectSerializationContext))
                {
                    Chart = (Model.AnalyticChart)CustomSerializerHelper.ReadWithBinaryFormatter(deserializer);
                }
            }

            // Only version 2 carries the binding-groups key and list; for version 1 the key keeps
            // its initializer value.
            if(version == 2)
            {
                _bindingsCollectionId = CustomSerializerHelper.ReadGuid(deserializer);
                if (!(deserializer.Context is ProjectSerializationContext))
                {
                    _bindingGroups = (List<BindingGroup>)CustomSerializerHelper.ReadWithBinaryFormatter(deserializer);
                    // Each group is pointed at the chart read just above.
                    _bindingGroups.ForEach(bindingGroup => bindingGroup.Owner = _chart);
                }
            }

            // cannot load version greater than this class version
            if (version > Version)
            {
                // The check runs after reading, so newer data throws rather than loading
                // partially.
                throw new NotSupportedException();
            }
        }

        /// <summary>
        /// Create a control that can be used to show the presentation.
        /// </summary>
        /// <returns>The presentation control.</returns>
        public override IPresentationControl CreateControl(IWnd window)
        {
            // Falls back to 800 by 600 when there is no chart.
            var control = new AnaliticalChartPresentationControl(Chart != null ? new Size(Chart.Width, Chart.Height) : new Size(800, 600));

            control.Initialize(window);

            return control;
        }

        /// <summary>
        /// Entering runtime clones the chart into _runtimeChart, which then shadows _chart, so
        /// runtime changes leave the design-time model untouched; entering design time discards the
        /// clone.
        /// </summary>
        protected override void OnDesignModeChanging(ProjectItemState state)
        {
            base.OnDesignModeChanging(state);

            Model.AnalyticChart chart = Chart;

            if (chart != null)
            {
                if (state == ProjectItemState.DesignTime)
                {
                    _runtimeChart = null;
                }
                else if (state == ProjectItemState.Runtime)
                {
                    // Chart is read before cloning, so if a runtime clone already exists the new
                    // clone is taken from it.
                    _runtimeChart = (Model.AnalyticChart)chart.Clone();
                }
            }
        }

        /// <summary>
        /// After attaching to a project item, the loaded chart and groups are written into that
        /// item's streams; library presentations skip both writes.
        /// </summary>
        protected override void OnProjectItemChanged()
        {
            base.OnProjectItemChanged();

            if (ProjectItem != null)
            {
                if(_chart != null && !IsLibrary)
                {
                    SaveCustomObject(_id, Chart);
                }

                if(_bindingGroups != null && !IsLibrary)
                {
                    SaveBindingGroups();
                }
            }
        }

        protected override void OnProjectItemChanging(IProjectItem newProjectItem)
        {
            base.OnProjectItemChanging(newProjectItem);

            // Only on detaching (new item is null); the data is pulled into memory before its
            // streams are removed.
            if (ProjectItem != null && newProjectItem == null)
            {
                // Chart loads from the old item's stream if needed, so the chart survives the
                // stream removal below; marking it dirty makes the next project save write it
                // again.
                _chart = Chart;
                if (_chart != null)
                {
                    _chart.IsDirty = true;
                }

                if(!IsLibrary)
                {
                    RemoveCustomObjectStream(_id);
                }

                // BindingGroups may load the list from the stream here, just before that stream is
                // removed, keeping the groups in memory.
                if(!IsLibrary && BindingGroups != null)
                {
                    RemoveCustomObjectStream(_bindingsCollectionId);
                }
            }
        }

        protected override void OnCompleteSaving(ProjectManaging.SerializationType savingType)
        {
            base.OnCompleteSaving(savingType);

            // Only project saves write the streams; the chart needs to be dirty and non-library,
            // while the groups are written whenever the list is non-empty.
            if(savingType == ProjectManaging.SerializationType.Project)
            {
                if(_chart != null && _chart.IsDirty && !IsLibrary)
                {
                    SaveCustomObject(_id, _chart);
                }

                if(_bindingGroups != null && _bindingGroups.Count > 0)
                {
                    SaveBindingGroups();
                    // Clears dirty flags on the chart's binding collection after the groups are
                    // written.
                    Bindings.SetDirtyRecursive(false);
                }
            }
        }

        protected override Presentation CloneWithContext(CloneContext context)
        {
            AnaliticalChartPresentation presentation = (AnaliticalChartPresentation) base.CloneWithContext(context);

            // New keys keep the clone's streams apart from the original's; clearing
            // PropertyChanged stops the original's subscribers from hearing the clone.
            presentation._id = Guid.NewGuid();
            presentation._bindingsCollectionId = Guid.NewGuid();
            presentation.PropertyChanged = null;

            // The setter hooks the cloned chart's size event to the new presentation's handler.
            presentation.Chart = (Model.AnalyticChart)Chart.Clone();
            presentation._chart.Owner = presentation;
            presentation._chart.ResetBingingGroupsChanges();

            // BindingGroups may first load the original's list; each group is cloned and re-owned
            // by the cloned chart.
            presentation._bindingGroups = BindingGroups.ConvertAll(group => (BindingGroup)group.Clone());
            presentation._bindingGroups.ForEach(group => group.Owner = presentation._chart);

            return presentation;
        }

        /// <summary>
        /// Writes this chart and its groups through the target item's persistence service, throwing
        /// ObjectModelException if the item offers none.
        /// </summary>
        protected override void ConvertToLibraryObject(Presentation prototype, IProjectItem targetProjectItem)
        {
            Model.AnalyticChart chart = Chart;

            IProjectItemPersistenceService persistenceService = (IProjectItemPersistenceService)targetProjectItem.GetService(typeof(IProjectItemPersistenceService));
            if(persistenceService == null)
            {
                throw new ObjectModelException(Tools.Utilities.StringUtilities.Format(Resources.Strings.ServiceNotSupported,
                    typeof(IProjectItemPersistenceService)));
            }

            LocatorWithContextBag collection = new LocatorWithContextBag();
            chart.GetLocators(collection);

            LocatorWithContextBag prototypeCollection = new LocatorWithContextBag();
            ((AnaliticalChartPresentation)prototype).Chart.GetLocators(prototypeCollection);

            // Locators of this chart and the prototype's chart are paired by position, so both
            // charts must yield them in the same order; each absolute tree-node locator of the
            // prototype is made relative to its context and replaces the matching locator in this
            // chart's pen.
            for (int i = 0; i < collection.Count; i++)
            {
                Locator l = prototypeCollection.GetLocatorByPosition(i);
                if(l.PathType != PathType.Relative && l is IObjectTreeNodeLocator)
                {
                    l = l.ConvertToRelativeAndCheckResult(prototypeCollection.GetContextByPosition(i));
                    ((Model.Pen)collection.GetContextByPosition(i)).ReplaceLocator(collection.GetLocatorByPosition(i), l);
                }
            }

            // Saved under _id, the same key LoadChart reads, so the library copy loads like any
            // other.
            persistenceService.SaveCustomObject(_id, chart);
            
            //SaveBindings
            if(_bindingGroups != null && _bindingGroups.Count > 0)
            {
                persistenceService.SaveCustomObject(_bindingsCollectionId, _bindingGroups);
            }
        }
        #region Methods

        /// <summary>
        /// Enforces the size of the presentation.
        /// </summary>
        /// <param name="size">The size.</param>
        public override void EnforceSize(Size size)
        {
            // Size enforcement is delegated entirely to the chart.
            if (Chart != null)
            {
                Chart.EnforceSize(size);
            }
        }

        /// <summary>
        /// Mirrors the deserialization constructor: the chart is omitted under a project context,
        /// and the binding-groups key is always written while the groups themselves are not written
        /// on this path.
        /// </summary>
        [SecurityPermissionAttribute(SecurityAction.Demand, SerializationFormatter = true)]
        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            Constraints.ParameterNotNull(info, "info");

            base.GetObjectData(info, context);

            info.AddValue("Id", _id);
            if (!(context.Context is ProjectSerializationContext))
            {
                info.AddValue("AnalyticChart", Chart);
            }
            info.AddValue("BindingsCollectionId", _bindingsCollectionId);
        }

        /// <summary>
        /// Field order must match the ICustomDeserializer constructor: base data, version, id,
        /// chart unless in a project context, groups key, groups unless in a project context.
        /// </summary>
        public override void Serialize(ICustomSerializer serializer)
        {
            base.Serialize(serializer);
            serializer.Write(Version);

            CustomSerializerHelper.WriteGuid(serializer, _id);
            if (!(serializer.Context is ProjectSerializationContext))
            {
                CustomSerializerHelper.WriteWithBinaryFormatter(serializer, Chart);
            }

            //Serialize bindingsGroupsObjectId
            CustomSerializerHelper.WriteGuid(serializer, _bindingsCollectionId);
            if (!(serializer.Context is ProjectSerializationContext))
            {
                CustomSerializerHelper.WriteWithBinaryFormatter(serializer, BindingGroups);
            }
        }

        /// <summary>
        /// Trend providing is answered by the chart's own services, data sources and parameters by
        /// the chart itself, and binding validation by a service cached on first request.
        /// </summary>
        public override object GetService(Type serviceType)
        {
            if (serviceType == typeof(ITrendProvider))
            {
                return Chart.GetService(serviceType);
            }
            else if(serviceType == typeof(IProjectItemBoundObject))
            {
                return this;
            }
            else if (serviceType == typeof(IChartPresentation))
            {
                return this;
            }
            else if(serviceType == typeof(IDataSourcesAndParametersRuntimeProvider))
            {
                return Chart;
            }
            else if(serviceType == typeof(IBindingSourceValidationService))
            {
                return _validationService ?? (_validationService = new BindingSourceValidationService(Chart));
            }
            else
            {
                return base.GetService(serviceType);
            }
        }

        #endregion

        #region INotifyPropertyChanged implementation

        /// <summary>
        /// Occurs when the value of a property changes.
        /// </summary>
        [field: NonSerialized]
        public event PropertyChangedEventHandler PropertyChanged;

        #endregion

        /// <summary>
        /// Accepts the visitor.
        /// </summary>
        /// <param name="visitor">The visitor.</param>
        public override void AcceptVisitor(Tools.TreeWalking.Visitor visitor)
        {
            // Going down, the visitor gets the chart, any descriptors that are collections and the
            // binding-group list (loading it if needed); going up, it gets the owner.
            ArrayList children = new ArrayList();
            if (visitor.IsGoChild())
            {
                children.Add(Chart);
                ICollection dataSourceDescriptors = DataSourceDescriptors as ICollection;
                if(dataSourceDescriptors != null)
                {
                    children.AddRange(dataSourceDescriptors);
                }

                ICollection parameterDescriptors = ParameterDescriptors as ICollection;
                if(parameterDescriptors != null)
                {
                    children.AddRange(parameterDescriptors);
                }
                children.Add(BindingGroups);
            }
            else
            {
                children.Add(Owner);
            }
            visitor.Visit(this, children.ToArray());
        }

        /// <summary>
        /// Used for the serialization.
        /// </summary>
        /// <param name="deserializer">The deserializer.</param>
        /// <returns></returns>
        public static object Load(ICustomDeserializer deserializer)
        {
            // Static entry point for the custom deserializer.
            return new AnaliticalChartPresentation(deserializer);
        }

        #region IPersistentAnalysisChart implementetion

        /// <summary>
        /// Binding groups are always written and their dirty flags cleared; the chart is written
        /// only when dirty and then has its dirty flag reset.
        /// </summary>
        public void Save()
        {
            Model.AnalyticChart chart = Chart;

            if(chart == null)
            {
                return;
            }
            
            SaveBindingGroups();
            Bindings.SetDirtyRecursive(false);

            if(chart.IsDirty)
            {
                SaveCustomObject(_id, chart);
                chart.ResetDirty();
            }
        }

        /// <summary>
        /// An unloaded list is not written, so the stored stream stays as it was.
        /// </summary>
        public void SaveBindingGroups()
        {
            if(_bindingGroups != null)
            {
                SaveCustomObject(_bindingsCollectionId, _bindingGroups);
            }
        }

        /// <summary>
        /// Dropping _chart makes the next Chart access reload from the stream, losing unsaved
        /// edits; an active runtime clone is still returned meanwhile.
        /// </summary>
        public void ResetChanges()
        {
            _chart = null;
        }

        /// <summary>
        /// Chart may be loaded here; clearing the list makes the next BindingGroups access reload
        /// it from its stream.
        /// </summary>
        public void ResetBindingGroupsChanges()
        {
            this.Chart.ResetBingingGroupsChanges();
            _bindingGroups = null;
        }

        #endregion

        #region Implementation help methods

        /// <summary>
        /// A chart size change is reported as changes of both Width and Height.
        /// </summary>
        private void OnChart_ChangedSize(object sender, EventArgs e)
        {
            if (this.PropertyChanged != null)
            {
                this.PropertyChanged.Invoke(this, new PropertyChangedEventArgs("Width"));
                this.PropertyChanged.Invoke(this, new PropertyChangedEventArgs("Height"));
            }
        }

        /// <summary>
        /// Reads the chart from its own stream of the project item; a presentation whose stream
        /// is missing gets an empty chart. Either builds its binding groups over this presentation's.
        /// </summary>
        private Model.AnalyticChart LoadChart()
        {
            var chart = (Model.AnalyticChart)LoadCustomObject(_id) ?? new Model.AnalyticChart();
            chart.Owner = this;
            chart.ResetBingingGroupsChanges();
            return chart;
        }

        /// <summary>
        /// Any exception while reading or casting the stream yields an empty list, so unreadable
        /// data gives no groups rather than an error from the getter.
        /// </summary>
        private List<BindingGroup> LoadBindingGroups()
        {
            try
            {
                List<BindingGroup> bindingsGroups = (List<BindingGroup>)LoadCustomObject(_bindingsCollectionId) ?? new List<BindingGroup>();
                // Chart may load the chart here so each group can be given it as owner.
                bindingsGroups.ForEach(bindingGroup => bindingGroup.Owner = Chart);
                return bindingsGroups;
            }
            catch(Exception)
            {
                return new List<BindingGroup>();
            }
        }


        /// <summary>
        /// Key of the chart's stream, also returned by Id and StorageId.
        /// </summary>
        private Guid _id = Guid.Empty;
        /// <summary>
        /// The initializer gives every instance a fresh key; deserialization replaces it only when
        /// the data includes one.
        /// </summary>
        private Guid _bindingsCollectionId = Guid.NewGuid();

        #endregion

        #region IPersistentAnalysisChart implementation
        /// <summary>
        /// Gets or sets the chart captions.
        /// </summary>
        /// <value>
        /// The chart captions.
        /// </value>
        [Browsable(false)]
        public Model.AnalyticChart Chart
        {
            get 
            {
                // Precedence is runtime clone, then design-time chart, then a load; the load goes
                // through the setter so it is cached and its size event is hooked.
                return _runtimeChart ?? _chart ?? (Chart = LoadChart());
            }
            private set 
            {
                // Returning on the same reference avoids subscribing the handler twice.
                if(_chart == value)
                {
                    return;
                }

                if(_chart != null)
                {
                    _chart.ChangedSize -= new EventHandler(OnChart_ChangedSize);
                }

                _chart = value;
                
                if(_chart != null)
                {
                    _chart.ChangedSize += new EventHandler(OnChart_ChangedSize);
                }
            }
        }

        [Browsable(false)]
        public List<BindingGroup> BindingGroups
        {
            get
            {
                // Loaded once on first access and cached until ResetBindingGroupsChanges clears
                // it.
                return _bindingGroups ?? (_bindingGroups = LoadBindingGroups());
            }
        }

        /// <summary>
        /// Reads the fields rather than the getters, so checking dirtiness never triggers a load;
        /// for library presentations chart and group changes don't count.
        /// </summary>
        public override bool IsDirty
        {
            get
            {
                if(base.IsDirty) return true;

                if((_chart != null && _chart.IsDirty) || (_bindingGroups != null && _bindingGroups.Exists(bg => bg.IsDirty)))
                {
                    return !IsLibrary;
                }
                return false;
            }
        }

        [Browsable(false)]
        public bool IsChartDirty
        {
            get
            {
                if(_chart == null)
                {
                    return false;
                }

                // Also false when the presentation is read-only.
                return !IsLibrary && _chart.IsDirty && !IsReadOnly;
            }
        }

        [global::Ralvatix.ObjectModel.TimeSeriesAnalysis.Resources.LCategory("Basic")]
        [global::Ralvatix.ObjectModel.TimeSeriesAnalysis.Resources.LDisplayName("RuntimeChangedFlag")]
        [global::Ralvatix.ObjectModel.TimeSeriesAnalysis.Resources.LDescription("RuntimeChangedFlag")]
        public bool IsRuntimeChanged
        {
            get
            {
                // In runtime this reads and writes the runtime clone.
                return Chart.IsRuntimeChanged;
            }
            set
            {
                Chart.IsRuntimeChanged = value;
            }
        }
        #endregion
        #region Presentation overrides
        [Browsable(false)]
        public override Size PreferedSize
        {
            get 
            {
                if(Chart != null)
                {
                    return new Size(Chart.Width, Chart.Height);
                }
                return base.PreferedSize;
            }
        }

        [global::Ralvatix.ObjectModel.TimeSeriesAnalysis.Resources.LCategory("PrefferedSize")]
        [global::Ralvatix.ObjectModel.TimeSeriesAnalysis.Resources.LDisplayName("ChartWidth")]
        [global::Ralvatix.ObjectModel.TimeSeriesAnalysis.Resources.LDescription("ChartWidth")]
        public int Width
        {
            get
            {
                return PreferedSize.Width;
            }
            set
            {
                // An equal value returns without a notification; for example 100 throws, while -1
                // passes both checks and reaches the chart.
                if(value == Chart.Width) return;

                if(value >= 0 && value < MinSize)
                {
                    throw new ArgumentException(string.Format(Resources.Strings.VerySmallValueSetHere, MinSize));
                }

                if(value >= MaxSize)
                {
                    throw new ArgumentException(String.Format(Resources.Strings.VeryLargeValueSetHere, MaxSize));
                }
                Chart.Width = value;

                if (this.PropertyChanged != null)
                {
                    this.PropertyChanged.Invoke(this, new PropertyChangedEventArgs("Width"));
                }

            }
        }

        [global::Ralvatix.ObjectModel.TimeSeriesAnalysis.Resources.LCategory("PrefferedSize")]
        [global::Ralvatix.ObjectModel.TimeSeriesAnalysis.Resources.LDisplayName("ChartHeight")]
        [global::Ralvatix.ObjectModel.TimeSeriesAnalysis.Resources.LDescription("ChartHeight")]
        public int Height
        {
            get
            {
                return PreferedSize.Height;
            }
            set
            {
                // Same range rules and notification as Width.
                if(value == Chart.Height) return;

                if(value >= 0 && value < MinSize)
                {
                    throw new ArgumentException(string.Format(Resources.Strings.VerySmallValueSetHere, MinSize));
                }

                if(value >= MaxSize)
                {
                    throw new ArgumentException(String.Format(Resources.Strings.VeryLargeValueSetHere, MaxSize));
                }

                Chart.Height = value;

                if (this.PropertyChanged != null)
                {
                    this.PropertyChanged.Invoke(this, new PropertyChangedEventArgs("Height"));
                }


            }
        }

        [global::Ralvatix.ObjectModel.TimeSeriesAnalysis.Resources.LCategory("Data")]
        [global::Ralvatix.ObjectModel.TimeSeriesAnalysis.Resources.LDisplayName("BindingsGroups")]
        [global::Ralvatix.ObjectModel.TimeSeriesAnalysis.Resources.LDescription("BindingsGroups")]
        [Editor(typeof(PenBindingSourceUITypeEditor), typeof(UITypeEditor))]
        public BindingGroupCollection Bindings
        {
            get
            {
                // This is the chart's own collection, distinct from the BindingGroups list stored
                // in its own stream.
                return Chart.BindingGroups;
            }
        }

        public override bool IsReadOnly
        {
            get
            {
                // In design mode the presentation is never read-only, whatever the base reports.
                return !IsDesignMode && base.IsReadOnly;
            }
        }
        #endregion

        [Browsable(false)]
        public Guid Id { get { return _id; } }

        /// <summary>
        /// Same value as Id, the key of the chart's stream.
        /// </summary>
        [Browsable(false)]
        public Guid StorageId { get { return Id; } }
    }
}
