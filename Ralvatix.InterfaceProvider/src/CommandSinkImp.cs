/*
 * Handles the Undo and Redo commands of an Edit group. Create registers the group, subscribes this
 * sink to the group's command sender and creates both commands, which are kept in static fields.
 * CheckCommand, OnCommand and OnUIUpdate recognize a command by reference equality with those
 * fields and forward the work to UndoRedoManager. An InvalidOperationException from Undo or Redo,
 * whether thrown directly or wrapped in a TargetInvocationException, is logged instead of
 * propagated.
 */
using System;
using System.Drawing;
using System.Reflection;
using Ralvatix.InterfaceProvider.Interfaces;
using Ralvatix.Tools.Logging;
using Ralvatix.InterfaceProvider.Resources;

namespace Ralvatix.InterfaceProvider {
    /// <summary>
    ///	CommandSinkImp
    /// </summary>
    class CommandSinkImp : ICommandSink {
        static readonly Guid _undoCommandID=new Guid(0xE088255E, 0xB248, 0x4ea6, 0xA2, 0x54, 0xFF, 0x15, 0xC6, 0x0F, 0x19, 0x6E);
        static readonly Guid _redoCommandID=new Guid(0x84A5CBCE, 0x1D4F, 0x4baf, 0x86, 0xE8, 0x05, 0x3F, 0x1A, 0xD4, 0x8C, 0xE6);

        /// <summary>
        /// These fields are static, so all instances share them, and the latest Create call sets
        /// the commands every instance recognizes.
        /// </summary>
        static GroupCommand _editGC=null;
        static Command _undoCommand=null;
        static Command _redoCommand=null;

        bool ICommandSink.CheckCommand(Command cmd) {
            if(cmd==_undoCommand || cmd==_redoCommand)
                return true;
            return false;
        }
        void ICommandSink.OnCommand(Command cmd) {
            if(cmd==_undoCommand) {
                try {
                    UndoRedoManager.Instance.Undo();
                } catch(TargetInvocationException _x1) {
                    // Only a wrapped InvalidOperationException is logged; any other inner
                    // exception is rethrown with the TargetInvocationException intact.
                    if(_x1.InnerException is InvalidOperationException)
                        Log.TraceError(Shared.Trace, new InvalidOperationException(Strings.Undo_truble, _x1.InnerException), null, true);
                    else throw;
                } catch(InvalidOperationException _x2) {
                    Log.TraceError(Shared.Trace, new InvalidOperationException(Strings.Undo_truble, _x2), null, true);
                }
            } else if(cmd==_redoCommand) {
                try {
                    UndoRedoManager.Instance.Redo();
                } catch(TargetInvocationException _x1) {
                    if(_x1.InnerException is InvalidOperationException)
                        Log.TraceError(Shared.Trace, new InvalidOperationException(Strings.Undo_truble, _x1.InnerException), null, true);
                    else throw;
                } catch(InvalidOperationException _x2) {
                    Log.TraceError(Shared.Trace, new InvalidOperationException(Strings.Undo_truble, _x2), null, true);
                }
            }
        }
        /// <summary>
        /// Accepts every context-menu request and leaves the menu as it is; only a null
        /// ContextMenuInfo is rejected.
        /// </summary>
        bool ICommandSink.OnInitContextMenu(Point point, ContextMenuInfo oContextMenuInfo) {
            if (oContextMenuInfo == null)
                throw new ArgumentNullException("ContextMenuInfo", Strings.ArgumentNull);
            return true;
        }
        void ICommandSink.OnUIUpdate(Command cmd) {
            // Enables each command according to the manager's current CanUndo or CanRedo result;
            // other commands are left untouched.
            if(cmd==_undoCommand) cmd.Enabled=UndoRedoManager.Instance.CanUndo();
            else if(cmd==_redoCommand) cmd.Enabled=UndoRedoManager.Instance.CanRedo();
        }

        public static Command UndoCommand { get { return _undoCommand; } }
        public static Command RedoCommand { get { return _redoCommand; } }

        public void Create() {
            GroupCommandInfo GCommandInfo=new GroupCommandInfo();
            GCommandInfo.GUID= new Guid("{6C1E8E16-C0BA-41D3-87B9-582E0C65D5F0}");
            GCommandInfo.Name=Strings.EDIT;
            GCommandInfo.Description=Strings.EDIT;

            _editGC=((IShell)ShellImp.Instance).CreateGroupCommand(GCommandInfo);
            // If the group cannot be created, the sink is not advised and neither command is
            // created.
            if(_editGC==null) return;

            _editGC.CommandSender.Advise(this);

            CommandInfo CmdInfo=new CommandInfo();
            CmdInfo.GUID=_undoCommandID;
            CmdInfo.IsMenuItem=false;
            // Both commands are toolbar drop-down buttons, with IsMenuItem set to false.
            CmdInfo.Style=System.Windows.Forms.ToolBarButtonStyle.DropDownButton;
            CmdInfo.Icon=LR.GetIcon("Undo.ico");
            CmdInfo.Text=Strings.UNDO;
            CmdInfo.ToolTipText=Strings.UNDO;
            CmdInfo.Description=Strings.UNDO;
            _undoCommand=((IShell)ShellImp.Instance).CreateCommand(_editGC, CmdInfo);

            // The same CommandInfo is reused, and every field set for Undo is set again here, so
            // no Undo value reaches the Redo command.
            CmdInfo.GUID=_redoCommandID;
            CmdInfo.IsMenuItem=false;
            CmdInfo.Style=System.Windows.Forms.ToolBarButtonStyle.DropDownButton;
            CmdInfo.Icon=LR.GetIcon("Redo.ico");
            CmdInfo.Text=Strings.REDO;
            CmdInfo.ToolTipText=Strings.REDO;
            CmdInfo.Description=Strings.REDO;
            _redoCommand=((IShell)ShellImp.Instance).CreateCommand(_editGC, CmdInfo);
        }
    }
}
