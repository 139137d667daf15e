/*
 * Selects what gets initialized: parameters, data sources, or both.
 */
namespace Ralvatix.ObjectModel.PresentationManaging.Design
{
  public enum EditorInitState
  {
    Parameters = 0,
    DataSources,
    Both
  }
}
