/*
 * Edits a pen's limit binding set through a modal dialog opened from the property grid. The dialog
 * runs inside one undo transaction sequence of the set's parent primitive: OK commits it, any
 * other result rolls it back, and an exception rolls it back before being rethrown. Commit and
 * rollback happen only when the owner reports CanUndo.
 */
using System;
using System.ComponentModel;
using System.Drawing.Design;
using System.Windows.Forms;
using Ralvatix.GraphicEngine;

namespace Ralvatix.ObjectModel.HistoricalService.Primitives.PrimitiveTrend.Design
{
	/// <summary>
	/// Редактор привязок пределов пера: привязывает пределы к атрибутам выбранного тега.
	/// Все изменения, сделанные в диалоге, отменяются одним шагом.
	/// </summary>
	public class LimitBindingSetEditor : UITypeEditor
	{
		public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
		{
			return UITypeEditorEditStyle.Modal;
		}

		public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
		{
			LimitBindingPropertiesSet limitBindings = value as LimitBindingPropertiesSet;
			// Values of another type, and owners that are null or not in design mode, come back
			// unchanged with no dialog and no transaction.
			if (limitBindings == null)
			{
				return value;
			}

			Primitive owner = limitBindings.Parent;
			if (owner == null || !owner.DesignMode)
			{
				return value;
			}

			bool needChange = false;
			object transaction = owner.UndoPolicy.BeginTransactionSequence("LimitBindingsEditing");
			try
			{
				using (LimitToAttributeGroupBinderEditorForm editor = new LimitToAttributeGroupBinderEditorForm(limitBindings))
				{
					needChange = editor.ShowDialog() == DialogResult.OK;
				}
			}
			catch
			{
				if (owner.CanUndo())
				{
					owner.UndoPolicy.RollbackTransactionSequence(transaction);
				}
				throw;
			}
			if (owner.CanUndo())
			{
				if (needChange)
				{
					owner.UndoPolicy.CommitTransactionSequence(transaction);
				}
				else
				{
					owner.UndoPolicy.RollbackTransactionSequence(transaction);
				}
			}
			// The incoming object is returned whether or not the dialog was accepted.
			return value;
		}
	}
}
