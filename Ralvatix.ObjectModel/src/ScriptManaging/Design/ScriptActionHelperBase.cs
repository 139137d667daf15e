using Ralvatix.ObjectModel.Trees;
using Ralvatix.Tools.ViewControllers;

namespace Ralvatix.ObjectModel.ScriptManaging.Design
{
  /// <summary>
  /// Базовый класс для операций со скриптами
  /// </summary>
  public class ScriptActionHelperBase : CustomActionBase
  {
    /// <summary>
    /// Инициализация класса значениями по умолчанию.
    /// </summary>
    public ScriptActionHelperBase()
    {
      // The parent must be an object tree node and the child a script descriptor.
      ParentType = typeof (ITaggedObjectTreeNode);
      ChildType = typeof (ScriptDescriptor);
    }
  }
}
