/*
 * Runs a one-page wizard that rebinds the objects behind a set of selected tree nodes. Init
 * registers the page with callbacks for building it, choosing the next page, button states,
 * applying and help. The page's control holds a RebinderGroup built from the nodes passed to the
 * constructor. On OK, ApplyChanges runs the group's rebind under a progress display that advances
 * one step per ObjectRebinded event.
 */
using System;
using System.Collections.Generic;
using Ralvatix.ObjectModel.Rebinding;
using Ralvatix.ObjectModel.Rebinding.Design;
using Ralvatix.ObjectModel.Resources;
using Ralvatix.ObjectModel.Trees;
using Ralvatix.Tools.UIBlocks;
using Ralvatix.Tools.UIBlocks.Wizard;
using Ralvatix.Tools.Utilities;

namespace Ralvatix.ObjectModel.Wizards
{
    public sealed class RebindTagsWizard : Ralvatix.Tools.UIBlocks.Wizard.WizardBase
    {
        public const string REBINDING_HELP_TOPIC = "WizardPageTagBinding";

        #region Member Data

        private readonly IList<ITaggedObjectTreeNode> _selectedNodes;
        #endregion

        public RebindTagsWizard (IList<ITaggedObjectTreeNode> selectedNodes) :
            base (Strings.ObjectsRebinding)
        {
            WizardIcon = LR.GetIcon (@"TagBinded.ico");
            // The list reference is stored as given and read only when the page is built, so the
            // group reflects the list's contents at that moment.
            _selectedNodes = selectedNodes;
        }

        #region Methods

        protected override string Init()
        {
            AddPage (Strings.ObjectsRebinding, CreateRebindPage, NextPage, GetButtonsState, ApplyChanges, ShowHelp);
            return Strings.ObjectsRebinding;
        }

        private static ButtonsState GetButtonsState (IWizardPage page)
        {
            // Every page gets the same states: the first two disabled and the last two enabled.
            return new ButtonsState (ButtonStateEnum.Disabled, ButtonStateEnum.Disabled, ButtonStateEnum.Enabled,
                ButtonStateEnum.Enabled);
        }

        private IWizardPage CreateRebindPage()
        {
            return new ObjectRebindingControl { Group = RebinderGroup.Create (_selectedNodes) };
        }

        private static string NextPage (IWizardPage page)
        {
            return String.Empty;
        }

        private static void ApplyChanges (IWizardPage page, WizardAction action)
        {
            // Any action other than Ok leaves the objects unchanged; the cast throws
            // InvalidCastException if the page's Control is not an ObjectRebindingControl.
            if (action == WizardAction.Ok)
            {

                ObjectRebindingControl control = (ObjectRebindingControl)page.Control;

                // The progress display is sized to the rebinder count, so each ObjectRebinded
                // event matches one DoStep call.
                using (new LongProcessUI (control.Group.Rebinders.Count))
                {
                    // Subscribed only for the duration of the rebind; the handler is detached from the
                    // group even if RebindObjects throws.
                    control.Group.ObjectRebinded += GroupOnObjectRebinded;
                    try
                    {
                        control.Group.RebindObjects();
                    }
                    finally
                    {
                        control.Group.ObjectRebinded -= GroupOnObjectRebinded;
                    }
                }
            }
        }

        private static void ShowHelp (IWizardPage page)
        {
            // Help is shown only when the page object itself is an ObjectRebindingControl.
            if (page is ObjectRebindingControl)
            {
                HelpUtilities.ShowTopic (page.Control, REBINDING_HELP_TOPIC);
            }
        }

        private static void GroupOnObjectRebinded (object sender, RebindingEventArgs e)
        {
            LongProcessUI.DoStep (string.Format (Strings.ObjectRebinding, e.Rebinder.ObjectName));
        }

        #endregion
    }
}
