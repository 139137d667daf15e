/*
 * A column whose cells are DataGridViewMaskedTextBoxCell, holding the mask, prompt character and
 * validating type that each cell copies into its editor when editing starts. The constructor sets
 * defaults that match the DefaultValue attributes, and the CellTemplate setter rejects any other
 * cell type.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;

namespace Ralvatix.Tools.UIBlocks.DataGridViewExtension
{
    public class DataGridViewMaskedTextBoxColumn : DataGridViewColumn
    {
        private const char DEFAULT_PROMPT_CHAR = '_';

        private string _mask;
        private char _prompt;

        public DataGridViewMaskedTextBoxColumn() : base(new DataGridViewMaskedTextBoxCell())
        {
            // These defaults match the DefaultValue attributes, so the designer treats unchanged
            // values as defaults.
            PromptChar = DEFAULT_PROMPT_CHAR;
            Mask = string.Empty;
        }

        [DefaultValue("")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public string Mask
        {
            get
            {
                return _mask;
            }
            set
            {
                _mask = value;
            }
        }

        /// <summary>
        /// Hidden from the property grid and not serialized by the designer, so a validating type
        /// has to be set in code.
        /// </summary>
        [Browsable(false)]
        [DefaultValue(null)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public Type ValidatingType
        {
            get;
            set;
        }

        [DefaultValue(DEFAULT_PROMPT_CHAR)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public char PromptChar
        {
            get
            {
                return _prompt;
            }
            set
            {
                _prompt = value;
            }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public override DataGridViewCell CellTemplate
        {
            get
            {
                return base.CellTemplate;
            }
            set
            {
                // Null passes the check; any template that is not a DataGridViewMaskedTextBoxCell
                // or a subclass throws, so new cells of this column stay masked text box cells.
                if (value != null && !typeof(DataGridViewMaskedTextBoxCell).IsAssignableFrom(value.GetType()))
                {
                    throw new InvalidCastException("Must be a DataGridViewMaskedTextBoxCell");
                }
                base.CellTemplate = value;
            }
        }
    }
}
