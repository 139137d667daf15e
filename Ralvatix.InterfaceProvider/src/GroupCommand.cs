using System;
using System.Collections;
using System.Collections.Generic;
using Ralvatix.InterfaceProvider.Interfaces;

namespace Ralvatix.InterfaceProvider {
    /// <summary>
    /// Группа команд: её команды (в порядке создания) и её CommandSender, который после активного
    /// редактора получает каждую команду группы.
    /// </summary>
    public class GroupCommand : IEnumerable<Command> {
        private readonly Guid _guid;
        private readonly string _name;
        private readonly string _description;
        private readonly bool _radioCheck;
        private readonly ICommandSender _commandSender = new CommandSenderImp();

        public GroupCommand(GroupCommandInfo info) {
            _guid = info.GUID;
            _name = info.Name;
            _description = info.Description;
            _radioCheck = info.RadioCheck;
        }

        public Guid GUID { get { return _guid; } }

        public string Name { get { return _name; } }

        public string Description { get { return _description; } }

        public bool RadioCheck { get { return _radioCheck; } }

        /// <summary>
        /// Подписчики команд группы.
        /// </summary>
        public ICommandSender CommandSender { get { return _commandSender; } }

        public IEnumerator<Command> GetEnumerator() {
            // The shell's registry keeps the creation order, so the group lists its commands in it.
            foreach (Command command in Shared.Commands.Values) {
                if (command.GroupCommand == this)
                    yield return command;
            }
        }

        IEnumerator IEnumerable.GetEnumerator() {
            return GetEnumerator();
        }

        public override string ToString() {
            return _name;
        }
    }
}
