/*
 * Serializable enum for how a bound value is used, with the modes None, Constant or Binding, each
 * tagged with an LDisplayName key.
 */
using System;
using Ralvatix.ObjectModel.TimeSeriesAnalysis.Resources;
using Ralvatix.Tools;

namespace Ralvatix.ObjectModel.TimeSeriesAnalysis.Model
{
    /// <summary>
    /// Specifies the way of bound variable usage
    /// </summary>
    [Serializable]
    public enum ConstBindedValueMode
    {
        [LDisplayName("UseUnitMode_None")]
        None = 0,
        [LDisplayName("UseUnitMode_Constant")]
        Constant = 1,
        [LDisplayName("UseUnitMode_Binding")]
        Binding = 2
    }
}
