using Ralvatix.ObjectModel.Resources;

namespace Ralvatix.ObjectModel.Wizards
{
  /// <summary>
  /// Представляет визард нового проекта.
  /// </summary>
  public abstract class NewProjectWizard : WizardBase
  {
    #region Public Constants

    /// <summary>
    /// Категория визарда создания нового проекта.
    /// </summary>
    public const string WizardCategory = "NewProjectWizard";

    #endregion

    #region Public Methods

    /// <summary>
    /// Активирует визард нового проекта.
    /// </summary>
    /// <param name="projectName">Имя проекта.</param>
    /// <param name="projectItemName">Имя единицы проекта.</param>
    /// <param name="isClosePreviousProject">Признак закрытия предыдущего проекта.</param>
    public abstract void Activate(string projectName, string projectItemName, bool isClosePreviousProject);

    /// <summary>
    /// Метод проверки существования проекта.
    /// </summary>
    /// <param name="projectName">Имя проекта.</param>
    /// <param name="projectItemName">Имя единицы проекта.</param>
    /// <param name="isClosePreviousProject">Признак закрытия предыдущего проекта.</param>
    public abstract bool Validate(string projectName, string projectItemName, bool isClosePreviousProject);

    #endregion

    #region Public Properties

    /// <summary>
    /// Возвращает признак того, что проект должен быть помещен в некоторое известное место на диск, либо признак того, что проект был сохранен именно до вызова визарда. 
    /// </summary>
    public virtual bool IsHasWellKnownPlace
    {
      // Defaults to false, so only wizards that override it claim a fixed location.
      get { return false; }
    }

    /// <summary>
    /// Признак того, что раскрывающийся список категорий визардов будет содержать только категорию <see cref="NewProjectWizard.WizardCategory"/>.
    /// </summary>
    public abstract bool IsProject
    {
      // True keeps the category list to the project category only; the simple project-item wizard
      // returns false.
      get;
    }

    #endregion

    #region Protected Constructors

    /// <summary>
    /// Конструктор класса <see cref="NewProjectWizard"/>.
    /// </summary>
    protected NewProjectWizard()
    {
    }

    #endregion
  }
}
