/*
 * Keeps one events window for the whole program and points it at whichever alarm manager it is
 * opened for. Instance creates the form lazily and again once the old one is disposed. Every
 * OpenWindow overload ends in the five-argument one, which hands the manager and the filter setup
 * to the inner EventsWindow, sets the title, and shows and activates the form. The overload that
 * takes a script client then also moves and resizes the form. A close by the user is cancelled:
 * the refresh stops and the form is only hidden.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using Ralvatix.GraphicEngine;
using Ralvatix.ObjectModel.AlarmService.Resources;
using Ralvatix.ObjectModel.AlarmServiceInterfaces;
using Ralvatix.ObjectModel.ProjectManaging;
using Ralvatix.Tools.DataSources;
using Ralvatix.Tools.Scripting;

namespace Ralvatix.ObjectModel.AlarmService.GraphicalElement.Window
{
    /// <summary>
    /// The one window that shows the events protocol of an alarm manager; opening it again
    /// retargets it and brings it forward. Closing only hides it.
    /// </summary>
    internal class EventsViewForm : Form
    {
        /// <summary>
        /// Created on first use by Instance; when a close other than a user close disposes the
        /// form, the next Instance call builds a new one.
        /// </summary>
        private static EventsViewForm s_instance;
        private readonly EventsWindow m_window;

        public EventsViewForm()
        {
            m_window = new EventsWindow { Dock = DockStyle.Fill };
            Controls.Add(m_window);
            // Default size, kept until the script-client overload sets a size of its own.
            Size = new Size(900, 500);
            Icon = LR.GetIcon("EventsWindow.ico");
        }

        public static EventsViewForm Instance
        {
            get
            {
                if (s_instance == null || s_instance.IsDisposed)
                    s_instance = new EventsViewForm();
                return s_instance;
            }
        }

        public Control OpenWindow(IAlarmManager manager)
        {
            // Opens with no filters, unification on, and no parameters or provider;
            // ConfigureFilters turns the null filter list into an empty one.
            return OpenWindow(manager, null, true, null, null);
        }

        public Control OpenWindow(IAlarmManager manager, IScriptModuleClient client, List<FilterInfo> filterInfos,
            bool unification, List<FilterParametersInfo> parameters, IDataSourcesAndParametersRuntimeProvider provider)
        {
            // The window is filled and shown first. The helper then gets Point.Empty and the
            // current size by ref and may change both before they are applied.
            Control control = OpenWindow(manager, filterInfos, unification, parameters, provider);
            Point location = Point.Empty;
            Size size = Size;
            GetWindowLocationHelper.GetNewWindowLocation(client, ref location, ref size);
            Location = location;
            Size = size;
            return control;
        }

        public Control OpenWindow(IAlarmManager manager, List<FilterInfo> filterInfos, bool unification,
            List<FilterParametersInfo> parameters, IDataSourcesAndParametersRuntimeProvider provider)
        {
            // Setting the manager restarts the timer and reads events at once. ConfigureFilters
            // then reads again, so the list on screen uses the new filters.
            m_window.AlarmManager = manager;
            m_window.ConfigureFilters(filterInfos, unification, parameters, provider);
            var boundObject = manager as ProjectItemBoundObject;
            // For a bound object whose project item is named Boiler, the title becomes "Boiler."
            // followed by the protocol string; otherwise only the protocol string is shown.
            Text = boundObject == null || boundObject.ProjectItem == null
                ? Strings.EventsProtocol : boundObject.ProjectItem.Name + "." + Strings.EventsProtocol;
            // Restores a minimized form before it is shown again.
            WindowState = FormWindowState.Normal;
            Visible = true;
            Activate();
            return m_window;
        }

        protected override void OnFormClosing(FormClosingEventArgs e)
        {
            if (e.CloseReason == CloseReason.UserClosing)
            {
                // Cancelling keeps the form alive for Instance to reuse. The timer stopped by
                // SaveState starts again when OpenWindow sets a manager.
                e.Cancel = true;
                m_window.SaveState();
                Hide();
            }
            base.OnFormClosing(e);
        }
    }
}
