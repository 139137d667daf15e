using System;
using System.Runtime.Remoting.Lifetime;
using System.Security.Permissions;
using System.Text;
using Ralvatix.Tools.IO;

namespace Ralvatix.WT.Tools.BinaryLoadAndSave
{
	/// <summary>
	/// Позиция - потока в 32 битах это вполне достаточно. (будем считать, что в системе с 1 триллионом значений чисел, что 32 бита это достаточно)
	/// Тип long, позволяет выделить для позиции лишнию память (8 байт). Используя схему (Stream Data как (int,byte[]) и Stream.Position как int)
	/// позволит создать потоки до 65Мв и сообщения до 65Кв, что вполне достаточно в этой системе. Так как список активных потоков ограничен до 1000 потоков (65Кб)
	/// в сообщении 65.000 - выбирается с запасом в 2 раза. При этом сами потоки  могут иметь любую длину (матрицы с 10 000 строчек), но сообщение УГО.
	/// Предполагается что для сессий >65Кв собщений в стеке операции проводить пачками (650 штук).
	/// Используя ключи и электронофон можно отделить сообщения от разных сессий.
	/// Использование всех 64 бит позиции на данный момент бессмысленно, т.к. несанкционированная память не может быть выделена под данные в 2^64
	/// А т.к. сообщений клиента к серверу будет намного меньше, то по сути это бездействующий код
	/// </summary>
	[Serializable]
	public sealed class FastMemoryStream: ChunkedMemoryStream, ISponsor
	{
		#region Properties: Public/
		/// <summary>
		/// Position as int; Convert.ToInt32 throws OverflowException past int.MaxValue.
		/// </summary>
		public int ShortPosition { get { return Convert.ToInt32(Position); } }
		#endregion

		#region Properties: Private/
		/// <summary>
		/// Seconds for the initial lease, sponsorship timeout and renew-on-call time.
		/// </summary>
		private const double LeaseTime = 10;
		/// <summary>
		/// Seconds added on each sponsor renewal.
		/// </summary>
		private const double AddTime = 30;
		private bool m_isDisposed;
		private DateTime m_lastRenewal;
		#endregion

		#region Constructors
		public FastMemoryStream(int chunkSize)
			: base(chunkSize)
		{
		}

		public FastMemoryStream()
		{
		}
		#endregion

		#region Overrides
		protected override void Dispose(bool disposing)
		{
			m_isDisposed = true;
			base.Dispose(disposing);
		}
		#endregion

		#region ISponsor Members

		/// <summary>
		/// Refuses renewal once disposed or more than an hour after lease start; m_lastRenewal is
		/// set only at start, so this caps lifetime near one hour.
		/// </summary>
		public TimeSpan Renewal(ILease lease)
		{
			if (m_isDisposed) return TimeSpan.Zero;
			if (DateTime.Now - m_lastRenewal > TimeSpan.FromHours(1)) return TimeSpan.Zero;
			return TimeSpan.FromSeconds(AddTime);
		}

		#endregion

		#region MarshalByRefObject Members

		/// <summary>
		/// Sets short lease times only on a fresh lease, and registers the stream as its own
		/// sponsor.
		/// </summary>
		public override object InitializeLifetimeService()
		{
			ILease lease = (ILease)base.InitializeLifetimeService();
			if (lease != null)
				if (lease.CurrentState == LeaseState.Initial)
				{
					lease.InitialLeaseTime = TimeSpan.FromSeconds(LeaseTime);
					lease.SponsorshipTimeout = TimeSpan.FromSeconds(LeaseTime);
					lease.RenewOnCallTime = TimeSpan.FromSeconds(LeaseTime);
					m_lastRenewal = DateTime.Now;
					lease.Register(this);
				}

			return lease;
		}

		#endregion


		/// <summary>
		/// Создает новый поток с указанным массивом байтов.
		/// </summary>
		/// <param name="pBuffer"> Буфер, имя которому - массив байт.</param>
		public FastMemoryStream(byte[] pBuffer)
			: this(pBuffer.Length)
		{
			// The chunk size equals the buffer length, then content is written raw without a
			// length prefix and rewound.
			Write(pBuffer, 0, pBuffer.Length);
			Position = 0;
		}

        #region Write functions

