/*
 * Keeps keeper descriptions alongside three parallel lists of trend flags, save flags and database
 * tag names, where index i in each list belongs to the i-th keeper. AddKeeper appends to all four
 * at once. Save walks them by keeper index and writes one item element per keeper, and Load
 * rebuilds them from such elements. ToString and GetSQLKeeperListHead produce matching " :
 * "-separated text: one row per keeper, and a header.
 */
using System.Collections.Generic;
using Ralvatix.WT.Tools;

namespace DataBase.Tools.WT.TagMap
{
    /// <summary>
    /// Список схем хранения
    /// </summary>
    public class SQLKeeperList
    {
        /// <summary>
        /// Список хранителей
        /// </summary>
        private List<SQLKeeperDescription> m_keeperList = new List<SQLKeeperDescription>();

        /// <summary>
        /// Список признаков трендирования
        /// </summary>
        private List<bool> m_isTrendList = new List<bool>();

        /// <summary>
        /// Список признаков сохранения
        /// </summary>
        private List<bool> m_isSaveList = new List<bool>();

        /// <summary>
        /// Список имен тегов в БД
        /// </summary>
        private List<string> m_tagDbNameList = new List<string>();

        /// <summary>
        /// Конструктор
        /// </summary>
        /// <param name="sqlKeeperList"> список хранителей</param>
        /// <param name="isTrendList"> список признаков трендирования</param>
        /// <param name="isSaveList"> список признаков сохранения</param>
        /// <param name="tagDbNameList"> список имен тегов в БД</param>
        public SQLKeeperList(List<SQLKeeperDescription> sqlKeeperList,
                             List<bool> isTrendList,
                             List<bool> isSaveList,
                             List<string> tagDbNameList)
        {
            // The four lists are kept by reference as given, so later changes made through the
            // caller's lists show up here and in Save.
            KeeperList = sqlKeeperList;
            IsTrendList = isTrendList;
            IsSaveList = isSaveList;
            TagDbNameList = tagDbNameList;
        }

        /// <summary>
        /// Конструктор
        /// </summary>
        /// <param name="sqlKeeperList">список хранителей</param>
        public SQLKeeperList(List<SQLKeeperDescription> sqlKeeperList)
        {
            // Only the keeper list is replaced; the other three lists are filled with default
            // values so that they stay the same length.
            KeeperList = sqlKeeperList;
            // A null keeper list is stored as is, and the three companion lists stay empty.
            if (sqlKeeperList != null)
            {
                for (int i = 0; i < sqlKeeperList.Count; i++)
                {
                    m_isTrendList.Add(false);
                    m_isSaveList.Add(false);
                    m_tagDbNameList.Add("");
                }
            }
        }

        /// <summary>
        /// Конструктор
        /// </summary>
        public SQLKeeperList()
        {
        }

        /// <summary>
        /// Список хранителей
        /// </summary>
        public List<SQLKeeperDescription> KeeperList
        {
            // The setters are private, so the list objects are replaced only by the constructors,
            // but callers can still change their contents through the getters.
            get { return m_keeperList; }
            private set
            {
                m_keeperList = value;
            }
        }

        /// <summary>
        /// Список признаков трендирования
        /// </summary>
        public List<bool> IsTrendList
        {
            get { return m_isTrendList; }
            private set
            {
                m_isTrendList = value;
            }
        }

        /// <summary>
        /// Список признаков сохранения
        /// </summary>
        public List<bool> IsSaveList
        {
            get { return m_isSaveList; }
            private set
            {
                m_isSaveList = value;
            }
        }

        /// <summary>
        /// Список имен тегов в БД
        /// </summary>
        public List<string> TagDbNameList
        {
            get { return m_tagDbNameList; }
            private set
            {
                m_tagDbNameList = value;
            }
        }

        /// <summary>
        /// Метод добавляет схему хранения.
        /// </summary>
        /// <param name="keeper">хранитель</param>
        /// <param name="isSave">признак сохранения</param>
        /// <param name="isTrend">признак трендирования</param>
        /// <param name="tagDbName">имя тега в БД</param>
        public void AddKeeper(SQLKeeperDescription keeper, bool isSave, bool isTrend, string tagDbName)
        {
            // Each of the four lists gains exactly one entry, which keeps the indexes aligned.
            // Note that the arguments take save before trend.
            KeeperList.Add(keeper);
            IsSaveList.Add(isSave);
            IsTrendList.Add(isTrend);
            TagDbNameList.Add(tagDbName);
        }

