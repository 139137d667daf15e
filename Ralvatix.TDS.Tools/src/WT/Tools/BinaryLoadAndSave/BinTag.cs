/*
 * Builds a binary tag tree by only appending to a FastMemoryStream. Each BinTag writes its fixed
 * header when constructed. Child tags, attributes, a namespace and a value are appended later and
 * reached through positions patched into headers that were already written. A tag keeps its own
 * header position and the positions of its last child and last attribute, so each new item joins a
 * singly linked list with one patch. Several BinTag objects share one stream and every append
 * first moves to the stream's end, so a parent can still take attributes or children after its
 * children were written.
 */
using System;
using System.IO;

namespace Ralvatix.WT.Tools.BinaryLoadAndSave
{
	///	Формат хранения:
	///		[BinTag] = [int = Stamp] + [int = Name] + [int = NamespacePos] + [int = TagsPos] + [int = AttributesPos]
	///				 + [int = ValuePos] + [int = NextTagPos]
	///		[Attribute] = [int = Name] + [int = NextAttributePos] + [BinValue]
	///
	///	Замечания
	///		Данные только дописываются в конец потока; позиции (0 - нет) дописываются в уже записанные заголовки,
	///		дочерние тэги и атрибуты образуют односвязные списки. Читает BINLoadTag.
	internal class BinTag
	{
		/// <summary>
		/// Written as the first int of every header; the header's other ints follow at the offsets
		/// below.
		/// </summary>
		internal const int _nStamp = 127947848;

		/// <summary>
		/// Byte offsets of the header's position fields, at 4 bytes per int after the stamp at 0
		/// and the name at 4. The header is 28 bytes long, and NextTagOffset 24 is its last int.
		/// </summary>
		private const int NamespaceOffset = 8;
		private const int TagsOffset = 12;
		private const int AttributesOffset = 16;
		private const int ValueOffset = 20;
		private const int NextTagOffset = 24;

		private readonly FastMemoryStream _pStream;
		/// <summary>
		/// Stream position of this tag's header; every patch into this header is an offset from it.
		/// </summary>
		private readonly int _nPosition;
		/// <summary>
		/// Header position of the last child written. 0 means no child yet, which cannot be
		/// confused with a real position because every child is appended after this header.
		/// </summary>
		private int _nLastTag;
		/// <summary>
		/// Position of the last attribute record, with 0 meaning none, for the same reason as
		/// above.
		/// </summary>
		private int _nLastAttribute;

		/// <summary>
		/// Writes the header of a tag with no namespace, attributes, value or children at the end of
		/// the stream.
		/// </summary>
		public BinTag(FastMemoryStream pStream, int nName)
		{
			_pStream = pStream;
			// Seeks the end so the header is appended even when the stream was last positioned
			// elsewhere.
			_pStream.Position = _pStream.Length;
			// Captured before writing, so it is the header's first byte.
			_nPosition = _pStream.ShortPosition;
			_pStream.Write(_nStamp);
			_pStream.Write(nName);
			// The five zeros are the namespace, children, attributes, value and next-sibling
			// positions, all meaning none until they are patched.
			_pStream.Write(0);
			_pStream.Write(0);
			_pStream.Write(0);
			_pStream.Write(0);
			_pStream.Write(0);
		}

		#region Tags

		/// <summary>
		/// Appends a child header and links it. The first child goes into this header's children
		/// field, and each later child goes into the previous child's next-sibling field. Example:
		/// with this header at 100 and a first child at 128, the int at 112 becomes 128; a second
		/// child at 156 then sets the int at 152 to 156.
		/// </summary>
		public BinTag WriteTag(int nName)
		{
			BinTag pTag = new BinTag(_pStream, nName);
			if (_nLastTag == 0)
				_pStream.Write((long)(_nPosition + TagsOffset), pTag._nPosition);
			else
				_pStream.Write((long)(_nLastTag + NextTagOffset), pTag._nPosition);
			// Remembered so the next child links after this one, which keeps siblings in write
			// order.
			_nLastTag = pTag._nPosition;
			return pTag;
		}

		public BinTag WriteTag(int nName, WTTagNamespace oNameSpace)
		{
			BinTag pTag = WriteTag(nName);
			// The end is sought again before the namespace is appended, so the append does not
			// depend on where the link patch left the position.
			_pStream.Position = _pStream.Length;
			// Patches the child's namespace field with the position where the namespace data is
			// about to start, just after the child's header.
			_pStream.Write((long)(pTag._nPosition + NamespaceOffset), _pStream.ShortPosition);
			BinNamespace.Write(_pStream, oNameSpace);
			return pTag;
		}

		#endregion

		#region Attributes

