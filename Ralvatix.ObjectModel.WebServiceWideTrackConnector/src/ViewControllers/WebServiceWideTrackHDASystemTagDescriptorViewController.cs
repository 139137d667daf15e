/*
 * Presents the system tag descriptor with its own icon, keeps it from being deleted and limits
 * renaming.
 */
#region using block

using Ralvatix.ObjectModel.ViewControllers;
using Ralvatix.Tools;
using Ralvatix.Tools.Utilities;
using Ralvatix.Tools.ViewControllers;

#endregion using block

namespace Ralvatix.ObjectModel.WebServiceWideTrackConnector.ViewControllers
{
  internal sealed class WebServiceWideTrackHDASystemTagDescriptorViewController :
    TagDescriptorViewController
  {
    protected override void InitializePrototype()
    {
      base.InitializePrototype();
      DefaultSmallIconIndex = RegisterSmallIcon(Resources.LR.GetIcon(@"SystemTag.ico"));
    }

    public override int SmallIconIndex { get { return DefaultSmallIconIndex; } }

    public override string Name
    {
      get { return base.Name; }
      set
      {
        // Assigning the current name again does nothing.
        if (TagDescriptor.Name.Equals(value))
          return;
        // Any new name other than "System" fails the read-only check; the setter never passes a
        // value on to the base.
        if (value != @"System")
          Constraints.CheckNotIsReadOnly(true, "Name");
      }
    }

    protected override bool IsVerbEnabledImpl(Verb verb)
    {
      // Delete is always disabled; every other verb follows the base rules.
      return verb.Id != ViewController.DeleteVerbId && base.IsVerbEnabledImpl(verb);
    }
  }
}
