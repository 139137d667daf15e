/*
 * Answers a slave's status questions on the master side over .NET Remoting, reading everything
 * from the single loaded Project. GetServerSettingsStatus checks that the caller's project id
 * matches and that reservation is enabled. GetServerStatus builds on that check and returns the
 * master's reservation and working status. The other methods return item checksums and item
 * descriptions for comparison. The static Project property throws when no project is loaded, so
 * every method that reads it passes that exception to the remote caller.
 */
namespace Ralvatix.ObjectModel.ReservationManaging
{
  using System;
  using System.Collections.Generic;
  using System.Security.Permissions;

  using Ralvatix.ObjectModel.ProjectManaging;
  using Ralvatix.ObjectModel.Server;
  using Ralvatix.Tools.HostFramework;
  using Ralvatix.ObjectModel.Resources;
  using System.Diagnostics;
  using Ralvatix.Tools.Security;

  public class ProjectStatusExchange : MarshalByRefObject
  {
    #region Constants

    public const int Version = 1;

    #endregion

    #region Overrides methods

    [SecurityPermission(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.Infrastructure)]
    public override object InitializeLifetimeService()
    {
      // A null lease gives the remoted object an unlimited lifetime, so slaves holding a proxy do
      // not lose it when a lease expires.
      return null;
    }
    #endregion... Overrides methods.

    #region .NET Remoting methods

    public ServerStatusEnum GetServerStatus(Guid projectId, out WorkingStatus workingStatus)
    {
      // When the ids differ or reservation is off, neither status is read from the project; the
      // Undefined pair below is returned instead.
      bool serverSettingsStatus = this.GetServerSettingsStatus(projectId);

      if (serverSettingsStatus)
      {
        Project project = Project;
        ServerStatusEnum result = project.GetResevationStatus();
        workingStatus = project.GetWorkingStatus();

        ReservationMasterLog.Trace.TraceData(TraceEventType.Information, 0, string.Format(Strings.ServerStatus, result.ToString()));
        return result;

      }
      // The fallback working status is stamped with the current UTC time and is Undefined, which
      // the slave's CheckWorkingStatus rejects.
      workingStatus = new WorkingStatus(DateTime.UtcNow, WorkingStatusEnum.Undefined);
      return ServerStatusEnum.Undefined;
    }

    public Dictionary<string, byte[]> GetServerProjectItemsMd5()
    {
      Dictionary<string, byte[]> result = new Dictionary<string, byte[]>();
      Project project = Project;

      // The empty dictionary created above is replaced by the project's own map, so it is never
      // returned.
      result = project.GetProjectItemsMd5();

      return result;
    }

    public bool GetServerSettingsStatus(Guid projectId)
    {
      bool result = false;
      Project project = Project;
      if (project != null)
      {
        // A matching id alone is not enough; the result is the project's reservation flag.
        if (project.Id.Equals(projectId))
        {
          bool reservationStatus = project.IsReservationSupport;
          result = reservationStatus;
        }
      }

      return result;
    }

    public ProjectItemInfo[] ListProjectItems()
    {
      // The language is applied to the remoting thread before item descriptions are built.
      HostConfiguration.Instance.ApplyLanguageToThread();
      Project project = Project;

      var items = project.ProjectItems.ToArray();
      ProjectItemInfo[] result = new ProjectItemInfo[items.Length];

      for (int i = 0; i < items.Length; i++)
        result[i] = new ProjectItemInfo(items[i]);

      return result;
    }

    #endregion... .NET Remoting methods.
    #region Properties

    public static Project Project
    {
      get
      {
        // This property is static, so instance members and remote calls all see the same
        // process-wide project.
        Project project = Ralvatix.ObjectModel.ProjectManaging.Project.Instance;
        if (project == null)
          throw new ObjectModelServerException(Strings.ServerProjectNotLoaded);
        return project;
      }
    }

    public Guid ProjectId
    {
      get
      {
        Project project = Project;
          
        return project.Id;
      }
    }
    #endregion... Properties.
  }
}
