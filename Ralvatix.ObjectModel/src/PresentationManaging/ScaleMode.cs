/*
 * Scaling mode, either grow only or grow and shrink, with localized names.
 */
using Ralvatix.ObjectModel.Resources;

namespace Ralvatix.ObjectModel.PresentationManaging
{
  public enum ScaleMode
  {
    [LDisplayName( "ScaleModeGrowOnly" )]
    GrowOnly,
    [LDisplayName( "ScaleModeGrowAndShrink" )]
    GrowAndShrink
  }
}
