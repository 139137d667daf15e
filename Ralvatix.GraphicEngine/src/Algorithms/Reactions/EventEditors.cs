// Missing from the first commit: the dialogs ShowEditor of the events opens, written from their callers
// (EventKeyInput, EventSerialInput, DelayedEvent) in the plainest working form.
using System;
using System.ComponentModel;
using System.Globalization;
using System.Windows.Forms;
using Ralvatix.Tools;

namespace Ralvatix.GraphicEngine.Algorithms.Reactions
{
	/// <summary>
	/// Base of the event dialogs: OK and Cancel buttons at the bottom.
	/// </summary>
	public class EventEditorForm : Form
	{
		/// <summary>
		/// Protected so subclasses can add their own buttons. With RightToLeft flow, each button
		/// added later sits further to the left.
		/// </summary>
		protected readonly FlowLayoutPanel ButtonsPanel = new FlowLayoutPanel();

		public EventEditorForm()
		{
			FormBorderStyle = FormBorderStyle.FixedDialog;
			StartPosition = FormStartPosition.CenterParent;
			MinimizeBox = false;
			MaximizeBox = false;
			ShowInTaskbar = false;
			Width = 320;
			Height = 160;
			// A button with a DialogResult closes a modal dialog with that result, so no click
			// handler is needed.
			Button ok = new Button { Text = "OK", DialogResult = DialogResult.OK };
			Button cancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel };
			ButtonsPanel.FlowDirection = FlowDirection.RightToLeft;
			ButtonsPanel.Dock = DockStyle.Bottom;
			ButtonsPanel.Height = 34;
			// Cancel is added first, so it takes the right edge and OK stands to its left.
			ButtonsPanel.Controls.Add(cancel);
			ButtonsPanel.Controls.Add(ok);
			Controls.Add(ButtonsPanel);
			// Enter presses OK and Escape presses Cancel.
			AcceptButton = ok;
			CancelButton = cancel;
		}
	}

	/// <summary>
	/// Edits the hot keys of an <see cref="EventKeyInput"/>.
	/// </summary>
	public class EventKeyInputEditor : EventEditorForm
	{
		private readonly HotKeysBox m_hotKeysBox = new HotKeysBox();

		public EventKeyInputEditor(HotKeys hotkeys)
		{
			m_hotKeysBox.Dock = DockStyle.Top;
			// With null hotkeys the box keeps its own initial value.
			if (hotkeys != null)
			{
				m_hotKeysBox.HotKeys = hotkeys;
			}
			Controls.Add(m_hotKeysBox);
		}

		public HotKeys Hotkeys
		{
			// Read after the dialog closes with OK; it returns whatever the box holds at that
			// moment.
			get { return m_hotKeysBox.HotKeys; }
		}
	}

	/// <summary>
	/// Edits the key sequence of an <see cref="EventSerialInput"/>.
	/// </summary>
	public class EventSerialInputEditor : EventEditorForm
	{
		private readonly HotKeysBox m_hotKeysBox = new HotKeysBox();
		private readonly ListBox m_list = new ListBox();
		/// <summary>
		/// The dialog edits its own collection, so the caller's collection stays unchanged until
		/// the caller reads HotKeyses. The HotKeys objects themselves are shared with the caller.
		/// Indexes in this collection match the list box items one for one.
		/// </summary>
		private readonly HotKeysCollection m_hotKeyses = new HotKeysCollection();

		public EventSerialInputEditor(HotKeysCollection hotKeyses)
		{
			Height = 300;
			// A null collection throws here.
			foreach (HotKeys keys in hotKeyses)
			{
				m_hotKeyses.Add(keys);
				m_list.Items.Add(keys);
			}
			Button add = new Button { Text = "Add" };
			add.Click += delegate
			{
				HotKeys keys = m_hotKeysBox.HotKeys;
				// A null value means nothing was entered, so nothing is added. Reset clears the
				// box for the next entry.
				if (keys != null)
				{
					m_hotKeyses.Add(keys);
					m_list.Items.Add(keys);
					m_hotKeysBox.Reset();
				}
			};
			Button remove = new Button { Text = "Remove" };
			remove.Click += delegate
			{
				int index = m_list.SelectedIndex;
				// SelectedIndex is -1 when no row is selected. Removing at the same index from
				// both lists keeps them aligned.
				if (index >= 0)
				{
					m_hotKeyses.RemoveAt(index);
					m_list.Items.RemoveAt(index);
				}
			};
			// After Cancel and OK, the buttons read Cancel, OK, Remove, Add from right to left.
			ButtonsPanel.Controls.Add(remove);
			ButtonsPanel.Controls.Add(add);
			m_list.Dock = DockStyle.Fill;
			m_hotKeysBox.Dock = DockStyle.Top;
			Controls.Add(m_list);
			Controls.Add(m_hotKeysBox);
		}

		public HotKeysCollection HotKeyses
		{
			get { return m_hotKeyses; }
		}
	}

	/// <summary>
	/// Edits the delay of a <see cref="DelayedEvent"/>.
	/// </summary>
	public class DelayedEventEditor : EventEditorForm
	{
		private readonly NumericUpDown m_delay = new NumericUpDown();
		/// <summary>
		/// Null until InitializeHelp is called.
		/// </summary>
		private string m_helpTopicId;

		public DelayedEventEditor()
		{
			m_delay.Dock = DockStyle.Top;
			// One decimal place lets the delay be set in tenths of a second.
			m_delay.DecimalPlaces = 1;
			Controls.Add(m_delay);
			HelpRequested += delegate(object sender, HelpEventArgs e)
			{
				// Without a topic the event is left unhandled, so the default F1 handling goes on.
				if (!string.IsNullOrEmpty(m_helpTopicId))
				{
					Help.ShowHelp(this, m_helpTopicId);
					e.Handled = true;
				}
			};
		}

		public double MinimumEventDelaySeconds
		{
			get { return (double) m_delay.Minimum; }
			set { m_delay.Minimum = (decimal) value; }
		}

		public double MaximumEventDelaySeconds
		{
			get { return (double) m_delay.Maximum; }
			set { m_delay.Maximum = (decimal) value; }
		}

		public double EventDelaySeconds
		{
			get { return (double) m_delay.Value; }
			// NumericUpDown throws when its Value is outside Minimum..Maximum, so the value is
			// clamped first. For example, with a range of 0 to 10, 12.5 becomes 10. Set the range
			// before this property, or the clamping uses the control's default range of 0 to 100.
			set { m_delay.Value = Math.Max(m_delay.Minimum, Math.Min(m_delay.Maximum, (decimal) value)); }
		}

		/// <summary>F1 opens <paramref name="helpTopicId"/>.</summary>
		public void InitializeHelp(string helpTopicId)
		{
			m_helpTopicId = helpTopicId;
		}
	}
}

