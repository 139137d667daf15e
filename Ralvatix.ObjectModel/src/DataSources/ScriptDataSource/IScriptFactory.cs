using Ralvatix.Tools.Scripting;
using Ralvatix.Tools.Parameters;


namespace Ralvatix.ObjectModel.DataSources.ScriptDataSource
{
  #region IScriptFactory interface
  /// <summary>
  /// Фабрика для создания скриптов
  /// </summary>
  public interface IScriptFactory : IStandartScript
  {
    /// <summary>
    /// Создать скрипт
    /// </summary>
    /// <returns>Скрипт</returns>
    IDataSourceScript Create();
  }
  #endregion
}
