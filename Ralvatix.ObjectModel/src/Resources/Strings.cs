/*
 * Provides named, read-only access to localized text entries, one static property per entry. Each
 * getter looks its text up at call time through the class's shared ResourceManager, passing the
 * shared resourceCulture field. The key each getter passes is a string literal identical to its
 * own property name, so that literal, not the property name, decides which resource entry is read.
 * Nothing is cached here: every read repeats the lookup, so changing resourceCulture between two
 * reads can change what the second read returns.
 */
namespace Ralvatix.ObjectModel.Resources {
    internal partial class Strings {
        
        /// <summary>
        /// Asks ResourceManager.GetString for the entry keyed "ProjectItem_must_be" in
        /// resourceCulture. When that culture lacks the key, the lookup falls back through parent
        /// cultures to the neutral resources. It returns null only when none of them holds the key.
        /// </summary>
        internal static string ProjectItem_must_be {
            get {
                return ResourceManager.GetString("ProjectItem_must_be", resourceCulture);
            }
        }
        
        /// <summary>
        /// The key literal is matched exactly against entry names and is never checked at compile
        /// time. Renaming the property with a refactoring tool leaves the literal as it was.
        /// Editing the literal without renaming the resource entry to match compiles cleanly but
        /// makes the getter return null at run time.
        /// </summary>
        internal static string ProjectItemBrowsingProtect {
            get {
                return ResourceManager.GetString("ProjectItemBrowsingProtect", resourceCulture);
            }
        }
        
        /// <summary>
        /// The three ProjectItemOldVersion getters (Closing, Opened, Saving) read three independent
        /// entries. Nothing in the code links them. Adding a fourth state needs both a new resource
        /// entry and a new getter written in this same shape.
        /// </summary>
        internal static string ProjectItemOldVersionClosing {
            get {
                return ResourceManager.GetString("ProjectItemOldVersionClosing", resourceCulture);
            }
        }
        
        /// <summary>
        /// The same resourceCulture value drives every getter in the class. A caller cannot request
        /// this one string in another language through the property; it would have to call
        /// ResourceManager with its own culture.
        /// </summary>
        internal static string ProjectItemOldVersionOpened {
            get {
                return ResourceManager.GetString("ProjectItemOldVersionOpened", resourceCulture);
            }
        }
        
        /// <summary>
        /// There is no setter. The returned text can change only by editing the resources or by
        /// changing the culture that the lookup uses.
        /// </summary>
        internal static string ProjectItemOldVersionSaving {
            get {
                return ResourceManager.GetString("ProjectItemOldVersionSaving", resourceCulture);
            }
        }
        
        /// <summary>
        /// ProjectItemVersion, ProjectItemVersionChanged and ProjectItemVersionDescription form a
        /// name / Changed / Description triple. The same shape recurs below for the reserve ports,
        /// the server addresses and the database interval. Each member is fetched on its own, with
        /// no shared state beyond the manager and the culture.
        /// </summary>
        internal static string ProjectItemVersion {
            get {
                return ResourceManager.GetString("ProjectItemVersion", resourceCulture);
            }
        }
        
        /// <summary>
        /// A translation that supplies only some members of a family does not fail. For example, if
        /// a regional culture defines ProjectItemVersion but not this key, fallback returns the
        /// neutral text for this one. The caller then receives a mix of languages rather than null.
        /// </summary>
        internal static string ProjectItemVersionChanged {
            get {
                return ResourceManager.GetString("ProjectItemVersionChanged", resourceCulture);
            }
        }
        
        /// <summary>
        /// Resource keys are compared case-sensitively by default. A resource entry spelled
        /// "ProjectitemVersionDescription" would therefore not satisfy this lookup, and the getter
        /// would fall back or return null.
        /// </summary>
        internal static string ProjectItemVersionDescription {
            get {
                return ResourceManager.GetString("ProjectItemVersionDescription", resourceCulture);
            }
        }
        
        /// <summary>
        /// Worked example of the fallback chain. With resourceCulture set to fr-CA, the key
        /// "ProjectLoadSpeed" is tried in fr-CA, then fr, then the neutral set, and the first match
        /// is returned.
        /// </summary>
        internal static string ProjectLoadSpeed {
            get {
                return ResourceManager.GetString("ProjectLoadSpeed", resourceCulture);
            }
        }
        
        /// <summary>
        /// When resourceCulture is null, the lookup uses the calling thread's CurrentUICulture. Two
        /// threads with different UI cultures can then read different text from this same property
        /// at the same moment.
        /// </summary>
        internal static string ProjectNotFound {
            get {
                return ResourceManager.GetString("ProjectNotFound", resourceCulture);
            }
        }
        
        /// <summary>
        /// Project-level counterpart of the ProjectItemOldVersion trio above. The keys differ from
        /// those only by the absence of "Item", so they are separate entries that can carry
        /// different text.
        /// </summary>
        internal static string ProjectOldVersionClosing {
            get {
                return ResourceManager.GetString("ProjectOldVersionClosing", resourceCulture);
            }
        }
        
        /// <summary>
        /// A missing individual key yields null, as described above. If no resource set can be
        /// found at all, even for the neutral culture, GetString throws
        /// MissingManifestResourceException instead of returning null.
        /// </summary>
        internal static string ProjectOldVersionOpened {
            get {
                return ResourceManager.GetString("ProjectOldVersionOpened", resourceCulture);
            }
        }
        
        /// <summary>
        /// GetString expects the stored entry to be a string. If an entry under this key held some
        /// other object type, the call would throw InvalidOperationException rather than convert
        /// it.
        /// </summary>
        internal static string ProjectOldVersionSaving {
            get {
                return ResourceManager.GetString("ProjectOldVersionSaving", resourceCulture);
            }
        }
        
        /// <summary>
        /// Every read performs a fresh lookup. Code that reads this property inside a tight loop
        /// repeats that work on each pass; copying the value to a local first avoids it.
        /// </summary>
        internal static string ProjectProbablyNotSaved {
            get {
                return ResourceManager.GetString("ProjectProbablyNotSaved", resourceCulture);
            }
        }
        
