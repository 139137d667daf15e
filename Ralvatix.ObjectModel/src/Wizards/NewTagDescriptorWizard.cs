using System;
using System.Collections.Generic;
using Ralvatix.Tools;
using Ralvatix.Tools.Logging;
using Ralvatix.Tools.UIBlocks;
using Ralvatix.Tools.Utilities;
using Ralvatix.ObjectModel.Resources;
using Ralvatix.ObjectModel.TagManaging;
using Ralvatix.Tools.ViewControllers;
using Ralvatix.Tools.NameTemplates;

namespace Ralvatix.ObjectModel.Wizards
{
  /// <summary>
  /// Представляет визард нового описателя тега.
  /// </summary>
  public abstract class NewTagDescriptorWizard : WizardBase, ITemplateSupportWizard
  {
    #region Public Constants

    /// <summary>
    /// Категория.
    /// </summary>
    public const string WizardCategory = "NewTagDescriptorWizard";

    #endregion

    #region Public Methods

    /// <summary>
    /// Активирует создание описателя тега.
    /// </summary>
    /// <param name="name">Имя нового описателя тега.</param>
    /// <param name="owner">Родительская таговая сущность, т.е <see cref="Presentation"/> или <see cref="BehaviorModel"/>.</param>
    /// <exception cref="ArgumentNullException">Параметр name имеет пустое значение.</exception>
    /// <exception cref="Tools.ArgumentEmptyException">Значение параметра name пустое</exception>
    /// <exception cref="ArgumentNullException">Параметр owner имеет пустое значение.</exception>
    public abstract void Activate(string name, ITaggedObject owner);

    /// <summary>
    /// Активирует визард для выбранных типов тегов.
    /// </summary>
    public abstract void Activate(string name, object parentObject, int quantity, Template template);

    /// <summary>
    /// Добавляет тег с типом указанным в optionalParams[0].
    /// </summary>
    /// <param name="name">Имя добавляемого элемента.</param>
    /// <param name="parentObject">Родительский объект.</param>
    /// <param name="optionalParams">Дополнительные параметры.</param>
    public abstract object AddItem(string name, object parentObject, params object[] optionalParams);

    /// <summary>
    /// Получает список имён существующих объектов.
    /// </summary>
    /// <param name="parentObject">Родительский объект.</param>
    /// <returns>Список имён существующих объектов.</returns>
    public abstract List<string> GetOwnerItemsNames(object parentObject);

    #endregion

    /// <summary>
    /// Конструктор класса <see cref="NewTagDescriptorWizard"/>.
    /// </summary>
    public NewTagDescriptorWizard()
    {
      // Tags allow far larger batches than scripts or presentations: up to 10000 rather than 100.
      MaxQuantity = 10000;
    }

    /// <summary>
    /// Максимальное количество.
    /// </summary>
    public int MaxQuantity { get; set; }
  }
}
