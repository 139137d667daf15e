using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.ComponentModel;
using System.Windows.Forms.Design;

using Ralvatix.Tools.Security;
using Ralvatix.Tools.Security.Design;
using Ralvatix.Tools.Resources;

namespace Ralvatix.Tools.Security.Design.State
{
    /// <summary>
    /// Класс состояния редактора пользователей в GUI
    /// </summary>
    class ProjectUsersEditorState : SecurityCollectionEditorState
    {
        /// <summary>
        /// Настройки безопасности проекта
        /// </summary>
        readonly ProjectSecuritySettings m_settings;

        /// <summary>
        /// Создает экземпляр класса состояния редактора пользователей для всего проекта
        /// </summary>
        /// <param name="settings">настройки безопасности проекта</param>
        public ProjectUsersEditorState(ProjectSecuritySettings settings)
        {
            m_settings = settings;
        }

        /// <summary>
        /// Имя используемой cистемы ролей
        /// </summary>
        public override string GroupName
        {
            get { return Ralvatix.Tools.Resources.Strings.AllProjectUsers; }
        }

        /// <summary>
        /// Текст подсказки кнопки добавления
        /// </summary>
        public override string AddButtonToolTipText
        {
            get { return Ralvatix.Tools.Resources.Strings.AddUserToolTip; }
        }

        /// <summary>
        /// Текст подсказки кнопки удаления
        /// </summary>
        public override string RemoveButtonToolTipText
        {
            get { return Ralvatix.Tools.Resources.Strings.RemoveUserToolTip; }
        }

        /// <summary>
        /// Текст подсказки кнопки изменения
        /// </summary>
        public override string EditButtonToolTipText
        {
            get { return Ralvatix.Tools.Resources.Strings.EditUserToolTip; }
        }

        /// <summary>
        /// Идентификатор справки
        /// </summary>
        public override string HelpId
        {
            get { return "ProjectUsersSettings"; }
        }

        /// <summary>
        /// Признак указан ли пароль для разрешения редактирования пользователей в RUNTIME
        /// </summary>
        public bool IsEditRuntimePass
        {
            get
            {
                // A null array and an empty array both count as no password set.
                if(m_settings.EditHashPassword != null && m_settings.EditHashPassword.Length != 0)
                {
                    return true;
                }

                return false;
            }
        }

        /// <summary>
        /// Старый хэш пароля для разрешения редактирования пользователей в RUNTIME
        /// </summary>
        public byte[] OldPassHash
        {
             get
            {
                if (m_settings.EditHashPassword != null && m_settings.EditHashPassword.Length != 0)
                {
                    return m_settings.EditHashPassword;
                }

                return null;
            }
        }

        /// <summary>
        /// Инициализирует содержимое списка
        /// </summary>
        /// <param name="listView">список в котором необходимо отобразить пользователей</param>
        public override void InitDataList(ListView listView)
        {
            listView.Items.Clear();

            ListViewItem[] items = new ListViewItem[m_settings.Users.Count];

            int i = 0;
            foreach (ProjectUser user in m_settings.Users)
            {
                ListViewItem item = new ListViewItem(new string[] { user.Name, user.Description });
                item.Tag = user.Id;
                items[i++] = item;
            }

            listView.Items.AddRange(items);
        }

        /// <summary>
        /// Инициализирует состояние для разрешения редактирования пользователей в RUNTIME
        /// </summary>
        /// <param name="checkBox">ЧекБоск содержащий состояние</param>
        public void InitEditRuntimeState(CheckBox checkBox)
        {
            checkBox.Checked = m_settings.IsEditUsersRuntime;
        }

        /// <summary>
        /// Делает редактирование пользователей в RUNTIME разрешенным или запрещенным
        /// </summary>
        /// <param name="isEditRuntime">Признак разрешено редактирование или запрещенно</param>
        public void SetIsEditRuntime(bool isEditRuntime)
        {
            m_settings.IsEditUsersRuntime = isEditRuntime;
            if (!m_settings.IsEditUsersRuntime)
            {
                // Turning runtime editing off also clears the stored password hash, to an empty
                // array and not to null.
                m_settings.EditHashPassword = new byte[] { };
            }
        }

        /// <summary>
        /// Устанавливает новый пароль для разрешения редактирования пользователей в RUNTIME
        /// </summary>
        /// <param name="password">Пароль для разрешения редактирования пользователей в RUNTIME</param>
        public void SetEditPassword(string password)
        {
            if (!string.IsNullOrEmpty(password))
            {
                // Only the hash is stored. An empty or null password clears it to an empty array,
                // which IsEditRuntimePass treats as unset.
                m_settings.EditHashPassword = SecurityHelper.HashPassword(password.ToCharArray());
            }
            else
            {
                m_settings.EditHashPassword = new byte[] { };
            }
        }

