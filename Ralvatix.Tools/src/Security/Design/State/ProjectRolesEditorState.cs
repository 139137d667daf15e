using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.ComponentModel;
using System.Windows.Forms.Design;

using Ralvatix.Tools.Resources;

namespace Ralvatix.Tools.Security.Design.State
{
    /// <summary>
    /// Класс состояния редактора ролей в GUI.
    /// </summary>
    class ProjectRolesEditorState : SecurityCollectionEditorState
    {
        /// <summary>
        /// Настройки безопасности проекта
        /// </summary>
        readonly ProjectSecuritySettings m_settings;

        /// <summary>
        /// Создает экземпляр класса состояния редактора роли для всего проекта
        /// </summary>
        /// <param name="settings">настройки безопасности проекта</param>
        /// <param name="isChangeListRoles">разрешается ли менять список ролей</param>
        public ProjectRolesEditorState(ProjectSecuritySettings settings, bool isChangeListRoles)
            : this(settings)
        {
            // This flag gates add and remove and is also passed to the edit dialog.
            m_isChangeListRoles = isChangeListRoles;
        }

        /// <summary>
        /// Признак разрешается ли менять список ролей
        /// </summary>
        readonly bool m_isChangeListRoles = true;

        /// <summary>
        /// Создает экземпляр класса состояния редактора роли для всего проекта
        /// </summary>
        /// <param name="settings">настройки безопасности проекта</param>
        public ProjectRolesEditorState(ProjectSecuritySettings settings)
        {
            m_settings = settings;
        }

        /// <summary>
        /// Имя используемой cистемы ролей
        /// </summary>
        public override string GroupName
        {
            get { return Ralvatix.Tools.Resources.Strings.AllProjectRoles; }
        }

        /// <summary>
        /// Текст подсказки кнопки добавления
        /// </summary>
        public override string AddButtonToolTipText
        {
            get { return Ralvatix.Tools.Resources.Strings.AddRoleToolTip; }
        }

        /// <summary>
        /// Текст подсказки кнопки удаления
        /// </summary>
        public override string RemoveButtonToolTipText
        {
            get { return Ralvatix.Tools.Resources.Strings.RemoveRoleToolTip; }
        }

        /// <summary>
        /// Текст подсказки кнопки изменения
        /// </summary>
        public override string EditButtonToolTipText
        {
            get { return Ralvatix.Tools.Resources.Strings.EditRoleToolTip; }
        }

        /// <summary>
        /// Идентификатор справки
        /// </summary>
        public override string HelpId
        {
            get { return "ProjectRolesSettings"; }
        }

        /// <summary>
        /// Инициализирует содержимое списка
        /// </summary>
        /// <param name="listView">список в котором необходимо отобразить роли</param>
        public override void InitDataList(ListView listView)
        {
            listView.Items.Clear();

            // The array is sized from the roles count, and the loop below fills every slot once in
            // list order.
            ListViewItem[] items = new ListViewItem[m_settings.Roles.Count];

            int i = 0;
            foreach (ProjectRole role in m_settings.Roles)
            {
                ListViewItem item = new ListViewItem(new string[] {role.Name, role.Description});
                // The tag holds the role Id; Edit and Remove cast it back to Guid.
                item.Tag = role.Id;
                items[i++] = item;
            }

            listView.Items.AddRange(items);
        }

        /// <summary>
        /// Добавляет новый элемент в список
        /// </summary>
        /// <param name="owner">Владелец диалоговых окон</param>
        /// <returns>Элемент списка, который необходимо добавить</returns>
        public override ListViewItem AddItem(IWin32Window owner)
        {
            // When list changes are not allowed, null is returned and no dialog is shown.
            if (m_isChangeListRoles)
            {
                using (RolePropertyEditor editor = new RolePropertyEditor(ProjectRole.Create(), m_settings, true))
                {
                    if (editor.ShowDialog(owner) == DialogResult.OK)
                    {
                        ProjectRole role = editor.Role;
                        ListViewItem item = new ListViewItem(new string[] {role.Name, role.Description});
                        item.Tag = role.Id;
                        // The role is stored only when the dialog returns OK; a cancelled new role is
                        // dropped.
                        m_settings.Roles.Add(role);
                        return item;
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Изменяет свойства выбранного элемента списка
        /// </summary>
        /// <param name="selectedItem">элементы, который надо изменить</param>
        /// <param name="owner">Владелец диалоговых окон</param>
        /// <returns>Измененный элемент</returns>
        public override ProjectSecurityElement EditItem(ListViewItem selectedItem, IWin32Window owner)
        {
            Guid selectedRoleId = (Guid) selectedItem.Tag;
            ProjectRole role = m_settings.GetRole(selectedRoleId);
            using (RolePropertyEditor editor = new RolePropertyEditor(role, m_settings, false, m_isChangeListRoles))
            {
                // The dialog result is ignored; the role is returned either way, and the dialog
                // receives the role object itself.
                editor.ShowDialog(owner);
            }
            return role;
        }

        /// <summary>
        /// Удаляет выбранный элемент списка
        /// </summary>
        /// <param name="selectedItem">элемент который необходимо удалить</param>
        /// <param name="owner">Владелец диалоговых окон</param>
        public override void RemoveItem(ListViewItem selectedItem, IWin32Window owner)
        {
            if (m_isChangeListRoles)
            {
                Guid selectedRolesId = (Guid)selectedItem.Tag;
                // Removing a role also removes its id from every user, so no user keeps a dangling
                // role reference. This can leave a user with no role, which Validate then reports.
                m_settings.Roles.Remove(m_settings.GetRole(selectedRolesId));

                foreach (ProjectUser user in m_settings.Users)
                {
                    if (user.RolesId.Contains(selectedRolesId))
                    {
                        user.RolesId.Remove(selectedRolesId);
                    }
                }
            }
        }
    }
}
