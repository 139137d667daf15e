using System;
using System.Windows.Forms;
using Ralvatix.ObjectModel.AlarmService.Resources;
using Ralvatix.ObjectModel.AlarmService.ViewControllers;
using Ralvatix.Tools;
using Ralvatix.Tools.ViewControllers;
using Ralvatix.ObjectModel.AlarmServiceInterfaces;
using Ralvatix.ObjectModel.ProjectManaging;

namespace Ralvatix.ObjectModel.AlarmService.ViewControllers
{
	/// <summary>
	/// Фильтр словаря групп событий
	/// </summary>
	[ToolBarOrder(3)]
	[SupportedProject(Ralvatix.ObjectModel.ProjectManaging.ProjectTypes.Primary)]
	internal class EventGroupsFilter : Filter
	{

		#region Конструкторы
		/// <summary>
		/// Создает новый экземпляр класса.
		/// </summary>
		public EventGroupsFilter() : base( FilterState.Opened, Strings.GroupsDictionary, Strings.GroupsDictionary, LR.GetIcon("GroupBalans.ico") ) { }
		#endregion
	}

	/// <summary>
	/// Контроллер представления элемента словаря событий
	/// </summary>
	internal class EventGroupsController : ViewController
	{

		/// <summary>
		/// Представляемый объект.
		/// </summary>
		public DictionaryEventGroup EventGroup
		{
			// The cast throws InvalidCastException if the controller is bound to anything other
			// than a DictionaryEventGroup.
			get{ return (DictionaryEventGroup)ModelItem; }
		}

        /// <summary>
        /// Groups are shown read-only; the dictionary is not edited through this controller.
        /// </summary>
        protected override bool IsModelItemReadOnly
        {
            get { return true; }
        }
        /// <summary>
		/// Имя, представление в дереве ViewFileManager.
		/// </summary>
		public override string Name
		{
			// The setter is empty so renaming from the tree has no effect; the displayed name
			// always comes from the group.
			set{}
			get{ return EventGroup.Name; }
		}

		/// <summary>
		/// Определяет включен ли определенный глагол.
		/// </summary>
		/// <param name="verb">Глагол.</param>
		/// <returns>true - включен, false - выключен.</returns>
		protected override bool IsVerbEnabledImpl( Verb verb )
		{
			// Copy and delete are always refused for groups; every other verb falls through to the
			// base rules.
			if ( verb == null )
				throw new ArgumentNullException( "verb", Strings.ArgumentNull );
			//если скопировать в буфер обмена
			if (verb.Id == ViewController.CopyToBufferVerbId)
				return false;

			//если его необходимо удалить
			if (verb.Id == ViewController.DeleteVerbId)
				return false;

			// Only verbs not refused above reach the base check.
			return base.IsVerbEnabledImpl (verb);
		}

		/// <summary>
		/// Инициализирует объект.
		/// </summary>
		protected override void InitializePrototype()
		{
			// Определим иконку объекта
			DefaultSmallIconIndex = RegisterSmallIcon( LR.GetIcon("GroupBalans.ico") );
		}

    }
}
