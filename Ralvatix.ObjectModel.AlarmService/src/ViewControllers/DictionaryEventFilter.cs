using System;
using Ralvatix.ObjectModel.AlarmService.Resources;
using Ralvatix.ObjectModel.AlarmService.ViewControllers;
using Ralvatix.Tools;
using Ralvatix.Tools.ViewControllers;
using Ralvatix.ObjectModel.AlarmServiceInterfaces;
using Ralvatix.ObjectModel.ProjectManaging;

namespace Ralvatix.ObjectModel.AlarmService.ViewControllers
{
	/// <summary>
	/// Фильтр словаря событий
	/// </summary>
	[ToolBarOrder(3)]
	[SupportedProject(Ralvatix.ObjectModel.ProjectManaging.ProjectTypes.Primary)]
	internal class DictionaryEventFilter : Filter
	{

		#region Конструкторы
		/// <summary>
		/// Создает новый экземпляр класса.
		/// </summary>
		public DictionaryEventFilter() : base( FilterState.Opened, Strings.EventsDictionary, Strings.EventsDictionary, LR.GetIcon("EventDictionary.ico") ) { }
		#endregion
	}

	/// <summary>
	/// Контроллер представления элемента словаря событий
	/// </summary>
	internal class DictionaryEventViewController : ViewController
	{


		/// <summary>
		/// Представляемый объект.
		/// </summary>
		public DictionaryEvent DictionaryEvent
		{
			// The cast throws InvalidCastException if the model item is not a DictionaryEvent.
			get{ return (DictionaryEvent)ModelItem; }
		}

		/// <summary>
		/// Имя, представление в дереве ViewFileManager.
		/// </summary>
		public override string Name
		{
			// The event message is used as the tree label, so events with equal messages show
			// identical names.
			get{ return DictionaryEvent.Message; }
		}

        /// <summary>
        /// Dictionary events are displayed only and cannot be edited here.
        /// </summary>
        protected override bool IsModelItemReadOnly
        {
            get { return true; }
        }
        /// <summary>
		/// Определяет включен ли определенный глагол.
		/// </summary>
		/// <param name="verb">Глагол.</param>
		/// <returns>true - включен, false - выключен.</returns>
		protected override bool IsVerbEnabledImpl( Verb verb )
		{
			// A null verb is rejected before any Id comparison; copy and delete are then always
			// refused.
			if ( verb == null )
				throw new ArgumentNullException( "verb", Strings.ArgumentNull );
			// если скопиовать в буфер обмена
			if (verb.Id == ViewController.CopyToBufferVerbId)
				return false;

			//если его необходимо удалить
			if (verb.Id == ViewController.DeleteVerbId)
				return false;

			// Verbs other than copy and delete keep the behaviour of the base controller.
			return base.IsVerbEnabledImpl (verb);
		}

		/// <summary>
		/// Инициализирует объект.
		/// </summary>
		protected override void InitializePrototype()
		{
			// Определим иконку объекта
			DefaultSmallIconIndex = RegisterSmallIcon( LR.GetIcon("EventDictionary.ico") );
		}

	}
}
