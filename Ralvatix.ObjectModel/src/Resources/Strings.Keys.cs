/*
 * Exposes entries of the Strings resource table as static properties, each named after the key it
 * looks up. Every getter passes that key and the shared resourceCulture to
 * ResourceManager.GetString, so setting Strings.Culture changes all of them at once, and a null
 * culture falls back to CurrentUICulture. Nothing is cached in this class: each read repeats the
 * lookup, and a key absent from every fallback culture yields null rather than an exception. The
 * texts come back raw, so any placeholders in them are filled by the caller.
 */
namespace Ralvatix.ObjectModel.Resources {
    internal partial class Strings {

        /// <summary>
        /// The lookup is case-sensitive because ResourceManager.IgnoreCase stays false, so a
        /// differently cased key would not find this entry.
        /// </summary>
        internal static string AccessSettings {
            get {
                return ResourceManager.GetString("AccessSettings", resourceCulture);
            }
        }
        
        /// <summary>
        /// Returns the text for the current resourceCulture, falling back to the neutral table when
        /// that culture lacks the key.
        /// </summary>
        internal static string AccountLocked {
            get {
                return ResourceManager.GetString("AccountLocked", resourceCulture);
            }
        }
        
        /// <summary>
        /// A separate entry from AckSelectedAlarmsToolTip; editing one text leaves the other
        /// unchanged.
        /// </summary>
        internal static string AckAllAlarmsToolTip {
            get {
                return ResourceManager.GetString("AckAllAlarmsToolTip", resourceCulture);
            }
        }
        
        /// <summary>
        /// Null comes back if the key is absent from every fallback culture, so a caller that
        /// formats this text must guard against it.
        /// </summary>
        internal static string AckConditionAccessDenied {
            get {
                return ResourceManager.GetString("AckConditionAccessDenied", resourceCulture);
            }
        }
        
        /// <summary>
        /// Named like AckAllAlarmsToolTip but stored as its own entry and looked up on its own.
        /// </summary>
        internal static string AckSelectedAlarmsToolTip {
            get {
                return ResourceManager.GetString("AckSelectedAlarmsToolTip", resourceCulture);
            }
        }
        
        /// <summary>
        /// A distinct entry from AcknowledgementServiceNotFound below; the two can carry different
        /// texts.
        /// </summary>
        internal static string AcknowledgementAreaNotFound {
            get {
                return ResourceManager.GetString("AcknowledgementAreaNotFound", resourceCulture);
            }
        }
        
        /// <summary>
        /// Read afresh on each access; this class keeps no copy of the string between reads.
        /// </summary>
        internal static string AcknowledgementServiceNotFound {
            get {
                return ResourceManager.GetString("AcknowledgementServiceNotFound", resourceCulture);
            }
        }
        
        /// <summary>
        /// ActiveAlarmConditionAckedWithComment is a separate entry, not this text with a suffix
        /// appended.
        /// </summary>
        internal static string ActiveAlarmConditionAcked {
            get {
                return ResourceManager.GetString("ActiveAlarmConditionAcked", resourceCulture);
            }
        }
        
        /// <summary>
        /// Returned raw; any placeholders it holds are filled by the caller, not by this getter.
        /// </summary>
        internal static string ActiveAlarmConditionAckedWithComment {
            get {
                return ResourceManager.GetString("ActiveAlarmConditionAckedWithComment", resourceCulture);
            }
        }
        
        /// <summary>
        /// The value depends on resourceCulture at the moment of the read, not at class load.
        /// </summary>
        internal static string ActiveAlarmsAlgorithmName {
            get {
                return ResourceManager.GetString("ActiveAlarmsAlgorithmName", resourceCulture);
            }
        }
        
        /// <summary>
        /// The key literal must match the resource entry exactly; renaming the property alone keeps
        /// the old key.
        /// </summary>
        internal static string ActiveAlarmsManagerNotFound {
            get {
                return ResourceManager.GetString("ActiveAlarmsManagerNotFound", resourceCulture);
            }
        }
        
        /// <summary>
        /// Distinct from AddDataSource and AddNewArgument; each has its own entry.
        /// </summary>
        internal static string AddConditionType {
            get {
                return ResourceManager.GetString("AddConditionType", resourceCulture);
            }
        }
        
        /// <summary>
        /// Goes through the shared ResourceManager, which is created on the first read of any key
        /// property.
        /// </summary>
        internal static string AddDataSource {
            get {
                return ResourceManager.GetString("AddDataSource", resourceCulture);
            }
        }
        
        /// <summary>
        /// A separate entry from ArgumentAdded, although both names start with an argument.
        /// </summary>
        internal static string AddNewArgument {
            get {
                return ResourceManager.GetString("AddNewArgument", resourceCulture);
            }
        }
        
        /// <summary>
        /// AddNewItem and NewItem are different keys and may hold different texts.
        /// </summary>
        internal static string AddNewItem {
            get {
                return ResourceManager.GetString("AddNewItem", resourceCulture);
            }
        }
        
        /// <summary>
        /// The underscores are part of the key literal, so the resource entry must be named with
        /// them too.
        /// </summary>
        internal static string Add_object_to_library {
            get {
                return ResourceManager.GetString("Add_object_to_library", resourceCulture);
            }
        }
        
        /// <summary>
        /// Distinct from MovingAnObject and ObjectAdded further down.
        /// </summary>
        internal static string AddingNewObject {
            get {
                return ResourceManager.GetString("AddingNewObject", resourceCulture);
            }
        }
        
        /// <summary>
        /// Internal like every property here, so only this assembly reads these texts directly
        /// through Strings.
        /// </summary>
        internal static string AlarmAcknowledgement {
            get {
                return ResourceManager.GetString("AlarmAcknowledgement", resourceCulture);
            }
        }
        
        /// <summary>
        /// AlarmCondition and PartCondition are separate entries.
        /// </summary>
        internal static string AlarmCondition {
            get {
                return ResourceManager.GetString("AlarmCondition", resourceCulture);
            }
        }
        
        /// <summary>
        /// Looked up with the same resourceCulture as its neighbours; a culture set on
        /// Strings.Culture applies here too.
        /// </summary>
        internal static string AlarmConditionAckedError {
            get {
                return ResourceManager.GetString("AlarmConditionAckedError", resourceCulture);
            }
        }
        
        /// <summary>
        /// As with every key here, the literal repeats the property name exactly; a key typed from
        /// memory with a lookalike character would miss this entry and return null.
        /// </summary>
        internal static string AlarmConditionTypeAckedMessageСhanged {
            get {
                return ResourceManager.GetString("AlarmConditionTypeAckedMessageСhanged", resourceCulture);
            }
        }
        
        /// <summary>
        /// Distinct from AlarmSubConditionTypeChanged, which belongs to the sub-condition keys.
        /// </summary>
        internal static string AlarmConditionTypeChanged {
            get {
                return ResourceManager.GetString("AlarmConditionTypeChanged", resourceCulture);
            }
        }
        
        /// <summary>
        /// Named in parallel with the Acked message key above, but a separate entry read the same
        /// way.
        /// </summary>
        internal static string AlarmConditionTypeNormalMessageСhanged {
            get {
                return ResourceManager.GetString("AlarmConditionTypeNormalMessageСhanged", resourceCulture);
            }
        }
        
        /// <summary>
        /// Distinct from SubConditionNotFound and from AlarmConditionTypes_cleared.
        /// </summary>
        internal static string AlarmConditionTypeNotFound {
            get {
                return ResourceManager.GetString("AlarmConditionTypeNotFound", resourceCulture);
            }
        }
        
        /// <summary>
        /// The mixed casing inside the key is part of the entry name and must match character for
        /// character.
        /// </summary>
        internal static string AlarmConditionType_SendEvents_changed {
            get {
                return ResourceManager.GetString("AlarmConditionType_SendEvents_changed", resourceCulture);
            }
        }
        
        /// <summary>
        /// Keys in the AlarmConditionType_ group share a prefix only; the table has no grouping,
        /// and each is looked up on its own.
        /// </summary>
        internal static string AlarmConditionType_ackedCategory_changed {
            get {
                return ResourceManager.GetString("AlarmConditionType_ackedCategory_changed", resourceCulture);
            }
        }
        
        /// <summary>
        /// A separate entry from the ackedCategory key above.
        /// </summary>
        internal static string AlarmConditionType_acknowledgeRequired_changed {
            get {
                return ResourceManager.GetString("AlarmConditionType_acknowledgeRequired_changed", resourceCulture);
            }
        }
        
        /// <summary>
        /// AlarmConditionType_added and AlarmConditionType_removed are independent entries;
        /// translating one does not cover the other.
        /// </summary>
        internal static string AlarmConditionType_added {
            get {
                return ResourceManager.GetString("AlarmConditionType_added", resourceCulture);
            }
        }
        
        /// <summary>
        /// Read with the current resourceCulture each time the property is touched.
        /// </summary>
        internal static string AlarmConditionType_comment_changed {
            get {
                return ResourceManager.GetString("AlarmConditionType_comment_changed", resourceCulture);
            }
        }
        
        /// <summary>
        /// AlarmConditionType_down and AlarmConditionType_up are two keys; neither text is derived
        /// from the other.
        /// </summary>
        internal static string AlarmConditionType_down {
            get {
                return ResourceManager.GetString("AlarmConditionType_down", resourceCulture);
            }
        }
        
        /// <summary>
        /// Its lowercase suffix is part of the key and must match the entry name exactly.
        /// </summary>
        internal static string AlarmConditionType_enabled_changed {
            get {
                return ResourceManager.GetString("AlarmConditionType_enabled_changed", resourceCulture);
            }
        }
        
        /// <summary>
        /// Distinct from AlarmSubConditionType_name_changed, which carries the same suffix under
        /// another prefix.
        /// </summary>
        internal static string AlarmConditionType_name_changed {
            get {
                return ResourceManager.GetString("AlarmConditionType_name_changed", resourceCulture);
            }
        }
        
        /// <summary>
        /// Named in parallel with the ackedCategory key; both are looked up with the same
        /// resourceCulture.
        /// </summary>
        internal static string AlarmConditionType_normalCategory_changed {
            get {
                return ResourceManager.GetString("AlarmConditionType_normalCategory_changed", resourceCulture);
            }
        }
        
        /// <summary>
        /// Null if the entry is absent from every fallback culture, like every key here.
        /// </summary>
        internal static string AlarmConditionType_removed {
            get {
                return ResourceManager.GetString("AlarmConditionType_removed", resourceCulture);
            }
        }
        
        /// <summary>
        /// The camel-cased part inside the suffix is part of the literal and must match.
        /// </summary>
        internal static string AlarmConditionType_sourceAttribute_changed {
            get {
                return ResourceManager.GetString("AlarmConditionType_sourceAttribute_changed", resourceCulture);
            }
        }
        
        /// <summary>
        /// A separate entry read the same way as AlarmConditionType_down.
        /// </summary>
        internal static string AlarmConditionType_up {
            get {
                return ResourceManager.GetString("AlarmConditionType_up", resourceCulture);
            }
        }
        
        /// <summary>
        /// The plural Types in the key keeps it apart from the AlarmConditionType_ entries.
        /// </summary>
        internal static string AlarmConditionTypes_cleared {
            get {
                return ResourceManager.GetString("AlarmConditionTypes_cleared", resourceCulture);
            }
        }
        
        /// <summary>
        /// Distinct from AlarmConditionTypeChanged, despite the shared ending.
        /// </summary>
        internal static string AlarmSubConditionTypeChanged {
            get {
                return ResourceManager.GetString("AlarmSubConditionTypeChanged", resourceCulture);
            }
        }
        
        /// <summary>
        /// The AlarmSubConditionType_ keys mirror several AlarmConditionType_ suffixes but live as
        /// separate entries.
        /// </summary>
        internal static string AlarmSubConditionType_added {
            get {
                return ResourceManager.GetString("AlarmSubConditionType_added", resourceCulture);
            }
        }
        
        /// <summary>
        /// AlarmSubConditionType_down and AlarmSubConditionType_up are two keys, each with its own
        /// text.
        /// </summary>
        internal static string AlarmSubConditionType_down {
            get {
                return ResourceManager.GetString("AlarmSubConditionType_down", resourceCulture);
            }
        }
        
        /// <summary>
        /// Distinct from AlarmConditionType_name_changed.
        /// </summary>
        internal static string AlarmSubConditionType_name_changed {
            get {
                return ResourceManager.GetString("AlarmSubConditionType_name_changed", resourceCulture);
            }
        }
        
        /// <summary>
        /// A separate entry from AlarmSubConditionType_added.
        /// </summary>
        internal static string AlarmSubConditionType_removed {
            get {
                return ResourceManager.GetString("AlarmSubConditionType_removed", resourceCulture);
            }
        }
        
        /// <summary>
        /// Read through the same ResourceManager as every other key, so Strings.Culture applies
        /// here too.
        /// </summary>
        internal static string AlarmSubConditionType_severity_changed {
            get {
                return ResourceManager.GetString("AlarmSubConditionType_severity_changed", resourceCulture);
            }
        }
        
        /// <summary>
        /// A separate entry read the same way as AlarmSubConditionType_down.
        /// </summary>
        internal static string AlarmSubConditionType_up {
            get {
                return ResourceManager.GetString("AlarmSubConditionType_up", resourceCulture);
            }
        }
        
        /// <summary>
        /// Counterpart of AlarmConditionTypes_cleared under the sub-condition prefix, stored as its
        /// own entry.
        /// </summary>
        internal static string AlarmSubConditionTypes_cleared {
            get {
                return ResourceManager.GetString("AlarmSubConditionTypes_cleared", resourceCulture);
            }
        }
        
        /// <summary>
        /// The key is fixed by the literal; the wording of the resource value may differ from it.
        /// </summary>
        internal static string AnotherUserHasBeenLogined {
            get {
                return ResourceManager.GetString("AnotherUserHasBeenLogined", resourceCulture);
            }
        }
        
        /// <summary>
        /// Distinct from ObjectRebinding, ObjectsRebinding and the Rebinding keys further on.
        /// </summary>
        internal static string ApplyRebindingTags {
            get {
                return ResourceManager.GetString("ApplyRebindingTags", resourceCulture);
            }
        }
        
        /// <summary>
        /// The singular Argument and the plural Arguments below are separate entries.
        /// </summary>
        internal static string Argument {
            get {
                return ResourceManager.GetString("Argument", resourceCulture);
            }
        }
        
        /// <summary>
        /// A separate entry from ArgumentChanged and ArgumentsRemoved.
        /// </summary>
        internal static string ArgumentAdded {
            get {
                return ResourceManager.GetString("ArgumentAdded", resourceCulture);
            }
        }
        
        /// <summary>
        /// Looked up fresh on each read, so a change of Strings.Culture shows on the next access.
        /// </summary>
        internal static string ArgumentChanged {
            get {
                return ResourceManager.GetString("ArgumentChanged", resourceCulture);
            }
        }
        
        /// <summary>
        /// ArgumentEmpty, ArgumentNull and ArgumentOutOfRange are three separate keys.
        /// </summary>
        internal static string ArgumentEmpty {
            get {
                return ResourceManager.GetString("ArgumentEmpty", resourceCulture);
            }
        }
        