        /// <summary>
        /// ProjectsEquals, ProjectsNonEquals and ProjectsNonEqualsOrNotReservationError are three
        /// unrelated lookups. Their shared prefix is only a naming convention, and the manager
        /// performs no prefix matching.
        /// </summary>
        internal static string ProjectsEquals {
            get {
                return ResourceManager.GetString("ProjectsEquals", resourceCulture);
            }
        }
        
        /// <summary>
        /// Placement in this list has no effect on lookup. Entries can be reordered freely, and
        /// only the literal passed to GetString matters.
        /// </summary>
        internal static string ProjectsNonEquals {
            get {
                return ResourceManager.GetString("ProjectsNonEquals", resourceCulture);
            }
        }
        
        /// <summary>
        /// The property is internal, so code outside this assembly cannot reach the text through
        /// this getter.
        /// </summary>
        internal static string ProjectsNonEqualsOrNotReservationError {
            get {
                return ResourceManager.GetString("ProjectsNonEqualsOrNotReservationError", resourceCulture);
            }
        }
        
        /// <summary>
        /// The listing follows a comparison in which "_" sorts ahead of letters. That is why
        /// Property_ColumnHeaderText comes before PropertyArguments, although ordinal order ('_' is
        /// 0x5F, 'A' is 0x41) would put PropertyArguments first. ProjectItem_must_be preceding
        /// ProjectItemBrowsingProtect shows the same rule.
        /// </summary>
        internal static string Property_ColumnHeaderText {
            get {
                return ResourceManager.GetString("Property_ColumnHeaderText", resourceCulture);
            }
        }
        
        /// <summary>
        /// The literal has to match the resource entry character for character, including the
        /// letter order exactly as written here. Changing the spelling only in code makes the
        /// lookup miss.
        /// </summary>
        internal static string Property_ColumnWidht {
            get {
                return ResourceManager.GetString("Property_ColumnWidht", resourceCulture);
            }
        }
        
        /// <summary>
        /// The Property_ getters read entries whose keys contain an underscore. Underscores are
        /// ordinary characters in the key, and they play no part in grouping or nesting.
        /// </summary>
        internal static string Property_WebManager {
            get {
                return ResourceManager.GetString("Property_WebManager", resourceCulture);
            }
        }
        
        /// <summary>
        /// Removing a getter while its entry stays in the resources is harmless to lookup. Removing
        /// the entry while the getter stays compiles fine and surfaces only when the property is
        /// read.
        /// </summary>
        internal static string Property_WebServices {
            get {
                return ResourceManager.GetString("Property_WebServices", resourceCulture);
            }
        }
        
        /// <summary>
        /// PropertyArguments and PropertyIncorrect carry no underscore, so they are distinct from
        /// any Property_ key even where the remaining text overlaps.
        /// </summary>
        internal static string PropertyArguments {
            get {
                return ResourceManager.GetString("PropertyArguments", resourceCulture);
            }
        }
        
        internal static string PropertyIncorrect {
            get {
                return ResourceManager.GetString("PropertyIncorrect", resourceCulture);
            }
        }
        
        /// <summary>
        /// Callers reference this text through the property, so a removed or renamed property
        /// breaks their build. A removed resource entry does not.
        /// </summary>
        internal static string ProxyNotFound {
            get {
                return ResourceManager.GetString("ProxyNotFound", resourceCulture);
            }
        }
        
        /// <summary>
        /// Quality and QualityAlarmColumnType are separate keys. The shorter key is not a prefix
        /// lookup for the longer one. Severity and SeverityAlarmColumnType further down follow the
        /// same pairing.
        /// </summary>
        internal static string Quality {
            get {
                return ResourceManager.GetString("Quality", resourceCulture);
            }
        }
        
        internal static string QualityAlarmColumnType {
            get {
                return ResourceManager.GetString("QualityAlarmColumnType", resourceCulture);
            }
        }
        
        /// <summary>
        /// Key length has no bearing on the lookup. Long keys such as this one are matched exactly
        /// like short ones.
        /// </summary>
        internal static string QuantityOfDataSourcesIsBetterOfAcceptably {
            get {
                return ResourceManager.GetString("QuantityOfDataSourcesIsBetterOfAcceptably", resourceCulture);
            }
        }
        
        /// <summary>
        /// The Query and Question getters that follow are plain lookups with the same fallback
        /// rules. None of them formats or alters the text before returning it.
        /// </summary>
        internal static string QueryEndpointsList {
            get {
                return ResourceManager.GetString("QueryEndpointsList", resourceCulture);
            }
        }
        
        /// <summary>
        /// The text comes back exactly as stored. Any placeholders the stored entry may contain are
        /// left for the caller to fill.
        /// </summary>
        internal static string QueryToDeleteProjectItem {
            get {
                return ResourceManager.GetString("QueryToDeleteProjectItem", resourceCulture);
            }
        }
        
        /// <summary>
        /// If resourceCulture is set to a culture that has no satellite resources, the lookup
        /// starts at that culture and proceeds straight to its parents and then to the neutral set.
        /// </summary>
        internal static string QuestionEndpointsBuilder {
            get {
                return ResourceManager.GetString("QuestionEndpointsBuilder", resourceCulture);
            }
        }
        
        internal static string QuestionOnDeleteEndpoint {
            get {
                return ResourceManager.GetString("QuestionOnDeleteEndpoint", resourceCulture);
            }
        }
        
        /// <summary>
        /// The value is recomputed per access, so a UI built once keeps the old text after a
        /// culture change. Only a fresh read of the property reflects the new culture.
        /// </summary>
        internal static string QuestionSaveManagerEditor {
            get {
                return ResourceManager.GetString("QuestionSaveManagerEditor", resourceCulture);
            }
        }
        
        internal static string QuestionToSave {
            get {
                return ResourceManager.GetString("QuestionToSave", resourceCulture);
            }
        }
        
        internal static string QuestionWebScriptUpdate {
            get {
                return ResourceManager.GetString("QuestionWebScriptUpdate", resourceCulture);
            }
        }
        
        /// <summary>
        /// ReactionFunc and RealChangeRate sit between the Question and Rebinding groups only
        /// because of sort order.
        /// </summary>
        internal static string ReactionFunc {
            get {
                return ResourceManager.GetString("ReactionFunc", resourceCulture);
            }
        }
        
