/*
 * Delegate types for reading blocks of array items from a BinaryReader, and for building an item
 * from native memory.
 */
using System;
using System.IO;

namespace Ralvatix.Tools.Utilities
{
	public delegate void BinaryStreamBlockReader<T>(BinaryReader reader, T[] data, int startIndex, int numberToRead);
	/// <summary>
	/// The position is advanced by reference, and the variants the caller must clear come back
	/// through the out array.
	/// </summary>
	public delegate ItemType CreateItemWithVariants<ItemType>(IntPtr pointer, ref int position, out IntPtr[] variantsToClear);
}
