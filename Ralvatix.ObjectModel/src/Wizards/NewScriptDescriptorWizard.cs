using Ralvatix.ObjectModel.Resources;
using Ralvatix.ObjectModel.ScriptManaging;
using Ralvatix.Tools.Utilities;
using Ralvatix.Tools.ViewControllers;
using Ralvatix.Tools.NameTemplates;
using System.Collections.Generic;

namespace Ralvatix.ObjectModel.Wizards
{
  /// <summary>
  /// Визард для создания <see cref="ScriptDescriptor"/> .
  /// </summary>
  public class NewScriptDescriptorWizard : WizardBase, ITemplateSupportWizard
  {
    #region Public Constants

    /// <summary>
    /// Категория визарда.
    /// </summary>
    public const string WizardCategory = "NewScriptDescriptorWizard";

    #endregion Public Constants

    #region Private variables

    /// <summary>
    /// Тема помощи.
    /// </summary>
    private readonly string m_helpTopic = "taggedobjectscripts";

    #endregion Private variables

    #region Public Constructors

    /// <summary>
    /// Конструктор класса <see cref="NewScriptDescriptorWizard"/>.
    /// </summary>
    public NewScriptDescriptorWizard()
    {
      // Batch limit of 100 scripts.
      LoadIcon(LR.GetIcon("script.ico"));

      MaxQuantity = 100;
    }

    #endregion Public Constructors

    #region Public Properties

    /// <summary>
    /// Категория визарда создания нового описателя скрипта.
    /// </summary>
    public override string Category
    {
      get { return Strings.NewScriptWizard_category; }
    }

    /// <summary>
    /// Описание визарда создания нового описателя скрипта.
    /// </summary>
    public override string Description
    {
      get { return Strings.NewScriptWizard_description; }
    }

    /// <summary>
    /// Признак того, что данный визард входит в состав визардов по умолчанию.
    /// </summary>
    public override bool IsDefault
    {
      get { return true; }
    }

    /// <summary>
    /// Возвращает тему помощи.
    /// </summary>
    public override string HelpTopic
    {
      get { return m_helpTopic; }
    }

    /// <summary>
    /// Максимальное количество объектов.
    /// </summary>
    public int MaxQuantity { get; set; }

    #endregion Public Properties

    #region Public Methods

    /// <summary>
    /// Активирует визард для создания описателя скрипта.
    /// </summary>
    /// <param name="name">Имя описателя скрипта.</param>
    /// <param name="parent">Родительская таговая сущность.</param>
    /// <exception cref="System.ArgumentNullException">Параметр name имеет пустое значение.</exception>
    /// <exception cref="Tools.ArgumentEmptyException">Значение параметра name пустое</exception>
    /// <exception cref="System.ArgumentNullException">Параметр parent имеет пустое значение.</exception>
    public virtual void Activate(string name, ITaggedObject parent)
    {
      // Throws on null or empty name and on null parent, before anything is added.
      Constraints.CheckNotNullOrEmpty(name, "name");
      Constraints.CheckNotNull(parent, "parent");

      var descriptor = AddItem(name, parent) as ScriptDescriptor;

      // A null result from AddItem skips opening the editor.
      if (descriptor != null)
      {
        using (var viewController = ViewController.GetViewController(descriptor))
        {
          if (viewController != null)
          {
            viewController.DoVerb(viewController.DefaultVerb);
          }
        }
      }
    }

    /// <summary>
    /// Активирует визард для создания нескольких скриптов.
    /// </summary>
    /// <param name="name">Имя скрипта.</param>
    /// <param name="parentObject">Родительский объект.</param>
    /// <param name="quantity">Количество скриптов.</param>
    /// <param name="template">Шаблон имени.</param>
    public virtual void Activate(string name, object parentObject, int quantity, Template template)
    {
      Constraints.CheckNotNullOrEmpty(name, "name");
      Constraints.CheckNotNull(parentObject, "parentObject");
      Constraints.CheckNotNull(template, "template");

      var helper = new TemplateSupportWizardHelper();
      // Zero quantity creates nothing; the template null test repeats the check above it.
      if (quantity != 0 && template != null)
      {
        var commonDescription = Strings.CreatingScripts;
        var processDescription = Strings.CreatingScript;
        var errorTemplateMessage = Strings.CreatingScriptsDescErrorBadTemplate;

        // The parent is passed on unchecked; AddItem skips parents that are not tagged objects.
        helper.CreateItems(GetOwnerItemsNames, AddItem, parentObject, quantity,
                               template, commonDescription, processDescription, errorTemplateMessage, null);
      }
    }

    /// <summary>
    /// Добавляет единичку.
    /// </summary>
    /// <param name="name">Имя добавляемого элемента.</param>
    /// <param name="parentObject">Родительский объект.</param>
    /// <param name="optionalParams">Дополнительные параметры.</param>
    public virtual object AddItem(string name, object parentObject, params object[] optionalParams)
    {
      var parent = parentObject as ITaggedObject;
      if (parent != null)
      {
        // Adds straight to the owner's script list; name uniqueness is left to the template and to
        // the dialog checks.
        var scriptDescriptor = new ScriptDescriptor(name);
        parent.ScriptDescriptors.Add(scriptDescriptor);
        return scriptDescriptor;
      }

      return null;
    }
    /// <summary>
    /// Возвращает список имён существующих объектов.
    /// </summary>
    /// <param name="parentObject">Родительский объект.</param>
    /// <returns>Список имён существующих объектов.</returns>
    public List<string> GetOwnerItemsNames(object parentObject)
    {
      var parent = parentObject as ITaggedObject;
      if (parent != null)
      {
        var ownerTypesNames = new List<string>();
        var scripts = parent.ScriptDescriptors;
        // A null or empty script list yields an empty list, not null.
        if (scripts != null && scripts.Count > 0)
        {
          foreach (ScriptDescriptor script in scripts)
          {
            // Exact type match, so subclasses of ScriptDescriptor are left out of the names the
            // template must avoid.
            if (script.GetType() == typeof(ScriptDescriptor))
              ownerTypesNames.Add(script.Name);
          }
        }
        return ownerTypesNames;
      }
      return null;
    }

    #endregion Public Methods
  }
}
