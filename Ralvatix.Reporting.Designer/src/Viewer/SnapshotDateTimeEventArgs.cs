/*
 * Event data holding one snapshot time, which the viewer control fills with the clicked row's
 * stored DateTime; handlers can read or replace it.
 */
using System;

namespace Ralvatix.Reporting.Designer.Viewer
{
    public class SnapshotDateTimeEventArgs : EventArgs
    {
        private DateTime dt;

        public SnapshotDateTimeEventArgs(DateTime snapshotDateTime)
        {
            this.dt = snapshotDateTime;
        }

        public DateTime snapshotDateTime
        {
            get
            {
                return this.dt;
            }
            set
            {
                this.dt = value;
            }
        }
    }
}
