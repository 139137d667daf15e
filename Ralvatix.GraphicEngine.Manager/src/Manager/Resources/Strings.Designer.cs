// Missing from the first commit: the strongly typed access to the Manager's strings (the base name
// LR.cs also reads), with the keys this folder reads.
namespace Ralvatix.GraphicEngine.Manager.Resources {
    using System.Globalization;
    using System.Resources;

    internal class Strings {

        private static ResourceManager resourceMan;

        private static CultureInfo resourceCulture;

        internal static ResourceManager ResourceManager {
            get {
                if (ReferenceEquals(resourceMan, null)) {
                    resourceMan = new ResourceManager("Ralvatix.GraphicEngine.Manager.Resources.Strings", typeof(Strings).Assembly);
                }
                return resourceMan;
            }
        }

        internal static CultureInfo Culture {
            get { return resourceCulture; }
            set { resourceCulture = value; }
        }

        internal static string Action_command_group {
            get {
                return ResourceManager.GetString("Action_command_group", resourceCulture);
            }
        }

        internal static string Action_command_group_desc {
            get {
                return ResourceManager.GetString("Action_command_group_desc", resourceCulture);
            }
        }

        internal static string AlignBottom {
            get {
                return ResourceManager.GetString("AlignBottom", resourceCulture);
            }
        }

        internal static string AlignBottom_desc {
            get {
                return ResourceManager.GetString("AlignBottom_desc", resourceCulture);
            }
        }

        internal static string AlignBottom_tooltip {
            get {
                return ResourceManager.GetString("AlignBottom_tooltip", resourceCulture);
            }
        }

        internal static string AlignCenterHorizontal {
            get {
                return ResourceManager.GetString("AlignCenterHorizontal", resourceCulture);
            }
        }

        internal static string AlignCenterHorizontal_desc {
            get {
                return ResourceManager.GetString("AlignCenterHorizontal_desc", resourceCulture);
            }
        }

        internal static string AlignCenterHorizontal_tooltip {
            get {
                return ResourceManager.GetString("AlignCenterHorizontal_tooltip", resourceCulture);
            }
        }

        internal static string AlignCenterVertical {
            get {
                return ResourceManager.GetString("AlignCenterVertical", resourceCulture);
            }
        }

        internal static string AlignCenterVertical_desc {
            get {
                return ResourceManager.GetString("AlignCenterVertical_desc", resourceCulture);
            }
        }

        internal static string AlignCenterVertical_tooltip {
            get {
                return ResourceManager.GetString("AlignCenterVertical_tooltip", resourceCulture);
            }
        }

        internal static string AlignHeight {
            get {
                return ResourceManager.GetString("AlignHeight", resourceCulture);
            }
        }

        internal static string AlignHeight_desc {
            get {
                return ResourceManager.GetString("AlignHeight_desc", resourceCulture);
            }
        }

        internal static string AlignHeight_tooltip {
            get {
                return ResourceManager.GetString("AlignHeight_tooltip", resourceCulture);
            }
        }

        internal static string AlignLeft {
            get {
                return ResourceManager.GetString("AlignLeft", resourceCulture);
            }
        }

        internal static string AlignLeft_desc {
            get {
                return ResourceManager.GetString("AlignLeft_desc", resourceCulture);
            }
        }

        internal static string AlignLeft_tooltip {
            get {
                return ResourceManager.GetString("AlignLeft_tooltip", resourceCulture);
            }
        }

        internal static string AlignRight {
            get {
                return ResourceManager.GetString("AlignRight", resourceCulture);
            }
        }

        internal static string AlignRight_desc {
            get {
                return ResourceManager.GetString("AlignRight_desc", resourceCulture);
            }
        }

        internal static string AlignRight_tooltip {
            get {
                return ResourceManager.GetString("AlignRight_tooltip", resourceCulture);
            }
        }

        internal static string AlignTop {
            get {
                return ResourceManager.GetString("AlignTop", resourceCulture);
            }
        }

        internal static string AlignTop_desc {
            get {
                return ResourceManager.GetString("AlignTop_desc", resourceCulture);
            }
        }

        internal static string AlignTop_tooltip {
            get {
                return ResourceManager.GetString("AlignTop_tooltip", resourceCulture);
            }
        }

        internal static string AlignWidth {
            get {
                return ResourceManager.GetString("AlignWidth", resourceCulture);
            }
        }

        internal static string AlignWidth_desc {
            get {
                return ResourceManager.GetString("AlignWidth_desc", resourceCulture);
            }
        }

