/*
 * Builds the development environment's menu and toolbar commands by passing descriptor objects to
 * the shell. Each group and each command has a fixed GUID kept in a public static readonly field,
 * and Register walks five groups in turn: File, Edit, Debug, View and Help. For each group it
 * fills a GroupCommandInfo and passes it to Shell.Instance.CreateGroupCommand. It keeps the
 * returned GroupCommand and passes it to Shell.Instance.CreateCommand for every command in that
 * group. Each command gets a new CommandInfo holding its GUID, icon, text from the Strings
 * resources, menu flag and toolbar button style. Register keeps no state of its own and returns
 * nothing; everything it builds is handed to the shell.
 */
using System;
using System.Windows.Forms;
using Ralvatix.InterfaceProvider;
using Ralvatix.SCADA.Devenv.Resources;
using System.ComponentModel.Design;

namespace Ralvatix.SCADA.Devenv
{
	/// <summary>
	/// Регистратор команд в интерфейсе.
	/// </summary>
	public static class UICommandsRegistrator
	{
		//--------------------------------------------//
		#region "File..."
		// группа команд
		public static readonly Guid FileGroupId = new Guid("A82BF59A-6EE7-4BC4-93AA-0BC836900978");
		// типа: Создать... .
		public static readonly Guid FileCreateElementCommandId = new Guid("7FA2BA8A-5EB0-4D5A-A7D1-CAFF11111111");
		//******************
		//Создать...>Проект
		//******************
		public static readonly Guid FileCreateBlankProjectCommandId = new Guid("7FA2BA8A-5EB0-4D5A-A7D1-CAFF11B15025");
		//******************
		// Создать проектный элемент.
		public static readonly Guid FileCreateProjectItemCommandId = new Guid("850B3643-C95F-406A-9917-572FB51C0964");
		//******************
		// Создать файл библиотеки 
		public static readonly Guid FileCreateLibraryProjectItemCommandId = new Guid("E0E88D0C-A38C-4ECA-BCDB-7ECF83268951");
		//******************
		// Открыть файл
		public static readonly Guid FileOpenFileCommandId = new Guid("4FB4FD4B-A437-4C2B-BE3E-4D66C60CA431");
		//******************
		// Зарегистрировать ползователя
		public static readonly Guid FileLoginUserCommandId = new Guid("CF8F5D77-C427-4605-B460-AC6BD92E9D71");
		//******************
		// Вылогиниться
		public static readonly Guid FileLogoffUserCommandId = new Guid("468E7FFE-61BC-4BD1-B3DF-087756FAA51A");
		//******************
		// Сохранить все
        //Cохранить выделенные проектные элементы (условно сохранить ВСЕ)
		public static readonly Guid FileSaveAllCommandId = new Guid("2061D971-095B-4610-8444-325FDA5F70D8");

        /// <summary>
        /// Сахранить текущий проект как
        /// Cохранить проект как
        /// </summary>
        public static readonly Guid FileSaveProjectAsCommandId = new Guid("BBDEA84F-EF45-44f1-94BF-F7AF6BDCB500");

        /// <summary>
        /// Востановить из бэкапа
        /// </summary>
        public static readonly Guid FileRestoreFromBackUpCommandId = new Guid("2B4DB491-B7B6-458a-9866-591B19706AC4");

