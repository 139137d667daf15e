namespace Ralvatix.ObjectModel.Resources {
    
    
    /// <summary>
    ///   Класс ресурса со строковым типом для поиска локализованных строк и т.д.
    /// </summary>
    // Этот класс создан автоматически с помощью StronglyTypedResourceBuilder
    // класса из такого средства, как ResGen или Visual Studio.
    // Чтобы добавить или удалить член, измените файл .ResX и снова запустите ResGen
    // с параметром /str или перестройте свой VS-проект.
    internal partial class Strings {
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Handler name for Tag-script.
        /// </summary>
        internal static string TagScriptHandlerName {
            get {
                return ResourceManager.GetString("TagScriptHandlerName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Tag-script handler name changed.
        /// </summary>
        internal static string TagScriptHandlerNameChanged {
            get {
                return ResourceManager.GetString("TagScriptHandlerNameChanged", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Tag-script handler removed.
        /// </summary>
        internal static string TagScriptHandlerRemoved {
            get {
                return ResourceManager.GetString("TagScriptHandlerRemoved", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Cleared tag-script handlers list.
        /// </summary>
        internal static string TagScriptHandlersCleared {
            get {
                return ResourceManager.GetString("TagScriptHandlersCleared", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Upped priority of tag-script.
        /// </summary>
        internal static string TagScriptHandlerUp {
            get {
                return ResourceManager.GetString("TagScriptHandlerUp", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Show tags by filter.
        /// </summary>
        internal static string TagsFilterTooltipText {
            get {
                return ResourceManager.GetString("TagsFilterTooltipText", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Working with tags only.
        /// </summary>
        internal static string TagsLicenseDescription {
            get {
                return ResourceManager.GetString("TagsLicenseDescription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Select creatable tag type....
        /// </summary>
        internal static string TagsNotSelected {
            get {
                return ResourceManager.GetString("TagsNotSelected", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Sort tags by Binding settings.
        /// </summary>
        internal static string TagSortingActionByBinding {
            get {
                return ResourceManager.GetString("TagSortingActionByBinding", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Sort tags by librarian sign.
        /// </summary>
        internal static string TagSortingActionByLibrarianSign {
            get {
                return ResourceManager.GetString("TagSortingActionByLibrarianSign", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Sort tags by Trending settings.
        /// </summary>
        internal static string TagSortingActionByTrending {
            get {
                return ResourceManager.GetString("TagSortingActionByTrending", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Tag source.
        /// </summary>
        internal static string TagSource {
            get {
                return ResourceManager.GetString("TagSource", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Source tag is not bound to any input-output collection..
        /// </summary>
        internal static string TagSourceHaveNotBinding {
            get {
                return ResourceManager.GetString("TagSourceHaveNotBinding", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на The objects created this type must be constructed with a library argument.
        /// </summary>
        internal static string TagTableValidConstructorMustBeUsed {
            get {
                return ResourceManager.GetString("TagTableValidConstructorMustBeUsed", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Ralvatix tag-trending-data-source templates (*.tgbt)|*.tgbt|All Files (*.*)|*.*.
        /// </summary>
        internal static string TagToTrendBindingTemplatesFilesFilter {
            get {
                return ResourceManager.GetString("TagToTrendBindingTemplatesFilesFilter", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Set filter for tags.
        /// </summary>
        internal static string TagTrendFilterActionName {
            get {
                return ResourceManager.GetString("TagTrendFilterActionName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Tag type added.
        /// </summary>
        internal static string TagTypeAdded {
            get {
                return ResourceManager.GetString("TagTypeAdded", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Tag type moved.
        /// </summary>
        internal static string TagTypeMoved {
            get {
                return ResourceManager.GetString("TagTypeMoved", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Tag type not found.
        /// </summary>
        internal static string TagTypeNotFound {
            get {
                return ResourceManager.GetString("TagTypeNotFound", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Tag types.
        /// </summary>
        internal static string TagTypes {
            get {
                return ResourceManager.GetString("TagTypes", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Tag type filter.
        /// </summary>
        internal static string TagTypesFilterTooltipText {
            get {
                return ResourceManager.GetString("TagTypesFilterTooltipText", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Tag value type not match.
        /// </summary>
        internal static string TagValueTypeNotMatch {
            get {
                return ResourceManager.GetString("TagValueTypeNotMatch", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Target.
        /// </summary>
        internal static string Target {
            get {
                return ResourceManager.GetString("Target", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Name.
        /// </summary>
        internal static string TargetValueAttributeName {
            get {
                return ResourceManager.GetString("TargetValueAttributeName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Attribute`s name for data target.
        /// </summary>
        internal static string TargetValueAttributeUserName {
            get {
                return ResourceManager.GetString("TargetValueAttributeUserName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Jobs.
        /// </summary>
        internal static string Tasks {
            get {
                return ResourceManager.GetString("Tasks", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Template name cannot contains following characters:.
        /// </summary>
        internal static string TemplateNameCannotContainFollowingCharacters {
            get {
                return ResourceManager.GetString("TemplateNameCannotContainFollowingCharacters", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Template name {0} already exists.
        /// </summary>
        internal static string TemplateNamedAlreadyExists {
            get {
                return ResourceManager.GetString("TemplateNamedAlreadyExists", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Attribute for parent`s template resource cannot be empty.
        /// </summary>
        internal static string TemplateSourceAttributeCannotBeEmpty {
            get {
                return ResourceManager.GetString("TemplateSourceAttributeCannotBeEmpty", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Templates with these names already exists:
        ///{0}.
        /// </summary>
        internal static string TemplatesWithTheseNamesAlreadyExist {
            get {
                return ResourceManager.GetString("TemplatesWithTheseNamesAlreadyExist", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Template with this name already exists.
        /// </summary>
        internal static string TemplateWithThisNameAlreadyExists {
            get {
                return ResourceManager.GetString("TemplateWithThisNameAlreadyExists", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Sort ascending.
        /// </summary>
        internal static string TextSortingAcsending {
            get {
                return ResourceManager.GetString("TextSortingAcsending", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Sort text.
        /// </summary>
        internal static string TextSortingAction {
            get {
                return ResourceManager.GetString("TextSortingAction", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Sort decsending.
        /// </summary>
        internal static string TextSortingDecsending {
            get {
                return ResourceManager.GetString("TextSortingDecsending", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Time.
        /// </summary>
        internal static string TimeAlarmColumnType {
            get {
                return ResourceManager.GetString("TimeAlarmColumnType", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Time interval, sec.
        /// </summary>
        internal static string TimeInterval {
            get {
                return ResourceManager.GetString("TimeInterval", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Name.
        /// </summary>
        internal static string TimeUnitAttributeName {
            get {
                return ResourceManager.GetString("TimeUnitAttributeName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Attribute`s name for time tuning.
        /// </summary>
        internal static string TimeUnitAttributeUserName {
            get {
                return ResourceManager.GetString("TimeUnitAttributeUserName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Number of units.
        /// </summary>
        internal static string TimeUnitCount {
            get {
                return ResourceManager.GetString("TimeUnitCount", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Sub Conditions count.
        /// </summary>
        internal static string TotalSubConditions {
            get {
                return ResourceManager.GetString("TotalSubConditions", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Endpoints Total.
        /// </summary>
        internal static string TotalWebEndpoints {
            get {
                return ResourceManager.GetString("TotalWebEndpoints", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Web Services Total.
        /// </summary>
        internal static string TotalWebServices {
            get {
                return ResourceManager.GetString("TotalWebServices", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Node not found by specific selector: &quot;{0}&quot;.
        /// </summary>
        internal static string TreeNodeNotFoundException {
            get {
                return ResourceManager.GetString("TreeNodeNotFoundException", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Tree object not found - {0}.
        /// </summary>
        internal static string TreeObjectNotFound {
            get {
                return ResourceManager.GetString("TreeObjectNotFound", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на ArgumentReference =&gt; TargetObject=&quot;{0}&quot; PropertyName=&quot;{1}&quot; ArgumentName=&quot;{2}&quot; ArgumentValue=&quot;{3}&quot;.
        /// </summary>
        internal static string Trouble_ArgumentReference_details {
            get {
                return ResourceManager.GetString("Trouble_ArgumentReference_details", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Parameter Name=&quot;{0}&quot; ArgumentDataSourceName=&quot;{1}&quot;.
        /// </summary>
        internal static string Trouble_ArgumentReference_details2 {
            get {
                return ResourceManager.GetString("Trouble_ArgumentReference_details2", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на AvailableValueBinder configuration error.
        /// </summary>
        internal static string Trouble_AvailableValueNotValidBinder {
            get {
                return ResourceManager.GetString("Trouble_AvailableValueNotValidBinder", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на AvailableValuesDataSource present but binder is invalid.
        /// </summary>
        internal static string Trouble_AvailableValueNotValidBinder_desc {
            get {
                return ResourceManager.GetString("Trouble_AvailableValueNotValidBinder_desc", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на AvailableValueBinder =&gt; TargetObject=&quot;{0}&quot; BinderName=&quot;{1}&quot; AvailableValuesDataSourceName=&quot;{2}&quot;.
        /// </summary>
        internal static string Trouble_AvailableValueNotValidBinder_details {
            get {
                return ResourceManager.GetString("Trouble_AvailableValueNotValidBinder_details", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на DataSourceDescriptor locator error.
        /// </summary>
        internal static string Trouble_DataSourceDescriptorLocator {
            get {
                return ResourceManager.GetString("Trouble_DataSourceDescriptorLocator", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на DataSourceDescriptor locator error.
        /// </summary>
        internal static string Trouble_DataSourceDescriptorLocator_desc {
            get {
                return ResourceManager.GetString("Trouble_DataSourceDescriptorLocator_desc", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Configuration error.
        /// </summary>
        internal static string Trouble_DefaultValueNotValidBinder {
            get {
                return ResourceManager.GetString("Trouble_DefaultValueNotValidBinder", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Default value may be set from DataSourceDescriptor but DataSourceDescriptorBinder is invalid.
        /// </summary>
        internal static string Trouble_DefaultValueNotValidBinder_desc {
            get {
                return ResourceManager.GetString("Trouble_DefaultValueNotValidBinder_desc", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на DefaultValueBinder =&gt; TargetObject=&quot;{0}&quot; BinderName=&quot;{1}&quot; DataSourceValueName=&quot;{2}&quot; .
        /// </summary>
        internal static string Trouble_DefaultValueNotValidBinder_details {
            get {
                return ResourceManager.GetString("Trouble_DefaultValueNotValidBinder_details", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Tag locator error.
        /// </summary>
        internal static string Trouble_ivalid_tag_locator {
            get {
                return ResourceManager.GetString("Trouble_ivalid_tag_locator", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Tag has not a valid locator string value for Locator.
        /// </summary>
        internal static string Trouble_ivalid_tag_locator_desc {
            get {
                return ResourceManager.GetString("Trouble_ivalid_tag_locator_desc", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на No linked tag attribute found.
        /// </summary>
        internal static string Trouble_missing_linked_attributes {
            get {
                return ResourceManager.GetString("Trouble_missing_linked_attributes", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Tag has linked tag attributes but contains no matched tag attribute.
        /// </summary>
        internal static string Trouble_missing_linked_attributes_desc {
            get {
                return ResourceManager.GetString("Trouble_missing_linked_attributes_desc", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Linked tag attributes not configurated.
        /// </summary>
        internal static string Trouble_no_linked_attributes {
            get {
                return ResourceManager.GetString("Trouble_no_linked_attributes", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Tag has no any linked tag attributes but LocatorScope setuped to use linked tag attributes.
        /// </summary>
        internal static string Trouble_no_linked_attributes_desc {
            get {
                return ResourceManager.GetString("Trouble_no_linked_attributes_desc", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Attribute has AvailableValueSource but not is associated available value for enum value type.
        /// </summary>
        internal static string Trouble_NotSetAvailableValueWithMultiValue_details {
            get {
                return ResourceManager.GetString("Trouble_NotSetAvailableValueWithMultiValue_details", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Referenced tag not found.
        /// </summary>
        internal static string Trouble_referenced_tag_not_found {
            get {
                return ResourceManager.GetString("Trouble_referenced_tag_not_found", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на TType not found. Please set current TaggedObjectLibrary for this TaggedObject, reopen library for this TaggedObject, or set another locator for TType.
        /// </summary>
        internal static string Trouble_referenced_tag_not_found_desc {
            get {
                return ResourceManager.GetString("Trouble_referenced_tag_not_found_desc", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на TagScript for tag not found.
        /// </summary>
        internal static string Trouble_script_type_not_found {
            get {
                return ResourceManager.GetString("Trouble_script_type_not_found", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на TagScript type not found. Please check ScriptHandler for objects in TaggedObjectLibrary.
        /// </summary>
        internal static string Trouble_script_type_not_found_desc {
            get {
                return ResourceManager.GetString("Trouble_script_type_not_found_desc", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Locator for TTaggedObject.
        /// </summary>
        internal static string Trouble_tag_type_not_found {
            get {
                return ResourceManager.GetString("Trouble_tag_type_not_found", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на TTaggedObject not found. Please check locator for objects in TaggedObjectLibrary.
        /// </summary>
        internal static string Trouble_tag_type_not_found_desc {
            get {
                return ResourceManager.GetString("Trouble_tag_type_not_found_desc", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Selected attributes not found.
        /// </summary>
        internal static string Trouble_TagAttrubuteDataSource_AttributesNotSelected {
            get {
                return ResourceManager.GetString("Trouble_TagAttrubuteDataSource_AttributesNotSelected", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Selected attributes not found.
        /// </summary>
        internal static string Trouble_TagAttrubuteDataSource_AttributesNotSelected_desc {
            get {
                return ResourceManager.GetString("Trouble_TagAttrubuteDataSource_AttributesNotSelected_desc", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Object did not has selected attributes: target = &quot;{0}&quot; DataSource = &quot;{1}&quot;.
        /// </summary>
        internal static string Trouble_TagAttrubuteDataSource_AttributesNotSelected_details {
            get {
                return ResourceManager.GetString("Trouble_TagAttrubuteDataSource_AttributesNotSelected_details", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на DefaultValueBinder =&gt; TargetObject=&quot;{0}&quot; BinderName=&quot;{1}&quot; DataSourceValueName=&quot;{2}&quot; .
        /// </summary>
        internal static string Trouble_Trouble_DefaultValueNotValidBinder_details {
            get {
                return ResourceManager.GetString("Trouble_Trouble_DefaultValueNotValidBinder_details", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Arguments not found.
        /// </summary>
        internal static string TroubleArgumentsNotFound {
            get {
                return ResourceManager.GetString("TroubleArgumentsNotFound", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Arguments can not be found.
        /// </summary>
        internal static string TroubleArgumentsNotFoundDescr {
            get {
                return ResourceManager.GetString("TroubleArgumentsNotFoundDescr", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на DataSources and parameters has cycles dependence.
        /// </summary>
        internal static string TroubleDataSourcesAndParametersHasCyclesDependence {
            get {
                return ResourceManager.GetString("TroubleDataSourcesAndParametersHasCyclesDependence", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на DataSources and parameters has cycles dependence &quot;{0}&quot; &quot;{1}&quot;.
        /// </summary>
        internal static string TroubleDataSourcesAndParametersHasCyclesDependenceDescription {
            get {
                return ResourceManager.GetString("TroubleDataSourcesAndParametersHasCyclesDependenceDescription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Reference to Tagged object not found.
        /// </summary>
        internal static string TroubleTagGroupInvalidTagReference {
            get {
                return ResourceManager.GetString("TroubleTagGroupInvalidTagReference", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Reference to Tagged object not found.
        /// </summary>
        internal static string TroubleTagGroupInvalidTagReferenceDescription {
            get {
                return ResourceManager.GetString("TroubleTagGroupInvalidTagReferenceDescription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на TaggedObject =&gt; TargetObject=&quot;{0}&quot; TagReference=&quot;{1}&quot;.
        /// </summary>
        internal static string TroubleTagGroupInvalidTagReferenceDetails {
            get {
                return ResourceManager.GetString("TroubleTagGroupInvalidTagReferenceDetails", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Tag group have nul reference to tagged object.
        /// </summary>
        internal static string TroubleTagGroupInvalidTagReferenceNull {
            get {
                return ResourceManager.GetString("TroubleTagGroupInvalidTagReferenceNull", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на True.
        /// </summary>
        internal static string True {
            get {
                return ResourceManager.GetString("True", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Second condition of this alarm already acked..
        /// </summary>
        internal static string TrySecondAlarmConditionAcked {
            get {
                return ResourceManager.GetString("TrySecondAlarmConditionAcked", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Last parent folder&apos;s last child not removed. TType not found. Please set current TaggedObjectLibrary for this TaggedObject, reopen library for this TaggedObject, or set another locator for TType.
        /// </summary>
        internal static string TTaggedObject_library_part_not_found_desc {
            get {
                return ResourceManager.GetString("TTaggedObject_library_part_not_found_desc", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Tuning mnemonics.
        /// </summary>
        internal static string TuningMnemos {
            get {
                return ResourceManager.GetString("TuningMnemos", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Tuning mnemonics objects description.
        /// </summary>
        internal static string TuningMnemosDescription {
            get {
                return ResourceManager.GetString("TuningMnemosDescription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Type.
        /// </summary>
        internal static string Type {
            get {
                return ResourceManager.GetString("Type", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Type locator.
        /// </summary>
        internal static string TypeLocator {
            get {
                return ResourceManager.GetString("TypeLocator", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Type of this tag not found in library.
        /// </summary>
        internal static string TypeOfTagNotFoundInLibrary {
            get {
                return ResourceManager.GetString("TypeOfTagNotFoundInLibrary", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Unknow serialize version for object &quot;{0}&quot; (verion #{1}) of type &quot;{2}&quot;.
        /// </summary>
        internal static string UnknownSerializeVersion {
            get {
                return ResourceManager.GetString("UnknownSerializeVersion", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Unlock by password.
        /// </summary>
        internal static string Unlock_by_password {
            get {
                return ResourceManager.GetString("Unlock_by_password", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Unlock by password.
        /// </summary>
        internal static string Unlock_by_password_desc {
            get {
                return ResourceManager.GetString("Unlock_by_password_desc", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Unpackign and testing tags from clipboard....
        /// </summary>
        internal static string UnpackingClipboard {
            get {
                return ResourceManager.GetString("UnpackingClipboard", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Update acknowledgment values.
        /// </summary>
        internal static string UpdateAcknowledgmentValues {
            get {
                return ResourceManager.GetString("UpdateAcknowledgmentValues", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Update acknowledgment conditions values.
        /// </summary>
        internal static string UpdateAckСonditionsValues {
            get {
                return ResourceManager.GetString("UpdateAckСonditionsValues", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Update alarm log values.
        /// </summary>
        internal static string UpdateAlarmLogValues {
            get {
                return ResourceManager.GetString("UpdateAlarmLogValues", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Update input user values.
        /// </summary>
        internal static string UpdateInputUserValues {
            get {
                return ResourceManager.GetString("UpdateInputUserValues", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Low.
        /// </summary>
        internal static string UpperLimit {
            get {
                return ResourceManager.GetString("UpperLimit", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на High deviation.
        /// </summary>
        internal static string UpperLimitHighDeviation {
            get {
                return ResourceManager.GetString("UpperLimitHighDeviation", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Low deviation.
        /// </summary>
        internal static string UpperLimitLowDeviation {
            get {
                return ResourceManager.GetString("UpperLimitLowDeviation", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Constructor with library argument must be used.
        /// </summary>
        internal static string UseConstructorForDeserialize {
            get {
                return ResourceManager.GetString("UseConstructorForDeserialize", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на User with login &quot;{0}&quot; already enter in system.
        /// </summary>
        internal static string UserAlreadyEnterInSystem {
            get {
                return ResourceManager.GetString("UserAlreadyEnterInSystem", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Regular expressions.
        /// </summary>
        internal static string UseRegex {
            get {
                return ResourceManager.GetString("UseRegex", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Filter settings using regular expressions..
        /// </summary>
        internal static string UseRegex_description {
            get {
                return ResourceManager.GetString("UseRegex_description", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Login.
        /// </summary>
        internal static string UserLogin {
            get {
                return ResourceManager.GetString("UserLogin", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Login/Logoff.
        /// </summary>
        internal static string UserLoginLogoff {
            get {
                return ResourceManager.GetString("UserLoginLogoff", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Logoff.
        /// </summary>
        internal static string UserLogoff {
            get {
                return ResourceManager.GetString("UserLogoff", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на User name.
        /// </summary>
        internal static string UserName {
            get {
                return ResourceManager.GetString("UserName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на User name or password are not valid.
        /// </summary>
        internal static string UserNameOrPasswordAreNotValid {
            get {
                return ResourceManager.GetString("UserNameOrPasswordAreNotValid", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Username or password are not valid.
        /// </summary>
        internal static string UserNameOrPasswordAreNotValidException {
            get {
                return ResourceManager.GetString("UserNameOrPasswordAreNotValidException", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на User with login &quot;{0}&quot; not exist in system.
        /// </summary>
        internal static string UserNotExistInSystem {
            get {
                return ResourceManager.GetString("UserNotExistInSystem", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на User condition.
        /// </summary>
        internal static string UserSubCondition {
            get {
                return ResourceManager.GetString("UserSubCondition", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Name.
        /// </summary>
        internal static string ValueAttributeName {
            get {
                return ResourceManager.GetString("ValueAttributeName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Attribute`s name for value.
        /// </summary>
        internal static string ValueAttributeUserName {
            get {
                return ResourceManager.GetString("ValueAttributeUserName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Value.
        /// </summary>
        internal static string ValueColumn {
            get {
                return ResourceManager.GetString("ValueColumn", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Not set.
        /// </summary>
        internal static string ValueNotSet {
            get {
                return ResourceManager.GetString("ValueNotSet", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Automatic proof.
        /// </summary>
        internal static string Verification_process {
            get {
                return ResourceManager.GetString("Verification_process", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Perform a data verification.
        /// </summary>
        internal static string Verify {
            get {
                return ResourceManager.GetString("Verify", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Data sintax and logic verification.
        /// </summary>
        internal static string Verify_desc {
            get {
                return ResourceManager.GetString("Verify_desc", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Set filter for views.
        /// </summary>
        internal static string View {
            get {
                return ResourceManager.GetString("View", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Show views by filter.
        /// </summary>
        internal static string ViewFilterTooltipText {
            get {
                return ResourceManager.GetString("ViewFilterTooltipText", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Operator Interface Procedures.
        /// </summary>
        internal static string Views {
            get {
                return ResourceManager.GetString("Views", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Views for.
        /// </summary>
        internal static string Views_for {
            get {
                return ResourceManager.GetString("Views_for", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Visibility for all writers.
        /// </summary>
        internal static string VisibilityforAll {
            get {
                return ResourceManager.GetString("VisibilityforAll", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Visibility by writers.
        /// </summary>
        internal static string VisibilityForProject {
            get {
                return ResourceManager.GetString("VisibilityForProject", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Condition.
        /// </summary>
        internal static string VisualizeCondition {
            get {
                return ResourceManager.GetString("VisualizeCondition", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Waiting for back connection with remote project....
        /// </summary>
        internal static string WaitForConnectoToRemoteProject {
            get {
                return ResourceManager.GetString("WaitForConnectoToRemoteProject", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Warning.
        /// </summary>
        internal static string Warning {
            get {
                return ResourceManager.GetString("Warning", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Not all selected tags matched by primitives.
        /// </summary>
        internal static string Warning_PrimitivesToMatch {
            get {
                return ResourceManager.GetString("Warning_PrimitivesToMatch", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Watch acknowledgment operation timer created.
        /// </summary>
        internal static string WatchAckTimerCreated {
            get {
                return ResourceManager.GetString("WatchAckTimerCreated", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Watch acknowledgment operation timer stoped.
        /// </summary>
        internal static string WatchAckTimerStopped {
            get {
                return ResourceManager.GetString("WatchAckTimerStopped", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Watch alarm log operation for alarms timer created.
        /// </summary>
        internal static string WatchAlarmLogTimerCreated {
            get {
                return ResourceManager.GetString("WatchAlarmLogTimerCreated", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Watch alarm log operation for alarms timer stoped.
        /// </summary>
        internal static string WatchAlarmLogTimerStopped {
            get {
                return ResourceManager.GetString("WatchAlarmLogTimerStopped", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Watch data sources values and their parameters timer created.
        /// </summary>
        internal static string WatchDataSourcesParametersTimerCreated {
            get {
                return ResourceManager.GetString("WatchDataSourcesParametersTimerCreated", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Watch data sources values and their parameters timer stoped.
        /// </summary>
        internal static string WatchDataSourcesParametersTimerStopped {
            get {
                return ResourceManager.GetString("WatchDataSourcesParametersTimerStopped", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Watch user input operation for input tags timer created.
        /// </summary>
        internal static string WatchInputUserValuesTimerCreated {
            get {
                return ResourceManager.GetString("WatchInputUserValuesTimerCreated", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Watch user input operation for input tags timer stoped.
        /// </summary>
        internal static string WatchInputUserValuesTimerStopped {
            get {
                return ResourceManager.GetString("WatchInputUserValuesTimerStopped", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Web endpoint editing.
        /// </summary>
        internal static string WebEndpointsCollectionEditing {
            get {
                return ResourceManager.GetString("WebEndpointsCollectionEditing", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на endpoint tuning.
        /// </summary>
        internal static string WebEndpointsCollectionTuning {
            get {
                return ResourceManager.GetString("WebEndpointsCollectionTuning", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на WebService.
        /// </summary>
        internal static string WebServiceBaseName {
            get {
                return ResourceManager.GetString("WebServiceBaseName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Web services editing.
        /// </summary>
        internal static string WebServiceCollectionEditing {
            get {
                return ResourceManager.GetString("WebServiceCollectionEditing", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Web services tuning.
        /// </summary>
        internal static string WebServiceCollectionTuning {
            get {
                return ResourceManager.GetString("WebServiceCollectionTuning", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Web services.
        /// </summary>
        internal static string WebServices {
            get {
                return ResourceManager.GetString("WebServices", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Wizard already registered in node.
        /// </summary>
        internal static string Wizard_already_registered {
            get {
                return ResourceManager.GetString("Wizard_already_registered", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на End work.
        /// </summary>
        internal static string WorkingStatus_EndWorking {
            get {
                return ResourceManager.GetString("WorkingStatus_EndWorking", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Nonoperability.
        /// </summary>
        internal static string WorkingStatus_Nonoperability {
            get {
                return ResourceManager.GetString("WorkingStatus_Nonoperability", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Operability.
        /// </summary>
        internal static string WorkingStatus_Operability {
            get {
                return ResourceManager.GetString("WorkingStatus_Operability", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Undefined.
        /// </summary>
        internal static string WorkingStatus_Undefined {
            get {
                return ResourceManager.GetString("WorkingStatus_Undefined", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на End points.
        /// </summary>
        internal static string WS_EndPoints {
            get {
                return ResourceManager.GetString("WS_EndPoints", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Web service end points.
        /// </summary>
        internal static string WS_EndPoints_Description {
            get {
                return ResourceManager.GetString("WS_EndPoints_Description", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Generated file with source.
        /// </summary>
        internal static string WS_FullName {
            get {
                return ResourceManager.GetString("WS_FullName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Generated file with source code.
        /// </summary>
        internal static string WS_FullName_Description {
            get {
                return ResourceManager.GetString("WS_FullName_Description", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Name.
        /// </summary>
        internal static string WS_Name {
            get {
                return ResourceManager.GetString("WS_Name", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Web Service name.
        /// </summary>
        internal static string WS_Name_Description {
            get {
                return ResourceManager.GetString("WS_Name_Description", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Script.
        /// </summary>
        internal static string WS_Script {
            get {
                return ResourceManager.GetString("WS_Script", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Tag script, containing this service.
        /// </summary>
        internal static string WS_Script_Description {
            get {
                return ResourceManager.GetString("WS_Script_Description", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Web-service end point.Absolute address.
        /// </summary>
        internal static string WSEndP_AbsAddr {
            get {
                return ResourceManager.GetString("WSEndP_AbsAddr", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Absolute address of end point..
        /// </summary>
        internal static string WSEndP_AbsAddr_Description {
            get {
                return ResourceManager.GetString("WSEndP_AbsAddr_Description", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Binding.
        /// </summary>
        internal static string WSEndP_Binding {
            get {
                return ResourceManager.GetString("WSEndP_Binding", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Binding operations names list.
        /// </summary>
        internal static string WSEndP_Binding_Description {
            get {
                return ResourceManager.GetString("WSEndP_Binding_Description", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Contract.
        /// </summary>
        internal static string WSEndP_Contract {
            get {
                return ResourceManager.GetString("WSEndP_Contract", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Service contract type name string.
        /// </summary>
        internal static string WSEndP_Contract_Description {
            get {
                return ResourceManager.GetString("WSEndP_Contract_Description", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Name.
        /// </summary>
        internal static string WSEndP_Name {
            get {
                return ResourceManager.GetString("WSEndP_Name", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Web-service end point name.
        /// </summary>
        internal static string WSEndP_Name_Description {
            get {
                return ResourceManager.GetString("WSEndP_Name_Description", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Endpoint URLs.
        /// </summary>
        internal static string WSEndpointLeft {
            get {
                return ResourceManager.GetString("WSEndpointLeft", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Addresses.
        /// </summary>
        internal static string WSEndpointRight {
            get {
                return ResourceManager.GetString("WSEndpointRight", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Addresses.
        /// </summary>
        internal static string WSRight {
            get {
                return ResourceManager.GetString("WSRight", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Yes.
        /// </summary>
        internal static string Yes {
            get {
                return ResourceManager.GetString("Yes", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Y.
        /// </summary>
        internal static string YesSmall {
            get {
                return ResourceManager.GetString("YesSmall", resourceCulture);
            }
        }
    }
}
