using System;
using System.ComponentModel.Design;
using Ralvatix.Reporting.Core.DesignerModel;

namespace Ralvatix.Reporting.Designer.Designer {
  /// <summary>
  /// This class manages your Host Control for the Report Surface, as well as all the services
  /// that are to be provided to the ReportSurface.  
  /// </summary>
  public class HostSurfaceManager : DesignSurfaceManager {
    public HostSurfaceManager() {
      // designer options
      AddService(typeof (DesignerOptionService), new ReportDesignerOptionsService());
    }


    private IComponentChangeService _componentChangeService;
    public event EventHandler ReportTemplateChanged;


    /// <summary>
    /// Works on a clone of the report's template, so edits on the surface never touch the template
    /// held by the report until it is copied back.
    /// </summary>
    public HostControl GetHostControl(Core.Model.Report report) {
      ReportTemplate loadingReport = (ReportTemplate)report.ReportTemplate.Clone();
      HostControl hosting = GetNewHostInternal(loadingReport);
      base.ActiveDesignSurface = hosting.HostSurface;

      // Dirty state is cleared only after loading, so changes made by the loader itself do not
      // count as user edits.
      loadingReport.ResetDirty();

      // Only one template is tracked at a time; the previous surface's change service is unhooked
      // so its edits stop raising ReportTemplateChanged.
      if (_componentChangeService != null) {
        UnsubscribeFromDesignerEvents();
      }

      // The change service comes from the freshly loaded template; if it is null no change notices
      // are raised for this surface.
      _componentChangeService = (IComponentChangeService) loadingReport.GetService(typeof (IComponentChangeService));
      if (_componentChangeService != null) {
        SubscribeToDesignerEvents();
      }

      return hosting;
    }

    /// <summary>
    /// отписывается от событий дизайнера
    /// </summary>
    private void UnsubscribeFromDesignerEvents() {
      _componentChangeService.ComponentAdded -= OnDesignerComponentAdded;
      _componentChangeService.ComponentChanged -= OnDesignerComponentChanged;
      _componentChangeService.ComponentRemoved -= OnDesignerComponentRemoved;
    }

    /// <summary>
    /// подписывается на события дизайнера
    /// </summary>
    private void SubscribeToDesignerEvents() {
      _componentChangeService.ComponentAdded += OnDesignerComponentAdded;
      _componentChangeService.ComponentChanged += OnDesignerComponentChanged;
      _componentChangeService.ComponentRemoved += OnDesignerComponentRemoved;
    }

    /// <summary>
    /// Added, changed and removed all raise the same ReportTemplateChanged with null event args;
    /// handlers cannot tell which element changed.
    /// </summary>
    private void OnDesignerComponentRemoved(object sender, ComponentEventArgs e) {
      if (ReportTemplateChanged != null) {
        ReportTemplateChanged(this, null);
      }
    }

    private void OnDesignerComponentAdded(object sender, ComponentEventArgs e) {
      if (ReportTemplateChanged != null) {
        ReportTemplateChanged(this, null);
      }
    }

    private void OnDesignerComponentChanged(object sender, ComponentChangedEventArgs e) {
      if (ReportTemplateChanged != null) {
        ReportTemplateChanged(this, null);
      }
    }

    /// <summary>
    /// This is how you add a service to the DesignSurface.  Adding a service to the
    /// DesignSurfaceManager.ServiceContainer allows all DesignSurface objects to
    /// have access to this service.  Adding a service via the DesignSurface.ServiceContainer
    /// however, allows only that DesignSurface to have access to the service.
    /// </summary>
    public void AddService(Type type, object serviceInstance) {
      ServiceContainer.AddService(type, serviceInstance);
    }

    /// <summary>
    /// This function overrides the DesignSurfaceManager because we want to create our own
    /// HostSurface, so we return a new instance of our HostSurface here.
    /// </summary>
    protected override DesignSurface CreateDesignSurfaceCore(IServiceProvider parentProvider) {
      return new HostSurface(parentProvider);
    }

    /// <summary>
    /// BeginLoad runs before Loader is assigned, so code reached during loading cannot see the
    /// surface's Loader.
    /// </summary>
    private HostControl GetNewHostInternal(ReportTemplate report) {
      HostSurface surface = (HostSurface) CreateDesignSurface(ServiceContainer);
      ReportTemplateDesignerLoader loader = new ReportTemplateDesignerLoader(report, surface);
      surface.BeginLoad(loader);
      surface.Loader = loader;
      // Get a new instance of our wrapper, 
      // we don't want to expose the DesignSurface which is our implementation of 
      // report host nor anything else other than the ability to return this control, an 
      // embeddable control.
      return new HostControl(surface);
    }
  }
}
