/*
 * Property sheet for renaming a web service group. The text box starts with the group's name, and
 * edits mark the sheet dirty. ApplyChanges writes the text back to the group.
 */
using Ralvatix.ObjectModel.ProjectManaging;
using Ralvatix.ObjectModel.WebServiceConnector.Resources;
using Ralvatix.Tools;
using Ralvatix.Tools.UIBlocks.HierarchicalPropertySheets;
using Ralvatix.Tools.Utilities;
using System;
using System.Diagnostics.CodeAnalysis;
using System.Windows.Forms;

namespace Ralvatix.ObjectModel.WebServiceConnector.Design
{
    [SuppressMessage("Microsoft.Design", "CA1001:TypesThatOwnDisposableFieldsShouldBeDisposable", 
        Justification = "Method Dispose is implemented")]
    internal sealed partial class WebServiceGroupControl : UserControl, IPropertySheet, IDirtyState, IHelpAvailable
    {
        private const string HelpTopicID = "webservice_connector_group_create";

        public WebServiceGroupControl(WebServiceGroup group)
        {
            Constraints.ParameterNotNull(group, "group");

            Group = group;

            this.InitializeComponent();

            // Filling the box can fire TextChanged and mark the sheet dirty, which the reset below
            // undoes.
            _textBox_groupName.Text = group.Name;

            // A read-only group gets a disabled sheet, so its name cannot be edited.
            this.Enabled = !group.IsReadOnly;

            this.IsHelpAvailable = true;
            this.IsDirty = false;
        }

        #region IPropertySheet Members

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
            HelpUtilities.ShowTopic(this, WebServiceGroupControl.HelpTopicID);
        }

        #endregion
            
        #region IPropertySheet Members

        public bool Validate(out string message)
        {
            message = String.Empty;
            // Any name, including an empty one, is accepted.
            return true;
        }

        public void ApplyChanges()
        {
            // Copies the text unconditionally, even when IsDirty is false.
            this.Group.Name = _textBox_groupName.Text;
        }

        public WebServiceGroup Group
        {
            get;
            private set;
        }

        #endregion

        #region User Interface

        public string GroupName
        {
            get
            {
                // Returns the live text, which can differ from Group.Name until ApplyChanges runs.
                return _textBox_groupName.Text;
            }
        }
        #endregion

        #region Private Event Handlers

        private void OnTextBox_groupName_TextChanged(Object sender, EventArgs e)
        {
            this.IsDirty = true;
        }

        #endregion

    }
}
