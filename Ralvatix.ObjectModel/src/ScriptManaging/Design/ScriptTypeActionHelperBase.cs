using Ralvatix.ObjectModel.Trees;
using Ralvatix.Tools.ViewControllers;

namespace Ralvatix.ObjectModel.ScriptManaging.Design
{
  /// <summary>
  /// Базовый класс для операций с типами скриптов.
  /// </summary>
  public class ScriptTypeActionHelperBase : CustomActionBase
  {
    /// <summary>
    /// Инициализация класса значениями по умолчанию.
    /// </summary>
    public ScriptTypeActionHelperBase()
    {
      // Only the child type is restricted. The derived helpers check the parent type themselves.
      ChildType = typeof (ScriptDescriptorTypeTreeNode);
    }
  }
}