        internal static string AlignWidth_tooltip {
            get {
                return ResourceManager.GetString("AlignWidth_tooltip", resourceCulture);
            }
        }

        internal static string AutoScale {
            get {
                return ResourceManager.GetString("AutoScale", resourceCulture);
            }
        }

        internal static string AutoScale_desc {
            get {
                return ResourceManager.GetString("AutoScale_desc", resourceCulture);
            }
        }

        internal static string AutoScale_tooltip {
            get {
                return ResourceManager.GetString("AutoScale_tooltip", resourceCulture);
            }
        }

        internal static string Backward {
            get {
                return ResourceManager.GetString("Backward", resourceCulture);
            }
        }

        internal static string Backward_desc {
            get {
                return ResourceManager.GetString("Backward_desc", resourceCulture);
            }
        }

        internal static string Backward_tooltip {
            get {
                return ResourceManager.GetString("Backward_tooltip", resourceCulture);
            }
        }

        internal static string BringToFront {
            get {
                return ResourceManager.GetString("BringToFront", resourceCulture);
            }
        }

        internal static string BringToFront_desc {
            get {
                return ResourceManager.GetString("BringToFront_desc", resourceCulture);
            }
        }

        internal static string BringToFront_tooltip {
            get {
                return ResourceManager.GetString("BringToFront_tooltip", resourceCulture);
            }
        }

        internal static string CleanReactionsAnimations {
            get {
                return ResourceManager.GetString("CleanReactionsAnimations", resourceCulture);
            }
        }

        internal static string Copy {
            get {
                return ResourceManager.GetString("Copy", resourceCulture);
            }
        }

        internal static string CopyReactions {
            get {
                return ResourceManager.GetString("CopyReactions", resourceCulture);
            }
        }

        internal static string Copy_desc {
            get {
                return ResourceManager.GetString("Copy_desc", resourceCulture);
            }
        }

        internal static string Copy_tooltip {
            get {
                return ResourceManager.GetString("Copy_tooltip", resourceCulture);
            }
        }

        internal static string Cut {
            get {
                return ResourceManager.GetString("Cut", resourceCulture);
            }
        }

        internal static string Cut_desc {
            get {
                return ResourceManager.GetString("Cut_desc", resourceCulture);
            }
        }

        internal static string Cut_tooltip {
            get {
                return ResourceManager.GetString("Cut_tooltip", resourceCulture);
            }
        }

        internal static string Debug_command_group_desc {
            get {
                return ResourceManager.GetString("Debug_command_group_desc", resourceCulture);
            }
        }

        internal static string Debug_command_group_name {
            get {
                return ResourceManager.GetString("Debug_command_group_name", resourceCulture);
            }
        }

        internal static string Delete {
            get {
                return ResourceManager.GetString("Delete", resourceCulture);
            }
        }

        internal static string Delete_desc {
            get {
                return ResourceManager.GetString("Delete_desc", resourceCulture);
            }
        }

        internal static string Delete_tooltip {
            get {
                return ResourceManager.GetString("Delete_tooltip", resourceCulture);
            }
        }

        internal static string EditForm {
            get {
                return ResourceManager.GetString("EditForm", resourceCulture);
            }
        }

        internal static string EditForm_desc {
            get {
                return ResourceManager.GetString("EditForm_desc", resourceCulture);
            }
        }

        internal static string EditForm_tooltip {
            get {
                return ResourceManager.GetString("EditForm_tooltip", resourceCulture);
            }
        }

        internal static string EditMode_command_group {
            get {
                return ResourceManager.GetString("EditMode_command_group", resourceCulture);
            }
        }

        internal static string EditMode_command_group_desc {
            get {
                return ResourceManager.GetString("EditMode_command_group_desc", resourceCulture);
            }
        }

        internal static string Edit_command_group_desc {
            get {
                return ResourceManager.GetString("Edit_command_group_desc", resourceCulture);
            }
        }

        internal static string Edit_command_group_name {
            get {
                return ResourceManager.GetString("Edit_command_group_name", resourceCulture);
            }
        }

        internal static string Error_Manager_Not_Run {
            get {
                return ResourceManager.GetString("Error_Manager_Not_Run", resourceCulture);
            }
        }

        internal static string Error_Value_Cant_Be_Null {
            get {
                return ResourceManager.GetString("Error_Value_Cant_Be_Null", resourceCulture);
            }
        }

