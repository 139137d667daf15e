/*
 * Drives the property-sheet page that imports a web service's metadata from a URI.
 * CreateParentSheet builds the main control and the nested URI control, and it must run before
 * GenerateByUri, which uses both. GenerateByUri copies the control values into this object's
 * properties, then passes the address, mode, async flag and the resolved binding and behaviour to
 * the provider's importer. The binding and behaviour lists offered to the user, and the objects
 * resolved from the chosen ids, come from the provider's web-service manager. Default ids go
 * through a factory chosen by the runtime type of the current web service.
 */
namespace Ralvatix.ObjectModel.WebServiceBase.Metadata
{
  using System;
  using System.Windows.Forms;
  using System.Collections.Generic;
  using System.Linq;

  using Ralvatix.Clients.WebServiceClient;
  using Ralvatix.Clients.WebServiceClient.Bindings;
  using Ralvatix.Clients.WebServiceClient.Behaviors;
  using Ralvatix.Clients.WebServiceClient.Design;
  using Ralvatix.Clients.WebServiceClient.Metadata;
  using Ralvatix.Clients.WebServiceClient.Metadata.Builder;
  using Ralvatix.Clients.WebServiceClient.Metadata.Import;

  using Ralvatix.ObjectModel.WebServicesInterfaces;
  using Ralvatix.ObjectModel.WebServiceBase.Bindings;
  using Ralvatix.ObjectModel.WebServiceBase.Behaviors;
  using Ralvatix.ObjectModel.WebServiceBase.Factory;

  using Ralvatix.Tools;
  using Ralvatix.Tools.UndoServices;
  using Ralvatix.Tools.UIBlocks.HierarchicalPropertySheets;
  using Ralvatix.Tools.Logging;
  using Ralvatix.Tools.Synchronization;
  using Ralvatix.Tools.Utilities;

  /// <summary>
  /// Acts both as the sheet controller and as the metadata object that UriBuilderControl reads and
  /// fills through SetMetadata and GetMetadata.
  /// </summary>
  public class WebServiceUriMetadataBuilder : BaseSheetController, IWebMetadataBuilder, IUriMetadata, IMetadataBuilderController, IUriBuilderController
  {
    private IWebMetadataProvider m_Provider;
    private IUriImportSupport m_Importer;
    private ICommonMetadata m_CommonMetadata;
    private IWebSvcManager m_ServiceManager;

    private WebMetadataBuilderControl m_MainControl;
    private UriBuilderControl m_BuilderControl;
    
    private string m_UriAbsoluteAddress;
    private MetadataModeUri m_Mode = MetadataModeUri.WsExchange;
    private Guid m_BindingId = Guid.Empty;
    private Guid m_BehaviorId = Guid.Empty;
    private bool m_IsAsync;

    public WebServiceUriMetadataBuilder(IWebMetadataProvider provider)
      : base(false)
    {
      Constraints.CheckNotNull(provider, "provider");
      // The provider must also implement IUriImportSupport and ICommonMetadata, because the import
      // and the proxy check later use those interfaces without testing them.
      Constraints.CheckNotNull(provider as IUriImportSupport, "importer");
      Constraints.CheckNotNull(provider as ICommonMetadata, "CommonMetadata");

      this.m_Provider = provider;
      this.m_Importer = provider as IUriImportSupport;
      this.m_CommonMetadata = provider as ICommonMetadata;
      // The direct cast lets a null service through but throws if some other type is returned. A
      // null manager leaves SvcBinding and SvcBehavior null and reduces the name lists to the
      // default entry.
      this.m_ServiceManager = 
        (IWebSvcManager)this.m_Provider.GetService(typeof(IWebSvcManager));

    } // WebServiceUriMetadataBuilder

    public static IWebMetadataBuilder Create(IWebMetadataProvider provider)
    {
      return
        new WebServiceUriMetadataBuilder(provider)
        {
          TraceSource = WebServiceClientLog.Trace,
          UndoPolicy = UndoPolicy.Disabled
        };
    } // Create

    public override void Dispose()
    {
      // Only the references are dropped here, so sheet methods that touch the controls must not be
      // called after Dispose.
      this.m_BuilderControl = null;
      this.m_MainControl = null;

      base.Dispose();
    } // Dispose

    /// <summary>
    /// URI address used to generate code
    /// </summary>
    public string UriAbsoluteAddress
    {
      get
      {
        return this.m_UriAbsoluteAddress;
      }
      set
      {
        this.m_UriAbsoluteAddress = value;
      }
    } // UriAbsoluteAddress

    /// <summary>
    /// Generation mode
    /// </summary>
    public MetadataModeUri Mode
    {
      get
      {
        return this.m_Mode;
      }
      set
      {
        this.m_Mode = value;
      }
    } // Mode

