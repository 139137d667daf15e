/*
 * Edits the connector's server check period and the number of attempts before reinitialization
 * through two bounded up-down controls. The constructor sets the limits, loads the stored values
 * and only then attaches the change handlers. ApplyChanges copies both values back as integers
 * unless the connector is read-only.
 */
#region Using Directives

using System;
using System.ComponentModel;
using System.Windows.Forms;
using Ralvatix.Tools;
using Ralvatix.Tools.UIBlocks.HierarchicalPropertySheets;
using Ralvatix.Tools.Utilities;
using Ralvatix.ObjectModel.ProjectManaging;

#endregion

namespace Ralvatix.ObjectModel.OPCDAConnector.Design
{
	/// <summary>
	/// Property sheet for how often the server is checked and how many failed checks trigger
	/// reinitialization.
	/// </summary>
	internal class OPCDAServerReinitializationSettingsControl : UserControl, IPropertySheet
	{
		public OPCDAServerReinitializationSettingsControl( OPCDAConnectorObject connector )
		{
			Constraints.CheckNotNull( connector, "connector" );
			m_connector = connector;
			InitializeComponent();
			Dock = DockStyle.Fill;
			// Limits are set before Value, because NumericUpDown throws if Value falls outside its
			// range. A stored period outside 1000..1000000 or an attempt count outside 1..100
			// fails here.
			m_checkServerPeriodUpDown.Minimum = 1000;
			m_checkServerPeriodUpDown.Maximum = 1000000;
			m_attemptsBeforeReinitUpDown.Minimum = 1;
			m_attemptsBeforeReinitUpDown.Maximum = 100;

			// установим текущие значения параметров
			m_checkServerPeriodUpDown.Value = m_connector.CheckServerPeriod;
			m_attemptsBeforeReinitUpDown.Value = m_connector.AttemptsToReinitializeServer;
			// Attached after the values are loaded, because the Value assignments above could
			// otherwise mark a fresh page dirty.
			m_checkServerPeriodUpDown.ValueChanged += OnDataChanged;
			m_attemptsBeforeReinitUpDown.ValueChanged += OnDataChanged;

			// объект доступен только для чтения
			if( m_connector.IsReadOnly )
			{
				m_checkServerPeriodUpDown.Enabled = false;
				m_attemptsBeforeReinitUpDown.Enabled = false;
			}
		}

		#region IPropertySheet Members

		/// <summary>
		/// Always accepts. The up-down limits already keep both values in range.
		/// </summary>
		public bool Validate( out string message )
		{
			message = String.Empty;
			return true;
		}

		public void ApplyChanges()
		{
			if( m_connector.IsReadOnly )
				return;
			// The up-down limits keep both values well within int range.
			m_connector.CheckServerPeriod = ( int ) m_checkServerPeriodUpDown.Value;
			m_connector.AttemptsToReinitializeServer = ( int ) m_attemptsBeforeReinitUpDown.Value;
		}

		#endregion

		#region IDirtyState Members

		/// <summary>
		/// Set by either up-down control; only this setter clears it.
		/// </summary>
		public bool IsDirty
		{
			get { return m_isDirty; }
			set { m_isDirty = value; }
		}

		private void OnDataChanged( object sender, EventArgs e )
		{
			m_isDirty = true;
		}

		#endregion

		#region IHelpAvailable Members

		public bool IsHelpAvailable
		{
			get { return true; }
		}

		public void ShowHelp()
		{
			// Uses the same help topic as the connection settings page.
			HelpUtilities.ShowTopic( this, "opcda_connector_settings" );
		}

		#endregion

		#region Private Members

		#region Controls Creation and Initialization

		protected override void Dispose( bool disposing )
		{
			if( disposing && ( components != null ) )
				components.Dispose();

			base.Dispose( disposing );
		}