        internal static string Forward {
            get {
                return ResourceManager.GetString("Forward", resourceCulture);
            }
        }

        internal static string Forward_desc {
            get {
                return ResourceManager.GetString("Forward_desc", resourceCulture);
            }
        }

        internal static string Forward_tooltip {
            get {
                return ResourceManager.GetString("Forward_tooltip", resourceCulture);
            }
        }

        internal static string Group {
            get {
                return ResourceManager.GetString("Group", resourceCulture);
            }
        }

        internal static string Group_desc {
            get {
                return ResourceManager.GetString("Group_desc", resourceCulture);
            }
        }

        internal static string Group_tooltip {
            get {
                return ResourceManager.GetString("Group_tooltip", resourceCulture);
            }
        }

        internal static string HorizontalAlign_desc {
            get {
                return ResourceManager.GetString("HorizontalAlign_desc", resourceCulture);
            }
        }

        internal static string Mnemoscheme_read_only {
            get {
                return ResourceManager.GetString("Mnemoscheme_read_only", resourceCulture);
            }
        }

        internal static string MoveToAreaVisiblity {
            get {
                return ResourceManager.GetString("MoveToAreaVisiblity", resourceCulture);
            }
        }

        internal static string Order {
            get {
                return ResourceManager.GetString("Order", resourceCulture);
            }
        }

        internal static string Paste {
            get {
                return ResourceManager.GetString("Paste", resourceCulture);
            }
        }

        internal static string Paste_desc {
            get {
                return ResourceManager.GetString("Paste_desc", resourceCulture);
            }
        }

        internal static string Paste_tooltip {
            get {
                return ResourceManager.GetString("Paste_tooltip", resourceCulture);
            }
        }

        internal static string Phases_command_group {
            get {
                return ResourceManager.GetString("Phases_command_group", resourceCulture);
            }
        }

        internal static string Phases_command_group_desc {
            get {
                return ResourceManager.GetString("Phases_command_group_desc", resourceCulture);
            }
        }

        internal static string Play {
            get {
                return ResourceManager.GetString("Play", resourceCulture);
            }
        }

        internal static string Play_desc {
            get {
                return ResourceManager.GetString("Play_desc", resourceCulture);
            }
        }

        internal static string Play_tooltip {
            get {
                return ResourceManager.GetString("Play_tooltip", resourceCulture);
            }
        }

        internal static string ReflectHorizontal_desc {
            get {
                return ResourceManager.GetString("ReflectHorizontal_desc", resourceCulture);
            }
        }

        internal static string ReflectVertical_desc {
            get {
                return ResourceManager.GetString("ReflectVertical_desc", resourceCulture);
            }
        }

        internal static string Rotate {
            get {
                return ResourceManager.GetString("Rotate", resourceCulture);
            }
        }

        internal static string RotateLeft_desc {
            get {
                return ResourceManager.GetString("RotateLeft_desc", resourceCulture);
            }
        }

        internal static string RotateRight_desc {
            get {
                return ResourceManager.GetString("RotateRight_desc", resourceCulture);
            }
        }

        internal static string Rotate_desc {
            get {
                return ResourceManager.GetString("Rotate_desc", resourceCulture);
            }
        }

        internal static string Rotate_tooltip {
            get {
                return ResourceManager.GetString("Rotate_tooltip", resourceCulture);
            }
        }

        internal static string RuntimeException {
            get {
                return ResourceManager.GetString("RuntimeException", resourceCulture);
            }
        }

        internal static string Scale {
            get {
                return ResourceManager.GetString("Scale", resourceCulture);
            }
        }

        internal static string Scale_desc {
            get {
                return ResourceManager.GetString("Scale_desc", resourceCulture);
            }
        }

        internal static string Scale_tooltip {
            get {
                return ResourceManager.GetString("Scale_tooltip", resourceCulture);
            }
        }

        internal static string SendToBack {
            get {
                return ResourceManager.GetString("SendToBack", resourceCulture);
            }
        }

        internal static string SendToBack_desc {
            get {
                return ResourceManager.GetString("SendToBack_desc", resourceCulture);
            }
        }

        internal static string SendToBack_tooltip {
            get {
                return ResourceManager.GetString("SendToBack_tooltip", resourceCulture);
            }
        }

        internal static string ShowAllPhases {
            get {
                return ResourceManager.GetString("ShowAllPhases", resourceCulture);
            }
        }

        internal static string ShowAllPhases_desc {
            get {
                return ResourceManager.GetString("ShowAllPhases_desc", resourceCulture);
            }
        }

