using System;
using System.ComponentModel.Design;
using System.Drawing;
using System.Windows.Forms;

namespace Ralvatix.InterfaceProvider {
    /// <summary>
    /// Параметры создаваемой команды (<see cref="IShell.CreateCommand"/>). The shell copies the
    /// values into the new <see cref="Command"/>, so one info may be filled again for the next one.
    /// </summary>
    public class CommandInfo {
        private Guid _guid = Guid.Empty;
        private string _text = string.Empty;
        private string _toolTipText = string.Empty;
        private string _description = string.Empty;
        private Icon _icon = null;
        private bool _isMenuItem = true;
        private ToolBarButtonStyle _style = ToolBarButtonStyle.PushButton;
        private CommandID _commandId = null;

        /// <summary>
        /// Идентификатор команды.
        /// </summary>
        public Guid GUID {
            get { return _guid; }
            set { _guid = value; }
        }

        /// <summary>
        /// Текст команды в меню и на панели инструментов.
        /// </summary>
        public string Text {
            get { return _text; }
            set { _text = value; }
        }

        /// <summary>
        /// Всплывающая подсказка.
        /// </summary>
        public string ToolTipText {
            get { return _toolTipText; }
            set { _toolTipText = value; }
        }

        /// <summary>
        /// Описание команды.
        /// </summary>
        public string Description {
            get { return _description; }
            set { _description = value; }
        }

        /// <summary>
        /// Значок команды.
        /// </summary>
        public Icon Icon {
            get { return _icon; }
            set { _icon = value; }
        }

        /// <summary>
        /// true - команда выводится в главном меню.
        /// </summary>
        public bool IsMenuItem {
            get { return _isMenuItem; }
            set { _isMenuItem = value; }
        }

        /// <summary>
        /// Стиль кнопки команды.
        /// </summary>
        public ToolBarButtonStyle Style {
            get { return _style; }
            set { _style = value; }
        }

        /// <summary>
        /// Стандартная команда дизайнера, которой соответствует команда (или null).
        /// </summary>
        public CommandID CommandId {
            get { return _commandId; }
            set { _commandId = value; }
        }
    }
}
