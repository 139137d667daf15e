/*
 * Two placement choices for a control, first or last.
 */
namespace Ralvatix.Reporting.Designer.Controls
{
    internal enum ControlPosition
    {
        First,
        Last
    }
}
