/*
 * A wizard that builds schedules from parameters the user enters in ScheduleParamsEditor and adds
 * them as ScheduleTreeNode children. The single-item Activate validates its arguments and
 * delegates to AddItem. The batch Activate generates names from a template, excluding the parent's
 * existing child names. It shows the editor once and adds all the nodes inside one undo
 * transaction sequence with progress UI. The editor's single resulting Schedule object is passed
 * to every new descriptor.
 */
using System;
using System.Collections.Generic;
using Ralvatix.ObjectModel.ScheduleService.Trees;
using Ralvatix.ObjectModel.Trees;
using Ralvatix.ObjectModel.ScheduleService.Resources;
using Ralvatix.Tools;
using Ralvatix.Tools.Logging;
using Ralvatix.Tools.NameTemplates;
using Ralvatix.Tools.UIBlocks;
using Ralvatix.Tools.UIBlocks.ScheduleManaging;
using Ralvatix.Tools.UndoServices;
using Ralvatix.Tools.Utilities;
using LR = Ralvatix.ObjectModel.ScheduleService.Resources.LR;

namespace Ralvatix.ObjectModel.ScheduleService.Wizards
{
    public class CreateScheduleFromScratchWizard : NewScheduleWizard
    {
        /// <summary>
        /// Returned by HelpTopic.
        /// </summary>
        private readonly string m_helpTopic = "schedules";

        #region Constructors (1) 

        public CreateScheduleFromScratchWizard()
        {
            // The icon is loaded once, when the wizard is constructed.
            LoadIcon(LR.GetIcon("ScheduleIcon.ico"));
        }
        #endregion Constructors 

        #region Methods (4) 

        // Public Methods (4) 

        public override void Activate(string name, ObjectTreeNode parentNode)
        {
            // Argument errors are thrown before anything else. AddItem's result is discarded, so a
            // parent that is not a ScheduleTreeNode, or a cancelled editor, ends silently.
            if (name == null)
            {
                throw new ArgumentNullException("name", LR.GetString("ArgumentNull"));
            }

            if (name.Length == 0)
            {
                throw new ArgumentEmptyException("name", LR.GetString("NameEmpty"));
            }

            if (parentNode == null)
            {
                throw new ArgumentNullException("parentNode", LR.GetString("ArgumentNull"));
            }

            AddItem(name, parentNode);
        }

        public override void Activate(string name, object parentObject, int quantity, Template template)
        {
            Constraints.CheckNotNullOrEmpty(name, "name");
            Constraints.CheckNotNull(parentObject, "parentObject");
            Constraints.CheckNotNull(template, "template");

            // A zero quantity creates nothing and shows no dialog.
            if (quantity == 0 || template == null)
                return;
            
            // A parent that is not an ObjectTreeNode ends the method with no message.
            var parentNode = parentObject as ObjectTreeNode;
            if (parentNode != null)
            {
                // Null for parents that are not ScheduleTreeNode (such as a tree root), which
                // is treated as no existing names.
                List<string> existedNames = GetOwnerItemsNames(parentNode) ?? new List<string>();

                // The template must be able to produce quantity names distinct from the existing
                // ones; otherwise the error dialog below is shown instead.
                if (template.CanGenerate(quantity, existedNames.ToArray()))
                {
                    // Groups every node added in the loop into one undo step; when no sequence is
                    // created, the commit below is skipped.
                    using (var sequence = TransactionSequence.Create(UndoPolicy.Current, Strings.CreatingSchedules))
                    {
                        string[] generatedNames = template.Generate(quantity, existedNames.ToArray());

                        using (new LongProcessUI(quantity, Strings.CreatingSchedules))
                        using (var editor = new ScheduleParamsEditor())
                        {
                            // Cancelling returns from inside the sequence's using block, so the
                            // sequence is disposed without a commit and no nodes are added.
                            if (editor.ShowDialog() != System.Windows.Forms.DialogResult.OK)
                                return;

                            // Built once and handed to every new descriptor, which stores the
                            // reference as given. With a quantity of 3, three nodes with generated
                            // names are added, and all three share this one Schedule object.
                            Tools.ScheduleManaging.Schedule schedule = editor.ScheduleBuilder.GetSchedule();

                            // Indexes generatedNames from 0 to quantity - 1, relying on Generate
                            // to return at least quantity names.
                            for (int i = 0; i < quantity; i++)
                            {
                                string newScheduleName = generatedNames[i];

                                // Advances the progress display by one step for each schedule
                                // created.
                                LongProcessUI.DoStep(Strings.CreatingSchedule + " " + newScheduleName);

                                var newScheduleDescriptor = new ScheduleDescriptor(schedule);
                                var newScheduleTreeNode = new ScheduleTreeNode(newScheduleName, newScheduleDescriptor);

                                parentNode.Nodes.Add(newScheduleTreeNode);
                            }

                        }

                        if (sequence != null)
                        {
                            sequence.Commit();
                        }
                    }
                }
                else
                {
                    // The message is formatted with the requested quantity.
                    using (
                        var dlg = new SimpleMessageDialog(new Exception(string.Format(
                                                                            Strings.
                                                                                CreatingScheduleDescriptorsErrorBadTemplate,
                                                                            quantity))))
                    {
                        dlg.ShowDialog();
                    }
                }
            }
        }

        /// <summary>
        /// Works only under a ScheduleTreeNode parent and returns the new descriptor, or null when
        /// the parent type differs or the editor is cancelled. The optional parameters are not
        /// used.
        /// </summary>
        public override object AddItem(string name, object parentObject, params object[] optionalParams)
        {

            var parentNode = parentObject as ScheduleTreeNode;
            if (parentNode != null)
            {
                using (var editor = new ScheduleParamsEditor())
                {
                    if (editor.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                    {
                        var newScheduleDescriptor = new ScheduleDescriptor(editor.ScheduleBuilder.GetSchedule());
                        parentNode.Nodes.Add(new ScheduleTreeNode(name, newScheduleDescriptor));
                        return newScheduleDescriptor;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Collects each child descriptor's Name, which the descriptor reads from its owner.
        /// Children without a descriptor are skipped, and a parent that is not a ScheduleTreeNode
        /// yields null rather than an empty list.
        /// </summary>
        public override List<string> GetOwnerItemsNames(object parentObject)
        {
            var parentNode = parentObject as ScheduleTreeNode;
            if (parentNode != null)
            {
                var result = new List<string>();
                foreach (var node in parentNode.Nodes)
                {
                    var child = node as ScheduleTreeNode;
                    if (child != null)
                    {
                        ScheduleDescriptor scheduleDescriptor = child.StoredScheduleDescriptor;
                        if (scheduleDescriptor != null)
                        {
                            result.Add(scheduleDescriptor.Name);
                        }
                    }
                }
                return result;
            }
            return null;
        }
        #endregion Methods 

        public override string Category
        {
            get { return Strings.CreateScheduleFromScratchWizard_Category; }
        }

        public override string Description
        {
            get { return Strings.CreateScheduleFromScratchWizard_Description; }
        }

        /// <summary>
        /// Marks this wizard as the default choice among wizards.
        /// </summary>
        public override bool IsDefault
        {
            get { return true; }
        }

        public override string HelpTopic
        {
            get { return m_helpTopic; }
        }
    }
}
