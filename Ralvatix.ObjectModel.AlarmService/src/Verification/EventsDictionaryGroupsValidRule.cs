/*
 * A verification rule that, for an AlarmManager target, adds one trouble for each
 * events-dictionary entry whose group is 0. Each trouble is named after the event's message and
 * bound to the manager.
 */
using Ralvatix.ObjectModel.VerificationServices;
using Ralvatix.Tools.VerificationServices;

namespace Ralvatix.ObjectModel.AlarmService.Verification
{
	/// <summary>
	/// Правило для AlarmManager
	/// </summary>
	public class EventsDictionaryGroupsValidRule : Rule
	{
		/// <summary>
		/// Добавляет ошибки если есть события без группы
		/// </summary>
		/// <param name="target">Проверяемый объект.</param>
		/// <param name="group">Группа ошибок для проверки.</param>
		protected override void Check(object target, TroubleGroup group)
		{
			// A null target or any other type adds nothing; the is test alone already rejects
			// null.
			if (target != null && target is AlarmManager)
			{
				AlarmManager am = target as AlarmManager;
				foreach (System.Collections.Generic.KeyValuePair<int, Ralvatix.ObjectModel.AlarmServiceInterfaces.DictionaryEvent> pair in am.EventsDictionary.Events)
				{
					// A group of 0 counts as no group, so three such events add three separate
					// troubles to the same group.
					if (pair.Value.Group == 0)
						group.Troubles.Add(new EventsDictionaryGroupsNotValidTrouble(
							string.Format(Ralvatix.ObjectModel.AlarmService.Resources.Strings.EventsDictionaryGroupsNotValidTroubleName, pair.Value.Message),
							Ralvatix.ObjectModel.AlarmService.Resources.Strings.EventsDictionaryGroupsNotValidTroubleDescription,
							Ralvatix.ObjectModel.AlarmService.Resources.Strings.EventsDictionaryGroupsNotValidTroubleDetails, am));
				}
			}
		}
	}
}
