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
    /// Represent wizard for adding new attribute alarm condition types.
    /// </summary>
    internal sealed class NewUserConditionTypeWizard : NewAlarmConditionTypeWizard
    {
        /// <summary>
        /// Help topic.
        /// </summary>
        private readonly string m_helpTopic = "alarms_user";

        /// <summary>
        /// Constructor.
        /// </summary>
        public NewUserConditionTypeWizard()
        {
            LoadIcon(LR.GetIcon("UserAlarm.ico"));
            // Batch creation through Activate is capped at ten condition types per run.
            MaxQuantity = 10;
        }

        /// <summary>
        /// Gets string category of the wizard.
        /// </summary>
        public override string Category
        {
            get { return Strings.NewUserConditionTypeWizardCategory; }
        }

        /// <summary>
        /// Gets string description of the wizard.
        /// </summary>
        public override string Description
        {
            get { return Strings.NewUserConditionTypeWizardDescription; }
        }

        /// <summary>
        /// Gets a flag value to display is wizard default.
        /// </summary>
        public override bool IsDefault
        {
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
            Constraints.CheckNotNullOrEmpty(name, "name");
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
                    string progressCreationMessage = Strings.CreatingLibViews;
                    //Template message.
                    string templateMessage = Strings.CreatingLibView;
                    //Error creation message.
                    string errorMessage = Strings.CreatingLibViewsErrorBadTemplate;

                    //Begin creation proccess.
                    supportHelper.CreateItems(GetOwnerItemsNames, AddItem, owner,
                        quantity, template, progressCreationMessage, templateMessage, errorMessage);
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
                // No attributes are created and no main attribute is set, so the user defines what
                // the alarm watches.
                AttributeAlarmConditionType conditionType = new AttributeAlarmConditionType(name);

                owner.AlarmConditionTypes.Add(conditionType);
                // The single user state has severity 800, an empty message and the default event
                // category.
                conditionType.SubConditions.Add(new AlarmSubConditionType(Strings.UserSubCondition,
                                                        new SubConditionSeverity(800, true),
                                                        "",
                                                        "",
                                                        SubConditionEventCategory.Default, true));

                // The script handler starts with no user code, unlike the discrete and level
                // wizards that fill it from a resource template.
                ConditionScriptHandler script = new ConditionScriptHandler(Strings.ConditionScript);
                conditionType.ScriptHandlers.Add(script);
                // The script just added is first in the list, so index zero names it as the active
                // handler.
                conditionType.ActiveScriptHandler = conditionType.ScriptHandlers[0].Name;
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
    }
}
