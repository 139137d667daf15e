/*
 * Runtime login and permissions object whose user list can be reloaded.
 */
using System.Collections.Generic;

using Ralvatix.Tools;
using Ralvatix.Tools.Security;



namespace Ralvatix.ObjectModel.ProjectManaging
{
  public interface IRuntimeSecurityObject : ILoginUser, ISecurityPremissions
  {
    void ReloadUsers( List<ProjectUser> users );
  }
}
