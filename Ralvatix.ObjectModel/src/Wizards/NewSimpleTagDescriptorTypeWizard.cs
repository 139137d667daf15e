using Ralvatix.ObjectModel.Resources;
using Ralvatix.ObjectModel.Trees;
using Ralvatix.ObjectModel.TagManaging;
using Ralvatix.Tools;
using Ralvatix.Tools.Logging;
using Ralvatix.Tools.UIBlocks;
using Ralvatix.Tools.UndoServices;
using Ralvatix.Tools.ViewControllers;
using Ralvatix.Tools.NameTemplates;
using System;
using System.Collections.Generic;

namespace Ralvatix.ObjectModel.Wizards
{
  /// <summary>
  /// Визард для создания <see cref="TagManaging.TagDescriptorType"/>.
  /// </summary>
  public class NewSimpleTagDescriptorTypeWizard : NewTagDescriptorTypeWizard
  {
    /// <summary>
    /// Тема помощи.
    /// </summary>
    private readonly string m_helpTopic = "tags";

    /// <summary>
    /// Конструктор класса <see cref="NewSimpleTagDescriptorTypeWizard"/>.
    /// </summary>
    public NewSimpleTagDescriptorTypeWizard()
    {
      LoadIcon(LR.GetIcon("Tag.ico"));
    }

    /// <summary>
    /// Категория визарда создания нового описателя тега.
    /// </summary>
    public override string Category
    {
      get { return Strings.NewSimpleTagWizard_category; }
    }

    /// <summary>
    /// Описание визарда создания нового описателя тега.
    /// </summary>
    public override string Description
    {
      get { return Strings.NewSimpleTagWizard_description; }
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
    /// Активирует создание описателя тега.
    /// </summary>
    /// <param name="name">Имя нового описателя тега.</param>
    /// <param name="parentNode">Узел для создания без шаблона.</param>
    /// <exception cref="System.ArgumentNullException">Параметр name имеет пустое значение.</exception>
    /// <exception cref="Tools.ArgumentEmptyException">Значение параметра name пустое</exception>
    /// <exception cref="System.ArgumentNullException">Параметр parentNode имеет пустое значение.</exception>
    public override void Activate(string name, ObjectTreeNode parentNode)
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

      // A quantity above zero with a template set means batch mode; otherwise a single type is
      // created from name.
      if (Quantity != 0 && Template != null)
      {
        var namesCollection = GetOwnerTypesTagsNames(parentNode);

        // All types in a batch share one undo step, committed only after every one is added.
        using (var sequence = TransactionSequence.Create(UndoPolicy.Current, Strings.CreatingTags))
        {
          // CanGenerate runs first so a bad template shows an error instead of adding some types
          // and then throwing.
          if (Template.CanGenerate(Quantity, namesCollection.ToArray()))
          {
            var names = Template.Generate(Quantity, namesCollection.ToArray());
            using (new LongProcessUI(Quantity, Strings.CreatingTags))
            {
              for (var i = 0; i < Quantity; ++i)
              {
                var currentName = names[i];
                LongProcessUI.DoStep(Strings.CreatingTag + " " + currentName);
                AddSimpleTagType(currentName, parentNode);
              }
            }

            if (sequence != null)
            {
              sequence.Commit();
            }
          }
          else
          {
            // The message shows the requested quantity; the sequence is disposed without commit,
            // so nothing is recorded.
            using (var dialog = new SimpleMessageDialog(new Exception(
                string.Format(Strings.CreatingTypeTagErrorBadTemplate, Quantity))))
            {
              dialog.ShowDialog();
            }
            if (sequence != null)
              sequence.Dispose();
          }
        }
      }
      else
      {
        // Single mode opens the new type's editor through its default verb.
        var item = AddSimpleTagType(name, parentNode);

        if (item != null)
        {
          using (var viewController = ViewController.GetViewController(item.Owner))
          {
            if (viewController != null)
            {
              viewController.DoVerb(viewController.DefaultVerb);
            }
          }
        }
      }
    }

    /// <summary>
    /// Получает список типов тегов.
    /// </summary>
    /// <param name="parentNode">Родительский узел.</param>
    /// <returns>Список типов тегов.</returns>
    private List<string> GetOwnerTypesTagsNames(ObjectTreeNode parentNode)
    {
      var ownerTypesNames = new List<string>();
      foreach (ObjectTreeNode childNode in parentNode.Nodes)
      {
        var treeNode = childNode as ITaggedObjectTreeNode;
        if (treeNode != null)
        {
          // Only children storing a TagDescriptorType count as names the template must avoid.
          var taggedObject = treeNode.StoredObject as TagDescriptorType;
          if (taggedObject != null)
          {
            ownerTypesNames.Add(taggedObject.Name);
          }
        }
      }
      return ownerTypesNames;
    }

    /// <summary>
    /// Добавляет простой тег.
    /// </summary>
    /// <param name="name">Имя добавляемого тега.</param>
    /// <param name="parentNode">Родительский узел.</param>
    /// <returns>Добавленный тег.</returns>
    private static TagDescriptorType AddSimpleTagType(string name, ObjectTreeNode parentNode)
    {
      var type = new TagDescriptorType();
      parentNode.Nodes.Add(new TagDescriptorTypeTreeNode(name, type));
      return type;
    }
  }
}