        #region LOAD_SAVE
        /// <summary>
        /// Метод сохранения параметров.
        /// </summary>
        public void Save(IDataSaver iSaver)
        {
            // Output shape: one SQLKeeperList element holding, per keeper, a SQLKeeperListItem
            // that wraps the nested SQLKeeperDescription element and carries the trend, save and
            // tag-name attributes.
            iSaver.WriteStartElement((int)DataWords.SQLKeeperList);
            // The loop is bounded by KeeperList.Count, so each of the other three lists needs at
            // least that many entries, or indexing throws ArgumentOutOfRangeException.
            for (int i = 0; i < KeeperList.Count; i++)
            {
                iSaver.WriteStartElement((int) DataWords.SQLKeeperListItem);
                SQLKeeperDescription keeper = KeeperList[i];
                keeper.Save(iSaver);
                bool isTrend = IsTrendList[i];
                iSaver.WriteAttribute((int) DataWords.KeeperIsTrend, isTrend);
                bool isSave = IsSaveList[i];
                iSaver.WriteAttribute((int) DataWords.KeeperIsSave, isSave);
                string tagDbName = TagDbNameList[i];
                iSaver.WriteAttribute((int) DataWords.TagDbName, tagDbName);
                iSaver.WriteEndElement();
            }
            iSaver.WriteEndElement();
        }

        /// <summary>
        /// Метод чтения параметров.
        /// </summary>
        public SQLKeeperList Load(IDataLoadTag iTag)
        {
            // Looks for the first SQLKeeperList child of iTag. Its items are appended to the
            // existing lists rather than replacing them.
            foreach (IDataLoadTag tag in iTag.Tags)
            {
                if (tag.Name == ((int)DataWords.SQLKeeperList))
                {
                    foreach (IDataLoadTag keeperTag in tag.Tags)
                    {
                        if (keeperTag.Name == ((int)DataWords.SQLKeeperListItem))
                        {
                            // Every child of an item becomes one added description. If that
                            // child's name does not match, Load returns null, and the description
                            // is still added with its default values.
                            foreach (IDataLoadTag keeperDescriptionTag in keeperTag.Tags)
                            {
                                SQLKeeperDescription keeper = new SQLKeeperDescription();
                                keeper.Load(keeperDescriptionTag);
                                m_keeperList.Add(keeper);
                            }
                            bool isTrend;
                            keeperTag.GetAttribute((int) DataWords.KeeperIsTrend, out isTrend);
                            m_isTrendList.Add(isTrend);
                            bool isSave;
                            keeperTag.GetAttribute((int) DataWords.KeeperIsSave, out isSave);
                            IsSaveList.Add(isSave);

                            var tagDbName = "";
                            keeperTag.GetAttribute((int)DataWords.TagDbName, out tagDbName);
                            TagDbNameList.Add(tagDbName);
                        }
                    }
                    // Returns after the first SQLKeeperList element, so any later ones are
                    // ignored.
                    return this;
                }
            }
            // When no SQLKeeperList child exists, the method returns null and the lists are
            // unchanged.
            return null;
        }

        #endregion

        /// <summary>
        /// Метод возвращающий строку с параметрами хранителей.
        /// </summary>
        public override string ToString()
        {
            var result = "";
            for (int i = 0; i < KeeperList.Count; i++)
            {
                // Each keeper adds a line that starts with CR LF, so the result begins with a line
                // break. For example, one keeper yields "\r\n", then its description, then " : ",
                // the tag name, and the save and trend flags as True or False.
                result = result + "\r\n" + KeeperList[i].ToString(); 
                result = result + " : " + m_tagDbNameList[i];
                result = result + " : " + m_isSaveList[i];
                result = result + " : " + m_isTrendList[i];
            }

            return result;
        }

        public string GetSQLKeeperListHead()
        {
            string result = "";
            // Builds exactly two header blocks, numbered 1 and 2, whatever the number of keepers.
            // The throwaway description supplies only the label text.
            for (int i = 1; i < 3; i++)
            {
                SQLKeeperDescription skd = new SQLKeeperDescription();
                result = result + "\r\n" + skd.GetSQLKeeperListHead(i);
                result = result + " : Имя тега в БД " + i;
                result = result + " : Признак сохранения " + i;
                result = result + " : Признак трендирования " + i;
            }
            return result;
        }
    }
}
