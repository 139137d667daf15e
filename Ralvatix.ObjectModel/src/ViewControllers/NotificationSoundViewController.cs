/*
 * Tree view controller for notification sounds that opens each sound in an editor window.
 * DoEditVerb reuses the window the shell already holds for the model item, or builds a new sound
 * control, loads the sound into it, wraps it in a window and initializes it. It overrides the base
 * class's icon properties so that the base prototype setup registers sound icons instead of the
 * default notification icons.
 */
using System.Drawing;
using System.Windows.Forms;
using Ralvatix.InterfaceProvider;
using Ralvatix.InterfaceProvider.Interfaces;
using Ralvatix.ObjectModel.NotificationManaging;
using Ralvatix.ObjectModel.NotificationManaging.Design;
using Ralvatix.ObjectModel.NotificationManaging.NotificationSound;
using Ralvatix.ObjectModel.Resources;
using Ralvatix.ObjectModel.Trees;

namespace Ralvatix.ObjectModel.ViewControllers
{
    /// <summary>
    /// View controller for notification sounds.
    /// </summary>
    class NotificationSoundViewController : NotificationViewController
    {
        #region Public Members

        public NotificationSoundViewController()
        {
        }
        #endregion

        #region Public Properties

        /// <summary>
        /// Gets the notification sound.
        /// </summary>
        /// <value>The notification sound.</value>
        public NotificationManaging.NotificationSound.NotificationSound NotificationSound
        {
            get
            {
                // A direct cast rather than "as", so reading this when the model item is not a
                // NotificationSound throws InvalidCastException instead of returning null.
                return ((NotificationManaging.NotificationSound.NotificationSound)ModelItem);
            }
        }

        #endregion

        #region Private Properties

        /// <summary>
        /// Set only when DoEditVerb creates a new window; it stays unassigned if the window for the
        /// item already existed.
        /// </summary>
        private NotificationSoundControl NotificationSoundControl { get; set; }

        protected override Icon NormalIcon
        {
            // Builds a new 16x16 copy of the sound icon on every read; the base
            // InitializePrototype reads it once to register the normal small icon.
            get { return new Icon(LR.GetIcon("Sound2.ico"), 16, 16); }
        }

        protected override Icon LibraryPartIcon
        {
            get { return LR.GetIcon("Sound2linked.ico"); }
        }
        #endregion

        #region Protected Methods
        protected override void DoEditVerb()
        {
            // A window already open for this model item is reused, so editing the same sound twice
            // does not open a second editor.
            IWnd wnd = Shell.Instance.GetWnd(ModelItem);

            if (wnd == null)
            {
                NotificationSoundControl = new NotificationSoundControl
                                               {
                                                   Dock = DockStyle.Fill,
                                                   Text = ((NotificationManaging.NotificationSound.NotificationSound)ModelItem).FullName
                                               };
                // The sound is loaded into the control before the window is created around it.
                NotificationSoundControl.OpenNotification(NotificationSound);

                wnd = CreateWindow(ModelItem, NotificationSoundControl, NotificationSoundControl);

                wnd.Icon = (new Icon(LR.GetIcon("Sound2.ico"), 16, 16).ToBitmap());

                // Inizializza finestra.
                NotificationSoundControl.Initialize(wnd);
            }

            // Runs on both paths, bringing up either the new window or the existing one.
            wnd.Show();
        }
        #endregion
    }
}
