using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using Ralvatix.Tools.Utilities;
using DataBase.Tools.Data;
using System.Linq;
using System.Runtime.InteropServices;

namespace DataBase.Tools.WT.Data {
    /// <summary>
    /// Класс описывает объект тэг хранителя, включающий коллекцию всех атрибутов тега.
    /// </summary>
    [Serializable()]
    public class KeeperTag : DBObject<Int32> {
        #region [ Поля ]

        /// <summary>
        /// Внешнее имя тега.
        /// </summary>
        private String m_inputName = String.Empty;
        /// <summary>
        /// Внутреннее имя тега.
        /// </summary>
        private String m_name = String.Empty;
        /// <summary>
        /// Коллекция атрибутов тега.
        /// </summary>
        private readonly Dictionary<String, KeeperTagAttribute> m_attributes;
        /// <summary>
        /// Код тега в базе WT.
        /// </summary>
        private String m_code = String.Empty;
        /// <summary>
        /// Глобальный идентификатор типа данных тэга.
        /// </summary>
        private Guid m_dataTypeGuid = Guid.Empty;

        #endregion [ Поля ]

        #region [ Конструкторы ]

        /// <summary>
        /// Конструктор класса.
        /// </summary>
        public KeeperTag()
            : base() {
            this.m_attributes = new Dictionary<String, KeeperTagAttribute>();
        }

        /// <summary>
        /// Конструктор класса.
        /// </summary>
        /// <param name="inputName">Внешнее имя тела тега.</param>
        /// <param name="name">Внутреннее имя тега.</param>
        /// <param name="code">Код тега в базе WT.</param>
        /// <param name="attributes">Коллекция атрибутов тега.</param>
        public KeeperTag(string inputName, string name, string code, Guid dataTypeGuid, IEnumerable<KeeperTagAttribute> attributes, VarEnum varEnumType)
            : this(inputName, name, code, true, 0, 0, dataTypeGuid, attributes, varEnumType) {
        }

        /// <summary>
        /// Конструктор класса.
        /// </summary>
        /// <param name="inputName">Внешнее имя тела тега.</param>
        /// <param name="name">Внутреннее имя тега.</param>
        /// <param name="code">Код тега в базе WT.</param>
        /// <param name="isSave">Необходимость сохранения данных тега.</param>
        /// <param name="quality">Качество последнего значения тега.</param>
        /// <param name="id">Внутренний идентификатор тега.</param>
        /// <param name="attributes">Коллекция атрибутов тега.</param>
        [SuppressMessage("Microsoft.Design", "CA1062:Проверьте аргументы или открытые методы", Justification = "Не требуется проверять аргументы.")]
        public KeeperTag(string inputName, string name, string code, bool isSave, double quality, int id, Guid dataTypeGuid, IEnumerable<KeeperTagAttribute> attributes, VarEnum varEnumType)
            : this() {
            // The setters below ignore null or empty strings, so a null or empty argument leaves
            // the field at String.Empty rather than clearing it.
            InputName = inputName;
            Name = name;
            Code = code;
            IsSave = isSave;
            Quality = quality;
            ID = id;
            DataTypeGUID = dataTypeGuid;
            // The database type id is derived from varEnumType here, so the two short constructors
            // never take IdDataTypeInDb directly.
            IdDataTypeInDb = EnergyCityDataTypeConverter.ConvertVarEnum(varEnumType);
            if (attributes != null) {
                // If any attribute name repeats, construction fails with ApplicationException;
                // attributes before the duplicate have already been added. Any() stops at the
                // first rejected attribute, so later ones are never added.
                if (attributes.Any(attribute => !AddAttribute(attribute)))
                    throw new ApplicationException();
            }
        }

        /// <summary>
        /// Конструктор класса.
        /// </summary>
        /// <param name="tag">Тэг хранителя.</param>
        [SuppressMessage("Microsoft.Design", "CA1062:Проверьте аргументы или открытые методы", Justification = "Не требуется проверять аргументы.")]
        public KeeperTag(KeeperTag tag)
            : this() {
            // Copy constructor: scalar values are copied, and each attribute is rebuilt through
            // the KeeperTagAttribute copy constructor so the new tag owns its own attribute
            // objects. IsTrend, IdGroupTagWt and the last-point fields are not copied and keep
            // their defaults.
            InputName = tag.InputName;
            Name = tag.Name;
            Code = tag.Code;
            IsSave = tag.IsSave;
            Quality = tag.Quality;
            ID = tag.ID;
            DataTypeGUID = tag.DataTypeGUID;
            IdDataTypeInDb = tag.IdDataTypeInDb;
            // A duplicate cannot occur here because the source dictionary already has unique keys,
            // so the throw is reached only if the source is inconsistent.
            foreach (var attribute in tag.Attributes) {
                if (!AddAttribute(new KeeperTagAttribute(attribute))) {
                    throw new ApplicationException();
                }
            }
        }

