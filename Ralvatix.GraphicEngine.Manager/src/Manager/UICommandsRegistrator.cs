/*
 * Builds the editor's menu and toolbar commands through the singleton Shell.Instance. Each of six
 * groups is created with CreateGroupCommand, and the GroupCommand it returns is passed to
 * CreateCommand for every command that belongs to that group. The 47 public static Guid fields
 * give each group and each command a fixed identity: it is written into the info objects here, and
 * any other code can refer to it to recognise the same command. Register keeps no state of its
 * own; the only order it relies on is that a group exists before its commands are added. Visible
 * text comes from the localized Strings resources, icons are requested by file name, and the
 * Windows Forms ToolBarButtonStyle chooses between push and toggle buttons.
 */
using System;

using System.ComponentModel.Design;
using System.Windows.Forms;

using Ralvatix.InterfaceProvider;
using Ralvatix.GraphicEngine.Manager.Resources;
using Strings = Ralvatix.GraphicEngine.Manager.Resources.Strings;

namespace Ralvatix.GraphicEngine.Manager
{
    /// <summary>
    /// Добавляет пункты в меню и toolbar.
    /// </summary>
    public static class UICommandsRegistrator
    {        
        #region ID-шники создаваемых UI-команд

        /// <summary>
        /// The identifiers are fixed literals, not generated at run time, so a command has the same
        /// Guid on every launch. Guid is a struct and cannot be declared const, so static readonly
        /// is used and each value is set once, when the class is first accessed. The View group id
        /// comes first, followed by its four commands: zoom in, zoom out, original zoom and auto
        /// scale.
        /// </summary>
        public static readonly Guid ViewGroupId = new Guid("570505C8-BB2A-4613-A4E2-3FC1D75280D8");
        public static readonly Guid ViewZoomInCommandId = new Guid("BB147493-AEA8-4C97-BEE2-8AA544AA542C");
        public static readonly Guid ViewZoomOutCommandId = new Guid("A862D745-96A2-41BD-9DA0-B9484BA9DAED");
        public static readonly Guid ViewZoomOriginalCommandId = new Guid("E4FBE044-87AA-451C-9DC1-93E842C805BE");
        /// <summary>
        /// This literal mixes upper- and lower-case hex digits, as do several Action ids further
        /// down. Guid parsing ignores case, so it produces the same value as an all-uppercase
        /// spelling. Changing the case is harmless, but changing any digit gives the command a new
        /// identity.
        /// </summary>
        public static readonly Guid ViewAutoScaleCommandId = new Guid("68975277-C804-40d6-9164-4D2023185C08");

        /// <summary>
        /// Edit-mode group id and its three commands: Scale, Rotate and EditForm. Register sets
        /// RadioCheck to true for this group and creates all three commands as toggle buttons.
        /// </summary>
        public static readonly Guid EditModeGroupId = new Guid("318E56AB-8758-41C8-9BE1-DE3C0DD573BD");
        public static readonly Guid EditModeScaleCommandId = new Guid("FF1F0F15-64E4-477E-9F92-4A48613683DF");
        public static readonly Guid EditModeRotateCommandId = new Guid("0ACC6B39-1417-40E2-9E10-EBA2EA2194F0");
        public static readonly Guid EditModeEditFormCommandId = new Guid("7BF0F5AE-EC84-499C-A567-C0B7296D1CEC");

        /// <summary>
        /// Edit group id and its four commands: Cut, Copy, Paste and Delete. In Register each of
        /// these also gets a StandardCommands CommandID alongside its Guid.
        /// </summary>
        public static readonly Guid EditGroupId = new Guid("474D6710-BBDC-4987-BA38-CAB03315CD47");
        public static readonly Guid EditCutCommandId = new Guid("84577CA6-E415-4C95-84A6-AA26E5AB9980");
        public static readonly Guid EditCopyCommandId = new Guid("62DCD531-2FA9-473B-B072-03219EEF45C4");
        public static readonly Guid EditPasteCommandId = new Guid("DAA639DA-F6BC-43E3-BD3B-29F9D2670CFE");
        public static readonly Guid EditDeleteCommandId = new Guid("BBBF21A4-5585-4DE7-B0AE-B56E227E76EA");

