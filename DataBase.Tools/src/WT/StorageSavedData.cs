using System;
using System.Collections.Generic;
using Ralvatix.TDS.Tools.DataKeeper;

namespace DataBase.Tools.WT
{
    /// <summary>
    /// Предназначен для процесса записи данных в хранилище
    /// </summary>
    public class StorageSavedData
    {
        #region Инициализация

        /// <summary>
        /// Инициализация записи
        /// </summary>
        public StorageSavedData(Data.TagInfo tag)
        {
            _points = new List<PointInfo>();
            _attributes = new List<Data.AttributeInfo>();
            // The tag is stored as passed and is not null-checked here.
            _tag = tag;
        }

        #endregion

        #region Внутренний тип

        private readonly List<PointInfo> _points;
        /// <summary>
        /// Список точек 
        /// </summary>
        public List<PointInfo> Points
        {
            get { return _points; }
        }

        private readonly List<Data.AttributeInfo> _attributes;
        /// <summary>
        /// Атрибут точки
        /// </summary>
        public List<Data.AttributeInfo> Attributes
        {
            get { return _attributes; }
        }

        private readonly Data.TagInfo _tag;
        /// <summary>
        /// Активный тег для записи
        /// </summary>
        public Data.TagInfo Tag
        {
            get { return _tag; }
        }

        #endregion
    }

	/// <summary>
	/// Объект хранения тэга WT
	/// </summary>
	public class TagInfo
	{
        #region Инициализация

		/// <summary>
		/// Инициализация объекта
		/// </summary>
		/// <param name="tag">Тэг вводе</param>
		public TagInfo(KeeperTag tag)
		{
            // A tag with ID 0 counts as invalid, and the exception thrown for it is
            // ArgumentNullException.
            if (tag == null || tag.ID == 0)
                throw new ArgumentNullException("tag");

			_keeperTag = tag;
		}

        #endregion

        #region Внутренний тип

        /// <summary>
        /// Порядковый номер тэга из WT-Ввода
        /// </summary>
        public int IDTag
        {
            get { return _keeperTag.ID; }
        }

        /// <summary>
        /// Порядковый номер последней сохраненной точки
        /// </summary>
        public long IDLastPoint
        {
            get { return _keeperTag.IDLastPoint; }
            // This writes straight through to the KeeperTag, so the caller's tag object changes
            // too.
            set { _keeperTag.IDLastPoint = value; }
        }

        /// <summary>
        /// Порядковый номер последней сохраненной точки в таблице архива
        /// </summary>
        public long IDLastPointODB
        {
            get { return _keeperTag.IDLastPointODB; }
            set { _keeperTag.IDLastPointODB = value; }
        }

        /// <summary>
        /// Код параметра, указанного в тэге
        /// </summary>
        public String Code
        {
            get { return _keeperTag.Code; }
        }

        private readonly KeeperTag _keeperTag;
        /// <summary>
        /// Информация о теге WT
        /// </summary>
        public KeeperTag KeeperTagInfo
        {
            get { return _keeperTag; }
        }
        #endregion
    }

    /// <summary>
    /// Объект хранения атрибута точки
    /// </summary>
    public class AttributeInfo
    {
        #region Контруктор
        /// <summary>
        /// Инициализация объекта
        /// </summary>
        /// <param name="tagAttribute">Входное описание трэнд-атрибута</param>
        public AttributeInfo(Ralvatix.TDS.Tools.DataKeeper.KeeperTagAttribute tagAttribute)
        {
            // Only the ID and Type are copied. Value and AdditionalValue start as null until they
            // are set.
            _attributeID = tagAttribute.ID;
            _type = tagAttribute.Type;
        }
        #endregion

        #region Внутренний тип

        private int _attributeID;
        /// <summary>
        /// Порядковый номер атрибута в таблице
        /// </summary>
        public int AttributeID
        {
            get { return _attributeID; }
            set { _attributeID = value; }
        }

        private KeeperValueType _type;
        /// <summary>
        /// Тип значения. Разница в таблицах значения переменной.
        /// </summary>
        public KeeperValueType Type
        {
            get { return _type; }
            set { _type = value; }
        }

        private string _value;
        /// <summary>
        /// Значение переменной, записанной в таблицу
        /// </summary>
        public string Value
        {
            get { return _value; }
            set { _value = value; }
        }

        private string _additionalValue;
        /// <summary>
        /// Предыдущее значение переменной
        /// </summary>
        public string AdditionalValue
        {
            get { return _additionalValue; }
            set { _additionalValue = value; }
        }

        #endregion
    }

    /// <summary>
    /// Объект записи переменной в хранилище архива
    /// </summary>
    public class PointInfo
    {
        #region Контруктор

        /// <summary>
        /// Инициализация объекта
        /// </summary>
        /// <param name="ftTime">Время записи точки</param>
        /// <param name="ftCTDTime">Время записи точки с учетом символьного времени</param>
        /// <param name="nQuality">Качества точки</param>
        public PointInfo(DateTime ftTime, DateTime ftCTDTime, double nQuality)
        {
            _timeStamp = ftTime;
            _timeStampWT = ftCTDTime;
            _quality = nQuality;

            // Each point gets its own attribute list, which starts empty.
            _trendAttribute = new List<Data.AttributeInfo>();
        }

        #endregion

        #region Внутренний тип

        private readonly DateTime _timeStamp;
        /// <summary>
        /// Время записи точки
        /// </summary>
        public DateTime TimeStamp
        {
            get { return _timeStamp; }
        }

        private readonly DateTime _timeStampWT;
        /// <summary>
        ///  Время записи точки с учетом символьного времени
        /// </summary>
        public DateTime TimeStampWT
        {
            get { return _timeStampWT; }
        }

        private readonly double _quality;
        /// <summary>
        /// Качества переменной
        /// </summary>
        public double Quality
        {
            get { return _quality; }
        }

        private readonly List<Data.AttributeInfo> _trendAttribute;
        /// <summary>
        /// Информация об атрибутах точки
        /// </summary>
        public List<Data.AttributeInfo> TrendAttribute
        {
            get { return _trendAttribute; }
        }

        #endregion
    }
}
