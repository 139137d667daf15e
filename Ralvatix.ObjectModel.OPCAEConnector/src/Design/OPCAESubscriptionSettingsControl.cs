/*
 * Edits an OPC AE subscription through four editors: state, event filter, categories and
 * attributes. Initialize opens an OPCAEServer using the server ID and computer of the connector
 * that owns the subscription, so the category and attribute editors can list what that server
 * offers. It then loads the subscription's state, filter and selections. The State, Filter and
 * Attributes properties read the editors afresh on each call, and ApplyChanges writes them into
 * the subscription together with the dirty flag. The control owns the server it opens and disposes
 * it when it is replaced or when the control is disposed.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

using Ralvatix.Clients.OPCAEClient;
using Ralvatix.Clients.OPCAEClient.AEAPI;
using Ralvatix.Clients.OPCAEClient.Design;
using Ralvatix.Tools;
using Ralvatix.Tools.Alarms;
using Ralvatix.Tools.UIBlocks.HierarchicalPropertySheets;
using Ralvatix.Tools.Utilities;

namespace Ralvatix.ObjectModel.OPCAEConnector.Design
{
    /// <summary>Represents the control that allows creating and editing OPC AE subscription.</summary>
    internal sealed class OPCAESubscriptionSettingsControl : UserControl, IPropertySheet, IDirtyState, IHelpAvailable
    {
        #region Fields & Properties
        
        /// <summary>Edited object.</summary>
        private readonly OPCAESubscription m_subscription;
        
        /// <summary>OPC AE server object.</summary>
        private OPCAEServer m_server;
        
        #endregion

        #region Constructors & Destructors

        /// <summary>Empty constructor.</summary>
        public OPCAESubscriptionSettingsControl() : this(null) { }

        /// <summary>Creates an instance of class.</summary>
        /// <param name="subscription">Edited OPC AE subscription object.</param>
        public OPCAESubscriptionSettingsControl(OPCAESubscription subscription)
        {
            // May be null, as the empty constructor passes; then Initialize and ApplyChanges do
            // nothing and the editors stay empty.
            m_subscription = subscription;

            InitializeComponent();
            
            Dock = DockStyle.Fill;

            Initialize(subscription);

            // Attached after Initialize, so change events the editors may raise while loading do
            // not mark the control dirty; CategoryChecked binds the (int, bool) overload of
            // OnDataChanged.
            m_categorys. CategoryChecked    += OnDataChanged;
            m_attributes.AttributesChanged  += OnDataChanged;
            m_state.    StateChanged        += OnDataChanged;
            m_filter.   FiltersChanged      += OnDataChanged;
        }
        #endregion

        #region Initialization
        public void Initialize(OPCAESubscription subscription)
        {
            if (subscription != null)
            {
                // The owner must be an OPCAEConnectorObject; any other owner makes this cast throw
                // InvalidCastException.
                var owningConnector = (OPCAEConnectorObject)subscription.FindOwner();
                
                // Releases the server from an earlier Initialize call before replacing it.
                m_server?.Dispose();
                m_server = OPCAEServer.Create(owningConnector.ServerId, owningConnector.Computer);

                m_categorys . ShowCategories(m_server);
                m_attributes. ShowAttributes(m_server);
                m_state.      SetState(subscription.State);
                m_filter.     SetFilter(subscription.Filter);
                
                // Selections are set only after ShowCategories and ShowAttributes have filled the
                // editors from m_server.
                m_attributes. SetSelectedAttributes(subscription.Attributes);
                m_categorys.  SetSelectedCategories(subscription.Filter.Categories.ToArray());
            }
        }
        #endregion

        #region IPropertySheet Members

        public bool Validate(out string message)
        {
            // Only removes error marks; no check is made and the result is always success.
            m_errorProvider.Clear();

            message = string.Empty;
            return true;
        }


        public void ApplyChanges()
        {
            if ((m_subscription == null) || m_subscription.IsReadOnly)
                return;

            m_subscription.State                = State;
            // Filter is read once into a local, so the copied areas land in the same instance that
            // is assigned, and they are copied from the old filter before it is replaced.
            var subscriptionFilter              = Filter;
            m_subscription.Filter.Areas.ForEach(area => subscriptionFilter.Areas.Add(area)); // After filter set by getter, areas are empty.
            m_subscription.Filter               = subscriptionFilter;
            m_subscription.Attributes           = Attributes;
            // Passes the control's dirty flag on to the subscription.
            m_subscription.IsDirty              = IsDirty;
        }
        #endregion

        #region Public

        public void SetName(string name) { m_state.SetName(name); }

        #endregion

        #region IDirtySet Members
        
        /// <summary>
        /// Set by either OnDataChanged overload; ApplyChanges copies it to the subscription but
        /// does not clear it.
        /// </summary>
        public bool IsDirty { get; set; }

        #endregion

        #region IHelpAvailable Members
        
        public bool IsHelpAvailable => true;
        
        #endregion
        
        #region Properties
        public SubscriptionState State => m_state.GetState();
        
        public SubscriptionFilter Filter
        {
            get
            {
                // Categories come from the categories editor, not the filter editor: whatever the
                // filter editor put in Categories is cleared and replaced with the checked ones.
                SubscriptionFilter subscriptionFilter = m_filter.GetFilter();
                subscriptionFilter.Categories.Clear();
                subscriptionFilter.Categories.AddRange(m_categorys.GetSelectedCategories());
                return subscriptionFilter;
            }
        }

        public IDictionary<int, IList<EventAttribute>> Attributes => m_attributes.GetSelectedAttributes();
        #endregion
        
        #region IHelpAvailable Members

        public void ShowHelp()
        {
            HelpUtilities.ShowTopic(this, "Opcae_subscription");
        }
        #endregion
        
        #region Event Handlers

        private void OnDataChanged(object sender, EventArgs e) => IsDirty = true;
        private void OnDataChanged(int categoryID, bool picked)  => IsDirty = true;

        #endregion

        #region UI Generated code
        #region Fields

        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.GroupBox m_stateGroupBox;
        private System.Windows.Forms.ErrorProvider m_errorProvider;
        private System.Windows.Forms.GroupBox m_filteringGroupBox;
        private SubscriptionStateEditor m_state;
        private AttributesEditor m_attributes;
        private CategoriesEditor m_categorys;
        private SubscriptionFiltersEditor m_filter;

        #endregion

        #region Methods

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
                // Releases the server opened by Initialize together with the designer components.
                m_server?.Dispose();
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
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(OPCAESubscriptionSettingsControl));
            this.m_stateGroupBox = new System.Windows.Forms.GroupBox();
            this.m_state = new Ralvatix.Clients.OPCAEClient.Design.SubscriptionStateEditor();
            this.m_errorProvider = new System.Windows.Forms.ErrorProvider(this.components);
            this.m_filteringGroupBox = new System.Windows.Forms.GroupBox();
            this.m_filter = new Ralvatix.Clients.OPCAEClient.Design.SubscriptionFiltersEditor();
            this.m_attributes = new Ralvatix.Clients.OPCAEClient.Design.AttributesEditor();
            this.m_categorys = new Ralvatix.Clients.OPCAEClient.Design.CategoriesEditor();
            this.m_stateGroupBox.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.m_errorProvider)).BeginInit();
            this.m_filteringGroupBox.SuspendLayout();
            this.SuspendLayout();
            // 
            // m_stateGroupBox
            // 
            this.m_stateGroupBox.AccessibleDescription = null;
            this.m_stateGroupBox.AccessibleName = null;
            resources.ApplyResources(this.m_stateGroupBox, "m_stateGroupBox");
            this.m_stateGroupBox.BackgroundImage = null;
            this.m_stateGroupBox.Controls.Add(this.m_state);
            this.m_errorProvider.SetError(this.m_stateGroupBox, resources.GetString("m_stateGroupBox.Error"));
            this.m_stateGroupBox.Font = null;
            this.m_errorProvider.SetIconAlignment(this.m_stateGroupBox, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("m_stateGroupBox.IconAlignment"))));
            this.m_errorProvider.SetIconPadding(this.m_stateGroupBox, ((int)(resources.GetObject("m_stateGroupBox.IconPadding"))));
            this.m_stateGroupBox.Name = "m_stateGroupBox";
            this.m_stateGroupBox.TabStop = false;
            // 
            // m_state
            // 
            this.m_state.AccessibleDescription = null;
            this.m_state.AccessibleName = null;
            resources.ApplyResources(this.m_state, "m_state");
            this.m_state.BackgroundImage = null;
            this.m_errorProvider.SetError(this.m_state, resources.GetString("m_state.Error"));
            this.m_state.Font = null;
            this.m_errorProvider.SetIconAlignment(this.m_state, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("m_state.IconAlignment"))));
            this.m_errorProvider.SetIconPadding(this.m_state, ((int)(resources.GetObject("m_state.IconPadding"))));
            this.m_state.Name = "m_state";
            // 
            // m_errorProvider
            // 
            this.m_errorProvider.ContainerControl = this;
            resources.ApplyResources(this.m_errorProvider, "m_errorProvider");
            // 
            // m_filteringGroupBox
            // 
            this.m_filteringGroupBox.AccessibleDescription = null;
            this.m_filteringGroupBox.AccessibleName = null;
            resources.ApplyResources(this.m_filteringGroupBox, "m_filteringGroupBox");
            this.m_filteringGroupBox.BackgroundImage = null;
            this.m_filteringGroupBox.Controls.Add(this.m_filter);
            this.m_errorProvider.SetError(this.m_filteringGroupBox, resources.GetString("m_filteringGroupBox.Error"));
            this.m_filteringGroupBox.Font = null;
            this.m_errorProvider.SetIconAlignment(this.m_filteringGroupBox, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("m_filteringGroupBox.IconAlignment"))));
            this.m_errorProvider.SetIconPadding(this.m_filteringGroupBox, ((int)(resources.GetObject("m_filteringGroupBox.IconPadding"))));
            this.m_filteringGroupBox.Name = "m_filteringGroupBox";
            this.m_filteringGroupBox.TabStop = false;
            // 
            // m_filter
            // 
            this.m_filter.AccessibleDescription = null;
            this.m_filter.AccessibleName = null;
            resources.ApplyResources(this.m_filter, "m_filter");
            this.m_filter.BackgroundImage = null;
            this.m_errorProvider.SetError(this.m_filter, resources.GetString("m_filter.Error"));
            this.m_filter.Font = null;
            this.m_errorProvider.SetIconAlignment(this.m_filter, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("m_filter.IconAlignment"))));
            this.m_errorProvider.SetIconPadding(this.m_filter, ((int)(resources.GetObject("m_filter.IconPadding"))));
            this.m_filter.Name = "m_filter";
            // 
            // m_attributes
            // 
            this.m_attributes.AccessibleDescription = null;
            this.m_attributes.AccessibleName = null;
            resources.ApplyResources(this.m_attributes, "m_attributes");
            this.m_attributes.BackgroundImage = null;
            this.m_errorProvider.SetError(this.m_attributes, resources.GetString("m_attributes.Error"));
            this.m_attributes.Font = null;
            this.m_errorProvider.SetIconAlignment(this.m_attributes, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("m_attributes.IconAlignment"))));
            this.m_errorProvider.SetIconPadding(this.m_attributes, ((int)(resources.GetObject("m_attributes.IconPadding"))));
            this.m_attributes.Name = "m_attributes";
            // 
            // m_categorys
            // 
            this.m_categorys.AccessibleDescription = null;
            this.m_categorys.AccessibleName = null;
            resources.ApplyResources(this.m_categorys, "m_categorys");
            this.m_categorys.BackgroundImage = null;
            this.m_errorProvider.SetError(this.m_categorys, resources.GetString("m_categorys.Error"));
            this.m_categorys.Font = null;
            this.m_errorProvider.SetIconAlignment(this.m_categorys, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("m_categorys.IconAlignment"))));
            this.m_errorProvider.SetIconPadding(this.m_categorys, ((int)(resources.GetObject("m_categorys.IconPadding"))));
            this.m_categorys.Name = "m_categorys";
            // 
            // OPCAESubscriptionSettingsControl
            // 
            this.AccessibleDescription = null;
            this.AccessibleName = null;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.BackgroundImage = null;
            this.Controls.Add(this.m_attributes);
            this.Controls.Add(this.m_stateGroupBox);
            this.Controls.Add(this.m_categorys);
            this.Controls.Add(this.m_filteringGroupBox);
            this.m_errorProvider.SetError(this, resources.GetString("$this.Error"));
            this.Font = null;
            this.m_errorProvider.SetIconAlignment(this, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("$this.IconAlignment"))));
            this.m_errorProvider.SetIconPadding(this, ((int)(resources.GetObject("$this.IconPadding"))));
            this.Name = "OPCAESubscriptionSettingsControl";
            this.m_stateGroupBox.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.m_errorProvider)).EndInit();
            this.m_filteringGroupBox.ResumeLayout(false);
            this.ResumeLayout(false);

        }
        #endregion
        #endregion
        #endregion


    }
}