        /// <summary>
        /// Distinct from ArgumentMismatchExpectedType just below.
        /// </summary>
        internal static string ArgumentInvalidType {
            get {
                return ResourceManager.GetString("ArgumentInvalidType", resourceCulture);
            }
        }
        
        /// <summary>
        /// A separate entry; it shares only the Argument prefix with its neighbours.
        /// </summary>
        internal static string ArgumentMismatchExpectedType {
            get {
                return ResourceManager.GetString("ArgumentMismatchExpectedType", resourceCulture);
            }
        }
        
        /// <summary>
        /// Distinct from Argument_must_have_TagDescriptor_type, which spells its key with
        /// underscores.
        /// </summary>
        internal static string ArgumentMustBeTagDescriptor {
            get {
                return ResourceManager.GetString("ArgumentMustBeTagDescriptor", resourceCulture);
            }
        }
        
        /// <summary>
        /// Null is also what this getter returns if the key is absent, whatever the entry's own
        /// text.
        /// </summary>
        internal static string ArgumentNull {
            get {
                return ResourceManager.GetString("ArgumentNull", resourceCulture);
            }
        }
        
        /// <summary>
        /// A separate entry from ArgumentNull and ArgumentEmpty.
        /// </summary>
        internal static string ArgumentOutOfRange {
            get {
                return ResourceManager.GetString("ArgumentOutOfRange", resourceCulture);
            }
        }
        
        /// <summary>
        /// Shares the Reusing ending with PresentationDataSourceReusing but is its own entry.
        /// </summary>
        internal static string ArgumentReusing {
            get {
                return ResourceManager.GetString("ArgumentReusing", resourceCulture);
            }
        }
        
        /// <summary>
        /// The Argument_must_be_ keys differ only after the prefix; each needs its own entry in
        /// every culture table that should translate it.
        /// </summary>
        internal static string Argument_must_be_ObjectTreeNode {
            get {
                return ResourceManager.GetString("Argument_must_be_ObjectTreeNode", resourceCulture);
            }
        }
        
        /// <summary>
        /// A separate entry from Argument_must_be_ObjectTreeNode.
        /// </summary>
        internal static string Argument_must_be_TagDescriptorTypeTreeNode {
            get {
                return ResourceManager.GetString("Argument_must_be_TagDescriptorTypeTreeNode", resourceCulture);
            }
        }
        
        /// <summary>
        /// Shortest of the Argument_must_be_ keys, still a separate entry with its own text.
        /// </summary>
        internal static string Argument_must_be_type {
            get {
                return ResourceManager.GetString("Argument_must_be_type", resourceCulture);
            }
        }
        
        /// <summary>
        /// Uses _have_ where its neighbours use _be_; the literal decides which entry is read.
        /// </summary>
        internal static string Argument_must_have_TagDescriptor_type {
            get {
                return ResourceManager.GetString("Argument_must_have_TagDescriptor_type", resourceCulture);
            }
        }
        
        /// <summary>
        /// The plural entry; the singular Argument above is looked up separately.
        /// </summary>
        internal static string Arguments {
            get {
                return ResourceManager.GetString("Arguments", resourceCulture);
            }
        }
        
        /// <summary>
        /// A separate entry from the Argument keys above.
        /// </summary>
        internal static string ArgumentsGroupChangeBinding {
            get {
                return ResourceManager.GetString("ArgumentsGroupChangeBinding", resourceCulture);
            }
        }
        
        /// <summary>
        /// Plural in the key, unlike ArgumentAdded and ArgumentChanged.
        /// </summary>
        internal static string ArgumentsRemoved {
            get {
                return ResourceManager.GetString("ArgumentsRemoved", resourceCulture);
            }
        }
        
        /// <summary>
        /// Looked up with the current resourceCulture each time.
        /// </summary>
        internal static string AttentionText {
            get {
                return ResourceManager.GetString("AttentionText", resourceCulture);
            }
        }
        
        /// <summary>
        /// The singular Attribute and the plural Attributes below are separate entries.
        /// </summary>
        internal static string Attribute {
            get {
                return ResourceManager.GetString("Attribute", resourceCulture);
            }
        }
        
        /// <summary>
        /// The AttributeDescriptor_ keys each name their own entry; the shared prefix means nothing
        /// to ResourceManager.
        /// </summary>
        internal static string AttributeDescriptor_added {
            get {
                return ResourceManager.GetString("AttributeDescriptor_added", resourceCulture);
            }
        }
        
        /// <summary>
        /// A separate entry from AttributeDescriptor_added.
        /// </summary>
        internal static string AttributeDescriptor_changed {
            get {
                return ResourceManager.GetString("AttributeDescriptor_changed", resourceCulture);
            }
        }
        
        /// <summary>
        /// AttributeDescriptor_down and AttributeDescriptor_up are two keys with their own texts.
        /// </summary>
        internal static string AttributeDescriptor_down {
            get {
                return ResourceManager.GetString("AttributeDescriptor_down", resourceCulture);
            }
        }
        
        /// <summary>
        /// Independent of AttributeDescriptor_added; each must exist for its text to appear.
        /// </summary>
        internal static string AttributeDescriptor_removed {
            get {
                return ResourceManager.GetString("AttributeDescriptor_removed", resourceCulture);
            }
        }
        
        /// <summary>
        /// A separate entry read the same way as AttributeDescriptor_down.
        /// </summary>
        internal static string AttributeDescriptor_up {
            get {
                return ResourceManager.GetString("AttributeDescriptor_up", resourceCulture);
            }
        }
        
        /// <summary>
        /// The plural Descriptors sets this key apart from the singular AttributeDescriptor_ keys.
        /// </summary>
        internal static string AttributeDescriptors_cleared {
            get {
                return ResourceManager.GetString("AttributeDescriptors_cleared", resourceCulture);
            }
        }
        
        /// <summary>
        /// AttributeFoundInPath and AttributeNotFoundInPath are separate entries.
        /// </summary>
        internal static string AttributeFoundInPath {
            get {
                return ResourceManager.GetString("AttributeFoundInPath", resourceCulture);
            }
        }
        
        /// <summary>
        /// A separate entry from AttributeDescriptor_changed.
        /// </summary>
        internal static string AttributeNamesChanged {
            get {
                return ResourceManager.GetString("AttributeNamesChanged", resourceCulture);
            }
        }
        
        /// <summary>
        /// AttributeNotFound and NotFoundAttribute further on are different keys, so they can carry
        /// different texts.
        /// </summary>
        internal static string AttributeNotFound {
            get {
                return ResourceManager.GetString("AttributeNotFound", resourceCulture);
            }
        }
        
        /// <summary>
        /// Distinct from Tag_not_found_in_path, which has its own entry.
        /// </summary>
        internal static string AttributeNotFoundInPath {
            get {
                return ResourceManager.GetString("AttributeNotFoundInPath", resourceCulture);
            }
        }
        
        /// <summary>
        /// The plural entry; the singular Attribute above is looked up separately.
        /// </summary>
        internal static string Attributes {
            get {
                return ResourceManager.GetString("Attributes", resourceCulture);
            }
        }
        
        /// <summary>
        /// Read fresh on each access like every property here.
        /// </summary>
        internal static string AttributesFilling {
            get {
                return ResourceManager.GetString("AttributesFilling", resourceCulture);
            }
        }
        
        /// <summary>
        /// The singular CreatingLibNotification and the plural CreatingLibNotifications are both
        /// separate keys in the table.
        /// </summary>
        internal static string CreatingLibNotification {
            get {
                return ResourceManager.GetString("CreatingLibNotification", resourceCulture);
            }
        }
        
        /// <summary>
        /// A separate entry from CreatingLibNotification above.
        /// </summary>
        internal static string CreatingLibNotifications {
            get {
                return ResourceManager.GetString("CreatingLibNotifications", resourceCulture);
            }
        }
        
        /// <summary>
        /// Extends the CreatingLibNotifications key but is a separate entry, not a concatenation.
        /// </summary>
        internal static string CreatingLibNotificationsErrorBadTemplate {
            get {
                return ResourceManager.GetString("CreatingLibNotificationsErrorBadTemplate", resourceCulture);
            }
        }
        
        /// <summary>
        /// Looked up with the current resourceCulture each time.
        /// </summary>
        internal static string DefaultSortFilterSettings {
            get {
                return ResourceManager.GetString("DefaultSortFilterSettings", resourceCulture);
            }
        }
        
        /// <summary>
        /// A separate entry from TagName and Tags.
        /// </summary>
        internal static string DefaultTagTypeName {
            get {
                return ResourceManager.GetString("DefaultTagTypeName", resourceCulture);
            }
        }
        
        /// <summary>
        /// The EventCategory keys are independent entries looked up by exact name.
        /// </summary>
        internal static string EventCategoryAvar {
            get {
                return ResourceManager.GetString("EventCategoryAvar", resourceCulture);
            }
        }
        
        /// <summary>
        /// A separate entry from the other EventCategory keys.
        /// </summary>
        internal static string EventCategoryDiscrete {
            get {
                return ResourceManager.GetString("EventCategoryDiscrete", resourceCulture);
            }
        }
        
        /// <summary>
        /// EventCategoryHighLimit and EventCategoryLowLimit are two keys with separate texts.
        /// </summary>
        internal static string EventCategoryHighLimit {
            get {
                return ResourceManager.GetString("EventCategoryHighLimit", resourceCulture);
            }
        }
        
        /// <summary>
        /// A separate entry read the same way as EventCategoryHighLimit.
        /// </summary>
        internal static string EventCategoryLowLimit {
            get {
                return ResourceManager.GetString("EventCategoryLowLimit", resourceCulture);
            }
        }
        
        /// <summary>
        /// Another independent EventCategory entry.
        /// </summary>
        internal static string EventCategoryPlan {
            get {
                return ResourceManager.GetString("EventCategoryPlan", resourceCulture);
            }
        }
        
        /// <summary>
        /// The last of the EventCategory keys, again a separate entry.
        /// </summary>
        internal static string EventCategoryViolation {
            get {
                return ResourceManager.GetString("EventCategoryViolation", resourceCulture);
            }
        }
        
        /// <summary>
        /// EventMessageAcked and EventMessageNormal are two entries.
        /// </summary>
        internal static string EventMessageAcked {
            get {
                return ResourceManager.GetString("EventMessageAcked", resourceCulture);
            }
        }
        
        /// <summary>
        /// A separate entry from EventMessageAcked.
        /// </summary>
        internal static string EventMessageNormal {
            get {
                return ResourceManager.GetString("EventMessageNormal", resourceCulture);
            }
        }
        
        /// <summary>
        /// Raw text; if it holds placeholders, the caller supplies the values.
        /// </summary>
        internal static string InvalidVersion {
            get {
                return ResourceManager.GetString("InvalidVersion", resourceCulture);
            }
        }
        
        /// <summary>
        /// IsNotPen and IsPen are separate keys; neither text is built by negating the other.
        /// </summary>
        internal static string IsNotPen {
            get {
                return ResourceManager.GetString("IsNotPen", resourceCulture);
            }
        }
        
        /// <summary>
        /// A separate entry from IsNotPen.
        /// </summary>
        internal static string IsPen {
            get {
                return ResourceManager.GetString("IsPen", resourceCulture);
            }
        }
        
        /// <summary>
        /// A separate entry from IsReservationSupportChanged.
        /// </summary>
        internal static string IsRemoteAccessEnabledChanged {
            get {
                return ResourceManager.GetString("IsRemoteAccessEnabledChanged", resourceCulture);
            }
        }
        
        /// <summary>
        /// Looked up fresh on each read, so a change of Strings.Culture shows on the next access.
        /// </summary>
        internal static string IsReservationSupportChanged {
            get {
                return ResourceManager.GetString("IsReservationSupportChanged", resourceCulture);
            }
        }
        
        /// <summary>
        /// The underscores are part of the key literal.
        /// </summary>
        internal static string Item_cannot_remove {
            get {
                return ResourceManager.GetString("Item_cannot_remove", resourceCulture);
            }
        }
        
        /// <summary>
        /// LAttributeName and LLAttributeName differ by one letter in the key; each must be spelled
        /// exactly as written here.
        /// </summary>
        internal static string LAttributeName {
            get {
                return ResourceManager.GetString("LAttributeName", resourceCulture);
            }
        }
        
        /// <summary>
        /// Name and UserName keys come in pairs, each pair being two separate entries.
        /// </summary>
        internal static string LAttributeUserName {
            get {
                return ResourceManager.GetString("LAttributeUserName", resourceCulture);
            }
        }
        
        /// <summary>
        /// A separate entry from LAttributeName.
        /// </summary>
        internal static string LLAttributeName {
            get {
                return ResourceManager.GetString("LLAttributeName", resourceCulture);
            }
        }
        
        /// <summary>
        /// A separate entry from LAttributeUserName.
        /// </summary>
        internal static string LLAttributeUserName {
            get {
                return ResourceManager.GetString("LLAttributeUserName", resourceCulture);
            }
        }
        
        /// <summary>
        /// Looked up with the current resourceCulture each time.
        /// </summary>
        internal static string LabelColumn {
            get {
                return ResourceManager.GetString("LabelColumn", resourceCulture);
            }
        }
        
        /// <summary>
        /// LastLoginUser, LoginUser and LogoffUser are three separate entries.
        /// </summary>
        internal static string LastLoginUser {
            get {
                return ResourceManager.GetString("LastLoginUser", resourceCulture);
            }
        }
        
        /// <summary>
        /// Librarian and NotLibrarian are separate keys.
        /// </summary>
        internal static string Librarian {
            get {
                return ResourceManager.GetString("Librarian", resourceCulture);
            }
        }
        
        /// <summary>
        /// A separate entry from the other Library keys.
        /// </summary>
        internal static string LibraryPartSelfLocatorForbidden {
            get {
                return ResourceManager.GetString("LibraryPartSelfLocatorForbidden", resourceCulture);
            }
        }
        
        /// <summary>
        /// LibraryProjectPart and NormalProjectPart are separate entries.
        /// </summary>
        internal static string LibraryProjectPart {
            get {
                return ResourceManager.GetString("LibraryProjectPart", resourceCulture);
            }
        }
        
        /// <summary>
        /// Library_explorer and Project_explorer are two keys read the same way.
        /// </summary>
        internal static string Library_explorer {
            get {
                return ResourceManager.GetString("Library_explorer", resourceCulture);
            }
        }
        
        /// <summary>
        /// A separate entry from the NotSupported keys.
        /// </summary>
        internal static string Library_mode_not_supported {
            get {
                return ResourceManager.GetString("Library_mode_not_supported", resourceCulture);
            }
        }
        
        /// <summary>
        /// Distinct from TaggedObject_library_part_not_found.
        /// </summary>
        internal static string Library_part_not_found {
            get {
                return ResourceManager.GetString("Library_part_not_found", resourceCulture);
            }
        }
        
        /// <summary>
        /// A separate entry from Tag_is_read_only and NotSupported_ReadOnly.
        /// </summary>
        internal static string Library_read_only {
            get {
                return ResourceManager.GetString("Library_read_only", resourceCulture);
            }
        }
        