		/// <summary>
		/// Записывает массив байтов в выходной поток с префиксом в 4 байта (Length).
		/// </summary>
		/// <param name="buffer">Массив байтов. Здесь записываются данные.</param>
		/// <param name="offset">Начальная позиция в buffer.</param>
		/// <param name="count">Число записываемых байтов.</param>
		/// <exception cref="System.ArgumentNullException"><paramref name="buffer"/> is a null reference (Nothing in Visual Basic).</exception>
		/// <exception cref="System.ArgumentOutOfRangeException"><paramref name="offset"/> or <paramref name="count"/> is negative.</exception>
		/// <exception cref="System.ArgumentException"><paramref name="buffer"/> length minus <paramref name="offset"/> is less than <paramref name="count"/>.</exception>
		/// <exception cref="System.IO.IOException">An I/O error has occurred.</exception>
		public void WriteBytesArray(byte[] buffer, int offset, int count)
		{
			// Prefix is the count, not the buffer length, so a reader gets exactly count bytes
			// back.
			Write(count);
			Write(buffer, offset, count);
		}

		public void Write(string value)
		{
			// Null is written as an empty string, so it reads back as "" not null; format is a
			// 4-byte byte count plus UTF-16 bytes.
			Write(Encoding.Unicode.GetBytes(value ?? string.Empty));
		}

		/// <summary>
		/// Записывает значение 1-байтового логического числа в текущий поток позиция которого изменяется
		/// на количество записанных байтов.
		/// </summary>
		/// <param name="value">Записываемое значение.</param> 
		/// <exception cref="System.IO.IOException">An I/O error has occurred.</exception>
		public void Write(bool value)
		{
			// BitConverter gives one byte for bool; any nonzero byte reads back as true.
			Write(BitConverter.GetBytes(value), 0, 1);
		}

		/// <summary>
		/// Записывает значение 1-байтового целого числа без знака в текущий поток позиция которого изменяется
		/// на количество записанных байтов.
		/// </summary>
		/// <param name="value">Записываемое значение.</param> 
		/// <exception cref="System.IO.IOException">An I/O error has occurred.</exception>
		public void Write(byte value)
		{
			// Takes the first byte of the short; this is the value only on little-endian machines.
			Write(BitConverter.GetBytes((short) value), 0, 1);
		}

		/// <summary>
		/// Записывает значение 8-байтового целого числа со знаком в текущий поток позиция которого изменяется
		/// на количество записанных байтов.
		/// </summary>
		/// <param name="value">Записываемое значение.</param> 
		/// <exception cref="System.IO.IOException">An I/O error has occurred.</exception>
		public void Write(DateTime value)
		{
			// Only Ticks are stored, so DateTimeKind is lost on read.
			Write(value.Ticks);
		}

		public void Write(decimal value)
		{
			// Four ints, 16 bytes, in GetBits order; ReadDecimal reads them in the same order.
			int[] bits = decimal.GetBits(value);
			Write(bits[0]);
			Write(bits[1]);
			Write(bits[2]);
			Write(bits[3]);
		}

		public void Write(double value)
		{
			// Stored as the 8-byte bit pattern, so NaN and infinities round-trip exactly.
			Write(BitConverter.DoubleToInt64Bits(value));
		}

		/// <summary>
		/// Записывает значение 4-байтового числа с плавающей точкой в текущий поток позиция которого изменяется
		/// на количество записанных байтов.
		/// </summary>
		/// <param name="value">Записываемое значение.</param> 
		/// <exception cref="System.IO.IOException">An I/O error has occurred.</exception>
		public void Write(float value)
		{
			Write(BitConverter.GetBytes(value), 0, 4);
		}

		/// <summary>
		/// Записывает значение 4-байтового целого числа со знаком в текущий поток позиция которого изменяется
		/// на количество записанных байтов.
		/// </summary>
		/// <param name="value">Записываемое значение.</param> 
		/// <exception cref="System.IO.IOException">An I/O error has occurred.</exception>
		public void Write(int value)
		{
			// Native byte order; readers use BitConverter too, so both ends must share endianness.
			Write(BitConverter.GetBytes(value), 0, 4);
		}

		/// <summary>
		/// Записывает значение 2-байтового целого числа со знаком в текущий поток позиция которого изменяется
		/// на количество записанных байтов.
		/// </summary>
		/// <param name="value">Записываемое значение.</param> 
		/// <exception cref="System.IO.IOException">An I/O error has occurred.</exception>
		public void Write(short value)
		{
			Write(BitConverter.GetBytes(value), 0, 2);
		}