        /// <summary>
		/// Закрыть файл плоскости, плит и соц методы и библиотеки которые работают сейчас в парвой части окна Проект
        /// Закрывает проекты 
		/// </summary>
		public static readonly Guid FileCloseCommandId = new Guid("4AC4BCC2-0FBE-4AE6-BE13-1010D0C458CC");
		//******************
		// Exit Выход
		public static readonly Guid FileExitCommandId = new Guid("85879A38-3A26-41C5-BCEC-E92951CD5BF1");
		#endregion
		//--------------------------------------------//
		#region "Edit..."
		// группа команд
		public static readonly Guid EditGroupId = new Guid("474D6710-BBDC-4987-BA38-CAB03315CD47");
		//******************
		// Cut
		public static readonly Guid EditCutCommandId = new Guid("84577CA6-E415-4C95-84A6-AA26E5AB9980");
		//******************
		// Copy
		public static readonly Guid EditCopyCommandId = new Guid("62DCD531-2FA9-473B-B072-03219EEF45C4");
		//******************
		// Paste
		public static readonly Guid EditPasteCommandId = new Guid("DAA639DA-F6BC-43E3-BD3B-29F9D2670CFE");
		//******************
		// Delete
		public static readonly Guid EditDeleteCommandId = new Guid("BBBF21A4-5585-4DE7-B0AE-B56E227E76EA");
		//******************
		// PluralPaste
		public static readonly Guid EditPluralPasteCommandId = new Guid("A777D477-4A12-42c1-8BDD-0715C7228B0C");
		//******************
		// FindObject
		public static readonly Guid EditFindObjectCommandId = new Guid("6C0B00BD-EAB7-4cd4-875F-B0557A81A5DE");
		#endregion
		//--------------------------------------------//
		#region "Debug..."
		// группа команд
		public static readonly Guid DebugGroupId = new Guid("4283FA8D-35CB-4DA0-B313-A7729B0E8768");
		//******************
		// Play
		public static readonly Guid DebugPlayCommandId = new Guid("23E5DAD7-E605-461A-9CBA-D66E97558DC7");
		//******************
		// PlayWithDebug
		public static readonly Guid DebugPlayWithDebugCommandId = new Guid("D283C897-EA45-41d0-A57C-4F513B79DB6C");
		//******************
		// Stop
		public static readonly Guid DebugStopCommandId = new Guid("FDE9EB66-EB9B-4AD8-981C-C7BA58FF626A");
		//******************
		// Debugger
		public static readonly Guid DebugDebuggerCommandId = new Guid("7CB1C083-6B9A-4d28-86BC-FB709D0FF708");
		#endregion
		//--------------------------------------------//
		#region "View..."
		// группа команд
		public static readonly Guid ViewGroupId = new Guid("0122FA9B-8B5B-4824-8147-2E452FEB7917");
		//******************
		// В разрабатываемых окнах типа мнемосхемы, видеокадры, скрипты, библиотеки... и т.д.
        // содержит кнопку ПРОПЕРТИ - запуск панели настроек и свойств на прорисования и редактирования свойств объектов
		public static readonly Guid ViewPROPERTYCommandId = new Guid("0122FA9B-8B5B-4824-8147-2E452FEB7910");
		//******************
		// Создать проект редактор
        // создает редактор проекта или переводит в активное состояние - это должно быть только одно
        public static readonly Guid ViewCreateProjectEditorCommandId = new Guid("EFF24BC7-8DD1-4B75-B505-76A04F21329D");
		//******************
		// Создать библиотек редактор
        // создает редактор библиотек или переводит в активное состояние - это должно быть только одно
        public static readonly Guid ViewCreateLibraryEditorCommandId = new Guid("1E8F69C1-743E-4470-9440-EE5272D99549");
		//******************
		// Создать отладочное окно
        // создает отладочное окно или переводит в активное состояние - это должно быть только одно
        public static readonly Guid ViewCreateDebugWindowCommandId = new Guid("402ACCFA-CAD2-49B8-A163-AE36E4878641");
		//******************
		// Создать проверочное окно
        // создает проверочное окно или переводит в активное состояние - это должно быть только одно
        public static readonly Guid ViewCreateVerificationWindowCommandId = new Guid("FB311179-A71F-4126-B419-79485490AFFF");
        //******************
        // Создать окно аргументов скриптов 
        // создает окно аргументов или переводит в активное состояние - это должно быть только одно
        public static readonly Guid ViewCreateArgumentWindowCommandId = new Guid("402ACCFA-CAD2-49B8-A163-AE36E4878644");
		//******************
		// Открыть дерево мнемосхем
        // Показывает или скрывает деворо иерархии проекта, библиотек и интерефейсных экранных форм
		public static readonly Guid ViewShowMnemoschemeTreeViewCommandId = new Guid("6E8D0423-0A3D-48D6-87D1-A80776F0B571");
		// Открыть дерево мнемосхем выделенных графических элементов
		public static readonly Guid ViewShowMnemoschemeSelectedGraphicalElementsTreeViewCommandId = new Guid("3C4FEBDF-F8BE-4be4-AF0B-C94E2FD9B4F6");
		//******************
		// Открыть окно Макрополя
        // Открывает макрообзор - перечень возможных макросов с их описаниями
		public static readonly Guid ViewShowScriptBrowserCommandId = new Guid("A26A6ABA-747C-4e73-9668-8D0CFCD6E669");
		//******************
		// Открыть окно Параметров (ShowSettingsEditorForm)
        // запускает панели для установки конфигуратора ИПС SCADA
		public static readonly Guid ViewShowSettingsEditorFormCommandId = new Guid("FE615488-BB47-4D01-8FFB-1532C933BFA7");
		//******************
		// Сбросить настройки окон
        // сброс настроек раскладки конфигуратора ИПС SCADA
		public static readonly Guid ViewResetWindowLayoutCommandId = new Guid("3DBDC166-E2CA-4c6e-A66F-1A685F7766AD");
		//******************
		// Создать обозревателя макросов
        // окно обозревателя макросов - по сути то же что и окно "макрополе" в котором содержится макроброзер
        // этот обозреватель является независимой реализацией макроброзера,
        // но собственно говоря в нем содержится не та панель, что и содержиться в окне макрополя, оно более удобное
        public static readonly Guid ViewCreateMacroExplorerWindowCommandId = new Guid("D940F526-FDB0-40de-AFBC-7058565E6C45");

        /// <summary>
        /// Show Image Library Viewer
        /// запускает просмоотр - руководство библиотеки изображений для триггерных плоскостях
        /// </summary>
		public static readonly Guid ViewImageLibraryViewerCommandId = new Guid("D54610AC-61FF-49E7-8619-A5E43C9A10B6");

		#endregion
		//--------------------------------------------//
		#region "Help"
		// группа команд
		public static readonly Guid HelpGroupId					= new Guid("DAF00617-5A2F-4F87-BDA5-AE36EBA1452E");
		//******************
		// Show Help Contents
		public static readonly Guid HelpShowHelpContentsCommandId = new Guid("15AE95EE-950A-4332-945B-74C5FE88F883");
		//******************
		// Show Help Index
		public static readonly Guid HelpShowHelpIndexCommandId		= new Guid("5E272C21-604B-41FF-89EF-E35CE61BC386");
		//******************
		// Show About
		public static readonly Guid HelpShowAboutCommandId			= new Guid("F480EA30-E8DA-4080-A1B0-D189340CC304");
		#endregion

