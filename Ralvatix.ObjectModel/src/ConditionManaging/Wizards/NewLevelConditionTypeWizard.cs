using System;
using System.Collections.Generic;

using Ralvatix.Tools.Scripting;
using Ralvatix.Tools.NameTemplates;
using Ralvatix.Tools.Utilities;
using Ralvatix.ObjectModel.Resources;
using Ralvatix.ObjectModel.NotificationManaging;
using Ralvatix.ObjectModel.ConditionManaging.ConditionScriptHandlers;
using Ralvatix.ObjectModel.Wizards;

namespace Ralvatix.ObjectModel.ConditionManaging.Wizards
{
    /// <summary>
    /// Wizard for New Level Condition Type.
    /// </summary>
    internal sealed class NewLevelConditionTypeWizard : NewAlarmConditionTypeWizard
    {
        #region Private Constants

        /// <summary>
        /// Script Resource Name.
        /// </summary>
        private const string ResourceName = @"Ralvatix.ObjectModel.Resources.Code.CSLevelAlarmConditionScriptClass.txt";

        #endregion // Private Constants

        /// <summary>
        /// Help topic.
        /// </summary>
        private readonly string m_helpTopic = "alarms_levelcondition";

        /// <summary>
        /// Constructor.
        /// </summary>
        public NewLevelConditionTypeWizard()
        {
            LoadIcon(LR.GetIcon("LevelAlarm.ico"));
            // Batch creation through Activate is capped at ten condition types per run.
            MaxQuantity = 10;
        }

        /// <summary>
        /// Gets string category of the wizard.
        /// </summary>
        public override string Category
        {
            get { return Strings.NewLevelConditionTypeWizardCategory; }
        }

        /// <summary>
        /// Gets string description of the wizard.
        /// </summary>
        public override string Description
        {
            get { return Strings.NewLevelConditionTypeWizardDescription; }
        }

        /// <summary>
        /// Gets a flag value to display is wizard default.
        /// </summary>
        public override bool IsDefault
        {
            // This is the only wizard of the three that reports itself as the default.
            get { return true; }
        }

        /// <summary>
        /// Gets string with help topic link.
        /// </summary>
        public override string HelpTopic
        {
            get { return m_helpTopic; }
        }

        /// <summary>
        /// This method describe machanizm of activation when wizard in activate mode.
        /// </summary>
        /// <param name="name">New name.</param>
        /// <param name="owner">Tag descriptor - owner of alarm condition type.</param>
        public override void Activated(string name, TagManaging.TagDescriptorType owner)
        {
            Constraints.CheckNotNullOrEmpty(name, "name");
            // Unlike the discrete wizard, a null owner is rejected here before AddItem runs.
            Constraints.CheckNotNull(owner, "owner");
            AddItem(name, owner);
        }

        /// <summary>
        /// This method describe machanizm of activation when wizard in generate mode.
        /// </summary>
        /// <param name="name">Name of new element.</param>
        /// <param name="parentObject">Tag descriptor - owner of alarm condition type.</param>
        /// <param name="quantity">Quantity of creation.</param>
        /// <param name="template">Naming template.</param>
        public override void Activate(string name, object parentObject, int quantity, Template template)
        {
            Constraints.CheckNotNullOrEmpty(name, "name");
            Constraints.CheckNotNull(parentObject, "parentObject");
            Constraints.CheckNotNull(template, "template");
            // A parent that is not a tag descriptor type is silently ignored, so nothing is
            // created and no error is raised.
            TagManaging.TagDescriptorType owner = parentObject as TagManaging.TagDescriptorType;
            if (owner != null)
            {
                TemplateSupportWizardHelper supportHelper = new TemplateSupportWizardHelper();
                // A quantity of zero creates nothing; the template null test repeats the earlier
                // check.
                if (quantity != 0 && template != null)
                {
                    //Creation message.
                    string progressCreationMessage = Strings.CreatingConditionTypes;
                    //Template message.
                    string templateMessage = Strings.CreatingConditionType;
                    //Error creation message.
                    string errorMessage = Strings.CreatingConditionTypesErrorBadTemplate;

                    //Begin creation proccess.
                    supportHelper.CreateItems(GetOwnerItemsNames,
                        AddItem, owner, quantity, template, progressCreationMessage,
                        templateMessage, errorMessage);
                }
            }
        }

