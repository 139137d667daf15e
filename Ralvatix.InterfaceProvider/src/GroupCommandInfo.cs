using System;

namespace Ralvatix.InterfaceProvider {
    /// <summary>
    /// Параметры создаваемой группы команд (<see cref="IShell.CreateGroupCommand"/>).
    /// </summary>
    public class GroupCommandInfo {
        private Guid _guid = Guid.Empty;
        private string _name = string.Empty;
        private string _description = string.Empty;
        private bool _radioCheck = false;

        /// <summary>
        /// Идентификатор группы.
        /// </summary>
        public Guid GUID {
            get { return _guid; }
            set { _guid = value; }
        }

        /// <summary>
        /// Название группы (заголовок её меню).
        /// </summary>
        public string Name {
            get { return _name; }
            set { _name = value; }
        }

        /// <summary>
        /// Описание группы.
        /// </summary>
        public string Description {
            get { return _description; }
            set { _description = value; }
        }

        /// <summary>
        /// true - команды группы отмечаются как переключатели.
        /// </summary>
        public bool RadioCheck {
            get { return _radioCheck; }
            set { _radioCheck = value; }
        }
    }
}
