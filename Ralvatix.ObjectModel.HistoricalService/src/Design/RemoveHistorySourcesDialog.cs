/*
 * Shows the given history source builders in a checkable list, each row beside the name of its
 * settings group, and hands back the builders the user left checked. The constructor builds one
 * check-state entry per builder, all of them checked, and builds a grouping from history sources
 * created from those builders. In virtual mode the list asks for each row as it is drawn, so all
 * rows are built from the check-state list. Clicks on a checkbox change that list and redraw the
 * rows. OK is enabled only while at least one entry is checked, and SelectedHistorySources reads
 * the same flags.
 */
using System;
using System.ComponentModel;
using System.Collections.Generic;
using System.Windows.Forms;
using Ralvatix.ObjectModel.HistoricalServiceInterfaces;
using Ralvatix.ObjectModel.HistoricalServiceInterfaces.Design;
using Ralvatix.ObjectModel.HistoricalService;
using Ralvatix.Tools.Utilities;

namespace Ralvatix.ObjectModel.HistoricalService.Design
{
	internal class RemoveHistorySourcesDialog : Form
	{
		/// <summary>
		/// Help topic that InitHelpProvider attaches to this form.
		/// </summary>
		private const string HelpTopicId = "DeletePens";

		private HistorySourceGrouping m_grouping;
		/// <summary>
		/// One entry per builder, in the caller's order; a row index in the list view is an index
		/// into this list.
		/// </summary>
		private IList<HistSourceCheckState> m_historySourceCheckers;

		private IContainer components;
		private Button m_OkButton;
		private Button m_cancelButton;
		private GroupBox m_groupBox;
		private ListView m_listView;
		private ColumnHeader m_attributeColumnHeader;
		private ColumnHeader m_settingsGroupColumnHeader;
		private HelpProvider helpProvider1;

		public RemoveHistorySourcesDialog(IList<HistorySourceBuilder> historySourceBuilders, IList<IHistorySettingsGroup> settingsGroups, string message)
		{
			// A null list of builders is rejected before any control is created; settingsGroups is
			// not checked here.
			if (historySourceBuilders == null)
				throw new ArgumentNullException("historySourceBuilders");
			InitializeComponent();
			if (!String.IsNullOrEmpty(message))
				m_groupBox.Text = message;
			FillHistorySourceList(historySourceBuilders, settingsGroups);

			HelpUtilities.InitHelpProvider(ref helpProvider1, this, HelpTopicId);

			// With virtual mode on, the list view keeps no items of its own, so the handler below
			// must supply every row that is requested.
			m_listView.VirtualMode = true;
			m_listView.RetrieveVirtualItem += new RetrieveVirtualItemEventHandler(ListView_RetrieveVirtualItem);
		}

		/// <summary>
		/// Pairs a builder with its checked flag; these flags, not the list view, are the only
		/// record of the user's choices.
		/// </summary>
		private sealed class HistSourceCheckState
		{
			private HistorySourceBuilder m_builder;

			private bool m_check;

			public HistSourceCheckState(HistorySourceBuilder builder, bool check)
			{
				m_builder = builder;
				m_check = check;
			}

			public HistorySourceBuilder Builder
			{
				get
				{
					return m_builder;
				}
			}

			public bool Check
			{
				get
				{
					return m_check;
				}
				set
				{
					m_check = value;
				}
			}
		}

		/// <summary>
		/// Returns the collections of history source derived from the selected builders
		/// </summary>
		public IList<HistorySourceBuilder> SelectedHistorySources
		{
			get
			{
				List<HistorySourceBuilder> builders = new List<HistorySourceBuilder>();
				// Builds a new list on each read, keeping the display order; it is empty when
				// nothing is checked.
				foreach (HistSourceCheckState hsCheckState in m_historySourceCheckers)
				{
					if (hsCheckState.Check)
					{
						HistorySourceBuilder hsBuilder = hsCheckState.Builder;
						builders.Add(hsBuilder);
					}
				}

				return builders;
			}
		}

		private void ListView_RetrieveVirtualItem(object sender, RetrieveVirtualItemEventArgs e)
		{
			e.Item = CreateListViewItem(e.ItemIndex);
		}

