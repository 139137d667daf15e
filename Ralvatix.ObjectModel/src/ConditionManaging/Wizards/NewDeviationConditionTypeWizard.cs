/*
 * Adds a deviation alarm condition type to a tag descriptor type, either once under a given name
 * through Activated or several times from a name template through Activate. Both paths end in
 * AddItem. It first makes sure the owner has the needed attributes, then creates the type and adds
 * it to the owner. It attaches a low sub-condition at severity 800 and a high one at 1000, and
 * gives the type one script. CreateScript fills the embedded template with the same localized
 * names AddAttributes and AddItem use, and AddStartupAttributes marks five of those attributes on
 * the script.
 */
using System;
using System.Collections.Generic;
using Ralvatix.ObjectModel.ConditionManaging.ConditionScriptHandlers;
using Ralvatix.ObjectModel.Resources;
using Ralvatix.ObjectModel.TagManaging;
using Ralvatix.ObjectModel.Wizards;
using Ralvatix.Tools.NameTemplates;
using Ralvatix.Tools.Scripting;
using Ralvatix.Tools.Utilities;
using Ralvatix.ObjectModel.AttributeManaging;
using TypeCode = Ralvatix.Tools.AttributeValue.TypeCode;

namespace Ralvatix.ObjectModel.ConditionManaging.Wizards
{
    /// <summary>
    /// Builds a deviation-from-target alarm type: value, target and band attributes, low and high
    /// deviation sub-conditions, and one check script.
    /// </summary>
    internal sealed class NewDeviationConditionTypeWizard : NewAlarmConditionTypeWizard
    {
        /// <summary>
        /// Shared by every wizard instance and only read through Clone in CreateScript, so
        /// placeholder values set for one condition type never reach the next.
        /// </summary>
        private static readonly ScriptInResource s_conditionScriptCode
            = new ScriptInResource(typeof(ConditionScriptHandlerArgumentEngine).Assembly,
                                   "Ralvatix.ObjectModel.Resources.Code.CSDeviationAlarmConditionScriptClass.txt");

        private readonly string m_helpTopic = "alarms_deviation";

        /// <summary>
        /// Icon and quantity cap are set once here; nothing else in the class changes them
        /// afterwards.
        /// </summary>
        public NewDeviationConditionTypeWizard()
            : base()
        {
            LoadIcon(LR.GetIcon("DeviationAlarm.ico"));

            // At most 10 condition types can be created from a template in one run.
            MaxQuantity = 10;
        }

        #region Overrides of NewAlarmConditionTypeWizard

        public override string Category
        {
            get { return Strings.NewDeviationConditionTypeWizardCategory; }
        }

        public override string Description
        {
            get { return Strings.NewDeviationConditionTypeWizardDescription; }
        }

        public override bool IsDefault
        {
            get { return false; }
        }

        public override string HelpTopic
        {
            get { return m_helpTopic; }
        }

        #endregion Overrides of NewAlarmConditionTypeWizard

        /// <summary>
        /// Creates one type without the template helper, and the object AddItem returns is not
        /// used. Both checks throw before anything is added, so a bad call leaves the owner
        /// unchanged.
        /// </summary>
        public override void Activated(string name, TagDescriptorType owner)
        {
            Constraints.CheckNotNullOrEmpty(name, "name");
            Constraints.CheckNotNull(owner, "owner");

            AddItem(name, owner);
        }

        /// <summary>
        /// A quantity of zero creates nothing; the helper takes existing names from
        /// GetOwnerItemsNames and calls AddItem for each new one.
        /// </summary>
        public override void Activate(string name, object parentObject, int quantity, Template template)
        {
            Constraints.CheckNotNullOrEmpty(name, "name");
            Constraints.CheckNotNull(parentObject, "parentObject");
            Constraints.CheckNotNull(template, "template");

            // A parent of another type passes the null checks, but the method then returns without
            // creating anything.
            TagDescriptorType owner = parentObject as TagDescriptorType;

            if (owner != null)
            {
                TemplateSupportWizardHelper wizardHelper = new TemplateSupportWizardHelper();

                // Only zero is filtered here; any other count goes to the helper unchanged.
                if (quantity != 0 && template != null)
                {
                    string title = Strings.CreatingConditionTypes;
                    string itemCreationTitle = Strings.CreatingConditionType;
                    string errorCreatingByTemplateMessage = Strings.CreatingConditionTypesErrorBadTemplate;

                    // GetOwnerItemsNames and AddItem go in as delegates, and the owner is what
                    // they receive as parentObject.
                    wizardHelper.CreateItems(GetOwnerItemsNames, AddItem, owner, quantity, template, title, itemCreationTitle, errorCreatingByTemplateMessage, null);
                }
            }
        }