		/// <summary>
		/// Записывает значение 8-байтового целого числа со знаком в текущий поток позиция которого изменяется
		/// на количество записанных байтов.
		/// </summary>
		/// <param name="value">Записываемое значение.</param> 
		/// <exception cref="System.IO.IOException">An I/O error has occurred.</exception>
		public void Write(long value)
		{
			Write(BitConverter.GetBytes(value), 0, 8);
		}

		/// <summary>
		/// Записывает значение GUID в текущий поток позиция которого изменяется
		/// на количество записанных байтов.
		/// </summary>
		/// <param name="value">Записываемое значение.</param> 
		/// <exception cref="System.IO.IOException">An I/O error has occurred.</exception>
		public void Write(Guid value)
		{
			// 16 bytes in ToByteArray order, which new Guid(byte[]) reads back.
			Write(value.ToByteArray(), 0, 16);
		}

		/// <summary>
		/// Записывает массив байтов в выходной поток с префиксом в 4 байта (Length).
		/// </summary>
		/// <param name="value">Массив байтов. Здесь записываются данные.</param>
		/// <exception cref="System.ArgumentNullException"><paramref name="value"/> is a null reference (Nothing in Visual Basic).</exception>
		/// <exception cref="System.IO.IOException">An I/O error has occurred.</exception>
		public void Write(byte[] value)
		{
			// Null throws NullReferenceException here; an empty array writes only the 4-byte zero
			// prefix.
			Write(value.Length);
			Write(value, 0, value.Length);
		}

        /// <summary>
        /// Writes at a given position and restores Position, so sequential writing continues where
        /// it was.
        /// </summary>
        public void Write(long position, string value)
        {
            long stPos = Position;
            Position = position;
            Write(value);
            Position = stPos;
        }
		/// <summary>
		/// Записывает значение 1-байтового логического числа в указанную позицию потока.
		/// </summary>
		/// <param name="position">Позиция в которую будут записаны данные.</param> 
		/// <param name="value">Записываемое значение.</param> 
		/// <exception cref="System.IO.IOException">An I/O error has occurred.</exception>
		public void Write(long position, bool value)
		{
			// This positioned overload leaves Position unchanged.
			Write(BitConverter.GetBytes(value), 0, 1, position);
		}

		/// <summary>
		/// Записывает значение 8-байтового целого числа со знаком в указанную позицию потока.
		/// </summary>
		/// <param name="position">Позиция в которую будут записаны данные.</param> 
		/// <param name="value">Записываемое значение.</param> 
		/// <exception cref="System.IO.IOException">An I/O error has occurred.</exception>
		public void Write(long position, DateTime value)
		{
			Write(position, value.Ticks);
		}

		/// <summary>
		/// Записывает значение 1-байтового целого числа без знака в указанную позицию потока.
		/// </summary>
		/// <param name="position">Позиция в которую будут записаны данные.</param> 
		/// <param name="value">Записываемое значение.</param> 
		/// <exception cref="System.IO.IOException">An I/O error has occurred.</exception>
		public void Write(long position, byte value)
		{
			// Same byte choice as Write(byte): first byte of the little-endian short.
			Write(BitConverter.GetBytes((short) value), 0, 1, position);
		}

        /// <summary>
        /// Записывает 16-байтовое десятичное значение в указанную позицию потока.
        /// </summary>
        /// <param name="position">Позиция в которую будут записаны данные.</param> 
        /// <param name="value">Записываемое значение.</param> 
        /// <exception cref="System.IO.IOException">An I/O error has occurred.</exception>
        public void Write(long position, decimal value)
        {
            // Position is restored only on success; if a write throws it is left at the target.
            long stPos = Position;
            Position = position;
            Write(value);
            Position = stPos;
        }

		/// <summary>
		/// Записывает значение 8-байтового числа с плавающей точкой в указанную позицию потока.
		/// </summary>
		/// <param name="position">Позиция в которую будут записаны данные.</param> 
		/// <param name="value">Записываемое значение.</param> 
		/// <exception cref="System.IO.IOException">An I/O error has occurred.</exception>
		public void Write(long position, double value)
		{
			Write(position, BitConverter.DoubleToInt64Bits(value));
		}

		/// <summary>
		/// Записывает значение 4-байтового числа с плавающей точкой в указанную позицию потока.
		/// </summary>
		/// <param name="position">Позиция в которую будут записаны данные.</param> 
		/// <param name="value">Записываемое значение.</param> 
		/// <exception cref="System.IO.IOException">An I/O error has occurred.</exception>
		public void Write(long position, float value)
		{
			Write(BitConverter.GetBytes(value), 0, 4, position);
		}

