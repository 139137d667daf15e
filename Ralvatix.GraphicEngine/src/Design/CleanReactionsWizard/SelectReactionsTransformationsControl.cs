/*
 * Lets the user pick, for one DynamicPrimitive, which of its reactions and transformations to
 * select. Each kind is shown as a checkbox list on its own tab. The constructor only stores the
 * primitive. The name label and both lists are filled in the Load handler, so SelectedReactions
 * and SelectedTransformations return empty arrays until the control has loaded. Both properties
 * get the picked objects back from the Tag of each checked item. As a wizard page, it returns
 * itself as its Control and never blocks navigation.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Ralvatix.GraphicEngine.Resources;

using Ralvatix.Tools;
using Ralvatix.Tools.Utilities;
using Ralvatix.Tools.UIBlocks.Wizard;

namespace Ralvatix.GraphicEngine.Design.CleanReactionsWizard
{
	public class SelectReactionsTransformationsControl : UserControl, IWizardPage
	{
		#region Data members
		/// <summary>
		/// Source of the name label and both lists; it is set once in the constructor and read
		/// again only when the control loads.
		/// </summary>
		private readonly DynamicPrimitive _primitive;

		private System.ComponentModel.IContainer components;
		private TabControl _tabControl;
		private TabPage _tabPageReactions;
		private ListView _listViewReactions;
		private TabPage _tabPageTransformations;
		private ListView _listViewTransformations;
		private Label _labelName;
		private ColumnHeader _columnHeaderReactName;
		private ColumnHeader _columnHeaderReactAlgorithm;
		private ColumnHeader _columnHeaderReactProperty;
		private ColumnHeader _columnHeaderTransformName;
		private ColumnHeader columnHeaderTransformAlgorithm;
		private ColumnHeader _columnHeaderTransformProperty;
		private Label _labelPrimitive;
		#endregion
		#region Public Constructor
		public SelectReactionsTransformationsControl(DynamicPrimitive primitive)
		{
			// Checked before it is stored, so a null primitive fails at construction instead of
			// later in the Load handler.
			Constraints.ParameterNotNull(primitive, "primitive");

			_primitive = primitive;

			this.InitializeComponent();
		}
		#endregion

		#region Properties
		public Ralvatix.GraphicEngine.Algorithms.Reactions.Reaction[] SelectedReactions
		{
			get
			{
				// Checked items are mapped to their Tag and filtered by type, so an item whose Tag
				// is null or not a Reaction is dropped rather than causing a cast failure; with
				// nothing checked, the result is an empty array.
				return _listViewReactions.CheckedItems.OfType<ListViewItem>().Select(item => item.Tag).OfType<Ralvatix.GraphicEngine.Algorithms.Reactions.Reaction>().ToArray();
			}
		}

		public Transformation[] SelectedTransformations
		{
		    get
		    {
		        // Same read-back as SelectedReactions: only checked items whose Tag is a
		        // Transformation come through, in list order.
		        return _listViewTransformations.CheckedItems
                                        .OfType<ListViewItem>()
                                        .Select(item => item.Tag)
                                        .OfType<Transformation>()
                                        .ToArray();
		    }
		}
		#endregion

        #region Event Handlers

        /// <summary>
        /// The label and the lists are filled here rather than in the constructor, so the
        /// primitive's contents are read at the moment the page is first shown.
        /// </summary>
        private void SelectReactionsTransformationsControl_Load(object sender, EventArgs e)
        {
            this._labelPrimitive.Text = this._primitive.Name;

            this.AddReactions(_primitive);
            this.AddTransformations(_primitive);
        }
        #endregion

        #region Methods
        private void AddTransformations(ITransformationContainer primitive)
        {
            foreach (Transformation transformation in primitive.Transformations)
            {
                // Transformations without an algorithm are left out of the list and can never be
                // picked; reactions get no such filter.
                if (transformation.Algorithm == null)
                    continue;

                this._listViewTransformations.AddItem(transformation);
            }
        }

        private void AddReactions(Ralvatix.GraphicEngine.Algorithms.Reactions.IReactionContainer primitive)
        {
            foreach (Ralvatix.GraphicEngine.Algorithms.Reactions.Reaction reaction in primitive.Reactions)
            {
                this._listViewReactions.AddItem(reaction);
            }
        }
        #endregion

        #region IWizardPage Members
        public Control Control
        {
            get { return this; }
        }

        public bool Verify(WizardAction action)
        {
            // No check is made, so the page accepts every wizard action, including leaving it with
            // nothing checked.
            return true;
        }

        public event SetDirtyDelegate SetDirtyEvent;
        #endregion

        #region Component Designer generated code
        /// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose(disposing);
		}

		#region Component Designer generated code
		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SelectReactionsTransformationsControl));
            this._tabControl = new System.Windows.Forms.TabControl();
            this._tabPageReactions = new System.Windows.Forms.TabPage();
            this._listViewReactions = new System.Windows.Forms.ListView();
            this._columnHeaderReactName = new System.Windows.Forms.ColumnHeader();
            this._columnHeaderReactAlgorithm = new System.Windows.Forms.ColumnHeader();
            this._columnHeaderReactProperty = new System.Windows.Forms.ColumnHeader();
            this._tabPageTransformations = new System.Windows.Forms.TabPage();
            this._listViewTransformations = new System.Windows.Forms.ListView();
            this._columnHeaderTransformName = new System.Windows.Forms.ColumnHeader();
            this.columnHeaderTransformAlgorithm = new System.Windows.Forms.ColumnHeader();
            this._columnHeaderTransformProperty = new System.Windows.Forms.ColumnHeader();
            this._labelName = new System.Windows.Forms.Label();
            this._labelPrimitive = new System.Windows.Forms.Label();
            this._tabControl.SuspendLayout();
            this._tabPageReactions.SuspendLayout();
            this._tabPageTransformations.SuspendLayout();
            this.SuspendLayout();
            // 
            // _tabControl
            // 
            resources.ApplyResources(this._tabControl, "_tabControl");
            this._tabControl.Controls.Add(this._tabPageReactions);
            this._tabControl.Controls.Add(this._tabPageTransformations);
            this._tabControl.Name = "_tabControl";
            this._tabControl.SelectedIndex = 0;
            // 
            // _tabPageReactions
            // 
            resources.ApplyResources(this._tabPageReactions, "_tabPageReactions");
            this._tabPageReactions.Controls.Add(this._listViewReactions);
            this._tabPageReactions.Name = "_tabPageReactions";
            this._tabPageReactions.UseVisualStyleBackColor = true;
            // 
            // _listViewReactions
            // 
            resources.ApplyResources(this._listViewReactions, "_listViewReactions");
            this._listViewReactions.CheckBoxes = true;
            this._listViewReactions.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this._columnHeaderReactName,
            this._columnHeaderReactAlgorithm,
            this._columnHeaderReactProperty});
            this._listViewReactions.Name = "_listViewReactions";
            this._listViewReactions.UseCompatibleStateImageBehavior = false;
            this._listViewReactions.View = System.Windows.Forms.View.Details;
            // 
            // _columnHeaderReactName
            // 
            resources.ApplyResources(this._columnHeaderReactName, "_columnHeaderReactName");
            // 
            // _columnHeaderReactAlgorithm
            // 
            resources.ApplyResources(this._columnHeaderReactAlgorithm, "_columnHeaderReactAlgorithm");
            // 
            // _columnHeaderReactProperty
            // 
            resources.ApplyResources(this._columnHeaderReactProperty, "_columnHeaderReactProperty");
            // 
            // _tabPageTransformations
            // 
            resources.ApplyResources(this._tabPageTransformations, "_tabPageTransformations");
            this._tabPageTransformations.Controls.Add(this._listViewTransformations);
            this._tabPageTransformations.Name = "_tabPageTransformations";
            this._tabPageTransformations.UseVisualStyleBackColor = true;
            // 
            // _listViewTransformations
            // 
            resources.ApplyResources(this._listViewTransformations, "_listViewTransformations");
            this._listViewTransformations.CheckBoxes = true;
            this._listViewTransformations.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this._columnHeaderTransformName,
            this.columnHeaderTransformAlgorithm,
            this._columnHeaderTransformProperty});
            this._listViewTransformations.Name = "_listViewTransformations";
            this._listViewTransformations.UseCompatibleStateImageBehavior = false;
            this._listViewTransformations.View = System.Windows.Forms.View.Details;
            // 
            // _columnHeaderTransformName
            // 
            resources.ApplyResources(this._columnHeaderTransformName, "_columnHeaderTransformName");
            // 
            // columnHeaderTransformAlgorithm
            // 
            resources.ApplyResources(this.columnHeaderTransformAlgorithm, "columnHeaderTransformAlgorithm");
            // 
            // _columnHeaderTransformProperty
            // 
            resources.ApplyResources(this._columnHeaderTransformProperty, "_columnHeaderTransformProperty");
            // 
            // _labelName
            // 
            resources.ApplyResources(this._labelName, "_labelName");
            this._labelName.Name = "_labelName";
            // 
            // _labelPrimitive
            // 
            resources.ApplyResources(this._labelPrimitive, "_labelPrimitive");
            this._labelPrimitive.Name = "_labelPrimitive";
            // 
            // SelectReactionsTransformationsControl
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this._labelPrimitive);
            this.Controls.Add(this._labelName);
            this.Controls.Add(this._tabControl);
            this.Name = "SelectReactionsTransformationsControl";
            this.Load += new System.EventHandler(this.SelectReactionsTransformationsControl_Load);
            this._tabControl.ResumeLayout(false);
            this._tabPageReactions.ResumeLayout(false);
            this._tabPageTransformations.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();

		}
		#endregion
		#endregion
	}
}
