using System;
using Ralvatix.ObjectModel.Resources;
using Ralvatix.ObjectModel.Trees;
using Ralvatix.Tools.Utilities;

namespace Ralvatix.ObjectModel.ScriptManaging.Design
{
  /// <summary>
  /// Помощник, перемещающий scriptDescriptorTypeTree в объект.
  /// </summary>
  public class CopyScriptTypeToLibraryFolderHelper : ScriptTypeActionHelperBase
  {
    /// <summary>
    /// Проверяет правомерность операции.
    /// </summary>
    /// <param name="parent">Объект, к которому копируется набор сценариев.</param>
    /// <param name="child">Копируемый набор сценариев.</param>
    /// <exception cref="ArgumentException">parent неправильного типа.</exception>
    public override bool CheckAction(object parent, object child)
    {
      if (!base.CheckAction(parent, child))
      {
        return false;
      }

      // Only a type tree or a tree node is accepted as the target. Any other parent throws instead
      // of returning false.
      if (!(parent is ScriptDescriptorTypeTree) && !(parent is ScriptDescriptorTypeTreeNode))
      {
        throw new ArgumentException(
          StringUtilities.Format(Strings.Argument_must_be_type,
            typeof (ScriptDescriptorTypeTreeNode).Name + ", " + typeof (ScriptDescriptorTypeTree).Name),
          nameof(parent));
      }

      return true;
    }

    /// <summary>
    /// Выполняет действие.
    /// </summary>
    /// <param name="parent">Объект, к которому копируется набор сценариев.</param>
    /// <param name="child">Копируемый набор сценариев.</param>
    /// <param name="newName">Имя нового сценария. Не может равняться <see cref="string.Empty"/>.</param>
    /// <remarks>
    /// Для успешного выполнения требуется, чтобы newName не являлось пустой строкой.
    /// </remarks>
    public override void DoAction(object parent, object child, string newName)
    {
      Constraints.CheckNotNull(parent, nameof(parent));
      Constraints.CheckNotNull(child, nameof(child));
      Constraints.CheckNotNullOrEmpty(newName, nameof(newName));

      base.DoAction(parent, child, newName);

      // Copied as a clone, so the source node stays in its folder.
      ScriptDescriptorTypeTreeNode newChild = (ScriptDescriptorTypeTreeNode) ((ICloneable) child).Clone();
      if (newChild.Name != newName)
      {
        newChild.Name = newName;
      }

      ScriptDescriptorTypeTree parentTree = parent as ScriptDescriptorTypeTree;
      // A whole tree as the target means its root node.
      ScriptDescriptorTypeTreeNode parentNode = parentTree != null ?
        (ScriptDescriptorTypeTreeNode) parentTree.RootNode :
        (ScriptDescriptorTypeTreeNode) parent;
      parentNode.Nodes.Add(newChild);
    }

    /// <summary>
    /// Operation description.
    /// </summary>
    protected override string OperationName
    {
      get { return Strings.ScriptTypeAdded; }
    }
  }
}