        internal static string RealChangeRate {
            get {
                return ResourceManager.GetString("RealChangeRate", resourceCulture);
            }
        }
        
        /// <summary>
        /// The Rebinding getters (Arguments through Title) and the Rebind getters that follow are
        /// two separate key families. For example, "RebindingTags" and "RebindTagsTreeObject" share
        /// no entry.
        /// </summary>
        internal static string RebindingArguments {
            get {
                return ResourceManager.GetString("RebindingArguments", resourceCulture);
            }
        }
        
        /// <summary>
        /// The key literal and the property name are identical here, as they are throughout the
        /// class. That identity is what lets a reader find the resource entry from the property
        /// name alone.
        /// </summary>
        internal static string RebindingComplited {
            get {
                return ResourceManager.GetString("RebindingComplited", resourceCulture);
            }
        }
        
        internal static string RebindingObjects {
            get {
                return ResourceManager.GetString("RebindingObjects", resourceCulture);
            }
        }
        
        internal static string RebindingObjectsDescription {
            get {
                return ResourceManager.GetString("RebindingObjectsDescription", resourceCulture);
            }
        }
        
        /// <summary>
        /// RebindingTags and RebindingTagsDescription form a name / Description pair. The same is
        /// true of RebindingObjects and RebindingObjectsDescription above. Each pair is two
        /// lookups.
        /// </summary>
        internal static string RebindingTags {
            get {
                return ResourceManager.GetString("RebindingTags", resourceCulture);
            }
        }
        
        internal static string RebindingTagsDescription {
            get {
                return ResourceManager.GetString("RebindingTagsDescription", resourceCulture);
            }
        }
        
        internal static string RebindingTemplate {
            get {
                return ResourceManager.GetString("RebindingTemplate", resourceCulture);
            }
        }
        
        /// <summary>
        /// Reading RebindingTemplateDefaultName does not read RebindingTemplate first. Each getter
        /// depends only on its own key.
        /// </summary>
        internal static string RebindingTemplateDefaultName {
            get {
                return ResourceManager.GetString("RebindingTemplateDefaultName", resourceCulture);
            }
        }
        
        internal static string RebindingTitle {
            get {
                return ResourceManager.GetString("RebindingTitle", resourceCulture);
            }
        }
        
        /// <summary>
        /// The Rebind family sorts after Rebinding because the comparison ignores case. At the
        /// seventh character 'i' and 'I' compare equal, then "ng" is compared with "nv", and 'g'
        /// precedes 'v'.
        /// </summary>
        internal static string RebindInvalidParms {
            get {
                return ResourceManager.GetString("RebindInvalidParms", resourceCulture);
            }
        }
        
        internal static string RebindNotFoundCompatibility {
            get {
                return ResourceManager.GetString("RebindNotFoundCompatibility", resourceCulture);
            }
        }
        
        internal static string RebindNotFoundRebindTagsFulfilConditions {
            get {
                return ResourceManager.GetString("RebindNotFoundRebindTagsFulfilConditions", resourceCulture);
            }
        }
        
        internal static string RebindNotFoundSourceBind {
            get {
                return ResourceManager.GetString("RebindNotFoundSourceBind", resourceCulture);
            }
        }
        
        /// <summary>
        /// Resolved against the same resourceCulture as every other getter, so its language always
        /// agrees with the others unless an entry is missing in that culture.
        /// </summary>
        internal static string RebindResultOk {
            get {
                return ResourceManager.GetString("RebindResultOk", resourceCulture);
            }
        }
        
        internal static string RebindSelectEtalonObject {
            get {
                return ResourceManager.GetString("RebindSelectEtalonObject", resourceCulture);
            }
        }
        
        internal static string RebindSelectRebindObject {
            get {
                return ResourceManager.GetString("RebindSelectRebindObject", resourceCulture);
            }
        }
        
        internal static string RebindTagsMessageTitle {
            get {
                return ResourceManager.GetString("RebindTagsMessageTitle", resourceCulture);
            }
        }
        
        internal static string RebindTagsNotFoundRebindObject {
            get {
                return ResourceManager.GetString("RebindTagsNotFoundRebindObject", resourceCulture);
            }
        }
        
        internal static string RebindTagsNotParms {
            get {
                return ResourceManager.GetString("RebindTagsNotParms", resourceCulture);
            }
        }
        
        internal static string RebindTagsTreeObject {
            get {
                return ResourceManager.GetString("RebindTagsTreeObject", resourceCulture);
            }
        }
        
        /// <summary>
        /// RecalculateConditionsByStartProject, RecalculateConditionsByStartProjectChanged and
        /// RecalculateConditionsDescription are three independent keys. A translation may cover any
        /// subset of them.
        /// </summary>
        internal static string RecalculateConditionsByStartProject {
            get {
                return ResourceManager.GetString("RecalculateConditionsByStartProject", resourceCulture);
            }
        }
        
        internal static string RecalculateConditionsByStartProjectChanged {
            get {
                return ResourceManager.GetString("RecalculateConditionsByStartProjectChanged", resourceCulture);
            }
        }
        
        internal static string RecalculateConditionsDescription {
            get {
                return ResourceManager.GetString("RecalculateConditionsDescription", resourceCulture);
            }
        }
        
        /// <summary>
        /// The property performs no null check on the result. A missing key reaches the caller as
        /// null.
        /// </summary>
        internal static string ReceivingValueTypeFromBindingError {
            get {
                return ResourceManager.GetString("ReceivingValueTypeFromBindingError", resourceCulture);
            }
        }
        
        /// <summary>
        /// RecordingAlarmLog and RecordingAlarmLogDescription are a name / Description pair read
        /// separately.
        /// </summary>
        internal static string RecordingAlarmLog {
            get {
                return ResourceManager.GetString("RecordingAlarmLog", resourceCulture);
            }
        }
        
        internal static string RecordingAlarmLogDescription {
            get {
                return ResourceManager.GetString("RecordingAlarmLogDescription", resourceCulture);
            }
        }
        
        internal static string ReferenceToDeletedObject {
            get {
                return ResourceManager.GetString("ReferenceToDeletedObject", resourceCulture);
            }
        }
        
