/*
 * Edits a Rebinder's mask list through a checked list: assigning Rebinder refills the items from
 * every source of its group, and each later user check or uncheck adds or removes the matching
 * RebinderMask directly in Rebinder.Masks and then raises MasksChanged.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace Ralvatix.ObjectModel.Rebinding.Design
{
    /// <summary>
    /// Lists the masks that the sources of a rebinder's group offer for its object; a checked
    /// mask is one of the rebinder's masks.
    /// </summary>
    public sealed class MaskControl : UserControl
    {
        private readonly CheckedListBox _masksListBox;
        private Rebinder _rebinder;
        /// <summary>
        /// True while items are being loaded, so that any ItemCheck raised during loading is
        /// ignored.
        /// </summary>
        private bool _isFilling;

        public event EventHandler MasksChanged;

        public MaskControl()
        {
            _masksListBox = new CheckedListBox
            {
                Dock = DockStyle.Fill,
                CheckOnClick = true,
                IntegralHeight = false
            };
            _masksListBox.ItemCheck += MasksListBoxOnItemCheck;
            Controls.Add(_masksListBox);
            Size = new Size(300, 150);
        }

        public Rebinder Rebinder
        {
            get { return _rebinder; }
            set
            {
                _rebinder = value;
                FillMasks();
            }
        }

        private void FillMasks()
        {
            // The flag is reset in finally so an early return or an exception during loading
            // cannot leave the handler switched off.
            _isFilling = true;
            try
            {
                _masksListBox.Items.Clear();
                if (_rebinder == null)
                    return;

                foreach (var source in _rebinder.Group.Sources)
                    foreach (var maskInfo in _rebinder.GetAllMaskSources(source))
                        _masksListBox.Items.Add(maskInfo, _rebinder.HasMask(source, maskInfo));
            }
            finally
            {
                _isFilling = false;
            }
        }

        /// <summary>
        /// ItemCheck fires before the box's state changes, which is why the new state is read from
        /// e.NewValue.
        /// </summary>
        private void MasksListBoxOnItemCheck(object sender, ItemCheckEventArgs e)
        {
            if (_isFilling || _rebinder == null)
                return;

            var maskInfo = (RebinderMaskInfo)_masksListBox.Items[e.Index];
            if (e.NewValue == CheckState.Checked)
            {
                // The HasMask check keeps a mask from being added twice for the same source.
                if (!_rebinder.HasMask(maskInfo.Source, maskInfo))
                    _rebinder.Masks.Add(new RebinderMask(_rebinder, maskInfo));
            }
            else
            {
                // Unchecking removes every mask with this source and an equal mask info, so
                // duplicates, if any, go too.
                _rebinder.Masks.RemoveAll(mask => mask.SourceNode == maskInfo.Source && mask.MaskSource.Equals(maskInfo));
            }

            var handler = MasksChanged;
            if (handler != null)
                handler(this, EventArgs.Empty);
        }
    }
}
