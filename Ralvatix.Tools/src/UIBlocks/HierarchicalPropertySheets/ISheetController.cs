using System;
using System.Diagnostics;
using System.Drawing;
using System.Windows.Forms;
using Ralvatix.Tools.Logging;
using Ralvatix.Tools.UndoServices;

namespace Ralvatix.Tools.UIBlocks.HierarchicalPropertySheets
{
	public interface INotifySheetChanged
	{
		/// <summary>
		/// Front-end интерфейса события в <see cref="ISheetController"/>.
		/// При изменении состояния 'IsReadOnly' выбрасывается событие SheetChanged.
		/// </summary>
		event EventHandler SheetChanged;
	}

	/// <summary>
	/// Контроллер объекта, отображаемого с помощью страниц свойств одного уровня.
	/// </summary>
	public interface ISheetController : INotifySheetChanged, IDisposable
	{
		/// <summary>
		/// Описание объекта.
		/// </summary>
		string Description { get; }

		/// <summary>
		/// Значок объекта.
		/// </summary>
		Icon Icon { get; }

		/// <summary>
		/// Признак доступности объекта только для чтения.
		/// </summary>
		bool IsReadOnly { get; }

		/// <summary>
		/// Создает страницу свойств объекта.
		/// </summary>
		ISheet CreateParentSheet();

		/// <summary>
		/// Объект, представленный на странице свойств.
		/// </summary>
		ISheetObject SheetObject { get; }

		/// <summary>
		/// Проверка корректности данных страницы.
		/// </summary>
		/// <param name="sheet"> Страница, которая вызвала контроллер.</param>
		/// <param name="isShowErrors"> Показывать ли найденные ошибки.</param>
		bool Validate(ISheet sheet, bool isShowErrors);

		/// <summary>
		/// Applies the sheet's changes. isShowErrors decides whether found errors are displayed,
		/// and the result reports success.
		/// </summary>
		bool ApplyChanges(ISheet sheet, bool isShowErrors);

		void ShowHelp(ISheet sheet);

		/// <summary>
		/// Verb handlers for validate, apply and cancel, each returning a boolean result.
		/// </summary>
		bool DoValidateVerb();	
		bool DoApplyVerb();
		bool DoCancelVerb();
		
		/// <summary>
		/// Undo policy applied to edits made through this controller.
		/// </summary>
		Ralvatix.Tools.UndoServices.UndoPolicy UndoPolicy
		{ get; set;	}

		/// <summary>
		/// BeginEdit opens an edit. EndEdit closes it, committing when isCommit is true.
		/// </summary>
		void BeginEdit();
		void EndEdit(bool isCommit);

		/// <summary> For internal management. </summary>
		TraceSource TraceSource { get; set; }
	} // interface ISheetController
} // namespace
