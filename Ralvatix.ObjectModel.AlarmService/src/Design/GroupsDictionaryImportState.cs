using System;
using System.Linq;
using System.Collections.Generic;
using System.Windows.Forms;

using Ralvatix.ObjectModel.AlarmServiceInterfaces;
using System.Drawing;
using Ralvatix.Tools.Alarms;
using EventType = Ralvatix.Tools.Alarms.EventType;
using Ralvatix.Tools.Utilities;
using Ralvatix.ObjectModel.AlarmService.Resources;

namespace Ralvatix.ObjectModel.AlarmService.Design
{
    /// <summary>
    /// Класс отвечает за работу с состоянием диалогового окна импорта и экспорта для справочника групп событий
    /// </summary>
    class GroupsDictionaryImportState : DictinaryImportState
    {
        /// <summary>
        /// Ссылка на набор текущих справочников
        /// </summary>
        private AlarmManagerDictionaries m_currentDictionaries;

        /// <summary>
        /// Справочник для импорта
        /// </summary>
        private GroupsDictionary m_importDictionary;

        /// <summary>
        /// Итоговый справочник
        /// </summary>
        private GroupsDictionary m_resultGroupsDict;

        /// <summary>
        /// Итоговый справочник событий
        /// </summary>
        private EventsDictionary m_resultEventsDict;

        //Общее поле для метода MergeWithReplace
        private int m_deletedEventsCount;
        /// <summary>
        /// Holds the keys that MergeAll assigned in place of colliding imported keys; the result
        /// grid colors these rows blue. Every merge method resets it, so ShowInGrid for the result
        /// must run only after one of them.
        /// </summary>
        private List<int> m_changedId;

        /// <summary>
        /// Конструктор класса
        /// </summary>
        /// <param name="currentDictionaries">Ссылка на текущие справочники</param>
        /// <param name="importDictionary">Справочник с которым нужно работать при импорте</param>
        public GroupsDictionaryImportState(AlarmManagerDictionaries currentDictionaries,
            GroupsDictionary importDictionary)
        {
            m_currentDictionaries = currentDictionaries;
            m_importDictionary = importDictionary;

            m_resultEventsDict = new EventsDictionary();
            m_resultGroupsDict = new GroupsDictionary();

            m_deletedEventsCount = 0;
        }

        /// <summary>
        /// Заполняет таблицу переданным справочником
        /// </summary>
        /// <param name="grid">Таблица</param>
        /// <param name="dict">Справочник</param>
        public override void ShowInGrid(DataGridView grid, Dictionary dict)
        {
            switch (dict)
            {
                case Dictionary.Current:
                    ShowInGrid(grid, m_currentDictionaries.GroupsDictionary, false);
                    break;
                case Dictionary.Import:
                    ShowInGrid(grid, m_importDictionary, false);
                    break;
                case Dictionary.Result:
                    ShowInGrid(grid, m_resultGroupsDict, true);
                    break;
            }
        }

        /// <summary>
        /// Заменяет текущий справочник импортируемым
        /// </summary>
        public override void ReplaceAll()
        {
            m_changedId = new List<int>();
            // Cloned so that later edits to the result never touch the imported dictionary.
            m_resultGroupsDict = (GroupsDictionary) m_importDictionary.Clone();
            m_resultEventsDict = new EventsDictionary();
            // Replace mode empties the event dictionary, so every current event counts as deleted
            // and triggers the confirmation in SaveChanges.
            m_deletedEventsCount = m_currentDictionaries.EventsDictionary.Count;
        }

        /// <summary>
        /// Объединяет текущий справочник с импортируемым, заменяя при этом дублирующиеся записи по номеру
        /// </summary>
        public override void MergeWithReplace()
        {
            m_changedId = new List<int>();
            // Work is done on clones, so the current dictionaries stay unchanged until
            // SaveChanges.
            m_resultGroupsDict = (GroupsDictionary)m_currentDictionaries.GroupsDictionary.Clone();
            m_resultEventsDict = (EventsDictionary)m_currentDictionaries.EventsDictionary.Clone();

            List<int> duplicatesId = new List<int>(); //ID объектов справочника, на которые влияет операция с дубликатами
            foreach (int id in m_importDictionary.EventGroups.Keys)
            {
                if (m_resultGroupsDict.EventGroups.ContainsKey(id))
                {
                    duplicatesId.Add(id);
                }
                // Add is called both for new keys and for duplicates, so replacing an existing
                // entry depends on GroupsDictionary.Add overwriting that key.
                m_resultGroupsDict.Add(id, (DictionaryEventGroup) m_importDictionary.EventGroups[id].Clone());
            }

            //Удаляем записи справочника событий, которые используют записи из уже существущих групп
            int eventsBefore = m_resultEventsDict.Events.Count;
            DeleteEvents(duplicatesId);
            // This holds the number of events DeleteEvents removed.
            m_deletedEventsCount = eventsBefore - m_resultEventsDict.Events.Count;
        }