namespace Ralvatix.GraphicEngine
{
	/// <summary>
	/// Shows an event on the property grid by its name.
	/// </summary>
	public class EventTypeConverter : TypeConverter
	{
		public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
		{
			if (destinationType == typeof(string))
			{
				// A null value shows as an empty string. Conversions to other types go to the base
				// converter.
				return value == null ? string.Empty : value.ToString();
			}
			return base.ConvertTo(context, culture, value, destinationType);
		}
	}

	/// <summary>
	/// Edits how much of a primitive is filled and from which side.
	/// </summary>
	public class FillDirectionForm : Form
	{
		private readonly NumericUpDown m_percentX = new NumericUpDown { Maximum = 100, Dock = DockStyle.Top };
		private readonly NumericUpDown m_percentY = new NumericUpDown { Maximum = 100, Dock = DockStyle.Top };
		private readonly CheckBox m_reverseX = new CheckBox { Text = "X reverse", Dock = DockStyle.Top };
		private readonly CheckBox m_reverseY = new CheckBox { Text = "Y reverse", Dock = DockStyle.Top };
		private readonly FillExamplePanel m_example = new FillExamplePanel { Dock = DockStyle.Fill };

		public FillDirectionForm()
		{
			FormBorderStyle = FormBorderStyle.FixedDialog;
			StartPosition = FormStartPosition.CenterParent;
			Width = 260;
			Height = 320;
			Button ok = new Button { Text = "OK", DialogResult = DialogResult.OK, Dock = DockStyle.Bottom };
			Controls.Add(m_example);
			Controls.Add(m_reverseY);
			Controls.Add(m_percentY);
			Controls.Add(m_reverseX);
			Controls.Add(m_percentX);
			Controls.Add(ok);
			AcceptButton = ok;
			// Every change of any of the four inputs redraws the example with a FillDirectionInfo
			// freshly built by the getter.
			EventHandler changed = delegate { m_example.RefreshFill(FillDirectionInfo); };
			m_percentX.ValueChanged += changed;
			m_percentY.ValueChanged += changed;
			m_reverseX.CheckedChanged += changed;
			m_reverseY.CheckedChanged += changed;
		}

		public FillDirectionInfo FillDirectionInfo
		{
			get
			{
				return new FillDirectionInfo
				{
					FillPercentX = (float) m_percentX.Value,
					FillPercentY = (float) m_percentY.Value,
					FillOrientationX = m_reverseX.Checked ? FillOrientationX.Reverse : FillOrientationX.Direct,
					FillOrientationY = m_reverseY.Checked ? FillOrientationY.Reverse : FillOrientationY.Direct
				};
			}
			// Each assignment raises its own change event, so the preview is redrawn up to four
			// times. A percent outside 0..100 makes the NumericUpDown throw.
			set
			{
				m_percentX.Value = (decimal) value.FillPercentX;
				m_percentY.Value = (decimal) value.FillPercentY;
				// Only Reverse ticks the box; any other orientation leaves it unticked.
				m_reverseX.Checked = value.FillOrientationX == FillOrientationX.Reverse;
				m_reverseY.Checked = value.FillOrientationY == FillOrientationY.Reverse;
			}
		}
	}
}