        /// <summary>
        /// Добавляет новый элемент в список
        /// </summary>
        /// <param name="owner">Владелец диалоговых окон</param>
        /// <returns>Элемент списка, который необходимо добавить</returns>
        public override ListViewItem AddItem(IWin32Window owner)
        {
            using (UserPropertyEditor editor = new UserPropertyEditor(ProjectUser.Create(), m_settings, true))
            {
                if (editor.ShowDialog(owner) == DialogResult.OK)
                {
                    ProjectUser user = editor.User;
                    ListViewItem item = new ListViewItem(new string[] {user.Name, user.Description});
                    item.Tag = user.Id;
                    m_settings.Users.Add(user);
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
            Guid selectedUserId = (Guid)selectedItem.Tag;
            ProjectUser user = m_settings.GetUser(selectedUserId);
            using (UserPropertyEditor editor = new UserPropertyEditor(user, m_settings, false))
            {
                editor.ShowDialog(owner);
            }
            return user;
        }

        /// <summary>
        /// Удаляет выбранный элемент списка
        /// </summary>
        /// <param name="selectedItem">элемент который необходимо удалить</param>
        /// <param name="owner">Владелец диалоговых окон</param>
        public override void RemoveItem(ListViewItem selectedItem, IWin32Window owner)
        {
            Guid selectedUserId = (Guid)selectedItem.Tag;
            // Unlike roles and groups, removing a user needs no clean-up in other lists.
            m_settings.Users.Remove(m_settings.GetUser(selectedUserId));
        }

        /// <summary>
        /// Проверяет состояние
        /// </summary>
        /// <param name="message">сообщение проверки</param>
        /// <returns>Состояние системы</returns>
        public override bool Validate(out string message)
        {
            List<string> notGroupUsers = new List<string>();
            message = string.Empty;

            foreach (ProjectUser user in m_settings.Users)
            {
                if (user.RolesId.Count == 0 && user.RolesGroupsId.Count == 0)
                {
                    notGroupUsers.Add(user.Name);
                }
            }
            if (notGroupUsers.Count == 1)
            {
                message = message + string.Format(Ralvatix.Tools.Resources.Strings.NotRolesOrGroupsAssignedForUser, notGroupUsers[0]);
            }
            else if(notGroupUsers.Count > 1)
            {
                for (int i = 0; i < notGroupUsers.Count - 1; i++)
                {
                    message = message + notGroupUsers[i] + ", ";
                }
                message = message + notGroupUsers[notGroupUsers.Count - 1];
                message = string.Format(Ralvatix.Tools.Resources.Strings.NotRolesOrGroupsAssignedForUsers, message);
            }

            // Enabling runtime editing without a password is an error. The newline is added even
            // when there is no earlier text, so the message can start with a blank line.
            if (!IsEditRuntimePass && m_settings.IsEditUsersRuntime)
            {
                message = message + Environment.NewLine + Ralvatix.Tools.Resources.Strings.EditRuntimeUsersWithoutPass;
            }

            // The result is decided by whether the message is empty, so any text added above makes
            // validation fail.
            if (!string.IsNullOrEmpty(message))
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Same checks as Validate, except that the password check runs only when
        /// editUsersInRuntimeVisible is true.
        /// </summary>
        public bool Validate(out string message, bool editUsersInRuntimeVisible)
        {
            List<string> notGroupUsers = new List<string>();
            message = string.Empty;

            foreach (ProjectUser user in m_settings.Users)
            {
                if (user.RolesId.Count == 0 && user.RolesGroupsId.Count == 0)
                {
                    notGroupUsers.Add(user.Name);
                }
            }
            if (notGroupUsers.Count == 1)
            {
                message = message + string.Format(Ralvatix.Tools.Resources.Strings.NotRolesOrGroupsAssignedForUser, notGroupUsers[0]);
            }
            else if (notGroupUsers.Count > 1)
            {
                for (int i = 0; i < notGroupUsers.Count - 1; i++)
                {
                    message = message + notGroupUsers[i] + ", ";
                }
                message = message + notGroupUsers[notGroupUsers.Count - 1];
                message = string.Format(Ralvatix.Tools.Resources.Strings.NotRolesOrGroupsAssignedForUsers, message);
            }

            if (editUsersInRuntimeVisible && !IsEditRuntimePass && m_settings.IsEditUsersRuntime)
            {
                message = message + Environment.NewLine + Ralvatix.Tools.Resources.Strings.EditRuntimeUsersWithoutPass;
            }

            if (!string.IsNullOrEmpty(message))
            {
                return false;
            }

            return true;
        }
    }
}
