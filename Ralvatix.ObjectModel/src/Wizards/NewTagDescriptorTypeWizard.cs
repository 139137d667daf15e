using Ralvatix.ObjectModel.Trees;
using Ralvatix.Tools.NameTemplates;

namespace Ralvatix.ObjectModel.Wizards
{
  /// <summary>
  /// Представляет визард нового описателя типа тега.
  /// </summary>
  public abstract class NewTagDescriptorTypeWizard : WizardBase
  {
    #region Public Constants

    /// <summary>
    /// Категория.
    /// </summary>
    public const string WizardCategory = "NewTagWizard";

    #endregion

    /// <summary>
    /// Конструктор класса <see cref="NewTagDescriptorTypeWizard"/>.
    /// </summary>
    public NewTagDescriptorTypeWizard()
    {
      // One object by default; batch mode also needs Template set before Activate.
      Quantity = 1;
    }

    /// <summary>
    /// Активирует визард для создания описателя тега.
    /// </summary>
    /// <param name="name">Имя описателя тега.</param>
    /// <param name="parentNode">Узел для создания без шаблона.</param>
    public abstract void Activate(string name, ObjectTreeNode parentNode);

    /// <summary>
    /// Получает или устанавливает количество объектов.
    /// </summary>
    public int Quantity { get; set; }

    /// <summary>
    /// Получает или устанавливает шаблон имени.
    /// </summary>
    public Template Template { get; set; }
  }
}
