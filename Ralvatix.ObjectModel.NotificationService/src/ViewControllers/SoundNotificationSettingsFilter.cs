using Ralvatix.ObjectModel.NotificationService.Resources;
using Ralvatix.ObjectModel.ViewControllers;
using Ralvatix.Tools.ViewControllers;

namespace Ralvatix.ObjectModel.NotificationService.ViewControllers
{
	/// <summary>
	/// Defines a filter applied to sound notification settings.
	/// </summary>
	internal sealed class SoundNotificationSettingsFilter : Filter
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="SoundNotificationSettingsFilter"/> class.
		/// </summary>
		public SoundNotificationSettingsFilter()
			: base(FilterState.Closed, Strings.SoundNotificationFilterName, Strings.SoundNotificationFilterName, new System.Drawing.Icon(LR.GetIcon("Sound2.ico"), 16, 16))
		{
		}
	}
}