		private ListViewItem CreateListViewItem(int index)
		{
			HistSourceCheckState hsCheckState = m_historySourceCheckers[index];
			// The group is found for a history source created fresh from the builder each time a
			// row is requested.
			IHistorySettingsGroup settingsGroup = m_grouping.GetSettingsGroupOfHistorySource(hsCheckState.Builder.CreateHistorySource());
			ListViewItem lvi = new ListViewItem(hsCheckState.Builder.AttributeHintPath);
			lvi.SubItems.Add(settingsGroup.Name);

			// With CheckBoxes on, state image 1 draws a checked box and 0 an unchecked one.
			lvi.StateImageIndex = hsCheckState.Check ? 1 : 0;

			return lvi;
		}

		#region Utility methods..

		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);

			// The row count comes from the check-state list, so virtual rows exist only once the
			// form loads.
			m_listView.VirtualListSize = m_historySourceCheckers.Count;
			m_listView.Click += new EventHandler(ListMouseClick);

			CheckCheckedHistorySourceItems();
		}

		private void ListMouseClick(object sender, EventArgs e)
		{
            ListViewHitTestInfo hitTest = m_listView.HitTest(m_listView.PointToClient(Control.MousePosition));
            if (hitTest.Location == ListViewHitTestLocations.StateImage)
            {
                ListViewItem item = hitTest.Item;
                // The stored flag is set to the opposite of the box the row shows, and Invalidate
                // makes the list view ask for its rows again so the box redraws.
                m_historySourceCheckers[item.Index].Check = !item.Checked;
                m_listView.Invalidate();
            }

			// Runs on every click, even one that misses a checkbox, so the OK button always
			// follows the current flags.
			CheckCheckedHistorySourceItems();
		}

		private void FillHistorySourceList(IList<HistorySourceBuilder> historySourceBuilders, IList<IHistorySettingsGroup> settingsGroups)
		{
			List<IHistorySource> historySources = new List<IHistorySource>(historySourceBuilders.Count);
            m_historySourceCheckers = new List<HistSourceCheckState>(historySourceBuilders.Count);
			foreach (HistorySourceBuilder hsb in historySourceBuilders)
			{
				historySources.Add(hsb.CreateHistorySource());
				// Every entry starts checked, so OK starts enabled unless the list is empty.
				m_historySourceCheckers.Add(new HistSourceCheckState(hsb, true));
			}

            m_grouping = new HistorySourceGrouping(historySources, settingsGroups);
		}

        private void CheckCheckedHistorySourceItems()
        {
            bool atLeastOneHistorySourceIsChecked = false;

            foreach (HistSourceCheckState hsCheckState in m_historySourceCheckers)
            {
                if (hsCheckState.Check)
                {
                    atLeastOneHistorySourceIsChecked = true;
                    break;
                }
            }

            // For example, with three entries where only the second is checked, the loop stops at
            // index 1 and OK stays enabled; once all three are cleared, OK is disabled.
            m_OkButton.Enabled = atLeastOneHistorySourceIsChecked;
        }
		#endregion

		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			ComponentResourceManager resources = new ComponentResourceManager(typeof(RemoveHistorySourcesDialog));
			this.m_OkButton = new Button();
			this.m_cancelButton = new Button();
			this.m_groupBox = new GroupBox();
			this.m_listView = new ListView();
			this.m_attributeColumnHeader = new ColumnHeader();
			this.m_settingsGroupColumnHeader = new ColumnHeader();
			this.helpProvider1 = new HelpProvider();
			this.m_groupBox.SuspendLayout();
			this.SuspendLayout();
			// 
			// m_OkButton
			// 
			this.m_OkButton.AccessibleDescription = null;
			this.m_OkButton.AccessibleName = null;
			resources.ApplyResources(this.m_OkButton, "m_OkButton");
			this.m_OkButton.BackgroundImage = null;
			this.m_OkButton.DialogResult = DialogResult.OK;
			this.m_OkButton.Font = null;
			this.helpProvider1.SetHelpKeyword(this.m_OkButton, null);
			this.helpProvider1.SetHelpNavigator(this.m_OkButton, (HelpNavigator)resources.GetObject("m_OkButton.HelpNavigator"));
			this.helpProvider1.SetHelpString(this.m_OkButton, null);
			this.m_OkButton.Name = "m_OkButton";
			this.m_OkButton.UseVisualStyleBackColor = true;
			// 
			// m_cancelButton
			// 
			this.m_cancelButton.AccessibleDescription = null;
			this.m_cancelButton.AccessibleName = null;
			resources.ApplyResources(this.m_cancelButton, "m_cancelButton");
			this.m_cancelButton.BackgroundImage = null;
			this.m_cancelButton.DialogResult = DialogResult.Cancel;
			this.m_cancelButton.Font = null;
			this.helpProvider1.SetHelpKeyword(this.m_cancelButton, null);
			this.helpProvider1.SetHelpNavigator(this.m_cancelButton, (HelpNavigator)resources.GetObject("m_cancelButton.HelpNavigator"));
			this.helpProvider1.SetHelpString(this.m_cancelButton, null);
			this.m_cancelButton.Name = "m_cancelButton";
			this.m_cancelButton.UseVisualStyleBackColor = true;
			// 
			// m_groupBox
			// 
			this.m_groupBox.AccessibleDescription = null;
			this.m_groupBox.AccessibleName = null;
			resources.ApplyResources(this.m_groupBox, "m_groupBox");
			this.m_groupBox.BackgroundImage = null;
			this.m_groupBox.Controls.Add(this.m_listView);
			this.m_groupBox.Font = null;
			this.helpProvider1.SetHelpKeyword(this.m_groupBox, null);
			this.helpProvider1.SetHelpNavigator(this.m_groupBox, (HelpNavigator)resources.GetObject("m_groupBox.HelpNavigator"));
			this.helpProvider1.SetHelpString(this.m_groupBox, null);
			this.m_groupBox.Name = "m_groupBox";
			this.m_groupBox.TabStop = false;
			// 
			// m_listView
			// 
			this.m_listView.AccessibleDescription = null;
			this.m_listView.AccessibleName = null;
			resources.ApplyResources(this.m_listView, "m_listView");
			this.m_listView.BackgroundImage = null;
			this.m_listView.CheckBoxes = true;
			this.m_listView.Columns.AddRange(new ColumnHeader[] {
				this.m_attributeColumnHeader,
				this.m_settingsGroupColumnHeader});
			this.m_listView.Font = null;
			this.m_listView.FullRowSelect = true;
			this.helpProvider1.SetHelpKeyword(this.m_listView, null);
			this.helpProvider1.SetHelpNavigator(this.m_listView, (HelpNavigator)resources.GetObject("m_listView.HelpNavigator"));
			this.helpProvider1.SetHelpString(this.m_listView, null);
			this.m_listView.Name = "m_listView";
			this.m_listView.UseCompatibleStateImageBehavior = false;
			this.m_listView.View = View.Details;
			// 
			// m_attributeColumnHeader
			// 
			resources.ApplyResources(this.m_attributeColumnHeader, "m_attributeColumnHeader");
			// 
			// m_settingsGroupColumnHeader
			// 
			resources.ApplyResources(this.m_settingsGroupColumnHeader, "m_settingsGroupColumnHeader");
			// 
			// helpProvider1
			// 
			this.helpProvider1.HelpNamespace = null;
			// 
			// RemoveHistorySourcesDialog
			// 
			this.AcceptButton = this.m_OkButton;
			this.AccessibleDescription = null;
			this.AccessibleName = null;
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = AutoScaleMode.Font;
			this.BackgroundImage = null;
			this.CancelButton = this.m_cancelButton;
			this.Controls.Add(this.m_groupBox);
			this.Controls.Add(this.m_cancelButton);
			this.Controls.Add(this.m_OkButton);
			this.Font = null;
			this.helpProvider1.SetHelpKeyword(this, null);
			this.helpProvider1.SetHelpNavigator(this, (HelpNavigator)resources.GetObject("$this.HelpNavigator"));
			this.helpProvider1.SetHelpString(this, null);
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "RemoveHistorySourcesDialog";
			this.ShowInTaskbar = false;
			this.m_groupBox.ResumeLayout(false);
			this.ResumeLayout(false);
		}
	}
}
