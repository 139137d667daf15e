/*
 * A Windows Forms control type whose only member is a constructor that takes a notification
 * manager.
 */
using System.Windows.Forms;
using Ralvatix.ObjectModel.NotificationManaging;

namespace Ralvatix.ObjectModel.ViewControllers
{
    internal class NotificationManagerSoundEditor : Control
    {
        #region Public Methods

        public NotificationManagerSoundEditor(NotificationManager manager)
        {
        }
        #endregion

    }
}