        #endregion [ Конструкторы ]

        #region [ Свойства ]

        /// <summary>
        /// Внешнее имя тега.
        /// </summary>
        public String InputName {
            get { return m_inputName; }
            set {
                // Null or empty values are ignored; once set, the name can be changed but never
                // cleared.
                if (!String.IsNullOrEmpty(value) && value != m_inputName) {
                    m_inputName = value;
                }
            }
        }

        /// <summary>
        /// Внутреннее имя тега.
        /// </summary>
        public String Name {
            get { return m_name; }
            set {
                if (!String.IsNullOrEmpty(value) && value != m_name) {
                    m_name = value;
                }
            }
        }

        /// <summary>
        /// Код тега в базе WT.
        /// </summary>
        public String Code {
            get { return m_code; }
            set {
                if (!String.IsNullOrEmpty(value) && value != m_code) {
                    m_code = value;
                }
            }
        }

        /// <summary>
        /// Качество последнего значения тега.
        /// </summary>
        public Double Quality {
            get;
            set;
        }

        /// <summary>
        /// Количество атрибутов тега.
        /// </summary>
        public Int32 Count {
            get {
                return m_attributes.Count;
            }
        }

        /// <summary>
        /// Производится сохранение данных тега или нет.
        /// </summary>
        public Boolean IsSave {
            get;
            set;
        }

        /// <summary>
        /// Данные тега имеют тренд.
        /// </summary>
        public Boolean IsTrend {
            get;
            set;
        }

        /// <summary>
        /// Тег хранителя имеет хотя бы один тренд.
        /// </summary>
        public Boolean IsHaveTrendAttribute {
            get {
                // Counts only attributes that are both trended and saved; a trend attribute with
                // IsSave false does not make the tag have trends.
                return (from key in m_attributes.Keys
                        where m_attributes[key].IsTrend && m_attributes[key].IsSave
                        select key).Any();
            }
        }



        /// <summary>
        /// Идентификатор типа данных в базе.
        /// </summary>
        public Int64 IdDataTypeInDb {
            get;
            set;
        }

        /// <summary>
        /// Идентификатор группы переменных в базе энергоцентра.
        /// </summary>
        public Int64 IdGroupTagWt {
            get;
            set;
        }

        /// <summary>
        /// Глобальный идентификатор типа данных тега.
        /// </summary>
        public Guid DataTypeGUID {
            get { return m_dataTypeGuid; }
            set {
                // Guid.Empty is ignored, so the type GUID can be replaced but never reset to
                // empty.
                if (value != Guid.Empty)
                    m_dataTypeGuid = value;
            }
        }

        /// <summary>
        /// Получить атрибут по его имени.
        /// </summary>
        /// <param name="name">Имя атрибута.</param>
        /// <returns>Атрибут с данным именем.</returns>
        /// <exception cref="T:System.ArgumentNullException"><paramref name="name"/> - <see langword="null"/>.</exception>
        /// <exception cref="T:System.ArgumentException"><paramref name="name"/> - пустая строка.</exception>
        /// <exception cref="T:System.IndexOutOfRangeException">Атрибута с данным именем не существует.</exception>
        public KeeperTagAttribute this[String name] {
            get {
                // Проверяем корректность обращения.
                Constraints.CheckNotNullOrEmpty(name, "name");

                // Unlike GetAttributeByName, a missing name throws IndexOutOfRangeException
                // instead of returning null.
                if (m_attributes.ContainsKey(name))
                    return m_attributes[name];

                throw new IndexOutOfRangeException();
            }
            set {
                // Проверяем корректность обращения.
                Constraints.CheckNotNullOrEmpty(name, "name");
                // The setter stores value under the indexer key, not under value.Name, so the key
                // and the attribute's own name can differ; a null value is also accepted.
                if (m_attributes.ContainsKey(name))
                    m_attributes[name] = value;
                else
                    m_attributes.Add(name, value);
            }
        }

        /// <summary>
        /// Id последнего считанного значения данных из БД.
        /// </summary>
        public Int64 IdLastPoint {
            get;
            set;
        }

        /// <summary>
        /// Id последнего считанного значения данных из ODB.
        /// </summary>
        public Int64 IdLastPointOdb {
            get;
            set;
        }

        /// <summary>
        /// Timestamp последнего считанного значения данных из базы.
        /// </summary>
        public DateTime TimeStampLastPointInDb {
            set;
            get;
        }

        /// <summary>
        /// Перебрать все атрибуты тэга.
        /// </summary>
        public IEnumerable<KeeperTagAttribute> Attributes {
            get {
                // Iteration follows Dictionary key order, which is not guaranteed to match
                // insertion or OrderNumber order. Changing the dictionary while a caller
                // enumerates throws InvalidOperationException.
                foreach (string name in m_attributes.Keys) {
                    yield return m_attributes[name];
                }
            }
        }

