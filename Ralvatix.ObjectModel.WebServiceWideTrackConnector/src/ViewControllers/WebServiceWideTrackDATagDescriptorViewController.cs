/*
 * Shows web-service DA tag descriptors with a tag icon that is registered once during prototype
 * setup and returned as the small icon for every instance.
 */
#region using block

using Ralvatix.ObjectModel.ViewControllers;
using Ralvatix.Tools;
using Ralvatix.Tools.ViewControllers;

#endregion using block

namespace Ralvatix.ObjectModel.WebServiceWideTrackConnector.ViewControllers
{
  internal sealed class WebServiceWideTrackDATagDescriptorViewController :
    TagDescriptorViewController
  {
    protected override void InitializePrototype()
    {
      base.InitializePrototype();
      DefaultSmallIconIndex = RegisterSmallIcon(Resources.LR.GetIcon(@"Tag.ico"));
    }

    public override int SmallIconIndex { get { return DefaultSmallIconIndex; } }
  }
}
