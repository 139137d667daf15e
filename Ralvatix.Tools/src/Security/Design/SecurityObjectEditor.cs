/*
 * A property sheet listing the project's roles and roles groups with check boxes. The boxes start
 * checked from the action's current SecurityObject in the builder. Any check change marks the
 * sheet dirty. ApplyChanges reads the checked Ids. If none are checked, it removes the action from
 * the builder; otherwise it adds a new SecurityObject with them. The action's unallowed role and
 * group lists are carried over from the object read at construction. In read-only mode both lists
 * are disabled.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Ralvatix.Tools.Resources;
using Ralvatix.Tools.UIBlocks.HierarchicalPropertySheets;
using Ralvatix.Tools.Utilities;

namespace Ralvatix.Tools.Security.Design
{
    /// <summary>
    /// Property sheet of one protected action: the roles and roles groups allowed to perform it.
    /// With none checked the action is not protected. Changes go to the shared
    /// <see cref="SecurityObjectCollectionBuilder"/> when the sheets are applied.
    /// </summary>
    public sealed class SecurityObjectEditor : UserControl, IPropertySheet
    {
        private readonly string m_actionName;
        private readonly SecurityObjectCollectionBuilder m_builder;
        private readonly ChildProtectedObserver m_childProtectedObserver;
        private readonly SecurityObject m_original;
        private readonly CheckedListBox m_chlbRoles = new CheckedListBox { Dock = DockStyle.Fill, CheckOnClick = true };
        private readonly CheckedListBox m_chlbGroups = new CheckedListBox { Dock = DockStyle.Fill, CheckOnClick = true };
        private bool m_isDirty;

        public SecurityObjectEditor(string actionName, SecurityObjectCollectionBuilder builder, ProjectSecuritySettings settings,
            ChildProtectedObserver childProtectedObserver, bool isReadOnly)
        {
            m_actionName = actionName;
            m_builder = builder;
            m_childProtectedObserver = childProtectedObserver;
            // An action not yet in the builder starts from an empty SecurityObject, so nothing is
            // checked.
            m_original = builder.Contains(actionName) ? builder[actionName] : new SecurityObject();

            var groups = new GroupBox { Text = Strings.RolesGroup, Dock = DockStyle.Bottom, Height = 150 };
            groups.Controls.Add(m_chlbGroups);
            var roles = new GroupBox { Text = Strings.Roles, Dock = DockStyle.Fill };
            roles.Controls.Add(m_chlbRoles);
            // The groups box is docked at the bottom with a fixed height, and the roles box fills
            // the space above it.
            Controls.Add(roles);
            Controls.Add(groups);

            foreach (ProjectRole role in settings.Roles)
                m_chlbRoles.Items.Add(new ElementItem(role), m_original.AllowedRolesId.Contains(role.Id));
            foreach (ProjectRolesGroup group in settings.RolesGroups)
                m_chlbGroups.Items.Add(new ElementItem(group), m_original.AllowedRolesGroupsId.Contains(group.Id));

            // Disabled lists take no user checks, so a read-only sheet stays clean.
            m_chlbRoles.Enabled = m_chlbGroups.Enabled = !isReadOnly;
            // Any check event marks the sheet dirty. Checking a box back to its first state still
            // leaves the sheet dirty.
            m_chlbRoles.ItemCheck += (sender, e) => m_isDirty = true;
            m_chlbGroups.ItemCheck += (sender, e) => m_isDirty = true;
        }

        public string HelpId { get; set; }

        /// <summary>
        /// True when the rights of the action were changed while child objects may carry protection
        /// of their own, which the user may then reset.
        /// </summary>
        public bool IsResetChildProtection
        {
            // The observer's flag is read each time this property is asked for.
            get { return m_isDirty && m_childProtectedObserver.ChildProtected; }
        }

        public bool IsDirty
        {
            get { return m_isDirty; }
            set { m_isDirty = value; }
        }

        public bool IsHelpAvailable
        {
            get { return !string.IsNullOrEmpty(HelpId); }
        }

        public void ShowHelp()
        {
            HelpUtilities.ShowTopic(this, HelpId);
        }

        public bool Validate(out string message)
        {
            // Nothing is validated here; any choice, including none, is accepted.
            message = string.Empty;
            return true;
        }

        public void ApplyChanges()
        {
            List<Guid> roles = Checked(m_chlbRoles);
            List<Guid> groups = Checked(m_chlbGroups);
            // With nothing checked, the action is dropped from the builder, which leaves it
            // unprotected.
            if (roles.Count == 0 && groups.Count == 0)
                m_builder.Remove(m_actionName);
            else
                m_builder.Add(m_actionName, new SecurityObject(roles, groups, m_original.UnallowedRolesId, m_original.UnallowedRolesGroupsId));
        }

        private static List<Guid> Checked(CheckedListBox list)
        {
            // Ids come in the list's order.
            return list.CheckedItems.Cast<ElementItem>().Select(item => item.Element.Id).ToList();
        }

        private sealed class ElementItem
        {
            public ElementItem(ProjectSecurityElement element)
            {
                Element = element;
            }

            public ProjectSecurityElement Element { get; private set; }

            public override string ToString()
            {
                // CheckedListBox shows this text for the item.
                return Element.Name;
            }
        }
    }
}
