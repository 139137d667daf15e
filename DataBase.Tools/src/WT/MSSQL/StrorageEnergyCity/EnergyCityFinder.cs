namespace DataBase.Tools.WT.MSSQL.StrorageEnergyCity
{
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Diagnostics;
    using Ralvatix.DataBase;

    /// <summary>
    /// Класс реализуюший методы для поиска записей
    /// </summary>
    class EnergyCityFinder
    {
        #region methods

        /// <summary>
        /// Метод возвращает коллекцию с последней минутной записью для каждого тэга присутствующего в пакете.
        /// </summary>
        /// <param name="dataTable">Пакет (минутная выборка) с записями для тэгов.</param>
        /// <returns></returns>
        public static IList<EnergyCityData> GetAllTagLastRecords(DataTable dataTable)
        {
            // Коллекция EnergyCityData в которую добавляются записи каждого тэга из пакета.
            var listAllTagLastRecords = new List<EnergyCityData>();

            // Коллекция имен тэгов в переданном методу пакете.
            List<String> listNames = GetAllTagNames(dataTable);

            // Перебираем каждое имя из коллекции.
            foreach (String tagName in listNames)
            {
                // Scans the whole table once per distinct tag, so the cost grows with tags × rows.
                IList<EnergyCityData> listAllTagRecords = GetAllDataForTag(dataTable, tagName);
                // The list is empty when every row for the tag has a null value; such a tag is
                // skipped.
                if (listAllTagRecords.Count == 0)
                    continue;
                EnergyCityData lastTagRecord = GetLastRecord(listAllTagRecords);
                listAllTagLastRecords.Add(lastTagRecord);
            }

            // возвращаем коллекцию с записями тэгов.
            return listAllTagLastRecords;
        }

        /// <summary>
        /// Записывает в коллекцию только имена тегов, всех тегов из пакета для записи
        /// </summary>
        /// <param name="dataTable">Пакет с данными для тегов</param>
        /// <returns></returns>
        public static List<String> GetAllTagNames(DataTable dataTable)
        {
            var stationCollection = new List<String>();
            foreach (DataRow row in dataTable.Rows)
            {
                // Column 0 is the tag id, compared as text; List.Contains makes this quadratic in
                // the number of rows.
                string myName = row[0].ToString();
                if (!stationCollection.Contains(myName)) 
                {
                    stationCollection.Add(myName);
                }
            }
            return stationCollection;
        }

        
        /// <summary>
        /// Проверка DataTable перед передачей в DataBase на запрещенные слова в строке "Значение" либо "ИсходноеЗначение"
        /// </summary>
        /// <param name="dataTable">DataTable содержащая выборку с одной маской</param>
        public static void CheckDataTableForForbiden(DataTable dataTable)
        {
            try
            {
                // Заполнить список недопустимыми словами
                var badWords = new HashSet<String>(StringComparer.OrdinalIgnoreCase) { "nan", "-Infinity", "Infinity", "нет значения", "отсуствует значение", "-бесконечность", "бесконечность" };
                
                // Новый лист для залива туда DataRow с плохими данными
                var badDataRows = new List<DataRow>();

                // Перебираем значения в дата таблице
                foreach (DataRow row in dataTable.Rows)
                {
                    // Column 1 is the value and column 6 the source value; matching ignores
                    // case, so "NaN" matches "nan".
                    string updValue = row[1].ToString();
                    string srcValue = row[6].ToString();

                    if (badWords.Contains(updValue) || badWords.Contains(srcValue) )
                    {
                        badDataRows.Add(row);
                    }
                }

                // Удалить строки из блока для записи
                {
                    var warningMessage = String.Empty;

                    // Rows are collected first and removed afterwards, because removing rows while
                    // enumerating Rows would throw.
                    foreach (var dataRow in badDataRows)
                    {
                        // The message lists value (timestamp) and tag id for each dropped row.
                        warningMessage += dataRow[1] + " (" + dataRow[2] + ") тега с ID = " + dataRow[0] + " ,";
                        dataTable.Rows.Remove(dataRow);
                    }


                    // Записывем запись в лог, если найдено что-либо
                    if (warningMessage != String.Empty)
                    {
                        DataBaseLog.Trace.TraceData(TraceEventType.Error, 0, "Невозможно записать следующие значения: " + warningMessage);
                        // AcceptChanges runs only after removals; rows already marked as changed
                        // are committed too.
                        dataTable.AcceptChanges();
                    }
                    else
                    {
                        DataBaseLog.Trace.TraceData(TraceEventType.Information, 0, @"Вещественные данные в  пакете валидны");
                    }
                }


                
            }
            catch (Exception ex)
            {
                // Errors are only logged, so the table may be left partly cleaned and the caller
                // is not told.
                DataBaseLog.Trace.TraceData(TraceEventType.Error, 0, @"При выполнении проверки пакета данных произошла ошибка: " + ex.Message);
            }

        }
        

        /// <summary>
        /// Метод возвращающий коллекцию со всеми записями для переданного тега в пакете.
        /// </summary>
        /// <param name="dataTable">Пакет (минутная выборка) с записями для тэгов.</param>
        /// <param name="tagName">Имя тэга, записи которого необходимо выбрать.</param>
        /// <returns></returns>
        public static IList<EnergyCityData> GetAllDataForTag(DataTable dataTable, string tagName)
        {       
            var listTagRecords = new List<EnergyCityData>();
            foreach (DataRow dataRow in dataTable.Rows)
            {
                // Columns: 0 id, 1 value, 2 timestamp, 3 write time, 4 quality, 5 state, 6 source
                // value, 7 source time, 8 algorithm. Rows whose value is DBNull are skipped by
                // this check.
                if (dataRow[0].ToString().Equals(tagName) && !dataRow.IsNull(1))
                {
                    var nec = new EnergyCityData((Int64)dataRow[0], (DateTime)dataRow[2], (DateTime)dataRow[3], Int32.Parse(dataRow[4].ToString()), dataRow[1],
                        dataRow[6], (DateTime)dataRow[7], (Int32)dataRow[5], (Int32)dataRow[8]);
                    listTagRecords.Add(nec);
                }
            }
            return listTagRecords;
        }

        /// <summary>
        /// Метод возвращает последнюю запись из переданной коллекции тегов.
        /// </summary>
        /// <param name="listAllTagRecords"></param>
        /// <returns></returns>
        public static EnergyCityData GetLastRecord(IList<EnergyCityData> listAllTagRecords)
        {
            // Throws on an empty list. On equal timestamps the earliest record in the list is
            // kept, because the comparison is strictly greater.
            EnergyCityData previousRecord = listAllTagRecords[0];
            foreach (EnergyCityData record in listAllTagRecords)
            {
                if (record.TimeStamp > previousRecord.TimeStamp)
                {
                    previousRecord = record;
                }
            }
            return previousRecord;
        }
        #endregion
    }
}