        /// <summary>
        /// RegisterNonoperabilityStatus sorts before RegisterStatus because 'N' precedes 'S' once
        /// case is ignored.
        /// </summary>
        internal static string RegisterNonoperabilityStatus {
            get {
                return ResourceManager.GetString("RegisterNonoperabilityStatus", resourceCulture);
            }
        }
        
        internal static string RegisterStatus {
            get {
                return ResourceManager.GetString("RegisterStatus", resourceCulture);
            }
        }
        
        internal static string ReloadingObjects {
            get {
                return ResourceManager.GetString("ReloadingObjects", resourceCulture);
            }
        }
        
        /// <summary>
        /// The Remote getters (RemoteAccessLicenseDescription through RemoteProjectConnectionError)
        /// use separate keys. RemoteAccessNotLicensed and RemoteControlLicenseDescription do not
        /// share an entry.
        /// </summary>
        internal static string RemoteAccessLicenseDescription {
            get {
                return ResourceManager.GetString("RemoteAccessLicenseDescription", resourceCulture);
            }
        }
        
        internal static string RemoteAccessNotLicensed {
            get {
                return ResourceManager.GetString("RemoteAccessNotLicensed", resourceCulture);
            }
        }
        
        internal static string RemoteConnect {
            get {
                return ResourceManager.GetString("RemoteConnect", resourceCulture);
            }
        }
        
        internal static string RemoteControlLicenseDescription {
            get {
                return ResourceManager.GetString("RemoteControlLicenseDescription", resourceCulture);
            }
        }
        
        internal static string RemoteProjectConnectionError {
            get {
                return ResourceManager.GetString("RemoteProjectConnectionError", resourceCulture);
            }
        }
        
        /// <summary>
        /// Rename and Rename_description are distinct keys. The underscore form sorts directly
        /// after its base name under the ordering used here.
        /// </summary>
        internal static string Rename {
            get {
                return ResourceManager.GetString("Rename", resourceCulture);
            }
        }
        
        internal static string Rename_description {
            get {
                return ResourceManager.GetString("Rename_description", resourceCulture);
            }
        }
        
        /// <summary>
        /// RenameArgumentQuestion sorts ahead of RenamingArgument because 'A' precedes 'i' when
        /// case is ignored.
        /// </summary>
        internal static string RenameArgumentQuestion {
            get {
                return ResourceManager.GetString("RenameArgumentQuestion", resourceCulture);
            }
        }
        
        internal static string RenamingArgument {
            get {
                return ResourceManager.GetString("RenamingArgument", resourceCulture);
            }
        }
        
        /// <summary>
        /// The Reservation and Reserve getters run on to ReservеSlaveServicePort. Each reads its
        /// own entry, and the shared stem implies no grouping in the resources.
        /// </summary>
        internal static string ReservationDenied {
            get {
                return ResourceManager.GetString("ReservationDenied", resourceCulture);
            }
        }
        
        internal static string ReservationMasterChannelClosed {
            get {
                return ResourceManager.GetString("ReservationMasterChannelClosed", resourceCulture);
            }
        }
        
        internal static string ReservationMasterChannelCreated {
            get {
                return ResourceManager.GetString("ReservationMasterChannelCreated", resourceCulture);
            }
        }
        
        internal static string ReservationMasterForClientsChannelCreated {
            get {
                return ResourceManager.GetString("ReservationMasterForClientsChannelCreated", resourceCulture);
            }
        }
        
        internal static string ReservationSlaveForClientsChannelCreated {
            get {
                return ResourceManager.GetString("ReservationSlaveForClientsChannelCreated", resourceCulture);
            }
        }
        
        /// <summary>
        /// ReservedWord precedes ReservePortChanged only under a case-insensitive comparison.
        /// Ordinally, 'P' (0x50) would come before 'd' (0x64).
        /// </summary>
        internal static string ReservedWord {
            get {
                return ResourceManager.GetString("ReservedWord", resourceCulture);
            }
        }
        
        /// <summary>
        /// ReservePortChanged, ReservePortDescription and the ReserveServicePort and
        /// ReserveServerIPAddress triples follow the name / Changed / Description shape. Each is a
        /// separate lookup.
        /// </summary>
        internal static string ReservePortChanged {
            get {
                return ResourceManager.GetString("ReservePortChanged", resourceCulture);
            }
        }
        
        internal static string ReservePortDescription {
            get {
                return ResourceManager.GetString("ReservePortDescription", resourceCulture);
            }
        }
        
        /// <summary>
        /// The ReserveServerIPAddress triple parallels the ServerIPAddress triple further down. The
        /// keys differ by the "Reserve" prefix and resolve to separate entries.
        /// </summary>
        internal static string ReserveServerIPAddress {
            get {
                return ResourceManager.GetString("ReserveServerIPAddress", resourceCulture);
            }
        }
        
        internal static string ReserveServerIPAddressChanged {
            get {
                return ResourceManager.GetString("ReserveServerIPAddressChanged", resourceCulture);
            }
        }
        
        internal static string ReserveServerIPAddressDescription {
            get {
                return ResourceManager.GetString("ReserveServerIPAddressDescription", resourceCulture);
            }
        }
        
        internal static string ReserveServicePort {
            get {
                return ResourceManager.GetString("ReserveServicePort", resourceCulture);
            }
        }
        
        internal static string ReserveServicePortChanged {
            get {
                return ResourceManager.GetString("ReserveServicePortChanged", resourceCulture);
            }
        }
        
        internal static string ReserveServicePortDescription {
            get {
                return ResourceManager.GetString("ReserveServicePortDescription", resourceCulture);
            }
        }
        
        /// <summary>
        /// ReserveSlaveServicePortDescription is spelled with plain Latin letters throughout. Its
        /// key therefore differs from the one used at the next but one getter.
        /// </summary>
        internal static string ReserveSlaveServicePortDescription {
            get {
                return ResourceManager.GetString("ReserveSlaveServicePortDescription", resourceCulture);
            }
        }
        
        /// <summary>
        /// ReservsationSupport is written exactly as its resource key. The literal must stay
        /// identical to the entry name for the lookup to succeed.
        /// </summary>
        internal static string ReservsationSupport {
            get {
                return ResourceManager.GetString("ReservsationSupport", resourceCulture);
            }
        }
        