        /// <summary>
        /// This method provide add a new item.
        /// </summary>
        /// <param name="name">Name of new element.</param>
        /// <param name="parentObject">Tag descriptor - owner of alarm condition type.</param>
        /// <param name="optionalParams">Some optional params.</param>
        public override object AddItem(string name, object parentObject, params object[] optionalParams)
        {
            TagManaging.TagDescriptorType owner = parentObject as TagManaging.TagDescriptorType;
            if (owner != null)
            {
                //Add attributes.
                AddAttributes(owner);

                AttributeAlarmConditionType conditionType = new AttributeAlarmConditionType(name);

                List<string> attributeNamesError = new List<string>();

                // Every level description receives the position and the value attribute, in that
                // order.
                attributeNamesError.Add(Strings.PositionAttributeName);
                attributeNamesError.Add(Strings.ValueAttributeName);

                // The condition type joins the owner before its sub-conditions and script are
                // filled in, so a failure below leaves a partly built entry in the collection.
                owner.AlarmConditionTypes.Add(conditionType);
                // Sub-conditions are added from high-high down to low-low; the outer limits use
                // the default severity and standard category, the inner ones severity 750 and the
                // violation category.
                conditionType.SubConditions.Add(new AlarmSubConditionType(Strings.HighHighLevelSubCondition,
                                                        SubConditionSeverity.Default,
                                                        "",
                                                        new SubConditionDescription(FormatStringParameter.HHLevel, attributeNamesError),
                                                        new SubConditionEventCategory(EventCategory.Standart), true));

                conditionType.SubConditions.Add(new AlarmSubConditionType(Strings.HighLevelSubCondition,
                                                        new SubConditionSeverity(750, true),
                                                        "",
                                                        new SubConditionDescription(FormatStringParameter.HLevel, attributeNamesError),
                                                        new SubConditionEventCategory(EventCategory.Violation), true));
                
                conditionType.SubConditions.Add(new AlarmSubConditionType(Strings.LowLevelSubCondition,
                                                        new SubConditionSeverity(750, true),
                                                        "",
                                                        new SubConditionDescription(FormatStringParameter.LLevel, attributeNamesError),
                                                        new SubConditionEventCategory(EventCategory.Violation), true));

                conditionType.SubConditions.Add(new AlarmSubConditionType(Strings.LowLowLevelSubCondition,
                                                        SubConditionSeverity.Default,
                                                        "",
                                                        new SubConditionDescription(FormatStringParameter.LLLevel, attributeNamesError),
                                                        new SubConditionEventCategory(EventCategory.Standart), true));

                ConditionScriptHandler script = new ConditionScriptHandler(Strings.ConditionScript);
                ((ConditionScriptHandlerScriptModule)script.ScriptModule).UserCode = CreateScript();
                conditionType.ScriptHandlers.Add(script);

                // All six attributes, including position, are marked as startup for the level
                // script.
                AddStartupAttributes(script);

                // The script just added is first in the list, so index zero names it as the active
                // handler.
                conditionType.ActiveScriptHandler = conditionType.ScriptHandlers[0].Name;
                // The measured value attribute becomes the main attribute of the level alarm.
                conditionType.SetMainAttribute(Strings.ValueAttributeName);
            }
            // This method returns null even when a condition type was created, unlike the discrete
            // and user wizards.
            return null;
        }

        /// <summary>
        /// This method must be overriden for getting of a owner items name.
        /// </summary>
        /// <param name="parentObject">Tag descriptor - owner of alarm condition type.</param>
        /// <returns>List of item names.</returns>
        public override List<string> GetOwnerItemsNames(object parentObject)
        {
            TagManaging.TagDescriptorType owner = parentObject as TagManaging.TagDescriptorType;
            if (owner != null)
            {
                List<string> ownersNames = new List<string>();
                // An owner with a null or empty collection yields an empty list, while a non-tag
                // parent yields null.
                if (owner.AlarmConditionTypes != null && owner.AlarmConditionTypes.Count > 0)
                {
                    foreach (AlarmConditionType conditionType in owner.AlarmConditionTypes)
                    {
                        ownersNames.Add(conditionType.Name);
                    }
                }
                return ownersNames;
            }
            return null;
        }

