namespace Ralvatix.ObjectModel.Binding
{
  /// <summary>
  /// Сервис привязки условий тегов: регистрирует привязчики условий так же, как
  /// <see cref="IAttributeBindService"/> - привязчики атрибутов.
  /// </summary>
  public interface IAlarmConditionBindService : IAttributeBindService
  {
  }
}
