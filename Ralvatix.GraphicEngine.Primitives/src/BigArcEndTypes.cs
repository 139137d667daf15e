/*
 * End style of a big arc, open or closed, each with a localized display name key.
 */
using Ralvatix.GraphicEngine.Primitives.Resources;

namespace Ralvatix.GraphicEngine.Primitives
{
    public enum BigArcEndTypes
    {
        [LDisplayName("BigArcEndTypeOpen")]
        Open = 0,
        [LDisplayName("BigArcEndTypeClosed")]
        Closed
    }
}