        /// <summary>
        /// The Link keys ending in SortingName are three separate entries.
        /// </summary>
        internal static string LinkIsValidSortingName {
            get {
                return ResourceManager.GetString("LinkIsValidSortingName", resourceCulture);
            }
        }
        
        /// <summary>
        /// A separate entry from LinkIsValidSortingName.
        /// </summary>
        internal static string LinkPathSortingName {
            get {
                return ResourceManager.GetString("LinkPathSortingName", resourceCulture);
            }
        }
        
        /// <summary>
        /// A separate entry read the same way as its two neighbours.
        /// </summary>
        internal static string LinkSignedSortingName {
            get {
                return ResourceManager.GetString("LinkSignedSortingName", resourceCulture);
            }
        }
        
        /// <summary>
        /// LockUnlockCopy and LockUnlockCopyDesc are two keys; the Desc text is not derived from
        /// the first.
        /// </summary>
        internal static string LockUnlockCopy {
            get {
                return ResourceManager.GetString("LockUnlockCopy", resourceCulture);
            }
        }
        
        /// <summary>
        /// A separate lookup from LockUnlockCopy.
        /// </summary>
        internal static string LockUnlockCopyDesc {
            get {
                return ResourceManager.GetString("LockUnlockCopyDesc", resourceCulture);
            }
        }
        
        /// <summary>
        /// Lock_by_password and Lock_by_password_desc, with underscores, are separate from the
        /// LockUnlockCopy pair.
        /// </summary>
        internal static string Lock_by_password {
            get {
                return ResourceManager.GetString("Lock_by_password", resourceCulture);
            }
        }
        
        /// <summary>
        /// A separate lookup from Lock_by_password.
        /// </summary>
        internal static string Lock_by_password_desc {
            get {
                return ResourceManager.GetString("Lock_by_password_desc", resourceCulture);
            }
        }
        
        /// <summary>
        /// A separate entry from LoginServiceNotFound.
        /// </summary>
        internal static string LoginDisabled {
            get {
                return ResourceManager.GetString("LoginDisabled", resourceCulture);
            }
        }
        
        /// <summary>
        /// Distinct from AcknowledgementServiceNotFound and the other keys ending in NotFound; each
        /// has its own text.
        /// </summary>
        internal static string LoginServiceNotFound {
            get {
                return ResourceManager.GetString("LoginServiceNotFound", resourceCulture);
            }
        }
        
        /// <summary>
        /// A separate entry from LastLoginUser.
        /// </summary>
        internal static string LoginUser {
            get {
                return ResourceManager.GetString("LoginUser", resourceCulture);
            }
        }
        
        /// <summary>
        /// A separate entry from LoginUser.
        /// </summary>
        internal static string LogoffUser {
            get {
                return ResourceManager.GetString("LogoffUser", resourceCulture);
            }
        }
        
        /// <summary>
        /// A separate entry from LowDeviationSubCondition and LowLevelSubCondition.
        /// </summary>
        internal static string LowChangeRateSubCondition {
            get {
                return ResourceManager.GetString("LowChangeRateSubCondition", resourceCulture);
            }
        }
        
        /// <summary>
        /// LowChangeRateValueAttributeName and LowChangeRateValueAttributeUserName are two separate
        /// entries.
        /// </summary>
        internal static string LowChangeRateValueAttributeName {
            get {
                return ResourceManager.GetString("LowChangeRateValueAttributeName", resourceCulture);
            }
        }
        
        /// <summary>
        /// A separate lookup from the Name key above it.
        /// </summary>
        internal static string LowChangeRateValueAttributeUserName {
            get {
                return ResourceManager.GetString("LowChangeRateValueAttributeUserName", resourceCulture);
            }
        }
        
        /// <summary>
        /// Spelled Deviation in the key, unlike the Diviation keys just below.
        /// </summary>
        internal static string LowDeviationSubCondition {
            get {
                return ResourceManager.GetString("LowDeviationSubCondition", resourceCulture);
            }
        }
        
        /// <summary>
        /// The key is spelled Diviation here while LowDeviationSubCondition uses Deviation; lookups
        /// must use each literal as written.
        /// </summary>
        internal static string LowDiviationAttributeName {
            get {
                return ResourceManager.GetString("LowDiviationAttributeName", resourceCulture);
            }
        }
        
        /// <summary>
        /// Also spelled Diviation; a key spelled otherwise would not reach this entry.
        /// </summary>
        internal static string LowDiviationAttributeUserName {
            get {
                return ResourceManager.GetString("LowDiviationAttributeUserName", resourceCulture);
            }
        }
        
        /// <summary>
        /// LowLevelSubCondition and LowLowLevelSubCondition are separate keys.
        /// </summary>
        internal static string LowLevelSubCondition {
            get {
                return ResourceManager.GetString("LowLevelSubCondition", resourceCulture);
            }
        }
        
        /// <summary>
        /// A separate entry from LowLevelSubCondition.
        /// </summary>
        internal static string LowLowLevelSubCondition {
            get {
                return ResourceManager.GetString("LowLowLevelSubCondition", resourceCulture);
            }
        }
        
        /// <summary>
        /// LowerLimitHighDeviation and LowerLimitLowDeviation are separate keys.
        /// </summary>
        internal static string LowerLimitHighDeviation {
            get {
                return ResourceManager.GetString("LowerLimitHighDeviation", resourceCulture);
            }
        }
        
        /// <summary>
        /// A separate entry from LowerLimitHighDeviation.
        /// </summary>
        internal static string LowerLimitLowDeviation {
            get {
                return ResourceManager.GetString("LowerLimitLowDeviation", resourceCulture);
            }
        }
        
        /// <summary>
        /// Make_library and Make_library_desc are two entries.
        /// </summary>
        internal static string Make_library {
            get {
                return ResourceManager.GetString("Make_library", resourceCulture);
            }
        }
        
        /// <summary>
        /// A separate lookup from Make_library.
        /// </summary>
        internal static string Make_library_desc {
            get {
                return ResourceManager.GetString("Make_library_desc", resourceCulture);
            }
        }
        
        /// <summary>
        /// Looked up with the current resourceCulture each time.
        /// </summary>
        internal static string MasterServerNoConnected {
            get {
                return ResourceManager.GetString("MasterServerNoConnected", resourceCulture);
            }
        }
        
        /// <summary>
        /// Raw text; if it holds placeholders, the caller supplies the values.
        /// </summary>
        internal static string MaximumAllowedFeatures {
            get {
                return ResourceManager.GetString("MaximumAllowedFeatures", resourceCulture);
            }
        }
        
        /// <summary>
        /// Distinct from PortChanged.
        /// </summary>
        internal static string MonitoringPortChanged {
            get {
                return ResourceManager.GetString("MonitoringPortChanged", resourceCulture);
            }
        }
        
        /// <summary>
        /// MoveDown and MoveUp are separate entries, independent of the _down and _up keys of other
        /// groups.
        /// </summary>
        internal static string MoveDown {
            get {
                return ResourceManager.GetString("MoveDown", resourceCulture);
            }
        }
        
        /// <summary>
        /// A separate entry from MoveDown.
        /// </summary>
        internal static string MoveUp {
            get {
                return ResourceManager.GetString("MoveUp", resourceCulture);
            }
        }
        
        /// <summary>
        /// Distinct from ObjectMoved and TagMoved.
        /// </summary>
        internal static string MovingAnObject {
            get {
                return ResourceManager.GetString("MovingAnObject", resourceCulture);
            }
        }
        
        /// <summary>
        /// Looked up fresh on each read.
        /// </summary>
        internal static string MustSaveObjectBeforeReload {
            get {
                return ResourceManager.GetString("MustSaveObjectBeforeReload", resourceCulture);
            }
        }
        
        /// <summary>
        /// A two-letter key, looked up case-sensitively.
        /// </summary>
        internal static string NA {
            get {
                return ResourceManager.GetString("NA", resourceCulture);
            }
        }
        
        /// <summary>
        /// Inside Strings the simple name Name means this property, so code in this class must
        /// qualify any other Name it wants.
        /// </summary>
        internal static string Name {
            get {
                return ResourceManager.GetString("Name", resourceCulture);
            }
        }
        
        /// <summary>
        /// NameAlreadyExists, NameExists and NameExistInCollection are three distinct keys.
        /// </summary>
        internal static string NameAlreadyExists {
            get {
                return ResourceManager.GetString("NameAlreadyExists", resourceCulture);
            }
        }
        
        /// <summary>
        /// NameCanNotBeEmpty, NameEmpty and NameIsEmpty are three distinct keys that may hold
        /// different texts.
        /// </summary>
        internal static string NameCanNotBeEmpty {
            get {
                return ResourceManager.GetString("NameCanNotBeEmpty", resourceCulture);
            }
        }
        
        /// <summary>
        /// A separate entry from NameIsEmpty.
        /// </summary>
        internal static string NameEmpty {
            get {
                return ResourceManager.GetString("NameEmpty", resourceCulture);
            }
        }
        
        /// <summary>
        /// A separate entry from NameExists.
        /// </summary>
        internal static string NameExistInCollection {
            get {
                return ResourceManager.GetString("NameExistInCollection", resourceCulture);
            }
        }
        
        /// <summary>
        /// A separate entry from NameAlreadyExists.
        /// </summary>
        internal static string NameExists {
            get {
                return ResourceManager.GetString("NameExists", resourceCulture);
            }
        }
        
        /// <summary>
        /// NameHasInvalidSymbolsOrPresent is a separate entry, not this text joined with another.
        /// </summary>
        internal static string NameHasInvalidSymbols {
            get {
                return ResourceManager.GetString("NameHasInvalidSymbols", resourceCulture);
            }
        }
        
        /// <summary>
        /// A separate lookup from NameHasInvalidSymbols.
        /// </summary>
        internal static string NameHasInvalidSymbolsOrPresent {
            get {
                return ResourceManager.GetString("NameHasInvalidSymbolsOrPresent", resourceCulture);
            }
        }
        
        /// <summary>
        /// A separate entry from NameEmpty and NameCanNotBeEmpty.
        /// </summary>
        internal static string NameIsEmpty {
            get {
                return ResourceManager.GetString("NameIsEmpty", resourceCulture);
            }
        }
        
        /// <summary>
        /// NameIsNotUnique and Name_not_unique are different keys despite their similar names.
        /// </summary>
        internal static string NameIsNotUnique {
            get {
                return ResourceManager.GetString("NameIsNotUnique", resourceCulture);
            }
        }
        
        /// <summary>
        /// A separate entry from the other sorting keys.
        /// </summary>
        internal static string NameSortingAction {
            get {
                return ResourceManager.GetString("NameSortingAction", resourceCulture);
            }
        }
        
        /// <summary>
        /// Looked up with the current resourceCulture each time.
        /// </summary>
        internal static string NameTooLong {
            get {
                return ResourceManager.GetString("NameTooLong", resourceCulture);
            }
        }
        
        /// <summary>
        /// Name_is_null is its own entry, separate from ArgumentNull.
        /// </summary>
        internal static string Name_is_null {
            get {
                return ResourceManager.GetString("Name_is_null", resourceCulture);
            }
        }
        
        /// <summary>
        /// A separate entry from NameIsNotUnique.
        /// </summary>
        internal static string Name_not_unique {
            get {
                return ResourceManager.GetString("Name_not_unique", resourceCulture);
            }
        }
        
        /// <summary>
        /// Raw text; if it holds placeholders, the caller supplies the values.
        /// </summary>
        internal static string NeededMexAddress {
            get {
                return ResourceManager.GetString("NeededMexAddress", resourceCulture);
            }
        }
        
        /// <summary>
        /// A separate entry from NoBinding and No_bind_assigned.
        /// </summary>
        internal static string NewBind {
            get {
                return ResourceManager.GetString("NewBind", resourceCulture);
            }
        }
        
        /// <summary>
        /// Wizard keys come as _category and _description or as Category and Description pairs; the
        /// casing of the suffix is part of each key.
        /// </summary>
        internal static string NewBlankProjectWizard_category {
            get {
                return ResourceManager.GetString("NewBlankProjectWizard_category", resourceCulture);
            }
        }
        
        /// <summary>
        /// A separate lookup from NewBlankProjectWizard_category.
        /// </summary>
        internal static string NewBlankProjectWizard_description {
            get {
                return ResourceManager.GetString("NewBlankProjectWizard_description", resourceCulture);
            }
        }
        
        /// <summary>
        /// This wizard pair uses Category without an underscore, so the key differs from the
        /// _category style.
        /// </summary>
        internal static string NewChangeRateConditionTypeWizardCategory {
            get {
                return ResourceManager.GetString("NewChangeRateConditionTypeWizardCategory", resourceCulture);
            }
        }
        
        /// <summary>
        /// A separate lookup from the Category key above.
        /// </summary>
        internal static string NewChangeRateConditionTypeWizardDescription {
            get {
                return ResourceManager.GetString("NewChangeRateConditionTypeWizardDescription", resourceCulture);
            }
        }
        
        /// <summary>
        /// Another Category and Description pair, each entry read on its own.
        /// </summary>
        internal static string NewDeviationConditionTypeWizardCategory {
            get {
                return ResourceManager.GetString("NewDeviationConditionTypeWizardCategory", resourceCulture);
            }
        }
        
        /// <summary>
        /// A separate lookup from NewDeviationConditionTypeWizardCategory.
        /// </summary>
        internal static string NewDeviationConditionTypeWizardDescription {
            get {
                return ResourceManager.GetString("NewDeviationConditionTypeWizardDescription", resourceCulture);
            }
        }
        
        /// <summary>
        /// Another Category and Description pair without underscores.
        /// </summary>
        internal static string NewDiscreteConditionTypeWizardCategory {
            get {
                return ResourceManager.GetString("NewDiscreteConditionTypeWizardCategory", resourceCulture);
            }
        }
        
        /// <summary>
        /// A separate lookup from NewDiscreteConditionTypeWizardCategory.
        /// </summary>
        internal static string NewDiscreteConditionTypeWizardDescription {
            get {
                return ResourceManager.GetString("NewDiscreteConditionTypeWizardDescription", resourceCulture);
            }
        }
        
        /// <summary>
        /// NewFolder and New_folder are two different keys; the underscore makes them distinct
        /// entries.
        /// </summary>
        internal static string NewFolder {
            get {
                return ResourceManager.GetString("NewFolder", resourceCulture);
            }
        }
        
        /// <summary>
        /// A separate entry from AddNewItem.
        /// </summary>
        internal static string NewItem {
            get {
                return ResourceManager.GetString("NewItem", resourceCulture);
            }
        }
        
        /// <summary>
        /// Another Category and Description pair without underscores.
        /// </summary>
        internal static string NewLevelConditionTypeWizardCategory {
            get {
                return ResourceManager.GetString("NewLevelConditionTypeWizardCategory", resourceCulture);
            }
        }
        
        /// <summary>
        /// A separate lookup from NewLevelConditionTypeWizardCategory.
        /// </summary>
        internal static string NewLevelConditionTypeWizardDescription {
            get {
                return ResourceManager.GetString("NewLevelConditionTypeWizardDescription", resourceCulture);
            }
        }
        
