/*
 * Lets a user rebind a group of tags by dragging source tags onto rows of a collection editor grid
 * while holding Alt. Each dragged tag is paired with a destination tag, and a rebinding template
 * is applied to the pairs. While the drag moves, the rows that would receive tags are painted with
 * the selection colours and restored on the next move or on drop. RebindingTags picks the template
 * either from the toolbar drop-down or from a selection dialog. GetToolbarItems builds the toolbar
 * and loads the template list, and every drag method reaches the editor control's Grid, so that
 * control must be set first.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;
using System.Windows.Forms;
using Ralvatix.InterfaceProvider;
using Ralvatix.ObjectModel.AttributeManaging;
using Ralvatix.ObjectModel.BindingTemplates;
using Ralvatix.ObjectModel.Resources;
using Ralvatix.ObjectModel.TagManaging;
using Ralvatix.ObjectModel.Trees.Design;
using Ralvatix.Tools;
using static Ralvatix.Tools.AttributeValue;
using Ralvatix.Tools.Utilities;
using Ralvatix.ObjectModel.ReBindingTemplates;
using TD.SandBar;
using Ralvatix.Tools.ViewControllers;

namespace Ralvatix.ObjectModel.ReBindingTemplates
{
	/// <summary>
	/// вспомогательный класс перетаскивания сигналов для их перепривязки
	/// </summary>
	internal class TagRebindingDragDropHelper : IRebindingDragDropHelper, ICloneable
	{
		/// <summary>
		/// Created and disposed on each click of the template settings button; it holds a live form
		/// only while that modal dialog is open.
		/// </summary>
		private RebindingTagsTemplatesForm _templatesForm;
		/// <summary>
		/// Opens the template settings dialog; its Activate handler is attached in GetToolbarItems.
		/// </summary>
		private readonly ButtonItem _selectTemplateDialogButton = new ButtonItem();
		/// <summary>
		/// Toggle whose checked state mirrors ShowTemplateSelectDialog.
		/// </summary>
		private readonly ButtonItem _showSelectTemplateDialogButton = new ButtonItem();
		/// <summary>
		/// Its text shows the selected template's name, and its items are rebuilt by
		/// LoadDropDownMenu.
		/// </summary>
		private readonly DropDownMenuItem _dropDownMenu = new DropDownMenuItem();
		private readonly ButtonItem _exportToExcelButton = new ButtonItem();
		/// <summary>
		/// Template used by drops while the dialog toggle is off; written only through
		/// SelectedTemplate, which ignores null.
		/// </summary>
		private TagRebindingTemplate _selectedTemplate;
		/// <summary>
		/// Templates from LoadSaveTagRebindingTemplatesHelper plus one trailing default-settings
		/// entry; refilled by GetToolbarItems and after the settings dialog closes.
		/// </summary>
		private List<TagRebindingTemplate> _templates;
		private CollectionEditorControl _editorControl;

		/// <summary>
		/// Used by Clone; leaves the editor control null until Initialize sets it.
		/// </summary>
		public TagRebindingDragDropHelper()
		{
		}

		/// <summary>
		/// Also sets up the dialog toggle with the settings tooltip and icon; GetToolbarItems later
		/// replaces that tooltip and icon with its own.
		/// </summary>
		public TagRebindingDragDropHelper(CollectionEditorControl editorControl)
		{
			Constraints.ParameterNotNull(editorControl, "editorControl");

			EditorControl = editorControl;

			ShowTemplateSelectDialog = false;
			_showSelectTemplateDialogButton.ToolTipText = ToolTip;
			_showSelectTemplateDialogButton.Icon = Icon;
			_showSelectTemplateDialogButton.Checked = ShowTemplateSelectDialog;
			_showSelectTemplateDialogButton.Activate += OnShowSelectTemplateDialog_Activate;
		}

		public CollectionEditorControl EditorControl
		{
			get { return _editorControl; }
			set { _editorControl = value; }
		}

		public System.Drawing.Icon Icon
		{
			get { return Ralvatix.ObjectModel.Resources.LR.GetIcon("RebindingTemplates.ico"); }
		}

		public string ToolTip
		{
			get { return Ralvatix.ObjectModel.Resources.Strings.GroupRebindingTagsConfigureTemplatesTooltip; }
		}

		/// <summary>
		/// When true, every drop opens the template selection dialog and Check accepts tag
		/// descriptors; when false, drops use SelectedTemplate directly if one exists.
		/// </summary>
		public bool ShowTemplateSelectDialog { get; set; }

		/// <summary>
		/// выбранный шаблон привязки сигналов
		/// </summary>
		private TagRebindingTemplate SelectedTemplate
		{
			get
			{
				return _selectedTemplate;
			}
			set
			{
				// A null value leaves both the previous selection and the drop-down caption
				// unchanged.
				if (value == null)
				{
					return;
				}
				_selectedTemplate = value;
				_dropDownMenu.Text = _selectedTemplate.Name;
			}
		}

		/// <summary>
		/// обновляет содержимое спискового меню выпадающего списка панели инструментов
		/// </summary>
		private void LoadDropDownMenu()
		{
			// Clearing first matters because this runs again after each settings dialog and would
			// otherwise append duplicate entries.
			_dropDownMenu.Items.Clear();

			foreach (TagRebindingTemplate template in _templates)
			{
				// Add returns the new item's index, used to fetch the item so its template can be
				// stored in Tag for ActivateTemplate to read back.
				int key = _dropDownMenu.Items.Add(template.Name);
				MenuButtonItem item = _dropDownMenu.Items[key];
				item.Activate += ActivateTemplate;
				item.Tag = template;
			}
		}

		/// <summary>
		/// Начало привязки сигналов
		/// </summary>
		/// <param name="tagRebindingPairs">пары описывающие группу сигналов</param>
		private void RebindingTags(List<RebindingTagPair> tagRebindingPairs)
		{
			TagRebindingTemplate template = null;

			// The dialog opens, preselected with the current template, when the user asked for it
			// or nothing is selected yet; cancelling ends the method with nothing applied and no
			// error form.
			if (ShowTemplateSelectDialog || SelectedTemplate == null)
			{
				using (RebindingTemplateSelectForm selectTemplate = new RebindingTemplateSelectForm(SelectedTemplate))
				{
					if (selectTemplate.ShowDialog() == DialogResult.OK)
					{
						template = selectTemplate.SelectedTemplate;
					}
					else
					{
						return;
					}
				}
			}
			else if (!ShowTemplateSelectDialog)
			{
				template = SelectedTemplate;
			}
			if (template != null)
			{
				TagRebindingTemplateApplyHelper.ApplyTemplate(tagRebindingPairs, template);
			}
			else
			{
				// Reached when the dialog returned OK without a template; an entry with a null
				// pair carries the no-template message into the error form below.
				TagRebindingTemplateApplyHelper.ErrorsInfo.Add(new KeyValuePair<RebindingTagPair, string>(null, Ralvatix.ObjectModel.Resources.Strings.NoSelectedRebindingTemplate));
			}

			// Any entries in ErrorsInfo, whether from applying the template or from the
			// missing-template case, are shown in one modal form.
			if (TagRebindingTemplateApplyHelper.ErrorsInfo.Count > 0)
			{
				using (var form = new RebindingErrorForm(TagRebindingTemplateApplyHelper.ErrorsInfo))
				{
					form.ShowDialog();
				}
			}
		}

		/// <summary>
		/// Возвращает перетаскиваемые сигналы
		/// </summary>
		/// <param name="firstSelectedTag"></param>
		/// <param name="count">количество перетаскиваемых сигналов</param>
		/// <returns>перетаскиваемые сигналы</returns>
		private List<TagDescriptor> GetFollowingTags(TagDescriptor firstSelectedTag, int count)
		{
			// Destinations for a drop on an unselected row: consecutive items of the whole
			// collection, starting at the drop target.
			IList objs = EditorControl.ItemsCollection;
			return GetDescriptors(objs, firstSelectedTag, count);
		}

		private List<TagDescriptor> GetDescriptors(IList objs, TagDescriptor firstSelectedTag, int count)
		{
			// lastIndex is a count capped by the items left from startIndex. Example: 10 items,
			// target at index 7, 5 dragged: Math.Min(5, 3) = 3, so items 7, 8 and 9 are returned.
			// Items that are not TagDescriptor enter the list as null.
			int startIndex = objs.IndexOf(firstSelectedTag);
			int lastIndex = Math.Min(count, objs.Count - startIndex);
			List<TagDescriptor> descriptors = new List<TagDescriptor>();
			for (int i = startIndex; i < (startIndex + lastIndex); i++)
			{
				TagDescriptor tag = objs[i] as TagDescriptor;
				descriptors.Add(tag);
			}

			return descriptors;
		}

		private List<TagDescriptor> GetSelectedTags(TagDescriptor firstSelectedTag, int count)
		{
			// The selection is unwrapped from view controllers to model items, and the run starts
			// at the drop target within that selection order.
			IList objs = EditorControl.SelectedItems;
			List<object> modelItems = new List<object>();
			foreach (ViewController selectedViewController in objs)
			{
				modelItems.Add(selectedViewController.ModelItem);
			}
			return GetDescriptors(modelItems, firstSelectedTag, count);
		}

		private List<TagDescriptor> GetAllSelectedTags()
		{
			// Used by the CSV export to cover every selected row; model items that are not tags
			// become null entries.
			return ((IEnumerable<ViewController>)EditorControl.SelectedItems).Select((ViewController selectedItem) => selectedItem.ModelItem as TagDescriptor).ToList<TagDescriptor>();
		}
		
		/// <summary>  
		/// обрабатывает событие возникающее при клике по кнопке выбора диалога  
		/// </summary>  
		/// <param name="sender"></param>  
		/// <param name="e"></param>  
		private void OnShowSelectTemplateDialog_Activate(object sender, EventArgs e)
		{
			// Flips the toggle and copies its state into the flag read by RebindingTags and Check.
			_showSelectTemplateDialogButton.Checked = !_showSelectTemplateDialogButton.Checked;
			ShowTemplateSelectDialog = _showSelectTemplateDialogButton.Checked;
		}

		/// <summary>  
		/// обрабатывает событие возникающее при экспорте в csv  
		/// </summary>  
		/// <param name="sender"></param>  
		/// <param name="e"></param>  
		private void OnExportToExcel_Activate(object sender, EventArgs e)
		{
			using FileDialog dlg = new SaveFileDialog();
			// Nothing is built or written unless the save dialog returns OK.
			dlg.Filter = Ralvatix.ObjectModel.Resources.Strings.CsvFileNameEditor_Filter;
			if (dlg.ShowDialog(EditorControl) == DialogResult.OK)
			{
				List<TagDescriptor> selectedDescriptors = GetAllSelectedTags();
				StringBuilder stringBuilder = new StringBuilder();
				// Writes one line per attribute of each selected tag with these fields: full tag
				// name, 1-based attribute position, name, user name, value type display name,
				// size, read-only flag and default value text. Each field is followed by the
				// current UI culture's list separator, so every line ends with a separator.
				// Example: a tag with 3 attributes yields lines numbered 1, 2 and 3.
				foreach (TagDescriptor tagDescriptor in selectedDescriptors)
				{
					AttributeDescriptorCollection attrDescrs = tagDescriptor.AttributeDescriptors;
					for (int i = 0; i < attrDescrs.Count; i++)
					{
						var attrDescr = attrDescrs[i];
						stringBuilder.Append(tagDescriptor.FullName);
						stringBuilder.Append(System.Globalization.CultureInfo.CurrentUICulture.TextInfo.ListSeparator);
						stringBuilder.Append(i + 1);
						stringBuilder.Append(System.Globalization.CultureInfo.CurrentUICulture.TextInfo.ListSeparator);
						stringBuilder.Append(attrDescr.Name);
						stringBuilder.Append(System.Globalization.CultureInfo.CurrentUICulture.TextInfo.ListSeparator);
						stringBuilder.Append(attrDescr.UserName);
						stringBuilder.Append(System.Globalization.CultureInfo.CurrentUICulture.TextInfo.ListSeparator);
						stringBuilder.Append(TypeUtilities.GetEnumValueDisplayName(attrDescr.ValueType, typeof(Ralvatix.Tools.AttributeValue.TypeCode)));
						stringBuilder.Append(System.Globalization.CultureInfo.CurrentUICulture.TextInfo.ListSeparator);
						stringBuilder.Append(attrDescr.Size);
						stringBuilder.Append(System.Globalization.CultureInfo.CurrentUICulture.TextInfo.ListSeparator);
						stringBuilder.Append(attrDescr.IsValueReadOnly);
						stringBuilder.Append(System.Globalization.CultureInfo.CurrentUICulture.TextInfo.ListSeparator);
						stringBuilder.Append(attrDescr.DefaultValueAsString);
						stringBuilder.Append(System.Globalization.CultureInfo.CurrentUICulture.TextInfo.ListSeparator);
						stringBuilder.Append(Environment.NewLine);
					}
				}
				try
				{
					// FileMode.Create overwrites an existing file of the chosen name.
					using (FileStream stream = new FileStream(dlg.FileName, FileMode.Create, FileAccess.Write))
					{
						// The text is encoded with code page 1251; AutoFlush pushes it into the
						// stream before the using block closes the stream.
						StreamWriter writer = new StreamWriter(stream, System.Text.Encoding.GetEncoding(1251));
						writer.AutoFlush = true;
						writer.Write(stringBuilder.ToString());
					}
				}
				catch (IOException ex)
				{
					// The error code is read from the thread's last Win32 error instead of from
					// the exception object.
					int errorCode = Marshal.GetLastWin32Error();
					// Error code 32 is the sharing violation: the file is open in another program.
					// This case gets its own message; other IO errors show the error text.
					if (errorCode == 32)
					{
						string errorMessage =
							string.Format(Ralvatix.ObjectModel.Resources.Strings.FileIsUsedByAnotherProgram,
								dlg.FileName);
						MessageBox.Show(
							string.Format("{0}.\n\n{1}.", errorMessage,
								Ralvatix.ObjectModel.Resources.Strings.CloseFileAndTryAgain),
							Ralvatix.ObjectModel.Resources.Strings.CouldnotGetAccessToTheFile, MessageBoxButtons.OK,
							MessageBoxIcon.Warning);
					}
					else
					{
						MessageBox.Show(ex.Message,
							Ralvatix.ObjectModel.Resources.Strings.CouldnotGetAccessToTheFile, MessageBoxButtons.OK,
							MessageBoxIcon.Warning);
					}
				}
			}
		}

		/// <summary>
		/// Обрабатывает событие выбора шаблона
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void ActivateTemplate(object sender, EventArgs e)
		{
			TagRebindingTemplate template = null;
			// Only menu items whose Tag holds a template change the selection; any other sender is
			// ignored.
			MenuButtonItem item = sender as MenuButtonItem;
			if (item != null)
			{
				template = item.Tag as TagRebindingTemplate;
			}
			if (template != null)
			{
				SelectedTemplate = template;
			}
		}

		/// <summary>
		/// Обрабатывает событие нажатия кнопки диалога настройки шаблонов
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void OnSelectTemplateDialog_Activate(object sender, EventArgs e)
		{
			// The dialog is modal, so the reload below runs after it closes and the drop-down
			// reflects the edits made there.
			_templatesForm = new RebindingTagsTemplatesForm();
			_templatesForm.ShowDialog();
			_templatesForm.Dispose();

			_templates = LoadSaveTagRebindingTemplatesHelper.LoadTemplates();
			_templates.Add(new TagRebindingTemplate { Name = Ralvatix.ObjectModel.Resources.Strings.DefaultSettings });
			LoadDropDownMenu();
			// An existing selection is kept; the count test always passes here because the default
			// entry has just been added.
			if (SelectedTemplate == null && _templates.Count > 0)
			{
				SelectedTemplate = _templates[0];
			}
		}

		/// <summary>
		/// True only for a tag descriptor while the dialog toggle is on.
		/// </summary>
		public bool Check(object modelItem)
		{
			return modelItem is TagDescriptor && ShowTemplateSelectDialog;
		}

		/// <summary>
		/// Инициализация свойств
		/// </summary>
		public void Initialize(CollectionEditorControl editorControl)
		{
			// Replaces any current control; needed for helpers built by the parameterless
			// constructor, such as Clone results.
			Constraints.ParameterNotNull(editorControl, "editorControl");

			_editorControl = editorControl;
		}

		public DragDropEffects GetAllowedDragDropEffects(Point point, IList objects)
		{
			// Link is returned only when the first object is a tag, Alt is the only modifier held
			// (Alt with Ctrl or Shift gives None), and the point lies on a grid cell.
			if (objects.Count <= 0)
			{
				return DragDropEffects.None;
			}
			if (!(objects[0] is TagDescriptor))
			{
				return DragDropEffects.None;
			}
			if (Control.ModifierKeys != Keys.Alt)
			{
				return DragDropEffects.None;
			}
			// The point arrives in screen coordinates; HitTest reports -1 for the row or column
			// over headers or empty space.
			point = _editorControl.Grid.PointToClient(point);
			DataGridView.HitTestInfo info = _editorControl.Grid.HitTest(point.X, point.Y);

			if (info.RowIndex == -1 || info.ColumnIndex == -1)
			{
				return DragDropEffects.None;
			}

			return DragDropEffects.Link;
		}

		/// <summary>
		/// Подсветка строк под перетаскиваемыми объектами
		/// </summary>
		/// <param name="point"></param>
		/// <param name="objects"></param>
		public void AdditionalDragDropAction(Point point, IList objects)
		{

			if (objects.Count <= 0)
			{
				return;
			}
			if (!(objects[0] is TagDescriptor))
			{
				return;
			}
			// Old highlighting is cleared on every call before the Alt and position checks, so
			// releasing Alt or leaving the cells removes it.
			LowlightRows();

			if (Control.ModifierKeys != Keys.Alt)
			{
				return;
			}

			point = _editorControl.Grid.PointToClient(point);
			DataGridView.HitTestInfo info = _editorControl.Grid.HitTest(point.X, point.Y);

			if (info.RowIndex <= -1 || info.ColumnIndex <= -1)
			{
				return;
			}
			// Nothing is painted over a selected row, because a drop there targets the selection,
			// which already shows selection colours.
			if (!_editorControl.Grid.Rows[info.RowIndex].Selected)
			{
				HighlightRows(info.RowIndex, objects.Count);
			}
		}

		/// <summary>
		/// Сородержит логику того, что будет происходить при перетаскивании
		/// </summary>
		/// <param name="point"></param>
		/// <param name="sourceObjects"></param>
		public bool DoAction(Point point, IList sourceObjects)
		{
			if (sourceObjects.Count <= 0)
			{
				return false;
			}
			if (!(sourceObjects[0] is TagDescriptor))
			{
				return false;
			}
			// Clears the drag highlight before any outcome of the drop.
			LowlightRows();

			if (Control.ModifierKeys != Keys.Alt)
			{
				return false;
			}
			List<RebindingTagPair> rebindingPairs = new List<RebindingTagPair>();

			point = _editorControl.Grid.PointToClient(point);
			DataGridView.HitTestInfo info = _editorControl.Grid.HitTest(point.X, point.Y);

			if (info.RowIndex == -1 || info.ColumnIndex == -1)
			{
				return false;
			}

			// Each grid row holds its ViewController in Tag, and that controller's model item is
			// the first destination.
			TagDescriptor firtSelectedTag =
				(_editorControl.Grid.Rows[info.RowIndex].Tag as Ralvatix.Tools.ViewControllers.ViewController).ModelItem as
					TagDescriptor;

			// A drop on a selected row pairs with selected tags from that row onward; otherwise it
			// pairs with consecutive rows of the whole collection.
			List<TagDescriptor> destinationDescriptors =
				_editorControl.Grid.Rows[info.RowIndex].Selected
					? GetSelectedTags(firtSelectedTag, sourceObjects.Count)
					: GetFollowingTags(firtSelectedTag, sourceObjects.Count);

			// Pairs are built index by index, destination first. The destination list can be
			// shorter: with 5 dragged and 3 destinations, only the first 3 dragged tags are
			// paired. Sources that are not tags pair as null.
			for (int i = 0; i < destinationDescriptors.Count; i++)
			{
				rebindingPairs.Add(new RebindingTagPair(destinationDescriptors[i],
					sourceObjects[i] as TagDescriptor));
			}

			RebindingTags(rebindingPairs);
			// True means the drop was handled, even if the dialog was cancelled or errors were
			// shown.
			return true;
		}

		public ToolbarItemBase[] GetToolbarItems()
		{
			List<ToolbarItemBase> items = new List<ToolbarItemBase>();

			_selectTemplateDialogButton.ToolTipText = Ralvatix.ObjectModel.Resources.Strings.GroupRebindingTagsConfigureTemplatesTooltip;
			_selectTemplateDialogButton.Icon = Icon;
			_selectTemplateDialogButton.Activate += OnSelectTemplateDialog_Activate;
			_selectTemplateDialogButton.BeginGroup = true;
			_selectTemplateDialogButton.Tag = this;
			items.Add(_selectTemplateDialogButton);

			_dropDownMenu.ToolTipText = Ralvatix.ObjectModel.Resources.Strings.GroupRebindingTagsDropDownTemplatesTooltip;

			// Same reload as after the settings dialog: load, append the default entry, rebuild
			// the menu, select the first entry when none is selected.
			_templates = LoadSaveTagRebindingTemplatesHelper.LoadTemplates();
			_templates.Add(new TagRebindingTemplate { Name = Ralvatix.ObjectModel.Resources.Strings.DefaultSettings });
			LoadDropDownMenu();
			if (SelectedTemplate == null && _templates.Count > 0)
			{
				SelectedTemplate = _templates[0];
			}

			_dropDownMenu.Tag = this;
			items.Add(_dropDownMenu);

			// Each toolbar build resets the toggle to off, so drops use the drop-down template
			// until the user turns the toggle on.
			ShowTemplateSelectDialog = false;
			_showSelectTemplateDialogButton.ToolTipText = Ralvatix.ObjectModel.Resources.Strings.GroupRebindingTemplateAskTooltip;
			_showSelectTemplateDialogButton.Icon = Ralvatix.ObjectModel.Resources.LR.GetIcon("RebindingWindow.ico");
			_showSelectTemplateDialogButton.Checked = ShowTemplateSelectDialog;
			// Removing before adding leaves one subscription even when the constructor already
			// attached this handler.
			_showSelectTemplateDialogButton.Activate -= OnShowSelectTemplateDialog_Activate;
			_showSelectTemplateDialogButton.Activate += OnShowSelectTemplateDialog_Activate;
			_showSelectTemplateDialogButton.Tag = this;
			items.Add(_showSelectTemplateDialogButton);

			_exportToExcelButton.ToolTipText = Ralvatix.ObjectModel.Resources.Strings.ExportToCSV;
			_exportToExcelButton.Icon = Ralvatix.ObjectModel.Resources.LR.GetIcon("Excel.ico");
			_exportToExcelButton.Activate += OnExportToExcel_Activate;
			_exportToExcelButton.Tag = this;
			items.Add(_exportToExcelButton);

			return items.ToArray();
		}

		/// <summary>
		/// Снимает подсветку с отображаемых невыделенных строк
		/// </summary>
		public void LowlightRows()
		{
			// только для DataGridView
			int firstIndex = _editorControl.Grid.FirstDisplayedScrollingRowIndex;
			// Only displayed rows are restored; DisplayedRowCount(true) counts a partly visible
			// last row. Example: first displayed row 20 with 8 displayed gives rows 20 to 27.
			// Unselected cells get their inherited colours back, undoing HighlightRows.
			int lastIndex = _editorControl.Grid.DisplayedRowCount(true) + firstIndex;

			for (int i = firstIndex; i < lastIndex; i++)
			{
				DataGridViewRow row = _editorControl.Grid.Rows[i];
				if (!row.Selected)
				{
					foreach (DataGridViewCell cell in row.Cells)
					{
						cell.Style.BackColor = row.InheritedStyle.BackColor;
						cell.Style.ForeColor = row.InheritedStyle.ForeColor;
					}
				}
			}
		}

		/// <summary>
		/// Подсвечивает перетаскиваемые сигналы
		/// </summary>
		/// <param name="rowIndex">строка области отображения, которая соответствует перетаскиваемому сигналу</param>
		/// <param name="count">количество перетаскиваемых сигналов</param>
		public void HighlightRows(int rowIndex, int count)
		{
			// rowIndex has to fall within the displayed rows, as checked by
			// Constraints.CheckBounds.
			Constraints.CheckBounds(rowIndex, _editorControl.Grid.FirstDisplayedScrollingRowIndex, _editorControl.Grid.FirstDisplayedScrollingRowIndex + _editorControl.Grid.DisplayedRowCount(true), "rowIndex");
			DataGridViewRow firtDataGridViewRow = _editorControl.Grid.Rows[rowIndex];
			if (firtDataGridViewRow.Selected)
			{
				return;
			}
			int lastIndex = (_editorControl.Grid.FirstDisplayedScrollingRowIndex + _editorControl.Grid.DisplayedRowCount(true));
			// Painting stops at the last displayed row or after count rows, whichever comes first.
			// Example: lastIndex 28, rowIndex 25, count 5 gives maxVisibleCount 3, so rows 25 to
			// 27 are painted. Selected rows in the run keep their colours.
			int maxVisibleCount = lastIndex - rowIndex;
			int i;
			for (i = rowIndex; i < rowIndex + Math.Min(maxVisibleCount, count); i++)
			{
				DataGridViewRow row = _editorControl.Grid.Rows[i];
				if (!row.Selected)
				{
					foreach (DataGridViewCell cell in row.Cells)
					{
						cell.Style.BackColor = row.InheritedStyle.SelectionBackColor;
						cell.Style.ForeColor = row.InheritedStyle.SelectionForeColor;
					}
				}
			}
		}

		public object Clone()
		{
			// The clone is a new helper without an editor control, templates or selection, so
			// Initialize has to run before it handles drags.
			TagRebindingDragDropHelper result = new TagRebindingDragDropHelper();
			return result;
		}
	}
}
