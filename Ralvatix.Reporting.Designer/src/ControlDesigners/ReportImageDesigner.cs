/*
 * Lets an image report item accept fields dragged from the data source panel. Drag enter and drag
 * over offer a Move effect only when the payload carries an IDropData whose DataType is byte[];
 * anything else goes to the base designer. A drop writes a First expression for the field into the
 * item's Value, marks byte[] fields as a database image source, and names the parent table's
 * dataset if it has none.
 */
using System;
using System.Windows.Forms;
using Ralvatix.Reporting.Core.DesignerModel;
using Ralvatix.Reporting.Designer.Controls;
using Ralvatix.Reporting.Designer.ControlDesigners.Utils;
using Ralvatix.Reporting.Designer.DataSource;
using Ralvatix.Tools.Utilities;
using DataObject = Ralvatix.Reporting.Designer.DataSource.DataObject;

namespace Ralvatix.Reporting.Designer.ControlDesigners
{
	#region ReportImageDesigner

	internal class ReportImageDesigner : BorderControlDesigner
	{
		#region DesignerExtender

		protected override void OnDragEnter(DragEventArgs de)
		{
			DataObject dataObject = de.Data.GetData(typeof (DataObject)) as DataObject;
			if (dataObject != null)
			{
				IDropData dropData = dataObject.Value as IDropData;
				if (dropData != null && dropData.DataType == typeof (byte[]))
				{
					de.Effect = DragDropEffects.Move;
					return;
				}
			}
			base.OnDragEnter(de);
		}

		protected override void OnDragOver(DragEventArgs de)
		{
			DataObject dataObject = de.Data.GetData(typeof (DataObject)) as DataObject;
			if (dataObject != null)
			{
				IDropData dropData = dataObject.Value as IDropData;
				if (dropData != null && dropData.DataType == typeof (byte[]))
				{
					de.Effect = DragDropEffects.Move;
					return;
				}
			}
			base.OnDragOver(de);
		}

		/// <summary>
		///     Called when the user drops content on the designed component.
		/// </summary>
		/// <param name="de">A <see cref="DragEventArgs" /> that provides data for the event.</param>
		protected override void OnDragDrop(DragEventArgs de)
		{
			DataObject dataObject = de.Data.GetData(typeof (DataObject)) as DataObject;
			if (dataObject != null)
			{
				IDropData dropData = dataObject.Value as IDropData;
				// Any IDropData is bound here, not only byte[] fields; a DataObject whose Value is
				// not IDropData is ignored and the base handler is not called.
				if (dropData != null)
				{
					((IImageReportItemView) Control).Value = GetFirstFieldExpression(dropData);

					if (dropData.DataType == typeof (byte[]))
					{
						((IImageReportItemView) Control).Source = ImageSource.Database;
					}

					SetDataSetName(dropData.TableName);
				}
			}
			else
			{
				base.OnDragDrop(de);
			}
		}

		private static string GetFirstFieldExpression(IDropData data)
		{
			// For Field Photo and TableName Employees this yields =First(Fields!Photo.Value,
			// "Employees").
			return String.Format("=First(Fields!{0}.Value, \"{1}\")", data.Field, data.TableName);
		}

		private void SetDataSetName(string dataSetName)
		{
			if (Control.Parent is ReportTable)
			{
				ReportTable semanticTable = Control.Parent as ReportTable;
				// A dataset name that is already set is kept, so the first table dropped into the
				// table decides it.
				if (String.IsNullOrEmpty(semanticTable.DataSetName))
				{
					// Set data source name.
					semanticTable.DataSetName = dataSetName;
				}
			}
		}

		#endregion
	}

	#endregion
}