        /// <summary>
        /// Объединяет текущий справочник с импортируемым, пропуская повторяющиеся записи по номеру
        /// </summary>
        public override void MergeWithoutReplace()
        {
            m_changedId = new List<int>();
            m_resultGroupsDict = (GroupsDictionary)m_currentDictionaries.GroupsDictionary.Clone();
            m_resultEventsDict = (EventsDictionary)m_currentDictionaries.EventsDictionary.Clone();

            foreach (int id in m_importDictionary.EventGroups.Keys)
            {
                if (!m_resultGroupsDict.EventGroups.ContainsKey(id))
                {
                    m_resultGroupsDict.Add(id, (DictionaryEventGroup)m_importDictionary.EventGroups[id].Clone());
                }
            }

            // Nothing is replaced here, so SaveChanges saves without asking.
            m_deletedEventsCount = 0;
        }

        /// <summary>
        /// Добавляет все записи из импортированного справочника в текущий, изменяя номера групп событий
        /// </summary>
        public override void MergeAll()
        {
            m_changedId = new List<int>();
            m_resultGroupsDict = (GroupsDictionary)m_currentDictionaries.GroupsDictionary.Clone();
            m_resultEventsDict = (EventsDictionary)m_currentDictionaries.EventsDictionary.Clone();

            foreach (int id in m_importDictionary.EventGroups.Keys)
            {
                int newId;
                if (!m_resultGroupsDict.EventGroups.ContainsKey(id))
                {
                    newId = id;
                }
                else
                {
                    // A colliding key gets the smallest positive number free in both the import
                    // and the result dictionaries, so a renumbered group cannot take a key that a
                    // later imported group still needs.
                    newId = GetNewKey();
                    m_changedId.Add(newId);
                }
                m_resultGroupsDict.Add(newId, (DictionaryEventGroup)m_importDictionary.EventGroups[id].Clone());
            }

            m_deletedEventsCount = 0;
        }

        /// <summary>
        /// Сохраняет полученные изменения в текущие справочники
        /// </summary>
        /// <returns>
        /// Успешно ли прошла операция
        /// </returns>
        public override bool SaveChanges()
        {
            //Если дубликатов не найдено, сохраняем все без вопросов
            if (m_deletedEventsCount < 1)
            {
                m_currentDictionaries.GroupsDictionary = (GroupsDictionary)m_resultGroupsDict.Clone();                
                return true;
            }

            //Выводим вопрос
            const string questionFormat = "{0}{1}{2} {3} {4}{1}{5}";
            string question = String.Format(questionFormat,
                Strings.ReplacingRecordsUseInDictionaryEvents,
                Environment.NewLine, 
                Strings.IfYouReplaceRecords, m_deletedEventsCount, Strings.DeletedFromEventsDictionary,
                Strings.WantContinue);
            //Если пользователь хочет продолжить, сохраняем
            if (MessageBox.Show(question, Strings.Warning, MessageBoxButtons.YesNo) ==
                DialogResult.Yes)
            {
                // Both dictionaries are saved together so that the groups and the events with
                // removed references stay consistent.
                m_currentDictionaries.GroupsDictionary = (GroupsDictionary)m_resultGroupsDict.Clone();
                m_currentDictionaries.EventsDictionary = (EventsDictionary)m_resultEventsDict.Clone();
                return true;
            }

            //Или не сохраняем
            return false;
        }

