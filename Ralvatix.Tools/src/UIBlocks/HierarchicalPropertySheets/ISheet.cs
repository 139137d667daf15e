using System;
using System.Windows.Forms;
using Ralvatix.Tools.Iterator;
using Ralvatix.Tools.Logging;

namespace Ralvatix.Tools.UIBlocks.HierarchicalPropertySheets
{
	/// <summary>
	/// Страница свойств для одного объекта.
	/// </summary>
	public interface ISheet : IValidated, IHelpSupport, ISupportNextIterator<ISheet>, IDisposable
	{
		/// <summary>
		/// Контрол (страница), с помощью которого страница отображается на экране.
		/// </summary>
		Control SheetControl { get; }
	} // interface ISheet
} // namespace
