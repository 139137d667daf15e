/*
 * View controller for email notifications in the shell. It supplies the normal and library icons.
 * On the edit verb it shows an existing shell window for the model item, or builds one around a
 * NotificationEmailControl. The control is loaded with the notification before the window is
 * created and is initialized with that window afterwards, before the window is shown.
 */
using System.Drawing;
using System.Windows.Forms;
using Ralvatix.InterfaceProvider;
using Ralvatix.InterfaceProvider.Interfaces;
using Ralvatix.ObjectModel.NotificationManaging.Design;
using Ralvatix.ObjectModel.NotificationManaging.NotificationEmail;
using Ralvatix.ObjectModel.Resources;

namespace Ralvatix.ObjectModel.ViewControllers
{
    /// <summary>
    /// Контролллер вида для компонента Почтового сервиса
    /// </summary>
    class NotificationEmailViewController : NotificationViewController
    {
        #region Needed classes and members
        
        private NotificationEmailControl NotificationEmailControl { get; set; }
        #endregion
        
        public NotificationEmail NotificationEmail
        {
            // The cast throws if ModelItem is not a NotificationEmail.
            get { return (NotificationEmail)ModelItem; }
        }
        
        #region объявление иконки

        protected override Icon NormalIcon
        {
            get { return LR.GetIcon("Mail.ico"); }
        }

        protected override Icon LibraryPartIcon
        {
            get { return LR.GetIcon("Maillinked.ico"); }
        }

        #endregion

        protected override void DoEditVerb()
        {
            // An open window for this model item is shown again as it is. Only the first opening
            // creates the control and stores it in the property.
            IWnd form = Shell.Instance.GetWnd(ModelItem);
            if (form == null)
            {
                NotificationEmailControl = new NotificationEmailControl
                                               { Dock = DockStyle.Fill, Text = ((NotificationEmail)ModelItem).FullName };
                NotificationEmailControl.OpenNotification(NotificationEmail);
                form = CreateWindow(ModelItem, NotificationEmailControl, NotificationEmailControl);
                // The window icon is the same Mail.ico used as NormalIcon, converted to a bitmap.
                form.Icon = LR.GetIcon("Mail.ico").ToBitmap();
                NotificationEmailControl.Initialize(form);
            }
            form.Show();
        }
    }
}
