/*
 * Adds a split button to the behaviors editor whose drop-down lists the common behaviors, so the
 * user can create a service behavior from one of them. The constructor adds the button with an
 * empty menu. OnLoad fills that menu with one item per common behavior, each tagged with its Guid,
 * and clicking an item hands that Guid to the service controller. UpdateUI enables the toolbar
 * buttons from the active node and the counts. Disposal reverses this: the menu items are unhooked
 * and disposed first, then the button and its menu are removed from the tool strip.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;

using Ralvatix.ObjectModel.WebServiceBase.Behaviors;
using Ralvatix.ObjectModel.WebServiceBase.Design.BehaviorsEditor;
using Ralvatix.ObjectModel.WebServiceBase.Resources;
using Ralvatix.ObjectModel.WebServicesInterfaces;
using Ralvatix.Tools;
using Ralvatix.Tools.UIManager;
using Ralvatix.Tools.Utilities;

using BehaviorDescriptorCollection = Ralvatix.ObjectModel.WebServiceBase.Behaviors.BehaviorDescriptorCollection;

namespace Ralvatix.ObjectModel.WebServiceBase.Design.BehaviorsServiceEditor
{
    public class BehaviorsServiceControl: BehaviorsControl
    {
        #region Fields

        /// <summary>
        /// Tool strip id shared by the code that creates, fills, enables, empties and removes the
        /// common-behaviors split button.
        /// </summary>
        private const string CreateCommonBtnId = "CreateCommonBtn";

        // container of behaviors that can be applied to the service
        private BehaviorDescriptorCollection m_CommonBehaviors;

        #endregion Fields

        public BehaviorsServiceControl(BehaviorDescriptorCollection commonbehaviors, BehaviorDescriptorCollection behaviors, IServiceBehaviorCollectionController controller)
            : base(behaviors, controller)
        {
            // The collection may be empty but not null, because UpdateUI and AddCommonBehaviors
            // read its Count and items without a null check.
            Constraints.CheckNotNull(commonbehaviors, "commonbehaviors");

            m_CommonBehaviors = commonbehaviors;

            // The button is created here, but its menu stays empty until OnLoad.
            this.InitializeControls();
        }

        // <summary>
        // Adds the button to create behaviors from the common behaviors.
        // </summary>
        private void InitializeControls()
        {
            int mainToolbarTabIndex = 1;
            m_TSManager.AddSplitButton(mainToolbarTabIndex, CreateCommonBtnId, null, LR.GetIcon("NewItemCommon.ico").ToBitmap(),
                Strings.AddNewItemFromConfiguration, null, (ToolStripItem item) =>
            {
                // Every split button gets an empty menu now, so AddCommonBehaviors and the dispose
                // code can cast button.DropDown to ContextMenuStrip without checking.
                ToolStripSplitButton b = (ToolStripSplitButton)item;
                ContextMenuStrip menu = new ContextMenuStrip() { Name = "contextMenuStripCommon", RightToLeft = RightToLeft.No };
                b.DropDown = menu;

                item.Enabled = true;
                item.Visible = true;
                return;
            });
        } // InitializeControls()
        #region IDisposable pattern

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // Order matters: the items are removed while the button still exists, since
                // RemoveCommonBehaviors looks the button up by id; FinalizeControls then removes
                // the button itself.
                this.RemoveCommonBehaviors();
                this.FinalizeControls();
            } // if (disposing)

            base.Dispose(disposing);
        } // Dispose(bool)

        // <summary>
        // Removes the common behaviors button from the tool strip.
        // </summary>
        private void FinalizeControls()
        {
            if (m_TSManager == null) return;

            // The callback disposes the menu that InitializeControls attached to the button.
            m_TSManager.RemoveItem(CreateCommonBtnId, (item) =>
                {
                    ToolStripSplitButton button = (ToolStripSplitButton)item;
                    ContextMenuStrip contextMenuStrip = (ContextMenuStrip)button.DropDown;
                    // Disposed without detaching it: Mono's DropDown setter refuses null.
                    contextMenuStrip.Dispose();

                    return;
                }
            );
        }
        #endregion IDisposable pattern
        #region Properties


        #region ServiceBehaviorController

        [Browsable(false)]
        private IServiceBehaviorCollectionController ServiceBehaviorController
        {
            get
            {
                // Casts the inherited controller to the service interface that the constructor
                // received.
                return (IServiceBehaviorCollectionController)m_Controller;
            }
        } // ServiceBehaviorController

        #endregion ServiceBehaviorController

        #endregion Properties

        #region Events

        #region event handlers

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            // Items are added only after the base has loaded. UpdateUI then runs, so the common
            // button reflects whether any item was added.
            this.AddCommonBehaviors();
            this.UpdateUI();
        }

        #endregion event handlers

        #region ToolStrip Events

        private void ToolStripCreateCommonBtn_Click(object sender, EventArgs e)
        {
            // The sender is one of the menu items made in AddCommonBehaviors, and its Tag holds
            // the behavior Guid. RemoveCommonBehaviors clears the Tag only after unhooking this
            // handler.
            ServiceBehaviorController.CreateCommonBehavior((Guid)((ToolStripItem)sender).Tag, -1);
        }

        #endregion ToolStrip Events


        #endregion Events

        protected override void UpdateUI()
        {
            bool hasSelection = m_Behaviors != null;

            // The ids are in the order of the Boolean arrays below: the fourth slot is the
            // separator, the fifth Up and the sixth Down.
            string[] items = new String[] { CreateBtnId, CreateCommonBtnId, RemoveBtnId, Separator1Id, UpBtnId, DownBtnId };

            // With no active node, only the two create buttons can be enabled.
            if (m_ActiveNode == null)
            {
                m_TSManager.ToolStripItemSetEnabled(items,
                    new Boolean[]{
                        this.m_Behaviors != null, m_CommonBehaviors.Count > 0,                              // CreateBtn, CreateCommonBtn
                        false, false, false, false  // Remove, Up, Down
                    });
            }
            else
            {
                // Example: with a count of 3 and the node at index 2 active, Up is enabled (2 > 0)
                // and Down is disabled (2 < 2 fails).
                int count = TreeViewBehaviors.GetNodeCount(false);
                int index = m_ActiveNode.Index;

                m_TSManager.ToolStripItemSetEnabled(items,
                   new Boolean[]{
                        this.m_Behaviors != null, m_CommonBehaviors.Count > 0,                              // CreateBtn, CreateCommonBtn
                        true,hasSelection, hasSelection && index > 0,(hasSelection && index < count - 1)   // Remove, Up, Down
                   });

                Activate();
            } // if-else()
        } // UpdateUI()

        private void AddCommonBehaviors()
        {
            // ToDictionary keys on Id, so two common behaviors with the same Id make it throw. The
            // menu text comes from Name.
            IDictionary<Guid, string> behaviorsDict = m_CommonBehaviors.ToDictionary(i => i.Id, i => i.Name);
            // With no common behaviors, the menu stays empty, DefaultItem stays unset and UpdateUI
            // keeps the button disabled.
            if (behaviorsDict.Count == 0) return;

            ToolStripSplitButton button = (ToolStripSplitButton)m_TSManager.GetToolStripItem(CreateCommonBtnId);
            ContextMenuStrip contextMenuStrip = (ContextMenuStrip)button.DropDown;

            foreach (KeyValuePair<Guid, string> pair in behaviorsDict)
            {
                ToolStripMenuItem t = new ToolStripMenuItem(pair.Value) { Tag = pair.Key };
                contextMenuStrip.Items.Add(t);
                // The handler is attached per item, and RemoveCommonBehaviors detaches it with the
                // same method.
                t.Click += new EventHandler(ToolStripCreateCommonBtn_Click);
            }

            // Clicking the button part then acts as a click on the first item the dictionary
            // enumerated.
            button.DefaultItem = button.DropDownItems[0];
        }
        
        private void RemoveCommonBehaviors()
        {
            ToolStripSplitButton button = (ToolStripSplitButton)m_TSManager.GetToolStripItem(CreateCommonBtnId);
            ContextMenuStrip contextMenuStrip = (ContextMenuStrip)button.DropDown;

            // No items were added, so there is nothing to unhook or dispose.
            if (contextMenuStrip.Items.Count == 0) return;
            // DefaultItem is cleared first, so the button does not point at an item about to be
            // disposed.
            button.DefaultItem = null;
            // The items are collected and disposed only after Clear, since the Items collection
            // must not change while the foreach walks it.
            var menuList = new List<ToolStripMenuItem>();

            foreach (ToolStripMenuItem item in contextMenuStrip.Items)
            {
                item.Click -= this.ToolStripCreateCommonBtn_Click;
                item.Tag = null;
                menuList.Add(item);
            }

            contextMenuStrip.Items.Clear();
            foreach (ToolStripMenuItem item in menuList) item.Dispose();
            menuList.Clear();
        }

    } //  class BehaviorsServiceControl
} // namespace
