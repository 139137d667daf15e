/*
 * Declares an empty serializable model type with no state or behavior.
 */
namespace Ralvatix.ObjectModel.TimeSeriesAnalysis.Model
{
    [System.Serializable]
    public class Bounds
    {
    }
}