        /// <summary>
        /// Action group id and 23 command ids, the largest group. The fields are listed in the same
        /// order in which Register creates the commands, so a new action can be added in matching
        /// positions in both places.
        /// </summary>
        public static readonly Guid ActionGroupId = new Guid("90426D90-A4B7-420B-B9EA-5507F6E48608");
        public static readonly Guid ActionGroupCommandId = new Guid("91A5ADF4-5224-4F07-8E1F-6B303197AD82");
        public static readonly Guid ActionUngroupCommandId = new Guid("D9503DDC-2951-4876-AC00-BB933F6153E8");
        public static readonly Guid ActionBringToFrontCommandId = new Guid("CB0280CD-A06B-4F06-B90D-6089218E525C");
        public static readonly Guid ActionSendToBackCommandId = new Guid("8122C68B-4EA0-4CC2-8D5D-E9F6A63000F3");
        public static readonly Guid ActionForwardCommandId = new Guid("97CDCD3B-E60D-448A-B691-D7AB4C74C62B");
        public static readonly Guid ActionBackwardCommandId = new Guid("D0266B64-E789-4011-BCD6-8FAE1CFD140F");
        public static readonly Guid ActionAlignLeftCommandId = new Guid("85580401-8BE8-41ED-8A71-ACF181915243");
        public static readonly Guid ActionAlignRightCommandId = new Guid("A4850DE0-0CE6-4462-A9C1-84EE3E84B742");
        public static readonly Guid ActionAlignTopCommandId = new Guid("BE5EC6A0-910D-49BA-B6FA-144A0F63FEAF");
        public static readonly Guid ActionAlignBottomCommandId = new Guid("82BAFF60-E3A7-423D-BA51-F0D45D758BEA");
        public static readonly Guid ActionAlignCenterHorizontalCommandId = new Guid("25241A63-752B-4912-BE13-CA2C75088C7D");
        public static readonly Guid ActionAlignCenterVerticalCommandId = new Guid("25C3795E-9A3A-4B99-8A3F-86F7FDE0B1AC");
        public static readonly Guid ActionAlignWidthCommandId = new Guid("D3E8E93C-5EE6-46A9-9447-657A0CF8BAB0");
        public static readonly Guid ActionAlignHeightCommandId = new Guid("29EBDFAD-C7EB-451E-B488-F3D10FF2DAD6");
        public static readonly Guid ActionHorizontAlignCommandId = new Guid("645CABD8-34C9-4814-A271-B7739F825E31");
        public static readonly Guid ActionVerticalAlignCommandId = new Guid("787F4819-641B-4395-B9B6-8C626C8FFB39");
        public static readonly Guid ActionLeftRotateCommandId = new Guid("2E013F81-67CB-4cbb-8B8B-D58B2346212D");
        public static readonly Guid ActionRightRotateCommandId = new Guid("24FBB309-ADFD-46cc-94ED-BB819C51D9A3");
        public static readonly Guid ActionReflectHorizontalCommandId = new Guid("8EB5AD46-6467-4f24-A002-A6C79BE33277");
        public static readonly Guid ActionReflectVerticalCommandId = new Guid("F3DAE0E5-B6B0-4938-B8D0-280C33A741DD");
        public static readonly Guid ActionCopyReactionsCommandId = new Guid("A7962784-4E8C-47dd-91EF-FA5D7EB13168");
        public static readonly Guid ActionCleanReactionsAnimationsCommandId = new Guid("BEFCAD61-6081-415a-903B-4FB2E8A1BE27");
        public static readonly Guid ActionMoveToAreaVisiblityCommandId = new Guid("411AE191-113E-4547-9B31-E70670F698D5");
        
        
        /// <summary>
        /// Phases group id and five command ids: one for showing all phases and one for each of
        /// phases 1 to 4. Each of these becomes a ToggleButton in Register.
        /// </summary>
        public static readonly Guid PhasesGroupId = new Guid("D823E677-A121-4303-A216-7C7D19E12714");
        public static readonly Guid PhasesShowAllPhasesCommandId = new Guid("28A7F89F-E563-4148-9B41-106F76DDAE0C");
        public static readonly Guid PhasesShowPhase1CommandId = new Guid("E5AC4E64-73C0-4CE4-8D46-FAFBEF2A5A0D");
        public static readonly Guid PhasesShowPhase2CommandId = new Guid("D17F292F-1077-4D52-B410-D2E6D5DC13AF");
        public static readonly Guid PhasesShowPhase3CommandId = new Guid("2DF9F1A8-23C4-4BF9-A619-872EAF64DD57");
        public static readonly Guid PhasesShowPhase4CommandId = new Guid("2B8139BE-105B-414D-AEF2-62623D2E1E57");

