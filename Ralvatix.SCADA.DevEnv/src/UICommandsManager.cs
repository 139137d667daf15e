/*
 * Routes a raised UI command to one handler method on a UICommandsHandler. It matches the GUID of
 * the command's group first, then the command's own GUID, against identifiers held by
 * UICommandsRegistrator. The manager keeps only the handler object given at construction and does
 * no work beyond choosing which of its methods to call. OnCommand reports through its return value
 * whether a handler method was called, so a caller can offer unmatched commands to other
 * processing. Commands are grouped under file, edit, debug, view and help, and each group block
 * ends with its own false return.
 */
using System;

using Ralvatix.Tools.Utilities;

using Ralvatix.InterfaceProvider;

namespace Ralvatix.SCADA.Devenv
{
    /// <summary>
    /// Represents a class that is responsible for processing commands. 
    /// </summary>
    internal sealed class UICommandsManager
    {
        /// <summary>
        /// Represents an object that raised a command. 
        /// </summary>
        private readonly UICommandsHandler m_owner;

        /// <summary>
        /// Initializes a new instance of the <see cref="UICommandsManager"/> class
        /// that contains UI commands handler object.
        /// </summary>
        /// <param name="owner">UI commands handler object.</param>
        public UICommandsManager( UICommandsHandler owner)
        {
            // Validates owner before it is stored. OnCommand calls m_owner without checking it, so
            // this check at construction is the only guard on that field.
            Constraints.CheckNotNull( owner, "owner");
            
            // The field is readonly and set only here, so every command this instance handles goes
            // to the same handler object for the manager's lifetime.
            m_owner = owner;
        }

