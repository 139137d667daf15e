/*
 * Sends each command and UI-update query to every registered sink. Advise and UnAdvise calls made
 * while OnCommand is running are held back, so the list is not changed during its foreach.
 * _afterOnCommand applies those held-back changes, and any UI update requested during the run,
 * once the run ends.
 */
using System.Collections.Generic;
using Ralvatix.InterfaceProvider.Interfaces;

namespace Ralvatix.InterfaceProvider {
	/// <summary>
	/// CommandSenderImp
	/// </summary>
	public class CommandSenderImp:ICommandSender {
		readonly List<ICommandSink> _sinkList=new List<ICommandSink>();
		/// <summary>
		/// These lists hold changes made while a command runs. _afterOnCommand applies removals
		/// before additions, so a sink that is unadvised and then re-advised during the run stays
		/// registered.
		/// </summary>
		readonly List<ICommandSink> _OnCommandSinkListAdvised=new List<ICommandSink>();
		readonly List<ICommandSink> _OnCommandSinkListUnAdvised=new List<ICommandSink>();
		bool _OnCommandOnUIUpdate=false;
		bool _OnCommandInProgress=false;

		public void Advise(ICommandSink sink) {
			if(_OnCommandInProgress) {
				if(_OnCommandSinkListAdvised.IndexOf(sink) == -1)
					_OnCommandSinkListAdvised.Add(sink);
			}
			else if(_sinkList.IndexOf(sink) == -1)
				_sinkList.Add(sink);
		}
		public void OnCommand(Command command) {
			_OnCommandInProgress=true;
			try {
				foreach(ICommandSink oCommandSink in _sinkList)
					oCommandSink.OnCommand(command);
			} finally {
				_OnCommandInProgress=false;
				_afterOnCommand();
			}
		}
		public bool OnUIUpdate(Command command) {
			// While a command is running, the request is only recorded and reported as handled;
			// _afterOnCommand then calls ForcedUIUpdate once.
			if(_OnCommandInProgress) { _OnCommandOnUIUpdate=true; return true; }
			bool bUpdate=false;
			// Every sink whose CheckCommand accepts the command gets OnUIUpdate; the result is
			// true if at least one did.
			foreach(ICommandSink oCommandSink in _sinkList) {
				if(oCommandSink.CheckCommand(command)) {
					oCommandSink.OnUIUpdate(command);
					bUpdate=true;
				}
			}
			return bUpdate;
		}

		// Properties
		public IEnumerable<ICommandSink> Sinks { get { return _sinkList; } }

		// Methods
		public void UnAdvise(ICommandSink sink) {
			// Removing the sink from the pending-add list cancels an Advise made earlier in the
			// same run.
			if(_OnCommandInProgress) { _OnCommandSinkListAdvised.Remove(sink); _OnCommandSinkListUnAdvised.Add(sink); }
			else _sinkList.Remove(sink);
		}

		// Private
		void _afterOnCommand() {
			foreach(ICommandSink oCommandSink in _OnCommandSinkListUnAdvised)
				((ICommandSender)this).UnAdvise(oCommandSink);
			_OnCommandSinkListUnAdvised.Clear();

			foreach(ICommandSink oCommandSink in _OnCommandSinkListAdvised)
				((ICommandSender)this).Advise(oCommandSink);
			_OnCommandSinkListAdvised.Clear();

			if(_OnCommandOnUIUpdate) {
				_OnCommandOnUIUpdate=false;
				Shell.Instance.ForcedUIUpdate();
			}
		}
	}
}
