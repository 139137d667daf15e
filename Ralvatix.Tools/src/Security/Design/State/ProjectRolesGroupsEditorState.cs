using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.ComponentModel;
using System.Windows.Forms.Design;

using Ralvatix.Tools.Resources;

namespace Ralvatix.Tools.Security.Design.State
{
    /// <summary>
    /// Класс состояния редактора групп ролей в GUI
    /// </summary>
    class ProjectRolesGroupsEditorState : SecurityCollectionEditorState
    {
        /// <summary>
        /// Настройки безопасности проекта
        /// </summary>
        readonly ProjectSecuritySettings m_settings;

        /// <summary>
        /// Создает экземпляр класса состояния редактора групп ролей для всего проекта
        /// </summary>
        /// <param name="settings">настройки безопасности проекта</param>
        public ProjectRolesGroupsEditorState(ProjectSecuritySettings settings)
        {
            m_settings = settings;
        }

        /// <summary>
        /// Имя используемой cистемы ролей
        /// </summary>
        public override string GroupName
        {
            get { return Ralvatix.Tools.Resources.Strings.AllProjectRolesGroups; }
        }

        /// <summary>
        /// Текст подсказки кнопки добавления
        /// </summary>
        public override string AddButtonToolTipText
        {
            get { return Ralvatix.Tools.Resources.Strings.AddRolesGroupToolTip; }
        }

        /// <summary>
        /// Текст подсказки кнопки удаления
        /// </summary>
        public override string RemoveButtonToolTipText
        {
            get { return Ralvatix.Tools.Resources.Strings.RemoveRolesGroupToolTip; }
        }

        /// <summary>
        /// Текст подсказки кнопки изменения
        /// </summary>
        public override string EditButtonToolTipText
        {
            get { return Ralvatix.Tools.Resources.Strings.EditRolesGroupToolTip; }
        }

        /// <summary>
        /// Идентификатор справки
        /// </summary>
        public override string HelpId
        {
            get { return "ProjectRolesGroupsSettings"; }
        }

        /// <summary>
        /// Инициализирует содержимое списка
        /// </summary>
        /// <param name="listView">список в котором необходимо отобразить группы ролей</param>
        public override void InitDataList(ListView listView)
        {
            listView.Items.Clear();

            ListViewItem[] items = new ListViewItem[m_settings.RolesGroups.Count];

            int i = 0;
            foreach (ProjectRolesGroup group in m_settings.RolesGroups)
            {
                ListViewItem item = new ListViewItem(new string[] {group.Name, group.Description});
                item.Tag = group.Id;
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
            // Adding groups is not limited by any flag, unlike roles.
            using (RolesGroupPropertyEditor editor = new RolesGroupPropertyEditor(ProjectRolesGroup.Create(), m_settings, true))
            {
                if (editor.ShowDialog(owner) == DialogResult.OK)
                {
                    ProjectRolesGroup group = editor.Group;
                    ListViewItem item = new ListViewItem(new string[] { group.Name, group.Description });
                    item.Tag = group.Id;
                    m_settings.RolesGroups.Add(group);
                    return item;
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
            Guid selectedGroupId = (Guid)selectedItem.Tag;
            ProjectRolesGroup group = m_settings.GetRolesGroup(selectedGroupId);
            using (RolesGroupPropertyEditor editor = new RolesGroupPropertyEditor(group, m_settings, false))
            {
                editor.ShowDialog(owner);
            }
            return group;
        }

        /// <summary>
        /// Удаляет выбранный элемент списка
        /// </summary>
        /// <param name="selectedItem">элемент который необходимо удалить</param>
        /// <param name="owner">Владелец диалоговых окон</param>
        public override void RemoveItem(ListViewItem selectedItem, IWin32Window owner)
        {
            Guid selectedGroupId = (Guid)selectedItem.Tag;
            // Removing a group also removes its id from every user's group list, which can leave a
            // user with no roles or groups.
            m_settings.RolesGroups.Remove(m_settings.GetRolesGroup(selectedGroupId));

            foreach (ProjectUser user in m_settings.Users)
            {
                if (user.RolesGroupsId.Contains(selectedGroupId))
                {
                    user.RolesGroupsId.Remove(selectedGroupId);
                }
            }
        }
    }
}