        /// <summary>
        /// Uses the _category style of suffix, not Category.
        /// </summary>
        internal static string NewLibraryProjectItemWizard_category {
            get {
                return ResourceManager.GetString("NewLibraryProjectItemWizard_category", resourceCulture);
            }
        }
        
        /// <summary>
        /// A separate lookup from NewLibraryProjectItemWizard_category.
        /// </summary>
        internal static string NewLibraryProjectItemWizard_description {
            get {
                return ResourceManager.GetString("NewLibraryProjectItemWizard_description", resourceCulture);
            }
        }
        
        /// <summary>
        /// The Email, SMS and Sound wizards each have their own category and description entries.
        /// </summary>
        internal static string NewNotificationEmailWizard_category {
            get {
                return ResourceManager.GetString("NewNotificationEmailWizard_category", resourceCulture);
            }
        }
        
        /// <summary>
        /// A separate lookup from NewNotificationEmailWizard_category.
        /// </summary>
        internal static string NewNotificationEmailWizard_description {
            get {
                return ResourceManager.GetString("NewNotificationEmailWizard_description", resourceCulture);
            }
        }
        
        /// <summary>
        /// The SMS wizard keys are separate from the Email wizard keys.
        /// </summary>
        internal static string NewNotificationSMSWizard_category {
            get {
                return ResourceManager.GetString("NewNotificationSMSWizard_category", resourceCulture);
            }
        }
        
        /// <summary>
        /// A separate lookup from NewNotificationSMSWizard_category.
        /// </summary>
        internal static string NewNotificationSMSWizard_description {
            get {
                return ResourceManager.GetString("NewNotificationSMSWizard_description", resourceCulture);
            }
        }
        
        /// <summary>
        /// The Sound wizard keys are separate from the Email and SMS ones.
        /// </summary>
        internal static string NewNotificationSoundWizard_category {
            get {
                return ResourceManager.GetString("NewNotificationSoundWizard_category", resourceCulture);
            }
        }
        
        /// <summary>
        /// A separate lookup from NewNotificationSoundWizard_category.
        /// </summary>
        internal static string NewNotificationSoundWizard_description {
            get {
                return ResourceManager.GetString("NewNotificationSoundWizard_description", resourceCulture);
            }
        }
        
        /// <summary>
        /// NewScriptWizard_category differs from New_script; both can exist with different texts.
        /// </summary>
        internal static string NewScriptWizard_category {
            get {
                return ResourceManager.GetString("NewScriptWizard_category", resourceCulture);
            }
        }
        
        /// <summary>
        /// A separate lookup from NewScriptWizard_category.
        /// </summary>
        internal static string NewScriptWizard_description {
            get {
                return ResourceManager.GetString("NewScriptWizard_description", resourceCulture);
            }
        }
        
        /// <summary>
        /// Uses the _category style, like the other wizard keys written with underscores.
        /// </summary>
        internal static string NewSimpleProjectItemWizard_category {
            get {
                return ResourceManager.GetString("NewSimpleProjectItemWizard_category", resourceCulture);
            }
        }
        
        /// <summary>
        /// A separate lookup from NewSimpleProjectItemWizard_category.
        /// </summary>
        internal static string NewSimpleProjectItemWizard_description {
            get {
                return ResourceManager.GetString("NewSimpleProjectItemWizard_description", resourceCulture);
            }
        }
        
        /// <summary>
        /// A separate entry from New_tag and New_tag_desc.
        /// </summary>
        internal static string NewSimpleTagWizard_category {
            get {
                return ResourceManager.GetString("NewSimpleTagWizard_category", resourceCulture);
            }
        }
        
        /// <summary>
        /// A separate lookup from NewSimpleTagWizard_category.
        /// </summary>
        internal static string NewSimpleTagWizard_description {
            get {
                return ResourceManager.GetString("NewSimpleTagWizard_description", resourceCulture);
            }
        }
        
        /// <summary>
        /// Uses the Category style without an underscore.
        /// </summary>
        internal static string NewTaggedObjectWizardCategory {
            get {
                return ResourceManager.GetString("NewTaggedObjectWizardCategory", resourceCulture);
            }
        }
        
        /// <summary>
        /// A separate lookup from NewTaggedObjectWizardCategory.
        /// </summary>
        internal static string NewTaggedObjectWizardDescription {
            get {
                return ResourceManager.GetString("NewTaggedObjectWizardDescription", resourceCulture);
            }
        }
        
        /// <summary>
        /// Another Category and Description pair without underscores.
        /// </summary>
        internal static string NewUserConditionTypeWizardCategory {
            get {
                return ResourceManager.GetString("NewUserConditionTypeWizardCategory", resourceCulture);
            }
        }
        
        /// <summary>
        /// A separate lookup from NewUserConditionTypeWizardCategory.
        /// </summary>
        internal static string NewUserConditionTypeWizardDescription {
            get {
                return ResourceManager.GetString("NewUserConditionTypeWizardDescription", resourceCulture);
            }
        }
        
        /// <summary>
        /// New_folder pairs with New_folder_desc; both use underscores, unlike NewFolder.
        /// </summary>
        internal static string New_folder {
            get {
                return ResourceManager.GetString("New_folder", resourceCulture);
            }
        }
        
        /// <summary>
        /// The New_ keys each have a matching _desc key; the description is a separate lookup, not
        /// computed from the name.
        /// </summary>
        internal static string New_folder_desc {
            get {
                return ResourceManager.GetString("New_folder_desc", resourceCulture);
            }
        }
        
        /// <summary>
        /// A separate entry from NotificationAdded and Notification_added.
        /// </summary>
        internal static string New_notification {
            get {
                return ResourceManager.GetString("New_notification", resourceCulture);
            }
        }
        
        /// <summary>
        /// A separate lookup from New_notification.
        /// </summary>
        internal static string New_notification_desc {
            get {
                return ResourceManager.GetString("New_notification_desc", resourceCulture);
            }
        }
        
        /// <summary>
        /// A separate entry from AddingNewObject.
        /// </summary>
        internal static string New_object {
            get {
                return ResourceManager.GetString("New_object", resourceCulture);
            }
        }
        
        /// <summary>
        /// A separate lookup from New_object.
        /// </summary>
        internal static string New_object_desc {
            get {
                return ResourceManager.GetString("New_object_desc", resourceCulture);
            }
        }
        
        /// <summary>
        /// A separate entry from PresentationAdded.
        /// </summary>
        internal static string New_presentation {
            get {
                return ResourceManager.GetString("New_presentation", resourceCulture);
            }
        }
        
        /// <summary>
        /// A separate lookup from New_presentation.
        /// </summary>
        internal static string New_presentation_desc {
            get {
                return ResourceManager.GetString("New_presentation_desc", resourceCulture);
            }
        }
        
        /// <summary>
        /// A separate entry from the NewScriptWizard keys.
        /// </summary>
        internal static string New_script {
            get {
                return ResourceManager.GetString("New_script", resourceCulture);
            }
        }
        
        /// <summary>
        /// A separate lookup from New_script.
        /// </summary>
        internal static string New_script_desc {
            get {
                return ResourceManager.GetString("New_script_desc", resourceCulture);
            }
        }
        
        /// <summary>
        /// A separate entry from TagAdded and the NewSimpleTagWizard keys.
        /// </summary>
        internal static string New_tag {
            get {
                return ResourceManager.GetString("New_tag", resourceCulture);
            }
        }
        
        /// <summary>
        /// A separate lookup from New_tag.
        /// </summary>
        internal static string New_tag_desc {
            get {
                return ResourceManager.GetString("New_tag_desc", resourceCulture);
            }
        }
        
        /// <summary>
        /// A short key, looked up exactly as written.
        /// </summary>
        internal static string No {
            get {
                return ResourceManager.GetString("No", resourceCulture);
            }
        }
        
        /// <summary>
        /// A separate entry from NoBinding.
        /// </summary>
        internal static string NoBindersInLibrary {
            get {
                return ResourceManager.GetString("NoBindersInLibrary", resourceCulture);
            }
        }
        
        /// <summary>
        /// A separate entry from No_bind_assigned and NewBind.
        /// </summary>
        internal static string NoBinding {
            get {
                return ResourceManager.GetString("NoBinding", resourceCulture);
            }
        }
        
        /// <summary>
        /// Looked up with the current resourceCulture each time.
        /// </summary>
        internal static string NoEmailsForReport {
            get {
                return ResourceManager.GetString("NoEmailsForReport", resourceCulture);
            }
        }
        
        /// <summary>
        /// A separate entry from TagLocatorNotSet.
        /// </summary>
        internal static string NoLocatorAssigned {
            get {
                return ResourceManager.GetString("NoLocatorAssigned", resourceCulture);
            }
        }
        
        /// <summary>
        /// A separate entry from ParameterWithNamesNotFound.
        /// </summary>
        internal static string NoParametersInPresentation {
            get {
                return ResourceManager.GetString("NoParametersInPresentation", resourceCulture);
            }
        }
        
        /// <summary>
        /// Shares its wording with the TagRebindingTemplate keys but is its own entry.
        /// </summary>
        internal static string NoSelectedRebindingTemplate {
            get {
                return ResourceManager.GetString("NoSelectedRebindingTemplate", resourceCulture);
            }
        }
        
        /// <summary>
        /// No_attributes_selected and No_condition_selected are separate entries.
        /// </summary>
        internal static string No_attributes_selected {
            get {
                return ResourceManager.GetString("No_attributes_selected", resourceCulture);
            }
        }
        
        /// <summary>
        /// A separate entry from NoBinding.
        /// </summary>
        internal static string No_bind_assigned {
            get {
                return ResourceManager.GetString("No_bind_assigned", resourceCulture);
            }
        }
        
        /// <summary>
        /// A separate lookup from No_attributes_selected.
        /// </summary>
        internal static string No_condition_selected {
            get {
                return ResourceManager.GetString("No_condition_selected", resourceCulture);
            }
        }
        
        /// <summary>
        /// NodeIsEmpty and Node_not_in_tree are separate entries.
        /// </summary>
        internal static string NodeIsEmpty {
            get {
                return ResourceManager.GetString("NodeIsEmpty", resourceCulture);
            }
        }
        
        /// <summary>
        /// A separate entry from TaggedObject_not_in_tree_node.
        /// </summary>
        internal static string Node_not_in_tree {
            get {
                return ResourceManager.GetString("Node_not_in_tree", resourceCulture);
            }
        }
        
        /// <summary>
        /// A separate entry from LibraryProjectPart.
        /// </summary>
        internal static string NormalProjectPart {
            get {
                return ResourceManager.GetString("NormalProjectPart", resourceCulture);
            }
        }
        
        /// <summary>
        /// Raw text; if it holds placeholders, the caller supplies the values.
        /// </summary>
        internal static string NotChangingWorkingStatusTimeout {
            get {
                return ResourceManager.GetString("NotChangingWorkingStatusTimeout", resourceCulture);
            }
        }
        
        /// <summary>
        /// NotFoundAttribute, NotFoundAttributeInTag and its Description variant are three lookups.
        /// </summary>
        internal static string NotFoundAttribute {
            get {
                return ResourceManager.GetString("NotFoundAttribute", resourceCulture);
            }
        }
        
        /// <summary>
        /// A separate entry from NotFoundAttribute.
        /// </summary>
        internal static string NotFoundAttributeInTag {
            get {
                return ResourceManager.GetString("NotFoundAttributeInTag", resourceCulture);
            }
        }
        
        /// <summary>
        /// Extends the NotFoundAttributeInTag key but is a separate entry.
        /// </summary>
        internal static string NotFoundAttributeInTagDescription {
            get {
                return ResourceManager.GetString("NotFoundAttributeInTagDescription", resourceCulture);
            }
        }
        
        /// <summary>
        /// NotFoundColumnsForLabel and NotFoundColumnsWithThisDataType are separate entries.
        /// </summary>
        internal static string NotFoundColumnsForLabel {
            get {
                return ResourceManager.GetString("NotFoundColumnsForLabel", resourceCulture);
            }
        }
        
        /// <summary>
        /// A separate lookup from NotFoundColumnsForLabel.
        /// </summary>
        internal static string NotFoundColumnsWithThisDataType {
            get {
                return ResourceManager.GetString("NotFoundColumnsWithThisDataType", resourceCulture);
            }
        }
        
        /// <summary>
        /// NotFoundTag and TagNotFound are different keys; a caller using one does not see edits to
        /// the other.
        /// </summary>
        internal static string NotFoundTag {
            get {
                return ResourceManager.GetString("NotFoundTag", resourceCulture);
            }
        }
        
        /// <summary>
        /// A separate lookup from NotFoundTag.
        /// </summary>
        internal static string NotFoundTagDescription {
            get {
                return ResourceManager.GetString("NotFoundTagDescription", resourceCulture);
            }
        }
        
        /// <summary>
        /// Looked up fresh on each read.
        /// </summary>
        internal static string NotFreeSpaceOnDrive {
            get {
                return ResourceManager.GetString("NotFreeSpaceOnDrive", resourceCulture);
            }
        }
        
        /// <summary>
        /// A separate entry from Librarian.
        /// </summary>
        internal static string NotLibrarian {
            get {
                return ResourceManager.GetString("NotLibrarian", resourceCulture);
            }
        }
        
        /// <summary>
        /// Looked up with the current resourceCulture each time.
        /// </summary>
        internal static string NotNewArgumentsLocators {
            get {
                return ResourceManager.GetString("NotNewArgumentsLocators", resourceCulture);
            }
        }
        
        /// <summary>
        /// NotSetAvailableValueWithMultiValue has a _desc companion, read as its own entry.
        /// </summary>
        internal static string NotSetAvailableValueWithMultiValue {
            get {
                return ResourceManager.GetString("NotSetAvailableValueWithMultiValue", resourceCulture);
            }
        }
        
        /// <summary>
        /// A separate lookup from NotSetAvailableValueWithMultiValue.
        /// </summary>
        internal static string NotSetAvailableValueWithMultiValue_desc {
            get {
                return ResourceManager.GetString("NotSetAvailableValueWithMultiValue_desc", resourceCulture);
            }
        }
        
        /// <summary>
        /// A separate entry from NotSetAvailableValueWithMultiValue.
        /// </summary>
        internal static string NotSetDefaultValueWithMultiValue {
            get {
                return ResourceManager.GetString("NotSetDefaultValueWithMultiValue", resourceCulture);
            }
        }
        
        /// <summary>
        /// NotSupported, NotSupportedInRemoteMode, NotSupported_ReadOnly, NotSupported_RuntimeMode,
        /// Not_supported and Operation_not_supported are six separate entries.
        /// </summary>
        internal static string NotSupported {
            get {
                return ResourceManager.GetString("NotSupported", resourceCulture);
            }
        }
        
        /// <summary>
        /// A separate entry from NotSupported.
        /// </summary>
        internal static string NotSupportedInRemoteMode {
            get {
                return ResourceManager.GetString("NotSupportedInRemoteMode", resourceCulture);
            }
        }
        
