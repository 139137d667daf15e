/*
 * Holds the keeper's storage settings together with the set of KeeperTag objects to store. The
 * settings are a connection string, a data provider, retry and inquiry intervals, an overflow
 * border, and storage version and settings text. Tags live in three structures that must change
 * together: _names keeps names in insertion order, _nameTags finds a tag by Name and
 * _inputNameTags finds it by InputName. SaveSettings writes the settings as attributes followed by
 * one element per tag with nested attribute elements, and LoadSettings reads that layout back and
 * passes every tag through the indexer. Static helpers convert values to and from
 * invariant-culture strings.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using Ralvatix.Tools.Utilities;
using Ralvatix.TDS.Tools.Exceptions;
using Ralvatix.WT.Tools;

namespace Ralvatix.TDS.Tools.DataKeeper
{
	/// <summary>
	/// Класс для для хранения данных необходимых для настройки сохранения данных
	/// </summary>
	public class KeepersData : ICloneable
	{
		/// <summary>
		/// Interval bounds are in milliseconds; the interval setters throw outside 100..3600000.
		/// </summary>
		public static readonly int minIntervalValue = 100;
		public static readonly int maxIntervalValue = 3600000; //Это 1 час.
		/// <summary>
		/// Overflow border bounds; the setter does not throw for values outside them but falls back
		/// to the minimum.
		/// </summary>
		public static readonly int minOverflowBorder = 10;
		public static readonly int defaultOverflowBorder = 100;
		public static readonly int maxOverflowBorder = 10000;
		/// <summary>
		/// Has no initializer, so its value is 0.
		/// </summary>
		public static readonly int minKeepingDepth;
		public static readonly int maxKeepingDepth = 1488; //Это 2 месяца с точностью до 1 дней.

		private string _connectionString = String.Empty;
		private string _dataProvider = String.Empty;
		/// <summary>
		/// Интервал времени по истечению которого проверяется соединение с СУБД в миллисекундах.
		/// </summary>
		private int _retryConnectionInterval = minIntervalValue;
		/// <summary>
		/// Интервал времени по истечению которого проверяется работоспособность драйвера БД в миллисекундах.
		/// </summary>
		private int _retryOperationExecutingInterval = minIntervalValue;
		private int _inputsInquiryInterval = minIntervalValue;
		private int _overflowBorder = defaultOverflowBorder;
		private string _storageVersionNumber;
		private string _storageSettings;
		/// <summary>
		/// Every add or remove must update _names, _nameTags and _inputNameTags together. TagsCount
		/// reads _nameTags, Clone walks _names and GetTagByInputName reads _inputNameTags.
		/// </summary>
		private readonly Dictionary<string, KeeperTag> _nameTags;
		private readonly Dictionary<string, KeeperTag> _inputNameTags;
		private readonly List<string> _names;

		#region resourses
		/// <summary>
		/// Строка подключения.
		/// </summary>
		public string ConnectionString
		{
			get
			{
				return _connectionString;
			}
		    set
		    {
                // Null is ignored, so a constructor given null keeps String.Empty.
                if (value != null && !value.Equals(this._connectionString))
		        {
		            this._connectionString = value;
		        }

		    }
		}

		/// <summary>
		/// Провайдер доступа к данным.
		/// </summary>
		public string DataProvider
		{
			get
			{
				return _dataProvider;
			}
            set
            {
                if (value != null && !value.Equals(this._dataProvider))
                {
                    this._dataProvider = value;
                }

            }
        }

		/// <summary>
		/// Интервал времени по истечению которого проверяется соединение с СУБД в миллисекундах.
		/// </summary>
		public int RetryConnectionInterval
		{
			get
			{
				return _retryConnectionInterval;
			}
			set
			{
				// For example, 50 or 3600001 throws ArgumentOutOfRangeException, while 100 and
				// 3600000 are accepted.
				if (minIntervalValue <= value && value <= maxIntervalValue)
				{
					if (value != _retryConnectionInterval)
					{
						_retryConnectionInterval = value;
					}
				}
				else
				{
					throw new ArgumentOutOfRangeException("RetryConnectionInterval", String.Format(Strings.IntervalRangeError, minIntervalValue, maxIntervalValue));
				}
			}
		}

		/// <summary>
		/// Интервал времени по истечению которого проверяется работоспособность драйвера БД в миллисекундах.
		/// </summary>
		public int RetryOperationExecutingInterval
		{
			get
			{
				return _retryOperationExecutingInterval;
			}
			set
			{
				if (minIntervalValue <= value && value <= maxIntervalValue)
				{
					if (value != _retryOperationExecutingInterval)
					{
						_retryOperationExecutingInterval = value;
					}
				}
				else
				{
					throw new ArgumentOutOfRangeException("RetryOperationExecutingInterval", String.Format(Strings.IntervalRangeError, minIntervalValue, maxIntervalValue));
				}
			}
		}

		public int InputsInquiryInterval
		{
			get
			{
				return _inputsInquiryInterval;
			}
			set
			{
				if (minIntervalValue <= value && value <= maxIntervalValue)
				{
					if (value != _inputsInquiryInterval)
						_inputsInquiryInterval = value;
				}
				else
					throw new ArgumentOutOfRangeException("InputsInquiryInterval", String.Format(Strings.IntervalRangeError, minIntervalValue, maxIntervalValue));
			}
		}

		public int OverflowBorder
		{
			get
			{
				return _overflowBorder;
			}
			set
			{
				// Out-of-range values are replaced by the minimum rather than by the nearer bound,
				// so 5 and 20000 both store 10.
				if (minOverflowBorder <= value && value <= maxOverflowBorder)
				{
					if (value != _overflowBorder)
						_overflowBorder = value;
				}
				else
					_overflowBorder = minOverflowBorder;
			}
		}

		public string StorageSettings
		{
			get
			{
				return _storageSettings;
			}
            set
            {
                // Null or empty is ignored, so the field stays null until a non-empty value is
                // set, and SaveSettings then passes that null to the saver.
                if (!String.IsNullOrEmpty(value))
                {
                    this._storageSettings = value;
                }
            }
		}

		public string StorageVersionNumber
		{
			get
			{
				return _storageVersionNumber;
			}
            set
            {
                if (!String.IsNullOrEmpty(value))
                {
                    this._storageVersionNumber = value;
                }
            }
		}

		public int TagsCount
		{
			get { return _nameTags.Count; }
		}

		/// <summary>
		/// Unknown names throw NotFoundException, unlike GetTagByInputName, which returns null.
		/// </summary>
		public KeeperTag this[string name]
		{
			get
			{
				Constraints.CheckNotNullOrEmpty(name, "name");
				if (!_nameTags.ContainsKey(name))
				{
					throw new NotFoundException();
				}
				return _nameTags[name];
			}
			// An existing key replaces the entry, and the old InputName mapping of the replaced tag
			// is removed. New entries are indexed by value.Name, not by the indexer
			// key, and a duplicate InputName makes Add throw.
			set
			{
				Constraints.CheckNotNullOrEmpty(name, "name");
				Constraints.CheckNotNull(value, "value");
				if (_nameTags.ContainsKey(name))
				{
					KeeperTag oldTag = _nameTags[name];
					KeeperTag mappedTag;
					if (_inputNameTags.TryGetValue(oldTag.InputName, out mappedTag) && mappedTag == oldTag)
						_inputNameTags.Remove(oldTag.InputName);
					_nameTags[name] = value;
					_inputNameTags[value.InputName] = value;
				}
				else
				{
					// Appending value.Name to _names keeps TagNames in insertion order.
					_names.Add(value.Name);
					_nameTags.Add(value.Name, value);
					_inputNameTags.Add(value.InputName, value);
				}
			}
		}

		/// <summary>
		/// Returns the stored list itself; Clone walks it to decide which tags to copy.
		/// </summary>
		public List<string> TagNames
		{
			get
			{
				return _names;
			}
		}
		#endregion


		public KeepersData()
			: this(String.Empty)
		{

		}

		public KeepersData(string connectionString)
		{
			ConnectionString = connectionString;
			_names = new List<string>();
			_nameTags = new Dictionary<string, KeeperTag>();
			_inputNameTags = new Dictionary<string, KeeperTag>();
		}

		/// <summary>
		/// Сохранение данных в XML файл.
		/// </summary>
		/// <param name="settingsSaver">Объект для сохранения данных</param>
		public void SaveSettings(IDataSaver settingsSaver)
		{
			// These settings are attributes of the element the caller has open, and the tag
			// elements follow as its children.
			settingsSaver.WriteAttribute((int) Attribute.DataProvider, DataProvider);
			settingsSaver.WriteAttribute((int) Attribute.ConnectionString, ConnectionString);
			settingsSaver.WriteAttribute((int) Attribute.RetryConnectionInterval, RetryConnectionInterval);
			settingsSaver.WriteAttribute((int) Attribute.RetryOperationExecutingInterval, RetryOperationExecutingInterval);
			settingsSaver.WriteAttribute((int) Attribute.OverflowBorder, OverflowBorder);
			settingsSaver.WriteAttribute((int) Attribute.InputsInquiryInterval, InputsInquiryInterval);
			settingsSaver.WriteAttribute((int) Attribute.StorageVersionNumber, StorageVersionNumber);
			settingsSaver.WriteAttribute((int) Attribute.StorageSettings, StorageSettings);

			// Tags are written in the enumeration order of _nameTags, not in the insertion order
			// kept in _names.
			foreach (var name in _nameTags.Keys)
			{
				settingsSaver.WriteStartElement((int) Tag.KeeperTag);
				settingsSaver.WriteAttribute((int) Attribute.ID, _nameTags[name].ID);
				settingsSaver.WriteAttribute((int) Attribute.Name, _nameTags[name].Name);
				settingsSaver.WriteAttribute((int) Attribute.InputName, _nameTags[name].InputName);
				settingsSaver.WriteAttribute((int) Attribute.Code, _nameTags[name].Code);
				settingsSaver.WriteAttribute((int) Attribute.DataType, _nameTags[name].DataTypeGUID);
				settingsSaver.WriteAttribute((int) Attribute.IsSaveTag, _nameTags[name].IsSave);


				// Each tag element holds its attribute elements, indexed 0 to AttributesCount-1.
				// Type is written as its integer value, and LoadSettings casts it back.
				for (int i = 0; i < _nameTags[name].AttributesCount; i++)
				{
					settingsSaver.WriteStartElement((int) Tag.KeeperTagAttribute);
					settingsSaver.WriteAttribute((int) Attribute.ID, _nameTags[name][i].ID);
					settingsSaver.WriteAttribute((int) Attribute.Name, _nameTags[name][i].Name);
					settingsSaver.WriteAttribute((int) Attribute.Type, (int) _nameTags[name][i].Type);
					settingsSaver.WriteAttribute((int) Attribute.OrderNumber, _nameTags[name][i].OrderNumber);
					settingsSaver.WriteAttribute((int) Attribute.IsSave, _nameTags[name][i].IsSave);
					settingsSaver.WriteAttribute((int) Attribute.IsTrend, _nameTags[name][i].IsTrend);
					settingsSaver.WriteEndElement();
				}
				settingsSaver.WriteEndElement();
			}
		}

		/// <summary>
		/// Загрузка данных из XML файла.
		/// </summary>
		/// <param name="iDataLoadTag">Объект для загрузки данных</param>
		public void LoadSettings(IDataLoadTag iDataLoadTag)
		{
			string str;
			int temp;
			Guid guid;
			bool boolean;

			#region KeepersData

			// Each setting is required, and a missing one throws NotFoundException carrying the
			// attribute's numeric code as text. Values then pass through the property setters, so
			// an out-of-range interval throws ArgumentOutOfRangeException and an out-of-range
			// overflow border becomes 10.
			if (!iDataLoadTag.GetAttribute((int) Attribute.ConnectionString, out str))
				throw new NotFoundException(((int) Attribute.ConnectionString).ToString());
			ConnectionString = str;

			if (!iDataLoadTag.GetAttribute((int) Attribute.DataProvider, out str))
				throw new NotFoundException(((int) Attribute.DataProvider).ToString());
			DataProvider = str;

			if (!iDataLoadTag.GetAttribute((int) Attribute.RetryConnectionInterval, out temp))
				throw new NotFoundException(((int) Attribute.RetryConnectionInterval).ToString());
			RetryConnectionInterval = temp;

			if (!iDataLoadTag.GetAttribute((int) Attribute.RetryOperationExecutingInterval, out temp))
				throw new NotFoundException(((int) Attribute.RetryOperationExecutingInterval).ToString());
			RetryOperationExecutingInterval = temp;

			if (!iDataLoadTag.GetAttribute((int) Attribute.InputsInquiryInterval, out temp))
				throw new NotFoundException(((int) Attribute.InputsInquiryInterval).ToString());
			InputsInquiryInterval = temp;

			if (!iDataLoadTag.GetAttribute((int) Attribute.OverflowBorder, out temp))
				throw new NotFoundException(((int) Attribute.OverflowBorder).ToString());
			OverflowBorder = temp;

			if (!iDataLoadTag.GetAttribute((int) Attribute.StorageVersionNumber, out str))
				throw new NotFoundException(((int) Attribute.StorageVersionNumber).ToString());
			StorageVersionNumber = str;

			if (!iDataLoadTag.GetAttribute((int) Attribute.StorageSettings, out str))
				throw new NotFoundException(((int) Attribute.StorageSettings).ToString());
			StorageSettings = str;

						#endregion

						#region KeeperTag

			
			// Tags already held are not cleared first. A loaded tag whose Name is already present
			// replaces the stored one through the indexer; any other tag is added.
			foreach (IDataLoadTag loadTag in iDataLoadTag.Tags)
			{
				KeeperTag tag = new KeeperTag();
				// Tag fields are also required; a missing one throws NotFoundException with a
				// short label instead of a numeric code.
				if (!loadTag.GetAttribute((int) Attribute.ID, out temp))
					throw new NotFoundException("Tag ID");
				tag.ID = temp;

				if (!loadTag.GetAttribute((int) Attribute.Name, out str))
					throw new NotFoundException("Tag name");
				tag.Name = str;

				if (!loadTag.GetAttribute((int) Attribute.InputName, out str))
					throw new NotFoundException("Tag input name");
				tag.InputName = str;

				if (!loadTag.GetAttribute((int) Attribute.Code, out str))
					throw new NotFoundException("Tag code");
				tag.Code = str;

				if (!loadTag.GetAttribute((int) Attribute.DataType, out guid))
					throw new NotFoundException("Tag data type id");
				tag.DataTypeGUID = guid;

				if (!loadTag.GetAttribute((int) Attribute.IsSaveTag, out boolean))
					throw new NotFoundException("Tag is save");
				tag.IsSave = boolean;

#endregion

								#region KeeperTagAttribute

				
				foreach (IDataLoadTag innerLoadTag in loadTag.Tags)
				{
					// Each child element of a tag element becomes one KeeperTagAttribute built
					// through its filtering setters, so a negative ID or order number keeps the
					// default of 0.
					KeeperTagAttribute attribute = new KeeperTagAttribute();

					if (!innerLoadTag.GetAttribute((int) Attribute.ID, out temp))
						throw new NotFoundException("Attribute id");
					attribute.ID = temp;

					if (!innerLoadTag.GetAttribute((int) Attribute.Name, out str))
						throw new NotFoundException("Attribute name");
					attribute.Name = str;

					if (!innerLoadTag.GetAttribute((int) Attribute.Type, out temp))
						throw new NotFoundException("Attribute type");
					attribute.Type = (KeeperValueType) temp;

					if (!innerLoadTag.GetAttribute((int) Attribute.OrderNumber, out temp))
						throw new NotFoundException("Attribute OrderNumber");
					attribute.OrderNumber = temp;

					if (!innerLoadTag.GetAttribute((int) Attribute.IsSave, out boolean))
						throw new NotFoundException("Attribute is save");
					attribute.IsSave = boolean;

					if (!innerLoadTag.GetAttribute((int) Attribute.IsTrend, out boolean))
						throw new NotFoundException("Attribute is save");
					attribute.IsTrend = boolean;


					// The out flag from AddAttribute is written into boolean and is not examined.
					tag.AddAttribute(attribute, out boolean);
				}

#endregion
				this[tag.Name] = tag;
			}
		}

		public void AddTag(KeeperTag tag)
		{
			// Checked here because the indexer would otherwise replace an existing entry without
			// complaint.
			if (this._nameTags.ContainsKey(tag.Name))
				throw new AlreadyExistException(tag.Name);

			this[tag.Name] = tag;
		}

		public void RemoveTag(KeeperTag tag)
		{
			// The keys come from the argument, so its InputName must match the stored tag's
			// InputName for the input-name entry to be removed.
			if (this._nameTags.ContainsKey(tag.Name))
			{
				this._names.Remove(tag.Name);
				this._inputNameTags.Remove(tag.InputName);
				this._nameTags.Remove(tag.Name);
			}
		}

		public void RemoveTagByInputName(string inputName)
		{
			if (this._inputNameTags.ContainsKey(inputName))
			{
				// The name is looked up through _inputNameTags before that entry is removed, which
				// is why the input-name removal comes last.
				this._names.Remove(this._inputNameTags[inputName].Name);
				this._nameTags.Remove(this._inputNameTags[inputName].Name);
				this._inputNameTags.Remove(inputName);
			}
		}

		public void RemoveAllTags()
		{
			// All three structures are cleared together so they stay consistent.
			_names.Clear();
			_nameTags.Clear();
			_inputNameTags.Clear();
		}

		public KeeperTag GetTagByInputName(string inputName)
		{
			// Returns null for an unknown input name instead of throwing.
			Constraints.CheckNotNull(inputName, "inputName");
			if (this._inputNameTags.ContainsKey(inputName))
				return this._inputNameTags[inputName];
			else
				return null;
		}

		/// <summary>
		/// Truncates to 255 characters first and then doubles each single quote, so the result can
		/// be longer than 255: a 255-character string with three quotes comes back with 258
		/// characters. The ref parameter also receives the new value, and a null string throws at
		/// the Length check.
		/// </summary>
		public static string StringToString(ref string str)
		{
			if (str.Length > 255)
				str = str.Substring(0, 255);
			str = str.Replace("'", "''");
			return str;
		}

		public static string BooleanToString(bool boolean)
		{
			// false maps to "0" and true maps to "-1".
			if (!boolean)
				return "0";
			else
				return "-1";
		}

		public static string ConvertInt32toStringByInvariantCulture(int value)
		{
			return value.ToString(CultureInfo.InvariantCulture);
		}

		/// <summary>
		/// The invariant culture keeps the text independent of the thread's culture, so 1.5 becomes
		/// "1.5" even where the local decimal separator is a comma.
		/// </summary>
		public static string ConvertDouble2StringByInvariantCulture(double value)
		{
			return value.ToString(CultureInfo.InvariantCulture);

		}

		public static string ConvertDateTime2StringByInvariantCulture(DateTime value)
		{
			return value.ToString(CultureInfo.InvariantCulture);
		}

		/// <summary>
		/// bool.ToString gives "True" or "False", the form that ConvertString2Booolean reads back.
		/// </summary>
		public static string ConvertBoolean2StringByInvariantCulture(bool value)
		{
			return value.ToString(CultureInfo.InvariantCulture);
		}

		/// <summary>
		/// Null returns the default, while empty or malformed text makes Parse throw, so only a
		/// missing value falls back.
		/// </summary>
		public static int ConvertString2Int32ByInvariantCulture(string value, int defaultValue)
		{
			return value == null ? defaultValue : Int32.Parse(value, CultureInfo.InvariantCulture);
		}

		public static double ConvertString2DoubleByInvariantCulture(string value, double defaultValue)
		{
			return value == null ? defaultValue : Double.Parse(value, CultureInfo.InvariantCulture);
		}

		public static DateTime ConvertString2DateTimeByInvariantCulture(string value, DateTime defaultValue)
		{
			return value == null ? defaultValue : DateTime.Parse(value, CultureInfo.InvariantCulture);
		}

		/// <summary>
		/// Boolean.Parse accepts only true or false text in any letter case, so the "0" and "-1"
		/// form from BooleanToString is rejected here.
		/// </summary>
		public static bool ConvertString2Booolean(string value, bool defaultValue)
		{
			return value == null ? defaultValue : Boolean.Parse(value);
		}

		public object Clone()
		{
			KeepersData clone = new KeepersData();

			#region resourses
			// Settings go through the clone's setters, which accept them because the same values
			// already passed those setters on this instance.
			clone.DataProvider = DataProvider;
			clone.ConnectionString = ConnectionString;
			clone.StorageVersionNumber = StorageVersionNumber;
			clone.StorageSettings = StorageSettings;
			clone.OverflowBorder = OverflowBorder;
			clone.RetryConnectionInterval = RetryConnectionInterval;
			clone.RetryOperationExecutingInterval = RetryOperationExecutingInterval;
			clone.InputsInquiryInterval = InputsInquiryInterval;
			#endregion

			#region keeperTags

			// Tags are copied in TagNames order through AddTag, each one as the object returned by
			// KeeperTag.Clone.
			foreach (string tag in TagNames)
				clone.AddTag((KeeperTag) this[tag].Clone());
			#endregion

			return clone;
		}
	}
}
