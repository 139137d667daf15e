using System;
using System.Windows.Forms;

namespace Ralvatix.Tools.UIBlocks.TaskPanel
{
    /// <summary>
    /// The theme style a TaskPanelControl will use for its buttons
    /// </summary>
    public enum ThemeStyle
    {
        /// <summary>
        /// Normal color style
        /// </summary>
        NormalColor	= 0,
            
        /// <summary>
        /// Metallalic theme style.  
        /// </summary>
        Metallic	= 0x00000002,

        /// <summary>
        /// Homestead theme style.  
        /// </summary>
        Homestead	= 0x00000001,
        
        /// <summary>
        /// Unthemed style.  Same as NormalColor but doesn't change buttons theme.
        /// </summary>
        Unthemed = 0x0000003
    }

    /// <summary>
    /// Bitwise flags for a bitwise combination of corners of a bound rectangle
    /// </summary>
    [Flags]
    internal enum Corners
    {
        /// <summary>
        /// Flags that combine with OR. All is 0xF, the four corners together, and TopLeft |
        /// BottomRight is 0x9.
        /// </summary>
        None		= 0x0000000,
        TopLeft     = 0x0000001,
        TopRight	= 0x0000002,
        BottomLeft	= 0x0000004,
        BottomRight	= 0x0000008,
        All			= 0x000000F
    }

    internal interface IThemed
    {
        /// <summary>
        /// Theme used by the implementing control's buttons.
        /// </summary>
        ThemeStyle Theme{get; set;}
    }
}
