using System;
using Ralvatix.ObjectModel.ProjectManaging;
using Ralvatix.Tools;
using Ralvatix.Tools.IO;
using Ralvatix.Tools.VerificationServices;

namespace Ralvatix.ObjectModel.AlarmService.Verification
{
	/// <summary>
	/// Поддержка грани верификации для AlarmManager-а.
	/// </summary>
	public class AlarmManagerVerificationSupport : IVerificationSupportProvider
	{
		/// <summary>
		/// Получает идентификатор группы ошибок.
		/// </summary>
		/// <param name="target">Объект.</param>
		/// <returns>Идентификатор группы ошибок.</returns>
		public System.Guid GetGroupId ( object target )
		{
			// Null is rejected, but any non-null target gets the alarm manager group id.
			if ( target == null )
				throw new ArgumentNullException ( "target", Ralvatix.ObjectModel.AlarmService.Resources.Strings.ArgumentNull );
			return AlarmManagerTroubleGroup.GroupId;
		}

		/// <summary>
		/// Создает группу ошибок.
		/// </summary>
		/// <param name="target">Объект</param>
		/// <returns>Группа ошибок.</returns>
		public TroubleGroup CreateGroup ( object target )
		{
			// ConvertToManager throws InvalidCastException for a non-AlarmManager target; null
			// reaches the group constructor and throws there.
			return new AlarmManagerTroubleGroup ( ConvertToManager ( target ) );
		}


		private AlarmManager ConvertToManager (object target )
		{
			return (AlarmManager)target;
		}

		/// <summary>
		/// Получает полное имя объекта.
		/// </summary>
		public string GetFullName ( object target )
		{
			// Every target gets the same name, whatever object is passed.
			return Ralvatix.ObjectModel.AlarmService.Resources.Strings.AlarmManager;
		}

		/// <summary>
		/// Регистрирует поддержку верификации.
		/// </summary>
		public static void Register()
		{
			// Must be called before verification so AlarmManager objects are mapped to this
			// provider.
			VerificationManager.RegisterVerificationSupport ( typeof ( AlarmManager ),
				new AlarmManagerVerificationSupport() );
		}

	}
}
