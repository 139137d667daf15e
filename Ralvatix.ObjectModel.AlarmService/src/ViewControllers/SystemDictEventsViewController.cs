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
	internal class SystemDictEventsViewController : ViewController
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
			// Renaming is ignored; the label is always the event message.
			set{}
			get{ return DictionaryEvent.Message; }
		}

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
			// Only deletion is refused here, so system dictionary events, unlike the other
			// dictionaries, can still be copied to the buffer.
			if ( verb == null )
				throw new ArgumentNullException( "verb", Strings.ArgumentNull );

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
			DefaultSmallIconIndex = RegisterSmallIcon( LR.GetIcon("EventDictionary.ico") );
		}
    }
}
