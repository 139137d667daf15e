/*
 * Scaling type: none, proportional, or XForm, each with a localized display name.
 */
using Ralvatix.ObjectModel.Resources;

namespace Ralvatix.ObjectModel.PresentationManaging
{
  public enum ScaleType
  {
    [LDisplayName( "ScaleTypeNo" )]
    No,
    [LDisplayName( "ScaleTypeProportional" )]
    Proportional,
    [LDisplayName( "ScaleTypeXForm" )]
    XForm
  }
}