        /// <summary>
        /// The identifier and key contain a letter that looks like the Latin "e" after "Reserv" but
        /// is a different character. Typing the name by hand with a Latin "e" produces a different
        /// identifier and a different key. That character also explains why this entry sorts after
        /// ReservsationSupport rather than among the other ReserveS… entries.
        /// </summary>
        internal static string ReservеSlaveServicePort {
            get {
                return ResourceManager.GetString("ReservеSlaveServicePort", resourceCulture);
            }
        }
        
        /// <summary>
        /// RestoreOpenProjectFromBackup and the entries through RuntimeParameterNotFound are
        /// independent lookups under the same rules.
        /// </summary>
        internal static string RestoreOpenProjectFromBackup {
            get {
                return ResourceManager.GetString("RestoreOpenProjectFromBackup", resourceCulture);
            }
        }
        
        internal static string ResultMnemoschemesToSceneColumn {
            get {
                return ResourceManager.GetString("ResultMnemoschemesToSceneColumn", resourceCulture);
            }
        }
        
        internal static string ReturnToNormalState {
            get {
                return ResourceManager.GetString("ReturnToNormalState", resourceCulture);
            }
        }
        
        /// <summary>
        /// Revert_unlock and Revert_unlock_desc are a pair whose second key extends the first.
        /// Exact matching keeps them apart.
        /// </summary>
        internal static string Revert_unlock {
            get {
                return ResourceManager.GetString("Revert_unlock", resourceCulture);
            }
        }
        
        internal static string Revert_unlock_desc {
            get {
                return ResourceManager.GetString("Revert_unlock_desc", resourceCulture);
            }
        }
        
        internal static string RootNode {
            get {
                return ResourceManager.GetString("RootNode", resourceCulture);
            }
        }
        
        internal static string RuntimeParameterNotFound {
            get {
                return ResourceManager.GetString("RuntimeParameterNotFound", resourceCulture);
            }
        }
        
        /// <summary>
        /// Save_object_question and SaveObjectQuestion are two different keys, told apart by
        /// underscores and letter case. Each can hold its own text, and neither falls back to the
        /// other.
        /// </summary>
        internal static string Save_object_question {
            get {
                return ResourceManager.GetString("Save_object_question", resourceCulture);
            }
        }
        
        internal static string Save_operation {
            get {
                return ResourceManager.GetString("Save_operation", resourceCulture);
            }
        }
        
        /// <summary>
        /// SaveAckValueFromMaster, SaveAlarmLogItemFromMaster and SaveInputUserValueFromMaster
        /// share a suffix but are read one by one.
        /// </summary>
        internal static string SaveAckValueFromMaster {
            get {
                return ResourceManager.GetString("SaveAckValueFromMaster", resourceCulture);
            }
        }
        
        internal static string SaveAlarmLogItemFromMaster {
            get {
                return ResourceManager.GetString("SaveAlarmLogItemFromMaster", resourceCulture);
            }
        }
        
        internal static string SaveAttributeChanges {
            get {
                return ResourceManager.GetString("SaveAttributeChanges", resourceCulture);
            }
        }
        
        internal static string SaveChangesQuestion {
            get {
                return ResourceManager.GetString("SaveChangesQuestion", resourceCulture);
            }
        }
        
        /// <summary>
        /// SaveDatabaseInterval and SaveDatabaseIntervalDescription form a name / Description pair.
        /// </summary>
        internal static string SaveDatabaseInterval {
            get {
                return ResourceManager.GetString("SaveDatabaseInterval", resourceCulture);
            }
        }
        
        internal static string SaveDatabaseIntervalDescription {
            get {
                return ResourceManager.GetString("SaveDatabaseIntervalDescription", resourceCulture);
            }
        }
        
        internal static string SaveInputUserValueFromMaster {
            get {
                return ResourceManager.GetString("SaveInputUserValueFromMaster", resourceCulture);
            }
        }
        
        internal static string SaveObjectQuestion {
            get {
                return ResourceManager.GetString("SaveObjectQuestion", resourceCulture);
            }
        }
        
        /// <summary>
        /// SaveProject_prompt and SaveProjectComplited, and the ProjectItem forms after them, use
        /// four distinct keys. The prompt and completion texts come from separate entries.
        /// </summary>
        internal static string SaveProject_prompt {
            get {
                return ResourceManager.GetString("SaveProject_prompt", resourceCulture);
            }
        }
        
        internal static string SaveProjectComplited {
            get {
                return ResourceManager.GetString("SaveProjectComplited", resourceCulture);
            }
        }
        
        internal static string SaveProjectItem_prompt {
            get {
                return ResourceManager.GetString("SaveProjectItem_prompt", resourceCulture);
            }
        }
        
        internal static string SaveProjectItemComplited {
            get {
                return ResourceManager.GetString("SaveProjectItemComplited", resourceCulture);
            }
        }
        
        internal static string SaveScriptDescriptor {
            get {
                return ResourceManager.GetString("SaveScriptDescriptor", resourceCulture);
            }
        }
        
        /// <summary>
        /// The ScaleMode and ScaleType getters each read one entry. The property names do not bind
        /// them to any enumeration values.
        /// </summary>
        internal static string ScaleModeGrowAndShrink {
            get {
                return ResourceManager.GetString("ScaleModeGrowAndShrink", resourceCulture);
            }
        }
        
        internal static string ScaleModeGrowOnly {
            get {
                return ResourceManager.GetString("ScaleModeGrowOnly", resourceCulture);
            }
        }
        
        internal static string ScaleTypeNo {
            get {
                return ResourceManager.GetString("ScaleTypeNo", resourceCulture);
            }
        }
        
        internal static string ScaleTypeProportional {
            get {
                return ResourceManager.GetString("ScaleTypeProportional", resourceCulture);
            }
        }
        
        internal static string ScaleTypeXForm {
            get {
                return ResourceManager.GetString("ScaleTypeXForm", resourceCulture);
            }
        }
        
        /// <summary>
        /// SceneLicationHorizontal and SceneLicationVertical are matched literally, exactly as
        /// written, against their resource entries.
        /// </summary>
        internal static string SceneLicationHorizontal {
            get {
                return ResourceManager.GetString("SceneLicationHorizontal", resourceCulture);
            }
        }
        
