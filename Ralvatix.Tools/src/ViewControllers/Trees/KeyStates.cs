/*
 * Bit flags for mouse buttons and modifier keys, so several can be combined.
 */
using System;

namespace Ralvatix.Tools.ViewControllers.Trees
{
	[Flags]
	public enum KeyStates
	{
		None = (0x0000),
		LeftMouseButton = (0x0001),
		RightMouseButton = (0x0002),
		ShiftKey = (0x0004),
		CtrlKey = (0x0008),
		MiddleMouseButton = (0x0010),
		AltKey = (0x0020)
	}
}
