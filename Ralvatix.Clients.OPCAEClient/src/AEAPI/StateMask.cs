/*
 * Bit flags that name subscription state fields; combine them with OR, for example Name | Active
 * gives 0x0005.
 */
namespace Ralvatix.Clients.OPCAEClient.AEAPI
{
	#region Using Directives

	using System;

	#endregion

	#region StateMask Enumeration

	[Flags]
	public enum StateMask
	{
		Name = 0x0001,
		ClientHandle = 0x0002,
		Active = 0x0004,
		BufferTime = 0x0008,
		MaxSize = 0x0010,
		KeepAlive = 0x0020,
		All = 0xFFFF
	}

	#endregion
}
