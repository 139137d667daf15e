using Ralvatix.Tools.Utilities;

using Ralvatix.WT.Tools;

namespace Ralvatix.WT.Tools.BinaryLoadAndSave
{
	///	Формат хранения:	
	///		[BinNamespace] = [int = ModManePos] + [int = NamePos] + [string = sModuleName] + [string = sNameSpace]
	///	
	///	Замечания
	///		ModManePos	- Позиция наименования модуля
	///		NamePos		- Позиция наименования пространства имен

	internal class BinNamespace
	{
		public const int	_nKey			= 0x011A11E7;

		#region BinNamespace
		/// <summary>
		/// Reserves two int slots, writes module and type names, then back-fills the slots with the
		/// names' positions.
		/// </summary>
		internal static void Write(FastMemoryStream pStream, WTTagNamespace pNameSpace)
		{
			int nModuleNamePos = pStream.ShortPosition;
			pStream.Write((int)0);
			int nNamePos = pStream.ShortPosition;
			pStream.Write((int)0);
	
			//Записываем данные
			int nIter = pStream.ShortPosition;
			BinValue.Write(pStream, pNameSpace.GetType().Module.Name);
			int nNamePosInner = pStream.ShortPosition;
			BinValue.Write(pStream, pNameSpace.GetType().ToString());

			// Each slot receives the position where its string begins, stored as an int to match
			// the reserved 4 bytes.
			pStream.Write((long)nModuleNamePos, nIter);
			pStream.Write((long)nNamePos, nNamePosInner);
		}
        #endregion
	}
}
