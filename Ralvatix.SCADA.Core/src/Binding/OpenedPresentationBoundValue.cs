/*
 * Read-only boolean bound value that is true while the given presentation is open in the desktop
 * window manager. It subscribes to the manager's static change event when advised and fires a
 * value change only for its own presentation.
 */
using System;
using Ralvatix.Tools;
using Ralvatix.Tools.Binding;
using Ralvatix.Tools.ViewControllers.Trees;
using Ralvatix.ObjectModel.PresentationManaging;
using Ralvatix.ObjectModel.Trees;
using Ralvatix.ObjectModel.ProjectManaging;
using Ralvatix.SCADA.Core.Desktops;

namespace Ralvatix.SCADA.Core.Binding
{
    internal sealed class OpenedPresentationBoundValue : BoundValue
    {
        private readonly IPresentation m_presentation;

        public OpenedPresentationBoundValue(ObjectBinder binder, IPresentation presentation)
            : base(binder)
        {
            m_presentation = presentation;
        }

        /// <summary>
        /// Writes are ignored; the open state can only be read.
        /// </summary>
        public override void SetValue(AttributeValue value)
        {
        }

        public override AttributeValue GetValue()
        {
            return new AttributeValue(DesktopWindowManager.IsPresentationOpened(m_presentation));
        }

        protected override void AdviseToDataSource()
        {
            // The event is static, so the manager keeps this instance reachable until
            // UnadviseFromDataSource removes the handler.
            DesktopWindowManager.OpenedPresentationsChanged += OpenedPresentationsChanged;
        }

        protected override void UnadviseFromDataSource()
        {
            DesktopWindowManager.OpenedPresentationsChanged -= OpenedPresentationsChanged;
        }

        private void OpenedPresentationsChanged(object sender, EventArgs e)
        {
            // The event sender is the presentation whose state changed; non-presentation senders
            // and other presentations are ignored.
            IPresentation presentation = sender as IPresentation;
            if (presentation != null)
            {
                if (presentation.Equals(m_presentation))
                    OnValueChanged(sender);
            }
        }
    }
}
