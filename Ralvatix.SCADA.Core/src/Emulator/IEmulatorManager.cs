/*
 * Exposes a timer tick event to which emulator consumers subscribe.
 */
using System;
using System.Windows.Forms;
using Ralvatix.Tools;
using Ralvatix.Reporting;


namespace Ralvatix.SCADA.Core.Emulator
{
	public interface IEmulatorManager
	{
		event EventHandler TimerTick;
	}
}
