using System.Windows.Forms;

namespace Ralvatix.SCADA.Core.Desktops
{
	/// <summary>
	/// Варианты поведения при переходе по элементу управления рабочего стола
	/// </summary>
	public enum AlgorithmCrossingBehavior
	{
		/// <summary>
		/// Values are explicit, so persisted or compared numbers stay fixed; new members should
		/// take new numbers rather than reorder these.
		/// </summary>
		OpenPresentationInCurrentRegion					= 0,
		OpenPresentationInOtherRegion					= 1,
		OpenPresentationInFloatingWindow				= 2,
		OpenPresentationInFloatingWindowUseParentControlLocation  = 3,
		OpenPresentationInFloatingWindowWithAutoSize  = 4,
		OpenPresentationInFloatingWindowWithAutoSizeUseParentControlLocation  = 5,
		OpenDesktop										= 6
	};
}
