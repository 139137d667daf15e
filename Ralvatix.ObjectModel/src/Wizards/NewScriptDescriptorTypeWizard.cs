using Ralvatix.ObjectModel.Resources;
using Ralvatix.ObjectModel.Trees;
using Ralvatix.ObjectModel.ScriptManaging;
using Ralvatix.Tools;
using Ralvatix.Tools.Utilities;
using Ralvatix.Tools.ViewControllers;
using Ralvatix.Tools.NameTemplates;
using System;
using System.Collections.Generic;

namespace Ralvatix.ObjectModel.Wizards
{
  /// <summary>
  /// Визард для создания <see cref="ScriptDescriptorType"/> .
  /// </summary>
  public class NewScriptDescriptorTypeWizard : WizardBase, ITemplateSupportWizard
  {
    /// <summary>
    /// Категория.
    /// </summary>
    public const string WizardCategory = "NewScriptWizard";

    /// <summary>
    /// Тема помощи.
    /// </summary>
    private readonly string m_helpTopic = "taggedobjectscripts";

    /// <summary>
    /// Конструктор класса <see cref="NewScriptDescriptorTypeWizard"/>.
    /// </summary>
    public NewScriptDescriptorTypeWizard()
    {
      // Batch limit of 100, passed to the dialog's quantity control.
      LoadIcon(LR.GetIcon("ScriptType.ico"));

      MaxQuantity = 100;
    }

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
    public override string HelpTopic { get { return m_helpTopic; } }

    /// <summary>
    /// Максимальное количество объектов.
    /// </summary>
    public int MaxQuantity { get; set; }

    /// <summary>
    /// Активирует создание описателя скрипта.
    /// </summary>
    /// <param name="name">Имя нового описателя скрипта.</param>
    /// <param name="parentNode">Родительский узел.</param>
    /// <exception cref="System.ArgumentNullException">Параметр name имеет пустое значение.</exception>
    /// <exception cref="Tools.ArgumentEmptyException">Значение параметра name пустое</exception>
    /// <exception cref="System.ArgumentNullException">Параметр parentNode имеет пустое значение.</exception>
    public void Activate(string name, ObjectTreeNode parentNode)
    {
      if (name == null)
      {
        throw new ArgumentNullException("name", Strings.ArgumentNull);
      }
      if (name.Length == 0)
      {
        throw new ArgumentEmptyException("name", Strings.NameEmpty);
      }
      if (parentNode == null)
      {
        throw new ArgumentNullException("parentNode", Strings.ArgumentNull);
      }

      // The returned item can be null, in which case no editor is opened.
      var item = AddItem(name, parentNode) as ScriptDescriptorType;

      // The default verb opens the new type for editing right after creation.
      using (var viewController = ViewController.GetViewController(item.Owner))
      {
        if (viewController != null)
        {
          viewController.DoVerb(viewController.DefaultVerb);
        }
      }
    }

    /// <summary>
    /// Активирует визард для создания нескольких типов описетелей скрипта.
    /// </summary>
    /// <param name="name">Имя скрипта.</param>
    /// <param name="parentObject">Родительский объект.</param>
    /// <param name="quantity">Количество скриптов.</param>
    /// <param name="template">Шаблон имени.</param>
    public void Activate(string name, object parentObject, int quantity, Template template)
    {
      Constraints.CheckNotNullOrEmpty(name, "name");
      Constraints.CheckNotNull(parentObject, "parentObject");
      Constraints.CheckNotNull(template, "template");

      // Batch creation runs through the helper, which gets existing names from GetOwnerItemsNames
      // and adds each item through AddItem.
      var helper = new TemplateSupportWizardHelper();
      // Zero quantity creates nothing; the template null test repeats the check above it.
      if (quantity != 0 && template != null)
      {
        var commonDescription = Strings.CreatingScripts;
        var processDescription = Strings.CreatingScript;
        var errorTemplateMessage = Strings.CreatingScriptsDescErrorBadTemplate;
        var parent = parentObject as ObjectTreeNode;
        // A parent that is not a tree node makes this a silent no-op.
        if (parent != null)
        {
          helper.CreateItems(GetOwnerItemsNames, AddItem, parent, quantity,
          template, commonDescription, processDescription, errorTemplateMessage, null);
        }
      }
    }

    /// <summary>
    /// Добавляет однинчку.
    /// </summary>
    /// <param name="name">Имя добавляемого элемента.</param>
    /// <param name="parentObject">Родительский объект.</param>
    /// <param name="optionalParams">Дополнительные параметры.</param>
    public object AddItem(string name, object parentObject, params object[] optionalParams)
    {
      // Returns null for any parent that is not a tree node, so callers must check the result.
      var parent = parentObject as ObjectTreeNode;
      if (parent != null)
      {
        var type = new ScriptDescriptorType();
        parent.Nodes.Add(new ScriptDescriptorTypeTreeNode(name, type));
        return type;
      }

      return null;
    }

    /// <summary>
    /// Возвращает список имен существующих объектов.
    /// </summary>
    /// <param name="parentObject">Родительский объект.</param>
    /// <returns>Список имен существующих объектов.</returns>
    public List<string> GetOwnerItemsNames(object parentObject)
    {
      // Null, not an empty list, signals a parent of the wrong kind.
      var parent = parentObject as ObjectTreeNode;
      if (parent != null)
      {
        var ownerTypesNames = new List<string>();
        foreach (ObjectTreeNode childNode in parent.Nodes)
        {
          // Only children that are script descriptor type nodes count as existing names.
          var typeNode = childNode as ScriptDescriptorTypeTreeNode;
          if (typeNode != null)
          {
            ownerTypesNames.Add(typeNode.Name);
          }
        }
        return ownerTypesNames;
      }
      return null;
    }
  }
}
