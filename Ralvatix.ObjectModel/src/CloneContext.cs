namespace Ralvatix.ObjectModel
{
  /// <summary>
  /// Tells a cloning procedure why it is cloning, which decides whether library elements are
  /// reinitialised.
  /// </summary>
  public enum CloneContext
    {
    /// <summary>
    /// Прцедура дублирования не указана
    /// </summary>
    Empty,
    /// <summary>
    /// Клонирование владельца контейнера дочерних элементов (владелец не переинициализируется?, должен не трогаться!). 
    /// Библиотечные элементы не переинициализируются!
    /// </summary>
    OwnerCloning,
    /// <summary>
    /// Использование как библиотечного шаблона(переиницаилизация библиотечных элементов)
    /// </summary>
    AssignLibraryPart,
    }
}
