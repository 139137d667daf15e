using System;
using Ralvatix.Tools;
using System.Windows.Forms;
using System.ComponentModel;

using IWin32Window = System.Windows.Forms.IWin32Window;
using System.Resources;

namespace Ralvatix.Tools
{
	/// <summary>
	///  Предоставляет элементарные члены для работы с изменением элементов коллекции.
	/// </summary>
	public class CollectionChangedMembers
	{
		#region Event Handlers

		/// <summary>
		/// Предоставляет данные для события, возникающего в момент, когда удаляется элемент коллекции
		/// </summary>
		public class CollectionElementDeletingEventArgs : CancelEventArgs
		{
			/// <summary>
			/// Возвращает имя удаляемого элемента коллекции
			/// </summary>
			public String ElementName { get; private set; }

			/// <summary>
			/// Возвращает владельца отображаемого диалога
			/// </summary>
			public IWin32Window OwnerControl { get; private set; }

			/// <summary>
			/// Инициализирует новый экземпляр класса 
			/// <see cref="CollectionChangedMembers.CollectionElementDeletingEventArgs"/> с указанным именем элемента
			/// </summary>
			/// <param name="owner">Объект, который владеет отображаемым окном</param>
			/// <param name="elementname">Имя удаляемого элемента коллекции</param>
			public CollectionElementDeletingEventArgs(IWin32Window owner, String elementname)
			{
				// Only elementname is checked. owner may be null when the dialog has no parent
				// window.
				Utilities.Constraints.ParameterNotNull(elementname, "elementname");
				// The private setters fix both values at construction. Handlers can change only
				// the inherited Cancel, which starts as false.
				OwnerControl = owner;
				ElementName = elementname;
			}
		}

		/// <summary>
		/// Представляет метод, обрабатывающий событие, возникающее в момент, когда удаляется элемент коллекции
		/// </summary>
		/// <param name="sender">Источник события</param>
		/// <param name="e">Объект, содержащий данные события</param>
		public delegate void CollectionElementDeletingEventHandler(object sender,
			CollectionChangedMembers.CollectionElementDeletingEventArgs e);
		#endregion
	}
}
