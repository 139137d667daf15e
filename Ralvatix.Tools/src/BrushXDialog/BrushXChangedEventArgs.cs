/*
 * Handler signature for events that carry BrushXChangedEventArgs along with the sender.
 */
using System;

namespace Ralvatix.Tools.BrushXDialog
{
    public delegate void BrushXChangedEventHandler(Object sender, BrushXChangedEventArgs e);
}
