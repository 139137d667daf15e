/*
 * Exposes services to remote clients over .NET Remoting, acting as the entry object a slave
 * connects to by URI. Services live in a single static type-keyed map shared by every instance.
 * Code inside the process fills the map with RegisterService, and remote callers read from it with
 * GetService or GetServices.
 */
namespace Ralvatix.ObjectModel.ReservationManaging
{
  using System;
  using System.Collections.Generic;
  using System.Linq;
  using System.Security.Permissions;

  using Ralvatix.ObjectModel.ProjectManaging;
  using Ralvatix.Tools.HostFramework;

  /// <summary>
  /// Providers Object model services. Server side.
  /// </summary>
  public class ReservationServer : MarshalByRefObject, IServiceProvider
  {
    #region Constansts

    /// <summary>
    /// The slave builds its tcp URI path from this same string.
    /// </summary>
    public const string RemotingId = @"Ralvatix.ObjectModel.ReservationServer.50rem";

    #endregion

    #region Privite fields

    /// <summary>
    /// Holds one service per type; it is static, so registration is visible through any proxy to
    /// any instance.
    /// </summary>
    private static readonly IDictionary<Type, object> s_services = new Dictionary<Type, object>();

    #endregion...Privite fields.
    
    #region Overrides methods

    [SecurityPermission(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.Infrastructure)]
    public override object InitializeLifetimeService()
    {
      // A null lease keeps the server object alive for as long as the process runs.
      return null;
    }
    #endregion... Overrides methods.

    #region .NET Remoting methods

    public Guid GetSessionId()
    {
      Project project = Project.Instance;
      if (project != null)
        return project.SessionId;
      // Guid.Empty signals that no project is loaded.
      return Guid.Empty;
    }

    public object GetService(Type serviceType)
    {
      HostConfiguration.Instance.ApplyLanguageToThread();
      return GetServiceInternal(serviceType);
    }

    public object[] GetServices(Type[] types)
    {
      HostConfiguration.Instance.ApplyLanguageToThread();
      // The results keep the order of the requested types, and an unregistered type yields null in
      // its position.
      return types.Select(type => GetServiceInternal(type)).ToArray();
    }
    #endregion... .NET Remoting methods.

    #region Operation

    public static void RegisterService(Type serviceType, object service)
    {
      // Registering the same type again replaces the earlier service rather than throwing.
      s_services[serviceType] = service;
    }

    private static object GetServiceInternal(Type serviceType)
    {
      object service;
      // When the type is absent, TryGetValue leaves service null, so callers must handle a null
      // result.
      s_services.TryGetValue(serviceType, out service);
      return service;
    }
    #endregion... Operation.
  }
}
