/*
 * Adds change-rate alarm condition types to a tag descriptor type, either one by name through
 * Activated or several through Activate. Activate passes AddItem and GetOwnerItemsNames as
 * callbacks to TemplateSupportWizardHelper, which creates the requested quantity from a name
 * template. Each AddItem first makes sure the owner has the value, low and high rate limit, time
 * unit and position attributes. It then builds a condition type with low and high rate
 * sub-conditions and a single script handler. The handler's code comes from an embedded resource
 * whose placeholders are filled with the same resource-string names the attributes and
 * sub-conditions use.
 */
using System;
using System.Collections.Generic;
using Ralvatix.ObjectModel.AttributeManaging;
using Ralvatix.ObjectModel.ConditionManaging.ConditionScriptHandlers;
using Ralvatix.ObjectModel.Resources;
using Ralvatix.ObjectModel.TagManaging;
using Ralvatix.ObjectModel.Wizards;
using Ralvatix.Tools.NameTemplates;
using Ralvatix.Tools.Scripting;
using Ralvatix.Tools.Utilities;
using TypeCode = Ralvatix.Tools.AttributeValue.TypeCode;

namespace Ralvatix.ObjectModel.ConditionManaging.Wizards
{
    internal sealed class NewChangeRateConditionTypeWizard : NewAlarmConditionTypeWizard
    {
        /// <summary>
        /// Shared template for every created handler; CreateScript fills a Clone of it, never this
        /// static instance.
        /// </summary>
        private static readonly ScriptInResource s_conditionScriptCode
           = new ScriptInResource(typeof(ConditionScriptHandlerArgumentEngine).Assembly,
                                  "Ralvatix.ObjectModel.Resources.Code.CSChangeRateAlarmConditionScriptClass.txt");

        private readonly string m_helpTopic = "alarms_speed";

        public NewChangeRateConditionTypeWizard()
        {
            LoadIcon(LR.GetIcon("ChangeRateAlarm.ico"));

            MaxQuantity = 10;
        }

        public override string Category
        {
            get { return Strings.NewChangeRateConditionTypeWizardCategory; }
        }

        public override string Description
        {
            get { return Strings.NewChangeRateConditionTypeWizardDescription; }
        }

        public override bool IsDefault
        {
            get { return false; }
        }

        public override string HelpTopic
        {
            get { return m_helpTopic; }
        }

        #region Overrides of NewAlarmConditionTypeWizard

        /// <summary>
        /// Adds one condition type under the given name; the object AddItem returns is discarded.
        /// </summary>
        public override void Activated(string name, TagDescriptorType owner)
        {
            Constraints.CheckNotNullOrEmpty(name, "name");
            Constraints.CheckNotNull(owner, "owner");

            AddItem(name, owner);
        }

        /// <summary>
        /// Does nothing when the parent is not a TagDescriptorType or when quantity is 0. Otherwise
        /// the helper gets the name lister and item adder as callbacks, together with the template
        /// and the progress and error texts.
        /// </summary>
        public override void Activate(string name, object parentObject, int quantity, Template template)
        {
            Constraints.CheckNotNullOrEmpty(name, "name");
            Constraints.CheckNotNull(parentObject, "parentObject");
            Constraints.CheckNotNull(template, "template");

            TagDescriptorType owner = parentObject as TagDescriptorType;

            if (owner != null)
            {
                TemplateSupportWizardHelper wizardHelper = new TemplateSupportWizardHelper();

                if (quantity != 0 && template != null)
                {
                    string title = Strings.CreatingConditionTypes;
                    string itemCreationTitle = Strings.CreatingConditionType;
                    string errorCreatingByTemplateMessage = Strings.CreatingConditionTypesErrorBadTemplate;

                    wizardHelper.CreateItems(GetOwnerItemsNames, AddItem, owner, quantity, template, title, itemCreationTitle, errorCreatingByTemplateMessage, null);
                }
            }
        }

        /// <summary>
        /// Returns null without changes for a parent that is not a TagDescriptorType.
        /// </summary>
        public override object AddItem(string name, object parentObject, params object[] optionalParams)
        {
            TagDescriptorType owner = parentObject as TagDescriptorType;

            if (owner != null)
            {
                // Runs before the condition type is built, so the attributes referenced below by
                // name already exist on the owner.
                AddAttributes(owner);

                AttributeAlarmConditionType alarmConditionType = new AttributeAlarmConditionType(name);

                // One list is shared by both descriptions: the position attribute name first, then
                // the value attribute name.
                var position = new List<string>();
                position.Add(Strings.PositionAttributeName);
                position.Add(Strings.ValueAttributeName);

                // The condition type joins the owner's collection before its sub-conditions and
                // handler are filled in.
                owner.AlarmConditionTypes.Add(alarmConditionType);
                // The low-rate sub-condition gets direct severity 800, below the high-rate one's
                // Default of 1000, so a high change rate ranks as the more severe.
                alarmConditionType.SubConditions.Add(
                    new AlarmSubConditionType(
                        Strings.LowChangeRateSubCondition,
                        new SubConditionSeverity(800, true),
                        "",
                        new SubConditionDescription(SubConditionDescription.KnownDescription.LowChangeRate,
                                                    position),
                        new SubConditionEventCategory(SubConditionEventCategory.KnownEventCategory.LowLimit),
                        true));

                alarmConditionType.SubConditions.Add(
                    new AlarmSubConditionType(
                        Strings.HighChangeRateSubCondition,
                        SubConditionSeverity.Default,
                        "",
                        new SubConditionDescription(SubConditionDescription.KnownDescription.HighChangeRate,
                                                    position),
                        new SubConditionEventCategory(SubConditionEventCategory.KnownEventCategory.HighLimit),
                        true));

                var scriptHandler = new ConditionScriptHandler(Strings.ConditionScript);
                ((ConditionScriptHandlerScriptModule)scriptHandler.ScriptModule).UserCode = CreateScript();
                alarmConditionType.ScriptHandlers.Add(scriptHandler);
                AddStartupAttributes(scriptHandler);

                // Takes the name of the handler at index 0 of the collection, together with the
                // value attribute as main attribute.
                alarmConditionType.ActiveScriptHandler = alarmConditionType.ScriptHandlers[0].Name;
                alarmConditionType.SetMainAttribute(Strings.ValueAttributeName);

                return alarmConditionType;
            }

            return null;
        }

