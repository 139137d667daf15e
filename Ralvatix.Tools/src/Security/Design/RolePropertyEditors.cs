/*
 * Dialogs, built in code, that edit a security element, with one derived dialog for a role and one
 * for a roles group. The base form lays out the name, the description, OK and Cancel, plus an
 * empty Body panel that the derived dialog fills. OK checks the trimmed name against OtherNames,
 * writes the name and description to the element, and calls AcceptChanges so the derived dialog
 * can write its own fields. It then closes the form with OK. Cancel closes it without touching the
 * element. Each derived dialog checks against elements of its own kind in ProjectSecuritySettings,
 * leaving itself out by Id.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Ralvatix.Tools.Resources;

namespace Ralvatix.Tools.Security.Design
{
    /// <summary>
    /// Dialog that edits the name and description of a project security element; the name must be
    /// given and not used by another element of the same kind.
    /// </summary>
    internal abstract class SecurityElementPropertyEditor : Form
    {
        private readonly TextBox m_tbName = new TextBox { Dock = DockStyle.Top };
        private readonly TextBox m_tbDescription = new TextBox { Dock = DockStyle.Top };
        private readonly ProjectSecurityElement m_element;

        protected SecurityElementPropertyEditor(ProjectSecurityElement element, bool isNameEditable)
        {
            m_element = element;

            Body = new Panel { Dock = DockStyle.Fill };
            // Top-docked controls stack in reverse order of adding, with the last one added on
            // top. So the order on screen is the Name label, the name box, the Description label,
            // then the description box.
            var fields = new Panel { Dock = DockStyle.Top, Height = 90, Padding = new Padding(6) };
            fields.Controls.Add(m_tbDescription);
            fields.Controls.Add(new Label { Text = Strings.Description, Dock = DockStyle.Top });
            fields.Controls.Add(m_tbName);
            fields.Controls.Add(new Label { Text = Strings.Name, Dock = DockStyle.Top });

            // Right to left flow with Cancel added first puts Cancel at the right edge and OK to
            // its left.
            var buttons = new FlowLayoutPanel { Dock = DockStyle.Bottom, FlowDirection = FlowDirection.RightToLeft, AutoSize = true, Padding = new Padding(6) };
            var cancel = new Button { Text = Strings.ButtonCancel, DialogResult = DialogResult.Cancel };
            // OK has no DialogResult, so the form stays open until OnOkClick passes its checks.
            var ok = new Button { Text = Strings.ButtonOk };
            ok.Click += OnOkClick;
            buttons.Controls.AddRange(new Control[] { cancel, ok });

            // Body is added first, so it is docked last and fills the space between the fields at
            // the top and the buttons at the bottom.
            Controls.Add(Body);
            Controls.Add(fields);
            Controls.Add(buttons);

            m_tbName.Text = element.Name;
            // A name that can't be edited is still checked on OK, like any other name.
            m_tbName.ReadOnly = !isNameEditable;
            m_tbDescription.Text = element.Description;

            Text = element.Name;
            ClientSize = new Size(320, 360);
            // Enter runs OnOkClick through AcceptButton, and Escape closes the form with Cancel.
            AcceptButton = ok;
            CancelButton = cancel;
            ShowInTaskbar = false;
            MinimizeBox = false;
            MaximizeBox = false;
            StartPosition = FormStartPosition.CenterParent;
        }

        /// <summary>
        /// Area below the name for the controls of the derived dialog.
        /// </summary>
        protected Panel Body { get; private set; }

        /// <summary>
        /// Names of the other elements of the same kind.
        /// </summary>
        protected abstract IEnumerable<string> OtherNames { get; }

        protected abstract string NameAlreadyExistMessage { get; }

        /// <summary>
        /// Writes the derived dialog's fields to the element.
        /// </summary>
        protected virtual void AcceptChanges()
        {
        }

        private void OnOkClick(object sender, EventArgs e)
        {
            string name = m_tbName.Text.Trim();
            // The name is trimmed before the checks, so "  Admin " becomes "Admin". A blank name
            // gives NameIsEmpty. If another element of the same kind is named "Admin", the derived
            // class's message is shown. Contains uses the default string equality, so the
            // comparison is case-sensitive.
            string message = name.Length == 0 ? Strings.NameIsEmpty
                : OtherNames.Contains(name) ? NameAlreadyExistMessage
                : null;
            if (message != null)
            {
                MessageBox.Show(this, message, Strings.Warning, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }

            // The trimmed name is stored, and the description is stored as typed.
            m_element.Name = name;
            m_element.Description = m_tbDescription.Text;
            // This runs after the base fields are written and before the dialog closes.
            AcceptChanges();
            DialogResult = DialogResult.OK;
            Close();
        }
    }

    /// <summary>
    /// Dialog of a project role.
    /// </summary>
    internal sealed class RolePropertyEditor : SecurityElementPropertyEditor
    {
        private readonly ProjectRole m_role;
        private readonly ProjectSecuritySettings m_settings;

        public RolePropertyEditor(ProjectRole role, ProjectSecuritySettings settings, bool isNew)
            : this(role, settings, isNew, true)
        {
        }

        /// <param name="isChangeList">False when the roles list is fixed; the name then stays as it is.</param>
        public RolePropertyEditor(ProjectRole role, ProjectSecuritySettings settings, bool isNew, bool isChangeList)
            : base(role, isChangeList)
        {
            m_role = role;
            m_settings = settings;
            // The role dialog puts nothing in Body, so the form is shrunk to fit the name and
            // description.
            ClientSize = new Size(320, 140);
        }

        public ProjectRole Role
        {
            get { return m_role; }
        }

        protected override IEnumerable<string> OtherNames
        {
            // The edited role is left out by Id, so a role that keeps its own name passes the
            // check.
            get { return m_settings.Roles.Where(role => role.Id != m_role.Id).Select(role => role.Name); }
        }

        protected override string NameAlreadyExistMessage
        {
            get { return Strings.RoleNameAlreadyExist; }
        }
    }

    /// <summary>
    /// Dialog of a roles group: its name, description and roles.
    /// </summary>
    internal sealed class RolesGroupPropertyEditor : SecurityElementPropertyEditor
    {
        private readonly ProjectRolesGroup m_group;
        private readonly ProjectSecuritySettings m_settings;
        private readonly CheckedListBox m_chlbRoles = new CheckedListBox { Dock = DockStyle.Fill, CheckOnClick = true };

        public RolesGroupPropertyEditor(ProjectRolesGroup group, ProjectSecuritySettings settings, bool isNew)
            : base(group, true)
        {
            m_group = group;
            m_settings = settings;

            var box = new GroupBox { Text = Strings.Roles, Dock = DockStyle.Fill };
            box.Controls.Add(m_chlbRoles);
            Body.Controls.Add(box);
            // Each role is listed, and checked when its Id is in the group's RolesId.
            foreach (ProjectRole role in settings.Roles)
                m_chlbRoles.Items.Add(new RoleItem(role), group.RolesId.Contains(role.Id));
        }

        public ProjectRolesGroup Group
        {
            get { return m_group; }
        }

        protected override IEnumerable<string> OtherNames
        {
            get { return m_settings.RolesGroups.Where(group => group.Id != m_group.Id).Select(group => group.Name); }
        }

        protected override string NameAlreadyExistMessage
        {
            get { return Strings.RolesGroupNameAlreadyExist; }
        }

        protected override void AcceptChanges()
        {
            // RolesId is replaced by a new list of the checked roles' Ids, in list order.
            m_group.RolesId = m_chlbRoles.CheckedItems.Cast<RoleItem>().Select(item => item.Role.Id).ToList();
        }

        private sealed class RoleItem
        {
            public RoleItem(ProjectRole role)
            {
                Role = role;
            }

            public ProjectRole Role { get; private set; }

            public override string ToString()
            {
                // CheckedListBox shows this text for the item.
                return Role.Name;
            }
        }
    }
}
