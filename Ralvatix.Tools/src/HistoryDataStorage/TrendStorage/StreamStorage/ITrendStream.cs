using System;
using System.Collections.Generic;

namespace Ralvatix.Tools.HistoryDataStorage.TrendStorage.StreamStorage
{
    /// <summary>
    /// Представляет собой поток для хранения тренда.
    /// </summary>
    public interface ITrendStream<T>: IDisposable
    {
        /// <summary>
        /// Текущая позиция потока.
        /// </summary>
        int Position { get; set; }

        /// <summary>
        /// Длина потока.
        /// </summary>
        int Length { get; }

        /// <summary>
        /// Установить позицию в потоке.
        /// </summary>
        int Seek(int offset, System.IO.SeekOrigin origin);

        /// <summary>
        /// Записать данные в поток.
        /// </summary>
        void Write(IList<T> data);

        /// <summary>
        /// Прочитать данные из потока.
        /// </summary>
        /// <param name="count"> Количество считываемых элементов.</param>
        /// <param name="data"> Считанные данные.</param>
        int Read(int count, out IList<T> data);

        /// <summary>
        /// Read value at a given position with out actually changing the position of the stream.
        /// Is called mostly for read the value under cursor in the form of tooltip.
        /// </summary>
        T Read(int position);

        /// <summary>
        /// Raw-byte counterpart of Write(IList&lt;T&gt;). It works on bytes, not on elements of T.
        /// </summary>
        void WriteAsBytes(byte[] buffer);

        /// <summary>
        /// The byte count is passed apart from the buffer, so fewer bytes than the buffer length
        /// can be read.
        /// </summary>
        void ReadAsBytes(byte[] buffer, int count);

        /// <summary>
        /// Copies count elements from this stream into targetStream, which must use the same
        /// element type T.
        /// </summary>
        void CopyTo(ITrendStream<T> targetStream, int count);
        
        /// <summary>
        /// Для DB-базированного стрима эта функция должна не зависеть от его состояния - 
        /// сжаться, если можно ужаться, ничего не делать - всё нормально.
        /// </summary>
        void Trim();
    }
}