        internal static string SceneLicationVertical {
            get {
                return ResourceManager.GetString("SceneLicationVertical", resourceCulture);
            }
        }
        
        /// <summary>
        /// Script, Scripts and Scripts_for are three separate keys. Matching is exact, so "Script"
        /// never returns the entry stored under "Scripts".
        /// </summary>
        internal static string Script {
            get {
                return ResourceManager.GetString("Script", resourceCulture);
            }
        }
        
        internal static string ScriptAdded {
            get {
                return ResourceManager.GetString("ScriptAdded", resourceCulture);
            }
        }
        
        internal static string ScriptAssemblyIsRunning {
            get {
                return ResourceManager.GetString("ScriptAssemblyIsRunning", resourceCulture);
            }
        }
        
        internal static string ScriptAttributeBindings {
            get {
                return ResourceManager.GetString("ScriptAttributeBindings", resourceCulture);
            }
        }
        
        internal static string ScriptAttributeBindingsDescriptor {
            get {
                return ResourceManager.GetString("ScriptAttributeBindingsDescriptor", resourceCulture);
            }
        }
        
        internal static string ScriptChange {
            get {
                return ResourceManager.GetString("ScriptChange", resourceCulture);
            }
        }
        
        internal static string ScriptDataSourceColumnsChanged {
            get {
                return ResourceManager.GetString("ScriptDataSourceColumnsChanged", resourceCulture);
            }
        }
        
        internal static string ScriptDataSourceWizardDescription {
            get {
                return ResourceManager.GetString("ScriptDataSourceWizardDescription", resourceCulture);
            }
        }
        
        internal static string ScriptDataSourceWizardName {
            get {
                return ResourceManager.GetString("ScriptDataSourceWizardName", resourceCulture);
            }
        }
        
        /// <summary>
        /// The ScriptDescriptor_ getters (added through up) all carry an underscore after the stem.
        /// They are unrelated to ScriptDescriptorName and ScriptDescriptorType_description, which
        /// follow them in sort order.
        /// </summary>
        internal static string ScriptDescriptor_added {
            get {
                return ResourceManager.GetString("ScriptDescriptor_added", resourceCulture);
            }
        }
        
        internal static string ScriptDescriptor_cleared {
            get {
                return ResourceManager.GetString("ScriptDescriptor_cleared", resourceCulture);
            }
        }
        
        internal static string ScriptDescriptor_description {
            get {
                return ResourceManager.GetString("ScriptDescriptor_description", resourceCulture);
            }
        }
        
        internal static string ScriptDescriptor_description_changed {
            get {
                return ResourceManager.GetString("ScriptDescriptor_description_changed", resourceCulture);
            }
        }
        
        internal static string ScriptDescriptor_down {
            get {
                return ResourceManager.GetString("ScriptDescriptor_down", resourceCulture);
            }
        }
        
        internal static string ScriptDescriptor_is_library {
            get {
                return ResourceManager.GetString("ScriptDescriptor_is_library", resourceCulture);
            }
        }
        
        /// <summary>
        /// ScriptDescriptor_is_library and ScriptDescriptor_is_library_changed are independent. The
        /// _changed key can resolve in a culture where the base key falls back, and the reverse
        /// also holds.
        /// </summary>
        internal static string ScriptDescriptor_is_library_changed {
            get {
                return ResourceManager.GetString("ScriptDescriptor_is_library_changed", resourceCulture);
            }
        }
        
        internal static string ScriptDescriptor_is_readonly {
            get {
                return ResourceManager.GetString("ScriptDescriptor_is_readonly", resourceCulture);
            }
        }
        
        internal static string ScriptDescriptor_name {
            get {
                return ResourceManager.GetString("ScriptDescriptor_name", resourceCulture);
            }
        }
        
        internal static string ScriptDescriptor_name_changed {
            get {
                return ResourceManager.GetString("ScriptDescriptor_name_changed", resourceCulture);
            }
        }
        
        internal static string ScriptDescriptor_removed {
            get {
                return ResourceManager.GetString("ScriptDescriptor_removed", resourceCulture);
            }
        }
        
        internal static string ScriptDescriptor_type_locator {
            get {
                return ResourceManager.GetString("ScriptDescriptor_type_locator", resourceCulture);
            }
        }
        
        internal static string ScriptDescriptor_up {
            get {
                return ResourceManager.GetString("ScriptDescriptor_up", resourceCulture);
            }
        }
        
        internal static string ScriptDescriptorName {
            get {
                return ResourceManager.GetString("ScriptDescriptorName", resourceCulture);
            }
        }
        
        internal static string ScriptDescriptorType_description {
            get {
                return ResourceManager.GetString("ScriptDescriptorType_description", resourceCulture);
            }
        }
        
        internal static string ScriptDescriptorTypeNotFound {
            get {
                return ResourceManager.GetString("ScriptDescriptorTypeNotFound", resourceCulture);
            }
        }
        
        /// <summary>
        /// ScriptError and ScriptErrorLocalCode are two entries. The longer key is not derived from
        /// the shorter one.
        /// </summary>
        internal static string ScriptError {
            get {
                return ResourceManager.GetString("ScriptError", resourceCulture);
            }
        }
        
        internal static string ScriptErrorLocalCode {
            get {
                return ResourceManager.GetString("ScriptErrorLocalCode", resourceCulture);
            }
        }
        
        /// <summary>
        /// The ScriptFilter… and ScriptIsLibrarian… getters form adjacent families. Each getter
        /// still resolves only its own literal.
        /// </summary>
        internal static string ScriptFilterLibrarianLinkNotValid {
            get {
                return ResourceManager.GetString("ScriptFilterLibrarianLinkNotValid", resourceCulture);
            }
        }
        
        internal static string ScriptFilterLibrarianLinkValid {
            get {
                return ResourceManager.GetString("ScriptFilterLibrarianLinkValid", resourceCulture);
            }
        }
        
        internal static string ScriptFilterValidityLibrarianLink {
            get {
                return ResourceManager.GetString("ScriptFilterValidityLibrarianLink", resourceCulture);
            }
        }
        
