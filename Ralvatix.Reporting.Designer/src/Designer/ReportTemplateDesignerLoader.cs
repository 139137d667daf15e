/*
 * Loads a report template into a Windows Forms design surface, and also serves as that surface's
 * serialization service and view-to-presenter map. The constructor fills a private service
 * container used by presenters. Initialize registers services on the loader host and hooks the
 * serialization service's begin and end events. PerformLoad creates the root report control, pairs
 * it with its presenter, and subscribes to component add and remove events. Whether an added
 * component is announced to the root control depends on a deserialization flag and on the undo
 * policy's IsActive state. Dispose removes the subscriptions again, and flushing writes nothing.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.ComponentModel.Design;
using System.ComponentModel.Design.Serialization;
using System.Diagnostics;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using Ralvatix.Reporting.Core;
using Ralvatix.Reporting.Core.DesignerModel;
using Ralvatix.Reporting.Core.Model;
using Ralvatix.Reporting.Core.DesignerModel.Services;
using Ralvatix.Reporting.Designer.Controls;
using Ralvatix.Reporting.Designer.Resources;
using Ralvatix.Tools;
using Ralvatix.Tools.DataSources;
using Ralvatix.Tools.UndoServices;
using Ralvatix.Tools.Utilities;

namespace Ralvatix.Reporting.Designer.Designer
{
    /// <summary>
    /// class for initialize Report Designer
    /// </summary>
    /// 
    internal class ReportTemplateDesignerLoader : BasicDesignerLoader, IDesignerSerializationService, IViewPresenterMapService
    {
        readonly ReportTemplate m_report;
        readonly IServiceContainer m_services;
        /// <summary>
        /// Set from LoaderHost in PerformLoad; it stays null until then.
        /// </summary>
        IDesignerLoaderHost host;
        /// <summary>
        /// True between the serialization service's DeserializationBegin and DeserializationEnd
        /// events; OnComponentAdded reads it.
        /// </summary>
        bool m_isDeserialization;
        ReportComponentSerializationService m_serializationService;
        /// <summary>
        /// Created anew on each PerformLoad, and null before the first load.
        /// </summary>
        MapDictionary m_viewPresenterMap; // map between ReportItemView and ReportItemPresenter


        #region IDesignerSerializationService

        /// <summary>
        /// Only a SerializationStore is accepted, e.g. one made by Serialize; anything else throws.
        /// Before deserializing into the host's container, the selection may be moved up to an
        /// enclosing section.
        /// </summary>
        public ICollection Deserialize(object serializationData)
        {
            if (!(serializationData is SerializationStore))
                throw new ReportingException(Strings.ReportItemsDeserializationError);

            ComponentSerializationService serializationService = GetService(typeof(ComponentSerializationService)) as ComponentSerializationService;
            if (serializationService == null)
                throw new ReportingException(String.Format(Strings.ServiceNotFound, "ComponentSerializationService"));

            ChangeSelection();
            return serializationService.Deserialize((SerializationStore)serializationData, LoaderHost.Container);
        }

        /// <summary>
        /// A null collection is serialized as an empty one. The using block disposes the store as
        /// it is returned, so callers receive it already closed.
        /// </summary>
        public object Serialize(ICollection objects)
        {
            if (objects == null)
                objects = new object[] { };

            ComponentSerializationService serializationService = GetService(typeof(ComponentSerializationService)) as ComponentSerializationService;
            if (serializationService == null)
                throw new ReportingException(String.Format(Strings.ServiceNotFound, "ComponentSerializationService"));

            using (SerializationStore store = serializationService.CreateStore())
            {
                serializationService.Serialize(store, objects);
                return store;
            }
        }

        #endregion

        /// <summary>
        /// Moves the selection to the enclosing section when IsNeedChangeSelect asks for it; with
        /// no selection, or no section among the ancestors, the selection is left as is.
        /// </summary>
        private void ChangeSelection()
        {
            ISelectionService selectionService = (ISelectionService)GetService(typeof(ISelectionService));
            if (selectionService == null || selectionService.PrimarySelection == null)
                return;

            if (!IsNeedChangeSelect(selectionService))
                return;

            Control parentSection = GetParentSection(selectionService);
            if (parentSection != null)
                selectionService.SetSelectedComponents(new Control[] { parentSection }, SelectionTypes.Replace);
        }

        /// <summary>
        /// Several selected components always move to a section. A single rectangle, or a single
        /// control whose parent is a table, keeps its selection. Any other single selection moves.
        /// </summary>
        private static bool IsNeedChangeSelect(ISelectionService selectionService)
        {
            if (selectionService.SelectionCount > 1)
                return true;
            if (selectionService.PrimarySelection is ReportRectangleControl) // ReportRectangleControl contains table
                return false; //exist child tables

            Control control = selectionService.PrimarySelection as Control;
            if (control != null && control.Parent is ReportTable)
                return false;  // table cell
            return true;
        }

        private static Control GetParentSection(ISelectionService selectionService)
        {
            Control control = selectionService.PrimarySelection as Control;
            if (control == null)
                return null;
            return GetParentSectionRec(control);
        }

        /// <summary>
        /// Walks up the Parent links until it finds a ReportSectionControl, returning the control
        /// itself if it is one, or null at the top of the chain.
        /// </summary>
        private static Control GetParentSectionRec(Control control)
        {
            if (control == null)
                return null;
            if (control is ReportSectionControl)
                return control;
            control = control.Parent;
            return GetParentSectionRec(control);
        }

        /// <summary>
        /// The private container falls back to the given provider for services it does not hold. It
        /// carries this map, the report as name creator, and the report's external data source and
        /// parameter providers to the presenters created in PerformLoad.
        /// </summary>
        public ReportTemplateDesignerLoader(ReportTemplate report, IServiceProvider serviceProvider)
        {
            Constraints.CheckNotNull(report, "report");
            Constraints.CheckNotNull(serviceProvider, "serviceProvider");

            m_report = report;
            m_services = new ServiceContainer(serviceProvider);
            m_services.AddService(typeof(IViewPresenterMapService), this);
            m_services.AddService(typeof(IReportItemNameCreationService), report);
            m_services.AddService(typeof(IDataSourcesAndParametersDescriptorsProvider),
                m_report.ExternalServices.GetService(typeof(IDataSourcesAndParametersDescriptorsProvider)));
            m_services.AddService(typeof(IExtendedParametersProvider),
                m_report.ExternalServices.GetService(typeof(IExtendedParametersProvider)));
        }

        public ReportTemplate ReportTemplate
        {
            get { return m_report; }
        }

        public MapDictionary ViewPresenterMap
        {
            get { return m_viewPresenterMap; }
        }

        /// <summary>
        /// Registers on the loader host the same report-specific services the constructor put in
        /// the private container, plus name creation, serialization and the deserialization action
        /// service.
        /// </summary>
        protected override void Initialize()
        {
            base.Initialize();
            m_serializationService = new ReportComponentSerializationService(LoaderHost);

            //initialize services
            INameCreationService nameCreationService = new NameCreationService();
            LoaderHost.AddService(typeof(INameCreationService), nameCreationService);
            LoaderHost.AddService(typeof(IReportItemNameCreationService), m_report);
            LoaderHost.AddService(typeof(IViewPresenterMapService), this);
            LoaderHost.AddService(typeof(IDesignerSerializationService), this);
            LoaderHost.AddService(typeof(ComponentSerializationService), m_serializationService);
            LoaderHost.AddService(typeof(IDataSourcesAndParametersDescriptorsProvider),
                m_report.ExternalServices.GetService(typeof(IDataSourcesAndParametersDescriptorsProvider)));
            LoaderHost.AddService(typeof(IExtendedParametersProvider),
                m_report.ExternalServices.GetService(typeof(IExtendedParametersProvider)));
            LoaderHost.AddService(typeof(IDeserializationActionService), new DeserializationActionService());

            // These handlers switch m_isDeserialization on and off around each deserialization.
            m_serializationService.DeserializationBegin += OnDeserializationBegin;
            m_serializationService.DeserializationEnd += OnDeserializationEnd;

            m_isDeserialization = false;
        }

        /// <summary>
        /// Creates the root report control through the host so it becomes a designer component,
        /// pairs it with a presenter in a fresh map, then subscribes to component change events.
        /// Any exception is recorded, and EndLoad is still called with the failure flag and the
        /// error list.
        /// </summary>
        protected override void PerformLoad(IDesignerSerializationManager designerSerializationManager)
        {
            host = LoaderHost;
            // The loader host object itself is registered under IComponentChangeService in the
            // private container.
            m_services.AddService(typeof(IComponentChangeService), LoaderHost);
            Constraints.CheckNotNull(host, "host");
            m_viewPresenterMap = new MapDictionary();

            ArrayList errors = new ArrayList();
            bool succeeded = true;
            try
            {
                // The undo policy, when the report supplies one, is shared with both containers.
                UndoPolicy undoPolicy = (UndoPolicy)m_report.ExternalServices.GetService(typeof(UndoPolicy));
                if (undoPolicy != null)
                {
                    m_services.AddService(typeof(UndoPolicy), undoPolicy);
                    LoaderHost.AddService(typeof(UndoPolicy), undoPolicy);
                }

                // The view type comes from MVPRegistrator, and its presenter is created with the
                // private services.
                ReportControl v = (ReportControl)host.CreateComponent(MVPRegistrator.GetView(m_report));
                ModelItemPresenter presenter = MVPRegistrator.CreatePresenter(m_report, v, m_services);
                m_viewPresenterMap.Add(v, presenter);

                IComponentChangeService service = host.GetService(typeof(IComponentChangeService)) as IComponentChangeService;
                if (service != null)
                {
                    // These are subscribed only after the root exists, so the root control's own
                    // creation never reaches OnComponentAdded.
                    service.ComponentAdded += OnComponentAdded;
                    service.ComponentRemoved += OnComponentRemoved;
                    service.ComponentAdding += OnComponentAdding;
                }
            }
            catch (Exception ex)
            {
                errors.Add(ex);
                succeeded = false;
            }
            finally
            {
                host.EndLoad("ReportBodyControl", succeeded, errors);
            }
        }
        
        protected override void PerformFlush(IDesignerSerializationManager designerSerializationManager)
        {
        }

        public override void Dispose()
        {
            // host is null if the load never ran.
            IComponentChangeService service = host != null ? host.GetService(typeof(IComponentChangeService)) as IComponentChangeService : null;
            if (service != null)
            {
                service.ComponentAdded -= OnComponentAdded;
                service.ComponentRemoved -= OnComponentRemoved;
                service.ComponentAdding -= OnComponentAdding;
            }
            // m_serializationService is null if Initialize never ran.
            if (m_serializationService != null)
            {
                m_serializationService.DeserializationBegin -= OnDeserializationBegin;
                m_serializationService.DeserializationEnd -= OnDeserializationEnd;
            }
            base.Dispose();
        }

        /// <summary>
        /// Only components whose designer initialization completed are reported as removed,
        /// matching the flag set in OnComponentAdded. Every removed component is cast to
        /// IReportItemControl and IReportItemView.
        /// </summary>
        void OnComponentRemoved(object sender, ComponentEventArgs e)
        {
            if (((IReportItemControl)e.Component).InitializationInDesignerCompleted)
                ((ReportControl)host.RootComponent).ChildViewRemoved((IReportItemView)e.Component);
        }

        /// <summary>
        /// Throws when the report supplies no undo policy. A new component is announced to the root
        /// control and marked initialized only outside deserialization and while the undo policy is
        /// not active.
        /// </summary>
        void OnComponentAdded(object sender, ComponentEventArgs e)
        {
            var undoPolicy = (UndoPolicy)m_report.ExternalServices.GetService(typeof(UndoPolicy));
            if (undoPolicy == null)
                throw new ReportingException(String.Format(Strings.ServiceNotFound, "UndoPolicy"));

            if (!m_isDeserialization && !undoPolicy.IsActive)
            {
                try
                {
                    ((ReportControl)host.RootComponent).ChildViewAdded((IReportItemView)e.Component);
                    ((IReportItemControl)e.Component).InitializationInDesignerCompleted = true;
                }
                catch (Exception ex)
                {
                    // On failure the error is logged, the component is marked not initialized so
                    // that its later removal is not reported, and the exception is rethrown.
                    ReportingLog.Trace.TraceData(TraceEventType.Error, 0, ex);
                    ((IReportItemControl)e.Component).InitializationInDesignerCompleted = false;
                    throw;
                }
            }
        }

        /// <summary>
        /// Throws before the host adds a view that already has a model item, so only views without
        /// an item enter the designer.
        /// </summary>
        static void OnComponentAdding(object sender, ComponentEventArgs e)
        {
            if (((IReportItemView)e.Component).Item != null)
                throw new InvalidOperationException();
        }

        void OnDeserializationEnd(object sender, EventArgs e)
        {
            m_isDeserialization = false;
        }

        void OnDeserializationBegin(object sender, EventArgs e)
        {
            m_isDeserialization = true;
        }
    }
}
