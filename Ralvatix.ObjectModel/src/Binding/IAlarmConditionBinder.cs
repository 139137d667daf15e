namespace Ralvatix.ObjectModel.Binding
{
  /// <summary>
  /// Marks the binders of alarm conditions (plain and combined).
  /// </summary>
  public interface IAlarmConditionBinder
  {
  }
}