        /// <summary>
        /// Debug group id and its two commands, play and stop. Register creates this group last,
        /// with RadioCheck set to false.
        /// </summary>
        public static readonly Guid DebugGroupId = new Guid("4283FA8D-35CB-4DA0-B313-A7729B0E8768");
        public static readonly Guid DebugPlayCommandId = new Guid("23E5DAD7-E605-461A-9CBA-D66E97558DC7");
        public static readonly Guid DebugStopCommandId = new Guid("FDE9EB66-EB9B-4AD8-981C-C7BA58FF626A");
        
        #endregion

        /// <summary>
        /// Создаёт группы команд и команды меню и toolbar.
        /// </summary>
        public static void Register()
        {
            #region UI Commands

            // The returned GroupCommand is kept in a local because each following CreateCommand
            // call for a View command passes it as the parent. C# definite assignment rules mean
            // none of those calls can be moved above this one without a compile error. RadioCheck
            // is false for this group.
            GroupCommand viewGroup = Shell.Instance.CreateGroupCommand(new GroupCommandInfo
            {
                GUID = ViewGroupId,
                Name = Strings.View_command_group,
                Description = Strings.View_command_group_desc,
                RadioCheck = false
            });

            // Each CommandInfo carries the following: the Guid from the fields above, an icon
            // requested by file name, and three localized strings for the menu text, tooltip and
            // longer description. It also sets IsMenuItem to true and a toolbar button style. View
            // commands set no CommandId, unlike the Edit commands and most Action commands below.
            Shell.Instance.CreateCommand(viewGroup, new CommandInfo
            {
                GUID = ViewZoomInCommandId,
                Icon = LR.GetIcon("ZoomIn.ico"),
                Text = Strings.ZoomIn,
                ToolTipText = Strings.ZoomIn_tooltip,
                Description = Strings.ZoomIn_desc,
                IsMenuItem = true,
                Style = ToolBarButtonStyle.PushButton
            });
            Shell.Instance.CreateCommand(viewGroup, new CommandInfo
            {
                GUID = ViewZoomOutCommandId,
                Icon = LR.GetIcon("ZoomOut.ico"),
                Text = Strings.ZoomOut,
                ToolTipText = Strings.ZoomOut_tooltip,
                Description = Strings.ZoomOut_desc,
                IsMenuItem = true,
                Style = ToolBarButtonStyle.PushButton
            });
            Shell.Instance.CreateCommand(viewGroup, new CommandInfo
            {
                GUID = ViewZoomOriginalCommandId,
                Icon = LR.GetIcon("ZoomOriginal.ico"),
                Text = Strings.ZoomOriginal,
                ToolTipText = Strings.ZoomOriginal_tooltip,
                Description = Strings.ZoomOriginal_desc,
                IsMenuItem = true,
                Style = ToolBarButtonStyle.PushButton
            });
            // AutoScale requests its icon by the numbered file name "0012.ico", not by a name that
            // matches the command. If icon files are renamed, this literal must be updated by
            // hand, because nothing else ties it to the command.
            Shell.Instance.CreateCommand(viewGroup, new CommandInfo
            {
                GUID = ViewAutoScaleCommandId,
                Icon = LR.GetIcon("0012.ico"),
                Text = Strings.AutoScale,
                ToolTipText = Strings.AutoScale_tooltip,
                Description = Strings.AutoScale_desc,
                IsMenuItem = true,
                Style = ToolBarButtonStyle.PushButton
            });

            // RadioCheck is true for this group, and all three of its commands use ToggleButton,
            // so each button keeps a pressed state. Of the six groups, only this one and the
            // Phases group combine a true RadioCheck with toggle buttons.
            GroupCommand editModeGroup = Shell.Instance.CreateGroupCommand(new GroupCommandInfo
            {
                GUID = EditModeGroupId,
                Name = Strings.EditMode_command_group,
                Description = Strings.EditMode_command_group_desc,
                RadioCheck = true
            });

            // Scale, Rotate and EditForm each use their own Text, _tooltip and _desc resources.
            // They differ from the View commands only in the ToggleButton style and the group they
            // are attached to.
            Shell.Instance.CreateCommand(editModeGroup, new CommandInfo
            {
                GUID = EditModeScaleCommandId,
                Icon = LR.GetIcon("Scale.ico"),
                Text = Strings.Scale,
                ToolTipText = Strings.Scale_tooltip,
                Description = Strings.Scale_desc,
                IsMenuItem = true,
                Style = ToolBarButtonStyle.ToggleButton
            });
            Shell.Instance.CreateCommand(editModeGroup, new CommandInfo
            {
                GUID = EditModeRotateCommandId,
                Icon = LR.GetIcon("Rotate.ico"),
                Text = Strings.Rotate,
                ToolTipText = Strings.Rotate_tooltip,
                Description = Strings.Rotate_desc,
                IsMenuItem = true,
                Style = ToolBarButtonStyle.ToggleButton
            });
            Shell.Instance.CreateCommand(editModeGroup, new CommandInfo
            {
                GUID = EditModeEditFormCommandId,
                Icon = LR.GetIcon("EditForm.ico"),
                Text = Strings.EditForm,
                ToolTipText = Strings.EditForm_tooltip,
                Description = Strings.EditForm_desc,
                IsMenuItem = true,
                Style = ToolBarButtonStyle.ToggleButton
            });

            // The group's Name comes from Edit_command_group_name. The Debug group also uses a
            // resource with the _name suffix, while the other four groups use a resource without
            // it, such as View_command_group. Keep this in mind when adding or renaming resource
            // keys.
            GroupCommand editGroup = Shell.Instance.CreateGroupCommand(new GroupCommandInfo
            {
                GUID = EditGroupId,
                Name = Strings.Edit_command_group_name,
                Description = Strings.Edit_command_group_desc,
                RadioCheck = false
            });

            // From here on, many commands also set CommandId to a member of
            // System.ComponentModel.Design.StandardCommands, the framework's predefined CommandID
            // values for designer verbs. This gives the command a second identity besides its
            // Guid. The View, EditMode, Phases and Debug commands carry only their Guid, as do the
            // rotate, reflect and reaction commands of the Action group.
            Shell.Instance.CreateCommand(editGroup, new CommandInfo
            {
                GUID = EditCutCommandId,
                Icon = LR.GetIcon("Cut.ico"),
                Text = Strings.Cut,
                ToolTipText = Strings.Cut_tooltip,
                Description = Strings.Cut_desc,
                CommandId = StandardCommands.Cut,
                IsMenuItem = true,
                Style = ToolBarButtonStyle.PushButton
            });
            Shell.Instance.CreateCommand(editGroup, new CommandInfo
            {
                GUID = EditCopyCommandId,
                Icon = LR.GetIcon("Copy.ico"),
                Text = Strings.Copy,
                ToolTipText = Strings.Copy_tooltip,
                Description = Strings.Copy_desc,
                CommandId = StandardCommands.Copy,
                IsMenuItem = true,
                Style = ToolBarButtonStyle.PushButton
            });
            Shell.Instance.CreateCommand(editGroup, new CommandInfo
            {
                GUID = EditPasteCommandId,
                Icon = LR.GetIcon("Paste.ico"),
                Text = Strings.Paste,
                ToolTipText = Strings.Paste_tooltip,
                Description = Strings.Paste_desc,
                CommandId = StandardCommands.Paste,
                IsMenuItem = true,
                Style = ToolBarButtonStyle.PushButton
            });
            Shell.Instance.CreateCommand(editGroup, new CommandInfo
            {
                GUID = EditDeleteCommandId,
                Icon = LR.GetIcon("Delete.ico"),
                Text = Strings.Delete,
                ToolTipText = Strings.Delete_tooltip,
                Description = Strings.Delete_desc,
                CommandId = StandardCommands.Delete,
                IsMenuItem = true,
                Style = ToolBarButtonStyle.PushButton
            });

            // Action group, with RadioCheck set to true. Each of its 23 commands is created with
            // the PushButton style, unlike the other two RadioCheck groups, whose commands are
            // toggle buttons.
            GroupCommand actionGroup = Shell.Instance.CreateGroupCommand(new GroupCommandInfo
            {
                GUID = ActionGroupId,
                Name = Strings.Action_command_group,
                Description = Strings.Action_command_group_desc,
                RadioCheck = true
            });
            
            // Group and Ungroup are bound to StandardCommands.Group and StandardCommands.Ungroup,
            // which have the same names as the local commands.
            Shell.Instance.CreateCommand(actionGroup, new CommandInfo
            {
                GUID = ActionGroupCommandId,
                Icon = LR.GetIcon("Group.ico"),
                Text = Strings.Group,
                ToolTipText = Strings.Group_tooltip,
                Description = Strings.Group_desc,
                CommandId = StandardCommands.Group,
                IsMenuItem = true,
                Style = ToolBarButtonStyle.PushButton
            });
            Shell.Instance.CreateCommand(actionGroup, new CommandInfo
            {
                GUID = ActionUngroupCommandId,
                Icon = LR.GetIcon("Ungroup.ico"),
                Text = Strings.Ungroup,
                ToolTipText = Strings.Ungroup_tooltip,
                Description = Strings.Ungroup_desc,
                CommandId = StandardCommands.Ungroup,
                IsMenuItem = true,
                Style = ToolBarButtonStyle.PushButton
            });
            // BringToFront and SendToBack likewise map one-to-one onto the StandardCommands
            // members of the same name.
            Shell.Instance.CreateCommand(actionGroup, new CommandInfo
            {
                GUID = ActionBringToFrontCommandId,
                Icon = LR.GetIcon("BringToFront.ico"),
                Text = Strings.BringToFront,
                ToolTipText = Strings.BringToFront_tooltip,
                Description = Strings.BringToFront_desc,
                CommandId = StandardCommands.BringToFront,
                IsMenuItem = true,
                Style = ToolBarButtonStyle.PushButton
            });
            Shell.Instance.CreateCommand(actionGroup, new CommandInfo
            {
                GUID = ActionSendToBackCommandId,
                Icon = LR.GetIcon("SendToBack.ico"),
                Text = Strings.SendToBack,
                ToolTipText = Strings.SendToBack_tooltip,
                Description = Strings.SendToBack_desc,
                CommandId = StandardCommands.SendToBack,
                IsMenuItem = true,
                Style = ToolBarButtonStyle.PushButton
            });
            // From this command on, some local names differ from the StandardCommands members they
            // are bound to. Forward maps to BringForward and Backward to SendBackward. When
            // tracing which standard command a button is bound to, search by the StandardCommands
            // name, not by the field name.
            Shell.Instance.CreateCommand(actionGroup, new CommandInfo
            {
                GUID = ActionForwardCommandId,
                Icon = LR.GetIcon("Forward.ico"),
                Text = Strings.Forward,
                ToolTipText = Strings.Forward_tooltip,
                Description = Strings.Forward_desc,
                CommandId = StandardCommands.BringForward,
                IsMenuItem = true,
                Style = ToolBarButtonStyle.PushButton
            });
            Shell.Instance.CreateCommand(actionGroup, new CommandInfo
            {
                GUID = ActionBackwardCommandId,
                Icon = LR.GetIcon("Backward.ico"),
                Text = Strings.Backward,
                ToolTipText = Strings.Backward_tooltip,
                Description = Strings.Backward_desc,
                CommandId = StandardCommands.SendBackward,
                IsMenuItem = true,
                Style = ToolBarButtonStyle.PushButton
            });
            // The four edge alignments, Left, Right, Top and Bottom, are bound to StandardCommands
            // members with matching names.
            Shell.Instance.CreateCommand(actionGroup, new CommandInfo
            {
                GUID = ActionAlignLeftCommandId,
                Icon = LR.GetIcon("AlignLeft.ico"),
                Text = Strings.AlignLeft,
                ToolTipText = Strings.AlignLeft_tooltip,
                Description = Strings.AlignLeft_desc,
                CommandId = StandardCommands.AlignLeft,
                IsMenuItem = true,
                Style = ToolBarButtonStyle.PushButton
            });
            Shell.Instance.CreateCommand(actionGroup, new CommandInfo
            {
                GUID = ActionAlignRightCommandId,
                Icon = LR.GetIcon("AlignRight.ico"),
                Text = Strings.AlignRight,
                ToolTipText = Strings.AlignRight_tooltip,
                Description = Strings.AlignRight_desc,
                CommandId = StandardCommands.AlignRight,
                IsMenuItem = true,
                Style = ToolBarButtonStyle.PushButton
            });
            Shell.Instance.CreateCommand(actionGroup, new CommandInfo
            {
                GUID = ActionAlignTopCommandId,
                Icon = LR.GetIcon("AlignTop.ico"),
                Text = Strings.AlignTop,
                ToolTipText = Strings.AlignTop_tooltip,
                Description = Strings.AlignTop_desc,
                CommandId = StandardCommands.AlignTop,
                IsMenuItem = true,
                Style = ToolBarButtonStyle.PushButton
            });
            Shell.Instance.CreateCommand(actionGroup, new CommandInfo
            {
                GUID = ActionAlignBottomCommandId,
                Icon = LR.GetIcon("AlignBottom.ico"),
                Text = Strings.AlignBottom,
                ToolTipText = Strings.AlignBottom_tooltip,
                Description = Strings.AlignBottom_desc,
                CommandId = StandardCommands.AlignBottom,
                IsMenuItem = true,
                Style = ToolBarButtonStyle.PushButton
            });
            // AlignCenterHorizontal is bound to AlignHorizontalCenters, and the next command,
            // AlignCenterVertical, is bound to AlignVerticalCenters. The word order is reversed
            // compared with the local field names.
            Shell.Instance.CreateCommand(actionGroup, new CommandInfo
            {
                GUID = ActionAlignCenterHorizontalCommandId,
                Icon = LR.GetIcon("AlignCenterHorizontal.ico"),
                Text = Strings.AlignCenterHorizontal,
                ToolTipText = Strings.AlignCenterHorizontal_tooltip,
                Description = Strings.AlignCenterHorizontal_desc,
                CommandId = StandardCommands.AlignHorizontalCenters,
                IsMenuItem = true,
                Style = ToolBarButtonStyle.PushButton
            });
            Shell.Instance.CreateCommand(actionGroup, new CommandInfo
            {
                GUID = ActionAlignCenterVerticalCommandId,
                Icon = LR.GetIcon("AlignCenterVertical.ico"),
                Text = Strings.AlignCenterVertical,
                ToolTipText = Strings.AlignCenterVertical_tooltip,
                Description = Strings.AlignCenterVertical_desc,
                CommandId = StandardCommands.AlignVerticalCenters,
                IsMenuItem = true,
                Style = ToolBarButtonStyle.PushButton
            });
            // AlignWidth and AlignHeight are bound to SizeToControlWidth and SizeToControlHeight,
            // the standard commands for matching sizes, not to an alignment command, even though
            // their names and icons say "Align".
            Shell.Instance.CreateCommand(actionGroup, new CommandInfo
            {
                GUID = ActionAlignWidthCommandId,
                Icon = LR.GetIcon("AlignWidth.ico"),
                Text = Strings.AlignWidth,
                ToolTipText = Strings.AlignWidth_tooltip,
                Description = Strings.AlignWidth_desc,
                CommandId = StandardCommands.SizeToControlWidth,
                IsMenuItem = true,
                Style = ToolBarButtonStyle.PushButton
            });
            Shell.Instance.CreateCommand(actionGroup, new CommandInfo
            {
                GUID = ActionAlignHeightCommandId,
                Icon = LR.GetIcon("AlignHeight.ico"),
                Text = Strings.AlignHeight,
                ToolTipText = Strings.AlignHeight_tooltip,
                Description = Strings.AlignHeight_desc,
                CommandId = StandardCommands.SizeToControlHeight,
                IsMenuItem = true,
                Style = ToolBarButtonStyle.PushButton
            });
            // HorizontAlign and VerticalAlign are bound to HorizSpaceMakeEqual and
            // VertSpaceMakeEqual, the standard commands for equal spacing. For both, a single
            // _desc resource fills Text, ToolTipText and Description, so editing that one string
            // changes the menu label, the tooltip and the description together.
            Shell.Instance.CreateCommand(actionGroup, new CommandInfo
            {
                GUID = ActionHorizontAlignCommandId,
                Icon = LR.GetIcon("HorAlign.ico"),
                Text = Strings.HorizontalAlign_desc,
                ToolTipText = Strings.HorizontalAlign_desc,
                Description = Strings.HorizontalAlign_desc,
                CommandId = StandardCommands.HorizSpaceMakeEqual,
                IsMenuItem = true,
                Style = ToolBarButtonStyle.PushButton
            });
            Shell.Instance.CreateCommand(actionGroup, new CommandInfo
            {
                GUID = ActionVerticalAlignCommandId,
                Icon = LR.GetIcon("VerAlign.ico"),
                Text = Strings.VerticalAlign_desc,
                ToolTipText = Strings.VerticalAlign_desc,
                Description = Strings.VerticalAlign_desc,
                CommandId = StandardCommands.VertSpaceMakeEqual,
                IsMenuItem = true,
                Style = ToolBarButtonStyle.PushButton
            });
            // The rotate and reflect commands that follow set no CommandId, so only their Guid
            // fields identify them. Each one reuses its own _desc string for all three text
            // properties, in the same way as the two spacing commands above.
            Shell.Instance.CreateCommand(actionGroup, new CommandInfo
            {
                GUID = ActionLeftRotateCommandId,
                Icon = LR.GetIcon("LeftRotate.ico"),
                Text = Strings.RotateLeft_desc,
                ToolTipText = Strings.RotateLeft_desc,
                Description = Strings.RotateLeft_desc,
                IsMenuItem = true,
                Style = ToolBarButtonStyle.PushButton
            });
            Shell.Instance.CreateCommand(actionGroup, new CommandInfo
            {
                GUID = ActionRightRotateCommandId,
                Icon = LR.GetIcon("RightRotate.ico"),
                Text = Strings.RotateRight_desc,
                ToolTipText = Strings.RotateRight_desc,
                Description = Strings.RotateRight_desc,
                IsMenuItem = true,
                Style = ToolBarButtonStyle.PushButton
            });
            // Horizontal and vertical reflection use the icon files ReflectHor.ico and
            // ReflectVer.ico, whose abbreviated names differ from the command and resource names.
            Shell.Instance.CreateCommand(actionGroup, new CommandInfo
            {
                GUID = ActionReflectHorizontalCommandId,
                Icon = LR.GetIcon("ReflectHor.ico"),
                Text = Strings.ReflectHorizontal_desc,
                ToolTipText = Strings.ReflectHorizontal_desc,
                Description = Strings.ReflectHorizontal_desc,
                IsMenuItem = true,
                Style = ToolBarButtonStyle.PushButton
            });
            Shell.Instance.CreateCommand(actionGroup, new CommandInfo
            {
                GUID = ActionReflectVerticalCommandId,
                Icon = LR.GetIcon("ReflectVer.ico"),
                Text = Strings.ReflectVertical_desc,
                ToolTipText = Strings.ReflectVertical_desc,
                Description = Strings.ReflectVertical_desc,
                IsMenuItem = true,
                Style = ToolBarButtonStyle.PushButton
            });
            // CopyReactions, CleanReactionsAnimations and MoveToAreaVisiblity each have a single
            // resource that serves as text, tooltip and description at once, with no _tooltip or
            // _desc variant. Translating that one string changes all three.
            Shell.Instance.CreateCommand(actionGroup, new CommandInfo
            {
                GUID = ActionCopyReactionsCommandId,
                Icon = LR.GetIcon("CopyReactions.ico"),
                Text = Strings.CopyReactions,
                ToolTipText = Strings.CopyReactions,
                Description = Strings.CopyReactions,
                IsMenuItem = true,
                Style = ToolBarButtonStyle.PushButton
            });
            Shell.Instance.CreateCommand(actionGroup, new CommandInfo
            {
                GUID = ActionCleanReactionsAnimationsCommandId,
                Icon = LR.GetIcon("delreaction.ico"),//чистка анимаций реакций
                Text = Strings.CleanReactionsAnimations,
                ToolTipText = Strings.CleanReactionsAnimations,
                Description = Strings.CleanReactionsAnimations,
                IsMenuItem = true,
                Style = ToolBarButtonStyle.PushButton
            });
            Shell.Instance.CreateCommand(actionGroup, new CommandInfo
            {
                GUID = ActionMoveToAreaVisiblityCommandId,
                Icon = LR.GetIcon("MovePrimitive.ico"),//перемещение примитива в зону видимости
                Text = Strings.MoveToAreaVisiblity,
                ToolTipText = Strings.MoveToAreaVisiblity,
                Description = Strings.MoveToAreaVisiblity,
                IsMenuItem = true,
                Style = ToolBarButtonStyle.PushButton
            });

            #region Phases Commands

            // Phases group, with RadioCheck set to true, and five ToggleButton commands: show all
            // phases, then phases 1 to 4. Adding another phase requires both a new Guid field
            // above and another CreateCommand call in this region.
            GroupCommand phasesGroup = Shell.Instance.CreateGroupCommand(new GroupCommandInfo
            {
                GUID = PhasesGroupId,
                Name = Strings.Phases_command_group,
                Description = Strings.Phases_command_group_desc,
                RadioCheck = true
            });

            // Showing all phases is created in the same group as the single-phase commands, not in
            // a separate group. All five options therefore share one parent GroupCommand.
            Shell.Instance.CreateCommand(phasesGroup, new CommandInfo
            {
                GUID = PhasesShowAllPhasesCommandId,
                Icon = LR.GetIcon("ShowAllPhases.ico"),
                Text = Strings.ShowAllPhases,
                ToolTipText = Strings.ShowAllPhases_tooltip,
                Description = Strings.ShowAllPhases_desc,
                IsMenuItem = true,
                Style = ToolBarButtonStyle.ToggleButton
            });
            // The per-phase commands use the resources ShowPhaseN, ShowPhaseN_tooltip and
            // ShowPhaseN_desc, and the icon file ShowPhaseN.ico, with N from 1 to 4.
            Shell.Instance.CreateCommand(phasesGroup, new CommandInfo
            {
                GUID = PhasesShowPhase1CommandId,
                Icon = LR.GetIcon("ShowPhase1.ico"),
                Text = Strings.ShowPhase1,
                ToolTipText = Strings.ShowPhase1_tooltip,
                Description = Strings.ShowPhase1_desc,
                IsMenuItem = true,
                Style = ToolBarButtonStyle.ToggleButton
            });
            Shell.Instance.CreateCommand(phasesGroup, new CommandInfo
            {
                GUID = PhasesShowPhase2CommandId,
                Icon = LR.GetIcon("ShowPhase2.ico"),
                Text = Strings.ShowPhase2,
                ToolTipText = Strings.ShowPhase2_tooltip,
                Description = Strings.ShowPhase2_desc,
                IsMenuItem = true,
                Style = ToolBarButtonStyle.ToggleButton
            });
            Shell.Instance.CreateCommand(phasesGroup, new CommandInfo
            {
                GUID = PhasesShowPhase3CommandId,
                Icon = LR.GetIcon("ShowPhase3.ico"),
                Text = Strings.ShowPhase3,
                ToolTipText = Strings.ShowPhase3_tooltip,
                Description = Strings.ShowPhase3_desc,
                IsMenuItem = true,
                Style = ToolBarButtonStyle.ToggleButton
            });
            Shell.Instance.CreateCommand(phasesGroup, new CommandInfo
            {
                GUID = PhasesShowPhase4CommandId,
                Icon = LR.GetIcon("ShowPhase4.ico"),
                Text = Strings.ShowPhase4,
                ToolTipText = Strings.ShowPhase4_tooltip,
                Description = Strings.ShowPhase4_desc,
                IsMenuItem = true,
                Style = ToolBarButtonStyle.ToggleButton
            });
            #endregion

            #region LogicDebugingCoommands

            // Debug group, with RadioCheck set to false, created last. Like the other groups, the
            // returned GroupCommand is stored in a local so that the two CreateCommand calls below
            // can attach to it.
            GroupCommand debugGroup = Shell.Instance.CreateGroupCommand(new GroupCommandInfo
            {
                GUID = DebugGroupId,
                Name = Strings.Debug_command_group_name,
                Description = Strings.Debug_command_group_desc,
                RadioCheck = false
            });

            // Play requests the icon file Play1.ico, not Play.ico. Keep this literal in step with
            // the icon resources if they are renamed.
            Shell.Instance.CreateCommand(debugGroup, new CommandInfo
            {
                GUID = DebugPlayCommandId,
                Icon = LR.GetIcon("Play1.ico"),
                Text = Strings.Play,
                ToolTipText = Strings.Play_tooltip,
                Description = Strings.Play_desc,
                IsMenuItem = true,
                Style = ToolBarButtonStyle.PushButton
            });
            // Stop is the last command created. Register discards every value returned by
            // CreateCommand and holds only the group locals, which go out of scope when it
            // returns. Calling it a second time repeats every creation call with the same Guids.
            Shell.Instance.CreateCommand(debugGroup, new CommandInfo
            {
                GUID = DebugStopCommandId,
                Icon = LR.GetIcon("Stop.ico"),
                Text = Strings.Stop,
                ToolTipText = Strings.Stop_tooltip,
                Description = Strings.Stop_desc,
                IsMenuItem = true,
                Style = ToolBarButtonStyle.PushButton
            });
            #endregion

            #endregion
        }

    }
}
