/*
 * Provides the modal property-grid editor for a trend's pen properties. It acts only when the
 * owning trend is in design mode; otherwise the value comes back untouched. The pens dialog runs
 * inside an undo transaction sequence, which is committed when the user clicks OK and rolled back
 * on cancel or on any exception, but only when the owner reports that undo is possible.
 */
using System;
using System.ComponentModel;
using System.Drawing.Design;
using System.Windows.Forms;
using Ralvatix.ObjectModel.HistoricalService.Primitives.PrimitiveTrend.Design;



namespace Ralvatix.ObjectModel.HistoricalService.Primitives.PrimitiveTrend
{
	internal class TrendPenPropertiesEditor : UITypeEditor
	{
		public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
		{
			return UITypeEditorEditStyle.Modal;
		}

		public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
		{
			if(value == null)
			{
				throw new ArgumentNullException("value");
			}

			// A value of any other type makes this cast throw InvalidCastException.
			TrendPenProperties propertyDescriptor = (TrendPenProperties)value;
						
			Trend owner = propertyDescriptor.Owner;

			if(!owner.DesignMode)
			{
				return value;
			}

			// The token ties the later commit or rollback to this one editing session.
			object rootToken = owner.UndoPolicy.BeginTransactionSequence("PenEditing");

			bool apply = false;

			try
			{
				using (TrendPensEditorForm editorForm = new TrendPensEditorForm(owner.PenCollection, owner.PenCommonStyle, propertyDescriptor.Source))
				{
					if(editorForm.ShowDialog() == DialogResult.OK)
					{
						apply = true;
					}
				}
			}
			catch
			{
				// Undo actions made before the failure are discarded, and the exception is
				// rethrown unchanged.
				if(owner.CanUndo())
				{
					owner.UndoPolicy.RollbackTransactionSequence(rootToken);
				}

				throw;
			}

			if(owner.CanUndo())
			{
				if(apply)
				{
					owner.UndoPolicy.CommitTransactionSequence(rootToken);
				}
				else
				{
					owner.UndoPolicy.RollbackTransactionSequence(rootToken);
				}
			}

			// The base UITypeEditor returns the same value object it was given.
			return base.EditValue(context, provider, value);			
		}
	}
}
