/*
 * Connects an editor window to a model item that is bound to a project item. CreateWindow returns
 * the shell's existing window for a cookie. Otherwise it clones this controller, has the shell
 * create a window, and wires the clone to that window's Closing and Closed events and to the model
 * item's Unregistered event. Closing offers to save or discard edits on a dirty, editable model
 * item. Closed removes every handler before calling OnWindowClosed, and unregistering the model
 * item closes the window.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Windows.Forms;

using Ralvatix.Tools;
using Ralvatix.Tools.Logging;
using Ralvatix.Tools.Utilities;
using Ralvatix.Tools.ViewControllers;
using Ralvatix.Tools.HostFramework;

using Ralvatix.InterfaceProvider;
using Ralvatix.InterfaceProvider.Interfaces;
using Ralvatix.ObjectModel.Resources;

using Ralvatix.ObjectModel.Trees.Design;
using Ralvatix.Tools.UIBlocks;
using Ralvatix.ObjectModel.ProjectManaging;

namespace Ralvatix.ObjectModel.ViewControllers
{
    public class ProjectItemBoundObjectViewController : ViewController
    {
        #region Properties

        /// <summary>
        /// Holds the window that this controller instance serves; CreateWindow sets it only on the
        /// clone, so on the controller that creates windows it stays null.
        /// </summary>
        private IWnd m_window;

        protected IWnd Window
        {
            get { return m_window; }
            set { m_window = value; }
        }

        protected override TraceSource TraceSource
        {
            get
            {
                return ObjectModelLog.Trace;
            }
        }

        #endregion

        #region Methods

        

        /// <summary>
        /// Runs when the bound model item raises Unregistered and closes the window with
        /// Close(true); it does nothing on a controller that has no window.
        /// </summary>
        protected virtual void OnProjectItemBoundObjectUnregistered(object sender, EventArgs e)
        {
            if (Window != null)
                Window.Close(true);
        }


        protected virtual void OnCreated(IWnd window)
        {
        }

        /// <summary>
        /// Asks only when the model item implements both IDirtyState and IEditableObject and is
        /// dirty, a project exists and is not disposing, the window is not IsForce, and the window
        /// has an editor. Yes commits through EndEdit, No discards through CancelEdit, and Cancel
        /// sets e.Cancel so the window stays open.
        /// </summary>
        protected virtual void OnClosing(object sender, CancelEventArgs e)
        {
            IDirtyState dirty = ModelItem as IDirtyState;
            if (dirty == null)
                return;

            System.ComponentModel.IEditableObject editable = ModelItem as System.ComponentModel.IEditableObject;
            if (editable == null)
                return;

            IWnd window = (IWnd)sender;

            Project project = Project.Instance;

            if (dirty.IsDirty && project != null && !project.Disposing  && !window.IsForce && window.Editor != null)
            {
                DialogResult result = MessageBox.Show(SaveQuestion, Strings.Warning,
                    MessageBoxButtons.YesNoCancel,
                    MessageBoxIcon.Warning,
                    MessageBoxDefaultButton.Button1,
                    UIUtilities.CreateMessageBoxOptions(this));

                try
                {
                    if (result == DialogResult.Yes)
                        editable.EndEdit();

                    else if (result == DialogResult.No)
                        editable.CancelEdit();

                    else
                        e.Cancel = true; // Если операция закрытия не должна быть продолжена.
                }
                catch (Exception exc)
                {
                    // Exceptions from EndEdit or CancelEdit are only logged, so a failed discard
                    // still lets the window close.
                    Log.TraceWarning(this.TraceSource, exc, window.Control);
                    // A failed save keeps the window open, so the changes are not lost.
                    if (result == DialogResult.Yes)
                        e.Cancel = true;
                }
            }
        }

        /// <summary>
        /// Packs the three arguments into a WindowInfo and passes it to the overload below.
        /// </summary>
        public virtual IWnd CreateWindow(object cookie, Control control, IEditor editor)
        {
            WindowInfo info = new WindowInfo();
            info.Control = control;
            info.Cookie = cookie;
            info.Editor = editor;

            return CreateWindow(info);
        }

        /// <summary>
        /// A null windowInfo throws ArgumentNullException before the shell is asked for a window.
        /// </summary>
        public virtual IWnd CreateWindow(WindowInfo windowInfo)
        {
            if (windowInfo == null)
                throw new ArgumentNullException("windowInfo", Strings.ArgumentNull);

            // When the shell already has a window for this cookie, that window is returned as it
            // is and no handlers are added, so each cookie keeps one set of subscriptions.
            IWnd window = Shell.Instance.GetWnd(windowInfo.Cookie);

            if (window == null)
            {
                // The clone, not this controller, owns the new window and its handlers, so one
                // controller can create many independent windows.
                ProjectItemBoundObjectViewController Prototype = (ProjectItemBoundObjectViewController)this.Clone();

                window = Shell.Instance.CreateWnd(windowInfo);

                Prototype.Window = window;

                // The Unregistered subscription is made here and undone in OnClosed, so the two
                // calls stay paired for each window.
                Prototype.AdviseToUnregisteredStrategy();

                Prototype.Window.Closed += Prototype.OnClosed;
                Prototype.m_window.Closing += Prototype.OnClosing;

                // OnCreated runs on this controller and receives the clone's window, not on the
                // clone itself.
                OnCreated(Prototype.Window);
            }

            return window;
        }

        /// <summary>
        /// Undoes the three subscriptions made in CreateWindow, on the clone that owns Window.
        /// </summary>
        protected virtual void OnClosed(object sender, EventArgs e)
        {
            UnadviseFromUnregisteredStrategy();

            Window.Closed -= OnClosed;
            Window.Closing -= OnClosing;

            // генерация события OnClosed в производном классе после отписки от событий и прочих действий, 
            // иначе производный класс может сделать Dispose, а базовый нет и останутся висеть события на модели
            
            OnWindowClosed();
        }

        protected virtual void OnWindowClosed()
        { 
            //событие окно закрыто, метод предназначен для переопределения в производных классах
        }


        /// <summary>
        /// Verify is enabled only while the bound project item is in design mode; other verbs go to
        /// the base class.
        /// </summary>
        protected override bool IsVerbEnabledImpl(Verb verb)
        {
            if (verb.Id == VerifyVerbId)
            {
                IProjectItemBoundObject item = (IProjectItemBoundObject)ModelItem;
                return item.ProjectItem.IsDesignMode;
            }

            return base.IsVerbEnabledImpl(verb);
        }

        /// <summary>
        /// Both strategy methods cast ModelItem to IProjectItemBoundObject, so a model item of any
        /// other type throws InvalidCastException.
        /// </summary>
        protected virtual void UnadviseFromUnregisteredStrategy()
        {
            ((IProjectItemBoundObject)ModelItem).Unregistered -=
                OnProjectItemBoundObjectUnregistered;
        }

        protected virtual void AdviseToUnregisteredStrategy()
        {
            ((IProjectItemBoundObject)ModelItem).Unregistered +=
                OnProjectItemBoundObjectUnregistered;
        }

        #endregion
    }
}