        internal static string ScriptIsLibrarian {
            get {
                return ResourceManager.GetString("ScriptIsLibrarian", resourceCulture);
            }
        }
        
        internal static string ScriptIsLibrarianFilter {
            get {
                return ResourceManager.GetString("ScriptIsLibrarianFilter", resourceCulture);
            }
        }
        
        internal static string ScriptIsLibrarianSorting {
            get {
                return ResourceManager.GetString("ScriptIsLibrarianSorting", resourceCulture);
            }
        }
        
        internal static string ScriptIsNotLibrarian {
            get {
                return ResourceManager.GetString("ScriptIsNotLibrarian", resourceCulture);
            }
        }
        
        internal static string ScriptLibrarianBindingFilterAction {
            get {
                return ResourceManager.GetString("ScriptLibrarianBindingFilterAction", resourceCulture);
            }
        }
        
        internal static string ScriptLibrarianFilterActionName {
            get {
                return ResourceManager.GetString("ScriptLibrarianFilterActionName", resourceCulture);
            }
        }
        
        internal static string ScriptMoved {
            get {
                return ResourceManager.GetString("ScriptMoved", resourceCulture);
            }
        }
        
        internal static string Scripts {
            get {
                return ResourceManager.GetString("Scripts", resourceCulture);
            }
        }
        
        internal static string Scripts_for {
            get {
                return ResourceManager.GetString("Scripts_for", resourceCulture);
            }
        }
        
        /// <summary>
        /// ScriptSortingActionByLibrarianPath and ScriptSortingActionByLibrarianSign differ only in
        /// their final word, and each key is looked up in full.
        /// </summary>
        internal static string ScriptSortingActionByLibrarianPath {
            get {
                return ResourceManager.GetString("ScriptSortingActionByLibrarianPath", resourceCulture);
            }
        }
        
        internal static string ScriptSortingActionByLibrarianSign {
            get {
                return ResourceManager.GetString("ScriptSortingActionByLibrarianSign", resourceCulture);
            }
        }
        
        internal static string ScriptTypeAdded {
            get {
                return ResourceManager.GetString("ScriptTypeAdded", resourceCulture);
            }
        }
        
        internal static string ScriptTypeMoved {
            get {
                return ResourceManager.GetString("ScriptTypeMoved", resourceCulture);
            }
        }
        
        /// <summary>
        /// ScriptTypes and ScriptTypesFilterTooltipText are separate keys, and neither one's text
        /// is derived from the other's.
        /// </summary>
        internal static string ScriptTypes {
            get {
                return ResourceManager.GetString("ScriptTypes", resourceCulture);
            }
        }
        
        internal static string ScriptTypesFilterTooltipText {
            get {
                return ResourceManager.GetString("ScriptTypesFilterTooltipText", resourceCulture);
            }
        }
        
        /// <summary>
        /// Seconds is a single-word key, resolved under the same culture and fallback rules as the
        /// longer keys.
        /// </summary>
        internal static string Seconds {
            get {
                return ResourceManager.GetString("Seconds", resourceCulture);
            }
        }
        
        /// <summary>
        /// Security, SecurityServiceNotFound and SecuritySettingsChanged share a stem but are three
        /// lookups.
        /// </summary>
        internal static string Security {
            get {
                return ResourceManager.GetString("Security", resourceCulture);
            }
        }
        
        internal static string SecurityServiceNotFound {
            get {
                return ResourceManager.GetString("SecurityServiceNotFound", resourceCulture);
            }
        }
        
        internal static string SecuritySettingsChanged {
            get {
                return ResourceManager.GetString("SecuritySettingsChanged", resourceCulture);
            }
        }
        
        internal static string SelectedAttributesNotFound {
            get {
                return ResourceManager.GetString("SelectedAttributesNotFound", resourceCulture);
            }
        }
        
        internal static string SelectedTypeNotSupported {
            get {
                return ResourceManager.GetString("SelectedTypeNotSupported", resourceCulture);
            }
        }
        
        /// <summary>
        /// The Select… getters through SelectTagDescriptorType are independent. SelectTag,
        /// SelectTagDescriptor and SelectTagDescriptorType are three distinct exact keys.
        /// </summary>
        internal static string SelectLibraryTaggedObjectOrFolder {
            get {
                return ResourceManager.GetString("SelectLibraryTaggedObjectOrFolder", resourceCulture);
            }
        }
        
        internal static string SelectLibraryTaggedObjectType {
            get {
                return ResourceManager.GetString("SelectLibraryTaggedObjectType", resourceCulture);
            }
        }
        
        internal static string SelectPresentations {
            get {
                return ResourceManager.GetString("SelectPresentations", resourceCulture);
            }
        }
        
        internal static string SelectScriptDescriptorType {
            get {
                return ResourceManager.GetString("SelectScriptDescriptorType", resourceCulture);
            }
        }
        
        internal static string SelectTag {
            get {
                return ResourceManager.GetString("SelectTag", resourceCulture);
            }
        }
        
        internal static string SelectTagDescriptor {
            get {
                return ResourceManager.GetString("SelectTagDescriptor", resourceCulture);
            }
        }
        
        internal static string SelectTagDescriptorType {
            get {
                return ResourceManager.GetString("SelectTagDescriptorType", resourceCulture);
            }
        }
        
        internal static string SendEvents {
            get {
                return ResourceManager.GetString("SendEvents", resourceCulture);
            }
        }
        
        internal static string SequenceParameter {
            get {
                return ResourceManager.GetString("SequenceParameter", resourceCulture);
            }
        }
        
        internal static string SerialInput {
            get {
                return ResourceManager.GetString("SerialInput", resourceCulture);
            }
        }
        
        /// <summary>
        /// The ServerIPAddress triple is the non-reserve counterpart of the ReserveServerIPAddress
        /// triple above. Editing one family's text leaves the other unchanged.
        /// </summary>
        internal static string ServerIPAddress {
            get {
                return ResourceManager.GetString("ServerIPAddress", resourceCulture);
            }
        }
        
        internal static string ServerIPAddressChanged {
            get {
                return ResourceManager.GetString("ServerIPAddressChanged", resourceCulture);
            }
        }
        
