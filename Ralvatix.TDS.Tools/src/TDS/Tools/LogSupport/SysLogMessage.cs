using System;
using System.Collections.Generic;
using System.Text;
using Ralvatix.TDS.Tools.Exceptions;
using Ralvatix.WT.Tools.BinaryLoadAndSave;


namespace Ralvatix.TDS.Tools.LogSupport
{
	/// <summary>
	/// Базовый класс сообщения системного журнала
	/// </summary>
	public abstract class SysLogMessage
	{
		/// <summary>
		/// Заголовок сообщения с стандартными параметрами
		/// </summary>
		protected SysLogMessageHeader _pHeader;
		/// <summary>
		/// Сохраняет специализированную часть сообщения 
		/// </summary>
		/// <param name="pSaver">Загрузчик из потока</param>
		protected abstract void SaveCustom(FastMemoryStream pSaver);
		/// <summary>
		/// Загружает специализированную часть сообщения 
		/// </summary>
		/// <param name="pLoader">Сохранитель в поток</param>
		protected abstract void LoadCustom(FastMemoryStream pLoader);
		/// <summary>
		/// Сериализует в строку специализированную часть сообщения 
		/// </summary>
		/// <param name="messageBuilder">Строжка с формируемым сообщением</param>
		protected abstract void ToStringCustom(StringBuilder messageBuilder);

		/// <summary>
		/// Заголовок сообщения с стандартными параметрами
		/// </summary>
		public SysLogMessageHeader Header
		{
			// Write-only: the header can be replaced whole, but callers read single fields through
			// TraceType, Gravity and Dict.
			set
			{
				_pHeader = value; 
			}
		}
		/// <summary>
		/// Словарь нестандартных параметров сообщения
		/// </summary>
		protected Dictionary<int, object> _pParams = new Dictionary<int, object>();

		/// <summary>
		/// Конструктор
		/// </summary>
		public SysLogMessage()
		{
			_pHeader = new SysLogMessageHeader();
			// Stored in UTC so that the header printout can convert it back to local time.
			_pHeader._ftTime = DateTime.Now.ToUniversalTime();
		}

		/// <summary>
		/// Добавляет нестандартный параметр в сообщение 
		/// </summary>
		/// <param name="paramName">Ключ параметра</param>
		/// <param name="paramValue">Значение параметра</param>
		/// <returns>Признак добавления</returns>
		public bool AddParameter(int paramName, object paramValue)
		{
			// A duplicate key is ignored and the first value is kept; the caller sees this only
			// through the false result.
			if (!_pParams.ContainsKey(paramName))
			{
				_pParams.Add(paramName, paramValue);
				return true;
			}
			return false;
		}

		/// <summary>
		/// По имени параметра получает его знвчение.
		/// Если параметр не найден выдает исключение NotFoundException
		/// </summary>
		/// <param name="paramName">Имя параметра</param>
		/// <returns>Значение параметра</returns>
		/// <exception cref="NotFoundException">Если параметр не найден</exception>
		public object GetParameter(int paramName)
		{
			if (!_pParams.ContainsKey(paramName))
				throw new NotFoundException(string.Format("Parameter name{0}", paramName));

			return _pParams[paramName];
		}

		/// <summary>
		/// Сохраняет сообщение в поток
		/// </summary>
		/// <param name="pSaver">Объект записи в поток</param>
		public void Dump(FastMemoryStream pSaver)
		{
			// Order is header, kind-specific data, parameter count, then key/value pairs; Restore
			// and RestoreData read in this same order, so all three change together.
			this._pHeader.Dump(pSaver);
			this.SaveCustom(pSaver);
			pSaver.Write(_pParams.Count);
			foreach (int key in _pParams.Keys)
			{
				pSaver.Write(key);
				// Values go out as their ToString text, so after Restore every parameter is a
				// string whatever type was added; a null value throws here.
				string value = _pParams[key].ToString();
				// если нестандартный параметр длиннее 10000 табл. символов - обрезаем его
				if (value.Length > 10000)
					value = value.Remove(9999);
				pSaver.Write(value);
			}
		}
		/// <summary>
		/// Загружает сообщение из потока
		/// </summary>
		/// <param name="pLoader">Объект загрузки из потока</param>
		public void Restore(FastMemoryStream pLoader)
		{
			this._pHeader.Restore(pLoader);
			this.LoadCustom(pLoader); 
			int len = pLoader.ReadInt32();
			// Clears old parameters first so a reused object does not throw on a duplicate key in
			// Add.
			this._pParams.Clear();
			for (int i = 0; i < len; i++)
			{
				int ketValue = pLoader.ReadInt32();
				object value = pLoader.ReadString();
				this._pParams.Add(ketValue, value);
			}
		}

