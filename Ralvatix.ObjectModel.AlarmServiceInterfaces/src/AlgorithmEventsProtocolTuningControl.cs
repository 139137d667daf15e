/*
 * A Windows Forms control with two radio buttons for choosing a window or a tab. It sets the
 * initial choice from the given algorithm's IsWindow flag and writes each later change back to
 * that flag.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Ralvatix.ObjectModel.AlarmServiceInterfaces
{
    internal class AlgorithmEventsProtocolTuningControl : UserControl
    {
        #region Member Variables ------------------------------------------------------
        private AlgorithmEventsProtocol m_algorithm;
        private IContainer components;
        private RadioButton m_rbTab;
        private RadioButton m_rbWindow;
        private Label label1;
        #endregion

        #region Construction ---------------------------------------------------------
        public AlgorithmEventsProtocolTuningControl( AlgorithmEventsProtocol algorithm )
        {
            InitializeComponent();

            m_algorithm = algorithm;

            // The designer checks m_rbWindow by default, so the algorithm's stored setting must
            // replace that default here.
            if ( m_algorithm.IsWindow == true )
            {
                m_rbWindow.Checked = true;
            }
            else
            {
                m_rbTab.Checked = true;
            }

            // The handler is attached only after the initial selection, so setting Checked above
            // doesn't write back to the algorithm. Both buttons share this control, so checking
            // m_rbTab unchecks m_rbWindow and fires this handler too.
            m_rbWindow.CheckedChanged += new EventHandler( m_rbWindow_CheckedChanged );
        }
        #endregion

        #region Handlers -------------------------------------------------------------
        private void m_rbWindow_CheckedChanged( object sender, EventArgs e )
        {
            // Checking m_rbTab stores false here; checking m_rbWindow stores true.
            m_algorithm.IsWindow = m_rbWindow.Checked ;
        }
        #endregion

        #region Component Designer generated code ------------------------------------
        protected override void Dispose( bool disposing )
        {
            if ( disposing && components != null )
            {
                components.Dispose();
            }
            base.Dispose( disposing );
        }

        private void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager( typeof( AlgorithmEventsProtocolTuningControl ) );
            m_rbTab = new RadioButton();
            m_rbWindow = new RadioButton();
            label1 = new Label();
            this.SuspendLayout();
            //
            // m_rbTab
            //
            resources.ApplyResources( m_rbTab, "m_rbTab" );
            m_rbTab.Name = "m_rbTab";
            m_rbTab.UseVisualStyleBackColor = true;
            //
            // m_rbWindow
            //
            resources.ApplyResources( m_rbWindow, "m_rbWindow" );
            m_rbWindow.Checked = true;
            m_rbWindow.Name = "m_rbWindow";
            m_rbWindow.TabStop = true;
            m_rbWindow.UseVisualStyleBackColor = true;
            //
            // label1
            //
            resources.ApplyResources( label1, "label1" );
            label1.Name = "label1";
            //
            // AlgorithmEventsProtocolTuningControl
            //
            resources.ApplyResources( this, "$this" );
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Controls.Add( label1 );
            this.Controls.Add( m_rbTab );
            this.Controls.Add( m_rbWindow );
            this.Name = "AlgorithmEventsProtocolTuningControl";
            this.ResumeLayout( false );
            this.PerformLayout();
        }
        #endregion
    }
}