        /// <summary>
        /// Passes the raised command to the matching handler method.
        /// </summary>
        /// <param name="raisedCommand">The raised command.</param>
        /// <returns><c>true</c> if the command was handled; otherwise <c>false</c>.</returns>
        public bool OnCommand( Command raisedCommand )
        {            
            // Process the commands of the file group.
            if ( UICommandsRegistrator.FileGroupId.Equals( raisedCommand.GroupCommand.GUID ) )
            {
                // The ifs in a group are tested in order, and each returns on its first match. If
                // two registrator ids compared equal, only the earlier branch would run, so the
                // order of these blocks sets precedence. Both raisedCommand and its GroupCommand
                // are dereferenced without a null check, so callers must pass a command that has a
                // group.
                if ( UICommandsRegistrator.FileCreateElementCommandId.Equals( raisedCommand.GUID ) )
                {
                    // The whole Command object is passed, not just its id, so the handler method
                    // receives the same instance the caller raised.
                    m_owner.OnCreateElement( raisedCommand );
                    // True is returned only after the handler call completes normally. An
                    // exception from OnCreateElement leaves OnCommand through that exception, with
                    // no return value.
                    return true;
                }

                // Each branch in this block pairs one registrator id with one handler method.
                // Adding a file command means adding one such if before the block's closing false.
                if ( UICommandsRegistrator.FileCreateBlankProjectCommandId.Equals( raisedCommand.GUID ) )
                {
                    m_owner.OnCreateBlankProject( raisedCommand );
                    return true;
                }

                if ( UICommandsRegistrator.FileCreateProjectItemCommandId.Equals( raisedCommand.GUID ) )
                {
                    m_owner.OnCreateProjectItem( raisedCommand );

                    return true;
                }

                if ( UICommandsRegistrator.FileCreateLibraryProjectItemCommandId.Equals( raisedCommand.GUID ) )
                {
                    m_owner.OnCreateLibraryProjectItem(raisedCommand);

                    return true;
                }
                
                if ( UICommandsRegistrator.FileOpenFileCommandId.Equals( raisedCommand.GUID ) )
                {
                    m_owner.OnOpenFile( raisedCommand );

                    return true;
                }

                if ( UICommandsRegistrator.FileLoginUserCommandId.Equals( raisedCommand.GUID ) )
                {
                    m_owner.OnUserLogin( raisedCommand );

                    return true;
                }

                if ( UICommandsRegistrator.FileLogoffUserCommandId.Equals( raisedCommand.GUID ) )
                {
                    m_owner.OnUserLogoff(raisedCommand);

                    return true;
                }

                if ( UICommandsRegistrator.FileSaveAllCommandId.Equals( raisedCommand.GUID ) )
                {
                    m_owner.OnSaveAll(raisedCommand);

                    return true;
                }

                if ( UICommandsRegistrator.FileSaveProjectAsCommandId.Equals( raisedCommand.GUID ) )
                {
                    m_owner.OnSaveProjectAs( raisedCommand );

                    return true;
                }

                if (UICommandsRegistrator.FileRestoreFromBackUpCommandId.Equals(raisedCommand.GUID))
                {
                    m_owner.OnRestoreBackUp( raisedCommand );

                    return true;
                }

                if ( UICommandsRegistrator.FileCloseCommandId.Equals( raisedCommand.GUID ) )
                {
                    m_owner.OnClose( raisedCommand );

                    return true;
                }
                
                if ( UICommandsRegistrator.FileExitCommandId.Equals( raisedCommand.GUID ) )
                {
                    m_owner.OnExit( raisedCommand );

                    return true;
                }

                // A command whose group is the file group but whose id matches no branch above
                // ends here. It returns false at once, so the edit, debug, view and help blocks
                // are never consulted for it.
                return false;
            }

            // Process the commands of the edit group.
            if ( UICommandsRegistrator.EditGroupId.Equals( raisedCommand.GroupCommand.GUID ) )
            {
                // Example: a command whose group GUID equals EditGroupId and whose GUID equals
                // EditCopyCommandId fails the file-group test, passes the edit-group test, and
                // fails the cut check. It then matches the copy check, so OnCopy is called and
                // OnCommand returns true.
                if ( UICommandsRegistrator.EditCutCommandId.Equals( raisedCommand.GUID ) )
                {
                    m_owner.OnCut( raisedCommand );

                    return true;
                }

                if ( UICommandsRegistrator.EditCopyCommandId.Equals( raisedCommand.GUID ) )
                {
                    m_owner.OnCopy( raisedCommand );

                    return true;
                }

                if ( UICommandsRegistrator.EditPasteCommandId.Equals( raisedCommand.GUID ) )
                {
                    m_owner.OnPaste( raisedCommand );

                    return true;
                }

                if ( UICommandsRegistrator.EditDeleteCommandId.Equals( raisedCommand.GUID ) )
                {
                    m_owner.OnDelete( raisedCommand );

                    return true;
                }

                if ( UICommandsRegistrator.EditPluralPasteCommandId.Equals( raisedCommand.GUID ) )
                {
                    // The paste and plural paste ids are separate registrator fields and are
                    // checked in separate branches, so each reaches its own handler method.
                    m_owner.OnPluralPast( raisedCommand );

                    return true;
                }
                
                if ( UICommandsRegistrator.EditFindObjectCommandId.Equals( raisedCommand.GUID ) )
                {
                    m_owner.OnFindObject( raisedCommand );

                    return true;
                }

                // As with the file group, an edit-group command with an unknown id is reported as
                // unhandled without testing the remaining groups.
                return false;
            }

            // Process the commands of the debug group.
            if ( UICommandsRegistrator.DebugGroupId.Equals( raisedCommand.GroupCommand.GUID ) )
            {
                // Play and play-with-debug are distinct command ids routed to distinct handler
                // methods. The handler, not this manager, decides what each one does.
                if ( UICommandsRegistrator.DebugPlayCommandId.Equals( raisedCommand.GUID ) )
                {
                    m_owner.OnPlay( raisedCommand );

                    return true;
                }

                if ( UICommandsRegistrator.DebugPlayWithDebugCommandId.Equals( raisedCommand.GUID ) )
                {
                    m_owner.OnPlayWithDebug( raisedCommand );

                    return true;
                }

                // Stop is matched in the same way as the other debug commands. Nothing here tracks
                // whether a play or debug session is running, so that state, if any, lives in the
                // handler.
                if ( UICommandsRegistrator.DebugStopCommandId.Equals( raisedCommand.GUID ) )
                {
                    m_owner.OnStop( raisedCommand );

                    return true;
                }
                
                if ( UICommandsRegistrator.DebugDebuggerCommandId.Equals( raisedCommand.GUID ) )
                {
                    m_owner.OnControlDebugger( raisedCommand );

                    return true;
                }

                // A debug-group command matching none of the four ids above returns false here.
                return false;
            }

            // Process the commands of the view group.
            if ( UICommandsRegistrator.ViewGroupId.Equals( raisedCommand.GroupCommand.GUID ) )
            {
                // The view group has the most branches. Because each branch compares against a
                // single id and returns, the order of these checks only matters if two ids were
                // equal.
                if ( UICommandsRegistrator.ViewPROPERTYCommandId.Equals( raisedCommand.GUID ) )
                {
                    m_owner.OnPropertyWindow( raisedCommand );

                    return true;
                }

                if ( UICommandsRegistrator.ViewCreateProjectEditorCommandId.Equals( raisedCommand.GUID ) )
                {
                    m_owner.OnCreateProjectEditor( raisedCommand );

                    return true;
                }

                if ( UICommandsRegistrator.ViewCreateLibraryEditorCommandId.Equals( raisedCommand.GUID ) )
                {
                    m_owner.OnCreateLibraryEditor( raisedCommand );

                    return true;
                }

                if ( UICommandsRegistrator.ViewCreateDebugWindowCommandId.Equals( raisedCommand.GUID ) )
                {
                    m_owner.OnCreateDebugWindow( raisedCommand );

                    return true;
                }

                if ( UICommandsRegistrator.ViewCreateVerificationWindowCommandId.Equals( raisedCommand.GUID ) )
                {
                    m_owner.OnCreateVerificationWindow( raisedCommand );

                    return true;
                }

                if ( UICommandsRegistrator.ViewCreateArgumentWindowCommandId.Equals( raisedCommand.GUID ) )
                {
                    m_owner.OnCreateArgumentWindow( raisedCommand );

                    return true;
                }

                if ( UICommandsRegistrator.ViewShowMnemoschemeTreeViewCommandId.Equals( raisedCommand.GUID ) )
                {
                    m_owner.OnShowMnemoschemeTreeView( raisedCommand );

                    return true;
                }

                // The condition uses the same pattern as its neighbours. The group and command ids
                // are compared through Equals on the registrator values, with the raised GUIDs as
                // arguments.
                if ( UICommandsRegistrator.ViewShowMnemoschemeSelectedGraphicalElementsTreeViewCommandId.Equals( raisedCommand.GUID ) )                
                {
                    m_owner.OnShowMnemoschemeSelectedGraphicalElements( raisedCommand );

                    return true;
                }
                
                if ( UICommandsRegistrator.ViewShowScriptBrowserCommandId.Equals( raisedCommand.GUID ) )
                {
                    m_owner.OnShowScriptBrowser( raisedCommand );

                    return true;
                }

                if ( UICommandsRegistrator.ViewShowSettingsEditorFormCommandId.Equals( raisedCommand.GUID ) )
                {
                    m_owner.OnShowSettingsEditorForm( raisedCommand );

                    return true;
                }

                // Resetting the window layout is dispatched like any other view command. This
                // class neither inspects nor changes window state itself.
                if ( UICommandsRegistrator.ViewResetWindowLayoutCommandId.Equals( raisedCommand.GUID ) )
                {
                    m_owner.OnResetWindowLayout( raisedCommand );

                    return true;
                }

                if ( UICommandsRegistrator.ViewCreateMacroExplorerWindowCommandId.Equals( raisedCommand.GUID ) )
                {
                    m_owner.OnCreateMacroExplorerWindow( raisedCommand );

                    return true;
                }

                if( UICommandsRegistrator.ViewImageLibraryViewerCommandId.Equals( raisedCommand.GUID ) )
                {
                    m_owner.OnShowImageLibraryViewer( raisedCommand );
                    return true;
                }

                // Reached for a view-group command with no matching branch, which is reported as
                // not handled.
                return false;
            }

            // Process the commands of the help group.
            if(UICommandsRegistrator.HelpGroupId.Equals( raisedCommand.GroupCommand.GUID ) )                         
            {
                // Help commands are the last group tested, so they are reached only after the
                // file, edit, debug and view group comparisons have all failed.
                if ( UICommandsRegistrator.HelpShowHelpContentsCommandId.Equals( raisedCommand.GUID ) )
                {
                    m_owner.OnShowHelpContents( raisedCommand );

                    return true;
                }

                if ( UICommandsRegistrator.HelpShowHelpIndexCommandId.Equals( raisedCommand.GUID ) )
                {
                    m_owner.OnShowHelpIndex( raisedCommand );

                    return true;
                }

                if ( UICommandsRegistrator.HelpShowAboutCommandId.Equals( raisedCommand.GUID ) )
                {
                    m_owner.OnCreateLibraryEditorShowAbout( raisedCommand );

                    return true;
                }
                // An unmatched help-group command returns false, in the same way as the other
                // group blocks.
                return false;
            }

            // Reached when the command's group GUID matches none of the five group ids. The false
            // result tells the caller that no handler method was called.
            return false;
        }
    }
}