        /// <summary>
        /// Метод возвращает ID свободного, не используемого в импортиуемом и результирующем словарях
        /// </summary>
        /// <returns>Подходящий ID</returns>
        int GetNewKey()
        {
            // Linear search from 1: with keys 1, 2 and 4 taken the result is 3. Each call walks
            // from 1 again, so a large import with many collisions costs time quadratic in the key
            // count.
            int newKey = 1;
            while (m_importDictionary.EventGroups.ContainsKey(newKey) || m_resultGroupsDict.EventGroups.ContainsKey(newKey))
            {
                newKey++;
            }
            return newKey;
        }

        /// <summary>
        /// Метод удаляет из результирующего списка все записи указанных групп
        /// </summary>
        /// <param name="groupsId">ID групп (задейстованных в импортируемом справочнике), записи с которыми нужно удалить из итогового</param>
        void DeleteEvents(List<int> groupsId)
        {
            // Keys are gathered first and removed afterwards because removing entries while
            // enumerating the same dictionary would throw.
            var deleteObjects = new List<int>();
            foreach (int id in m_resultEventsDict.Events.Keys)
            {
                // An event counts as belonging to a group when its Severity equals the group
                // number, so events whose Severity matches a replaced group are dropped.
                if (groupsId.Contains(m_resultEventsDict.Events[id].Severity))
                {
                    deleteObjects.Add(id);
                }
            }
            if (deleteObjects.Count > 0)
            {
                foreach(int v in deleteObjects)
                {
                    m_resultEventsDict.Events.Remove(v);
                }
            }
        }

        /// <summary>
        /// Выводит записи указанного справочника в таблицу
        /// </summary>
        /// <param name="grid">Таблица</param>
        /// <param name="dict">Справочник</param>
        /// <param name="useColor">Использовать подсвечивание измененных записей</param>
        void ShowInGrid(DataGridView grid, GroupsDictionary dict, bool useColor)
        {
            //Создание столбцов, если такой вызов есть первый
            if (grid.Columns.Count < 1)
            {
                // Columns are created on the first call only; the same grid is then reused for the
                // current, import and result views.
                CreateColumns(grid);
            }

            //Очищаем таблицу
            grid.Rows.Clear();

            //Получаем ключи записей для сортировки
            var groupsRows = new DataGridViewRow[dict.Count];
            // dict.Count sizes the row array and EventGroups.Count sizes the key array; the grid
            // gets null rows if these two counts differ.
            var groupsKeysArr = new int[dict.EventGroups.Count];
            dict.EventGroups.Keys.CopyTo(groupsKeysArr, 0);
            // Keys are sorted so that every grid shows groups in ascending number order; the
            // columns themselves are NotSortable.
            Array.Sort(groupsKeysArr);

            //Создаем строки
            int i = 0;
            Type eventTypes = typeof(EventType);
            foreach (int key in groupsKeysArr)
            {
                var row = new DataGridViewRow();
                if (useColor)
                {
                    if (m_changedId.Contains(key))
                    {
                        row.DefaultCellStyle.ForeColor = Color.Blue;
                    }
                }
                string eventType = TypeUtilities.GetEnumValueDisplayName(dict.EventGroups[key].EventType, eventTypes);
                string name = dict.EventGroups[key].Name;
                // The values must follow the column order from CreateColumns: number, name, event
                // type.
                row.CreateCells(grid, key, name, eventType);
                groupsRows[i] = row;
                i++;
            }
            //Заполняем таблицу
            grid.Rows.AddRange(groupsRows);
        }

        /// <summary>
        /// Метод, создающий необходимые столбцы
        /// </summary>
        /// <param name="grid">Таблица</param>
        static void CreateColumns(DataGridView grid)
        {
            grid.Columns.Add(CreateColumn(Strings.Number, 50));
            grid.Columns.Add(CreateColumn(Strings.Name, 200));
            grid.Columns.Add(CreateColumn(Strings.EventType, 150));
            grid.AllowUserToResizeColumns = true;
        }

        /// <summary>
        /// Ставит параметры, необходимые для указанных столбцов
        /// </summary>
        /// <param name="name">Имя столбца</param>
        /// <param name="width">Ширина столбца</param>
        static DataGridViewTextBoxColumn CreateColumn(string name, int width)
        {
            return new DataGridViewTextBoxColumn()
            {
                Name = name,
                Width = width,
                SortMode = DataGridViewColumnSortMode.NotSortable
            };
        }        
    }
}