        /// <summary>
        /// Lists the names of the owner's existing condition types. The result is an empty list
        /// when the collection is null or empty, and null when the parent is not a
        /// TagDescriptorType.
        /// </summary>
        public override List<string> GetOwnerItemsNames(object parentObject)
        {
            TagDescriptorType owner = parentObject as TagDescriptorType;

            if (owner != null)
            {
                List<string> ownerItems = new List<string>();

                AlarmConditionTypeCollection attributeAlarmConditionTypes = owner.AlarmConditionTypes;
                if (attributeAlarmConditionTypes != null && attributeAlarmConditionTypes.Count > 0)
                {
                    foreach (AlarmConditionType alarmCondition in attributeAlarmConditionTypes)
                    {
                        ownerItems.Add(alarmCondition.Name);
                    }
                }

                return ownerItems;
            }

            return null;
        }

        #endregion

        private static void AddAttributes(TagDescriptorType owner)
        {
            // Each attribute is added only when no attribute of that name exists. Repeated AddItem
            // calls on one owner add no duplicates, and an existing attribute of that name is kept
            // whatever its type.
            if (owner.AttributeDescriptors.IndexByName(Strings.ValueAttributeName) == -1)
            {
                owner.AttributeDescriptors.Add(new AttributeDescriptor(Strings.ValueAttributeName, Strings.ValueAttributeUserName, TypeCode.Double));
            }

            if (owner.AttributeDescriptors.IndexByName(Strings.LowChangeRateValueAttributeName) == -1)
            {
                owner.AttributeDescriptors.Add(new AttributeDescriptor(Strings.LowChangeRateValueAttributeName, Strings.LowChangeRateValueAttributeUserName, TypeCode.Int32));
            }

            if (owner.AttributeDescriptors.IndexByName(Strings.HighChangeRateValueAttributeName) == -1)
            {
                owner.AttributeDescriptors.Add(new AttributeDescriptor(Strings.HighChangeRateValueAttributeName, Strings.HighChangeRateValueAttributeUserName, TypeCode.Int32));
            }

            if (owner.AttributeDescriptors.IndexByName(Strings.TimeUnitAttributeName) == -1)
            {
                // The time unit is a String attribute with Strings.Seconds as its default; the
                // other four take no default.
                owner.AttributeDescriptors.Add(new AttributeDescriptor(Strings.TimeUnitAttributeName, Strings.TimeUnitAttributeUserName, TypeCode.String, Strings.Seconds, false));
            }

            if (owner.AttributeDescriptors.IndexByName(Strings.PositionAttributeName) == -1)
            {
                owner.AttributeDescriptors.Add(new AttributeDescriptor(Strings.PositionAttributeName, Strings.PositionAttributeUserName, TypeCode.String));
            }
        }

        /// <summary>
        /// Each placeholder token maps to a resource string. The attribute and sub-condition names
        /// match those AddAttributes and AddItem create, so the generated code refers to members
        /// that exist on the owner.
        /// </summary>
        private static string CreateScript()
        {
            ScriptInResource script = (ScriptInResource)s_conditionScriptCode.Clone();

            script.AddParameter("{TimeInterval}", Strings.TimeInterval);
            script.AddParameter("{TimeUnitCount}", Strings.TimeUnitCount);
            script.AddParameter("{RealChangeRate}", Strings.RealChangeRate);
            script.AddParameter("{IntervalHours}", Strings.IntervalHours);
            script.AddParameter("{IntervalMinutes}", Strings.IntervalMinutes);
            script.AddParameter("{IntervalSeconds}", Strings.IntervalSeconds);
            script.AddParameter("{IntervalMilliseconds}", Strings.IntervalMilliseconds);
            script.AddParameter("{ValueName}", Strings.ValueAttributeName);
            script.AddParameter("{LowChangeRateValue}", Strings.LowChangeRateValueAttributeName);
            script.AddParameter("{HighChangeRateValue}", Strings.HighChangeRateValueAttributeName);
            script.AddParameter("{TimeUnit}", Strings.TimeUnitAttributeName);
            script.AddParameter("{LowChangeRate}", Strings.LowChangeRateSubCondition);
            script.AddParameter("{HighChangeRate}", Strings.HighChangeRateSubCondition);

            return script.ToString();
        }

        /// <summary>
        /// Only the value attribute is passed to SetStartup.
        /// </summary>
        private static void AddStartupAttributes(IArgumentHolder script)
        {
            SetStartup(script, Strings.ValueAttributeName);
        }
    }
}
