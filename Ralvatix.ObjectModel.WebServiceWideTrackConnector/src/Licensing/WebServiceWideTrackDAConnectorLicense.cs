/*
 * Licenses the web-service connector component, showing a registered value of 1 as the localized
 * "yes" text, which also decides whether the component counts as enabled. Check and
 * GetLicensedParamsInfo both use CheckIfIsUsed to scan the current project's object trees for
 * stored connector objects. An unlicensed project that holds one is rejected, and the UI reports
 * whether the connector is used. GetOwnTagsCount and IsLicenced serve the tag-source license
 * interface.
 */
#region using block

using System.Globalization;
using System.Linq;
using Ralvatix.Tools;
using Ralvatix.Tools.HostFramework;
using Ralvatix.Tools.Security;

#endregion using block

namespace Ralvatix.ObjectModel.WebServiceWideTrackConnector.Licensing
{
  internal sealed class WebServiceWideTrackDAConnectorLicense :
    ObjectModel.TagManaging.TagsSourcesLicense, ITagSourceLicense
  {
    #region Component overrides

    private const string KEY = "WebService.Client";

    public override string ComponentName { get { return KEY; } }

    public override string Description
    {
      get { return Resources.Strings.DALicenseDescription; }
    }

    public override bool IsPublic { get { return true; } }

    public override string MaximumInDemo
    {
      get { return 1.ToString(CultureInfo.CurrentCulture); }
    }

    public override string LicenseInformation
    {
      get
      {
        string result = base.LicenseInformation;
        int value;
        // A base value of exactly 1 becomes YesSmall; values such as "0", "5" or non-numeric text
        // pass through unchanged.
        if (int.TryParse(result, out value) && value == 1)
          return Resources.Strings.YesSmall;
        else
          return result;
      }
    }

    #endregion Component overrides

    #region Check implementation

    protected override void Check()
    {
      // Enabled only when LicenseInformation mapped to YesSmall, so a licensed component skips
      // both the project scan and base.Check.
      if (IsEnabled)
        return;

      ProjectManaging.Project project = ProjectManaging.Project.Instance;
      // With no loaded project there is nothing to scan, and base.Check is skipped too.
      if (project == null)
        return;

      // Throws on the first item holding a connector object; base.Check runs only when no item
      // uses one.
      project.ProjectItems.ForEach(delegate(ProjectManaging.IProjectItem projectItem)
      {
        if (CheckIfIsUsed(projectItem))
          throw new LicenseException(Resources.Strings.WebServiceWideTrackConnectorNotLicensed);
      });

      base.Check();
    }

    protected override string ConstructLicenseExceptionMessage(int keyValue, int count)
    {
      return Resources.Strings.LicenseDisabled;
    }

    #endregion Check implementation

    #region User interface

    public override string GetLicensedParamsInfo()
    {
      ProjectManaging.Project project = ProjectManaging.Project.Instance;
      if (project != null)
      {
        foreach (ProjectManaging.IProjectItem projectItem in project.ProjectItems)
          if (CheckIfIsUsed(projectItem))
            return Resources.Strings.Used;
      }

      return Resources.Strings.NotUsed;
    }

    private bool IsEnabled
    {
      get { return string.Equals(Resources.Strings.YesSmall, LicenseInformation); }
    }

    #endregion User interface

    #region Implementation

    private static bool CheckIfIsUsed(ProjectManaging.IProjectItem projectItem)
    {
      // True if any tree of the item has a tagged node storing a connector object; unlike
      // GetOwnTagsCount, every item type and tree type is checked.
      return projectItem.ListObjectTrees.Any(tree => tree.NodeMap.Values.OfType<Trees.ITaggedObjectTreeNode>().Select((Trees.ITaggedObjectTreeNode node) => ((Trees.ITreeNode)node).
        StoredObject).OfType<WebServiceWideTrackDAConnectorObject>().Any());
    }

    public int GetOwnTagsCount()
    {
      ProjectManaging.Project project = ProjectManaging.Project.Instance;
      if (project != null)
      {
        // Only Normal items and primary trees count; for example, two connectors with 3 and 2
        // connector-specific descriptors give 5.
        return project.ProjectItems.Where(item => item.ProjectItemType == ProjectManaging.ProjectItemType.Normal).
          Sum(item => item.ListObjectTrees.OfType<Trees.TaggedObjectPrimaryTree>().Sum(tree => tree.NodeMap.Values.OfType<Trees.ITaggedObjectTreeNode>().
          Where(node => ((Trees.ITreeNode)node).StoredObject is WebServiceWideTrackDAConnectorObject).Select(node => ((Trees.ITreeNode)node).
          StoredObject as WebServiceWideTrackDAConnectorObject).Sum(webServiceConnector => webServiceConnector.
          TagDescriptors.OfType<TagManaging.WebServiceWideTrackDATagDescriptor>().Count())));
      }

      return 0;
    }

    #endregion Implementation

    #region Interface ITagSourceLicense

    public bool IsAdditionalModule { get { return true; } }

    public bool IsLicenced
    {
      get
      {
        int value;

        // Trial registrations count as value 1, so they are licensed; otherwise the registered
        // value must parse as a nonzero integer, and missing or text values mean unlicensed.
        return
          int.TryParse(ApplicationHost.Instance.RegistrationInformation.IsTrial ? 1.ToString(CultureInfo.CurrentCulture) : ApplicationHost.Instance.RegistrationInformation.Value(ComponentName), out value) && value != 0;
      }
    }

    #endregion Interface ITagSourceLicense
  }
}
