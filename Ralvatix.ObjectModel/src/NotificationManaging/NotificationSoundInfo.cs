using System;
using System.Collections.Generic;
using System.Linq;
using Ralvatix.ObjectModel.NotificationManaging.NotificationSound;
using Ralvatix.Tools;
using Ralvatix.Tools.Scripting;
using Ralvatix.Tools.Scripting.Arguments;
using Ralvatix.Tools.Utilities;

namespace Ralvatix.ObjectModel.NotificationManaging
{
	/// <summary>
	/// Contains notificationSound information.
	/// </summary>
	[Serializable]
	public struct NotificationSoundInfo
	{
		#region Fields

		private readonly string name;
		private readonly bool enabled;
		private readonly List<Argument> arguments;
		private readonly bool fromSeverityDictionary;
		private readonly string fileNameSound;
		private readonly int playTime;

		#endregion

		#region Construction

		/// <summary>
		/// Initializes a new instance of the <see cref="NotificationSoundInfo"/> class.
		/// </summary>
		/// <param name="notification">The notificationSound.</param>
		public NotificationSoundInfo(NotificationSound.NotificationSound notification)
		{
			Constraints.CheckNotNull(notification, "notification");

			name = notification.Name;
			enabled = notification.Enabled;
			playTime = notification.PlayTime;
			fileNameSound = notification.FileNameSound;
			fromSeverityDictionary = notification.FromSeverityDictionary;
			// The arguments are cloned so that later edits to the source notification do not
			// change this snapshot.
			arguments = notification.ArgumentEngine.Arguments.Select(item => (Argument)item.Clone()).ToList();
		}

		#endregion

		#region Public members

		/// <summary>
		/// Creates an instance of notificationSound from this info.
		/// </summary>
		/// <returns></returns>
		public INotification CreateNotification()
		{
			// The notification is created with no owner, so it can then be inserted into a
			// collection, which rejects items that already have an owner.
			var sound = new NotificationSound.NotificationSound(name, null);
			sound.Enabled = enabled;
			sound.FileNameSound = fileNameSound;
			sound.FromSeverityDictionary = fromSeverityDictionary;
			sound.PlayTime = playTime;
			foreach (Argument argument in arguments)
			{
				// The stored Argument instances are cloned again, so two calls on the same info
				// do not share argument objects.
				sound.ArgumentEngine.Arguments.Add((Argument)argument.Clone());
			}

			return sound;
		}

		#endregion
	}
}