    public bool IsAsync
    {
      get
      {
        return this.m_IsAsync;
      }
      set
      {
        this.m_IsAsync = value;
      }
    } // IsAsync

    public Guid BindingId
    {
      get
      {
        return this.m_BindingId;
      }
      set
      {
        this.m_BindingId = value;
      }
    } // BindingId

    public Guid BehaviorId
    {
      get
      {
        return this.m_BehaviorId;
      }
      set
      {
        this.m_BehaviorId = value;
      }
    } // BehaviorId

    private IClientBinding SvcBinding
    {
      get
      {
        IClientBinding svcBinding = null;

        if (this.m_ServiceManager != null)
        {
          // The default id has no stored object, so a fresh default descriptor is built for the
          // current address. Any other id is looked up among the manager's shared bindings and
          // yields null if the stored object is not an IClientBinding.
          if (this.m_BindingId == DefaultBindingDescriptor.DefaultId)
          {
            var factory =
              BaseBindingFactory.GetFactory(this.m_Provider.CurrentWebService.GetType());

            // No factory is registered for this web-service type, so the binding stays null.
            if (factory != null)
            {
              svcBinding =
                factory.CreateDefaultBindingDescriptor(
                  this.m_Provider.CurrentWebService, this.UriAbsoluteAddress);
            }
          }
          else
          {
            svcBinding =
              this.m_ServiceManager.CommonBindings[this.m_BindingId] as IClientBinding;
          }
        }

        return svcBinding;
      }
    } // SvcBinding

    private IClientBehavior SvcBehavior
    {
      get
      {
        IClientBehavior svcBehavior = null;

        if (this.m_ServiceManager != null)
        {
          // Follows the same rules as SvcBinding: a fresh default descriptor for the default id,
          // otherwise a lookup in the shared behaviours.
          if (this.m_BehaviorId == DefaultBehaviorDescriptor.DefaultId)
          {
            var factory =
              BaseBehaviorFactory.GetFactory(this.m_Provider.CurrentWebService.GetType());

            if (factory != null)
            {
              svcBehavior =
                factory.CreateDefaultBehaviorDescriptor(this.m_Provider.CurrentWebService);
            }
          }
          else
          {
            svcBehavior =
              this.m_ServiceManager.CommonBehaviors[this.m_BehaviorId] as IClientBehavior;
          }
        }

        return svcBehavior;
      }
    } // SvcBehavior

    public override ISheetObject SheetObject
    {
      get
      {
        return this as ISheetObject;
      }
    } // SheetObject

    protected override Control SheetObjectControl
    {
      get
      {
        return this.m_MainControl;
      }
    } // SheetObjectControl

    public override ISheet CreateParentSheet()
    {
      this.m_MainControl =
        new WebMetadataBuilderControl(this);

      this.m_BuilderControl =
        new UriBuilderControl(this)
        {
          IsAsyncVisible = this.m_Provider.IsAsyncMethodsSupported
        };

      // The URI control is placed inside the main control before either receives metadata.
      this.m_MainControl.SetControl(this.m_BuilderControl);
      this.m_MainControl.SetMetadata(this.m_CommonMetadata, true);
      this.m_BuilderControl.SetMetadata(this);

      return this.m_MainControl;
    } // CreateParentSheet

    public override bool Validate(ISheet sheet, bool isShowErrors)
    {
      // The base validation runs first; if it fails, no further errors are collected.
      if (!base.Validate(sheet, isShowErrors))
        return false;

      // All problems are gathered so that a single message can list them together.
      var errors = new List<string>();

      if (String.IsNullOrEmpty(this.m_CommonMetadata.Proxy))
        errors.Add(Resources.Strings.MetaProxyNeeded);

      // Assumes the provider has a current web service; a service with no contracts is reported as
      // an error.
      if (this.m_Provider.CurrentWebService.ContractsCollection.Count == 0)
        errors.Add(Resources.Strings.NoContracts);

      if (errors.Count > 0)
      {
        if (isShowErrors)
          this.ShowMessage(
            errors, Resources.Strings.CheckDataCorrectness);

        // Returns false even when isShowErrors is false; in that case nothing is shown.
        return false;
      }

      return true;
    } // Validate

    public void OnDataUriReset()
    {
      this.m_Importer.Reset();
    } // OnDataUriReset

    public void OnDataUriSheetChanged()
    {
      this.NotifySheetChanged();
    } // OnDataUriSheetChanged