        /// <summary>
        /// A separate entry from Library_read_only.
        /// </summary>
        internal static string NotSupported_ReadOnly {
            get {
                return ResourceManager.GetString("NotSupported_ReadOnly", resourceCulture);
            }
        }
        
        /// <summary>
        /// A separate entry from NotSupported.
        /// </summary>
        internal static string NotSupported_RuntimeMode {
            get {
                return ResourceManager.GetString("NotSupported_RuntimeMode", resourceCulture);
            }
        }
        
        /// <summary>
        /// Differs from NotSupported only by an underscore and casing, yet it is a separate entry.
        /// </summary>
        internal static string Not_supported {
            get {
                return ResourceManager.GetString("Not_supported", resourceCulture);
            }
        }
        
        /// <summary>
        /// NotificationAdded and Notification_added are two different keys.
        /// </summary>
        internal static string NotificationAdded {
            get {
                return ResourceManager.GetString("NotificationAdded", resourceCulture);
            }
        }
        
        /// <summary>
        /// A separate entry from NotificationEmail_EmailBody_Changed.
        /// </summary>
        internal static string NotificationEmailBody {
            get {
                return ResourceManager.GetString("NotificationEmailBody", resourceCulture);
            }
        }
        
        /// <summary>
        /// The singular EmailAddress and the plural EmailAddresses are separate entries.
        /// </summary>
        internal static string NotificationEmailEmailAddress {
            get {
                return ResourceManager.GetString("NotificationEmailEmailAddress", resourceCulture);
            }
        }
        
        /// <summary>
        /// A separate lookup from NotificationEmailEmailAddress.
        /// </summary>
        internal static string NotificationEmailEmailAddresses {
            get {
                return ResourceManager.GetString("NotificationEmailEmailAddresses", resourceCulture);
            }
        }
        
        /// <summary>
        /// A separate entry from NotificationEmailSubject.
        /// </summary>
        internal static string NotificationEmailLetterName {
            get {
                return ResourceManager.GetString("NotificationEmailLetterName", resourceCulture);
            }
        }
        
        /// <summary>
        /// A separate entry from NotificationEmail_EmailSubject_Changed.
        /// </summary>
        internal static string NotificationEmailSubject {
            get {
                return ResourceManager.GetString("NotificationEmailSubject", resourceCulture);
            }
        }
        
        /// <summary>
        /// The NotificationEmail_ keys end in a capitalised Changed, unlike the _changed keys
        /// elsewhere, and the difference matters to the lookup.
        /// </summary>
        internal static string NotificationEmail_AddMessageToEventLog_Changed {
            get {
                return ResourceManager.GetString("NotificationEmail_AddMessageToEventLog_Changed", resourceCulture);
            }
        }
        
        /// <summary>
        /// A separate entry from NotificationEmailEmailAddresses.
        /// </summary>
        internal static string NotificationEmail_EmailAddresses_Changed {
            get {
                return ResourceManager.GetString("NotificationEmail_EmailAddresses_Changed", resourceCulture);
            }
        }
        
        /// <summary>
        /// A separate entry from NotificationEmailBody.
        /// </summary>
        internal static string NotificationEmail_EmailBody_Changed {
            get {
                return ResourceManager.GetString("NotificationEmail_EmailBody_Changed", resourceCulture);
            }
        }
        
        /// <summary>
        /// A separate lookup from the other NotificationEmail_ keys.
        /// </summary>
        internal static string NotificationEmail_EmailName_Changed {
            get {
                return ResourceManager.GetString("NotificationEmail_EmailName_Changed", resourceCulture);
            }
        }
        
        /// <summary>
        /// Looked up with the current resourceCulture each time.
        /// </summary>
        internal static string NotificationEmail_EmailSample_Changed {
            get {
                return ResourceManager.GetString("NotificationEmail_EmailSample_Changed", resourceCulture);
            }
        }
        
        /// <summary>
        /// A separate lookup from the other NotificationEmail_ keys.
        /// </summary>
        internal static string NotificationEmail_EmailSettings_Changed {
            get {
                return ResourceManager.GetString("NotificationEmail_EmailSettings_Changed", resourceCulture);
            }
        }
        
        /// <summary>
        /// A separate entry from NotificationEmailSubject.
        /// </summary>
        internal static string NotificationEmail_EmailSubject_Changed {
            get {
                return ResourceManager.GetString("NotificationEmail_EmailSubject_Changed", resourceCulture);
            }
        }
        
        /// <summary>
        /// A separate entry from TaggedObjectFilterTooltipText.
        /// </summary>
        internal static string NotificationFilterTooltipText {
            get {
                return ResourceManager.GetString("NotificationFilterTooltipText", resourceCulture);
            }
        }
        
        /// <summary>
        /// NotificationLibrarianFilterActionName and NotificationLibrarianSortingAction are
        /// separate entries.
        /// </summary>
        internal static string NotificationLibrarianFilterActionName {
            get {
                return ResourceManager.GetString("NotificationLibrarianFilterActionName", resourceCulture);
            }
        }
        
        /// <summary>
        /// A separate lookup from NotificationLibrarianFilterActionName.
        /// </summary>
        internal static string NotificationLibrarianSortingAction {
            get {
                return ResourceManager.GetString("NotificationLibrarianSortingAction", resourceCulture);
            }
        }
        
        /// <summary>
        /// A separate entry from ObjectMoved and PresentationMoved.
        /// </summary>
        internal static string NotificationMoved {
            get {
                return ResourceManager.GetString("NotificationMoved", resourceCulture);
            }
        }
        
        /// <summary>
        /// A separate entry from Notification_not_in_object.
        /// </summary>
        internal static string NotificationNotFound {
            get {
                return ResourceManager.GetString("NotificationNotFound", resourceCulture);
            }
        }
        
        /// <summary>
        /// Raw text; if it holds placeholders, the caller supplies the values.
        /// </summary>
        internal static string NotificationSMSArgumentValueTemplate {
            get {
                return ResourceManager.GetString("NotificationSMSArgumentValueTemplate", resourceCulture);
            }
        }
        
        /// <summary>
        /// NotificationSoundFileName and its Descr companion are separate entries.
        /// </summary>
        internal static string NotificationSoundFileName {
            get {
                return ResourceManager.GetString("NotificationSoundFileName", resourceCulture);
            }
        }
        
        /// <summary>
        /// A separate lookup from NotificationSoundFileName.
        /// </summary>
        internal static string NotificationSoundFileNameDescr {
            get {
                return ResourceManager.GetString("NotificationSoundFileNameDescr", resourceCulture);
            }
        }
        
        /// <summary>
        /// A separate entry from ArgumentInvalidType.
        /// </summary>
        internal static string NotificationSoundInvalidType {
            get {
                return ResourceManager.GetString("NotificationSoundInvalidType", resourceCulture);
            }
        }
        
        /// <summary>
        /// NotificationSoundPlayTime and NotificationSoundPlayTimeRange are two entries.
        /// </summary>
        internal static string NotificationSoundPlayTime {
            get {
                return ResourceManager.GetString("NotificationSoundPlayTime", resourceCulture);
            }
        }
        
        /// <summary>
        /// A separate lookup from NotificationSoundPlayTime.
        /// </summary>
        internal static string NotificationSoundPlayTimeRange {
            get {
                return ResourceManager.GetString("NotificationSoundPlayTimeRange", resourceCulture);
            }
        }
        
        /// <summary>
        /// The NotificationSound_ keys end in a capitalised Changed, which is part of each literal.
        /// </summary>
        internal static string NotificationSound_FileNameSound_Changed {
            get {
                return ResourceManager.GetString("NotificationSound_FileNameSound_Changed", resourceCulture);
            }
        }
        
        /// <summary>
        /// A separate lookup from the other NotificationSound_ keys.
        /// </summary>
        internal static string NotificationSound_FromSeverityDictionary_Changed {
            get {
                return ResourceManager.GetString("NotificationSound_FromSeverityDictionary_Changed", resourceCulture);
            }
        }
        
        /// <summary>
        /// A separate entry from NotificationSoundPlayTime.
        /// </summary>
        internal static string NotificationSound_PlayTime_Changed {
            get {
                return ResourceManager.GetString("NotificationSound_PlayTime_Changed", resourceCulture);
            }
        }
        
        /// <summary>
        /// Ends in a lowercase _changed, unlike the NotificationSound_ keys above.
        /// </summary>
        internal static string Notification_OnSetNormalCondition_changed {
            get {
                return ResourceManager.GetString("Notification_OnSetNormalCondition_changed", resourceCulture);
            }
        }
        
        /// <summary>
        /// The Notification_ keys use lowercase suffixes, which must be matched exactly.
        /// </summary>
        internal static string Notification_added {
            get {
                return ResourceManager.GetString("Notification_added", resourceCulture);
            }
        }
        
        /// <summary>
        /// A separate entry from Presentation_cleared and Project_cleared.
        /// </summary>
        internal static string Notification_cleared {
            get {
                return ResourceManager.GetString("Notification_cleared", resourceCulture);
            }
        }
        
        /// <summary>
        /// Notification_down and Notification_up are two keys with separate texts.
        /// </summary>
        internal static string Notification_down {
            get {
                return ResourceManager.GetString("Notification_down", resourceCulture);
            }
        }
        
        /// <summary>
        /// A separate entry from AlarmConditionType_enabled_changed.
        /// </summary>
        internal static string Notification_enabled_changed {
            get {
                return ResourceManager.GetString("Notification_enabled_changed", resourceCulture);
            }
        }
        
        /// <summary>
        /// A separate entry from Presentation_is_library_changed.
        /// </summary>
        internal static string Notification_is_library_changed {
            get {
                return ResourceManager.GetString("Notification_is_library_changed", resourceCulture);
            }
        }
        
        /// <summary>
        /// A separate entry from the other _name_changed keys.
        /// </summary>
        internal static string Notification_name_changed {
            get {
                return ResourceManager.GetString("Notification_name_changed", resourceCulture);
            }
        }
        
        /// <summary>
        /// Shares the _not_in_object suffix with Presentation_not_in_object but is its own entry.
        /// </summary>
        internal static string Notification_not_in_object {
            get {
                return ResourceManager.GetString("Notification_not_in_object", resourceCulture);
            }
        }
        
        /// <summary>
        /// A separate entry from Notification_added.
        /// </summary>
        internal static string Notification_removed {
            get {
                return ResourceManager.GetString("Notification_removed", resourceCulture);
            }
        }
        
        /// <summary>
        /// A separate entry read the same way as Notification_down.
        /// </summary>
        internal static string Notification_up {
            get {
                return ResourceManager.GetString("Notification_up", resourceCulture);
            }
        }
        
        /// <summary>
        /// Plural, separate from New_notification.
        /// </summary>
        internal static string Notifications {
            get {
                return ResourceManager.GetString("Notifications", resourceCulture);
            }
        }
        
        /// <summary>
        /// Looked up fresh on each read.
        /// </summary>
        internal static string NumberSymbol {
            get {
                return ResourceManager.GetString("NumberSymbol", resourceCulture);
            }
        }
        
        /// <summary>
        /// ObjectAdded, ObjectMoved and ObjectLinked are three separate entries.
        /// </summary>
        internal static string ObjectAdded {
            get {
                return ResourceManager.GetString("ObjectAdded", resourceCulture);
            }
        }
        
        /// <summary>
        /// A separate entry from ObjectLinkLibrarySortingActionName.
        /// </summary>
        internal static string ObjectLinkLibraryFiltering {
            get {
                return ResourceManager.GetString("ObjectLinkLibraryFiltering", resourceCulture);
            }
        }
        
        /// <summary>
        /// A separate lookup from ObjectLinkLibraryFiltering.
        /// </summary>
        internal static string ObjectLinkLibrarySortingActionName {
            get {
                return ResourceManager.GetString("ObjectLinkLibrarySortingActionName", resourceCulture);
            }
        }
        
        /// <summary>
        /// A separate entry from ObjectAdded.
        /// </summary>
        internal static string ObjectLinked {
            get {
                return ResourceManager.GetString("ObjectLinked", resourceCulture);
            }
        }
        
        /// <summary>
        /// A separate entry from MovingAnObject.
        /// </summary>
        internal static string ObjectMoved {
            get {
                return ResourceManager.GetString("ObjectMoved", resourceCulture);
            }
        }
        
        /// <summary>
        /// ObjectName, Name and PartObjName are separate keys.
        /// </summary>
        internal static string ObjectName {
            get {
                return ResourceManager.GetString("ObjectName", resourceCulture);
            }
        }
        
        /// <summary>
        /// A separate entry from TaggedObjectNotFound.
        /// </summary>
        internal static string ObjectNotFound {
            get {
                return ResourceManager.GetString("ObjectNotFound", resourceCulture);
            }
        }
        
        /// <summary>
        /// ObjectRebinding and ObjectsRebinding differ by one letter and are separate entries.
        /// </summary>
        internal static string ObjectRebinding {
            get {
                return ResourceManager.GetString("ObjectRebinding", resourceCulture);
            }
        }
        
        /// <summary>
        /// The ObjectTreeNode_ keys are independent lookups that share only a prefix.
        /// </summary>
        internal static string ObjectTreeNode_name_changed {
            get {
                return ResourceManager.GetString("ObjectTreeNode_name_changed", resourceCulture);
            }
        }
        
        /// <summary>
        /// A separate entry from ObjectTreeNode_node_removed.
        /// </summary>
        internal static string ObjectTreeNode_node_added {
            get {
                return ResourceManager.GetString("ObjectTreeNode_node_added", resourceCulture);
            }
        }
        
        /// <summary>
        /// A separate lookup from ObjectTreeNode_node_added.
        /// </summary>
        internal static string ObjectTreeNode_node_removed {
            get {
                return ResourceManager.GetString("ObjectTreeNode_node_removed", resourceCulture);
            }
        }
        
        /// <summary>
        /// The plural nodes in this key sets it apart from its singular neighbours.
        /// </summary>
        internal static string ObjectTreeNode_nodes_cleared {
            get {
                return ResourceManager.GetString("ObjectTreeNode_nodes_cleared", resourceCulture);
            }
        }
        
        /// <summary>
        /// A separate entry from TaggedObject.
        /// </summary>
        internal static string Object_not_tag {
            get {
                return ResourceManager.GetString("Object_not_tag", resourceCulture);
            }
        }
        
        /// <summary>
        /// Objects and ObjectsFound are separate entries.
        /// </summary>
        internal static string Objects {
            get {
                return ResourceManager.GetString("Objects", resourceCulture);
            }
        }
        
        /// <summary>
        /// Raw text; if it holds a count placeholder, the caller fills it.
        /// </summary>
        internal static string ObjectsFound {
            get {
                return ResourceManager.GetString("ObjectsFound", resourceCulture);
            }
        }
        
        /// <summary>
        /// A separate entry from ObjectRebinding.
        /// </summary>
        internal static string ObjectsRebinding {
            get {
                return ResourceManager.GetString("ObjectsRebinding", resourceCulture);
            }
        }
        
        /// <summary>
        /// Looked up with the current resourceCulture each time.
        /// </summary>
        internal static string OpenProject {
            get {
                return ResourceManager.GetString("OpenProject", resourceCulture);
            }
        }
        
