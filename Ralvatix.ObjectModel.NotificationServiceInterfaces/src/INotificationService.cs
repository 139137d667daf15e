using System;
using System.Drawing;
using Ralvatix.Tools;
using Ralvatix.Tools.Utilities;

namespace Ralvatix.ObjectModel.NotificationServiceInterfaces
{
	/// <summary>
    /// Represents an engine that is responsible for sending notifications.
	/// </summary>
    public interface INotificationService : INamed, IServiceProvider, IReadOnlyState, ICloneable
	{
		/// <summary>
		/// Each service supplies its own settings editor and icon for the user interface.
		/// </summary>
		INotificationSettingsEditor CreateServiceSettingsEditor();
        INotificationManager NotificationManager { get; }
		Icon GetIcon();
	}
}
