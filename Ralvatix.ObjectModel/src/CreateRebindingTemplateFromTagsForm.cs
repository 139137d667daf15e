/*
 * Lets the user pick a destination tag and a source tag, then match each destination attribute to
 * a source attribute of a convertible type; GetPairs returns the result as name pairs. Choosing
 * either tag rebuilds everything. The source attributes are wrapped with an IsUsed flag, and each
 * destination attribute gets a grid row, pre-filled with an unused source attribute of the same
 * name. Each row's drop-down offers the unused convertible source attributes. When the user
 * changes a choice, the old attribute is released, the new one is claimed and the other rows'
 * lists are rebuilt, so a claimed attribute leaves every other list. OK is enabled only while some
 * source attribute is claimed.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Ralvatix.ObjectModel.AttributeManaging;
using Ralvatix.ObjectModel.BindingTemplates;
using Ralvatix.ObjectModel.TagManaging;
using Ralvatix.Tools;
using static Ralvatix.Tools.AttributeValue;

using AttributeDescriptor = Ralvatix.ObjectModel.AttributeManaging.AttributeDescriptor;
using TypeCode = Ralvatix.Tools.AttributeValue.TypeCode;

namespace Ralvatix.ObjectModel
{
    public partial class CreateRebindingTemplateFromTagsForm : Form
    {
        /// <summary>
        /// Set from the source browse dialog; null until a tag is picked or when the dialog returns
        /// no tag.
        /// </summary>
        private TagDescriptor _sourceTag;
        /// <summary>
        /// Set from the destination browse dialog; the grid is only built once both tags are
        /// non-null.
        /// </summary>
        private TagDescriptor _destinationTag;
        /// <summary>
        /// One wrapper per attribute of the source tag, rebuilt by LoadAttributes. Its IsUsed flag
        /// hides an attribute from the lists offered in other rows.
        /// </summary>
        private readonly List<ExtendedAttributeDescriptor> _extendedSourceTagAttributeDescriptors = new List<ExtendedAttributeDescriptor>();
        /// <summary>
        /// Value the source cell's editor last showed; the selection handler releases this
        /// attribute before claiming the new one.
        /// </summary>
        private object _lastSelectedSourceTagAttributeCellValue;
        /// <summary>
        /// Grid address of the cell whose value was recorded, so a selection change in another cell
        /// is not taken as a change to this one.
        /// </summary>
        private Point _lastSelectedSourceTagAttributeCellAddress;

        public CreateRebindingTemplateFromTagsForm()
        {
            InitializeComponent();

            // Nothing is claimed yet, so this starts with OK disabled.
            UpdateUI();
        }

        private void OnBrowseDestinationTagButtonClick(object sender, EventArgs e)
        {
            using (SelectTagForm selectTagForm = new SelectTagForm())
            {
                DialogResult dialogResult = selectTagForm.ShowDialog();
                if (dialogResult == DialogResult.OK)
                {
                    _destinationTag = selectTagForm.SelectedTagDescriptor;
                    _destinationTagTextBox.Text = _destinationTag != null
                        ? String.Format("{0}.{1}", selectTagForm.FullPath, _destinationTag.Name)
                        : String.Empty;
                    // Any change of tag discards every existing mapping, because LoadAttributes
                    // clears the grid and the claims. Cancel leaves the form as it was.
                    LoadAttributes();
                }
            }
        }

        private void OnBrowseSourceTagButtonClick(object sender, EventArgs e)
        {
            using (SelectTagForm selectTagForm = new SelectTagForm())
            {
                DialogResult dialogResult = selectTagForm.ShowDialog();
                if (dialogResult == DialogResult.OK)
                {
                    _sourceTag = selectTagForm.SelectedTagDescriptor;
                    _sourceTagTextBox.Text = _sourceTag != null
                        ? String.Format("{0}.{1}", selectTagForm.FullPath, _sourceTag.Name)
                        : String.Empty;
                    // Same reset as for the destination tag: all rows and claims are rebuilt from
                    // scratch.
                    LoadAttributes();
                }
            }
        }

        private void OnAttributesDataGridViewEditingControlShowing(object sender,
            DataGridViewEditingControlShowingEventArgs e)
        {
            var comboBox = e.Control as ComboBox;
            // Only the combo editor of the source column is tracked. Edits in other columns are
            // ignored.
            if (_attributesDataGridView.CurrentCell.ColumnIndex != SourceTagColumn.Index || comboBox == null)
                return;
            // Records the value before the user changes it, so the selection handler knows which
            // attribute to release.
            _lastSelectedSourceTagAttributeCellValue = _attributesDataGridView.CurrentCell.Value;
            _lastSelectedSourceTagAttributeCellAddress = _attributesDataGridView.CurrentCellAddress;
            // DataGridView reuses one editing control across cells. Removing the handler first
            // keeps it from being attached again each time an editor is shown, which would run it
            // several times per change.
            comboBox.SelectedIndexChanged -= OnSourceTagAttributeSelectionIndexChanged;
            comboBox.SelectedIndexChanged += OnSourceTagAttributeSelectionIndexChanged;
        }

        private void OnSourceTagAttributeSelectionIndexChanged(object sender, EventArgs e)
        {
            var comboBox = sender as DataGridViewComboBoxEditingControl;
            if (comboBox == null)
                return;

            // The recorded value belongs to another cell, so releasing or claiming here would
            // change the wrong attributes.
            if (_lastSelectedSourceTagAttributeCellAddress !=
                _attributesDataGridView.CurrentCellAddress)
                return;

            // Releases the previous choice first, so picking a different attribute, or the empty
            // item, makes the old one available to other rows again.
            if (_lastSelectedSourceTagAttributeCellValue != null)
            {
                var attributeName = _lastSelectedSourceTagAttributeCellValue.ToString();
                var extendedAttribute = GetExtendedAttribute(attributeName, _extendedSourceTagAttributeDescriptors);
                if (extendedAttribute != null)
                    extendedAttribute.IsUsed = false;
            }

            // Claims the new choice. The empty item matches no attribute, so nothing is claimed
            // for it.
            if (comboBox.EditingControlFormattedValue != null)
            {
                var attributeName = comboBox.EditingControlFormattedValue.ToString();
                var extendedAttribute = GetExtendedAttribute(attributeName,
                    _extendedSourceTagAttributeDescriptors);
                if (extendedAttribute != null)
                    extendedAttribute.IsUsed = true;
            }
            // The new value becomes the "previous" one, so a second change in the same edit
            // releases it correctly.
            _lastSelectedSourceTagAttributeCellValue = comboBox.EditingControlFormattedValue;

            // Other rows must be rebuilt so the newly claimed attribute drops out of their lists
            // and the released one comes back.
            UpdateAllRowsSuitableAttributes();
            UpdateUI();
        }

        /// <summary>
        /// Rows whose destination or source cell is null or empty are skipped. Each pair is First =
        /// destination attribute name and Second = source attribute name.
        /// </summary>
        public List<StringPairEx> GetPairs()
        {
            var pairs = _attributesDataGridView.Rows
                .Cast<DataGridViewRow>()
                .Where(row =>
                    row.Cells[DestinationTagColumn.Index].Value != null && row.Cells[SourceTagColumn.Index].Value != null)
                .Select(row => new {row, destinationTagAttributeName = row.Cells[DestinationTagColumn.Index].Value.ToString()})
                .Select(a => new {a, sourceTagAttributeName = a.row.Cells[SourceTagColumn.Index].Value.ToString()})
                .Where(a => !String.IsNullOrEmpty(a.a.destinationTagAttributeName) &&
                            !String.IsNullOrEmpty(a.sourceTagAttributeName))
                .Select(a => new StringPairEx
                {
                    First = a.a.destinationTagAttributeName,
                    Second = a.sourceTagAttributeName
                })
                .ToList();
            return pairs;
        }

        private void LoadAttributes()
        {
            // Clears the grid before the null check, so removing either tag leaves an empty grid.
            _attributesDataGridView.Rows.Clear();
            _extendedSourceTagAttributeDescriptors.Clear();

            if (_destinationTag == null || _sourceTag == null)
                return;

            // Wrappers must exist before rows are built, because auto-matching and the item lists
            // both read their IsUsed flags.
            FillExtendedAttributesDescriptors(_sourceTag.AttributeDescriptors);
            UpdateAttributesDataGridView();
        }

        private void UpdateAttributesDataGridView()
        {
            foreach (AttributeDescriptor destinationAttribute in _destinationTag.AttributeDescriptors)
            {
                AttributeDescriptor suitableAttribute = GetSuitableAttribute(destinationAttribute.ValueType,
                    destinationAttribute.Name);
                // An empty string leaves the row unmapped. It is also the blank item each row's
                // list offers.
                var suitableAttributeName = suitableAttribute == null ? string.Empty : suitableAttribute.Name;

                _attributesDataGridView.Rows.Add(new object[]
                {
                    destinationAttribute.Name,
                    suitableAttributeName
                });

                // The auto-matched attribute is claimed at once, so later rows cannot auto-match
                // or list it. For example, if two source attributes share a name, the last one is
                // claimed first; a later row with that name can then still get the other one.
                if (suitableAttribute != null)
                {
                    ExtendedAttributeDescriptor extendedAttributeDescriptor =
                        GetExtendedAttribute(suitableAttribute.Name, _extendedSourceTagAttributeDescriptors);
                    if (extendedAttributeDescriptor != null)
                        extendedAttributeDescriptor.IsUsed = true;
                }
            }

            // Item lists are filled only after every row is added, so they reflect every claim
            // made during auto-matching.
            UpdateAllRowsSuitableAttributes();
            UpdateUI();
        }

        private void UpdateAllRowsSuitableAttributes()
        {
            foreach (DataGridViewRow dataGridViewRow in _attributesDataGridView.Rows)
            {
                UpdateRowSuitableAttributes(dataGridViewRow.Index, SourceTagColumn.Index);
            }
        }

        private void UpdateRowSuitableAttributes(int rowIndex, int columnIndex)
        {
            // The cell being edited is skipped. Clearing its Items would empty the list its open
            // editor is showing while the user picks from it.
            DataGridViewCell currentCell = _attributesDataGridView.CurrentCell;
            if (currentCell != null && currentCell.RowIndex == rowIndex && currentCell.ColumnIndex == columnIndex)
                return;

            DataGridViewCell destinationAttributeNameCell = GetDataGridViewCell(rowIndex, DestinationTagColumn.Index);
            var destinationAttributeName = destinationAttributeNameCell.Value.ToString();

            AttributeDescriptor destinationAttribute =
                GetAttribute(destinationAttributeName, _destinationTag.AttributeDescriptors.ToList());

            var sourceAttrbuteCell = (DataGridViewComboBoxCell) GetDataGridViewCell(rowIndex, SourceTagColumn.Index);
            sourceAttrbuteCell.Items.Clear();

            // With no matching destination attribute, the row's list stays empty.
            if (destinationAttribute == null)
                return;

            // The blank item lets the user clear a mapping.
            sourceAttrbuteCell.Items.Add(string.Empty);

            // The cell's own value is claimed and therefore missing from GetSuitableAttributes. It
            // is added back because a combo-box cell's value must appear in its Items.
            if (sourceAttrbuteCell.Value != null)
            {
                var val = sourceAttrbuteCell.Value.ToString();
                if (!string.IsNullOrEmpty(val))
                    sourceAttrbuteCell.Items.Add(val);
            }

            IEnumerable<AttributeDescriptor> suitableAttributes = GetSuitableAttributes(destinationAttribute.ValueType);
            foreach (AttributeDescriptor suitableAttribute in suitableAttributes)
            {
                sourceAttrbuteCell.Items.Add(suitableAttribute.Name);
            }
        }

        /// <summary>
        /// An attribute is offered only if it is unused and the conversion helper allows converting
        /// its type to the destination type.
        /// </summary>
        private List<AttributeDescriptor> GetSuitableAttributes(TypeCode type)
        {
            var suitableAttributes = _extendedSourceTagAttributeDescriptors
                .Select(extendedAttributeDescriptor => new
                {
                    extendedAttributeDescriptor,
                    canConvertType = AttributeValueTypeCodeConvertionHelper.CanConvertType(
                        extendedAttributeDescriptor.AttributeDescriptor.ValueType, type)
                })
                .Where(a => a.canConvertType && !a.extendedAttributeDescriptor.IsUsed)
                .Select(a => a.extendedAttributeDescriptor.AttributeDescriptor)
                .ToList();

            return suitableAttributes;
        }

        private AttributeDescriptor GetSuitableAttribute(TypeCode type, string name)
        {
            List<AttributeDescriptor> suitableAttributes = GetSuitableAttributes(type);
            // Matches by exact name among the unused convertible attributes. FindLast picks the
            // last match when names repeat, and returns null when none match.
            var suitableAttribute = suitableAttributes.FindLast(a => a.Name == name);

            return suitableAttribute;
        }

        private DataGridViewCell GetDataGridViewCell(int rowIndex, int columnIndex)
        {
            DataGridViewCell sourceAttrbuteCell = _attributesDataGridView.Rows[rowIndex].Cells[columnIndex];
            return sourceAttrbuteCell;
        }

        private void FillExtendedAttributesDescriptors(IEnumerable<AttributeDescriptor> attributes)
        {
            foreach (AttributeDescriptor attributeDescriptor in attributes)
            {
                _extendedSourceTagAttributeDescriptors.Add(new ExtendedAttributeDescriptor(attributeDescriptor));
            }
        }

        private ExtendedAttributeDescriptor GetExtendedAttribute(string name,
            List<ExtendedAttributeDescriptor> extendedAttributeDescriptors)
        {
            if (extendedAttributeDescriptors == null || extendedAttributeDescriptors.Count == 0)
                return null;
            ExtendedAttributeDescriptor extendedAttributeDescriptor =
                extendedAttributeDescriptors.FindLast(a => a.AttributeDescriptor.Name == name);
            return extendedAttributeDescriptor;
        }

        private AttributeDescriptor GetAttribute(string name, List<AttributeDescriptor> attributeDescriptors)
        {
            if (attributeDescriptors == null || attributeDescriptors.Count == 0)
                return null;
            AttributeDescriptor attributeDescriptor = attributeDescriptors.FindLast(a => a.Name == name);
            return attributeDescriptor;
        }

        private void UpdateUI()
        {
            // Any claimed attribute enables OK. When none is claimed, OK is disabled, so a result
            // cannot be accepted without at least one mapping.
            _OKButton.Enabled = _extendedSourceTagAttributeDescriptors.Any(a => a.IsUsed);
        }
    }
}