        /// <summary>
        /// Name and parent are checked here as well because the template helper calls this method
        /// directly.
        /// </summary>
        public override object AddItem(string name, object parentObject, params object[] optionalParams)
        {
            Constraints.CheckNotNullOrEmpty(name, "name");
            Constraints.CheckNotNull(parentObject, "parentObject");

            // A parent of any other type gets no attributes and no condition type.
            TagDescriptorType owner = parentObject as TagDescriptorType;

            if (owner != null)
            {
                // Attributes go on first because the sub-conditions and the script refer to them
                // by name.
                AddAttributes(owner);

                // The name, whether typed by the user or produced from the template, becomes the
                // condition type's name unchanged.
                AttributeAlarmConditionType alarmConditionType = new AttributeAlarmConditionType(name);

                // Position comes first and value second, and both sub-condition descriptions
                // receive this same list, for example [position name, value name].
                var position = new List<string>();
                position.Add(Strings.PositionAttributeName);
                position.Add(Strings.ValueAttributeName);

                // The type is added to the owner before its sub-conditions and script are filled
                // in.
                owner.AlarmConditionTypes.Add(alarmConditionType);
                // The low deviation has an explicit severity of 800, a direct value inside
                // 1..1000, and the LowLimit category; the final true is passed alike to both
                // sub-conditions.
                alarmConditionType.SubConditions.Add(
                    new AlarmSubConditionType(
                        Strings.LowDeviationSubCondition,
                        new SubConditionSeverity(800, true),
                        "",
                        new SubConditionDescription(SubConditionDescription.KnownDescription.LowDeviation,
                                                    position),
                        new SubConditionEventCategory(SubConditionEventCategory.KnownEventCategory.LowLimit),
                        true));

                // SubConditionSeverity.Default returns a new value severity of 1000, so the high
                // deviation ranks 200 above the low one.
                alarmConditionType.SubConditions.Add(
                    new AlarmSubConditionType(
                        Strings.HighDeviationSubCondition,
                        SubConditionSeverity.Default,
                        "",
                        new SubConditionDescription(SubConditionDescription.KnownDescription.HighDeviation,
                                                    position),
                        new SubConditionEventCategory(SubConditionEventCategory.KnownEventCategory.HighLimit),
                        true));

                // The cast assumes the handler's ScriptModule is a
                // ConditionScriptHandlerScriptModule; any other module type makes it throw
                // InvalidCastException.
                var scriptHandler = new ConditionScriptHandler(Strings.ConditionScript);
                ((ConditionScriptHandlerScriptModule)scriptHandler.ScriptModule).UserCode = CreateScript();
                alarmConditionType.ScriptHandlers.Add(scriptHandler);
                // Startup marks are set after the handler joins the type, and each names an
                // attribute that AddAttributes has already made sure exists.
                AddStartupAttributes(scriptHandler);

                // The only handler was just added, so index 0 is this script.
                alarmConditionType.ActiveScriptHandler = alarmConditionType.ScriptHandlers[0].Name;
                // The main attribute is the value attribute, the same one listed second in the
                // description positions.
                alarmConditionType.SetMainAttribute(Strings.ValueAttributeName);
            }

            return null;
        }

