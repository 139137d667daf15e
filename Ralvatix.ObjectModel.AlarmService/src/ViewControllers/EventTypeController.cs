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
	/// Контроллер представления элемента словаря событий
	/// </summary>
	internal class EventTypeController : ViewController
	{

		/// <summary>
		/// Представляемый объект.
		/// </summary>
		public EventType EventType
		{
			// The cast throws InvalidCastException if the model item is not an EventType.
			get{ return (EventType)ModelItem; }
		}

		/// <summary>
		/// Имя, представление в дереве ViewFileManager.
		/// </summary>
		public override string Name
		{
			// Renaming is ignored; the tree label always reflects EventType.Name.
			set{}
			get{ return EventType.Name; }
		}

        /// <summary>
        /// Event types are read-only in this tool.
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
			// Unlike SystemDictEventsViewController, this refuses copying to the buffer as well as
			// deletion.
			if ( verb == null )
				throw new ArgumentNullException( "verb", Strings.ArgumentNull );
			// если скопиовать в буфер обмена
			if (verb.Id == ViewController.CopyToBufferVerbId)
				return false;

			//если его необходимо удалить
			if (verb.Id == ViewController.DeleteVerbId)
				return false;

			return base.IsVerbEnabledImpl (verb);
		}

		/// <summary>
		/// Инициализирует объект.
		/// </summary>
		protected override void InitializePrototype()
		{
			// Определим иконку объекта
			DefaultSmallIconIndex = RegisterSmallIcon( LR.GetIcon("ColorDictionary.ico") );
		}

    }
}
