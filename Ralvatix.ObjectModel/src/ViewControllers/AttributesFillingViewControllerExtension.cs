using System;
using System.Collections.Generic;
using Ralvatix.Tools;
using Ralvatix.Tools.ViewControllers;
using Ralvatix.ObjectModel.Resources;
using Ralvatix.ObjectModel.Trees;
using Ralvatix.ObjectModel.TagManaging;
using Ralvatix.ObjectModel.AttributeManaging.Design;

namespace Ralvatix.ObjectModel.ViewControllers
{
    /// <summary>
    /// A view controller extension for the AttributesFilling verb.
    /// </summary>
    internal class AttributesFillingViewControllerExtension : ViewControllerExtension
    {
        /// <summary>
        /// The ID of this verb.
        /// </summary>
        public static readonly Guid AttributesFillingId =
            new Guid("{5E0A10C0-1787-48ce-BEAC-24142BF06345}");

        /// <summary>
        /// The "EditAttributes" Verb.
        /// </summary>
        private static readonly Verb _editVerb = new Verb(
            AttributesFillingId,
            Strings.AttributesFilling,
            Strings.AttributesFilling,
            LR.GetIcon("EditTagAttributes.ico"));

        /// <summary>
        /// Executes the code for this verb.
        /// </summary>
        /// <param name="controllerToExtend">The view controller being extended.</param>
        /// <param name="id">The ID of the verb to execute.</param>
        /// <returns>If the <b>id</b> <see cref="AttributesFillingId"/> is
        /// recognized, returns the value of the <see cref="EditAttributes"/> method.
        /// Otherwise, the base
        /// <see cref="ViewControllerExtension.DoVerb"/> method is called.</returns>
        public override bool DoVerb(ViewController controllerToExtend, Guid id)
        {
            // Any other id falls through to the base extension, so this extension only claims the
            // attributes filling verb.
            if (id == AttributesFillingId)
                return EditAttributes();
            return base.DoVerb(controllerToExtend, id);
        }

        /// <summary>
        /// Performs the Edit attributes operation.
        /// </summary>
        private static bool EditAttributes()
        {
            IEnumerable<TagDescriptorViewController> controllers;
            // The selection helper decides which tree nodes count; the form opens only when it
            // reports at least one selected tag.
            bool result = ViewControllersMultiSelectionHelper.GetSelectedTags(out controllers);

            if (result)
            {
                AttributesFillForm.EditTagDescriptors(controllers);
                return true;
            }

            // Returning false reports that nothing was done, for example when no tags are
            // selected.
            return false;
        }

        /// <summary>
        /// Returns a value indicating whether the specified verb is enabled.
        /// </summary>
        /// <param name="controllerToExtend">The view controller being extended.</param>
        /// <param name="verb">The verb in question.</param>
        /// <returns>True if verb's id equals <see cref="AttributesFillingId"/>
        /// and the associated Tag Descriptor is not read only, 
        /// otherwise the base
        /// <see cref="ViewControllerExtension.IsVerbEnabled"/> method is called.
        /// </returns>
        public override bool IsVerbEnabled(ViewController controllerToExtend, Verb verb)
        {
            if (verb.Id == AttributesFillingId)
            {
                // The verb is only offered on tag descriptor nodes; any other model item, or a
                // null one, disables it.
                TagDescriptor tagDescriptor = controllerToExtend.ModelItem as TagDescriptor;

                if (tagDescriptor == null)
                    return false;

                return (!(tagDescriptor.IsReadOnly));
            }

            return base.IsVerbEnabled(controllerToExtend, verb);
        }

        /// <summary>
        /// Adds the edit attributes verb to the tasks command verbs when it is enabled.
        /// </summary>
        /// <param name="controllerToExtend">The view controller being extended.</param>
        /// <param name="verbs">The verbs.</param>
        public override void UpdateTasksCommandVerbs(ViewController controllerToExtend, IList<Verb> verbs)
        {
            // The verb is added only when enabled, so a read-only tag descriptor never shows it in
            // the tasks list.
            if (IsVerbEnabled(controllerToExtend, _editVerb))
                verbs.Add(_editVerb);

            // Call the base class anyway in case it processes one of these verbs.
            base.UpdateTasksCommandVerbs(controllerToExtend, verbs);
        }

        /// <summary>
        /// Updates the tasks command verbs.
        /// </summary>
        /// <param name="controllerToExtend">The view controller being extended.</param>
        /// <param name="verbs">The existing verbs for which the list of verbs has
        /// to be updated.</param>
        /// <param name="isChecked">A flag indicating whether the controllerToExtend's
        /// representing control node is checked or not.</param>
        /// <remarks>If <paramref name="isChecked"/> is true, the edit attribute verb
        /// is added only when it is enabled; otherwise it is always added.</remarks>
        public override void UpdateTasksCommandVerbs(ViewController controllerToExtend, IList<Verb> verbs, bool isChecked)
        {
            // When the node is not checked the verb is added even if disabled, so the list keeps
            // the same entries and the enabled state is left to later checks.
            if (isChecked)
            {
                if (IsVerbEnabled(controllerToExtend, _editVerb))
                    verbs.Add(_editVerb);
            }
            else
            {
                verbs.Add(_editVerb);
            }

            // Call the base class anyway to maintain the design pattern.
            base.UpdateTasksCommandVerbs(controllerToExtend, verbs, isChecked);
        }
    }
}