        /// <summary>
        /// Operation_not_supported is separate from the NotSupported keys.
        /// </summary>
        internal static string Operation_not_supported {
            get {
                return ResourceManager.GetString("Operation_not_supported", resourceCulture);
            }
        }
        
        /// <summary>
        /// Looked up fresh on each read.
        /// </summary>
        internal static string OwnIpAddress {
            get {
                return ResourceManager.GetString("OwnIpAddress", resourceCulture);
            }
        }
        
        /// <summary>
        /// Null if absent from every fallback culture, like every key here.
        /// </summary>
        internal static string OwnedMnemoschemeNotFound {
            get {
                return ResourceManager.GetString("OwnedMnemoschemeNotFound", resourceCulture);
            }
        }
        
        /// <summary>
        /// A separate entry from Tag_owner_is_null.
        /// </summary>
        internal static string OwnerTreeNodeNotSet {
            get {
                return ResourceManager.GetString("OwnerTreeNodeNotSet", resourceCulture);
            }
        }
        
        /// <summary>
        /// The singular Parameter, separate from ParametersCollection.
        /// </summary>
        internal static string Parameter {
            get {
                return ResourceManager.GetString("Parameter", resourceCulture);
            }
        }
        
        /// <summary>
        /// A separate entry from ArgumentAdded.
        /// </summary>
        internal static string ParameterAdded {
            get {
                return ResourceManager.GetString("ParameterAdded", resourceCulture);
            }
        }
        
        /// <summary>
        /// A separate entry from ParameterToParameterBinding.
        /// </summary>
        internal static string ParameterBindingChanged {
            get {
                return ResourceManager.GetString("ParameterBindingChanged", resourceCulture);
            }
        }
        
        /// <summary>
        /// A separate entry from ParameterRemoved.
        /// </summary>
        internal static string ParameterCleared {
            get {
                return ResourceManager.GetString("ParameterCleared", resourceCulture);
            }
        }
        
        /// <summary>
        /// A separate entry from ParameterMultiValueOptionChanged.
        /// </summary>
        internal static string ParameterHiddenOptionChanged {
            get {
                return ResourceManager.GetString("ParameterHiddenOptionChanged", resourceCulture);
            }
        }
        
        /// <summary>
        /// A separate lookup from ParameterHiddenOptionChanged.
        /// </summary>
        internal static string ParameterMultiValueOptionChanged {
            get {
                return ResourceManager.GetString("ParameterMultiValueOptionChanged", resourceCulture);
            }
        }
        
        /// <summary>
        /// A separate entry from the other NotFound keys.
        /// </summary>
        internal static string ParameterProviderNotFound {
            get {
                return ResourceManager.GetString("ParameterProviderNotFound", resourceCulture);
            }
        }
        
        /// <summary>
        /// A separate entry from ArgumentsRemoved.
        /// </summary>
        internal static string ParameterRemoved {
            get {
                return ResourceManager.GetString("ParameterRemoved", resourceCulture);
            }
        }
        
        /// <summary>
        /// A separate entry from ParameterBindingChanged.
        /// </summary>
        internal static string ParameterToParameterBinding {
            get {
                return ResourceManager.GetString("ParameterToParameterBinding", resourceCulture);
            }
        }
        
        /// <summary>
        /// Looked up with the current resourceCulture each time.
        /// </summary>
        internal static string ParameterTypeChanged {
            get {
                return ResourceManager.GetString("ParameterTypeChanged", resourceCulture);
            }
        }
        
        /// <summary>
        /// The ParameterValueLabel keys are three separate entries.
        /// </summary>
        internal static string ParameterValueLabelIsEmpty {
            get {
                return ResourceManager.GetString("ParameterValueLabelIsEmpty", resourceCulture);
            }
        }
        
        /// <summary>
        /// A separate lookup from ParameterValueLabelIsEmpty.
        /// </summary>
        internal static string ParameterValueLabelIsNotUnique {
            get {
                return ResourceManager.GetString("ParameterValueLabelIsNotUnique", resourceCulture);
            }
        }
        
        /// <summary>
        /// A separate lookup from ParameterValueLabelIsNotUnique.
        /// </summary>
        internal static string ParameterValueLabelIsNotValid {
            get {
                return ResourceManager.GetString("ParameterValueLabelIsNotValid", resourceCulture);
            }
        }
        
        /// <summary>
        /// Raw text; if it holds placeholders, the caller supplies the values.
        /// </summary>
        internal static string ParameterWithNamesNotFound {
            get {
                return ResourceManager.GetString("ParameterWithNamesNotFound", resourceCulture);
            }
        }
        
        /// <summary>
        /// A separate entry from Parameter.
        /// </summary>
        internal static string ParametersCollection {
            get {
                return ResourceManager.GetString("ParametersCollection", resourceCulture);
            }
        }
        
        /// <summary>
        /// The Part keys form a family of independent entries; adding a new one needs a new
        /// property here, since nothing in this class enumerates the table by prefix.
        /// </summary>
        internal static string PartAcked {
            get {
                return ResourceManager.GetString("PartAcked", resourceCulture);
            }
        }
        
        /// <summary>
        /// A separate entry from PartAcked.
        /// </summary>
        internal static string PartActive {
            get {
                return ResourceManager.GetString("PartActive", resourceCulture);
            }
        }
        
        /// <summary>
        /// A separate entry from the other Part keys.
        /// </summary>
        internal static string PartComment {
            get {
                return ResourceManager.GetString("PartComment", resourceCulture);
            }
        }
        
        /// <summary>
        /// A separate entry from PartActive.
        /// </summary>
        internal static string PartCondLastActive {
            get {
                return ResourceManager.GetString("PartCondLastActive", resourceCulture);
            }
        }
        
        /// <summary>
        /// A separate entry from AlarmCondition.
        /// </summary>
        internal static string PartCondition {
            get {
                return ResourceManager.GetString("PartCondition", resourceCulture);
            }
        }
        
        /// <summary>
        /// PartDate, PartFullDate and PartTime are separate entries.
        /// </summary>
        internal static string PartDate {
            get {
                return ResourceManager.GetString("PartDate", resourceCulture);
            }
        }
        
        /// <summary>
        /// A separate entry from PartDayOfWeekFull.
        /// </summary>
        internal static string PartDay {
            get {
                return ResourceManager.GetString("PartDay", resourceCulture);
            }
        }
        
        /// <summary>
        /// A separate lookup from PartDay.
        /// </summary>
        internal static string PartDayOfWeekFull {
            get {
                return ResourceManager.GetString("PartDayOfWeekFull", resourceCulture);
            }
        }
        
        /// <summary>
        /// A separate entry from PartSubConditionEnabled.
        /// </summary>
        internal static string PartEnabled {
            get {
                return ResourceManager.GetString("PartEnabled", resourceCulture);
            }
        }
        
        /// <summary>
        /// A separate lookup from PartDate.
        /// </summary>
        internal static string PartFullDate {
            get {
                return ResourceManager.GetString("PartFullDate", resourceCulture);
            }
        }
        
        /// <summary>
        /// PartMonth and PartFullMonth are separate entries.
        /// </summary>
        internal static string PartFullMonth {
            get {
                return ResourceManager.GetString("PartFullMonth", resourceCulture);
            }
        }
        
        /// <summary>
        /// PartFullName and PartObjFullName are separate entries.
        /// </summary>
        internal static string PartFullName {
            get {
                return ResourceManager.GetString("PartFullName", resourceCulture);
            }
        }
        
        /// <summary>
        /// A separate entry from PartMinute and PartSecond.
        /// </summary>
        internal static string PartHour {
            get {
                return ResourceManager.GetString("PartHour", resourceCulture);
            }
        }
        
        /// <summary>
        /// A separate entry from PartAcked.
        /// </summary>
        internal static string PartLastAckTime {
            get {
                return ResourceManager.GetString("PartLastAckTime", resourceCulture);
            }
        }
        
        /// <summary>
        /// A separate entry from PartCondLastActive.
        /// </summary>
        internal static string PartLastInactive {
            get {
                return ResourceManager.GetString("PartLastInactive", resourceCulture);
            }
        }
        
        /// <summary>
        /// A separate entry from the other Part keys.
        /// </summary>
        internal static string PartMessage {
            get {
                return ResourceManager.GetString("PartMessage", resourceCulture);
            }
        }
        
        /// <summary>
        /// A separate entry from PartSecond.
        /// </summary>
        internal static string PartMillisecond {
            get {
                return ResourceManager.GetString("PartMillisecond", resourceCulture);
            }
        }
        
        /// <summary>
        /// A separate entry from PartHour.
        /// </summary>
        internal static string PartMinute {
            get {
                return ResourceManager.GetString("PartMinute", resourceCulture);
            }
        }
        
        /// <summary>
        /// A separate lookup from PartFullMonth.
        /// </summary>
        internal static string PartMonth {
            get {
                return ResourceManager.GetString("PartMonth", resourceCulture);
            }
        }
        
        /// <summary>
        /// A separate entry from Name and ObjectName.
        /// </summary>
        internal static string PartName {
            get {
                return ResourceManager.GetString("PartName", resourceCulture);
            }
        }
        
        /// <summary>
        /// A separate entry from PartFullName.
        /// </summary>
        internal static string PartObjFullName {
            get {
                return ResourceManager.GetString("PartObjFullName", resourceCulture);
            }
        }
        
        /// <summary>
        /// A separate lookup from PartObjFullName.
        /// </summary>
        internal static string PartObjName {
            get {
                return ResourceManager.GetString("PartObjName", resourceCulture);
            }
        }
        
        /// <summary>
        /// Looked up with the current resourceCulture each time.
        /// </summary>
        internal static string PartQuality {
            get {
                return ResourceManager.GetString("PartQuality", resourceCulture);
            }
        }
        
        /// <summary>
        /// A separate entry from PartMillisecond.
        /// </summary>
        internal static string PartSecond {
            get {
                return ResourceManager.GetString("PartSecond", resourceCulture);
            }
        }
        
        /// <summary>
        /// The PartSubCondition keys are five separate entries.
        /// </summary>
        internal static string PartSubConditionDefinition {
            get {
                return ResourceManager.GetString("PartSubConditionDefinition", resourceCulture);
            }
        }
        
        /// <summary>
        /// A separate lookup from PartSubConditionDefinition.
        /// </summary>
        internal static string PartSubConditionDescription {
            get {
                return ResourceManager.GetString("PartSubConditionDescription", resourceCulture);
            }
        }
        
        /// <summary>
        /// A separate entry from PartEnabled.
        /// </summary>
        internal static string PartSubConditionEnabled {
            get {
                return ResourceManager.GetString("PartSubConditionEnabled", resourceCulture);
            }
        }
        
        /// <summary>
        /// A separate entry from PartName.
        /// </summary>
        internal static string PartSubConditionName {
            get {
                return ResourceManager.GetString("PartSubConditionName", resourceCulture);
            }
        }
        
        /// <summary>
        /// A separate lookup from the other PartSubCondition keys.
        /// </summary>
        internal static string PartSubConditionSeverity {
            get {
                return ResourceManager.GetString("PartSubConditionSeverity", resourceCulture);
            }
        }
        
        /// <summary>
        /// A separate entry from TagName.
        /// </summary>
        internal static string PartTag {
            get {
                return ResourceManager.GetString("PartTag", resourceCulture);
            }
        }
        
        /// <summary>
        /// A separate entry from PartDate.
        /// </summary>
        internal static string PartTime {
            get {
                return ResourceManager.GetString("PartTime", resourceCulture);
            }
        }
        
        /// <summary>
        /// A separate entry from PartMonth.
        /// </summary>
        internal static string PartYear {
            get {
                return ResourceManager.GetString("PartYear", resourceCulture);
            }
        }
        
        /// <summary>
        /// Paste, PasteOperation and PluralPaste are three separate entries; nothing here chooses
        /// between singular and plural.
        /// </summary>
        internal static string Paste {
            get {
                return ResourceManager.GetString("Paste", resourceCulture);
            }
        }
        
        /// <summary>
        /// A separate lookup from Paste.
        /// </summary>
        internal static string PasteOperation {
            get {
                return ResourceManager.GetString("PasteOperation", resourceCulture);
            }
        }
        
        /// <summary>
        /// Looked up fresh on each read.
        /// </summary>
        internal static string PerformCompression {
            get {
                return ResourceManager.GetString("PerformCompression", resourceCulture);
            }
        }
        
        /// <summary>
        /// The PingMasterServer keys are three separate entries.
        /// </summary>
        internal static string PingMasterServerPeriodChanged {
            get {
                return ResourceManager.GetString("PingMasterServerPeriodChanged", resourceCulture);
            }
        }
        
        /// <summary>
        /// A separate lookup from PingMasterServerPeriodChanged.
        /// </summary>
        internal static string PingMasterServerTimerCreated {
            get {
                return ResourceManager.GetString("PingMasterServerTimerCreated", resourceCulture);
            }
        }
        
        /// <summary>
        /// A separate lookup from PingMasterServerTimerCreated.
        /// </summary>
        internal static string PingMasterServerTimerStopped {
            get {
                return ResourceManager.GetString("PingMasterServerTimerStopped", resourceCulture);
            }
        }
        
        /// <summary>
        /// A separate entry from Paste.
        /// </summary>
        internal static string PluralPaste {
            get {
                return ResourceManager.GetString("PluralPaste", resourceCulture);
            }
        }
        
        /// <summary>
        /// A separate entry from MonitoringPortChanged.
        /// </summary>
        internal static string PortChanged {
            get {
                return ResourceManager.GetString("PortChanged", resourceCulture);
            }
        }
        
        /// <summary>
        /// PositionAttributeName and PositionAttributeUserName are separate entries.
        /// </summary>
        internal static string PositionAttributeName {
            get {
                return ResourceManager.GetString("PositionAttributeName", resourceCulture);
            }
        }
        
        /// <summary>
        /// A separate lookup from PositionAttributeName.
        /// </summary>
        internal static string PositionAttributeUserName {
            get {
                return ResourceManager.GetString("PositionAttributeUserName", resourceCulture);
            }
        }
        
        /// <summary>
        /// PostgreSQLStorageCreateSuccess and PostgreSQLStorageNotCreated are separate entries.
        /// </summary>
        internal static string PostgreSQLStorageCreateSuccess {
            get {
                return ResourceManager.GetString("PostgreSQLStorageCreateSuccess", resourceCulture);
            }
        }
        
        /// <summary>
        /// A separate lookup from PostgreSQLStorageCreateSuccess.
        /// </summary>
        internal static string PostgreSQLStorageNotCreated {
            get {
                return ResourceManager.GetString("PostgreSQLStorageNotCreated", resourceCulture);
            }
        }
        
        /// <summary>
        /// PresentationAdded and Presentation_added are two different keys.
        /// </summary>
        internal static string PresentationAdded {
            get {
                return ResourceManager.GetString("PresentationAdded", resourceCulture);
            }
        }
        
        /// <summary>
        /// The PresentationDataSource keys are four separate entries.
        /// </summary>
        internal static string PresentationDataSourceAdded {
            get {
                return ResourceManager.GetString("PresentationDataSourceAdded", resourceCulture);
            }
        }
        
