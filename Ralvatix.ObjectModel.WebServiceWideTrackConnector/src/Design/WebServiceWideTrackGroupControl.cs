/*
 * Edits a group object's name in a property sheet. The constructor copies the group's name into
 * the text box, typing marks the sheet dirty, and ApplyChanges writes the text back to the group.
 * A group that reports read-only state disables the whole control.
 */
using System;
using System.Windows.Forms;

using Ralvatix.Tools;
using Ralvatix.Tools.Utilities;
using Ralvatix.Tools.UIBlocks.HierarchicalPropertySheets;


namespace Ralvatix.ObjectModel.WebServiceWideTrackConnector.Design
{    
    internal sealed partial class WebServiceWideTrackGroupControl : UserControl, IPropertySheet
    {
        #region Construction and destruction

        public WebServiceWideTrackGroupControl(INamed group)
        {
            Constraints.ParameterNotNull(group, "group");
            
            this.Group = group;

            this.InitializeComponent();
            // InitializeComponent has already hooked TextChanged, so this assignment runs the
            // handler and sets IsDirty; the reset to false below must stay after it.
            _textBox_groupName.Text = group.Name;
            // Groups that don't implement IReadOnlyState leave the control enabled.
            if (group is IReadOnlyState)
            {
                this.Enabled = !(group as IReadOnlyState).IsReadOnly;
            }
            this.IsHelpAvailable = true;
            this.IsDirty = false;
        }

        #endregion 

        #region IDirtyState Members

        public bool IsDirty
        {
            get;
            set;
        }

        #endregion

        #region IHelpAvailable Members

        public bool IsHelpAvailable
        {
            get;
            private set;
        }

        public void ShowHelp()
        {
            HelpUtilities.ShowTopic(this, HelpTopicID);    
        }

        #endregion

        #region IPropertySheet Members

        public bool Validate(out string message)
        {
            message = string.Empty;

            return true;
        }

        public void ApplyChanges()
        {
            // The text is copied as typed, since Validate accepts every value, including an empty
            // name.
            Group.Name = _textBox_groupName.Text;
        }

        #endregion

        #region Propertie

        public INamed Group
        {
            get;
            private set;
        }

        public string GroupName
        {
            get
            {
                // Returns the unsaved text, which can differ from Group.Name until ApplyChanges
                // runs.
                return _textBox_groupName.Text;
            }
        }

        #endregion

        #region Event handlers

        private void OnTextBox_groupName_TextChanged(object sender, EventArgs e)
        {
            this.IsDirty = true;
        }

        #endregion

        #region Non-public members

        private const string HelpTopicID = "CreateWebServiceWideTrackDAConnectorTagsGroup";

        #endregion
    }
}