    public bool ValidateUriAddress(string address)
    {
      return
        // valid URI
        WebSvcUtilities.ValidateUriString(address) &&
        // schema supported
        !String.IsNullOrEmpty(
          BaseBindingFactory.GetSupportedSchemes().FirstOrDefault(
            i => i.Equals(new UriBuilder(address).Uri.Scheme, StringComparison.InvariantCultureIgnoreCase)));
    } // ValidateUriAddress

    public string ConvertToUriAddress(string address)
    {
      return
        WebSvcUtilities.ConvertToUriString(address);
    } // ConvertToUriAddress

    public IDictionary<Guid, string> GetBindingNames()
    {
      // custom bindings cannot be created in this mode
      IDictionary<Guid, string> names = new Dictionary<Guid, string>();

      // standard bindings 
      names[DefaultBindingDescriptor.DefaultId] = DefaultBindingDescriptor.DefaultName;

      if (this.m_ServiceManager != null)
      {
        // ToDictionary throws on duplicate ids among the shared bindings.
        var svcNames =
            this.m_ServiceManager.CommonBindings.ToDictionary(k => k.Id, v => v);

        // collect bindings created by supplied type
        var factory =
          BaseBindingFactory.GetFactory(this.m_Provider.CurrentWebService.GetType());

        if (factory != null)
        {
          var supTypeIds = factory.GetCreatedBindings();

          // ToList takes a snapshot before removal, so svcNames is not changed while it is being
          // enumerated. Only bindings whose runtime type GUID is among the factory's created
          // bindings are kept. With no factory, every shared binding is kept.
          foreach (var b in
                  svcNames.Values.Where(b => !supTypeIds.ContainsKey(b.GetType().GUID)).ToList())
          {
            svcNames.Remove(b.Id);
          }
        }

        foreach (var item in svcNames)
        {
          // Add throws if a shared binding uses the default id, which the dictionary already
          // holds.
          names.Add(item.Key, item.Value.Name);
        }
      }

      return names;
    } // GetBindingNames

    public IDictionary<Guid, string> GetBehaviorNames()
    {
      // custom behaviors cannot be created in this mode
      IDictionary<Guid, string> names = new Dictionary<Guid, string>();

      // standard behaviors 
      names[DefaultBehaviorDescriptor.DefaultId] = DefaultBehaviorDescriptor.DefaultName;

      if (this.m_ServiceManager != null)
      {
        // Follows the same steps as GetBindingNames, applied to the shared behaviours and the
        // behaviour factory.
        var svcNames =
            this.m_ServiceManager.CommonBehaviors.ToDictionary(k => k.Id, v => v);

        // collect behaviors created by supplied type
        var factory =
          BaseBehaviorFactory.GetFactory(this.m_Provider.CurrentWebService.GetType());

        if (factory != null)
        {
          var supTypeIds = factory.GetCreatedBehaviors();

          foreach (var b in
                  svcNames.Values.Where(b => !supTypeIds.ContainsKey(b.GetType().GUID)).ToList())
          {
            svcNames.Remove(b.Id);
          }
        }

        foreach (var item in svcNames)
        {
          names.Add(item.Key, item.Value.Name);
        }
      }

      return names;
    } // GetBehaviorNames

    public bool GenerateByUri()
    {
      bool generated = false;

      // Runs outside the try, so a failure while reading the controls propagates and skips the
      // AfterGenerate cleanup.
      this.m_BuilderControl.GetMetadata(this);

      try
      {
        this.m_MainControl.SetMetadata(this.m_CommonMetadata, false);
        this.m_MainControl.BeforeGenerate();
        this.m_BuilderControl.BeforeGenerate();

        // SvcBinding and SvcBehavior are resolved now, from the ids just read, so the choice made
        // in the controls at this moment is the one used.
        this.m_Importer.Import(
          this.UriAbsoluteAddress, this.Mode, this.IsAsync,
          this.SvcBinding, this.SvcBehavior);

        generated = true;
      }
      catch (Exception e)
      {
        // A failed import is logged with the main control as context and leaves generated false
        // instead of rethrowing.
        Log.TraceError(TraceSource, e, m_MainControl);
      }
      finally
      {
        // Runs after both success and failure; the controls are told the outcome in the reverse of
        // the BeforeGenerate order.
        this.m_BuilderControl.AfterGenerate(generated);
        this.m_MainControl.AfterGenerate(generated);
        this.m_MainControl.SetMetadata(this.m_CommonMetadata, true);
        this.m_MainControl.Focus();
      }

      // Listeners are notified after every attempt, whether it succeeded or not.
      this.OnDataUriSheetChanged();
      return generated;
    } // GenerateByUri
  } // WebServiceUriMetadataBuilder
} // Ralvatix.ObjectModel.WebServiceBase.Metadata