        /// <summary>
        /// A separate lookup from PresentationDataSourceAdded.
        /// </summary>
        internal static string PresentationDataSourceCleared {
            get {
                return ResourceManager.GetString("PresentationDataSourceCleared", resourceCulture);
            }
        }
        
        /// <summary>
        /// A separate lookup from PresentationDataSourceCleared.
        /// </summary>
        internal static string PresentationDataSourceRemoved {
            get {
                return ResourceManager.GetString("PresentationDataSourceRemoved", resourceCulture);
            }
        }
        
        /// <summary>
        /// A separate entry from ArgumentReusing.
        /// </summary>
        internal static string PresentationDataSourceReusing {
            get {
                return ResourceManager.GetString("PresentationDataSourceReusing", resourceCulture);
            }
        }
        
        /// <summary>
        /// A separate entry from PresentationLibrarianSortingAction.
        /// </summary>
        internal static string PresentationLibrarianFilterActionName {
            get {
                return ResourceManager.GetString("PresentationLibrarianFilterActionName", resourceCulture);
            }
        }
        
        /// <summary>
        /// A separate lookup from PresentationLibrarianFilterActionName.
        /// </summary>
        internal static string PresentationLibrarianSortingAction {
            get {
                return ResourceManager.GetString("PresentationLibrarianSortingAction", resourceCulture);
            }
        }
        
        /// <summary>
        /// A separate entry from NotificationMoved.
        /// </summary>
        internal static string PresentationMoved {
            get {
                return ResourceManager.GetString("PresentationMoved", resourceCulture);
            }
        }
        
        /// <summary>
        /// Uses the lowercase _added suffix, unlike PresentationAdded.
        /// </summary>
        internal static string Presentation_added {
            get {
                return ResourceManager.GetString("Presentation_added", resourceCulture);
            }
        }
        
        /// <summary>
        /// A separate entry from Notification_cleared.
        /// </summary>
        internal static string Presentation_cleared {
            get {
                return ResourceManager.GetString("Presentation_cleared", resourceCulture);
            }
        }
        
        /// <summary>
        /// Presentation_down and Presentation_up are two keys with separate texts.
        /// </summary>
        internal static string Presentation_down {
            get {
                return ResourceManager.GetString("Presentation_down", resourceCulture);
            }
        }
        
        /// <summary>
        /// A separate entry from Notification_is_library_changed.
        /// </summary>
        internal static string Presentation_is_library_changed {
            get {
                return ResourceManager.GetString("Presentation_is_library_changed", resourceCulture);
            }
        }
        
        /// <summary>
        /// Presentation_name and Presentation_name_changed are separate entries.
        /// </summary>
        internal static string Presentation_name {
            get {
                return ResourceManager.GetString("Presentation_name", resourceCulture);
            }
        }
        
        /// <summary>
        /// A separate lookup from Presentation_name.
        /// </summary>
        internal static string Presentation_name_changed {
            get {
                return ResourceManager.GetString("Presentation_name_changed", resourceCulture);
            }
        }
        
        /// <summary>
        /// A separate entry from Notification_not_in_object.
        /// </summary>
        internal static string Presentation_not_in_object {
            get {
                return ResourceManager.GetString("Presentation_not_in_object", resourceCulture);
            }
        }
        
        /// <summary>
        /// A separate entry from Presentation_added.
        /// </summary>
        internal static string Presentation_removed {
            get {
                return ResourceManager.GetString("Presentation_removed", resourceCulture);
            }
        }
        
        /// <summary>
        /// A separate entry read the same way as Presentation_down.
        /// </summary>
        internal static string Presentation_up {
            get {
                return ResourceManager.GetString("Presentation_up", resourceCulture);
            }
        }
        
        /// <summary>
        /// Inside Strings the simple name Project binds to this string property, so a type of that
        /// name must be qualified within this class.
        /// </summary>
        internal static string Project {
            get {
                return ResourceManager.GetString("Project", resourceCulture);
            }
        }
        
        /// <summary>
        /// A separate entry from Project.
        /// </summary>
        internal static string ProjectDescription {
            get {
                return ResourceManager.GetString("ProjectDescription", resourceCulture);
            }
        }
        
        /// <summary>
        /// Looked up with the current resourceCulture each time.
        /// </summary>
        internal static string Project_always_exist {
            get {
                return ResourceManager.GetString("Project_always_exist", resourceCulture);
            }
        }
        
        /// <summary>
        /// A separate entry from Notification_cleared.
        /// </summary>
        internal static string Project_cleared {
            get {
                return ResourceManager.GetString("Project_cleared", resourceCulture);
            }
        }
        
        /// <summary>
        /// A separate entry from Library_explorer.
        /// </summary>
        internal static string Project_explorer {
            get {
                return ResourceManager.GetString("Project_explorer", resourceCulture);
            }
        }
        
        /// <summary>
        /// Project_item_added, Project_item_id_exists and Project_item_removed are separate
        /// entries.
        /// </summary>
        internal static string Project_item_added {
            get {
                return ResourceManager.GetString("Project_item_added", resourceCulture);
            }
        }
        
        /// <summary>
        /// A separate lookup from Project_item_added.
        /// </summary>
        internal static string Project_item_id_exists {
            get {
                return ResourceManager.GetString("Project_item_id_exists", resourceCulture);
            }
        }
        
        /// <summary>
        /// A separate lookup from Project_item_id_exists.
        /// </summary>
        internal static string Project_item_removed {
            get {
                return ResourceManager.GetString("Project_item_removed", resourceCulture);
            }
        }
        
        /// <summary>
        /// RebindingDestinationTag and RebindingSourceTag are separate entries.
        /// </summary>
        internal static string RebindingDestinationTag {
            get {
                return ResourceManager.GetString("RebindingDestinationTag", resourceCulture);
            }
        }
        
        /// <summary>
        /// Looked up fresh on each read.
        /// </summary>
        internal static string RebindingError {
            get {
                return ResourceManager.GetString("RebindingError", resourceCulture);
            }
        }
        
        /// <summary>
        /// RebindingMappedTagsCount and RebindingTagsCount are separate entries; any count shown
        /// comes from the caller, not from this getter.
        /// </summary>
        internal static string RebindingMappedTagsCount {
            get {
                return ResourceManager.GetString("RebindingMappedTagsCount", resourceCulture);
            }
        }
        
        /// <summary>
        /// A separate entry from the TagRebindingTemplate keys.
        /// </summary>
        internal static string RebindingMasks {
            get {
                return ResourceManager.GetString("RebindingMasks", resourceCulture);
            }
        }
        
        /// <summary>
        /// A separate entry from ObjectRebinding.
        /// </summary>
        internal static string RebindingObject {
            get {
                return ResourceManager.GetString("RebindingObject", resourceCulture);
            }
        }
        
        /// <summary>
        /// A separate lookup from RebindingDestinationTag.
        /// </summary>
        internal static string RebindingSourceTag {
            get {
                return ResourceManager.GetString("RebindingSourceTag", resourceCulture);
            }
        }
        
        /// <summary>
        /// A separate lookup from RebindingMappedTagsCount.
        /// </summary>
        internal static string RebindingTagsCount {
            get {
                return ResourceManager.GetString("RebindingTagsCount", resourceCulture);
            }
        }
        
        /// <summary>
        /// A separate entry from TagScriptHandlerAdded.
        /// </summary>
        internal static string ScriptHandlers {
            get {
                return ResourceManager.GetString("ScriptHandlers", resourceCulture);
            }
        }
        
        /// <summary>
        /// SmtpServerNameNotAssign has a Descr companion that is read separately.
        /// </summary>
        internal static string SmtpServerNameNotAssign {
            get {
                return ResourceManager.GetString("SmtpServerNameNotAssign", resourceCulture);
            }
        }
        
        /// <summary>
        /// A separate lookup from SmtpServerNameNotAssign.
        /// </summary>
        internal static string SmtpServerNameNotAssignDescr {
            get {
                return ResourceManager.GetString("SmtpServerNameNotAssignDescr", resourceCulture);
            }
        }
        
        /// <summary>
        /// Looked up with the current resourceCulture each time.
        /// </summary>
        internal static string SomeProjectItem {
            get {
                return ResourceManager.GetString("SomeProjectItem", resourceCulture);
            }
        }
        
        /// <summary>
        /// SortingFilteringTemplatesConfiguring and SortingFilteringTemplatesList are separate
        /// entries.
        /// </summary>
        internal static string SortingFilteringTemplatesConfiguring {
            get {
                return ResourceManager.GetString("SortingFilteringTemplatesConfiguring", resourceCulture);
            }
        }
        
        /// <summary>
        /// A separate lookup from SortingFilteringTemplatesConfiguring.
        /// </summary>
        internal static string SortingFilteringTemplatesList {
            get {
                return ResourceManager.GetString("SortingFilteringTemplatesList", resourceCulture);
            }
        }
        
        /// <summary>
        /// SortingFromAToZ and SortingFromZToA are two entries.
        /// </summary>
        internal static string SortingFromAToZ {
            get {
                return ResourceManager.GetString("SortingFromAToZ", resourceCulture);
            }
        }
        
        /// <summary>
        /// A separate lookup from SortingFromAToZ.
        /// </summary>
        internal static string SortingFromZToA {
            get {
                return ResourceManager.GetString("SortingFromZToA", resourceCulture);
            }
        }
        
        /// <summary>
        /// Looked up fresh on each read.
        /// </summary>
        internal static string Special {
            get {
                return ResourceManager.GetString("Special", resourceCulture);
            }
        }
        
        /// <summary>
        /// Start_process and Stop_process are separate from StartingProjectObjectModel and
        /// StoppingProjectObjectModel.
        /// </summary>
        internal static string Start_process {
            get {
                return ResourceManager.GetString("Start_process", resourceCulture);
            }
        }
        
        /// <summary>
        /// A separate entry from Start_process.
        /// </summary>
        internal static string StartingProjectObjectModel {
            get {
                return ResourceManager.GetString("StartingProjectObjectModel", resourceCulture);
            }
        }
        
        /// <summary>
        /// A separate entry from Stop_process.
        /// </summary>
        internal static string StopProjectPrompt {
            get {
                return ResourceManager.GetString("StopProjectPrompt", resourceCulture);
            }
        }
        
        /// <summary>
        /// A separate lookup from Start_process.
        /// </summary>
        internal static string Stop_process {
            get {
                return ResourceManager.GetString("Stop_process", resourceCulture);
            }
        }
        
        /// <summary>
        /// A separate lookup from StartingProjectObjectModel.
        /// </summary>
        internal static string StoppingProjectObjectModel {
            get {
                return ResourceManager.GetString("StoppingProjectObjectModel", resourceCulture);
            }
        }
        
        /// <summary>
        /// The StorageConnection keys are three separate entries.
        /// </summary>
        internal static string StorageConnectionChanged {
            get {
                return ResourceManager.GetString("StorageConnectionChanged", resourceCulture);
            }
        }
        
        /// <summary>
        /// A separate lookup from StorageConnectionChanged.
        /// </summary>
        internal static string StorageConnectionDefaultName {
            get {
                return ResourceManager.GetString("StorageConnectionDefaultName", resourceCulture);
            }
        }
        
        /// <summary>
        /// A separate lookup from StorageConnectionDefaultName.
        /// </summary>
        internal static string StorageConnectionSettings {
            get {
                return ResourceManager.GetString("StorageConnectionSettings", resourceCulture);
            }
        }
        
        /// <summary>
        /// StringAssign through StringAssign4 are four keys; the digit belongs to the key name and
        /// selects the entry.
        /// </summary>
        internal static string StringAssign {
            get {
                return ResourceManager.GetString("StringAssign", resourceCulture);
            }
        }
        
        /// <summary>
        /// A separate entry from StringAssign.
        /// </summary>
        internal static string StringAssign2 {
            get {
                return ResourceManager.GetString("StringAssign2", resourceCulture);
            }
        }
        
        /// <summary>
        /// A separate entry from StringAssign2.
        /// </summary>
        internal static string StringAssign3 {
            get {
                return ResourceManager.GetString("StringAssign3", resourceCulture);
            }
        }
        
        /// <summary>
        /// A separate entry from StringAssign3.
        /// </summary>
        internal static string StringAssign4 {
            get {
                return ResourceManager.GetString("StringAssign4", resourceCulture);
            }
        }
        
        /// <summary>
        /// Raw text; if it holds placeholders, the caller supplies the values.
        /// </summary>
        internal static string StringDescriptorTypeMustBeInLibrary {
            get {
                return ResourceManager.GetString("StringDescriptorTypeMustBeInLibrary", resourceCulture);
            }
        }
        
        /// <summary>
        /// A separate entry from AlarmConditionTypeNotFound.
        /// </summary>
        internal static string SubConditionNotFound {
            get {
                return ResourceManager.GetString("SubConditionNotFound", resourceCulture);
            }
        }
        
        /// <summary>
        /// A separate entry from PartSubConditionName.
        /// </summary>
        internal static string SubConditions {
            get {
                return ResourceManager.GetString("SubConditions", resourceCulture);
            }
        }
        
        /// <summary>
        /// A separate entry from PartSubConditionEnabled.
        /// </summary>
        internal static string SubTypeEnabled {
            get {
                return ResourceManager.GetString("SubTypeEnabled", resourceCulture);
            }
        }
        
        /// <summary>
        /// The key ends in digits, which are part of the literal and must match the entry name.
        /// </summary>
        internal static string SystemLibrary41 {
            get {
                return ResourceManager.GetString("SystemLibrary41", resourceCulture);
            }
        }
        
        /// <summary>
        /// A separate entry from New_tag.
        /// </summary>
        internal static string TagAdded {
            get {
                return ResourceManager.GetString("TagAdded", resourceCulture);
            }
        }
        
        /// <summary>
        /// A separate entry from TagIsBinded.
        /// </summary>
        internal static string TagBindingCreated {
            get {
                return ResourceManager.GetString("TagBindingCreated", resourceCulture);
            }
        }
        
        /// <summary>
        /// TagByNameNotFound is separate from TagNotFound and NotFoundTag.
        /// </summary>
        internal static string TagByNameNotFound {
            get {
                return ResourceManager.GetString("TagByNameNotFound", resourceCulture);
            }
        }
        
        /// <summary>
        /// TagDataSourceWizardDescription and TagDataSourceWizardName are separate entries.
        /// </summary>
        internal static string TagDataSourceWizardDescription {
            get {
                return ResourceManager.GetString("TagDataSourceWizardDescription", resourceCulture);
            }
        }
        
        /// <summary>
        /// A separate lookup from TagDataSourceWizardDescription.
        /// </summary>
        internal static string TagDataSourceWizardName {
            get {
                return ResourceManager.GetString("TagDataSourceWizardName", resourceCulture);
            }
        }
        
        /// <summary>
        /// A separate entry from Tag_owner_is_null.
        /// </summary>
        internal static string TagDescriptorNoOwner {
            get {
                return ResourceManager.GetString("TagDescriptorNoOwner", resourceCulture);
            }
        }
        
