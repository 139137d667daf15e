using Ralvatix.Tools.CustomSerialize;
using Ralvatix.Tools.Logging;
using Ralvatix.Tools.Resources;
using Ralvatix.Tools.Security;
using Ralvatix.Tools.Utilities;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.Windows.Forms;

namespace Ralvatix.Tools.HostFramework
{
	/// <summary>
	/// Информация о регистрации приложения.
	/// </summary>
	public sealed class RegistrationInformation : ICloneable,
		ICustomSerializable
	{
		#region Блок полей и свойст

		/// <summary>
		/// Версия формата сериализации.
		/// </summary>
		private const int Version = 1;

		/// <summary>
		/// Информация о регистрации.
		/// </summary>
		private string m_registrationInfo;

		/// <summary>
		/// Регистрационный ключ.
		/// </summary>
		private string m_registrationKey;

		/// <summary>
		/// Признак пробной версии.
		/// </summary>
		private bool m_isTrial;

		/// <summary>
		/// Общий срок пробной версии.
		/// </summary>
		private long m_trialTotal;

		/// <summary>
		/// Остаток срока пробной версии.
		/// </summary>
		private long m_trialLeft;

		/// <summary>
		/// Идентификатор оборудования.
		/// </summary>
		private string m_hardwareID;

		/// <summary>
		/// Признак защиты.
		/// </summary>
		private bool m_isProtect;

		/// <summary>
		/// Name/value pairs from the registration string. Keys are stored lowercased, values as
		/// written.
		/// </summary>
		private readonly Dictionary<string, string> m_registrationData =
			new Dictionary<string, string>();

		/// <summary>
		/// Наименование лицензии.
		/// </summary>
		private string m_name = string.Empty;

		/// <summary>
		/// Тип лицензии.
		/// </summary>
		private string m_license = string.Empty;

		/// <summary>
		/// Дата окончания регистрации приложения.
		/// </summary>
		private DateTime m_temporaryLicenseLastData = DateTime.MinValue;

		/// <summary>
		/// Возвращает наименование лицензии.
		/// </summary>
		public string Name
		{
			get { return m_name; }
		}

		/// <summary>
		/// Возвращает тип лицензии.
		/// </summary>
		public string License
		{
			get { return m_license; }
		}

		/// <summary>
		/// Возвращает дату окончания регистрации приложения.
		/// </summary>
		public DateTime LicenseDate
		{
			get { return m_temporaryLicenseLastData; }
		}

		/// <summary>
		/// Возвращает регистрационный ключ.
		/// </summary>
		public string RegKey
		{
			get { return m_registrationKey; }
		}

		/// <summary>
		/// Признак пробной версии.
		/// </summary>
		public bool IsTrial
		{
			get { return m_isTrial; }
		}

		/// <summary>
		/// Возвращает общий срок пробной версии.
		/// </summary>
		public long TrialTotal
		{
			get { return m_trialTotal; }
		}

		/// <summary>
		/// Возвращает остаток срока пробной версии.
		/// </summary>
		public long TrialLeft
		{
			get { return m_trialLeft; }
		}

		/// <summary>
		/// Возвращает количество дней до завершения работы.
		/// </summary>
		public long DaysToExit
		{
			get { return ApplicationHost.LicenseTimer.DaysToExit; }
		}

		/// <summary>
		/// Возвращает идентификатор оборудования.
		/// </summary>
		public string HardwareID
		{
			get { return m_hardwareID; }
		}

		/// <summary>
		/// Возвращает номер ключа.
		/// </summary>
		public string KeyNumber
		{
			get { return Value("keynumber"); }
		}

		/// <summary>
		/// Признак защиты.
		/// </summary>
		public bool IsProtect
		{
			get { return m_isProtect; }
		}

		/// <summary>
		/// Возвращает дату окончания временной лицензии.
		/// </summary>
		public DateTime TemporaryLicenseLastData
		{
			get { return m_temporaryLicenseLastData; }
		}

		/// <summary>
		/// Возвращает информацию о регистрации.
		/// </summary>
		public string RegistrationInfo
		{
			get { return m_registrationInfo; }
		}

		/// <summary>
		/// Возвращает тип ключа.
		/// </summary>
		public string KeyType
		{
			get { return Value("keytype"); }
		}

		/// <summary>
		/// Признак аппаратного ключа.
		/// </summary>
		public bool IsHardwareKeyType
		{
			// Compares the raw value case-sensitively, so only lowercase "hardware" counts.
			get { return KeyType == "hardware"; }
		}
		#endregion

		#region Конструкторы

		internal RegistrationInformation(ICustomDeserializer deserializer)
		{
			Deserialize(deserializer);
		}

		/// <summary>
		/// Only stores the fields. The pairs and the derived name, licence type and date stay empty
		/// until Init runs.
		/// </summary>
		internal RegistrationInformation(
			string registrationInfo,
			string registrationKey,
			bool isTrial,
			long trialTotal,
			long trialLeft,
			string hardwareID,
			bool isProtect)
		{
			m_registrationInfo = registrationInfo;
			m_registrationKey = registrationKey;
			m_isTrial = isTrial;
			m_trialTotal = trialTotal;
			m_trialLeft = trialLeft;
			m_hardwareID = hardwareID;
			m_isProtect = isProtect;
		}
		#endregion

		#region Методы

		/// <summary>
		/// Загружает информацию о регистрации с помощью десериализатора.
		/// </summary>
		public static object Load(ICustomDeserializer deserializer)
		{
			return new RegistrationInformation(deserializer);
		}

		/// <summary>
		/// Возвращает значение параметра регистрации по ключу.
		/// </summary>
		public string Value(string key)
		{
			// Lookup ignores case because names were stored lowercased. An absent key gives null,
			// and a null key throws.
			string result;
			m_registrationData.TryGetValue(key.ToLower(), out result);
			return result;
		}

		/// <summary>
		/// Записывает объект с помощью сериализатора. 
		/// </summary>
		/// <param name="serializer">
		/// Cериализатор.
		/// </param>
		public void Serialize(ICustomSerializer serializer)
		{
			Constraints.CheckNotNull(serializer, "serializer");

			// Field order and the version number must match Deserialize exactly, or previously
			// stored data can no longer be read.
			serializer.Write(Version);
			serializer.Write(IsTrial);
			serializer.Write(TrialTotal);
			serializer.Write(TrialLeft);
			serializer.Write(IsProtect);
			CustomSerializerHelper.WriteStrings(serializer,
				new string[] {
	      RegistrationInfo,
	      RegKey,
	      HardwareID});
		}

		/// <summary>
		/// Загружает объект с помощью сериализатора.
		/// </summary>
		public void Deserialize(ICustomDeserializer deserializer)
		{
			Constraints.CheckNotNull(deserializer, "deserializer");

			// A mismatched version is rejected before any field is read.
			int version = deserializer.ReadInt32();
			Constraints.CheckVersion(version, Version);
			m_isTrial = deserializer.ReadBoolean();
			m_trialTotal = deserializer.ReadInt64();
			m_trialLeft = deserializer.ReadInt64();
			m_isProtect = deserializer.ReadBoolean();
			List<string> strings = new List<string>(
				CustomSerializerHelper.ReadStrings(deserializer));
			// Expects at least three strings, in the order Serialize writes them.
			m_registrationInfo = strings[0];
			m_registrationKey = strings[1];
			m_hardwareID = strings[2];

			// Derived values are not stored, so they are rebuilt by reparsing the registration
			// string. A bad string makes deserialization throw.
			Init();
		}

		/// <summary>
		/// Создает копию объекта.
		/// </summary>
		public object Clone()
		{
			// The copy's derived values are rebuilt from its own registration string.
			RegistrationInformation result = (RegistrationInformation)MemberwiseClone();
			result.Init();
			return result;
		}
		#endregion

		#region Служебные методы

		private void ParseRegInfo(string regInfo)
		{
			// Holding Shift and Ctrl while parsing shows the raw registration string.
			if (Control.ModifierKeys == (Keys.Shift | Keys.Control))
			{
				MessageBox.Show(regInfo, HostConfiguration.Instance.Name);
			}
			try
			{
				if (string.IsNullOrEmpty(regInfo))
				{
					throw new ApplicationException(Strings.InvalidRegistrationInformation);
				}

				Clear();
				// Format is comma-separated "name=value" pairs, e.g.
				// "Name=X,KeyType=hardware,KeyNumber=7". Items without exactly one "=" are
				// skipped, so values cannot contain "," or "=". A repeated name makes Add throw,
				// which clears the state below.
				string[] splitData = regInfo.Split(new char[] { ',' });
				foreach (string pair in splitData)
				{
					string[] nameValue = pair.Split(new char[] { '=' });
					if (nameValue.Length == 2)
					{
						string name = nameValue[0].Trim().ToLower();
						string value = nameValue[1].Trim();
						m_registrationData.Add(name, value);
					}
				}
				m_name = Value("name");
				// The licence type comes from this date, not from a "license" pair. No valid date
				// means permanent.
				m_temporaryLicenseLastData = ParseTemporaryLicenseLastData(Value("licensedata"));

				m_license = m_temporaryLicenseLastData == DateTime.MinValue ? Strings.LicensePermanent : Strings.LicenseImpermanent;
				if (string.IsNullOrEmpty(m_name)
					|| string.IsNullOrEmpty(m_license)
					)
				{
					throw new ApplicationException(Strings.InvalidRegistrationInformation);
				}

				if (IsHardwareKeyType)
				{
					int keyNumber;
					// A hardware key needs a nonzero integer key number. A missing or non-numeric
					// one fails the parse.
					if (!int.TryParse(KeyNumber, out keyNumber) || keyNumber == 0)
					{
						throw new ApplicationException(Strings.InvalidRegistrationInformation);
					}
				}
			}
			catch
			{
				// Leaves no half-parsed data behind. The registration key is emptied as well.
				Clear();
				throw;
			}
		}

		/// <summary>
		/// Пытается анализировать дату.
		/// </summary>
		private static DateTime ParseTemporaryLicenseLastData(string value)
		{
			// Reads dot-separated parts from the end: the last is the year, the one before it the
			// month, the one before that the day. A missing month or day defaults to 1, and extra
			// leading parts are ignored. So "a.b.c" gives day a, month b, year c.
			if (string.IsNullOrEmpty(value))
				return DateTime.MinValue;

			string[] data = value.Split(new char[] { '.' });
			if (data.Length == 0)
				return DateTime.MinValue;

			int day = 1;
			int month = 1;
			int year;
			if (!int.TryParse(data[data.Length - 1].Trim(), out year))
				return DateTime.MinValue;

			if (data.Length > 1)
			{
				if (!int.TryParse(data[data.Length - 2].Trim(), out month))
					return DateTime.MinValue;
			}

			if (data.Length > 2)
			{
				if (!int.TryParse(data[data.Length - 3].Trim(), out day))
					return DateTime.MinValue;
			}

			// A zero day or month means no date. Other out-of-range parts make the DateTime
			// constructor throw, which is also turned into MinValue below.
			if (month == 0 || day == 0)
				return DateTime.MinValue;

			// Two-digit years are expanded by the current culture's calendar window, so the result
			// depends on the user's regional settings.
			if (year < 100)
			{
				Calendar cal = CultureInfo.CurrentCulture.Calendar;
				year = cal.ToFourDigitYear(year);
			}

			try
			{
				return new DateTime(year, month, day, 0, 0, 0, DateTimeKind.Local);
			}
			catch (Exception ex)
			{
				Log.System.TraceData(TraceEventType.Verbose, 0, ex.ToString());
				return DateTime.MinValue;
			}
		}

		/// <summary>
		/// Инициализирует объект.
		/// </summary>
		internal void Init()
		{
			try
			{
				if (!string.IsNullOrEmpty(RegistrationInfo))
				{
					ParseRegInfo(RegistrationInfo);
				}
				else
				{
					// With no registration string a trial string is built instead. Name and
					// License get the trial text, plus one pair per licensed component with its
					// demo maximum.
					string regInfo =
						string.Format("Name={0},License={1}", Strings.TrialVersion, Strings.TrialVersion);
					foreach (LicenseBase licenseInfo in LicenseManager.Licenses)
					{
						regInfo += string.Format(",{0}={1}", licenseInfo.ComponentName, licenseInfo.MaximumInDemo);
					}
					ParseRegInfo(regInfo);
				}
			}
			catch (Exception ex)
			{
				// Any failure surfaces as ErrorInvalidKey. The raw registration string is the
				// inner exception's message, with the original cause beneath it.
				throw new Exception(Strings.ErrorInvalidKey, new Exception(RegistrationInfo, ex));
			}
		}

		/// <summary>
		/// Очищает внутренние состояния объекта.
		/// </summary>
		private void Clear()
		{
			// Trial counters, flags, hardware ID and RegistrationInfo are left as they are.
			m_registrationData.Clear();
			m_registrationKey = string.Empty;
			m_name = string.Empty;
			m_license = string.Empty;
			m_temporaryLicenseLastData = DateTime.MinValue;
		}
		#endregion
	}
}