		/// <summary>
		/// Builds the layout from resources only; no events are wired here, and the constructor
		/// sets limits, values and handlers afterwards.
		/// </summary>
		private void InitializeComponent()
		{
			var resources = new System.ComponentModel.ComponentResourceManager( typeof ( OPCDAServerReinitializationSettingsControl ) );
			this.m_reinitSettingsGroup = new System.Windows.Forms.GroupBox();
			this.m_attemptsBeforeReinitUpDown = new System.Windows.Forms.NumericUpDown();
			this.m_checkServerPeriodUpDown = new System.Windows.Forms.NumericUpDown();
			this.m_attemptsBeforeReinitLabel = new System.Windows.Forms.Label();
			this.m_checkServerPeriodLabel = new System.Windows.Forms.Label();
			this.m_reinitSettingsGroup.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.m_attemptsBeforeReinitUpDown)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.m_checkServerPeriodUpDown)).BeginInit();
			this.SuspendLayout();
			// 
			// m_reinitSettingsGroup
			// 
			resources.ApplyResources( this.m_reinitSettingsGroup, "m_reinitSettingsGroup" );
			this.m_reinitSettingsGroup.Controls.Add( this.m_attemptsBeforeReinitUpDown );
			this.m_reinitSettingsGroup.Controls.Add( this.m_checkServerPeriodUpDown );
			this.m_reinitSettingsGroup.Controls.Add( this.m_attemptsBeforeReinitLabel );
			this.m_reinitSettingsGroup.Controls.Add( this.m_checkServerPeriodLabel );
			this.m_reinitSettingsGroup.Name = "m_reinitSettingsGroup";
			this.m_reinitSettingsGroup.TabStop = false;
			// 
			// m_attemptsBeforeReinitUpDown
			// 
			resources.ApplyResources( this.m_attemptsBeforeReinitUpDown, "m_attemptsBeforeReinitUpDown" );
			this.m_attemptsBeforeReinitUpDown.Name = "m_attemptsBeforeReinitUpDown";
			// 
			// m_checkServerPeriodUpDown
			// 
			resources.ApplyResources( this.m_checkServerPeriodUpDown, "m_checkServerPeriodUpDown" );
			this.m_checkServerPeriodUpDown.Name = "m_checkServerPeriodUpDown";
			// 
			// m_attemptsBeforeReinitLabel
			// 
			resources.ApplyResources( this.m_attemptsBeforeReinitLabel, "m_attemptsBeforeReinitLabel" );
			this.m_attemptsBeforeReinitLabel.Name = "m_attemptsBeforeReinitLabel";
			// 
			// m_checkServerPeriodLabel
			// 
			resources.ApplyResources( this.m_checkServerPeriodLabel, "m_checkServerPeriodLabel" );
			this.m_checkServerPeriodLabel.Name = "m_checkServerPeriodLabel";
			// 
			// OPCDAServerReinitializationSettingsControl
			// 
			resources.ApplyResources( this, "$this" );
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add( this.m_reinitSettingsGroup );
			this.Name = "OPCDAServerReinitializationSettingsControl";
			this.m_reinitSettingsGroup.ResumeLayout( false );
			this.m_reinitSettingsGroup.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.m_attemptsBeforeReinitUpDown)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.m_checkServerPeriodUpDown)).EndInit();
			this.ResumeLayout( false );
		}

		private GroupBox m_reinitSettingsGroup;
		private Label m_checkServerPeriodLabel;
		/// <summary>
		/// Limited to 1000 through 1000000 and stored as CheckServerPeriod.
		/// </summary>
		private NumericUpDown m_checkServerPeriodUpDown;
		/// <summary>
		/// Limited to 1 through 100 and stored as AttemptsToReinitializeServer.
		/// </summary>
		private NumericUpDown m_attemptsBeforeReinitUpDown;
		private Label m_attemptsBeforeReinitLabel;

		#endregion

#pragma warning disable 0169
		private bool m_isDirty;
		private readonly OPCDAConnectorObject m_connector;
		private IContainer components;
#pragma warning restore 0169
		#endregion
	}
}
