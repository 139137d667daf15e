
/*
 * Loads runtime parameters into a view and shows or hides them.
 */
namespace Ralvatix.ObjectModel.PresentationManaging
{
  public interface IRuntimeParametersViewControl
  {
    void LoadRunTimeParameters();
    void HideParameters();
    void ShowParameters();
  }
}
