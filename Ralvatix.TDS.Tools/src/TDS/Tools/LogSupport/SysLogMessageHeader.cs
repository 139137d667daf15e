namespace Ralvatix.TDS.Tools.LogSupport
{
	/// <summary>
	/// Хранит в себе общую часть информацию о любой записи в системном журнале.
	/// </summary>
    [System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Explicit)]
    public struct SysLogMessageHeader
    {
		/// <summary>
		/// Дата и время регистрации события
		/// </summary>
        [System.Runtime.InteropServices.FieldOffset(0)]
        public System.DateTime _ftTime;
		/// <summary>
		/// Класс сообшения 
		/// </summary>
        [System.Runtime.InteropServices.FieldOffset(8)]
        public EMessageClass _nClass;
		/// <summary>
		/// Тип канала трассировки
		/// </summary>
        [System.Runtime.InteropServices.FieldOffset(12)]
        public int _nTraceType;
		/// <summary>
		/// Уровень трассировки
		/// </summary>
        [System.Runtime.InteropServices.FieldOffset(16)]
        public int _nTraceLevel;
		/// <summary>
		/// Код типового сообщения из словаря
		/// </summary>
        [System.Runtime.InteropServices.FieldOffset(20)]
        public int _nDictionaryKey;
		/// <summary>
		/// Ид пользователя, брупировавшего событие
		/// </summary>
        [System.Runtime.InteropServices.FieldOffset(24)]
        public System.Guid _vUser;
		/// <summary>
		/// Фикция для выравнивания
		/// </summary>
        [System.Runtime.InteropServices.FieldOffset(0)]
        private long _nFill1;
		/// <summary>
		/// Фикция для выравнивания
		/// </summary>
        [System.Runtime.InteropServices.FieldOffset(8)]
        private long _nFill2;
		/// <summary>
		/// Фикция для выравнивания
		/// </summary>
        [System.Runtime.InteropServices.FieldOffset(16)]
        private long _nFill3;
		/// <summary>
		/// Фикция для выравнивания
		/// </summary>
        [System.Runtime.InteropServices.FieldOffset(24)]
        private long _nFill4;
		/// <summary>
		/// Фикция для выравнивания
		/// </summary>
        [System.Runtime.InteropServices.FieldOffset(32)]
        private long _nFill5;

		/// <summary>
		/// Сохраняет общую часть информации о любой записи в системном журнале
		/// </summary>
		/// <param name="pSaver">Объект записи в поток</param>
        public void Dump(Ralvatix.WT.Tools.BinaryLoadAndSave.FastMemoryStream pSaver)
        {
            // The header is written as five raw 8-byte words that overlay the named fields, so the
            // stream carries exactly 40 bytes in field-offset order; any field change must stay
            // inside offsets 0..39 or this dump and Restore both need another word.
            pSaver.Write(this._nFill1);
            pSaver.Write(this._nFill2);
            pSaver.Write(this._nFill3);
            pSaver.Write(this._nFill4);
            pSaver.Write(this._nFill5);
        }
		/// <summary>
		/// Загружает общую часть информации о любой записи в системном журнале
		/// </summary>
		/// <param name="pLoader">Объект загрузки из потока</param>
        public void Restore(Ralvatix.WT.Tools.BinaryLoadAndSave.FastMemoryStream pLoader)
        {
            // Reads the same five words in the same order as Dump, rebuilding every overlaid field
            // at once; the stream must hold 40 bytes here or later reads shift.
            this._nFill1 = pLoader.ReadInt64();
            this._nFill2 = pLoader.ReadInt64();
            this._nFill3 = pLoader.ReadInt64();
            this._nFill4 = pLoader.ReadInt64();
            this._nFill5 = pLoader.ReadInt64();
        }

		/// <summary>
		/// Сериализует представление объекта в текущую заметку журнала
		/// </summary>
		/// <param name="headerBuilder">Строка с формируемым сообщением</param>
        public void ToString(System.Text.StringBuilder headerBuilder)
        {
            // The time is kept in UTC by the message constructor and shown here in local time.
            headerBuilder.AppendLine(string.Format("Дата и время события: {0}", this._ftTime.ToLocalTime()));
            headerBuilder.AppendLine(string.Format("Класс события по типу источника: {0}", this._nClass));
            headerBuilder.AppendLine(string.Format("Тип трассировки: {0}", this._nTraceType));
            headerBuilder.AppendLine(string.Format("Уровень трассировки: {0}", this._nTraceLevel));
            headerBuilder.AppendLine(string.Format("Код события в словаре событий: {0}", this._nDictionaryKey));
            headerBuilder.AppendLine(string.Format("Пользователь при котором произошло событие: {0}", this._vUser));
        }
    }
}
