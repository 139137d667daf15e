using System;
using Ralvatix.ObjectModel.Resources;
using Ralvatix.ObjectModel.Trees;
using Ralvatix.Tools.Utilities;

namespace Ralvatix.ObjectModel.ScriptManaging.Design
{
  /// <summary>
  /// Помощник копирования сценария в объект (копирования ScriptDecriptor) в объект.
  /// </summary>
  public class CopyScriptToObjectHelper : ScriptActionHelperBase
  {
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
      // All three checks run before the base action, so an invalid input fails before anything is
      // changed.
      Constraints.CheckNotNull(parent, nameof(parent));
      Constraints.CheckNotNull(child, nameof(child));
      Constraints.CheckNotNullOrEmpty(newName, nameof(newName));

      base.DoAction(parent, child, newName);

      // The source is cloned, so the original script stays on its object.
      ScriptDescriptor script = (ScriptDescriptor) ((ICloneable) child).Clone();
      // The name is assigned only when it differs, which avoids a redundant property change.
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
      get { return Strings.ScriptAdded; }
    }
  }
}