		/// <summary>
		/// Зарегистрировать команды.
		/// </summary>
		public static void Register()
		{
			//==============================================//
			#region "Группа команд - File..."
			{	// File...
				// Shell.Instance is read for every create call below, so it has to be ready before
				// Register runs; Register does not check it. The group descriptor is filled first
				// because the GroupCommand that CreateGroupCommand returns is the parent for every
				// File command in this block.
				GroupCommandInfo groupCommandInfo = new GroupCommandInfo();
				// The id is copied from the public FileGroupId field, so other code can refer to
				// this group through that field instead of repeating the literal.
				groupCommandInfo.GUID = FileGroupId;
				//
                // Группа команд
				groupCommandInfo.Name = Strings.File_command_group_name;
                //
				groupCommandInfo.Description = Strings.File_command_group_desc;
				// RadioCheck is false here, as it is for each of the five groups in Register; the
				// value is passed to the shell unchanged.
				groupCommandInfo.RadioCheck = false;
				//
				GroupCommand groupCommand = Shell.Instance.CreateGroupCommand(groupCommandInfo);
                //
				{	// Create...
					// Each command sits in its own braces so the local name commandInfo can be
					// declared again in the next block. A new CommandInfo is built for every
					// command, so no descriptor object is shared between two CreateCommand calls.
					CommandInfo commandInfo = new CommandInfo();
					// The GUID comes from FileCreateElementCommandId, declared with the other File
					// fields, so this descriptor and the public field always hold the same value.
					commandInfo.GUID = FileCreateElementCommandId;
					commandInfo.Icon = LR.GetIcon("Create.ico");
					// Text, ToolTipText and Description are read from three separate Strings
					// members. Because these are static member accesses, renaming or removing a
					// resource key makes this file fail to compile rather than fail at run time.
					commandInfo.Text = Strings.CreateElement;
					commandInfo.ToolTipText = Strings.CreateElement_tooltip;
					commandInfo.Description = Strings.CreateElement_desc;
					// IsMenuItem is true for every command in Register: 12 in File, 6 in Edit, 4
					// in Debug, 13 in View and 3 in Help, which is 38 commands all flagged as menu
					// items as well as toolbar buttons.
					commandInfo.IsMenuItem = true;
					// Create is the only command in Register with the DropDownButton style. Every
					// other command below uses PushButton, so a new drop-down entry needs this
					// style set explicitly.
					commandInfo.Style = ToolBarButtonStyle.DropDownButton;
                    //
					Shell.Instance.CreateCommand(groupCommand, commandInfo);
				}
                //******************
                {   // CreateProject
                    // Blank project creation follows the drop-down entry in the same File group
                    // and is attached to the same groupCommand. It is an ordinary push button.
                    CommandInfo commandInfo = new CommandInfo();
                    commandInfo.GUID = FileCreateBlankProjectCommandId;
                    commandInfo.Icon = LR.GetIcon("NewProject.ico");
                    commandInfo.Text = Strings.Create_project;
                    commandInfo.ToolTipText = Strings.Create_project_tooltip;
                    commandInfo.Description = Strings.Create_project_desc;
                    commandInfo.IsMenuItem = true;
                    // PushButton is the style for this command and for each later one in Register;
                    // only the Create entry above differs.
                    commandInfo.Style = ToolBarButtonStyle.PushButton;
                    //
                    Shell.Instance.CreateCommand(groupCommand, commandInfo);
                }
                //******************
				{	// CreateProjectItem
					// Project item creation has its own GUID field, separate from the blank
					// project id above, so the shell receives the two File entries as distinct
					// commands.
					CommandInfo commandInfo = new CommandInfo();
					commandInfo.GUID = FileCreateProjectItemCommandId;
					commandInfo.Icon = LR.GetIcon("ProjectItem.ico");
					commandInfo.Text = Strings.Create_project_item;
					commandInfo.ToolTipText = Strings.Create_project_item_tooltip;
					commandInfo.Description = Strings.Create_project_item_desc;
					commandInfo.IsMenuItem = true;
					commandInfo.Style = ToolBarButtonStyle.PushButton;
					//
					Shell.Instance.CreateCommand(groupCommand, commandInfo);
				}
                //******************
                {	// Create BaseLibraryProject
                    // Registers FileCreateLibraryProjectItemCommandId with the
                    // Create_LibraryProject_item, Create_LibraryProject_item_tooltip and
                    // Create_LibraryProject_item_desc keys.
                    CommandInfo commandInfo = new CommandInfo();
                    commandInfo.GUID = FileCreateLibraryProjectItemCommandId;
                    // LibraryProjectItem.ico is also the icon name passed for the View group's
                    // library editor command. Editing the name here leaves that other command
                    // unchanged.
                    commandInfo.Icon = LR.GetIcon("LibraryProjectItem.ico");
                    commandInfo.Text = Strings.Create_LibraryProject_item;
                    commandInfo.ToolTipText = Strings.Create_LibraryProject_item_tooltip;
                    commandInfo.Description = Strings.Create_LibraryProject_item_desc;
                    commandInfo.IsMenuItem = true;
                    commandInfo.Style = ToolBarButtonStyle.PushButton;
                    //
                    Shell.Instance.CreateCommand(groupCommand, commandInfo);
                }
                //******************
                {	// OpenFile
					// Open file is a plain push button in the File group. Like every command here,
					// it is created once per Register call from a new descriptor.
					CommandInfo commandInfo = new CommandInfo();
					commandInfo.GUID = FileOpenFileCommandId;
					commandInfo.Icon = LR.GetIcon("OpenFile.ico");
					commandInfo.Text = Strings.Open_file;
					commandInfo.ToolTipText = Strings.Open_file_tooltip;
					commandInfo.Description = Strings.Open_file_desc;
					commandInfo.IsMenuItem = true;
					commandInfo.Style = ToolBarButtonStyle.PushButton;
					//
					Shell.Instance.CreateCommand(groupCommand, commandInfo);
				}
                //******************
				{	// User Login
					// The login command's text keys are User_register, User_register_tooltip and
					// User_register_desc, not names built from Login. Search for these keys when
					// changing its wording.
					CommandInfo commandInfo = new CommandInfo();
					commandInfo.GUID = FileLoginUserCommandId;
					commandInfo.Icon = LR.GetIcon("LoginUser.ico");
					commandInfo.Text = Strings.User_register;
					commandInfo.ToolTipText = Strings.User_register_tooltip;
					commandInfo.Description = Strings.User_register_desc;
					commandInfo.IsMenuItem = true;
					commandInfo.Style = ToolBarButtonStyle.PushButton;
					//
					Shell.Instance.CreateCommand(groupCommand, commandInfo);
				}
                //******************
				{	// User Logoff
					// Logoff follows the login entry but is a separate command with its own GUID.
					// Register sets up no link or shared state between the two.
					CommandInfo commandInfo = new CommandInfo();
					commandInfo.GUID = FileLogoffUserCommandId;
					commandInfo.Icon = LR.GetIcon("LogoffUser.ico");
					commandInfo.Text = Strings.Logoff_user;
					commandInfo.ToolTipText = Strings.Logoff_user_tooltip;
					commandInfo.Description = Strings.Logoff_user_desc;
					commandInfo.IsMenuItem = true;
					commandInfo.Style = ToolBarButtonStyle.PushButton;
					//
					Shell.Instance.CreateCommand(groupCommand, commandInfo);
				}
                //***************
				{	// SaveAll
					// Save all uses the Save_all keys and the SaveAll.ico name. Register only
					// describes the button to the shell; what gets saved is not decided here.
					CommandInfo commandInfo = new CommandInfo();
					commandInfo.GUID = FileSaveAllCommandId;
					commandInfo.Icon = LR.GetIcon("SaveAll.ico");
					commandInfo.Text = Strings.Save_all;
					commandInfo.ToolTipText = Strings.Save_all_tooltip;
					commandInfo.Description = Strings.Save_all_desc;
					commandInfo.IsMenuItem = true;
					commandInfo.Style = ToolBarButtonStyle.PushButton;
					//
					Shell.Instance.CreateCommand(groupCommand, commandInfo);
				}
                //******************
                {	// SaveProject As
					CommandInfo commandInfo = new CommandInfo();
					commandInfo.GUID = FileSaveProjectAsCommandId;
					commandInfo.Icon = LR.GetIcon("SaveProjectAs.ico");
					// The text key is Save_Project_As, with underscores, while the tooltip and
					// description keys are SaveProjectAs_tooltip and SaveProjectAs_desc. The
					// resource names must match these exact spellings.
					commandInfo.Text = Strings.Save_Project_As;
					commandInfo.ToolTipText = Strings.SaveProjectAs_tooltip;
					commandInfo.Description = Strings.SaveProjectAs_desc;
					commandInfo.IsMenuItem = true;
					commandInfo.Style = ToolBarButtonStyle.PushButton;
					//
					Shell.Instance.CreateCommand(groupCommand, commandInfo);
				}
                //******************
                { // Restore from backup
                    // Restore from backup uses the RestoreBackUp.ico name and the Restore_backup
                    // keys. Its id field is FileRestoreFromBackUpCommandId.
                    CommandInfo commandInfo = new CommandInfo();
                    commandInfo.GUID = FileRestoreFromBackUpCommandId;
                    commandInfo.Icon = LR.GetIcon("RestoreBackUp.ico");
                    commandInfo.Text = Strings.Restore_backup;
                    commandInfo.ToolTipText = Strings.Restore_backup_tooltip;
                    commandInfo.Description = Strings.Restore_backup_desc;
                    commandInfo.IsMenuItem = true;
                    commandInfo.Style = ToolBarButtonStyle.PushButton;
                    //
                    Shell.Instance.CreateCommand(groupCommand, commandInfo);
                }
                //******************
                {	// Close
					// Close is created just before Exit; these are the last two CreateCommand
					// calls for the File group.
					CommandInfo commandInfo = new CommandInfo();
					commandInfo.GUID = FileCloseCommandId;
					commandInfo.Icon = LR.GetIcon("Close.ico");
					commandInfo.Text = Strings.Close;
					commandInfo.ToolTipText = Strings.Close_tooltip;
					commandInfo.Description = Strings.Close_desc;
					commandInfo.IsMenuItem = true;
					commandInfo.Style = ToolBarButtonStyle.PushButton;
					//
					Shell.Instance.CreateCommand(groupCommand, commandInfo);
				}
                //******************
				{	// Exit
					// Exit ends the File block. groupCommand and groupCommandInfo go out of scope
					// at the closing brace below, so each later group can declare variables with
					// the same names without a clash.
					CommandInfo commandInfo = new CommandInfo();
					commandInfo.GUID = FileExitCommandId;
					commandInfo.Icon = LR.GetIcon("Exit.ico");
					commandInfo.Text = Strings.Exit;
					commandInfo.ToolTipText = Strings.Exit_tooltip;
					commandInfo.Description = Strings.Exit_desc;
					commandInfo.IsMenuItem = true;
					commandInfo.Style = ToolBarButtonStyle.PushButton;
					//
					Shell.Instance.CreateCommand(groupCommand, commandInfo);
				}
                // ***************
			}
			#endregion
			//==============================================//
			#region "Группа команд - Edit..."
			{	// Edit...
				// The Edit group is built the same way as File: fill the descriptor, call
				// CreateGroupCommand, then call CreateCommand once per item with the returned
				// GroupCommand as parent.
				GroupCommandInfo groupCommandInfo = new GroupCommandInfo();
				groupCommandInfo.GUID = EditGroupId;
				// The group's Name and Description come from Edit_command_group_name and
				// Edit_command_group_desc. Each group reads its own pair of these keys.
				groupCommandInfo.Name = Strings.Edit_command_group_name;
				groupCommandInfo.Description = Strings.Edit_command_group_desc;
				groupCommandInfo.RadioCheck = false;
				//
				GroupCommand groupCommand = Shell.Instance.CreateGroupCommand(groupCommandInfo);
				//
				{	// Cut
					CommandInfo commandInfo = new CommandInfo();
					commandInfo.GUID = EditCutCommandId;
					commandInfo.Icon = LR.GetIcon("Cut.ico");
					commandInfo.Text = Strings.Cut;
					commandInfo.ToolTipText = Strings.Cut_tooltip;
					commandInfo.Description = Strings.Cut_desc;
					// Besides its own GUID, Cut carries StandardCommands.Cut, a CommandID from
					// System.ComponentModel.Design's standard designer set. In Register, only Cut,
					// Copy, Paste, Delete and the View PROPERTY command set CommandId. PluralPaste
					// and FindObject leave it unset.
					commandInfo.CommandId = StandardCommands.Cut;
					commandInfo.IsMenuItem = true;
					commandInfo.Style = ToolBarButtonStyle.PushButton;
					//
					Shell.Instance.CreateCommand(groupCommand, commandInfo);
				}
				{	// Copy
					CommandInfo commandInfo = new CommandInfo();
					commandInfo.GUID = EditCopyCommandId;
					commandInfo.Icon = LR.GetIcon("Copy.ico");
					commandInfo.Text = Strings.Copy;
					commandInfo.ToolTipText = Strings.Copy_tooltip;
					commandInfo.Description = Strings.Copy_desc;
					// Copy is mapped to StandardCommands.Copy the same way, so it carries both the
					// local GUID and the standard designer command id.
					commandInfo.CommandId = StandardCommands.Copy;
					commandInfo.IsMenuItem = true;
					commandInfo.Style = ToolBarButtonStyle.PushButton;
					//
					Shell.Instance.CreateCommand(groupCommand, commandInfo);
				}
				{	// Paste
					CommandInfo commandInfo = new CommandInfo();
					commandInfo.GUID = EditPasteCommandId;
					commandInfo.Icon = LR.GetIcon("Paste.ico");
					commandInfo.Text = Strings.Paste;
					commandInfo.ToolTipText = Strings.Paste_tooltip;
					commandInfo.Description = Strings.Paste_desc;
					// Paste uses StandardCommands.Paste. The PluralPaste command below has no
					// CommandId and is described only by its GUID and texts.
					commandInfo.CommandId = StandardCommands.Paste;
					commandInfo.IsMenuItem = true;
					commandInfo.Style = ToolBarButtonStyle.PushButton;
					//
					Shell.Instance.CreateCommand(groupCommand, commandInfo);
				}
				{	// Delete
					CommandInfo commandInfo = new CommandInfo();
					commandInfo.GUID = EditDeleteCommandId;
					commandInfo.Icon = LR.GetIcon("Delete.ico");
					commandInfo.Text = Strings.Delete;
					commandInfo.ToolTipText = Strings.Delete_tooltip;
					commandInfo.Description = Strings.Delete_desc;
					// Delete maps to StandardCommands.Delete. It is the last of the four Edit
					// commands that carry a standard id.
					commandInfo.CommandId = StandardCommands.Delete;
					commandInfo.IsMenuItem = true;
					commandInfo.Style = ToolBarButtonStyle.PushButton;
					//
					Shell.Instance.CreateCommand(groupCommand, commandInfo);
				}
				{	// PluralPaste
					// PluralPaste sets no CommandId; only EditPluralPasteCommandId, its icon name
					// and its Strings texts describe it to the shell.
					CommandInfo commandInfo = new CommandInfo();
					commandInfo.GUID = EditPluralPasteCommandId;
					commandInfo.Icon = LR.GetIcon("PluralPaste.ico");
					commandInfo.Text = Strings.PluralPaste;
					commandInfo.ToolTipText = Strings.PluralPaste_tooltip;
					commandInfo.Description = Strings.PluralPaste_desc;
					commandInfo.IsMenuItem = true;
					commandInfo.Style = ToolBarButtonStyle.PushButton;
					//
					Shell.Instance.CreateCommand(groupCommand, commandInfo);
				}
				{	// FindObject
					// FindObject, like PluralPaste, has no standard CommandId. It is the last Edit
					// command created.
					CommandInfo commandInfo = new CommandInfo();
					commandInfo.GUID = EditFindObjectCommandId;
					commandInfo.Icon = LR.GetIcon("FindObject.ico");
					commandInfo.Text = Strings.FindObject;
					commandInfo.ToolTipText = Strings.FindObject_tooltip;
					commandInfo.Description = Strings.FindObject_desc;
					commandInfo.IsMenuItem = true;
					commandInfo.Style = ToolBarButtonStyle.PushButton;
					//
					Shell.Instance.CreateCommand(groupCommand, commandInfo);
				}
			}
			#endregion
			//------------------------------------------//
			#region "Группа команд - Debug..."
			{	// Debug...
				// The Debug group holds four push buttons: Play, Play with debug, Stop and
				// Debugger. None of them sets a CommandId.
				GroupCommandInfo groupCommandInfo = new GroupCommandInfo();
				groupCommandInfo.GUID = DebugGroupId;
				groupCommandInfo.Name = Strings.Debug_command_group_name;
				groupCommandInfo.Description = Strings.Debug_command_group_desc;
				groupCommandInfo.RadioCheck = false;
				//
				GroupCommand groupCommand = Shell.Instance.CreateGroupCommand(groupCommandInfo);
				//
				{	// Play 
					CommandInfo commandInfo = new CommandInfo();
					commandInfo.GUID = DebugPlayCommandId;
					// The icon name passed for Play is Play1.ico, not a name built from the
					// command or its text keys.
					commandInfo.Icon = LR.GetIcon("Play1.ico");
					commandInfo.Text = Strings.Play;
					commandInfo.ToolTipText = Strings.Play_tooltip;
					commandInfo.Description = Strings.Play_desc;
					commandInfo.IsMenuItem = true;
					commandInfo.Style = ToolBarButtonStyle.PushButton;
					//
					Shell.Instance.CreateCommand(groupCommand, commandInfo);
				}
				{	// Play With Debug 
					// Play with debug is its own command with DebugPlayWithDebugCommandId, not a
					// variant flag on Play. Since the group's RadioCheck is false, the two are not
					// set up as a radio pair.
					CommandInfo commandInfo = new CommandInfo();
					commandInfo.GUID = DebugPlayWithDebugCommandId;
					commandInfo.Icon = LR.GetIcon("PlayWithDebug.ico");
					commandInfo.Text = Strings.PlayWithDebug;
					commandInfo.ToolTipText = Strings.PlayWithDebug_tooltip;
					commandInfo.Description = Strings.PlayWithDebug_desc;
					commandInfo.IsMenuItem = true;
					commandInfo.Style = ToolBarButtonStyle.PushButton;
					//
					Shell.Instance.CreateCommand(groupCommand, commandInfo);
				}
				{	// Stop 
					// Stop is created after the two play commands and before the debugger entry,
					// which is the order of CreateCommand calls in this group.
					CommandInfo commandInfo = new CommandInfo();
					commandInfo.GUID = DebugStopCommandId;
					commandInfo.Icon = LR.GetIcon("Stop.ico");
					commandInfo.Text = Strings.Stop;
					commandInfo.ToolTipText = Strings.Stop_tooltip;
					commandInfo.Description = Strings.Stop_desc;
					commandInfo.IsMenuItem = true;
					commandInfo.Style = ToolBarButtonStyle.PushButton;
					//
					Shell.Instance.CreateCommand(groupCommand, commandInfo);
				}
				{	// Debugger
					CommandInfo commandInfo = new CommandInfo();
					commandInfo.GUID = DebugDebuggerCommandId;
					// The debugger command uses the ScriptDebugger.ico name and the Debugger keys.
					// Its id field is DebugDebuggerCommandId.
					commandInfo.Icon = LR.GetIcon("ScriptDebugger.ico");
					commandInfo.Text = Strings.Debugger;
					commandInfo.ToolTipText = Strings.Debugger_tooltip;
					commandInfo.Description = Strings.Debugger_desc;
					commandInfo.IsMenuItem = true;
					commandInfo.Style = ToolBarButtonStyle.PushButton;
					//
					Shell.Instance.CreateCommand(groupCommand, commandInfo);
				}
			}
			#endregion
			//------------------------------------------//
			#region "Группа команд - View..."
			{	// View...
				// The View group holds thirteen commands, more than any other group in Register.
				// Each one is created against the groupCommand returned just below.
				GroupCommandInfo groupCommandInfo = new GroupCommandInfo();
				groupCommandInfo.GUID = ViewGroupId;
				groupCommandInfo.Name = Strings.View_command_group_name;
				groupCommandInfo.Description = Strings.View_command_group_desc;
				groupCommandInfo.RadioCheck = false;
				//
				GroupCommand groupCommand = Shell.Instance.CreateGroupCommand(groupCommandInfo);
				//
				{	// PROPERTY
                    // показывает или прячет панели настроек и свойств на прорисования и редактирования свойств объектов
					CommandInfo commandInfo = new CommandInfo();
					commandInfo.GUID = ViewPROPERTYCommandId;
					commandInfo.Icon = LR.GetIcon("Properties.ico");
					commandInfo.Text = Strings.PROPERTY;
					// Text, ToolTipText and Description all read Strings.PROPERTY, so menu text,
					// tooltip and description show the same string. They can only differ if
					// separate keys are added.
					commandInfo.ToolTipText = Strings.PROPERTY;
					commandInfo.Description = Strings.PROPERTY;
					// StandardCommands.Properties gives this button the standard designer
					// properties id in addition to ViewPROPERTYCommandId. It is the only View
					// command that sets CommandId.
					commandInfo.CommandId = StandardCommands.Properties;
					commandInfo.IsMenuItem = true;
					commandInfo.Style = ToolBarButtonStyle.PushButton;
					//
					Shell.Instance.CreateCommand(groupCommand, commandInfo);
				}
				{	// Create Project Editor
					// Project editor creation uses the Project.ico name and the
					// Create_Project_Editor, _tooltip and _desc keys.
					CommandInfo commandInfo = new CommandInfo();
					commandInfo.GUID = ViewCreateProjectEditorCommandId;
					commandInfo.Icon = LR.GetIcon("Project.ico");
					commandInfo.Text = Strings.Create_Project_Editor;
					commandInfo.ToolTipText = Strings.Create_Project_Editor_tooltip;
					commandInfo.Description = Strings.Create_Project_Editor_desc;
					commandInfo.IsMenuItem = true;
					commandInfo.Style = ToolBarButtonStyle.PushButton;
					//
					Shell.Instance.CreateCommand(groupCommand, commandInfo);
				}
				{	// Create Library Editor
					CommandInfo commandInfo = new CommandInfo();
					commandInfo.GUID = ViewCreateLibraryEditorCommandId;
					// LibraryProjectItem.ico is the same icon name passed for the File group's
					// library item command, so both entries request one icon.
					commandInfo.Icon = LR.GetIcon("LibraryProjectItem.ico");
					commandInfo.Text = Strings.Create_Library_Editor;
					commandInfo.ToolTipText = Strings.Create_Library_Editor_tooltip;
					commandInfo.Description = Strings.Create_Library_Editor_desc;
					commandInfo.IsMenuItem = true;
					commandInfo.Style = ToolBarButtonStyle.PushButton;
					//
					Shell.Instance.CreateCommand(groupCommand, commandInfo);
				}
				{	// Create Debug Window
					CommandInfo commandInfo = new CommandInfo();
					commandInfo.GUID = ViewCreateDebugWindowCommandId;
					// The debug window command passes the Output.ico name. The icon name does not
					// share a stem with the command's id field or its text keys.
					commandInfo.Icon = LR.GetIcon("Output.ico");
					commandInfo.Text = Strings.Create_Debug_Window;
					commandInfo.ToolTipText = Strings.Create_Debug_Window_tooltip;
					commandInfo.Description = Strings.Create_Debug_Window_desc;
					commandInfo.IsMenuItem = true;
					commandInfo.Style = ToolBarButtonStyle.PushButton;
					//
					Shell.Instance.CreateCommand(groupCommand, commandInfo);
				}
				{	// Create Verification Window
					// Verification window registration mirrors the debug window block above. It
					// differs only in the GUID, the Verify.ico name and the
					// Create_Verification_Window keys.
					CommandInfo commandInfo = new CommandInfo();
					commandInfo.GUID = ViewCreateVerificationWindowCommandId;
					commandInfo.Icon = LR.GetIcon("Verify.ico");
					commandInfo.Text = Strings.Create_Verification_Window;
					commandInfo.ToolTipText = Strings.Create_Verification_Window_tooltip;
					commandInfo.Description = Strings.Create_Verification_Window_desc;
					commandInfo.IsMenuItem = true;
					commandInfo.Style = ToolBarButtonStyle.PushButton;
					//
					Shell.Instance.CreateCommand(groupCommand, commandInfo);
				}
                //***********
                { // Create Argument Window
                    CommandInfo commandInfo = new CommandInfo();
                    commandInfo.GUID = ViewCreateArgumentWindowCommandId;
                    // The argumWnd.ico name is passed exactly as written; its style differs from
                    // the other icon names in Register.
                    commandInfo.Icon = LR.GetIcon("argumWnd.ico"); 
                    commandInfo.Text = Strings.Create_Argument_Window;
                    commandInfo.ToolTipText = Strings.Create_Argument_Window_tooltip;
                    commandInfo.Description = Strings.Create_Argument_Window_desc;
                    commandInfo.IsMenuItem = true;
                    commandInfo.Style = ToolBarButtonStyle.PushButton;
                    //
                    Shell.Instance.CreateCommand(groupCommand, commandInfo);
                }
                //**************
				{	// Show MnemoschemeTreeView
					// The mnemoscheme tree command and the selected-elements tree command after it
					// have separate GUIDs and icon names, so the shell receives them as two
					// commands.
					CommandInfo commandInfo = new CommandInfo();
					commandInfo.GUID = ViewShowMnemoschemeTreeViewCommandId;
					commandInfo.Icon = LR.GetIcon("MnemoschemeTree.ico");
					commandInfo.Text = Strings.Show_MnemoschemeTreeView;
					commandInfo.ToolTipText = Strings.Show_MnemoschemeTreeView_tooltip;
					commandInfo.Description = Strings.Show_MnemoschemeTreeView_desc;
					commandInfo.IsMenuItem = true;
					commandInfo.Style = ToolBarButtonStyle.PushButton;
					//
					Shell.Instance.CreateCommand(groupCommand, commandInfo);
				}
                //*************
				{	// Show Mnemoscheme Selected GraphicalElements TreeView
					CommandInfo commandInfo = new CommandInfo();
					commandInfo.GUID = ViewShowMnemoschemeSelectedGraphicalElementsTreeViewCommandId;
					commandInfo.Icon = LR.GetIcon("MnemoschemeSelectedElementsTree.ico");
					// These text keys have no underscore before Tooltip and Desc:
					// ShowMnemoschemeSelectedGraphicalElementsTooltip and
					// ShowMnemoschemeSelectedGraphicalElementsDesc.
					commandInfo.Text = Strings.ShowMnemoschemeSelectedGraphicalElements;
					commandInfo.ToolTipText = Strings.ShowMnemoschemeSelectedGraphicalElementsTooltip;
					commandInfo.Description = Strings.ShowMnemoschemeSelectedGraphicalElementsDesc;
					commandInfo.IsMenuItem = true;
					commandInfo.Style = ToolBarButtonStyle.PushButton;
					//
					Shell.Instance.CreateCommand(groupCommand, commandInfo);
				}
                //*************
				{	// Show Script Browser
					CommandInfo commandInfo = new CommandInfo();
					commandInfo.GUID = ViewShowScriptBrowserCommandId;
					commandInfo.Icon = LR.GetIcon("ScriptBrowser.ico");
					commandInfo.Text = Strings.ShowScriptBrowser;
					commandInfo.ToolTipText = Strings.ShowScriptBrowserTooltip;
					// Description reads ShowScriptBrowserTooltipDesc, a key that combines Tooltip
					// and Desc, while the tooltip reads ShowScriptBrowserTooltip.
					commandInfo.Description = Strings.ShowScriptBrowserTooltipDesc;
					commandInfo.IsMenuItem = true;
					commandInfo.Style = ToolBarButtonStyle.PushButton;
					//
					Shell.Instance.CreateCommand(groupCommand, commandInfo);
				}
                //*****************
				{	// Show Settings Editor Form
					// Settings editor registration uses the Settings.ico name and the
					// ShowSettingsEditorForm keys with underscore suffixes.
					CommandInfo commandInfo = new CommandInfo();
					commandInfo.GUID = ViewShowSettingsEditorFormCommandId;
					commandInfo.Icon = LR.GetIcon("Settings.ico");
					commandInfo.Text = Strings.ShowSettingsEditorForm;
					commandInfo.ToolTipText = Strings.ShowSettingsEditorForm_tooltip;
					commandInfo.Description = Strings.ShowSettingsEditorForm_desc;
					commandInfo.IsMenuItem = true;
					commandInfo.Style = ToolBarButtonStyle.PushButton;
					//
					Shell.Instance.CreateCommand(groupCommand, commandInfo);
				}
                //*****************
                { // Сбросить настройки настроек графического интерфейса приложения (раскладки)
                  // Register only describes the reset-layout push button. Resetting the layout is
                  // not done anywhere in this method.
                  CommandInfo commandInfo = new CommandInfo();
                  commandInfo.GUID = ViewResetWindowLayoutCommandId;
                  commandInfo.Icon = LR.GetIcon("ResetWindowLayout.ico");
                  commandInfo.Text = Strings.ResetWindowLayout;
                  commandInfo.ToolTipText = Strings.ResetWindowLayout_tooltip;
                  commandInfo.Description = Strings.ResetWindowLayout_desc;
                  commandInfo.IsMenuItem = true;
                  commandInfo.Style = ToolBarButtonStyle.PushButton;
                    //
                  Shell.Instance.CreateCommand(groupCommand, commandInfo);
                }
                //*****************
                { // Create Macro Explorer Window
                    // The macro explorer's description key ends in the full word Description, not
                    // desc. Its tooltip key is CreateMacroExplorerWindowTooltip.
                    CommandInfo commandInfo = new CommandInfo();
                    commandInfo.GUID = ViewCreateMacroExplorerWindowCommandId;
                    commandInfo.Icon = LR.GetIcon("MacroExplorer.ico");
                    commandInfo.Text = Strings.CreateMacroExplorerWindow;
                    commandInfo.ToolTipText = Strings.CreateMacroExplorerWindowTooltip;
                    commandInfo.Description = Strings.CreateMacroExplorerWindowDescription;
                    commandInfo.IsMenuItem = true;
                    commandInfo.Style = ToolBarButtonStyle.PushButton;
                    //
                    Shell.Instance.CreateCommand(groupCommand, commandInfo);
                }
                //*************
                { // вызывает ImageLibraryViver - предпросмотр библиотеки изображений
                    // The image library viewer is the last View command created; the View block
                    // ends after this CreateCommand call.
                    CommandInfo commandInfo = new CommandInfo();
                    commandInfo.GUID = ViewImageLibraryViewerCommandId;
                    commandInfo.Icon = LR.GetIcon("ImageLibrary.ico"); 
                    commandInfo.Text = Strings.ShowImageLibraryViewer;
                    commandInfo.ToolTipText = Strings.ShowImageLibraryViewer_tooltip;
                    commandInfo.Description = Strings.ShowImageLibraryViewer_desc;
                    commandInfo.IsMenuItem = true;
                    commandInfo.Style = ToolBarButtonStyle.PushButton;
                    //
                    Shell.Instance.CreateCommand(groupCommand, commandInfo);
                }
			}
			#endregion
			//------------------------------------------//
			#region "Группа команд - Help"
			{	
				// Help is the fifth and last group. After its three commands Register returns,
				// keeping no reference to any group or command it created.
				GroupCommandInfo groupCommandInfo = new GroupCommandInfo();
				groupCommandInfo.GUID = HelpGroupId;
				groupCommandInfo.Name = Strings.Help_command_group_name;
				groupCommandInfo.Description = Strings.Help_command_group_desc;
				groupCommandInfo.RadioCheck = false;
				//
				GroupCommand groupCommand = Shell.Instance.CreateGroupCommand(groupCommandInfo);
                //
                //     Показать документацию
				{	// Show Help Contents
					CommandInfo commandInfo = new CommandInfo();
					commandInfo.GUID = HelpShowHelpContentsCommandId;
					// Help contents passes the Help.ico name, and the help index below passes
					// HelpIndex.ico, so the two entries request different icons.
					commandInfo.Icon = LR.GetIcon("Help.ico");
					commandInfo.Text = Strings.Show_Help_Contents;
					commandInfo.ToolTipText = Strings.Show_Help_Contents_tooltip;
					commandInfo.Description = Strings.Show_Help_Contents_desc;
					commandInfo.IsMenuItem = true;
					commandInfo.Style = ToolBarButtonStyle.PushButton;
					//
					Shell.Instance.CreateCommand(groupCommand, commandInfo);
				}
				{	// Show Help Index
					// Help index is a separate command from help contents, identified by
					// HelpShowHelpIndexCommandId.
					CommandInfo commandInfo = new CommandInfo();
					commandInfo.GUID = HelpShowHelpIndexCommandId;
					commandInfo.Icon = LR.GetIcon("HelpIndex.ico");
					commandInfo.Text = Strings.Show_Help_Index;
					commandInfo.ToolTipText = Strings.Show_Help_Index_tooltip;
					commandInfo.Description = Strings.Show_Help_Index_desc;
					commandInfo.IsMenuItem = true;
					commandInfo.Style = ToolBarButtonStyle.PushButton;
					//
					Shell.Instance.CreateCommand(groupCommand, commandInfo);
				}
				{	// Show About
					// Show About is the final CreateCommand call in Register; a command added
					// after this block would be created after it.
					CommandInfo commandInfo = new CommandInfo();
					commandInfo.GUID = HelpShowAboutCommandId;
					commandInfo.Icon = LR.GetIcon("About.ico");
					commandInfo.Text = Strings.Show_About;
					commandInfo.ToolTipText = Strings.Show_About_tooltip;
					commandInfo.Description = Strings.Show_About_desc;
					commandInfo.IsMenuItem = true;
					commandInfo.Style = ToolBarButtonStyle.PushButton;
					//
					Shell.Instance.CreateCommand(groupCommand, commandInfo);
				}
			}
			#endregion
		}
	}
}
