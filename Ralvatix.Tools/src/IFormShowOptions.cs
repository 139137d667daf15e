/*
 * Contract for querying which parts of a form are shown and for setting all of them, plus
 * full-screen mode, in one call.
 */
namespace Ralvatix.Tools
{
    /// <summary>
    /// Form show option interface
    /// </summary>
    public interface IFormShowOptions
    {
        bool ShowTitle { get; }

        bool ShowMenu { get; }

        bool ShowToolbar { get; }

        bool ShowStatusbar { get; }

        void SetShowFormOptions( bool showTitle, bool showMenu, bool showToolbars, bool showStatusbar, bool fullScreen );
    }
}
