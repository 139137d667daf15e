using System;
using Ralvatix.ObjectModel.Resources;
using Ralvatix.ObjectModel.Trees;
using Ralvatix.Tools.Utilities;

namespace Ralvatix.ObjectModel.ScriptManaging.Design
{
  /// <summary>
  /// Помощник перемещения scriptDescriptorTypeTree в объект.
  /// </summary>
  public class MoveScriptTypeToLibraryFolderHelper : ScriptTypeActionHelperBase
  {
    /// <summary>
    /// Проверяет, может ли быть выполнено перемещение.
    /// </summary>
    /// <param name="parent">Объект, к которому копируется набор сценариев..</param>
    /// <param name="child">Копируемый набор сценариев.</param>
    /// <exception cref="ArgumentException">parent неправильного типа.</exception>
    /// <returns>
    /// <see langword="true" />, если проверка прошла успешно.
    /// <see langword="false" />, если проверка не прошла.
    /// </returns>
    public override bool CheckAction(object parent, object child)
    {
      if (!base.CheckAction(parent, child))
      {
        return false;
      }

      // A tree as the target is reduced to its root node.
      ScriptDescriptorTypeTree parentTree = (parent as ScriptDescriptorTypeTree);
      ScriptDescriptorTypeTreeNode parentNode = parentTree != null ?
        (ScriptDescriptorTypeTreeNode) parentTree.RootNode :
        (ScriptDescriptorTypeTreeNode) parent;

      // Reached when parent is a tree with no root node. Any other wrong type fails on the cast
      // above instead.
      if (parentNode == null)
      {
        throw new ArgumentException(
          StringUtilities.Format(Strings.Argument_must_be_type,
            typeof (ScriptDescriptorTypeTreeNode).Name + ", " + typeof (ScriptDescriptorTypeTreeNode).Name),
          nameof(parent));
      }

      ScriptDescriptorTypeTreeNode childNode = (ScriptDescriptorTypeTreeNode) child;

      // Moving a node into the folder it is already in is refused.
      if (childNode.Parent == parentNode)
      {
        return false;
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
      // This method does not check its arguments, so a null or empty newName is passed through
      // unchanged.
      base.DoAction(parent, child, newName);

      // The node itself is moved, not a clone, and it is renamed before the move.
      ScriptDescriptorTypeTreeNode newChild = (ScriptDescriptorTypeTreeNode) child;
      if (newChild.Name != newName)
      {
        newChild.Name = newName;
      }

      ScriptDescriptorTypeTree parentTree = parent as ScriptDescriptorTypeTree;
      ScriptDescriptorTypeTreeNode parentNode = parentTree != null ?
        (ScriptDescriptorTypeTreeNode) parentTree.RootNode :
        (ScriptDescriptorTypeTreeNode) parent;

      // The moved node goes first among its siblings, at index 0.
      parentNode.Tree.MoveNode(newChild, parentNode, 0);
    }

    /// <summary>
    /// Operation description.
    /// </summary>
    protected override string OperationName
    {
      get { return Strings.ScriptTypeMoved; }
    }
  }
}
