using System;
using System.ComponentModel.Design;
using System.Drawing;
using System.Windows.Forms;
using Ralvatix.Tools;

namespace Ralvatix.InterfaceProvider {
    /// <summary>
    /// Команда оболочки: создаётся через <see cref="IShell.CreateCommand"/> (или из глагола через
    /// <see cref="IShell.CreateVerbCommand"/>); a change of Enabled or Pushed raises StateChange, by
    /// which the shell brings the buttons and menu items of the command up to date.
    /// </summary>
    public class Command {
        /// <summary>
        /// Изменилось состояние (Enabled, Pushed) какой-либо команды; sender - команда.
        /// </summary>
        public static event EventHandler StateChange;

        private readonly Guid _guid;
        private readonly string _text;
        private readonly string _toolTipText;
        private readonly string _description;
        private readonly Icon _icon;
        private readonly bool _isMenuItem;
        private readonly ToolBarButtonStyle _style;
        private readonly CommandID _standardCommandId;
        private readonly bool _isVerbCommand;
        private readonly HotKeysCollection _hotKeys = new HotKeysCollection();

        private GroupCommand _groupCommand;
        private bool _enabled = true;
        private bool _pushed = false;
        private object _tag;
        private VerbCommandType _verbCommandType = VerbCommandType.None;

        public Command(CommandInfo info) {
            _guid = info.GUID;
            _text = info.Text;
            _toolTipText = info.ToolTipText;
            _description = info.Description;
            _icon = info.Icon;
            _isMenuItem = info.IsMenuItem;
            _style = info.Style;
            _standardCommandId = info.CommandId;
        }

        /// <summary>
        /// Команда глагола: идентификатор, текст и значок берутся из глагола.
        /// </summary>
        public Command(Verb verb) {
            _guid = verb.Id;
            _text = verb.Name;
            _toolTipText = verb.Description;
            _description = verb.Description;
            _icon = verb.Icon;
            _isMenuItem = true;
            _style = ToolBarButtonStyle.PushButton;
            _isVerbCommand = true;
        }

        public Guid GUID { get { return _guid; } }

        public string Text { get { return _text; } }

        public string ToolTipText { get { return _toolTipText; } }

        public string Description { get { return _description; } }

        public Icon Icon { get { return _icon; } }

        public bool IsMenuItem { get { return _isMenuItem; } }

        public ToolBarButtonStyle Style { get { return _style; } }

        /// <summary>
        /// Стандартная команда дизайнера (<see cref="CommandInfo.CommandId"/>) или null.
        /// </summary>
        public CommandID StandardCommandId { get { return _standardCommandId; } }

        /// <summary>
        /// true - команда создана из глагола.
        /// </summary>
        public bool IsVerbCommand { get { return _isVerbCommand; } }

        public VerbCommandType VerbCommandType {
            get { return _verbCommandType; }
            set { _verbCommandType = value; }
        }

        /// <summary>
        /// Группа команды (задаётся оболочкой при создании).
        /// </summary>
        public GroupCommand GroupCommand {
            get { return _groupCommand; }
            set { _groupCommand = value; }
        }

        /// <summary>
        /// Клавиатурные сочетания команды.
        /// </summary>
        public HotKeysCollection HotKeys { get { return _hotKeys; } }

        public object Tag {
            get { return _tag; }
            set { _tag = value; }
        }

        public bool Enabled {
            get { return _enabled; }
            set {
                if (_enabled == value)
                    return;
                _enabled = value;
                OnStateChange();
            }
        }

        /// <summary>
        /// Нажатое состояние кнопки-переключателя.
        /// </summary>
        public bool Pushed {
            get { return _pushed; }
            set {
                if (_pushed == value)
                    return;
                _pushed = value;
                OnStateChange();
            }
        }

        public override string ToString() {
            return _text;
        }

        private void OnStateChange() {
            if (StateChange != null)
                StateChange(this, EventArgs.Empty);
        }
    }
}
