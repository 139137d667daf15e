/*
 * Carries the rebinder that RebinderGroup.RebindObjects has just rebound to each ObjectRebinded
 * handler.
 */
using System;

namespace Ralvatix.ObjectModel.Rebinding
{
    public sealed class RebindingEventArgs : EventArgs
    {
        public RebindingEventArgs(Rebinder rebinder)
        {
            Rebinder = rebinder;
        }

        public Rebinder Rebinder { get; private set; }
    }
}
