using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using TD.SandBar;
using Ralvatix.Tools.UIBlocks.HierarchicalPropertySheets;
using Ralvatix.ObjectModel.Resources;


namespace Ralvatix.ObjectModel.BindingTemplates
{
  /// <summary>
  /// Drag-and-drop helper for rebinding; it is ICloneable so each editor control can get its own
  /// copy.
  /// </summary>
  internal interface IRebindingDragDropHelper : ICloneable
  {
    /// <summary>
    /// Must be called with the editor control before the other members are used.
    /// </summary>
    void Initialize( Trees.Design.CollectionEditorControl editorControl );


    /// <summary>
    /// point is in the same coordinates as the point passed to DoAction.
    /// </summary>
    DragDropEffects GetAllowedDragDropEffects( Point point, System.Collections.IList objects );


    /// <summary>
    /// Runs after the main drop action for the same point and objects.
    /// </summary>
    void AdditionalDragDropAction( Point point, System.Collections.IList objects );


    ///<summary>
    ///  Выполнение действия над перетаскиваемыми объектами
    ///<param name="point">Позиция из DragEventArgs.GetMousePosition</param>
    ///<param name="objects">Перетягиваемые объекты</param>
    /// </summary>
    bool DoAction( Point point, IList objects );


    /// <summary>
    /// Toolbar items this helper adds to the editor control.
    /// </summary>
    ToolbarItemBase[] GetToolbarItems();


    ///<summary>
    ///  Проверка на возможность добавить объект
    ///<param name="modelItem">Добавляемый элемент</param>
    /// </summary>
    bool Check(Object modelItem);


    /// <summary>
    /// Погасить выделенные строки
    /// </summary>
    void LowlightRows();


    /// <summary>
    /// Подсветить строки
    /// </summary>
    /// <param name="rowIndex">Индекс</param>
    /// <param name="count">Число строк</param>
    void HighlightRows(int rowIndex, int count);
  }
}
