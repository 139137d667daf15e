/*
 * HRESULT-style result codes: the 0x0004 values are positive success codes, while the 0xC004
 * values have the high bit set and are negative failure codes.
 */
namespace Ralvatix.Clients.OPCAEClient.AEAPI
{
	#region Using Directives


	#endregion

	#region Public Structures

	public struct ResultIDs
	{
		public const int S_ALREADYACKED = 0x00040200;

		public const int S_INVALIDBUFFERTIME = 0x00040201;

		public const int S_INVALIDMAXSIZE = 0x00040202;

		public const int S_INVALIDKEEPALIVETIME = 0x00040203;

		/// <summary>
		/// unchecked is required because 0xC0040203 is larger than int.MaxValue.
		/// </summary>
		public const int E_INVALIDBRANCHNAME = unchecked((int)0xC0040203);

		public const int E_INVALIDTIME = unchecked((int)0xC0040204);

		public const int E_BUSY = unchecked((int)0xC0040205);

		public const int E_NOINFO = unchecked((int)0xC0040206);
	}

	#endregion
}
