using System;
using Ralvatix.ObjectModel.Resources;
using Ralvatix.ObjectModel.Trees;
using Ralvatix.Tools.Utilities;
using Ralvatix.Tools.ViewControllers;

namespace Ralvatix.ObjectModel.ScriptManaging.Design
{
  /// <summary>
  /// Помощник перемещения сценария в объект (ScriptDecriptor) в объект.
  /// </summary>
  public class MoveScriptToObjectHelper : ScriptActionHelperBase
  {
    /// <summary>
    /// Проверяет, может ли быть выполнена данная операция.
    /// </summary>
    /// <param name="parent">Объект, к которому копируется набор сценариев.</param>
    /// <param name="child">Копируемый набор сценариев.</param>
    /// <exception cref="ArgumentException">parent неправильного типа.</exception>
    /// <returns>
    /// <see langword="true" />, если с столь заданными параметрами можно произвести копирование.
    /// <see langword="false" />, если такое копирование запрещено.
    /// </returns>
    public override bool CheckAction(object parent, object child)
    {
      if (!base.CheckAction(parent, child))
      {
        return false;
      }

      // The controller is disposed when this block ends. It is only used to find the object that
      // currently owns the script.
      using (ViewController controller = ViewController.GetViewController(child))
      {
        ITaggedObjectTreeNode destObject = (ITaggedObjectTreeNode) parent;
        // Moving a script onto its current owner is refused.
        if (controller.ModelItemOwner == destObject.StoredObject)
        {
          return false;
        }
      }

      return true;
    }

    /// <summary>
    /// Выполняет действие.
    /// </summary>
    /// <param name="parent">Объект, к которому копируется набор сценариев.</param>
    /// <param name="child">Копируемый набор сценариев.</param>
    /// <param name="newName">Имя нового сценария. Не может равняться <see cref="string.Empty"/>.</param>
    public override void DoAction(object parent, object child, string newName)
    {
      Constraints.CheckNotNull(parent, nameof(parent));
      Constraints.CheckNotNull(child, nameof(child));
      Constraints.CheckNotNullOrEmpty(newName, nameof(newName));

      base.DoAction(parent, child, newName);

      ScriptDescriptor script = (ScriptDescriptor) child;
      using (ViewController controller = ViewController.GetViewController(child))
      {
        // The script is deleted from its source and moved as-is when its owner is a primary tree
        // node or the target is a library node. In every other case a clone is added and the
        // source is kept.
        if (controller.ModelItemOwner is TaggedObjectPrimaryTreeNode || parent is TaggedObjectLibraryTreeNode)
        {
          controller.DoVerb(ViewController.DeleteVerbId);
        }
        else
        {
          script = (ScriptDescriptor) script.Clone();
        }
      }

      if (script.Name != newName)
      {
        script.Name = newName;
      }

      ((ITaggedObjectTreeNode) parent).StoredObject.ScriptDescriptors.Add(script);
    }

    /// <summary>
    /// Operation description.
    /// </summary>
    protected override string OperationName
    {
      get { return Strings.ScriptMoved; }
    }
  }
}
