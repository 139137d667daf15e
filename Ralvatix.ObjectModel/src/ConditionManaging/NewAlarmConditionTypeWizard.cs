/*
 * Abstract base for wizards that create alarm condition types. It fixes their wizard category and
 * declares what a concrete wizard supplies: listing owner item names, activating or adding items,
 * and reacting once an item is activated.
 */
using System.Collections.Generic;
using Ralvatix.ObjectModel.TagManaging;
using Ralvatix.ObjectModel.Wizards;
using Ralvatix.Tools;
using Ralvatix.Tools.NameTemplates;
using Ralvatix.Tools.Scripting;
using Ralvatix.Tools.Scripting.Arguments;

namespace Ralvatix.ObjectModel.ConditionManaging
{
    public abstract class NewAlarmConditionTypeWizard : WizardBase, ITemplateSupportWizard
    {
        public const string WizardCategory = "NewAlarmWizard";

        public int MaxQuantity { get; set; }

        public abstract List<string> GetOwnerItemsNames(object parentObject);

        public abstract void Activate(string name, object parentObject, int quantity, Template template);

        public abstract object AddItem(string name, object parentObject, params object[] optionalParams);

        #region Вспомогательные методы
        public abstract void Activated(string name, TagDescriptorType owner);

        /// <summary>
        /// Помечает параметр скрипта как запускаемый при старте
        /// </summary>
        /// <param name="script">Скрипт</param>
        /// <param name="attribute">Имя параметра</param>
        protected static void SetStartup(IArgumentHolder script, string attribute)
        {
            // The argument is looked up by name in the script module's argument collection. A null
            // result leaves everything unchanged, and an item of another type makes the cast
            // throw.
            var argument = (Argument)((INamedItemCollection)script.ScriptModule.ArgumentEngine.Arguments)[attribute];
            if (argument != null)
                argument.IsStartScript = true;
        }
        #endregion
    }
}