		/// <summary>
		/// Appends the attribute record and links it after the previous one; returns the stream
		/// positioned for the value.
		/// </summary>
		private FastMemoryStream StartAttribute(int nAttrName)
		{
			_pStream.Position = _pStream.Length;
			int nPos = _pStream.ShortPosition;
			// The record starts as a name followed by a next-attribute field of 0, which the
			// following attribute later patches at record + 4.
			_pStream.Write(nAttrName);
			_pStream.Write(0);
			// The first record's position goes into the header's attributes field, and each later
			// one into the previous record's next field.
			if (_nLastAttribute == 0)
				_pStream.Write((long)(_nPosition + AttributesOffset), nPos);
			else
				_pStream.Write((long)(_nLastAttribute + 4), nPos);
			_nLastAttribute = nPos;
			return _pStream;
		}

		/// <summary>
		/// Each overload reaches BinValue.Write through the static type of value. An int held in an
		/// object variable therefore goes to the object overload and is stored serialized, not as
		/// Int32.
		/// </summary>
		public void WriteAttribute(int nAttrName, string value) { BinValue.Write(StartAttribute(nAttrName), value); }
		public void WriteAttribute(int nAttrName, bool value) { BinValue.Write(StartAttribute(nAttrName), value); }
		public void WriteAttribute(int nAttrName, DateTime value) { BinValue.Write(StartAttribute(nAttrName), value); }
		public void WriteAttribute(int nAttrName, decimal value) { BinValue.Write(StartAttribute(nAttrName), value); }
		public void WriteAttribute(int nAttrName, double value) { BinValue.Write(StartAttribute(nAttrName), value); }
		public void WriteAttribute(int nAttrName, float value) { BinValue.Write(StartAttribute(nAttrName), value); }
		public void WriteAttribute(int nAttrName, int value) { BinValue.Write(StartAttribute(nAttrName), value); }
		public void WriteAttribute(int nAttrName, long value) { BinValue.Write(StartAttribute(nAttrName), value); }
		public void WriteAttribute(int nAttrName, Guid value) { BinValue.Write(StartAttribute(nAttrName), value); }
		public void WriteAttribute(int nAttrName, byte[] value) { BinValue.Write(StartAttribute(nAttrName), value); }
		public void WriteAttribute(int nAttrName, byte value) { BinValue.Write(StartAttribute(nAttrName), value); }
		public void WriteAttribute(int nAttrName, short value) { BinValue.Write(StartAttribute(nAttrName), value); }
		public void WriteAttribute(int nAttrName, TimeSpan value) { BinValue.Write(StartAttribute(nAttrName), value); }
		public void WriteAttribute(int nAttrName, Stream value) { BinValue.Write(StartAttribute(nAttrName), value); }
		public void WriteAttribute(int nAttrName, object value) { BinValue.Write(StartAttribute(nAttrName), value); }
		/// <summary>
		/// Stores count bytes of buffer from index under the same ByteArray type as a whole array.
		/// </summary>
		public void WriteAttribute(int nAttrName, byte[] buffer, int index, int count) { BinValue.Write(StartAttribute(nAttrName), buffer, index, count); }
		/// <summary>
		/// The stored type is chosen at run time; BinValue's typed Write casts value to it.
		/// </summary>
		public void WriteTypedAttribute(int nAttrName, object value, BinValue.BinValueTypes type) { BinValue.Write(StartAttribute(nAttrName), value, type); }

		#endregion

		#region Value

		/// <summary>
		/// Appends the value and points the header at it; a later value replaces the earlier one.
		/// </summary>
		private FastMemoryStream StartValue()
		{
			_pStream.Position = _pStream.Length;
			// Patches ValuePos with the position where the value is about to start. The bytes of
			// any earlier value stay in the stream with nothing pointing at them.
			_pStream.Write((long)(_nPosition + ValueOffset), _pStream.ShortPosition);
			return _pStream;
		}

		public void WriteValue(string value) { BinValue.Write(StartValue(), value); }
		public void WriteValue(bool value) { BinValue.Write(StartValue(), value); }
		public void WriteValue(DateTime value) { BinValue.Write(StartValue(), value); }
		public void WriteValue(decimal value) { BinValue.Write(StartValue(), value); }
		public void WriteValue(double value) { BinValue.Write(StartValue(), value); }
		public void WriteValue(float value) { BinValue.Write(StartValue(), value); }
		public void WriteValue(int value) { BinValue.Write(StartValue(), value); }
		public void WriteValue(long value) { BinValue.Write(StartValue(), value); }
		public void WriteValue(Guid value) { BinValue.Write(StartValue(), value); }
		public void WriteValue(byte[] value) { BinValue.Write(StartValue(), value); }
		public void WriteValue(byte value) { BinValue.Write(StartValue(), value); }
		public void WriteValue(short value) { BinValue.Write(StartValue(), value); }
		public void WriteValue(TimeSpan value) { BinValue.Write(StartValue(), value); }
		public void WriteValue(object value) { BinValue.Write(StartValue(), value); }
		public void WriteValue(byte[] buffer, int index, int count) { BinValue.Write(StartValue(), buffer, index, count); }
		public void WriteTypedValue(object value, BinValue.BinValueTypes type) { BinValue.Write(StartValue(), value, type); }

		#endregion
	}
}