        /// <summary>
        /// A separate entry from TagDescriptorTypeNotFoundInLibrary.
        /// </summary>
        internal static string TagDescriptorNotFoundInObject {
            get {
                return ResourceManager.GetString("TagDescriptorNotFoundInObject", resourceCulture);
            }
        }
        
        /// <summary>
        /// Looked up with the current resourceCulture each time.
        /// </summary>
        internal static string TagDescriptorTableIsNull {
            get {
                return ResourceManager.GetString("TagDescriptorTableIsNull", resourceCulture);
            }
        }
        
        /// <summary>
        /// A separate entry from TagDescriptor_removed.
        /// </summary>
        internal static string TagDescriptorTypeDeleted {
            get {
                return ResourceManager.GetString("TagDescriptorTypeDeleted", resourceCulture);
            }
        }
        
        /// <summary>
        /// A separate entry from TagLocatorChanged.
        /// </summary>
        internal static string TagDescriptorTypeLocatorChanged {
            get {
                return ResourceManager.GetString("TagDescriptorTypeLocatorChanged", resourceCulture);
            }
        }
        
        /// <summary>
        /// A separate entry from TagDescriptorType_not_found.
        /// </summary>
        internal static string TagDescriptorTypeNotFoundInLibrary {
            get {
                return ResourceManager.GetString("TagDescriptorTypeNotFoundInLibrary", resourceCulture);
            }
        }
        
        /// <summary>
        /// A separate entry from TagLocatorNotSet.
        /// </summary>
        internal static string TagDescriptorTypeNotSpecified {
            get {
                return ResourceManager.GetString("TagDescriptorTypeNotSpecified", resourceCulture);
            }
        }
        
        /// <summary>
        /// A separate entry from TagDescriptor_description_changed.
        /// </summary>
        internal static string TagDescriptorType_description_changed {
            get {
                return ResourceManager.GetString("TagDescriptorType_description_changed", resourceCulture);
            }
        }
        
        /// <summary>
        /// TagDescriptorType_not_found is separate from TagDescriptorTypeNotFoundInLibrary.
        /// </summary>
        internal static string TagDescriptorType_not_found {
            get {
                return ResourceManager.GetString("TagDescriptorType_not_found", resourceCulture);
            }
        }
        
        /// <summary>
        /// The TagDescriptor_ keys are separate from the AttributeDescriptor_ keys, even where
        /// suffixes match.
        /// </summary>
        internal static string TagDescriptor_added {
            get {
                return ResourceManager.GetString("TagDescriptor_added", resourceCulture);
            }
        }
        
        /// <summary>
        /// A separate entry from AttributeDescriptors_cleared.
        /// </summary>
        internal static string TagDescriptor_cleared {
            get {
                return ResourceManager.GetString("TagDescriptor_cleared", resourceCulture);
            }
        }
        
        /// <summary>
        /// A separate lookup from TagDescriptorType_description_changed.
        /// </summary>
        internal static string TagDescriptor_description_changed {
            get {
                return ResourceManager.GetString("TagDescriptor_description_changed", resourceCulture);
            }
        }
        
        /// <summary>
        /// TagDescriptor_down and TagDescriptor_up are two keys with separate texts.
        /// </summary>
        internal static string TagDescriptor_down {
            get {
                return ResourceManager.GetString("TagDescriptor_down", resourceCulture);
            }
        }
        
        /// <summary>
        /// A separate entry from TaggedObject_is_library_changed.
        /// </summary>
        internal static string TagDescriptor_is_library_changed {
            get {
                return ResourceManager.GetString("TagDescriptor_is_library_changed", resourceCulture);
            }
        }
        
        /// <summary>
        /// A separate entry from the other _name_changed keys.
        /// </summary>
        internal static string TagDescriptor_name_changed {
            get {
                return ResourceManager.GetString("TagDescriptor_name_changed", resourceCulture);
            }
        }
        
        /// <summary>
        /// A separate entry from TagDescriptor_added.
        /// </summary>
        internal static string TagDescriptor_removed {
            get {
                return ResourceManager.GetString("TagDescriptor_removed", resourceCulture);
            }
        }
        
        /// <summary>
        /// The longest TagDescriptor_ key; every underscore in it is part of the literal.
        /// </summary>
        internal static string TagDescriptor_tag_binding_descriptor_changed {
            get {
                return ResourceManager.GetString("TagDescriptor_tag_binding_descriptor_changed", resourceCulture);
            }
        }
        
        /// <summary>
        /// A separate entry read the same way as TagDescriptor_down.
        /// </summary>
        internal static string TagDescriptor_up {
            get {
                return ResourceManager.GetString("TagDescriptor_up", resourceCulture);
            }
        }
        
        /// <summary>
        /// A separate entry from TagNameFiltering.
        /// </summary>
        internal static string TagFullNameFilterActionName {
            get {
                return ResourceManager.GetString("TagFullNameFilterActionName", resourceCulture);
            }
        }
        
        /// <summary>
        /// A separate entry from TagGroupDataSource.
        /// </summary>
        internal static string TagGroupChanged {
            get {
                return ResourceManager.GetString("TagGroupChanged", resourceCulture);
            }
        }
        
        /// <summary>
        /// A separate lookup from TagGroupChanged.
        /// </summary>
        internal static string TagGroupDataSource {
            get {
                return ResourceManager.GetString("TagGroupDataSource", resourceCulture);
            }
        }
        
        /// <summary>
        /// TagGroupDataSourceWizardDescription and TagGroupDataSourceWizardName are separate
        /// entries.
        /// </summary>
        internal static string TagGroupDataSourceWizardDescription {
            get {
                return ResourceManager.GetString("TagGroupDataSourceWizardDescription", resourceCulture);
            }
        }
        
        /// <summary>
        /// A separate lookup from TagGroupDataSourceWizardDescription.
        /// </summary>
        internal static string TagGroupDataSourceWizardName {
            get {
                return ResourceManager.GetString("TagGroupDataSourceWizardName", resourceCulture);
            }
        }
        
        /// <summary>
        /// TagIsBinded and TagIsNotBinded are separate entries; neither is built from the other.
        /// </summary>
        internal static string TagIsBinded {
            get {
                return ResourceManager.GetString("TagIsBinded", resourceCulture);
            }
        }
        
        /// <summary>
        /// A separate lookup from TagIsBinded.
        /// </summary>
        internal static string TagIsNotBinded {
            get {
                return ResourceManager.GetString("TagIsNotBinded", resourceCulture);
            }
        }
        
        /// <summary>
        /// A separate entry from TagLinkFilterActionName.
        /// </summary>
        internal static string TagLibraryFilterActionName {
            get {
                return ResourceManager.GetString("TagLibraryFilterActionName", resourceCulture);
            }
        }
        
        /// <summary>
        /// TagLinkFilter and TagLinkFilterActionName are separate entries.
        /// </summary>
        internal static string TagLinkFilter {
            get {
                return ResourceManager.GetString("TagLinkFilter", resourceCulture);
            }
        }
        
        /// <summary>
        /// A separate lookup from TagLinkFilter.
        /// </summary>
        internal static string TagLinkFilterActionName {
            get {
                return ResourceManager.GetString("TagLinkFilterActionName", resourceCulture);
            }
        }
        
        /// <summary>
        /// TagLinkIsNotValid, TagLinkValid and TagLinkValidityFilter are three separate entries.
        /// </summary>
        internal static string TagLinkIsNotValid {
            get {
                return ResourceManager.GetString("TagLinkIsNotValid", resourceCulture);
            }
        }
        
        /// <summary>
        /// A separate lookup from TagLinkIsNotValid.
        /// </summary>
        internal static string TagLinkValid {
            get {
                return ResourceManager.GetString("TagLinkValid", resourceCulture);
            }
        }
        
        /// <summary>
        /// A separate lookup from TagLinkValid.
        /// </summary>
        internal static string TagLinkValidityFilter {
            get {
                return ResourceManager.GetString("TagLinkValidityFilter", resourceCulture);
            }
        }
        
        /// <summary>
        /// A separate entry from TagDescriptorTypeLocatorChanged.
        /// </summary>
        internal static string TagLocatorChanged {
            get {
                return ResourceManager.GetString("TagLocatorChanged", resourceCulture);
            }
        }
        
        /// <summary>
        /// A separate entry from NoLocatorAssigned.
        /// </summary>
        internal static string TagLocatorNotSet {
            get {
                return ResourceManager.GetString("TagLocatorNotSet", resourceCulture);
            }
        }
        
        /// <summary>
        /// A separate entry from ObjectMoved.
        /// </summary>
        internal static string TagMoved {
            get {
                return ResourceManager.GetString("TagMoved", resourceCulture);
            }
        }
        
        /// <summary>
        /// TagName and TagNameFiltering are separate entries.
        /// </summary>
        internal static string TagName {
            get {
                return ResourceManager.GetString("TagName", resourceCulture);
            }
        }
        
        /// <summary>
        /// A separate lookup from TagName.
        /// </summary>
        internal static string TagNameFiltering {
            get {
                return ResourceManager.GetString("TagNameFiltering", resourceCulture);
            }
        }
        
        /// <summary>
        /// TagNotFound and TagNotFoundInTable are separate entries.
        /// </summary>
        internal static string TagNotFound {
            get {
                return ResourceManager.GetString("TagNotFound", resourceCulture);
            }
        }
        
        /// <summary>
        /// A separate lookup from TagNotFound.
        /// </summary>
        internal static string TagNotFoundInTable {
            get {
                return ResourceManager.GetString("TagNotFoundInTable", resourceCulture);
            }
        }
        
        /// <summary>
        /// TagRebindingTemplateDestination and TagRebindingTemplateSource are separate entries.
        /// </summary>
        internal static string TagRebindingTemplateDestination {
            get {
                return ResourceManager.GetString("TagRebindingTemplateDestination", resourceCulture);
            }
        }
        
        /// <summary>
        /// A separate lookup from TagRebindingTemplateDestination.
        /// </summary>
        internal static string TagRebindingTemplateSource {
            get {
                return ResourceManager.GetString("TagRebindingTemplateSource", resourceCulture);
            }
        }
        
        /// <summary>
        /// Raw text; if it holds placeholders or separators, the caller uses it as stored.
        /// </summary>
        internal static string TagRebindingTemplatesFilesFilter {
            get {
                return ResourceManager.GetString("TagRebindingTemplatesFilesFilter", resourceCulture);
            }
        }
        
        /// <summary>
        /// TagScriptHandlerAdded and TagScriptHandlerDown are separate entries.
        /// </summary>
        internal static string TagScriptHandlerAdded {
            get {
                return ResourceManager.GetString("TagScriptHandlerAdded", resourceCulture);
            }
        }
        
        /// <summary>
        /// A separate lookup from TagScriptHandlerAdded.
        /// </summary>
        internal static string TagScriptHandlerDown {
            get {
                return ResourceManager.GetString("TagScriptHandlerDown", resourceCulture);
            }
        }
        
        /// <summary>
        /// The Tag_ keys with underscores are separate from the camel-cased Tag keys above.
        /// </summary>
        internal static string Tag_bind_self {
            get {
                return ResourceManager.GetString("Tag_bind_self", resourceCulture);
            }
        }
        
        /// <summary>
        /// A separate entry from Library_read_only.
        /// </summary>
        internal static string Tag_is_read_only {
            get {
                return ResourceManager.GetString("Tag_is_read_only", resourceCulture);
            }
        }
        
        /// <summary>
        /// A separate entry from AttributeNotFoundInPath.
        /// </summary>
        internal static string Tag_not_found_in_path {
            get {
                return ResourceManager.GetString("Tag_not_found_in_path", resourceCulture);
            }
        }
        
        /// <summary>
        /// A separate entry from TagDescriptorNoOwner.
        /// </summary>
        internal static string Tag_owner_is_null {
            get {
                return ResourceManager.GetString("Tag_owner_is_null", resourceCulture);
            }
        }
        
        /// <summary>
        /// A separate entry from Object_not_tag.
        /// </summary>
        internal static string TaggedObject {
            get {
                return ResourceManager.GetString("TaggedObject", resourceCulture);
            }
        }
        
        /// <summary>
        /// A separate entry from the other _name_changed keys.
        /// </summary>
        internal static string TaggedObjectContainer_name_changed {
            get {
                return ResourceManager.GetString("TaggedObjectContainer_name_changed", resourceCulture);
            }
        }
        
        /// <summary>
        /// A separate entry from NotificationFilterTooltipText.
        /// </summary>
        internal static string TaggedObjectFilterTooltipText {
            get {
                return ResourceManager.GetString("TaggedObjectFilterTooltipText", resourceCulture);
            }
        }
        
        /// <summary>
        /// TaggedObjectNotFound has a Description companion that is read separately.
        /// </summary>
        internal static string TaggedObjectNotFound {
            get {
                return ResourceManager.GetString("TaggedObjectNotFound", resourceCulture);
            }
        }
        
        /// <summary>
        /// A separate lookup from TaggedObjectNotFound.
        /// </summary>
        internal static string TaggedObjectNotFoundDescription {
            get {
                return ResourceManager.GetString("TaggedObjectNotFoundDescription", resourceCulture);
            }
        }
        
        /// <summary>
        /// The TaggedObject_ keys use underscores and lowercase suffixes that must match exactly.
        /// </summary>
        internal static string TaggedObject_already_exists {
            get {
                return ResourceManager.GetString("TaggedObject_already_exists", resourceCulture);
            }
        }
        
        /// <summary>
        /// A separate entry from TagDescriptor_is_library_changed.
        /// </summary>
        internal static string TaggedObject_is_library_changed {
            get {
                return ResourceManager.GetString("TaggedObject_is_library_changed", resourceCulture);
            }
        }
        
        /// <summary>
        /// A separate entry from Library_part_not_found.
        /// </summary>
        internal static string TaggedObject_library_part_not_found {
            get {
                return ResourceManager.GetString("TaggedObject_library_part_not_found", resourceCulture);
            }
        }
        
        /// <summary>
        /// A separate entry from Node_not_in_tree.
        /// </summary>
        internal static string TaggedObject_not_in_tree_node {
            get {
                return ResourceManager.GetString("TaggedObject_not_in_tree_node", resourceCulture);
            }
        }
        
        /// <summary>
        /// A separate entry from MustSaveObjectBeforeReload.
        /// </summary>
        internal static string TaggedObject_reloaded {
            get {
                return ResourceManager.GetString("TaggedObject_reloaded", resourceCulture);
            }
        }
        
        /// <summary>
        /// The plural Tags is separate from TagName and TaggedObject.
        /// </summary>
        internal static string Tags {
            get {
                return ResourceManager.GetString("Tags", resourceCulture);
            }
        }
        
        /// <summary>
        /// Looked up with the current resourceCulture each time.
        /// </summary>
        internal static string Wizard_occured_error {
            get {
                return ResourceManager.GetString("Wizard_occured_error", resourceCulture);
            }
        }
        
        /// <summary>
        /// A lowercase key; with the default case-sensitive lookup, None would not find it.
        /// </summary>
        internal static string none {
            get {
                return ResourceManager.GetString("none", resourceCulture);
            }
        }
    }
}