		/// <summary>
		/// Загружает данные сообщения из потока. Заголовок читает другой объект
		/// </summary>
		/// <param name="pLoader">Объект загрузки из потока</param>
        public void RestoreData(FastMemoryStream pLoader)
        {
            // For a stream whose 40-byte header was already consumed elsewhere; the reader must
            // still pick the subclass whose LoadCustom matches.
            this.LoadCustom(pLoader);
            int len = pLoader.ReadInt32();
            this._pParams.Clear();
            for (int i = 0; i < len; i++)
            {
                int ketValue = pLoader.ReadInt32();
                object value = pLoader.ReadString();
                this._pParams.Add(ketValue, value);
            }
        }

		/// <summary>
		/// Сериализует сообщение в текст
		/// </summary>
		/// <returns>Текст сообщения</returns>
		public override string ToString()
		{
			StringBuilder messageBuilder = new StringBuilder();
			this._pHeader.ToString(messageBuilder);
			ToStringCustom(messageBuilder);
			if (_pParams.Count > 0)
			{
				messageBuilder.AppendLine("Параметры:");
				foreach (int key in _pParams.Keys)
				{
					messageBuilder.AppendLine(string.Format("Имя: {0} Зачение: {1}", key, _pParams[key]));
				}
			}
			return messageBuilder.ToString();
		}

		/// <summary>
		/// Возвращает и устанавливает тип трассировки
		/// </summary>
		public int TraceType
		{
			get { return _pHeader._nTraceType; }
			set { _pHeader._nTraceType = value; }
		}

		/// <summary>
		/// Возвращает и устанавливает уровень трассировки
		/// </summary>
		public LogGravity Gravity
		{
			get { return (LogGravity)_pHeader._nTraceLevel; }
			set { _pHeader._nTraceLevel = (int)value; }
		}

		/// <summary>
		/// Возвращает и устанавливает код типового сообщения
		/// </summary>
		public int Dict
		{
			get { return _pHeader._nDictionaryKey; }
			set { _pHeader._nDictionaryKey = value; }
		}
	}

	/// <summary>
	///  Сообщение журнала относящееся к проекту
	/// </summary>
	public class SysLogMessage_Project : SysLogMessage
	{
		/// <summary>
		/// Written and read as the only kind-specific data of a project message.
		/// </summary>
		private Guid _vProject;

		/// <summary>
		/// Конструктор
		/// </summary>
		public SysLogMessage_Project()
		{
			_vProject = Guid.Empty;
			_pHeader._nClass = EMessageClass.Project_kernel;
		}

		/// <summary>
		/// Конструктор
		/// </summary>
		/// <param name="vProject">Ид проекта</param>
		public SysLogMessage_Project(Guid vProject)
		{
			_vProject = vProject;
			_pHeader._nClass = EMessageClass.Project_kernel;
		}

		/// <summary>
		/// Сохраняет специализированную часть сообщения 
		/// </summary>
		/// <param name="pSaver">Загрузчик из потока</param>
		protected override void SaveCustom(FastMemoryStream pSaver)
		{
			pSaver.Write(_vProject);
		}

		/// <summary>
		/// Загружает специализированную часть сообщения 
		/// </summary>
		/// <param name="pLoader">Сохранитель в поток</param>
		protected override void LoadCustom(FastMemoryStream pLoader)
		{
			_vProject = pLoader.ReadGuid();
		}

		/// <summary>
		/// Сериализует в строку специализированную часть сообщения 
		/// </summary>
		/// <param name="messageBuilder">Строжка с формируемым сообщением</param>
		protected override void ToStringCustom(StringBuilder messageBuilder)
		{
			messageBuilder.AppendLine(string.Format("Проект: {0}", _vProject));
		}
	}

	/// <summary>
	///  Сообщение журнала относящееся к экземпляру компонента
	/// </summary>
	public class SysLogMessage_Component : SysLogMessage
	{
		private Guid _vProject;
		private Guid _vComponent;
		private Guid _vComponentType;
		private Guid _vObject;

		/// <summary>
		/// Конструктор
		/// </summary>
		public SysLogMessage_Component()
		{
			_pHeader._nClass = EMessageClass.Project_Component;
		}