        internal static string ServerIPAddressDescription {
            get {
                return ResourceManager.GetString("ServerIPAddressDescription", resourceCulture);
            }
        }
        
        internal static string ServerProjectItemNotFound {
            get {
                return ResourceManager.GetString("ServerProjectItemNotFound", resourceCulture);
            }
        }
        
        internal static string ServerProjectNotLoaded {
            get {
                return ResourceManager.GetString("ServerProjectNotLoaded", resourceCulture);
            }
        }
        
        internal static string ServerStatus {
            get {
                return ResourceManager.GetString("ServerStatus", resourceCulture);
            }
        }
        
        /// <summary>
        /// ServerStatusMaster, ServerStatusSlave and ServerStatusUndefined are separate entries.
        /// Nothing here maps them from a status value; a caller chooses which property to read.
        /// </summary>
        internal static string ServerStatusMaster {
            get {
                return ResourceManager.GetString("ServerStatusMaster", resourceCulture);
            }
        }
        
        internal static string ServerStatusSlave {
            get {
                return ResourceManager.GetString("ServerStatusSlave", resourceCulture);
            }
        }
        
        internal static string ServerStatusUndefined {
            get {
                return ResourceManager.GetString("ServerStatusUndefined", resourceCulture);
            }
        }
        
        /// <summary>
        /// The ServerStoredObject… and ServerTree… getters are each a plain keyed lookup that
        /// returns null when no culture in the chain defines the key.
        /// </summary>
        internal static string ServerStoredObjectNotLoaded {
            get {
                return ResourceManager.GetString("ServerStoredObjectNotLoaded", resourceCulture);
            }
        }
        
        internal static string ServerTreeNodeInvalidType {
            get {
                return ResourceManager.GetString("ServerTreeNodeInvalidType", resourceCulture);
            }
        }
        
        internal static string ServerTreeNodeNotFound {
            get {
                return ResourceManager.GetString("ServerTreeNodeNotFound", resourceCulture);
            }
        }
        
        internal static string ServerTreeNotFound {
            get {
                return ResourceManager.GetString("ServerTreeNotFound", resourceCulture);
            }
        }
        
        internal static string ServiceNotFound {
            get {
                return ResourceManager.GetString("ServiceNotFound", resourceCulture);
            }
        }
        
        internal static string ServiceTypeAlwaysRegister {
            get {
                return ResourceManager.GetString("ServiceTypeAlwaysRegister", resourceCulture);
            }
        }
        
        /// <summary>
        /// SetReservationStatus and SetServerMode are text lookups only. Reading them changes no
        /// state in this class.
        /// </summary>
        internal static string SetReservationStatus {
            get {
                return ResourceManager.GetString("SetReservationStatus", resourceCulture);
            }
        }
        
        internal static string SetServerMode {
            get {
                return ResourceManager.GetString("SetServerMode", resourceCulture);
            }
        }
        
        internal static string SetValue {
            get {
                return ResourceManager.GetString("SetValue", resourceCulture);
            }
        }
        
        internal static string SetValueInputUserValue {
            get {
                return ResourceManager.GetString("SetValueInputUserValue", resourceCulture);
            }
        }
        
        /// <summary>
        /// SetValueIsNotValid and SetValueToken sort after SetValueInputUserValue because 'I'
        /// precedes 'T' when case is ignored.
        /// </summary>
        internal static string SetValueIsNotValid {
            get {
                return ResourceManager.GetString("SetValueIsNotValid", resourceCulture);
            }
        }
        
        internal static string SetValueToken {
            get {
                return ResourceManager.GetString("SetValueToken", resourceCulture);
            }
        }
        
        internal static string Severity {
            get {
                return ResourceManager.GetString("Severity", resourceCulture);
            }
        }
        
        internal static string SeverityAlarmColumnType {
            get {
                return ResourceManager.GetString("SeverityAlarmColumnType", resourceCulture);
            }
        }
        
        /// <summary>
        /// SeverityOutOfRange is a separate entry from Severity and SeverityAlarmColumnType.
        /// </summary>
        internal static string SeverityOutOfRange {
            get {
                return ResourceManager.GetString("SeverityOutOfRange", resourceCulture);
            }
        }
        
        /// <summary>
        /// ShowActiveAlarmsWindow and ShowActiveAlarmsWindowDescription form a name / Description
        /// pair, looked up separately.
        /// </summary>
        internal static string ShowActiveAlarmsWindow {
            get {
                return ResourceManager.GetString("ShowActiveAlarmsWindow", resourceCulture);
            }
        }
        
        internal static string ShowActiveAlarmsWindowDescription {
            get {
                return ResourceManager.GetString("ShowActiveAlarmsWindowDescription", resourceCulture);
            }
        }
        
        internal static string ShowChild {
            get {
                return ResourceManager.GetString("ShowChild", resourceCulture);
            }
        }
        
        internal static string ShowHideProjectTreeToolTip {
            get {
                return ResourceManager.GetString("ShowHideProjectTreeToolTip", resourceCulture);
            }
        }
        
        internal static string ShowScriptWindow {
            get {
                return ResourceManager.GetString("ShowScriptWindow", resourceCulture);
            }
        }
        
        /// <summary>
        /// SignaledAttributeName and SignaledAttributeUserName, and the SignaledState pair that
        /// follows, are four distinct keys resolved independently.
        /// </summary>
        internal static string SignaledAttributeName {
            get {
                return ResourceManager.GetString("SignaledAttributeName", resourceCulture);
            }
        }
        
        internal static string SignaledAttributeUserName {
            get {
                return ResourceManager.GetString("SignaledAttributeUserName", resourceCulture);
            }
        }
        
        internal static string SignaledState {
            get {
                return ResourceManager.GetString("SignaledState", resourceCulture);
            }
        }
        
        internal static string SignaledStateDescription {
            get {
                return ResourceManager.GetString("SignaledStateDescription", resourceCulture);
            }
        }
        
        /// <summary>
        /// The last getter follows the same pattern as the rest. A new getter added after it should
        /// keep the key literal identical to the property name and the exact spelling of its
        /// resource entry.
        /// </summary>
        internal static string Size {
            get {
                return ResourceManager.GetString("Size", resourceCulture);
            }
        }
    }
}
