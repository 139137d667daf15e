/*
 * Shows one grid row per distinct tag attribute (matched by name and value type) and one check-box
 * column per history settings group of the historical manager, so a user can choose which
 * attributes of one or more tags each group records. LoadSources builds a TagHistorySourceBuilder
 * per tag, adds the group columns, fills the attribute rows, then pre-checks cells from the
 * builders' current SettingsGroupAndAttributes. GetBuilders reads the grid back into new builders
 * and stores them over the old ones in m_builders, so LoadSources must run first. Check-box edits
 * are committed at once, and each committed change in a group column raises SelectionChanging.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Ralvatix.ObjectModel.AttributeManaging;
using Ralvatix.ObjectModel.HistoricalService.Resources;
using Ralvatix.ObjectModel.HistoricalServiceInterfaces;
using Ralvatix.ObjectModel.ProjectManaging;
using Ralvatix.ObjectModel.TagManaging;
using Ralvatix.ObjectModel.Trees;
using Ralvatix.Tools;
using Ralvatix.Tools.UIBlocks;
using AttributeValue = Ralvatix.Tools.AttributeValue;

namespace Ralvatix.ObjectModel.HistoricalService.Design
{
	/// <summary>
	/// Класс, который отображает таблицу для задания настроек.
	/// </summary>
	[Obsolete("Класс устарел и заменен на SelectAttributesForGroupTrendTagsControl !!!")]
	public partial class EditHistorySourcesForTagControl : UserControl
	{
		/// <summary>
		/// В этом подключаемом компоненте имеется число колонок, которое нужно поддерживать в процессе работы.
		/// Причем, это число колонок, скорее постоянное.
		/// Это неизменные колонки.
		/// На них есть ссылки в других местах.
		/// Потому обязательно должно быть FixedCountColumns колонок (m_imageColumn, m_nameColumn, m_usernameColumn, m_typeColumn).
		/// </summary>
		private const int FixedCountColumns = 4;
		/// <summary>
		/// Для загрузки атрибутов параметров.
		/// </summary>
		private IList<KeyValuePair<int, TagHistorySourceBuilder>> m_builders;
		/// <summary>
		/// Имена атрибутов каждого параметра.
		/// </summary>
		private Dictionary<int, List<string>> m_attributes;
		/// <summary>
		/// Событие на изменение выбранных атрибутов.
		/// </summary>
		public event EventHandler SelectionChanging;
		/// <summary>
		/// Конструктор.
		/// </summary>
		public EditHistorySourcesForTagControl()
		{
			InitializeComponent();
			// Subscribed here and removed in Dispose; the dirty-state handler commits check-box
			// edits so CellValueChanged fires on the click itself rather than when the cell loses
			// focus.
			m_dataGridView.CurrentCellDirtyStateChanged += m_dataGridView_CurrentCellDirtyStateChanged;
			m_dataGridView.CellValueChanged += m_dataGridView_CellValueChanged;
		}

		/// <summary>Освободить все используемые ресурсы.</summary>
		/// <param name="disposing">истинно, если управляемый ресурс должен быть удален; иначе ложно.</param>
		protected override void Dispose(bool disposing)
		{
			// The grid handlers are detached and designer components released only on explicit
			// disposal; the base call runs in both cases.
			if (disposing)
			{
				m_dataGridView.CurrentCellDirtyStateChanged -= m_dataGridView_CurrentCellDirtyStateChanged;
				m_dataGridView.CellValueChanged -= m_dataGridView_CellValueChanged;
				if (components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// Список строителей.
		/// </summary>
		public IList<KeyValuePair<int, TagHistorySourceBuilder>> Builders
		{
			get
			{
				// Returns the live list: it is null until LoadSources gets a non-empty list,
				// cleared on each reload and overwritten entry by entry in GetBuilders.
				return m_builders;
			}
		}
		/// <summary>
		/// Метод, вызываемый событием "Изменение статуса текущей ячейки".
		/// </summary>
		private void m_dataGridView_CurrentCellDirtyStateChanged(object sender, EventArgs e)
		{
			DataGridViewCell cell = m_dataGridView.CurrentCell;
			if ((cell == null) || (!m_dataGridView.IsCurrentCellDirty)) return;
			// Cells in other columns keep the normal edit cycle; only a check-box cell's value is
			// committed right away.
			if (cell.OwningColumn.GetType().Equals(typeof(DataGridViewCheckBoxColumn)) == false) return;
			m_dataGridView.CommitEdit(DataGridViewDataErrorContexts.Commit);
		}
		/// <summary>
		/// Метод, вызываемый событием "Изменение значения ячейки".
		/// </summary>
		private void m_dataGridView_CellValueChanged(object sender, DataGridViewCellEventArgs e)
		{
			// Ignores header changes and the four fixed columns, which are read-only and filled by
			// code; only group columns, while the current cell is a check-box cell, raise
			// SelectionChanging.
			if (e.RowIndex < 0 || e.ColumnIndex < FixedCountColumns) return;
			DataGridViewCell cell = m_dataGridView.CurrentCell;
			if ((cell == null) || (cell.OwningColumn.GetType().Equals(typeof(DataGridViewCheckBoxColumn)) == false)) return;
			// Copying the delegate to a local keeps the null check and the call on the same
			// subscriber list.
			EventHandler handler = SelectionChanging;
			if (handler != null)
			{
				handler(this, new EventArgs());
			}
		}
		/// <summary>
		/// Метод для загрузки объектов.
		/// </summary>
		public void LoadSources(List<TagDescriptor> tags)
		{
			// Loading starts from an empty state: old builders cleared, all rows removed, and
			// every column after the first four removed by deleting the one at index 4 repeatedly,
			// since each removal shifts the next into that slot.
			if (m_builders != null)
			{
				m_builders.Clear();
			}
			m_dataGridView.Rows.Clear();
			int countColumns = m_dataGridView.Columns.Count - FixedCountColumns;
			if (countColumns > 0)
			{
				for (int i = 0; i < countColumns; i++)
				{
					m_dataGridView.Columns.RemoveAt(FixedCountColumns);
				}
			}
			if (tags != null)
			{
				List<TagDescriptor> items = tags;
				if (items.Count > 0)
				{
					// The historical manager is taken from the first tag only and shared by every
					// builder; each tag must be a ProjectItemBoundObject whose Owner.Owner is an
					// ITaggedObjectTreeNode, or the explicit casts fail.
					IHistoricalManager historicalManager = (IHistoricalManager) ((ProjectItemBoundObject) items[0]).GetService(typeof (IHistoricalManager));
					IList<KeyValuePair<int, TagHistorySourceBuilder>> builders = new List<KeyValuePair<int, TagHistorySourceBuilder>>(items.Count);
					int tagIndex = 0;
					foreach (TagDescriptor item in items)
					{
						// The key is the tag's position in the list and later selects the tag's
						// attribute names in m_attributes; for tags [A, B] the keys are 0 and 1.
						builders.Add(new KeyValuePair<int, TagHistorySourceBuilder>(tagIndex, new TagHistorySourceBuilder(historicalManager, (ITaggedObjectTreeNode) ((ProjectItemBoundObject) item).Owner.Owner, item.Name)));
						tagIndex++;
					}
					m_builders = builders;

					// Продолжать нужно если кол-во исходных объектов строго больше, чем 0.
					if (m_builders.Count == 0) return;

					// The control stays disabled while columns and rows are rebuilt and is
					// re-enabled before SelectionChanging is raised.
					EnabledForm(false);
					// Recreated per load so its keys match the new builders.
					m_attributes = new Dictionary<int, List<string>>();

					// Добавить группы настроек
					AddSettingsGroupColumns();

					// Добавить атрибуты
					using (LongProcessUI ui = new LongProcessUI(m_builders.Count, Strings.WaitForUpdatingAttributes))
					{
						// Group columns must exist before this call, because the row template in
						// AddAttributes takes one check-box cell for each column present beyond
						// the fixed four.
						AddAttributes();
					}

					// Активизировать
					if (m_builders.Count == 1)
					{
						// A single tag uses two-state check boxes set to true; several tags use
						// three-state cells computed across all builders.
						ApplySettingsForSingleBuilder();
					}
					else
					{
						ApplySettingsForBuilders();
					}
					EnabledForm(true);
					m_dataGridView.AutoResizeRows();

					// Raised once after loading so listeners see the initial selection although no
					// cell was edited.
					EventHandler handler = SelectionChanging;
					if (handler != null)
					{
						handler(this, new EventArgs());
					}
				}
			}
		}

		/// <summary>
		/// Возвращает список строителей по всем параметрам.
		/// </summary>
		public IList<TagHistorySourceBuilder> GetBuilders()
		{
			// Rebuilds every builder from the grid; if LoadSources never loaded tags, m_builders
			// is null and Count throws NullReferenceException.
			List<TagHistorySourceBuilder> builders = new List<TagHistorySourceBuilder>();
			EnabledForm(false);
			int numberBuilders = m_builders.Count;
			using (new LongProcessUI(numberBuilders, Strings.WaitForUpdatingAttributes))
			{
				for (int index = 0; index < numberBuilders; index++)
				{
					TagHistorySourceBuilder builder = m_builders[index].Value;
					ITaggedObjectTreeNode objectNode = builder.Owner;
					string tagName = builder.TagName;
					
					// One progress step per builder, matching the count given to LongProcessUI.
					LongProcessUI.DoStep(((ObjectTreeNode)objectNode).FullName + "." + tagName);

					TaggedObject obj = (TaggedObject) objectNode.StoredObject;
					// If the node has no stored object or the object lacks the tag, the builder
					// stays unchanged in m_builders and is left out of the result, so the returned
					// list can be shorter than Builders.
					if (obj != null)
					{
						TagDescriptor tag = obj.TagDescriptors[tagName];
						if (tag != null)
						{
							List<KeyValuePair<Guid, string[]>> settingGroups = new List<KeyValuePair<Guid, string[]>>(20);
							DataGridViewColumnCollection columns = m_dataGridView.Columns;
							// Each column after the fixed four carries its IHistorySettingsGroup
							// in Tag, set by AddSettingsGroupColumns.
							for (int i = FixedCountColumns; i < columns.Count; i++)
							{
								IHistorySettingsGroup settingsGroup = (IHistorySettingsGroup) columns[i].Tag;
								List<string> attributes = new List<string>(100);
								ICollection<AttributeDescriptor> attrList = tag.AttributeDescriptors;
								// настройки
								foreach (AttributeDescriptor attr in attrList)
								{
									string attrName = attr.Name;

									foreach (DataGridViewRow row in m_dataGridView.Rows)
									{
										DataGridViewCellCollection cells = row.Cells;
										object cellValue = cells[i].Value;
										// A row belongs to this attribute only when both name and
										// the value type kept in the type cell's Tag match, as in
										// the duplicate test of AddAttributes; cells with no value
										// are skipped.
										if (cells["m_nameColumn"].Value.Equals(attrName)
										    && ((AttributeValue.TypeCode) cells["m_typeColumn"].Tag == attr.ValueType)
										    && cellValue != null)
										{
											// Three-state columns (several tags) hold CheckState
											// values and two-state columns (one tag) hold bool, so
											// both checked forms are accepted.
											if (cellValue.Equals(CheckState.Checked) || cellValue.Equals(true))
											{
												attributes.Add(attrName);
											}
											else if (cellValue.Equals(CheckState.Indeterminate))
											{
												// An indeterminate cell keeps each tag as it was:
												// the attribute stays only if the old builder listed
												// it under the same group id. Example: Value
												// indeterminate in group G, tag A had Value in G,
												// tag B did not, so A keeps it and B stays without.
												foreach (KeyValuePair<Guid, string[]> pair in builder.SettingsGroupAndAttributes)
												{
													if (pair.Key == settingsGroup.Id)
													{
														foreach (string name in pair.Value)
														{
															if (name == attrName)
															{
																attributes.Add(attrName);
																break;
															}
														}
													}
												}
											}
										}
									}
								}
								// Groups with no chosen attributes are left out of the new
								// builder.
								if (attributes.Count > 0)
								{
									settingGroups.Add(new KeyValuePair<Guid, string[]>(settingsGroup.Id, attributes.ToArray()));
								}
							}
							TagHistorySourceBuilder oldBuilder = builder;
							TagHistorySourceBuilder newBuilder = new TagHistorySourceBuilder(oldBuilder.Owner, oldBuilder.TagName,
							                                                                 settingGroups.ToArray
								                                                                 ());
							// The original key is kept so m_attributes lookups still match after
							// the replacement.
							m_builders[index] = new KeyValuePair<int, TagHistorySourceBuilder>(m_builders[index].Key, newBuilder);
							builders.Add(newBuilder);
						}
					}
				}
			}
			EnabledForm(true);
			return builders;
		}

		/// <summary>
		/// Метод, который определяет дружественное отображение атрибутов.
		/// Отображает атрибуты, которые можно архивировать.
		/// </summary>
		/// <param name="attribute">Атрибут.</param>
		/// <returns>Отображение.</returns>
		private static bool CheckTrending(AttributeDescriptor attribute)
		{
			// Only Object-typed attributes fail this test; AddAttributes gives them a warning icon
			// instead of the ok icon but still adds their row.
			return attribute.ValueType != AttributeValue.TypeCode.Object;
		}
		/// <summary>
		/// Добавляем группы настроек.
		/// </summary>
		private void AddSettingsGroupColumns()
		{
			// Reaches the manager through the first builder's Owner; if none is found, no group
			// columns are added and rows get only the four fixed cells.
			IHistoricalManager historicalManager = (IHistoricalManager) ((ProjectItemBoundObject) m_builders[0].Value.Owner).GetService(typeof (IHistoricalManager));
			if (historicalManager == null) return;

			ICollection<IHistorySettingsGroup> settingsGroups = historicalManager.HistorySettingsGroups;
			foreach (IHistorySettingsGroup settingsGroup in settingsGroups)
			{
				// The constructor argument makes the columns three-state only when more than one
				// tag is loaded.
				DataGridViewCheckBoxColumn col = new DataGridViewCheckBoxColumn(m_builders.Count > 1)
					                                 {
						                                 Tag = settingsGroup,
						                                 HeaderText = settingsGroup.Name
					                                 };
				m_dataGridView.Columns.Add(col);
			}
		}

		/// <summary>
		/// Добавление атрибутов.
		/// </summary>
		private void AddAttributes()
		{
			// Template row with the four fixed cells plus one check-box cell per group column,
			// cloned for every new attribute so each row's cells line up with the columns.
			DataGridViewRow row = new DataGridViewRow();
			row.Cells.Add(new DataGridViewImageCell());
			row.Cells.Add(new DataGridViewTextBoxCell());
			row.Cells.Add(new DataGridViewTextBoxCell());
			row.Cells.Add(new DataGridViewTextBoxCell());

			for (int i = FixedCountColumns; i < m_dataGridView.Columns.Count; i++)
			{
				row.Cells.Add(new DataGridViewCheckBoxCell(m_builders.Count > 1));
			}

			foreach (KeyValuePair<int, TagHistorySourceBuilder> pair in m_builders)
			{
				LongProcessUI.DoStep(((ObjectTreeNode)pair.Value.Owner).FullName + "." + pair.Value.TagName);

				List<string> attrNames = new List<string>();
				TaggedObject obj = (TaggedObject) pair.Value.Owner.StoredObject;
				if (obj != null)
				{
					TagDescriptor tag = obj.TagDescriptors[pair.Value.TagName];
					if (tag != null)
					{
						ICollection<AttributeDescriptor> attrList = tag.AttributeDescriptors;
						foreach (AttributeDescriptor attr in attrList)
						{
							attrNames.Add(attr.Name);

							bool exist = false;
							// Attributes shared by several tags give one row; a duplicate has an
							// equal name and an equal value type read from the type cell's Tag.
							// Value as Double on two tags gives one row; Value as Double and as
							// Int32 gives two.
							foreach (DataGridViewRow curRow in m_dataGridView.Rows)
							{
								if (curRow.Cells["m_nameColumn"].Value.Equals(attr.Name)
								    && ((AttributeValue.TypeCode) curRow.Cells["m_typeColumn"].Tag == attr.ValueType))
								{
									exist = true;
									break;
								}
							}

							if (exist == false)
							{
								DataGridViewRow newRow = (DataGridViewRow) row.Clone();
								if (newRow != null)
								{
									string iconName = CheckTrending(attr) ? "Ok_small.ico" : "Warning.ico";
									newRow.Cells[0].Value = LR.GetIcon(iconName).ToBitmap();
									newRow.Cells[1].Value = attr.Name;
									newRow.Cells[2].Value = attr.UserName;
									newRow.Cells[3].Value = attr.ValueType;
									// The type is also kept in Tag because this loop and
									// GetBuilders compare the Tag against
									// AttributeDescriptor.ValueType.
									newRow.Cells[3].Tag = attr.ValueType;
									m_dataGridView.Rows.Add(newRow);
								}
							}
						}
					}
				}

				// Names are recorded per builder key, including those whose row already existed,
				// because ApplySettingsForBuilders counts how many tags have each attribute.
				if (m_attributes.ContainsKey(pair.Key) == false)
				{
					m_attributes.Add(pair.Key, attrNames);
				}
			}
		}
		/// <summary>
		/// Применение настроек, если архиватор только один.
		/// </summary>
		private void ApplySettingsForSingleBuilder()
		{
			// Rows are matched by name only, so every row with a listed name gets true in the
			// column whose group id equals the group key.
			if (m_builders.Count == 1)
			{
				foreach (KeyValuePair<Guid, string[]> group in m_builders[0].Value.SettingsGroupAndAttributes)
				{
					for (int attr = 0; attr < group.Value.Length; attr++)
					{
						for (int function = FixedCountColumns; function < m_dataGridView.Columns.Count; function++)
						{
							if ((((IHistorySettingsGroup) m_dataGridView.Columns[function].Tag).Id.Equals(group.Key)) == false) continue;
							foreach (DataGridViewRow row in m_dataGridView.Rows)
							{
								if (row.Cells["m_nameColumn"].Value.Equals(group.Value[attr]))
								{
									row.Cells[function].Value = true;
								}
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// Применение настроек.
		/// </summary>
		private void ApplySettingsForBuilders()
		{
			// For each row and group column, countAttr is the number of tags having an attribute
			// of that name and countAttrIn the number of times the builders' matching groups list
			// that name. Zero gives false, equality gives Checked, anything else Indeterminate.
			// Example: three tags, two have Value, one lists it in group G: countAttr 2,
			// countAttrIn 1, so Indeterminate; if both list it, Checked.
			foreach (DataGridViewRow row in m_dataGridView.Rows)
			{
				for (int function = FixedCountColumns; function < m_dataGridView.Columns.Count; function++)
				{
					int countAttr = 0;
					IHistorySettingsGroup settingsGroup = (IHistorySettingsGroup) m_dataGridView.Columns[function].Tag;
					int countAttrIn = 0;
					foreach (KeyValuePair<int, TagHistorySourceBuilder> info in m_builders)
					{
						foreach (KeyValuePair<Guid, string[]> group in info.Value.SettingsGroupAndAttributes)
						{
							if (settingsGroup.Id.Equals(group.Key))
							{
								foreach (string attr in group.Value)
								{
									if (attr == (string) row.Cells["m_nameColumn"].Value)
									{
										countAttrIn++;
									}
								}
							}
						}

						if (m_attributes[info.Key].Contains((string) row.Cells["m_nameColumn"].Value))
						{
							countAttr++;
						}
					}
					if (countAttrIn == 0)
					{
						row.Cells[function].Value = false;
					}
					else if (countAttrIn == countAttr)
					{
						row.Cells[function].Value = CheckState.Checked;
					}
					else
					{
						row.Cells[function].Value = CheckState.Indeterminate;
					}
				}
			}
		}


		/// <summary>
		/// Метод включения и выключения окна.
		/// </summary>
		private void EnabledForm(bool flag)
		{
			// Disabling the whole user control blocks edits while a LongProcessUI runs.
			Enabled = flag;
		}
	}
}
