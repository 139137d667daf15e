/*
 * Carries a single bool with an event; the constructor sets the value, and booleanValue can
 * overwrite it afterwards.
 */
using System;

namespace Ralvatix.Reporting.Designer.Viewer
{
    public class BoolValueEventArg: EventArgs
    {
        private bool boolValue;

        public BoolValueEventArg(bool booleanValue)
        {
            boolValue = booleanValue;
        }

        public bool booleanValue
        {
            get { return boolValue; }
            set { boolValue = value; }
        }
    }
}