        #region AddAttributes
        /// <summary>
        /// Add attributes.
        /// </summary>
        /// <param name="owner">Tag descriptor type.</param>
        private static void AddAttributes(TagManaging.TagDescriptorType owner)
        {
            // Attribute Descriptor for value.
            if (owner.AttributeDescriptors.IndexByName(Strings.ValueAttributeName) == -1)
            {
                // The value and all four limits are four-byte reals, while position is a four-byte
                // integer.
                owner.AttributeDescriptors.Add(new AttributeManaging.AttributeDescriptor(
                    Strings.ValueAttributeName, Strings.ValueAttributeUserName, Tools.AttributeValue.TypeCode.Single));
            }
            // Attribute Descriptor for HH level.
            if (owner.AttributeDescriptors.IndexByName(Strings.HHAttributeName) == -1)
            {
                owner.AttributeDescriptors.Add(new AttributeManaging.AttributeDescriptor(
                    Strings.HHAttributeName, Strings.HHAttributeUserName, Tools.AttributeValue.TypeCode.Single));
            }
            // Attribute Descriptor for H level.
            if (owner.AttributeDescriptors.IndexByName(Strings.HAttributeName) == -1)
            {
                owner.AttributeDescriptors.Add(new AttributeManaging.AttributeDescriptor(
                    Strings.HAttributeName, Strings.HAttributeUserName, Tools.AttributeValue.TypeCode.Single));
            }
            // Attribute Descriptor for L level.
            if (owner.AttributeDescriptors.IndexByName(Strings.LAttributeName) == -1)
            {
                owner.AttributeDescriptors.Add(new AttributeManaging.AttributeDescriptor(
                    Strings.LAttributeName, Strings.LAttributeUserName, Tools.AttributeValue.TypeCode.Single));
            }
            // Attribute Descriptor for LL level.
            if (owner.AttributeDescriptors.IndexByName(Strings.LLAttributeName) == -1)
            {
                owner.AttributeDescriptors.Add(new AttributeManaging.AttributeDescriptor(
                    Strings.LLAttributeName, Strings.LLAttributeUserName, Tools.AttributeValue.TypeCode.Single));
            }
            // Attribute Descriptor for Position.
            if (owner.AttributeDescriptors.IndexByName(Strings.PositionAttributeName) == -1)
            {
                owner.AttributeDescriptors.Add(new AttributeManaging.AttributeDescriptor(
                    Strings.PositionAttributeName, Strings.PositionAttributeUserName, Tools.AttributeValue.TypeCode.Int32));
            }
        }

        /// <summary>
        /// Add startup attributes.
        /// </summary>
        /// <param name="script">Condition script handler.</param>
        private static void AddStartupAttributes(IArgumentHolder script)
        {
            SetStartup(script, Strings.ValueAttributeName);
            SetStartup(script, Strings.HHAttributeName);
            SetStartup(script, Strings.HAttributeName);
            SetStartup(script, Strings.LLAttributeName);
            SetStartup(script, Strings.LAttributeName);
            SetStartup(script, Strings.PositionAttributeName);
        }
        #endregion

        /// <summary>
        /// Creates initialization user code for level script.
        /// </summary>
        /// <returns>Initialization user code for level script.</returns>
        private static string CreateScript()
        {
            // The shared resource template is cloned so parameter substitution never changes the
            // static copy used by later calls.
            ScriptInResource source = (ScriptInResource)s_conditionScriptCode.Clone();

            // Every placeholder must match a name used in AddAttributes or a sub-condition name
            // above, or the generated script refers to something that does not exist.
            source.AddParameter("{CheckedValue}", Strings.CheckedValueName);
            source.AddParameter("{ValueName}", Strings.ValueAttributeName);
            source.AddParameter("{HHName}", Strings.HHAttributeName);
            source.AddParameter("{HName}", Strings.HAttributeName);
            source.AddParameter("{LLName}", Strings.LLAttributeName);
            source.AddParameter("{LName}", Strings.LAttributeName);
            source.AddParameter("{PozName}", Strings.PositionAttributeName);
            source.AddParameter("{HHAlarm}", Strings.HighHighLevelSubCondition);
            source.AddParameter("{HAlarm}", Strings.HighLevelSubCondition);
            source.AddParameter("{LLAlarm}", Strings.LowLowLevelSubCondition);
            source.AddParameter("{LAlarm}", Strings.LowLevelSubCondition);
            return source.ToString();
        }

        /// <summary>
        /// Code for condition handler script.
        /// </summary>
        private static readonly ScriptInResource s_conditionScriptCode =
            new ScriptInResource(typeof(ConditionScriptHandlerArgumentEngine).Assembly, ResourceName);
    }
}