        /// <summary>
        /// Returns null for a non-TagDescriptorType parent and an empty list when the owner has no
        /// condition types.
        /// </summary>
        public override List<string> GetOwnerItemsNames(object parentObject)
        {
            TagDescriptorType owner = parentObject as TagDescriptorType;

            if (owner != null)
            {
                var ownerItems = new List<string>();

                // Names are copied in collection order, and a null collection gives the same empty
                // list as an empty one.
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

        /// <summary>
        /// Each attribute is added only when no attribute of that name exists, so existing
        /// attributes keep their types.
        /// </summary>
        private static void AddAttributes(TagDescriptorType owner)
        {
            if (owner.AttributeDescriptors.IndexByName(Strings.ValueAttributeName) == -1)
            {
                owner.AttributeDescriptors.Add(new AttributeDescriptor(Strings.ValueAttributeName, Strings.ValueAttributeUserName, TypeCode.Double));
            }

            if (owner.AttributeDescriptors.IndexByName(Strings.TargetValueAttributeName) == -1)
            {
                owner.AttributeDescriptors.Add(new AttributeDescriptor(Strings.TargetValueAttributeName, Strings.TargetValueAttributeUserName, TypeCode.Double));
            }

            if (owner.AttributeDescriptors.IndexByName(Strings.DiapasonAttributeName) == -1)
            {
                owner.AttributeDescriptors.Add(new AttributeDescriptor(Strings.DiapasonAttributeName, Strings.DiapasonAttributeUserName, TypeCode.Double));
            }

            // Both limit attributes are Int32, while the value, target and band they are compared
            // against are Double.
            if (owner.AttributeDescriptors.IndexByName(Strings.LowDiviationAttributeName) == -1)
            {
                owner.AttributeDescriptors.Add(new AttributeDescriptor(Strings.LowDiviationAttributeName, Strings.LowDiviationAttributeUserName, TypeCode.Int32));
            }

            if (owner.AttributeDescriptors.IndexByName(Strings.HighDeviationAttributeName) == -1)
            {
                owner.AttributeDescriptors.Add(new AttributeDescriptor(Strings.HighDeviationAttributeName, Strings.HighDeviationAttributeUserName, TypeCode.Int32));
            }

            // Position is a String with no default value, and it supplies the first entry of the
            // sub-condition description list.
            if (owner.AttributeDescriptors.IndexByName(Strings.PositionAttributeName) == -1)
            {
                owner.AttributeDescriptors.Add(new AttributeDescriptor(Strings.PositionAttributeName, Strings.PositionAttributeUserName, TypeCode.String));
            }
        }

        /// <summary>
        /// Value, target, band and both deviation limits are marked as startup arguments of the
        /// script.
        /// </summary>
        private static void AddStartupAttributes(IArgumentHolder script)
        {
            // Position is left out here, though AddAttributes creates it.
            SetStartup(script, Strings.ValueAttributeName);
            SetStartup(script, Strings.TargetValueAttributeName);
            SetStartup(script, Strings.DiapasonAttributeName);
            SetStartup(script, Strings.LowDiviationAttributeName);
            SetStartup(script, Strings.HighDeviationAttributeName);
        }

        /// <summary>
        /// A fresh copy of the template is filled each call; the attribute and sub-condition names
        /// must stay the same as those used in AddAttributes and AddItem.
        /// </summary>
        private static string CreateScript()
        {
            // The clone is cast back to ScriptInResource so that AddParameter can be called on it.
            ScriptInResource script = (ScriptInResource)s_conditionScriptCode.Clone();

            // CheckedValue and the four limit placeholders take localized identifiers that are not
            // attribute names; the later placeholders map to attribute and sub-condition names.
            script.AddParameter("{CheckedValue}", Strings.CheckedValueName);
            script.AddParameter("{LowerLimitLowDeviation}", Strings.LowerLimitLowDeviation);
            script.AddParameter("{UpperLimitLowDeviation}", Strings.UpperLimitLowDeviation);
            script.AddParameter("{LowerLimitHighDeviation}", Strings.LowerLimitHighDeviation);
            script.AddParameter("{UpperLimitHighDeviation}", Strings.UpperLimitHighDeviation);
            script.AddParameter("{Value}", Strings.ValueAttributeName);
            script.AddParameter("{TargetValue}", Strings.TargetValueAttributeName);
            script.AddParameter("{Diapason}", Strings.DiapasonAttributeName);
            script.AddParameter("{LowDeviation}", Strings.LowDiviationAttributeName);
            script.AddParameter("{HighDeviation}", Strings.HighDeviationAttributeName);
            // These two take the same strings AddItem uses as sub-condition names, so the script
            // can refer to the low and high sub-conditions by name.
            script.AddParameter("{LowDevAlarm}", Strings.LowDeviationSubCondition);
            script.AddParameter("{HighDevAlarm}", Strings.HighDeviationSubCondition);

            // The filled text becomes the handler's UserCode in AddItem.
            return script.ToString();
        }
    }
}
