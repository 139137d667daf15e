using System;

namespace Ralvatix.GraphicEngine.Primitives.PrimitiveTable
{
  /// <summary>
  /// Стратегия создания новых ячеек таблицы
  /// </summary>
  [Serializable]
  public class CreateCellStrategy : ICloneable
  {
    /// <summary>
    /// Создание новой ячейки
    /// </summary>
    /// <param name="owner">Таблица-владелец</param>
    /// <param name="column">Колонка, к которой относится новая ячейка</param>
    /// <param name="row">Строка, к которой относится новая ячейка</param>
    /// <returns></returns>
    public virtual TableItem CreateCell(Table owner, TableItem column, TableItem row)
    {
      // The column and row are not used here; they are available to overriding strategies that
      // need them to build the cell.
      return new TableCell(owner);
    }

    /// <summary>
    /// Копирование стратегии
    /// </summary>
    /// <returns></returns>
    public object Clone()
    {
      // This is a shallow copy, so any reference fields added in a derived strategy will be shared
      // by both copies.
      return this.MemberwiseClone();
    }
  }
}
