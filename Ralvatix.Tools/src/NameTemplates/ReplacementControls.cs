using System;
using System.Linq;
using System.Windows.Forms;
using Ralvatix.Tools.PropertyGridCustomize;
using Ralvatix.Tools.SortFilterSelect;
using Ralvatix.Tools.Utilities;

namespace Ralvatix.Tools.NameTemplates
{
    /// <summary>
    /// Edits a letter replacement in a property grid over a copy; SaveChanges writes the copy back.
    /// </summary>
    public class LetterReplacementControl : UserControl, ISaveChanges
    {
        private readonly LetterReplacement _letterReplacement;
        private readonly CustomTypeDescriptorWrapper _wrapper;
        private readonly PropertyGrid _propertyGrid = new PropertyGrid { Dock = DockStyle.Fill, ToolbarVisible = false };

        public LetterReplacementControl(LetterReplacement letterReplacement)
        {
            Constraints.ParameterNotNull(letterReplacement, "letterReplacement");
            _letterReplacement = letterReplacement;
            Controls.Add(_propertyGrid);
            _propertyGrid.SelectedObject = _wrapper = new CustomTypeDescriptorWrapper(letterReplacement.Clone());
        }

        public void SaveChanges()
        {
            var rep = (LetterReplacement)_wrapper.Unwrap;

            // Written in the order that keeps the start letter below the end letter in between.
            if (rep.StartLetter[0] >= _letterReplacement.EndLetter[0])
            {
                _letterReplacement.EndLetter = rep.EndLetter;
                _letterReplacement.StartLetter = rep.StartLetter;
            }
            else
            {
                _letterReplacement.StartLetter = rep.StartLetter;
                _letterReplacement.EndLetter = rep.EndLetter;
            }

            var handler = ValidatedStateChanged;
            if (handler != null)
                handler(this, EventArgs.Empty);
        }

        public bool IsValid { get; set; }

        public event EventHandler ValidatedStateChanged;
    }

    /// <summary>
    /// Edits the strings of a string replacement, one a line; SaveChanges writes them back.
    /// </summary>
    public class StringsReplacementControl : UserControl, ISaveChanges
    {
        private readonly StringReplacement _stringReplacement;
        private readonly TextBox _textBox = new TextBox { Dock = DockStyle.Fill, Multiline = true, ScrollBars = ScrollBars.Vertical, AcceptsReturn = true };

        public StringsReplacementControl(StringReplacement stringReplacement)
        {
            Constraints.ParameterNotNull(stringReplacement, "stringReplacement");
            _stringReplacement = stringReplacement;
            Controls.Add(_textBox);
            if (stringReplacement.Strings != null)
                _textBox.Lines = stringReplacement.Strings.ToArray();
        }

        public void SaveChanges()
        {
            _stringReplacement.Strings = new System.Collections.Generic.List<string>(
                _textBox.Lines.Where(line => line.Length > 0));

            var handler = ValidatedStateChanged;
            if (handler != null)
                handler(this, EventArgs.Empty);
        }

        public bool IsValid { get; set; }

        public event EventHandler ValidatedStateChanged;
    }
}