        /// <summary>
        /// Перебрать все тренд-атрибуты тэга.
        /// </summary>
        public IEnumerable<KeeperTagAttribute> TrendAttribute
        {
            get
            {
                foreach (string name in m_attributes.Keys)
                {
                    // Trend attributes are those both trended and saved; TrendAttribute and
                    // NoTrendAttribute together give exactly SaveAttribute.
                    if (m_attributes[name].IsTrend && m_attributes[name].IsSave)
                    {
                        yield return m_attributes[name];
                    }
                }
            }
        }

        /// <summary>
        /// Перебрать все атрибуты не являющиеся трендами.
        /// </summary>
        public IEnumerable<KeeperTagAttribute> NoTrendAttribute
        {
            get
            {
                foreach (string name in m_attributes.Keys)
                {
                    // Unsaved attributes appear in neither this list nor TrendAttribute.
                    if (!m_attributes[name].IsTrend && m_attributes[name].IsSave)
                    {
                        yield return m_attributes[name];
                    }
                }
            }
        }

        /// <summary>
        /// Перебрать все сохраняемые атрибуты тэга.
        /// </summary>
        public IEnumerable<KeeperTagAttribute> SaveAttribute {
            get {
                foreach (string name in m_attributes.Keys) {
                    if (m_attributes[name].IsSave) {
                        yield return m_attributes[name];
                    }
                }
            }
        }

        #endregion [ Свойства ]

        #region [ Открытые методы ]

        /// <summary>
        /// Проверить, существуют ли атрибут с указанным именем.
        /// </summary>
        /// <param name="attributeName">Имя атрибута.</param>
        /// <returns>True - атрибут с таким именем существует, False - атрибута с таким именем не найдено.</returns>
        /// <exception cref="ArgumentNullException"><paramref name="attributeName"/> - <see langword="null"/>.</exception>
        /// <exception cref="ArgumentException"><paramref name="attributeName"/> - пустая строка.</exception>
        public Boolean IsExistAttributeWithStatedName(String attributeName) {
            // Проверяем корректность обращения.
            Constraints.CheckNotNullOrEmpty(attributeName, "attributeName");
            return m_attributes.ContainsKey(attributeName);
        }

        /// <summary>
        /// Добавить атрибут.
        /// </summary>
        /// <param name="attribute">Атрибут.</param>
        /// <returns>True - атрибут добавлен, False - атрибут не добавляется.</returns>
        /// <exception cref="ArgumentNullException"><paramref name="attribute"/> - <see langword="null"/>.</exception>
        public Boolean AddAttribute(KeeperTagAttribute attribute) {
            // Проверяем корректность обращения.
            Constraints.CheckNotNull(attribute, "attribute");
            // Names are compared case-sensitively with the default string comparer; a duplicate
            // returns false and leaves the existing attribute in place.
            if (m_attributes.ContainsKey(attribute.Name)) {
                return false;
            }

            m_attributes.Add(attribute.Name, attribute);
            return true;
        }

        /// <summary>
        /// Удаление атрибута по его экземпляру.
        /// </summary>
        /// <param name="attribute">Экземпляр класса атрибута тега.</param>
        public void RemoveAttribute(KeeperTagAttribute attribute) {
            // Throws NullReferenceException if attribute is null, since no argument check is made
            // here.
            RemoveAttribute(attribute.Name);
        }
        /// <summary>
        /// Удаление атрибута по его имени.
        /// </summary>
        /// <param name="attributeName">Имя удаляемого атрибута.</param>
        public void RemoveAttribute(string attributeName) {
            // Removing a missing name does nothing; a null name throws ArgumentNullException from
            // Dictionary.Remove.
            m_attributes.Remove(attributeName);
        }

        /// <summary>
        /// Удалить все атрибуты.
        /// </summary>
        public void RemoveAllAttributes()
            => m_attributes.Clear();

        /// <summary>
        /// Получить атрибут тега по его имени.
        /// </summary>
        /// <param name="attributeName">Имя атрибута.</param>
        /// <returns>Атрибут с данным именем, либо null - если атрибута с таким именем нет.</returns>
        /// <exception cref="T:System.ArgumentNullException"><paramref name="attributeName"/> - <see langword="null"/>.</exception>
        /// <exception cref="T:System.ArgumentException"><paramref name="attributeName"/> - пустая строка.</exception>
        public KeeperTagAttribute GetAttributeByName(String attributeName) {
            // Проверяем корректность обращения.
            Constraints.CheckNotNullOrEmpty(attributeName, "attributeName");

            // Returns null for a missing name, so callers that must tell absent from present use
            // this instead of the indexer.
            if (m_attributes.ContainsKey(attributeName))
                return m_attributes[attributeName];
            return null;
        }
        #endregion [ Открытые методы ]
    }
}
