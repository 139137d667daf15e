using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;

namespace Ralvatix.Tools.Utilities
{
    /// <summary>
    /// Manages calling utilities such as raising events, showing a message etc.
    /// </summary>
    public static class UIUtilities
    {
        /// <summary>
        /// Invokes the <see cref="Delegate"/> of the control if required or calls directly with the specified arguments
        /// </summary>
        /// <param name="control">The <see cref="Control"/> to use to call BeginInvoke.</param>
        /// <param name="callback">Delegate to call</param>
        public static void InvokeIfRequed(Control control, Delegate callback)
        {
            // BeginInvoke queues the call on the UI thread and returns at once; the direct branch
            // runs synchronously, so callers see different timing in the two cases.
            if (control.InvokeRequired)
            {
                control.BeginInvoke(callback);
            }
            else
            {
                callback.DynamicInvoke();
            }
        }

        /// <summary>
        /// Invokes the <see cref="Delegate"/> of the control if required or calls directly with the specified arguments
        /// </summary>
        /// <param name="control">The <see cref="Control"/> to use to call BeginInvoke.</param>
        /// <param name="callback">Delegate to call</param>
        /// <param name="agrs">The arguments for the call</param>
        public static void InvokeIfRequed(Control control, Delegate callback, params object[] agrs)
        {
            if (control.InvokeRequired)
            {
                // The arguments array goes to BeginInvoke as is and is read later on the UI
                // thread.
                control.BeginInvoke(callback, agrs);
            }
            else
            {
                callback.DynamicInvoke(agrs);
            }
        }

        /// <summary>
        /// Copy menu items from the source <see cref="Menu"/> to the destination <see cref="Menu"/>
        /// </summary>
        /// <param name="source">The source <see cref="Menu"/></param>
        /// <param name="destination">The destination <see cref="Menu"/></param>
        public static void CopyMenu(Menu source, Menu destination)
        {
            if (source == null)
            {
                throw new ArgumentNullException("source", Ralvatix.Tools.Resources.Strings.ArgumentNull);
            }
            if (destination == null)
            {
                throw new ArgumentNullException("destination", Ralvatix.Tools.Resources.Strings.ArgumentNull);
            }
            // The destination is cleared first, so its previous items are lost even when the
            // source is empty.
            destination.MenuItems.Clear();
            MenuItem[] MenuItems = new MenuItem[source.MenuItems.Count];
            for (int i = 0; i < MenuItems.Length; i++)
            {
                // Cloning is needed because a menu item can belong to only one menu.
                MenuItems[i] = source.MenuItems[i].CloneMenu();
            }
            destination.MenuItems.AddRange(MenuItems);
        }

        /// <summary>
        /// Create a MessageBoxOptions flags based on the sender's language direction
        /// </summary>
        /// <param name="sender">The sender</param>
        /// <returns><see cref="MessageBoxOptions"/> based on the sender's language direction</returns>
        public static MessageBoxOptions CreateMessageBoxOptions(object sender)
        {
            // Zero means no options, which is the result for a sender that is not a control.
            MessageBoxOptions options = 0;
            Control currentControl = sender as Control;
            if (currentControl == null)
            {
                return options;
            }

            RightToLeft rightToLeft = currentControl.RightToLeft;
            // Inherit is resolved by walking up the parents until an explicit setting is found; if
            // none is found the value stays Inherit and no right-to-left options are set.
            for (Control test = currentControl; (rightToLeft == RightToLeft.Inherit) && (test != null); test = test.Parent)
            {
                rightToLeft = test.RightToLeft;

            }

            if (rightToLeft == RightToLeft.Yes)
            {
                options = MessageBoxOptions.RightAlign | MessageBoxOptions.RtlReading;
            }

            return options;
        }

        /// <summary>
        /// Moves the specified form to center of screen.
        /// </summary>
        /// <param name="form">The form.</param>
        public static void SetFormCenterScreen(Form form)
        {
            Constraints.CheckNotNull(form, "form");
            Point startAddress;
		    startAddress = Screen.PrimaryScreen.WorkingArea.Location;
            // An axis where the form is as big as the working area or bigger stays at the working
            // area's edge, so the form's top-left corner lands on that edge.
            if (form.Size.Width < Screen.PrimaryScreen.WorkingArea.Size.Width)
            {
                // For a 1920-wide area and an 800-wide form, X moves 960 - 400 = 560 from the
                // working area's left edge.
                startAddress.X += (Screen.PrimaryScreen.WorkingArea.Size.Width / 2) - (form.Size.Width / 2);
            }
            if (form.Size.Height < Screen.PrimaryScreen.WorkingArea.Size.Height)
            {
                startAddress.Y += (Screen.PrimaryScreen.WorkingArea.Size.Height / 2) - (form.Size.Height / 2);
            }
            form.Location = startAddress;
        }

    }
}
