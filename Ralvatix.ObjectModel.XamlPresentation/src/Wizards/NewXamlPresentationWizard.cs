using System.Collections.Generic;

using Ralvatix.ObjectModel.PresentationManaging;
using Ralvatix.ObjectModel.Wizards;
using Ralvatix.ObjectModel.XamlPresentation.Resources;
using Ralvatix.Tools;
using Ralvatix.Tools.NameTemplates;


namespace Ralvatix.ObjectModel.XamlPresentation.Wizards
{
	/// <summary>
	/// Мастер помощи в создании XAML частей интерфейса пользователя
	/// </summary>
	internal sealed class NewXamlPresentationWizard : NewPresentationWizard
	{


	    /// <summary>
	    /// Раздел справки.
	    /// </summary>
	    private readonly string m_helpTopic = string.Empty;

		#region Constructors
		/// <summary>
		/// Конструктор для обычного создания
		/// </summary>
		public NewXamlPresentationWizard()
			: base()
		{
			this.LoadIcon(LR.GetIcon("Xaml.ico"));
		}
		#endregion

		#region Properties

		/// Описание назначения мастера для дерева групп мастеров
		public override string Category
		{
			get { return Strings.NewXamlWizardCategory; }
		}

		/// Описание назначения мастера для пользователя
		public override string Description
		{
			get { return Strings.NewXamlWizardDescription; }
		}

		public override bool IsDefault
		{
			get { return false; }
		}

		public override string HelpTopic
		{
			get { return m_helpTopic; }
		}
		#endregion

		#region Methods

		/// <summary>
		/// Активизация (запуск на выполнение) мастера для создания
		/// элемента при помощи кнопок главного меню или иконок на ToolBar'ах
		/// </summary>
		/// <param name="name">Назначаемое имя</param>
		/// <param name="owner">Объект назначения</param>
		public override void Activate(string name, ITaggedObject owner)
		{
			// Assumes owner is not null; the other Activate overload and AddItem check for it.
			XamlPresentation presentation = AddPresentation(name, owner);
		    
			if (presentation != null)
			{
				// If successfully added then open the editor.
				using (var viewController = Tools.ViewControllers.ViewController.GetViewController(presentation))
				{
					if (viewController != null)
					{
						// The controller is disposed once the default verb has run.
						viewController.DoVerb(viewController.DefaultVerb);
					}
				}
			}
		}

		/// <summary>
		/// Активизация (запуск на выполнение) мастера.
		/// </summary>
		/// <param name="name">Назначаемое имя</param>
		/// <param name="parentObject">Объект назначения</param>
		/// <param name="quantity">Количество создаваемых элементов</param>
		/// <param name="template">Шаблон имён</param>
		public override void Activate(string name, object parentObject, int quantity, Template template)
		{
			var owner = parentObject as ITaggedObject;
			if (owner != null)
			{
				var helper = new TemplateSupportWizardHelper();
				// A zero quantity or a missing template creates nothing.
				if (quantity != 0 && template != null)
				{
					string caption = Strings.CreatingXAMLs;
					string progressMessage = Strings.CreatingXAML;
					string errorMessage = Strings.CreatingXAMLsErrorBadTemplate;
					// The helper takes the existing names from GetOwnerItemsNames and creates each
					// item through AddItem.
					helper.CreateItems(
						this.GetOwnerItemsNames, 
						this.AddItem,
						owner,
						quantity,
						template,
						caption,
						progressMessage,
						errorMessage,
						null);
				}
			}
		}

		/// <summary>
		/// Добавить объект.
		/// </summary>
		/// <param name="name">Имя нового объекта.</param>
		/// <param name="parentObject">Владелец нового объекта.</param>
		/// <param name="optionalParams">Не нужны для этого класса.</param>
		/// <returns>Новый объект или <see langword="null"/>.</returns>
		public override object AddItem(string name, object parentObject, params object[] optionalParams)
		{
			var owner = parentObject as ITaggedObject;
			if (owner == null)
			{
				return null;
			}

			// Создает экземпляр представления XAML.
			var item = new XamlPresentation(name);

			// Добавляет элемент в коллекцию представлений.
			owner.Presentations.Add(item);

			// The new item is already in the owner's collection when it is returned.
			return item;
		}

		/// <summary>
		/// Получить список существующих объектов.
		/// </summary>
		/// <param name="parentObject">Владелец объектов.</param>
		/// <returns>Имена представлений владельца или <see langword="null"/>.</returns>
		public override List<string> GetOwnerItemsNames(object parentObject)
		{
			var owner = parentObject as ITaggedObject;
			if (owner == null)
			{
				return null;
			}
			
			var names = new List<string>();

			// If the owner has no presentations, an empty list is returned, not null.
			if (owner.Presentations != null && owner.Presentations.Count > 0)
			{
				foreach (IPresentation item in owner.Presentations)
				{
					// Assumes every presentation implements INamed; one that does not causes the
					// cast to throw.
					names.Add(((INamed)item).Name);
				}
			}

			return names;
		}
		#endregion

		/// <summary>
		/// Метод внутренего исполнения логики для создания нового экземпляра XAML-представления
		/// </summary>
		/// <param name="name">Имя нового экземпляра</param>
		/// <param name="owner">Владелец - того к чему подключать</param>
		/// <returns>Новый экземпляр</returns>
		private static XamlPresentation AddPresentation(string name, ITaggedObject owner)
		{
			var presentation = new XamlPresentation(name);
			
			owner.Presentations.Add(presentation);
			
			return presentation;
		}
	}
}