		/// <summary>
		/// Конструктор
		/// </summary>
		public SysLogMessage_Component(Guid vProject, Guid vComponent, Guid vComponentType, Guid vObject)
			: this()
		{
			_vProject = vProject;
			_vComponent = vComponent;
			_vComponentType = vComponentType;
			_vObject = vObject;
		}

		/// <summary>
		/// Сохраняет специализированную часть сообщения 
		/// </summary>
		/// <param name="pSaver">Загрузчик из потока</param>
		protected override void SaveCustom(FastMemoryStream pSaver)
		{
			// These four ids must be read back in the same order by LoadCustom.
			pSaver.Write(_vProject);
			pSaver.Write(_vComponent);
			pSaver.Write(_vComponentType);
			pSaver.Write(_vObject);
		}

		/// <summary>
		/// Загружает специализированную часть сообщения 
		/// </summary>
		/// <param name="pLoader">Сохранитель в поток</param>
		protected override void LoadCustom(FastMemoryStream pLoader)
		{
			_vProject = pLoader.ReadGuid();
			_vComponent = pLoader.ReadGuid();
			_vComponentType = pLoader.ReadGuid();
			_vObject = pLoader.ReadGuid();
		}

		/// <summary>
		/// Сериализует в строку специализированную часть сообщения 
		/// </summary>
		/// <param name="messageBuilder">Строжка с формируемым сообщением</param>
		protected override void ToStringCustom(StringBuilder messageBuilder)
		{
			messageBuilder.AppendLine(string.Format("Проект: {0}", _vProject));
			messageBuilder.AppendLine(string.Format("Имя компонента: {0}", _vComponent));
			messageBuilder.AppendLine(string.Format("Тип компонента: {0}", _vComponentType));
			messageBuilder.AppendLine(string.Format("Имя объекта: {0}", _vObject));
		}
	}

	/// <summary>
	///  Сообщение журнала относящееся к серверу WideTrack
	/// </summary>
	public class SysLogMessage_WideTrack : SysLogMessage
	{
		/// <summary>
		/// Конструктор
		/// </summary>
		public SysLogMessage_WideTrack()
		{
			_pHeader._nClass = EMessageClass.WTServer_kernel;
		}

		/// <summary>
		/// Сохраняет специализированную часть сообщения 
		/// </summary>
		/// <param name="pSaver">Загрузчик из потока</param>
		protected override void SaveCustom(FastMemoryStream pSaver)
		{
		}

		/// <summary>
		/// Загружает специализированную часть сообщения 
		/// </summary>
		/// <param name="pLoader">Сохранитель в поток</param>
		protected override void LoadCustom(FastMemoryStream pLoader)
		{
		}

		/// <summary>
		/// Сериализует в строку специализированную часть сообщения 
		/// </summary>
		/// <param name="messageBuilder">Строжка с формируемым сообщением</param>
		protected override void ToStringCustom(StringBuilder messageBuilder)
		{
			messageBuilder.AppendLine(string.Format("Сервер WideTrcak"));
		}
	}

	/// <summary>
	///  Сообщение журнала относящееся к модулю сервера WideTrack
	/// </summary>
	public class SysLogMessage_Module : SysLogMessage
	{
		private Guid _vModule;

		/// <summary>
		/// Конструктор
		/// </summary>
		public SysLogMessage_Module()
		{
			_pHeader._nClass = EMessageClass.WTServer_Component;
		}

		/// <summary>
		/// Конструктор
		/// </summary>
		public SysLogMessage_Module(Guid vModule)
			: this()
		{
			this._vModule = vModule;
		}

		/// <summary>
		/// Сохраняет специализированную часть сообщения 
		/// </summary>
		/// <param name="pSaver">Загрузчик из потока</param>
		protected override void SaveCustom(FastMemoryStream pSaver)
		{
			pSaver.Write(_vModule);
		}

		/// <summary>
		/// Загружает специализированную часть сообщения 
		/// </summary>
		/// <param name="pLoader">Сохранитель в поток</param>
		protected override void LoadCustom(FastMemoryStream pLoader)
		{
			_vModule = pLoader.ReadGuid();
		}

		/// <summary>
		/// Сериализует в строку специализированную часть сообщения 
		/// </summary>
		/// <param name="messageBuilder">Строжка с формируемым сообщением</param>
		protected override void ToStringCustom(StringBuilder messageBuilder)
		{
			messageBuilder.AppendLine(string.Format("Модуль Cервера WideTrack: {0}", _vModule));
		}
	}
}
