namespace Ralvatix.GraphicEngine.Resources {
    /// <summary>
    ///   A strongly-typed resource class, for looking up localized strings, etc.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "15.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class Strings {

        private static global::System.Resources.ResourceManager resourceMan;

        private static global::System.Globalization.CultureInfo resourceCulture;

        internal Strings() {
        }

        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("Ralvatix.GraphicEngine.Resources.Strings", typeof(Strings).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }

        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }

        internal static string UndoCommand_Change_Figure {
            get {
                return ResourceManager.GetString("UndoCommand_Change_Figure", resourceCulture);
            }
        }

        internal static string UndoCommand_Primitive_Property {
            get {
                return ResourceManager.GetString("UndoCommand_Primitive_Property", resourceCulture);
            }
        }

        internal static string TransformationsTabPage {
            get {
                return ResourceManager.GetString("TransformationsTabPage", resourceCulture);
            }
        }

        internal static string ReactionsTabPage {
            get {
                return ResourceManager.GetString("ReactionsTabPage", resourceCulture);
            }
        }

        internal static string AlgorithmInputFieldName {
            get {
                return ResourceManager.GetString("AlgorithmInputFieldName", resourceCulture);
            }
        }

        internal static string ArgumentInvalidType {
            get {
                return ResourceManager.GetString("ArgumentInvalidType", resourceCulture);
            }
        }

        internal static string ArgumentNull {
            get {
                return ResourceManager.GetString("ArgumentNull", resourceCulture);
            }
        }

        internal static string ArgumentSourceValue {
            get {
                return ResourceManager.GetString("ArgumentSourceValue", resourceCulture);
            }
        }

        internal static string AttributeValueConverter_Undefined {
            get {
                return ResourceManager.GetString("AttributeValueConverter_Undefined", resourceCulture);
            }
        }

        internal static string CleanReactionsTransformationsWizard_Title {
            get {
                return ResourceManager.GetString("CleanReactionsTransformationsWizard_Title", resourceCulture);
            }
        }

        internal static string Control {
            get {
                return ResourceManager.GetString("Control", resourceCulture);
            }
        }

        internal static string DashStyle_Custom {
            get {
                return ResourceManager.GetString("DashStyle_Custom", resourceCulture);
            }
        }

        internal static string DashStyle_Dash {
            get {
                return ResourceManager.GetString("DashStyle_Dash", resourceCulture);
            }
        }

        internal static string DashStyle_DashDot {
            get {
                return ResourceManager.GetString("DashStyle_DashDot", resourceCulture);
            }
        }

        internal static string DashStyle_DashDotDot {
            get {
                return ResourceManager.GetString("DashStyle_DashDotDot", resourceCulture);
            }
        }

        internal static string DashStyle_Dot {
            get {
                return ResourceManager.GetString("DashStyle_Dot", resourceCulture);
            }
        }

        internal static string DashStyle_Solid {
            get {
                return ResourceManager.GetString("DashStyle_Solid", resourceCulture);
            }
        }

        internal static string EventOwnerNotSet {
            get {
                return ResourceManager.GetString("EventOwnerNotSet", resourceCulture);
            }
        }

        internal static string InValue {
            get {
                return ResourceManager.GetString("InValue", resourceCulture);
            }
        }

        internal static string InputField_CheckValue_Caption {
            get {
                return ResourceManager.GetString("InputField_CheckValue_Caption", resourceCulture);
            }
        }

        internal static string InputField_CheckValue_MaxLength {
            get {
                return ResourceManager.GetString("InputField_CheckValue_MaxLength", resourceCulture);
            }
        }

        internal static string InputField_CheckValue_Message {
            get {
                return ResourceManager.GetString("InputField_CheckValue_Message", resourceCulture);
            }
        }

        internal static string InputField_CheckValue_Message_OnlyMax {
            get {
                return ResourceManager.GetString("InputField_CheckValue_Message_OnlyMax", resourceCulture);
            }
        }

        internal static string InputField_CheckValue_Message_OnlyMin {
            get {
                return ResourceManager.GetString("InputField_CheckValue_Message_OnlyMin", resourceCulture);
            }
        }

        internal static string InputField_CheckValue_MinLength {
            get {
                return ResourceManager.GetString("InputField_CheckValue_MinLength", resourceCulture);
            }
        }

        internal static string InputField_Confirmation_Caption {
            get {
                return ResourceManager.GetString("InputField_Confirmation_Caption", resourceCulture);
            }
        }

        internal static string LocatorNotFound {
            get {
                return ResourceManager.GetString("LocatorNotFound", resourceCulture);
            }
        }

        internal static string Mnemoscheme {
            get {
                return ResourceManager.GetString("Mnemoscheme", resourceCulture);
            }
        }

        internal static string No {
            get {
                return ResourceManager.GetString("No", resourceCulture);
            }
        }

        internal static string None {
            get {
                return ResourceManager.GetString("None", resourceCulture);
            }
        }

        internal static string Object_reactions {
            get {
                return ResourceManager.GetString("Object_reactions", resourceCulture);
            }
        }

        internal static string OutValue {
            get {
                return ResourceManager.GetString("OutValue", resourceCulture);
            }
        }

        internal static string OwnerDontContainEvent {
            get {
                return ResourceManager.GetString("OwnerDontContainEvent", resourceCulture);
            }
        }

        internal static string Phases {
            get {
                return ResourceManager.GetString("Phases", resourceCulture);
            }
        }

        internal static string PrimitiveNotFound {
            get {
                return ResourceManager.GetString("PrimitiveNotFound", resourceCulture);
            }
        }

        internal static string PrimitivesTree {
            get {
                return ResourceManager.GetString("PrimitivesTree", resourceCulture);
            }
        }

        internal static string Properties {
            get {
                return ResourceManager.GetString("Properties", resourceCulture);
            }
        }

        internal static string Reaction {
            get {
                return ResourceManager.GetString("Reaction", resourceCulture);
            }
        }

        internal static string Transformation {
            get {
                return ResourceManager.GetString("Transformation", resourceCulture);
            }
        }

        internal static string Reactions_will_be_cleared {
            get {
                return ResourceManager.GetString("Reactions_will_be_cleared", resourceCulture);
            }
        }

        internal static string SaveScript {
            get {
                return ResourceManager.GetString("SaveScript", resourceCulture);
            }
        }

        internal static string SelectAll {
            get {
                return ResourceManager.GetString("SelectAll", resourceCulture);
            }
        }

        internal static string SelectAllDescription {
            get {
                return ResourceManager.GetString("SelectAllDescription", resourceCulture);
            }
        }

        internal static string Transformations_will_be_cleared {
            get {
                return ResourceManager.GetString("Transformations_will_be_cleared", resourceCulture);
            }
        }

        internal static string Trouble_ReactionNoHaveAlgorithm {
            get {
                return ResourceManager.GetString("Trouble_ReactionNoHaveAlgorithm", resourceCulture);
            }
        }

        internal static string Trouble_ReactionNoHaveAlgorithm_desc {
            get {
                return ResourceManager.GetString("Trouble_ReactionNoHaveAlgorithm_desc", resourceCulture);
            }
        }

        internal static string Trouble_ReactionNoHaveEvents {
            get {
                return ResourceManager.GetString("Trouble_ReactionNoHaveEvents", resourceCulture);
            }
        }

        internal static string Trouble_ReactionNoHaveEvents_desc {
            get {
                return ResourceManager.GetString("Trouble_ReactionNoHaveEvents_desc", resourceCulture);
            }
        }

        internal static string Visible_Blink {
            get {
                return ResourceManager.GetString("Visible_Blink", resourceCulture);
            }
        }

        internal static string Visible_FastBink {
            get {
                return ResourceManager.GetString("Visible_FastBink", resourceCulture);
            }
        }

        internal static string Visible_No {
            get {
                return ResourceManager.GetString("Visible_No", resourceCulture);
            }
        }

        internal static string Visible_True {
            get {
                return ResourceManager.GetString("Visible_True", resourceCulture);
            }
        }

        internal static string Warning {
            get {
                return ResourceManager.GetString("Warning", resourceCulture);
            }
        }
    }
}
