using System;

namespace Ralvatix.ObjectModel.ScriptManaging.Design
{
  /// <summary>
  /// Параметры события вида имя-значение, содержащие идентификатор скрипт-дескриптора. 
  /// </summary>
  public class ScriptIdEventArgs : EventArgs
  {
    /// <summary>
    /// Идентификатор скрипт-дескриптора. 
    /// </summary>
    public Guid Id { get; set; }
  }
}