        internal static string ShowAllPhases_tooltip {
            get {
                return ResourceManager.GetString("ShowAllPhases_tooltip", resourceCulture);
            }
        }

        internal static string ShowPhase1 {
            get {
                return ResourceManager.GetString("ShowPhase1", resourceCulture);
            }
        }

        internal static string ShowPhase1_desc {
            get {
                return ResourceManager.GetString("ShowPhase1_desc", resourceCulture);
            }
        }

        internal static string ShowPhase1_tooltip {
            get {
                return ResourceManager.GetString("ShowPhase1_tooltip", resourceCulture);
            }
        }

        internal static string ShowPhase2 {
            get {
                return ResourceManager.GetString("ShowPhase2", resourceCulture);
            }
        }

        internal static string ShowPhase2_desc {
            get {
                return ResourceManager.GetString("ShowPhase2_desc", resourceCulture);
            }
        }

        internal static string ShowPhase2_tooltip {
            get {
                return ResourceManager.GetString("ShowPhase2_tooltip", resourceCulture);
            }
        }

        internal static string ShowPhase3 {
            get {
                return ResourceManager.GetString("ShowPhase3", resourceCulture);
            }
        }

        internal static string ShowPhase3_desc {
            get {
                return ResourceManager.GetString("ShowPhase3_desc", resourceCulture);
            }
        }

        internal static string ShowPhase3_tooltip {
            get {
                return ResourceManager.GetString("ShowPhase3_tooltip", resourceCulture);
            }
        }

        internal static string ShowPhase4 {
            get {
                return ResourceManager.GetString("ShowPhase4", resourceCulture);
            }
        }

        internal static string ShowPhase4_desc {
            get {
                return ResourceManager.GetString("ShowPhase4_desc", resourceCulture);
            }
        }

        internal static string ShowPhase4_tooltip {
            get {
                return ResourceManager.GetString("ShowPhase4_tooltip", resourceCulture);
            }
        }

        internal static string Stop {
            get {
                return ResourceManager.GetString("Stop", resourceCulture);
            }
        }

        internal static string Stop_desc {
            get {
                return ResourceManager.GetString("Stop_desc", resourceCulture);
            }
        }

        internal static string Stop_tooltip {
            get {
                return ResourceManager.GetString("Stop_tooltip", resourceCulture);
            }
        }

        internal static string Ungroup {
            get {
                return ResourceManager.GetString("Ungroup", resourceCulture);
            }
        }

        internal static string Ungroup_desc {
            get {
                return ResourceManager.GetString("Ungroup_desc", resourceCulture);
            }
        }

        internal static string Ungroup_tooltip {
            get {
                return ResourceManager.GetString("Ungroup_tooltip", resourceCulture);
            }
        }

        internal static string VerticalAlign_desc {
            get {
                return ResourceManager.GetString("VerticalAlign_desc", resourceCulture);
            }
        }

        internal static string View_command_group {
            get {
                return ResourceManager.GetString("View_command_group", resourceCulture);
            }
        }

        internal static string View_command_group_desc {
            get {
                return ResourceManager.GetString("View_command_group_desc", resourceCulture);
            }
        }

        internal static string ZoomIn {
            get {
                return ResourceManager.GetString("ZoomIn", resourceCulture);
            }
        }

        internal static string ZoomIn_desc {
            get {
                return ResourceManager.GetString("ZoomIn_desc", resourceCulture);
            }
        }

        internal static string ZoomIn_tooltip {
            get {
                return ResourceManager.GetString("ZoomIn_tooltip", resourceCulture);
            }
        }

        internal static string ZoomOriginal {
            get {
                return ResourceManager.GetString("ZoomOriginal", resourceCulture);
            }
        }

        internal static string ZoomOriginal_desc {
            get {
                return ResourceManager.GetString("ZoomOriginal_desc", resourceCulture);
            }
        }

        internal static string ZoomOriginal_tooltip {
            get {
                return ResourceManager.GetString("ZoomOriginal_tooltip", resourceCulture);
            }
        }

        internal static string ZoomOut {
            get {
                return ResourceManager.GetString("ZoomOut", resourceCulture);
            }
        }

        internal static string ZoomOut_desc {
            get {
                return ResourceManager.GetString("ZoomOut_desc", resourceCulture);
            }
        }

        internal static string ZoomOut_tooltip {
            get {
                return ResourceManager.GetString("ZoomOut_tooltip", resourceCulture);
            }
        }
    }
}
