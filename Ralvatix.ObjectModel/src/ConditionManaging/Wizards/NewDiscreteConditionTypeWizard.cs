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
    /// Wizard for New Discrete Condition Type.
    /// </summary>
    internal sealed class NewDiscreteConditionTypeWizard : NewAlarmConditionTypeWizard
    {
        /// <summary>
        /// Help topic.
        /// </summary>
        private readonly string m_helpTopic = "alarms_discret";

        /// <summary>
        /// Constructor.
        /// </summary>
        public NewDiscreteConditionTypeWizard()
        {
            // The icon is loaded once per wizard instance and shown wherever the wizard is listed.
            LoadIcon(LR.GetIcon("DiscreteAlarm.ico"));
            // Batch creation through Activate is capped at ten condition types per run.
            MaxQuantity = 10;
        }

        /// <summary>
        /// Gets string category of the wizard.
        /// </summary>
        public override string Category
        {
            get { return Strings.NewDiscreteConditionTypeWizardCategory; }
        }

        /// <summary>
        /// Gets string description of the wizard.
        /// </summary>
        public override string Description
        {
            get { return Strings.NewDiscreteConditionTypeWizardDescription; }
        }

        /// <summary>
        /// Gets a flag value to display is wizard default.
        /// </summary>
        public override bool IsDefault
        {
            // Only the level wizard reports itself as the default, so this one must stay false.
            get { return false; }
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
        /// <param name="name">Name of new element.</param>
        /// <param name="owner">Tag descriptor - owner of alarm condition type.</param>
        public override void Activated(string name, TagManaging.TagDescriptorType owner)
        {
            // The owner is not checked here; a null or non-tag owner makes AddItem return null
            // without adding anything.
            Constraints.CheckNotNullOrEmpty(name, "name");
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

                // The condition type joins the owner before its sub-conditions and script are
                // filled in, so a failure below leaves a partly built entry in the collection.
                owner.AlarmConditionTypes.Add(conditionType);

                List<string> attributeNamesError = new List<string>();

                // The description parameters are the position and the discrete value, in that
                // order, to match the discrete state format.
                attributeNamesError.Add(Strings.PositionAttributeName);
                attributeNamesError.Add(Strings.DiscreteValueAttributeName);
                // The single signaled state uses the default severity and the discrete event
                // category.
                conditionType.SubConditions.Add(new AlarmSubConditionType(Strings.SignaledState,
                                                        SubConditionSeverity.Default,
                                                        "",
                                                        new SubConditionDescription(
                                                            FormatStringParameter.DiscreteState, attributeNamesError),
                                                        new SubConditionEventCategory(EventCategory.Discrete), true));

                ConditionScriptHandler script = new ConditionScriptHandler(Strings.ConditionScript);
                ((ConditionScriptHandlerScriptModule)script.ScriptModule).UserCode = CreateScript();
                conditionType.ScriptHandlers.Add(script);

                // Only the value and signaled attributes start with the script; position is not
                // marked as startup.
                AddStartupAttributes(script);

                // The script just added is first in the list, so index zero names it as the active
                // handler.
                conditionType.ActiveScriptHandler = conditionType.ScriptHandlers[0].Name;
                // The checked value attribute becomes the main attribute, tying the alarm to the
                // boolean created in AddAttributes.
                conditionType.SetMainAttribute(Strings.DiscreteValueAttributeName);
                return conditionType;
            }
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

        /// <summary>
        /// Creates initialization user code for discrete script.
        /// </summary>
        /// <returns>Initialization user code for discrete script.</returns>
        private static string CreateScript()
        {
            // The shared resource template is cloned so parameter substitution never changes the
            // static copy used by later calls.
            ScriptInResource source = (ScriptInResource)s_conditionScriptCode.Clone();

            // Each placeholder in the resource script is replaced by the matching attribute or
            // state name, so renaming a resource string must keep these in step.
            source.AddParameter("{ValueName}", Strings.DiscreteValueAttributeName);
            source.AddParameter("{DiscreteName}", Strings.SignaledAttributeName);
            source.AddParameter("{DiscreteAlarm}", Strings.SignaledState);
            return source.ToString();
        }

        #region AddAttributes
        /// <summary>
        /// Add attributes.
        /// </summary>
        /// <param name="owner">Tag descriptor type.</param>
        private static void AddAttributes(TagManaging.TagDescriptorType owner)
        {
            // Attribute Descriptor for checked value.
            if (owner.AttributeDescriptors.IndexByName(Strings.DiscreteValueAttributeName) == -1)
            {
                owner.AttributeDescriptors.Add(new AttributeManaging.AttributeDescriptor(
                    Strings.DiscreteValueAttributeName, Strings.DiscreteValueAttributeUserName, Tools.AttributeValue.TypeCode.Boolean));
            }

            // Attribute Descriptor for coded value.
            if (owner.AttributeDescriptors.IndexByName(Strings.SignaledAttributeName) == -1)
            {
                owner.AttributeDescriptors.Add(new AttributeManaging.AttributeDescriptor(Strings.SignaledAttributeName, 
                    Strings.SignaledAttributeUserName, Tools.AttributeValue.TypeCode.Boolean));
            }

            // Attribute Descriptor for position.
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
            SetStartup(script, Strings.DiscreteValueAttributeName);
            SetStartup(script, Strings.SignaledAttributeName);
        }
        #endregion

        /// <summary>
        /// Code for condition handler script.
        /// </summary>
        private static readonly ScriptInResource s_conditionScriptCode =
            new ScriptInResource(typeof(ConditionScriptHandlerArgumentEngine).Assembly,
                @"Ralvatix.ObjectModel.Resources.Code.CSDiscreteAlarmConditionScriptClass.txt");
    }
}
