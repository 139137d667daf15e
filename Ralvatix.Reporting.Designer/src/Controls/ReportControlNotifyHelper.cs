/*
 * Exposes a WinForms control's size and position as report-model Dimension values in pixels, and
 * reports each write to the design-time change service. The service is found through the supplied
 * lookup delegate. The constructor caps the control at the maximum section width and height. It
 * also hooks LocationChanged, so a move past those maxima is pulled back to them. Each report item
 * control owns one helper and forwards its Width, Left, Top and Height view properties to it. The
 * control also uses SendEvent to raise its own property-changed events, with the control as
 * sender.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Ralvatix.Reporting.Core.DesignerModel;

namespace Ralvatix.Reporting.Designer.Controls
{
    internal class ReportControlNotifyHelper
    {
        private readonly Control m_control;
        /// <summary>
        /// Service lookup delegate, queried on every NotifyDesigner call rather than once, so a
        /// change service that becomes available after construction is still used.
        /// </summary>
        private readonly GetServiceHandler m_handler;

        public ReportControlNotifyHelper(Control control, GetServiceHandler handler)
        {
            m_control = control;
            m_handler = handler;
            control.MaximumSize = new System.Drawing.Size(
                ReportLayoutConstants.SectionWidthMax.Pixels,
                ReportLayoutConstants.SectionHeightMax.Pixels);
            control.LocationChanged += OnControlLocationChanged;
        }

        public Dimension Width
        {
            get { return new Dimension(m_control.Width); }
            set
            {
                m_control.Width = value.Pixels;
                // The designer is given the width read back from the control, which is the value
                // after MaximumSize has limited it, not necessarily value.Pixels.
                NotifyDesigner("Width", m_control.Width, m_control.Width);
            }
        }

        public Dimension Left
        {
            get { return new Dimension(m_control.Left); }
            set
            {
                m_control.Left = value.Pixels;
                m_control.Invalidate();
                // Left is read back after the move, so if the LocationChanged handler pulled it
                // back to the section maximum, the designer sees the pulled-back value.
                NotifyDesigner("Left", m_control.Left, m_control.Left);
            }
        }

        public Dimension Top
        {
            get { return new Dimension(m_control.Top); }
            set
            {
                m_control.Top = value.Pixels;
                m_control.Invalidate();
                NotifyDesigner("Top", m_control.Top, m_control.Top);
            }
        }

        public Dimension Height
        {
            get { return new Dimension(m_control.Height); }
            set
            {
                m_control.Height = value.Pixels;
                NotifyDesigner("Height", m_control.Height, m_control.Height);
            }
        }

        public ICollection<IReportItemView> ReportItemsViews
        {
            // Every child control is cast to IReportItemView and copied into a new array, so
            // callers get a snapshot that later child additions or removals do not change.
            get { return m_control.Controls.Cast<IReportItemView>().ToArray(); }
        }

        public void NotifyDesigner(string propertyName, object oldValue = null, object newValue = null)
        {
            // When the host provides no change service, the call does nothing.
            var changeSvc = (IComponentChangeService) m_handler(typeof (IComponentChangeService));

            if (changeSvc != null)
            {
                // The property descriptor is looked up on the control by name, and the given old
                // and new values are passed through unchanged.
                changeSvc.OnComponentChanged(m_control, TypeDescriptor.GetProperties(m_control)[propertyName], oldValue,
                    newValue);
            }
        }

        public void SendEvent(PropertyChangedEventHandler propertyEvent, string propertyName)
        {
            if (propertyEvent != null)
            {
                propertyEvent.Invoke(m_control, new PropertyChangedEventArgs(propertyName));
            }
        }

        private void OnControlLocationChanged(object sender, EventArgs e)
        {
            // Only the top-left corner is limited, not the far edge. With a maximum height H, a
            // Top of H+10 becomes H, while a control at Top H-1 may still extend past H. Each
            // assignment here raises LocationChanged again, and that second pass finds the value
            // in range.
            if (m_control.Top > ReportLayoutConstants.SectionHeightMax.Pixels)
            {
                m_control.Top = ReportLayoutConstants.SectionHeightMax.Pixels;
            }
            if (m_control.Left > ReportLayoutConstants.SectionWidthMax.Pixels)
            {
                m_control.Left = ReportLayoutConstants.SectionWidthMax.Pixels;
            }
        }
    }
}
