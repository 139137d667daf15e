using System.Collections.Generic;
using System.Windows.Forms;
using Ralvatix.Tools;

namespace Ralvatix.InterfaceProvider {
    /// <summary>
    /// Runs the command whose hot key is pressed in the main frame. A held key repeats KeyDown, so
    /// a hot key runs once until its key is released.
    /// </summary>
    internal static class HotKeyRT {
        private static HotKeys s_pressed;

        public static void KeyDown(KeyEventArgs e) {
            HotKeys hotKey = new HotKeys(e.Alt, e.Control, e.Shift, e.KeyCode);
            if (s_pressed != null && hotKey.Equals(s_pressed))
                return;

            foreach (KeyValuePair<System.Guid, Command> pair in Shared.Commands) {
                Command command = pair.Value;
                if (command.Enabled && command.HotKeys.Contains(hotKey)) {
                    s_pressed = hotKey;
                    ShellImp.Instance.OnHotKeyCommand(command);
                    return;
                }
            }
        }

        public static void KeyUp(KeyEventArgs e) {
            if (s_pressed != null && s_pressed.KeyCode == e.KeyCode)
                s_pressed = null;
        }
    }
}