		/// <summary>
		/// Записывает значение 2-байтового целого числа со знаком в указанную позицию потока.
		/// </summary>
		/// <param name="position">Позиция в которую будут записаны данные.</param> 
		/// <param name="value">Записываемое значение.</param> 
		/// <exception cref="System.IO.IOException">An I/O error has occurred.</exception>
		public void Write(long position, short value)
		{
			Write(BitConverter.GetBytes(value), 0, 2, position);
		}

		/// <summary>
		/// Записывает значение 4-байтового целого числа со знаком в указанную позицию потока.
		/// </summary>
		/// <param name="position">Позиция в которую будут записаны данные.</param> 
		/// <param name="value">Записываемое значение.</param> 
		/// <exception cref="System.IO.IOException">An I/O error has occurred.</exception>
		public void Write(long position, int value)
		{
			Write(BitConverter.GetBytes(value), 0, 4, position);
		}

		/// <summary>
		/// Записывает значение 8-байтового целого числа со знаком в указанную позицию потока.
		/// </summary>
		/// <param name="position">Позиция в которую будут записаны данные.</param> 
		/// <param name="value">Записываемое значение.</param> 
		/// <exception cref="System.IO.IOException">An I/O error has occurred.</exception>
		public void Write(long position, long value)
		{
			Write(BitConverter.GetBytes(value), 0, 8, position);
		}

		/// <summary>
		/// Записывает значение GUID в указанную позицию потока.
		/// </summary>
		/// <param name="position">Позиция в которую будут записаны данные.</param> 
		/// <param name="value">Записываемое значение.</param> 
		/// <exception cref="System.IO.IOException">An I/O error has occurred.</exception>
		public void Write(long position, Guid value)
		{
			Write(value.ToByteArray(), 0, 16, position);
		}

		/// <summary>
		/// Записывает массив байтов в выходной поток с префиксом в 4 байта (Length).
		/// </summary>
		/// <param name="position">Позиция в которую будут записаны данные.</param> 
		/// <param name="value">Массив байтов. Здесь записываются данные.</param>
		/// <exception cref="System.ArgumentNullException"><paramref name="value"/> is a null reference (Nothing in Visual Basic).</exception>
		/// <exception cref="System.IO.IOException">An I/O error has occurred.</exception>
		public void Write(long position, byte[] value)
		{
			// Writes prefix and bytes at position; overwriting can spill into following data if
			// the new array is longer.
			long nPos = Position;
			Position = position;
			Write(value);
			Position = nPos;
		}
		#endregion

		#region Read functions

		/// <summary>
		/// Считывает четырехбайтное целое число с текущей позицией потока.
		/// </summary>
		/// <exception cref="System.IO.IOException">An I/O error has occurred.</exception>
		/// <returns>Четырехбайтное целое число.</returns>
		public int ReadInt32()
		{
			byte[] ret = new byte[4];
			// The return count of Read is not checked; a short read leaves trailing zeros in the
			// result.
			Read(ret, 0, 4);
			return BitConverter.ToInt32(ret, 0);
		}

		/// <summary>
		/// Считывает четырехбайтное целое число с указанной позицией потока.
		/// </summary>
		/// <param name="position">Позиция с которой нужно считать.</param>
		/// <exception cref="System.IO.IOException">An I/O error has occurred.</exception>
		/// <returns>Четырехбайтное целое число.</returns>
		public int ReadInt32(long position)
		{
			byte[] ret = new byte[4];
			Read(ret, 0, 4, position);
			return BitConverter.ToInt32(ret, 0);
		}


		public short ReadInt16()
		{
			byte[] ret = new byte[2];
			Read(ret, 0, 2);
			return BitConverter.ToInt16(ret, 0);
		}

		public short ReadInt16(long position)
		{
			byte[] ret = new byte[2];
			Read(ret, 0, 2, position);
			return BitConverter.ToInt16(ret, 0);
		}

		public string ReadString()
		{
			// Reads a length-prefixed UTF-16 string as written by Write(string).
			return Encoding.Unicode.GetString(ReadByteArray());
		}

		public string ReadString(long position)
		{
			return Encoding.Unicode.GetString(ReadByteArray(position));
		}

