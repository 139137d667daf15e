/*
 * Edits a data source descriptor's name, description and refresh period, which is a number with a
 * time unit or a numeric parameter, and hosts a type-specific editor in the special group box. The
 * constructor loads the descriptor into the controls, fills the parameter list, then applies the
 * read-only and auto-refresh state. Control events write edits straight into
 * Sheet.DataSourceDescriptor and put the control back when the write throws.
 * DataSourcePropertyChanged pulls changes made elsewhere back into the controls. Subscriptions
 * made in Initialize are removed in Dispose.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;
using Ralvatix.Tools.HostFramework;
using Ralvatix.Tools.Parameters;
using Ralvatix.Tools.Resources;
using Ralvatix.Tools.Utilities;

namespace Ralvatix.Tools.DataSources.Design
{
	public partial class DataSourceDescriptorEditor : UserControl
	{
		/// <summary>
		/// Read once from the descriptor; when false the period controls stay disabled whatever the
		/// read-only state, and SetToolTips gives them the denial text.
		/// </summary>
		private readonly bool _allowAutoRefresh;
		/// <summary>
		/// The disabled control whose tooltip is being shown by hand, or null; set by the group box
		/// mouse-move handler and cleared when the pointer is over no child or leaves the box.
		/// </summary>
		private Control _currentToolTipControl;

		public DataSourceDescriptorEditor() : this(null)
		{

		}

		public DataSourceDescriptorEditor(DataSourceDescriptorSheet sheet)
		{
			InitializeComponent();

			// Set before Initialize assigns the stored period, because NumericUpDown throws for a
			// Value above Maximum; these limits match the Millisecond case of
			// UpdateRefreshPeriodControlOptions.
			_nudUpdatePeriod.Maximum = int.MaxValue;
			_nudUpdatePeriod.Increment = 250;
			_nudUpdatePeriod.Leave += OnNudUpdatePeriodLeave;

			Sheet = sheet;
			_allowAutoRefresh = Sheet.DataSourceDescriptor.AllowAutoRefresh();

			// Order matters: the parameter list is filled before UpdateReadOnlyState, which reads
			// its selection to decide whether the spinner is enabled.
			Initialize();
			InitParametersControls();

			UpdateReadOnlyState(Sheet.IsReadOnly);
			SetToolTips();
		}

		#region Properties

		private DataSourceDescriptorSheet Sheet { get; set; }

		public TimeUnit RefreshPeriodTimeUnit { get; set; }

		#endregion

		#region Methods

		#region Public

		public void SetEditor(UserControl editor)
		{
			Constraints.ParameterNotNull(editor, "editor");
			Constraints.CheckInheritance(editor.GetType(), "editor", typeof(Control));

			Control ctrlEditor = editor;

			var specialEditor = ctrlEditor as UserControl;
			specialEditor.AutoScroll = true;

			// The hosted editor fills the special group box and scrolls when its content is larger
			// than the box.
			ctrlEditor.Dock = DockStyle.Fill;
			_gbSpecial.Controls.Add(ctrlEditor);
		}

		public void ShowHelp(string topicId)
		{
			HelpUtilities.ShowTopic(this, topicId);
		}

		public void UpdateReadOnlyState(bool isReadOnly)
		{
			_tbName.Enabled = !isReadOnly;
			_tbDescription.Enabled = !isReadOnly;
			// SelectedIndex < 1 means the leading entry from GetSupportedParams (index 0) or no
			// selection (-1); choosing any real parameter disables the typed period.
			_nudUpdatePeriod.Enabled = !isReadOnly 
				&& _cbUpdatePeriodParam.SelectedIndex < 1
				&& _allowAutoRefresh;
			_timeUnitsComboBox.Enabled = !isReadOnly && _allowAutoRefresh;
			_cbUpdatePeriodParam.Enabled = !isReadOnly && _allowAutoRefresh;
		}

		#endregion

		#region Helpers

		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				// Detaches from the descriptor's PropertyChanged, because the descriptor stays
				// with the sheet, which can create further editors, and would otherwise keep
				// calling into this disposed control.
				UnadviseProperties();
				if (components != null)
					components.Dispose();
			}

			base.Dispose(disposing);
		}

		private void Initialize()
		{
			_tbName.Text = Sheet.DataSourceDescriptor.Name;
			_tbDescription.Text = Sheet.DataSourceDescriptor.Description;
			// Assigning Value raises ValueChanged, which writes the same period back;
			// AdviseProperties runs last, so these loads are not echoed through
			// DataSourcePropertyChanged.
			_nudUpdatePeriod.Value = Sheet.DataSourceDescriptor.RefreshPeriod;
			FillTimeUnitsComboBox();
			// Selects by display name, the same strings FillTimeUnitsComboBox puts in the list.
			_timeUnitsComboBox.SelectedItem = TypeUtilities.GetEnumValueDisplayName(Sheet.DataSourceDescriptor.RefreshPeriodTimeUnit, typeof(TimeUnit));

			AdviseProperties();
		}

		private void FillTimeUnitsComboBox()
		{
			List<string> items = new List<string>();
			// Enum.GetValues returns values in ascending numeric order, and the time-unit handler
			// casts the list position straight to TimeUnit.
			Array values = Enum.GetValues(typeof(TimeUnit));

			foreach (TimeUnit item in values)
			{
				var itemStr = TypeUtilities.GetEnumValueDisplayName(item, typeof(TimeUnit));
				items.Add(itemStr);
			}

			_timeUnitsComboBox.DataSource = items;
		}

		private void AdviseProperties()
		{
			Sheet.DataSourceDescriptor.PropertyChanged += new PropertyChangedEventHandler(DataSourcePropertyChanged);
			_gbGeneral.MouseMove += new MouseEventHandler(OnGeneralGroupBoxMouseMove);
			_gbGeneral.MouseLeave += new EventHandler(OnGeneralGroupBoxMouseLeave);
		}

		private void UnadviseProperties()
		{
			// A new delegate with the same target and method removes the one added in
			// AdviseProperties.
			Sheet.DataSourceDescriptor.PropertyChanged -= new PropertyChangedEventHandler(DataSourcePropertyChanged);
			_gbGeneral.MouseMove -= new MouseEventHandler(OnGeneralGroupBoxMouseMove);
			_gbGeneral.MouseLeave -= new EventHandler(OnGeneralGroupBoxMouseLeave);
		}

		private void DataSourcePropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			// Unrecognised property names are ignored. Setting a control here can fire its own
			// change event, which writes the same value back.
			switch (e.PropertyName)
			{
				case "Name":
				{
					_tbName.Text = Sheet.DataSourceDescriptor.Name;
					break;
				}

				case "Description":
				{
					_tbDescription.Text = Sheet.DataSourceDescriptor.Description;
					break;
				}

				case "RefreshPeriod":
				{
					_nudUpdatePeriod.Value = Sheet.DataSourceDescriptor.RefreshPeriod;
					break;
				}

				case "RefreshPeriodTimeUnit":
					{
						_timeUnitsComboBox.SelectedItem = TypeUtilities.GetEnumValueDisplayName(Sheet.DataSourceDescriptor.RefreshPeriodTimeUnit, typeof(TimeUnit));
						break;
					}

				case "RefreshPeriodParameter":
				{
					_cbUpdatePeriodParam.SelectedIndex = GetSelectedParameterIndex(Sheet.DataSourceDescriptor.RefreshPeriodParameter);
					break;
				}
			}
		}

		private int GetSelectedParameterIndex(string parameterName)
		{
			// Falls back to 0, the leading entry, when no item has the name; an empty or unknown
			// name therefore selects the first row.
			for (var i = 0; i < _cbUpdatePeriodParam.Items.Count; i++)
			{
				if (((ViewParameter) _cbUpdatePeriodParam.Items[i]).Name == parameterName)
				{
					return i;
				}
			}

			return 0;
		}

		private List<ViewParameter> GetSupportedParams()
		{
			// Only numeric parameters can drive the period; a string parameter, for example, never
			// appears in the list.
			List<Type> supportedTypes = new List<Type> {
				typeof(short), typeof(int), typeof(long),
				typeof(byte), typeof(double), typeof(decimal), typeof(float)
			};

			// Index 0 is always this entry, which the enable checks treat as no parameter chosen.
			List<ViewParameter> result = new List<ViewParameter> {
				new ViewParameter( typeof(int) )
			};

			result.AddRange(
				from param in Sheet.ParameterDescriptors
				where supportedTypes.Contains(param.DataType)
				select (ViewParameter)param);
			return result;
		}

		private void InitParametersControls()
		{
			// Disable selected index changed event
			_cbUpdatePeriodParam.SelectedIndexChanged -= new EventHandler(OnUpdatePeriodParamSelectedIndexChanged);

			// With the handler detached, binding and preselecting below do not write a parameter
			// name back to the descriptor.
			_cbUpdatePeriodParam.DataSource = GetSupportedParams();
			_cbUpdatePeriodParam.DisplayMember = "Name";
			_cbUpdatePeriodParam.ValueMember = "Name";

			if (Sheet.DataSourceDescriptor.RefreshPeriodParameter.Length > 0)
			{
				bool result = false;

				for (int iCount = 0; iCount < _cbUpdatePeriodParam.Items.Count; iCount++)
				{
					var parameterDescriptor = ((IParameterDescriptor) _cbUpdatePeriodParam.Items[iCount]);
					if (parameterDescriptor.Name == Sheet.DataSourceDescriptor.RefreshPeriodParameter)
					{
						_cbUpdatePeriodParam.SelectedIndex = iCount;
						result = true;
						break;
					}
				}

				// A stored name missing from the list, for example one naming a parameter that is
				// not numeric or not in ParameterDescriptors, is cleared on the descriptor.
				if (!result)
				{
					Sheet.DataSourceDescriptor.RefreshPeriodParameter = String.Empty;
				}
			}

			_cbUpdatePeriodParam.SelectedIndexChanged += new EventHandler(OnUpdatePeriodParamSelectedIndexChanged);
		}

		private void UpdateRefreshPeriodControlOptions(TimeUnit timeUnit)
		{
			// Each maximum is int.MaxValue divided by the unit's length in milliseconds, rounded
			// down: 2147483647 / 1000 = 2147483 seconds, / 60000 = 35791 minutes, / 3600000 = 596
			// hours. Lowering Maximum below the current Value clamps Value and raises
			// ValueChanged. Other units keep the current limits.
			switch (timeUnit)
			{
				case TimeUnit.Millisecond:
				{
					_nudUpdatePeriod.Maximum = int.MaxValue;
					_nudUpdatePeriod.Increment = 250;
					break;
				}

				case TimeUnit.Second:
				{
					_nudUpdatePeriod.Maximum = 2147483;
					_nudUpdatePeriod.Increment = 5;
					break;
				}

				case TimeUnit.Minute:
				{
					_nudUpdatePeriod.Maximum = 35791;
					_nudUpdatePeriod.Increment = 1;
					break;
				}

				case TimeUnit.Hour:
				{
					_nudUpdatePeriod.Maximum = 596;
					_nudUpdatePeriod.Increment = 1;
					break;
				}

				default:
				{
					return;
				}
			}
		}

		private void SetToolTips()
		{
			// When auto refresh is allowed the tooltips are cleared; otherwise the three period
			// controls carry the denial text that the mouse-move handler shows.
			if (_allowAutoRefresh)
			{
				_toolTip.SetToolTip(_cbUpdatePeriodParam, String.Empty);
				_toolTip.SetToolTip(_nudUpdatePeriod, String.Empty);
				_toolTip.SetToolTip(_timeUnitsComboBox, String.Empty);

				return;
			}

			_toolTip.SetToolTip(_cbUpdatePeriodParam, Strings.DataSourceAutoRefreshDenied);
			_toolTip.SetToolTip(_nudUpdatePeriod, Strings.DataSourceAutoRefreshDenied);
			_toolTip.SetToolTip(_timeUnitsComboBox, Strings.DataSourceAutoRefreshDenied);
		}

		#endregion

		#region UI Events

		private void OnTbNameValidated(object sender, EventArgs e)
		{
			string error;

			// Two checks run: the sheet rejects empty or duplicate names, then the descriptor
			// setter may still throw ArgumentException. Either failure restores the stored name.
			if (!Sheet.ValidateName(_tbName.Text, out error))
			{
				MessageBox.Show(String.Format(Strings.DataError, error), HostConfiguration.Instance.Name);
				_tbName.Text = Sheet.DataSourceDescriptor.Name;
				return;
			}

			try
			{
				Sheet.DataSourceDescriptor.Name = _tbName.Text;
			}
			catch (ArgumentException ex)
			{
				MessageBox.Show(String.Format(Strings.DataError, ex.Message), HostConfiguration.Instance.Name);
				_tbName.Text = Sheet.DataSourceDescriptor.Name;
			}
		}

		private void OnTbDescriptionValidated(object sender, EventArgs e)
		{
			Sheet.DataSourceDescriptor.Description = _tbDescription.Text;
		}

		private void OnNudUpdatePeriodValueChanged(object sender, EventArgs e)
		{
			try
			{
				// The cast cannot overflow, because every Maximum set in this class fits in an
				// int. Restoring Value in the catch raises ValueChanged again with the stored
				// period.
				Sheet.DataSourceDescriptor.RefreshPeriod = (int) _nudUpdatePeriod.Value;
			}
			catch (ArgumentException ex)
			{
				MessageBox.Show(String.Format(Strings.DataError, ex.Message), HostConfiguration.Instance.Name);
				_nudUpdatePeriod.Value = Sheet.DataSourceDescriptor.RefreshPeriod;
			}
		}

		/// <summary>
		/// Mono's up-down box drops a typed number when its text was left unchanged by its last update from the program
		/// (EndInit, for a new data source's 0): the number typed is taken as the box is left (Tab or a click elsewhere).
		/// </summary>
		private void OnNudUpdatePeriodLeave(object sender, EventArgs e)
		{
			decimal typed;
			// The range is checked first because assigning a Value outside Minimum..Maximum
			// throws.
			if (decimal.TryParse(_nudUpdatePeriod.Text, out typed) && typed >= _nudUpdatePeriod.Minimum && typed <= _nudUpdatePeriod.Maximum)
				_nudUpdatePeriod.Value = typed;
		}

		private void OnUpdatePeriodParamSelectedIndexChanged(object sender, EventArgs e)
		{
			try
			{
				// Relies on every list entry, the leading one included, casting to
				// IParameterDescriptor. Any exception puts the selection back to the descriptor's
				// stored parameter.
				Sheet.DataSourceDescriptor.RefreshPeriodParameter = ((IParameterDescriptor) _cbUpdatePeriodParam.SelectedItem).Name;
			}
			catch (Exception ex)
			{
				MessageBox.Show(String.Format(Strings.DataError, ex.Message), HostConfiguration.Instance.Name);
				_cbUpdatePeriodParam.SelectedIndex = GetSelectedParameterIndex(Sheet.DataSourceDescriptor.RefreshPeriodParameter);
			}

			// The spinner is enabled only when no parameter is chosen, the sheet is writable and
			// auto refresh is allowed.
			_nudUpdatePeriod.Enabled = !Sheet.IsReadOnly
				&& _cbUpdatePeriodParam.SelectedIndex < 1
				&& _allowAutoRefresh;
		}

		private void OnTimeUnitsComboBoxSelectedIndexChanged(object sender, EventArgs e)
		{
			if (!(sender is ComboBox))
			{
				throw new ArgumentException();
			}

			var currentTimeUnit = RefreshPeriodTimeUnit;

			// The list position maps straight onto TimeUnit. RefreshPeriodTimeUnit starts at
			// default(TimeUnit) and holds the last unit handled, so picking it again does nothing.
			var selectedTimeUnit = (TimeUnit)_timeUnitsComboBox.SelectedIndex;

			if (currentTimeUnit == selectedTimeUnit)
			{
				return;
			}

			try
			{
				RefreshPeriodTimeUnit = selectedTimeUnit;
				Sheet.DataSourceDescriptor.RefreshPeriodTimeUnit = selectedTimeUnit;
			}
			catch (ArgumentException ex)
			{
				MessageBox.Show(String.Format(Strings.DataError, ex.Message), HostConfiguration.Instance.Name);
				_timeUnitsComboBox.SelectedItem = TypeUtilities.GetEnumValueDisplayName(Sheet.DataSourceDescriptor.RefreshPeriodTimeUnit, typeof(TimeUnit));
			}

			// Changing the limits may clamp the spinner, for example 5000 becomes 596 when Hour is
			// chosen, so the period is written again from the spinner.
			UpdateRefreshPeriodControlOptions(RefreshPeriodTimeUnit);
			Sheet.DataSourceDescriptor.RefreshPeriod = (int)_nudUpdatePeriod.Value;
		}

		private void OnGeneralGroupBoxMouseMove(object sender, MouseEventArgs e)
		{
			// Disabled controls raise no mouse events of their own, so the group box tracks the
			// pointer and shows a disabled child's tooltip at its centre, once, until the pointer
			// is over no child.
			var childAtPoint = _gbGeneral.GetChildAtPoint(e.Location);

			if (childAtPoint != null)
			{
				if (!childAtPoint.Enabled && _currentToolTipControl == null)
				{
					var text = _toolTip.GetToolTip(childAtPoint);
					_toolTip.Show(text, childAtPoint, childAtPoint.Width/2, childAtPoint.Height/2);
					_currentToolTipControl = childAtPoint;
				}
			}
			else
			{
				if (_currentToolTipControl != null)
				{
					_toolTip.Hide(_currentToolTipControl);
				}

				_currentToolTipControl = null;
			}
		}

		private void OnGeneralGroupBoxMouseLeave(object sender, EventArgs e)
		{
			// Leaving the box hides any tooltip shown by hand and resets the tracking field.
			if (_currentToolTipControl != null)
			{
				_toolTip.Hide(_currentToolTipControl);
			}

			_currentToolTipControl = null;
		}

		#endregion

		#endregion
	}
}
