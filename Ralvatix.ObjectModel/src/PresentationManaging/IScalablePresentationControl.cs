using System;
using Ralvatix.Tools.Scripting;

namespace Ralvatix.ObjectModel.PresentationManaging
{
  // Interface for scaling controls
  public interface IScalablePresentationControl
  {
    ScaleType ScaleType { get; set; }
    ScaleMode ScaleMode { get; set; }
    // Object owner should call this function for scale
    float CalculateZoomFactor();
    /// <summary>
    /// Upper bound for Zoom.
    /// </summary>
    float GetMaxZoomLimit();
    float Zoom { get; set; }
  }
}