        public string ReadANSIString(int nLen)
        {
            // Code page 1251. Reads up to nLen bytes, stopping at the first zero byte, which is
            // consumed.
            Encoding nEncoding = Encoding.GetEncoding(1251);
            System.Collections.Generic.List<byte> pBuf = new System.Collections.Generic.List<byte>();
            for (int nIter = 0; nIter < nLen; ++nIter)
            {
                // Convert.ToByte throws OverflowException when ReadByte returns -1 at stream end.
                byte nChar = System.Convert.ToByte(ReadByte());
                if (nChar == 0) break;
                pBuf.Add(nChar);
            }
            return nEncoding.GetString(pBuf.ToArray());
        }

        public byte ReadByte(long position)
		{
			byte[] ret = new byte[1];
			Read(ret, 0, 1, position);
			return ret[0];
		}

		public bool ReadBoolean()
		{
			return ReadByte() != 0;
		}

		public bool ReadBoolean(long position)
		{
			return ReadByte(position) != 0;
		}

		public DateTime ReadDateTime()
		{
			return new DateTime(ReadInt64());
		}

		public DateTime ReadDateTime(long position)
		{
			return new DateTime(ReadInt64(position));
		}

		public decimal ReadDecimal()
		{
			return new decimal(new int[] { ReadInt32(), ReadInt32(), ReadInt32(), ReadInt32() });
		}

        public decimal ReadDecimal(long position)
        {
            // Reads 16 bytes at position, then restores the previous Position.
            long pos = Position;
            Position = position;
            int[] buffer = new int[4] { ReadInt32(), ReadInt32(), ReadInt32(), ReadInt32() };
            Position = pos;
            return new decimal(buffer);
        }

		public double ReadDouble()
		{
			return BitConverter.Int64BitsToDouble(ReadInt64());
		}

		public double ReadDouble(long position)
		{
			return BitConverter.Int64BitsToDouble(ReadInt64(position));
		}

		public float ReadSingle()
		{
			byte[] ret = new byte[4];
			Read(ret, 0, 4);
			return BitConverter.ToSingle(ret, 0);
		}

		public float ReadSingle(long position)
		{
			byte[] ret = new byte[4];
			Read(ret, 0, 4, position);
			return BitConverter.ToSingle(ret, 0);
		}

		public long ReadInt64()
		{
			byte[] ret = new byte[8];
			Read(ret, 0, 8);
			return BitConverter.ToInt64(ret, 0);
		}

		public long ReadInt64(long position)
		{
			byte[] ret = new byte[8];
			Read(ret, 0, 8, position);
			return BitConverter.ToInt64(ret, 0);
		}

		public Guid ReadGuid()
		{
			byte[] ret = new byte[16];
			Read(ret, 0, 16);
			return new Guid(ret);
		}

		public Guid ReadGuid(long position)
		{
			byte[] ret = new byte[16];
			Read(ret, 0, 16, position);
			return new Guid(ret);
		}

		public byte[] ReadByteArray()
		{
			// The length is checked against remaining bytes before allocating, so a bad prefix
			// cannot force a huge allocation.
			int nLength = ReadLength();
			byte[] ret = new byte[nLength];
			Read(ret, 0, nLength);
			return ret;
		}

		public byte[] ReadByteArray(long position)
		{
			// Restores Position on success and when the length check fails, so the caller's place
			// is kept.
			long nStLen = Position;
			Position = position;
			int nLength;
			try
			{
				nLength = ReadLength();
			}
			catch
			{
				Position = nStLen;
				throw;
			}
			byte[] ret = new byte[nLength];
			Read(ret, 0, nLength);
			Position = nStLen;
			return ret;
		}

		/// <summary>
		/// Throws EndOfStreamException if the prefix is negative or beyond the remaining bytes,
		/// e.g. 100 with 40 left.
		/// </summary>
		private int ReadLength()
		{
			int nLength = ReadInt32();
			if (nLength < 0 || nLength > Length - Position)
				throw new System.IO.EndOfStreamException();
			return nLength;
		}

		public TimeSpan ReadTimeSpan()
		{
			return new TimeSpan(ReadInt64());
		}

		public TimeSpan ReadTimeSpan(long position)
		{
			return new TimeSpan(ReadInt64(position));
		}

		/// <summary>
		/// Копирует все содержимое потока в массив байтов; позиция не меняется.
		/// </summary>
		public byte[] ToArray()
		{
			byte[] ret = new byte[Length];
			Read(ret, 0, ret.Length, 0);
			return ret;
		}
        #endregion
    }
}
