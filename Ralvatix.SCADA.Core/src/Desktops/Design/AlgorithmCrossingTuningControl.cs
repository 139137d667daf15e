/*
 * Edits one AlgorithmCrossing in place through a WinForms user control. The constructor copies the
 * model into the controls while an init flag is raised, and from then on each change event writes
 * its value straight back to the model. All four mode radio buttons and all the window option
 * checkboxes share one handler, which recomputes which controls are enabled and encodes mode, auto
 * size and parent location into a single Behavior value; the constructor's switch decodes the same
 * values. Project item, desktop, region and presentation are cached in fields behind properties
 * whose setters refresh a read-only text box and icon and then update the model. The selection
 * buttons open picker dialogs and may then offer a parameters dialog on a deep copy, storing its
 * result only on OK.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

using Ralvatix.ObjectModel.Binding;
using Ralvatix.ObjectModel.Binding.Design;
using Ralvatix.ObjectModel.PresentationManaging;
using Ralvatix.ObjectModel.PresentationManaging.Design;
using Ralvatix.ObjectModel.ProjectManaging;
using Ralvatix.Tools.Binding;
using Ralvatix.Tools.HostFramework;
using Ralvatix.Tools.Utilities;
using Ralvatix.ObjectModel.Trees.Design;

using LR = Ralvatix.SCADA.Core.Resources.LR;
using Strings = Ralvatix.SCADA.Core.Resources.Strings;
using Ralvatix.Tools.DataSources;
using Ralvatix.Tools.Scripting;

namespace Ralvatix.SCADA.Core.Desktops.Design
{
	/// <summary>
	/// Edits an AlgorithmCrossing in place. After construction, every control change is written
	/// straight to m_algorithm, with no separate apply step.
	/// </summary>
	internal class AlgorithmCrossingTuningControl : UserControl
	{
		#region Fields...

		/// <summary>
		/// The model being edited, fixed for the control's lifetime; GetContext and Client are also
		/// read from it for lookups and dialogs.
		/// </summary>
		private readonly AlgorithmCrossing m_algorithm;
	
		/// <summary>
		/// Cached ids that the DesktopId and RegionId setters pass to the Utilities lookups; each
		/// setter stores its field before doing anything else.
		/// </summary>
		private Guid m_projectItemId;
		private Guid m_desktopId;
		private Guid m_regionId;
		/// <summary>
		/// May be null; each reader checks for null before calling Find.
		/// </summary>
		private PresentationLocator m_presentationLocator;
        /// <summary>
        /// The write paths that can fire while the constructor runs test this flag: the id and
        /// locator setters, OnLocationChanged, OnSizeChanged, OnTitleChanged and the Behavior part
        /// of OnRadioButton.
        /// </summary>
        private readonly bool m_isInInit;

		#endregion

		#region Constructors...

		public AlgorithmCrossingTuningControl(AlgorithmCrossing algorithm)
		{
			Ralvatix.Tools.Utilities.Constraints.CheckNotNull(algorithm, "algorithm");
			m_algorithm = algorithm;

			// Must come first, because it creates the controls and wires their handlers, so every
			// assignment below reaches those handlers, which the flag then keeps from writing.
			InitializeComponent();

			// NumericUpDown throws ArgumentOutOfRangeException when Value is set outside
			// Minimum..Maximum, and the designer leaves these at 0..10000. A stored negative
			// location or a size above 10000 would then throw at the assignments below, so the
			// limits must be widened before any Value is set.
			m_locationXUpDown.Minimum = int.MinValue;
			m_locationXUpDown.Maximum = int.MaxValue;
			m_locationYUpDown.Minimum = int.MinValue;
			m_locationYUpDown.Maximum = int.MaxValue;
			m_widthUpDown.Minimum = int.MinValue;
			m_widthUpDown.Maximum = int.MaxValue;
			m_heightUpDown.Minimum = int.MinValue;
			m_heightUpDown.Maximum = int.MaxValue;

			// m_isInInit is readonly, so it is true only while this constructor runs. Loading the
			// model fires the property setters and the CheckedChanged and ValueChanged handlers.
			// The flag lets them refresh the display without writing the same values back into
			// m_algorithm.
			m_isInInit = true;
			try
			{
				// Order matters. The DesktopId setter resolves with m_projectItemId, and the
				// RegionId setter with both m_projectItemId and m_desktopId, so each id must be
				// set after the ones it depends on.
				ProjectItemId = m_algorithm.ProjectItemId;
				DesktopId = m_algorithm.DesktopId;
				RegionId = m_algorithm.RegionId;
				PresentationLocator = m_algorithm.PresentationLocator;
				// The int coordinates widen to decimal implicitly; X and Y each fire
				// OnLocationChanged, and both calls return early during init.
				m_locationXUpDown.Value = m_algorithm.WindowLocation.X;
				m_locationYUpDown.Value = m_algorithm.WindowLocation.Y;
				m_widthUpDown.Value = m_algorithm.WindowSize.Width;
				m_heightUpDown.Value = m_algorithm.WindowSize.Height;

				// A Behavior value not matched here leaves the designer default of current region.
				// In the non-floating cases, the auto size and parent location checkboxes keep
				// their designer default of checked.
				switch (m_algorithm.Behavior)
				{
					case AlgorithmCrossingBehavior.OpenPresentationInCurrentRegion:
						m_currentRegionRadioButton.Checked = true;
						break;

					case AlgorithmCrossingBehavior.OpenPresentationInOtherRegion:
						m_otherRegionRadioButton.Checked = true;
						break;

					case AlgorithmCrossingBehavior.OpenPresentationInFloatingWindow:
						m_floatingWindowRadioButton.Checked = true;
						// Both boxes are cleared here because their designer default is checked;
						// otherwise a plain floating window would read back as auto size with
						// parent location.
						m_autoSizeCheckBox.Checked = false;
						m_useParentControlLocation.Checked = false;
						break;

					case AlgorithmCrossingBehavior.OpenPresentationInFloatingWindowWithAutoSize:
						m_floatingWindowRadioButton.Checked = true;
						m_autoSizeCheckBox.Checked = true;
						m_useParentControlLocation.Checked = false;
						break;

					// The two checkbox assignments come in a different order than in the cases
					// above, but this has no effect, since Behavior is not written during init.
					case AlgorithmCrossingBehavior.OpenPresentationInFloatingWindowUseParentControlLocation:
						m_floatingWindowRadioButton.Checked = true;
						m_useParentControlLocation.Checked = true;
						m_autoSizeCheckBox.Checked = false;
						break;

					case AlgorithmCrossingBehavior.OpenPresentationInFloatingWindowWithAutoSizeUseParentControlLocation:
						m_floatingWindowRadioButton.Checked = true;
						m_useParentControlLocation.Checked = true;
						m_autoSizeCheckBox.Checked = true;
						break;

					case AlgorithmCrossingBehavior.OpenDesktop:
						m_openDesktopRadioButton.Checked = true;
						break;
				}

				// Loaded in every mode, although OnRadioButton writes these three back only while
				// floating mode is selected.
				m_fixedSizeCheckBox.Checked = m_algorithm.FixedWindowSize;
				m_minimizeCheckBox.Checked = m_algorithm.MinimizeBox;
				m_maximizeCheckBox.Checked = m_algorithm.MaximizeBox;
				m_minimizeCheckBox.Enabled = m_fixedSizeCheckBox.Enabled = m_maximizeCheckBox.Enabled = m_floatingWindowRadioButton.Checked;

				// The title text assignment that follows fires OnTitleChanged, which the flag
				// silences, so the model's WindowTitle is not rewritten.
				m_setTitleCheckBox.Checked = m_algorithm.SetWindowTitle;
				m_titleTextBox.Text = m_algorithm.WindowTitle;

				// With no binder, the path box and icon keep their designer state of empty.
				ObjectBinder titleBinder = m_algorithm.WindowTitleBinder;
				if (titleBinder != null)
				{
					// When Tag is set, it takes precedence over the context owner as the root that
					// binder paths are resolved against. The browse handler follows the same rule.
					object projProjectItem = Tag ?? m_algorithm.GetContext().Owner;
					// The hint path is shown relative to the chosen root, so the same binder can
					// read differently depending on Tag.
					m_titleBindingTextBox.Text = titleBinder.Locator.GetHintPath(projProjectItem);
					// The icon shows whether the binder's locator resolves from that root.
					string pictureName = (titleBinder.Locator.Find(projProjectItem) != null) ? "Ok_small.ico" : "exclamation_small.ico";
					m_titleBindingPictureBox.Image = LR.GetIcon(pictureName).ToBitmap();
				}

                // An empty title selects binding mode. Setting the binding radio fires
                // TitleStyle_CheckedChanged, which clears the already empty text.
                if(string.IsNullOrEmpty(m_titleTextBox.Text))
                {
                    m_titleBindingRadioButton.Checked = true;
                }
                else
                {
                    // The designer checks neither title radio, so checking the text radio fires no
                    // TitleStyle_CheckedChanged; the title controls get their enabled state from
                    // the OnRadioButton call below.
                    m_titleTextRadioButton.Checked = true;
                }
				// Called directly because no CheckedChanged fires when the loaded state matches
				// the designer defaults (current region, with auto size and parent location
				// checked), which would leave the enabled states unset. During init it returns
				// before writing Behavior.
				OnRadioButton(this, EventArgs.Empty);
			}
			finally
			{
				m_isInInit = false;
			}
		}

		#endregion

		#region Public properties...

		// Guid of ProjectItem of Desktop of Region of this element of script algorithm crossing.
		public Guid ProjectItemId
		{
			get
			{
				return m_projectItemId;
			}
			// Unlike the other setters, this one refreshes no display.
			set
			{
				// Stored before the flag test so that DesktopId and RegionId, when set next,
				// resolve against the new project item; outside init the model is updated as well.
				m_projectItemId = value;
				if (m_isInInit)
					return;
				m_algorithm.ProjectItemId = value;
			}
		}

        public Guid DesktopId
        {
            get
            {
                return m_desktopId;
            }
            set
            {
                // Cached before the lookups so both calls below see the new desktop together with
                // the current project item.
                m_desktopId = value;
				// Refreshes both desktop views, the one for other-region mode and the one for
				// open-desktop mode.
				Utilities.FindDesktopAndUpdateState(m_projectItemId, m_desktopId, m_desktopTextBox, m_desktopPictureBox);
				Utilities.FindDesktopAndUpdateState(m_projectItemId, m_desktopId, m_desktopOnlyTextBox, m_desktopOnlyPictureBox);
                if (m_isInInit)
                    return;
                m_algorithm.DesktopId = value;
            }
        }

        public Guid RegionId
        {
            get
            {
                return m_regionId;
            }
            set
            {
                // Cached first; the lookup uses all three ids, so an id changed earlier in the
                // same sequence is already in effect.
                m_regionId = value;
				// Shares its text box and icon with the first DesktopId view, so whichever setter
				// runs last decides what is shown.
				Utilities.FindRegionAndUpdateState(m_projectItemId, m_desktopId, m_regionId, m_desktopTextBox, m_desktopPictureBox);
                if (m_isInInit)
					return;
				m_algorithm.RegionId = value;
            }
        }

		public PresentationLocator PresentationLocator
		{
			get
			{
				return m_presentationLocator;
			}
			// The locator may be null; the callers check for null before calling Find.
			set
			{
				m_presentationLocator = value;
				// Resolved against the algorithm's context rather than the cached ids, so the
				// presentation display does not depend on the desktop selection.
				Utilities.FindPresentationAndUpdateState(m_presentationLocator, m_algorithm.GetContext(), m_presentationTextBox, m_presentationPictureBox);
                if (m_isInInit)
                    return;
                m_algorithm.PresentationLocator = value;
			}
		}

		#endregion

		#region Event handlers...

		/// <summary>
		/// Lets the user pick one presentation, from the library when the context owner is a
		/// library tree node and otherwise from the project. On OK it may resize, replaces the
		/// locator, and then offers to edit the parameters.
		/// </summary>
		private void OnSelectPresentationButton(object sender, EventArgs e)
		{
			using (PeekProjectElementForm peekForm = new PeekProjectElementForm())
			{
				peekForm.IsMultySelect = false;
				peekForm.Text = Strings.SelectPresentation;
				peekForm.CurrentPeekStyle = PeekStyle.PeekFromProject; 
				if (m_algorithm.GetContext().Owner is Ralvatix.ObjectModel.Trees.TaggedObjectLibraryTreeNode)
					peekForm.CurrentPeekStyle = PeekStyle.PeekFromLibrary;
				peekForm.TypeToSelect = typeof(Presentation);
				if (PresentationLocator != null)
					peekForm.SelectedItem = PresentationLocator.Find(m_algorithm.GetContext());

				if (peekForm.ShowDialog() == DialogResult.OK)
				{
					// The cast relies on TypeToSelect limiting the pick to Presentation, which
					// must implement IPresentation.
					IPresentation presentation = (IPresentation)peekForm.SelectedItem;

					// The new presentation's preferred size replaces the bounds only with auto
					// size in floating mode. Each assignment fires OnSizeChanged and writes
					// WindowSize.
					if (m_autoSizeCheckBox.Checked && m_floatingWindowRadioButton.Checked)
					{
						// Width is set before height, so the model briefly holds a mixed size:
						// going from 400x300 to 800x600, WindowSize becomes 800x300 and then
						// 800x600.
						m_widthUpDown.Value = presentation.PreferedSize.Width;
						m_heightUpDown.Value = presentation.PreferedSize.Height;
					}

					object contex = m_algorithm.GetContext();
					// The locator is rebuilt with the path type the presentation prefers relative
					// to the context. Assigning through the property refreshes the text box and
					// icon and writes m_algorithm.PresentationLocator.
					PresentationLocator = PresentationLocator.Create(presentation, contex,
						PresentationLocator.GetPreferredPathType(presentation, contex));

					// Copy old ValueParameters.
					ValueParametersCollection valParams = m_algorithm.ValueParameters;
					// The dialog edits a deep copy, so m_algorithm.ValueParameters changes only on
					// OK. With no parameters or no client the step is skipped without a message.
					valParams = new ValueParametersCollection(valParams.Owner, valParams.DeepClone());
					if (valParams.Count != 0)
					{
						IScriptModuleClient client = m_algorithm.Client;
						if (client != null)
						{
							using (PresentationValueParametersForm dialog = new PresentationValueParametersForm(valParams, m_algorithm, client))
							{
								if (dialog.ShowDialog() == DialogResult.OK)
									m_algorithm.ValueParameters = dialog.Result;
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// Picks a desktop and then a region on it for other-region mode. The current desktop is
		/// preselected, and the current RegionId is passed to the region dialog.
		/// </summary>
		private void SelectDesktopButton(object sender, EventArgs e)
		{
			using (PeekProjectElementForm peekForm = new PeekProjectElementForm())
			{
				peekForm.IsMultySelect = false;
				peekForm.Text = Strings.SelectDesktop;
				peekForm.CurrentPeekStyle = PeekStyle.PeekFromProject;
				peekForm.TypeToSelect = typeof(Desktop);
				// Preselection uses the context's project item, not m_projectItemId.
				peekForm.SelectedItem = Utilities.FindDesktop(m_algorithm.GetContext().ProjectItem.Id, m_desktopId);
				
				if (peekForm.ShowDialog() == DialogResult.OK)
				{
					Desktop desktop = (Desktop)peekForm.SelectedItem;

					// The region dialog starts from the current RegionId even when a different
					// desktop was picked.
					using (SelectDesktopRegionDialog dialog = new SelectDesktopRegionDialog(desktop, RegionId))
					{
						if (dialog.ShowDialog() == DialogResult.OK)
						{
							// The ids change only after both dialogs return OK, and cancelling the
							// region dialog leaves all three as they were. The order follows the
							// dependency noted in the constructor.
							ProjectItemId = desktop.ProjectItem.Id;
							DesktopId = desktop.Id;
							RegionId = dialog.RegionId;

							// Copy old ValueParameters.
							ValueParametersCollection valParams = m_algorithm.ValueParameters;
							// Same deep copy and OK-only store as in OnSelectPresentationButton.
							valParams = new ValueParametersCollection(valParams.Owner, valParams.DeepClone());
							if (valParams.Count != 0)
							{
								IScriptModuleClient client = m_algorithm.Client;
								if (client != null)
								{
									using (PresentationValueParametersForm dlg = new PresentationValueParametersForm(valParams, m_algorithm, client))
									{
										if (dlg.ShowDialog() == DialogResult.OK)
											m_algorithm.ValueParameters = dlg.Result;
									}
								}
							}
						}
					}
				}
				
			}
		}

		/// <summary>
		/// The bounds dialog is seeded with the current locator, context, location, size and auto
		/// size flag, and on OK it hands back both a locator and the bounds.
		/// </summary>
		private void OnWndowBoundsButton(object sender, EventArgs e)
		{
			using (SelectFloatingWindowBoundsDialog dialog =
				new SelectFloatingWindowBoundsDialog(m_presentationLocator, m_algorithm.GetContext(), new Point((int)m_locationXUpDown.Value,
				(int)m_locationYUpDown.Value), new Size((int)m_widthUpDown.Value, (int)m_heightUpDown.Value), m_autoSizeCheckBox.Checked))
			{
				if (dialog.ShowDialog() == DialogResult.OK)
				{
					// The dialog may return a different presentation; assigning through the
					// property updates both the display and the model.
					PresentationLocator = dialog.PresentationLocator;
					// Each assignment fires ValueChanged separately. The model first gets the new
					// X with the old Y, then the full point; size is written the same way.
					m_locationXUpDown.Value = dialog.Location.X;
					m_locationYUpDown.Value = dialog.Location.Y;
					m_widthUpDown.Value = dialog.ClientRectangle.Width;
					m_heightUpDown.Value = dialog.ClientRectangle.Height;
				}
			}
		}

		/// <summary>
		/// Picks a desktop for open-desktop mode. RegionId is left unchanged, and the project item
		/// is taken from the chosen desktop.
		/// </summary>
		private void OnDesktopOnlyButton(object sender, EventArgs e)
		{
			using (PeekProjectElementForm peekForm = new PeekProjectElementForm())
			{
				peekForm.IsMultySelect = false;
				peekForm.Text = Strings.SelectDesktop;
				peekForm.CurrentPeekStyle = PeekStyle.PeekFromProject;
				peekForm.TypeToSelect = typeof(Desktop);
				peekForm.SelectedItem = Utilities.FindDesktop(m_algorithm.GetContext().ProjectItem.Id, m_desktopId);
				
				if (peekForm.ShowDialog() == DialogResult.OK)
				{
					Desktop desktop = (Desktop)peekForm.SelectedItem;
					ProjectItemId = desktop.ProjectItem.Id;
					DesktopId = desktop.Id;

					// Copy old ValueParameters.
					ValueParametersCollection valParams = m_algorithm.ValueParameters;
					valParams = new ValueParametersCollection(valParams.Owner, valParams.DeepClone());
					if (valParams.Count != 0)
					{
						IScriptModuleClient client = m_algorithm.Client;
						if (client != null)
						{
							using (PresentationValueParametersForm dlg = new PresentationValueParametersForm(valParams, m_algorithm, client))
							{
								if (dlg.ShowDialog() == DialogResult.OK)
									m_algorithm.ValueParameters = dlg.Result;
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// Shared by the X and Y boxes. It rebuilds the whole point from both boxes, so whichever
		/// one fired, the model gets both current values.
		/// </summary>
		private void OnLocationChanged(object sender, EventArgs e)
		{
			if (m_isInInit)
				return;
			// The decimal-to-int cast drops any fraction.
			m_algorithm.WindowLocation = new Point((int)m_locationXUpDown.Value,
				(int)m_locationYUpDown.Value);
		}

		/// <summary>
		/// Shared by the width and height boxes; like OnLocationChanged, it rebuilds the whole Size
		/// from both.
		/// </summary>
		private void OnSizeChanged(object sender, EventArgs e)
		{
			if (m_isInInit)
				return;
			m_algorithm.WindowSize = new Size((int)m_widthUpDown.Value,
				(int)m_heightUpDown.Value);
		}

		/// <summary>
		/// Shared handler for the four mode radio buttons and every option checkbox. A radio switch
		/// fires it for both the button being unchecked and the one being checked, so it recomputes
		/// everything from current control state and ignores the sender.
		/// </summary>
		private void OnRadioButton(object sender, EventArgs e)
		{
			// A presentation can be chosen in every mode except open desktop.
			m_selectPresentationButton.Enabled = !m_openDesktopRadioButton.Checked;

			// Region picking belongs to other-region mode only; open-desktop mode uses
			// m_desktopOnlyButton instead.
			m_selectDesktopButton.Enabled = m_otherRegionRadioButton.Checked;

			m_locationXUpDown.Enabled = m_floatingWindowRadioButton.Checked;
			m_locationYUpDown.Enabled = m_floatingWindowRadioButton.Checked;
			// Size is typed in only when floating mode is on and auto size is off, since auto size
			// takes it from the presentation. For example, floating with auto size leaves location
			// editable and size locked.
			m_widthUpDown.Enabled = m_floatingWindowRadioButton.Checked && !m_autoSizeCheckBox.Checked;
			m_heightUpDown.Enabled = m_floatingWindowRadioButton.Checked && !m_autoSizeCheckBox.Checked;
			m_autoSizeCheckBox.Enabled = m_floatingWindowRadioButton.Checked;
			m_useParentControlLocation.Enabled = m_floatingWindowRadioButton.Checked;
			m_windowBoundsButton.Enabled = m_floatingWindowRadioButton.Checked;

			m_desktopOnlyButton.Enabled = m_openDesktopRadioButton.Checked;

			m_minimizeCheckBox.Enabled = m_fixedSizeCheckBox.Enabled = m_maximizeCheckBox.Enabled = m_floatingWindowRadioButton.Checked;
			m_setTitleCheckBox.Enabled = m_floatingWindowRadioButton.Checked;

			bool titleGroupBoxEnabled = m_floatingWindowRadioButton.Checked && m_setTitleCheckBox.Checked;
			// The title controls are set in three passes, and later lines override earlier ones.
			// The net rule is that the group needs floating mode and set-title. Within it, the
			// browse button and status icon need binding mode, and the text box needs text mode.
			m_titleTextBox.Enabled = m_titleBindingTextBox.Enabled = m_titleBindingBrowseButton.Enabled = m_titleBindingRadioButton.Enabled = m_titleTextRadioButton.Enabled = titleGroupBoxEnabled;
			m_titleBindingBrowseButton.Enabled = m_titleBindingPictureBox.Enabled = titleGroupBoxEnabled && m_titleBindingRadioButton.Checked;
			
            m_titleTextBox.Enabled = titleGroupBoxEnabled && !m_titleBindingRadioButton.Checked;

			// Copying the preferred size fires OnSizeChanged, so outside init this also stores
			// WindowSize, even when floating mode is not selected.
			if (m_autoSizeCheckBox.Checked && PresentationLocator != null)
			{
				// Find uses the algorithm's context. A locator that no longer resolves, or that
				// resolves to something other than an IPresentation, leaves the size unchanged.
				IPresentation presentation = PresentationLocator.Find(m_algorithm.GetContext()) as IPresentation;
				if (presentation != null)
				{
                    Size preferedSize = presentation.PreferedSize;
					// Height is set before width here, the opposite order to
					// OnSelectPresentationButton; each step stores a mixed size outside init.
					m_heightUpDown.Value = preferedSize.Height;
					m_widthUpDown.Value = preferedSize.Width;
				}
			}
			
			// Everything above also runs during init, so the constructor's direct call settles the
			// enabled states; only the model writes below are skipped.
			if (m_isInInit)
				return;
			// Behavior is written only here. The four floating values are the combinations of
			// use-parent-location and auto size, decoded the same way in the constructor switch.
			if (m_currentRegionRadioButton.Checked)
				m_algorithm.Behavior = AlgorithmCrossingBehavior.OpenPresentationInCurrentRegion;
			else if (m_otherRegionRadioButton.Checked)
				m_algorithm.Behavior = AlgorithmCrossingBehavior.OpenPresentationInOtherRegion;
			else if (m_floatingWindowRadioButton.Checked)
			{
				if (m_useParentControlLocation.Checked)
				{
					m_algorithm.Behavior = (m_autoSizeCheckBox.Checked) ?
						AlgorithmCrossingBehavior.OpenPresentationInFloatingWindowWithAutoSizeUseParentControlLocation :
						AlgorithmCrossingBehavior.OpenPresentationInFloatingWindowUseParentControlLocation;
				}
				else
				{
					m_algorithm.Behavior = (m_autoSizeCheckBox.Checked) ?
						AlgorithmCrossingBehavior.OpenPresentationInFloatingWindowWithAutoSize :
						AlgorithmCrossingBehavior.OpenPresentationInFloatingWindow;
				}
				// These window options reach the model only while floating mode is selected. In
				// the other modes m_algorithm keeps its previous values.
				m_algorithm.FixedWindowSize = m_fixedSizeCheckBox.Checked;
				m_algorithm.MinimizeBox = m_minimizeCheckBox.Checked;
				m_algorithm.MaximizeBox = m_maximizeCheckBox.Checked;
				m_algorithm.SetWindowTitle = m_setTitleCheckBox.Checked;
				// UseParentControlLocation is stored on its own in addition to being encoded in
				// Behavior above.
				m_algorithm.UseParentControlLocation = m_useParentControlLocation.Checked;
			}
			else if (m_openDesktopRadioButton.Checked)
				m_algorithm.Behavior = AlgorithmCrossingBehavior.OpenDesktop;
		}

		/// <summary>
		/// Edits the parameters of the current target without changing the presentation or desktop.
		/// </summary>
		private void OnEnterPrmsButtonClick(object sender, EventArgs e)
		{
			// Copy old ValueParameters.
			ValueParametersCollection valParams = m_algorithm.ValueParameters;
			valParams = new ValueParametersCollection(valParams.Owner, valParams.DeepClone());
			// Unlike the other parameter steps, an empty collection is reported to the user here.
			// A null client ends the handler without a message.
			if (valParams.Count == 0)
			{
				MessageBox.Show(Strings.CollectionIsEmpty, HostConfiguration.Instance.Name,
					MessageBoxButtons.OK, MessageBoxIcon.Asterisk, MessageBoxDefaultButton.Button1,
					UIUtilities.CreateMessageBoxOptions(this));
				return;
			}
			IScriptModuleClient client = m_algorithm.Client;
			if (client != null)
			{
				// The dialog receives the copy along with m_algorithm and its client, and on OK
				// its Result replaces the whole collection.
				using (PresentationValueParametersForm dlg = new PresentationValueParametersForm(valParams, m_algorithm, client))
				{
					if (dlg.ShowDialog() == DialogResult.OK)
						m_algorithm.ValueParameters = dlg.Result;
				}
			}
		}

		/// <summary>
		/// Runs on every text change, so WindowTitle follows the box edit by edit. It also runs
		/// when TitleStyle_CheckedChanged empties the box.
		/// </summary>
		private void OnTitleChanged(object sender, EventArgs e)
		{
            if(m_isInInit)
                return;
			m_algorithm.WindowTitle = m_titleTextBox.Text;
		}

		private void m_titleBindingBrowseButton_Click(object sender, EventArgs e)
		{
			object projProjectItem = Tag ?? m_algorithm.GetContext().Owner;
			using(ObjectBinderEditorForm dialog = new ObjectBinderEditorForm())
			{
				// On OK the returned binder is stored even when null, and a null binder clears the
				// path and icon. Cancel changes nothing.
				if (dialog.ShowDialog(m_algorithm.WindowTitleBinder, projProjectItem, false) == DialogResult.OK)
				{
					ObjectBinder winTitle = dialog.Binder;
					m_algorithm.WindowTitleBinder = winTitle;

					if (winTitle != null)
					{
						// Path and icon are worked out from the same root as in the constructor,
						// so they match what is shown when the control is reopened.
						m_titleBindingTextBox.Text = winTitle.Locator.GetHintPath(projProjectItem);
						string pictureName = (winTitle.Locator.Find(projProjectItem) != null) ? "Ok_small.ico" : "exclamation_small.ico"; 
						m_titleBindingPictureBox.Image = LR.GetIcon(pictureName).ToBitmap();
					}
					else
					{
						m_titleBindingTextBox.Text = string.Empty;
						m_titleBindingPictureBox.Image = null;
					}
				}
			}
		}

		/// <summary>
		/// Wired only to the binding radio, but its CheckedChanged also fires when it is unchecked,
		/// so this runs for both directions. Choosing binding empties the text box, and
		/// OnTitleChanged then stores an empty WindowTitle. This matches the constructor rule that
		/// an empty title means binding mode.
		/// </summary>
		private void TitleStyle_CheckedChanged(object sender, EventArgs e)
		{
            // This only clears the text; switching back to text mode does not restore the earlier
            // title.
            if (m_titleBindingRadioButton.Checked)
                m_titleTextBox.Text = string.Empty;
			// Enables by title style alone; the floating and set-title conditions are applied
			// again the next time OnRadioButton runs.
			m_titleBindingBrowseButton.Enabled = m_titleBindingPictureBox.Enabled = m_titleBindingRadioButton.Checked;
			m_titleTextBox.Enabled = !m_titleBindingRadioButton.Checked;
		}

		#endregion

		#region Dispose support...

		/// <summary>
		/// Disposes the designer container when there is one, then lets the base class dispose the
		/// child controls.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
				components.Dispose();
			base.Dispose(disposing);
		}

		#endregion

        #region Windows Form Designer generated code...
		
		/// <summary>
		/// Creates the child controls, applies localized layout from resources and wires all
		/// events. The defaults set here, current region checked, auto size and parent location
		/// checked and an up-down Maximum of 10000, are what the constructor either overrides or
		/// relies on.
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(AlgorithmCrossingTuningControl));
			this.m_presentationPictureBox = new System.Windows.Forms.PictureBox();
			this.m_presentationTextBox = new System.Windows.Forms.TextBox();
			this.m_presentationLabel = new System.Windows.Forms.Label();
			this.m_selectPresentationButton = new System.Windows.Forms.Button();
			this.m_currentRegionRadioButton = new System.Windows.Forms.RadioButton();
			this.m_floatingWindowRadioButton = new System.Windows.Forms.RadioButton();
			this.m_otherRegionRadioButton = new System.Windows.Forms.RadioButton();
			this.m_locationXLabel = new System.Windows.Forms.Label();
			this.m_locationYLabel = new System.Windows.Forms.Label();
			this.m_widthLabel = new System.Windows.Forms.Label();
			this.m_heightLabel = new System.Windows.Forms.Label();
			this.m_locationXUpDown = new System.Windows.Forms.NumericUpDown();
			this.m_locationYUpDown = new System.Windows.Forms.NumericUpDown();
			this.m_autoSizeCheckBox = new System.Windows.Forms.CheckBox();
			this.m_widthUpDown = new System.Windows.Forms.NumericUpDown();
			this.m_heightUpDown = new System.Windows.Forms.NumericUpDown();
			this.m_desktopTextBox = new System.Windows.Forms.TextBox();
			this.m_desktopLabel = new System.Windows.Forms.Label();
			this.m_selectDesktopButton = new System.Windows.Forms.Button();
			this.m_windowBoundsButton = new System.Windows.Forms.Button();
			this.m_desktopPictureBox = new System.Windows.Forms.PictureBox();
			this.m_desktopOnlyPictureBox = new System.Windows.Forms.PictureBox();
			this.m_desktopOnlyTextBox = new System.Windows.Forms.TextBox();
			this.m_selectDesktopLabel = new System.Windows.Forms.Label();
			this.m_desktopOnlyButton = new System.Windows.Forms.Button();
			this.m_openDesktopRadioButton = new System.Windows.Forms.RadioButton();
			this.m_topLabel = new System.Windows.Forms.Label();
			this.m_openPresentationLabel = new System.Windows.Forms.Label();
			this.m_bottomLabel = new System.Windows.Forms.Label();
			this.m_middleLabel = new System.Windows.Forms.Label();
			this.m_enterPrmsLabel = new System.Windows.Forms.Label();
			this.m_bottomSplit = new System.Windows.Forms.Label();
			this.m_enterPrmsButton = new System.Windows.Forms.Button();
			this.m_fixedSizeCheckBox = new System.Windows.Forms.CheckBox();
			this.m_maximizeCheckBox = new System.Windows.Forms.CheckBox();
			this.m_minimizeCheckBox = new System.Windows.Forms.CheckBox();
			this.m_setTitleCheckBox = new System.Windows.Forms.CheckBox();
			this.m_titleTextBox = new System.Windows.Forms.TextBox();
			this.m_titleBindingPictureBox = new System.Windows.Forms.PictureBox();
			this.m_titleBindingTextBox = new System.Windows.Forms.TextBox();
			this.m_titleBindingBrowseButton = new System.Windows.Forms.Button();
			this.m_titleBindingRadioButton = new System.Windows.Forms.RadioButton();
			this.m_titleTextRadioButton = new System.Windows.Forms.RadioButton();
			this.m_titleSettingsGroupBox = new System.Windows.Forms.GroupBox();
			this.m_useParentControlLocation = new System.Windows.Forms.CheckBox();
			((System.ComponentModel.ISupportInitialize)(this.m_presentationPictureBox)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.m_locationXUpDown)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.m_locationYUpDown)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.m_widthUpDown)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.m_heightUpDown)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.m_desktopPictureBox)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.m_desktopOnlyPictureBox)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.m_titleBindingPictureBox)).BeginInit();
			this.m_titleSettingsGroupBox.SuspendLayout();
			this.SuspendLayout();
			// 
			// m_presentationPictureBox
			// 
			this.m_presentationPictureBox.AccessibleDescription = null;
			this.m_presentationPictureBox.AccessibleName = null;
			resources.ApplyResources(this.m_presentationPictureBox, "m_presentationPictureBox");
			this.m_presentationPictureBox.BackColor = System.Drawing.Color.Transparent;
			this.m_presentationPictureBox.BackgroundImage = null;
			this.m_presentationPictureBox.Font = null;
			this.m_presentationPictureBox.ImageLocation = null;
			this.m_presentationPictureBox.Name = "m_presentationPictureBox";
			this.m_presentationPictureBox.TabStop = false;
			// 
			// m_presentationTextBox
			// 
			this.m_presentationTextBox.AccessibleDescription = null;
			this.m_presentationTextBox.AccessibleName = null;
			resources.ApplyResources(this.m_presentationTextBox, "m_presentationTextBox");
			this.m_presentationTextBox.BackgroundImage = null;
			this.m_presentationTextBox.Font = null;
			this.m_presentationTextBox.Name = "m_presentationTextBox";
			this.m_presentationTextBox.ReadOnly = true;
			// 
			// m_presentationLabel
			// 
			this.m_presentationLabel.AccessibleDescription = null;
			this.m_presentationLabel.AccessibleName = null;
			resources.ApplyResources(this.m_presentationLabel, "m_presentationLabel");
			this.m_presentationLabel.BackColor = System.Drawing.Color.Transparent;
			this.m_presentationLabel.Font = null;
			this.m_presentationLabel.Name = "m_presentationLabel";
			// 
			// m_selectPresentationButton
			// 
			this.m_selectPresentationButton.AccessibleDescription = null;
			this.m_selectPresentationButton.AccessibleName = null;
			resources.ApplyResources(this.m_selectPresentationButton, "m_selectPresentationButton");
			this.m_selectPresentationButton.BackgroundImage = null;
			this.m_selectPresentationButton.Font = null;
			this.m_selectPresentationButton.Name = "m_selectPresentationButton";
			this.m_selectPresentationButton.UseVisualStyleBackColor = true;
			this.m_selectPresentationButton.Click += new System.EventHandler(this.OnSelectPresentationButton);
			// 
			// m_currentRegionRadioButton
			// 
			this.m_currentRegionRadioButton.AccessibleDescription = null;
			this.m_currentRegionRadioButton.AccessibleName = null;
			resources.ApplyResources(this.m_currentRegionRadioButton, "m_currentRegionRadioButton");
			this.m_currentRegionRadioButton.BackColor = System.Drawing.Color.Transparent;
			this.m_currentRegionRadioButton.BackgroundImage = null;
			this.m_currentRegionRadioButton.Checked = true;
			this.m_currentRegionRadioButton.Font = null;
			this.m_currentRegionRadioButton.Name = "m_currentRegionRadioButton";
			this.m_currentRegionRadioButton.TabStop = true;
			this.m_currentRegionRadioButton.UseVisualStyleBackColor = false;
			this.m_currentRegionRadioButton.CheckedChanged += new System.EventHandler(this.OnRadioButton);
			// 
			// m_floatingWindowRadioButton
			// 
			this.m_floatingWindowRadioButton.AccessibleDescription = null;
			this.m_floatingWindowRadioButton.AccessibleName = null;
			resources.ApplyResources(this.m_floatingWindowRadioButton, "m_floatingWindowRadioButton");
			this.m_floatingWindowRadioButton.BackColor = System.Drawing.Color.Transparent;
			this.m_floatingWindowRadioButton.BackgroundImage = null;
			this.m_floatingWindowRadioButton.Font = null;
			this.m_floatingWindowRadioButton.Name = "m_floatingWindowRadioButton";
			this.m_floatingWindowRadioButton.UseVisualStyleBackColor = false;
			this.m_floatingWindowRadioButton.CheckedChanged += new System.EventHandler(this.OnRadioButton);
			// 
			// m_otherRegionRadioButton
			// 
			this.m_otherRegionRadioButton.AccessibleDescription = null;
			this.m_otherRegionRadioButton.AccessibleName = null;
			resources.ApplyResources(this.m_otherRegionRadioButton, "m_otherRegionRadioButton");
			this.m_otherRegionRadioButton.BackColor = System.Drawing.Color.Transparent;
			this.m_otherRegionRadioButton.BackgroundImage = null;
			this.m_otherRegionRadioButton.Font = null;
			this.m_otherRegionRadioButton.Name = "m_otherRegionRadioButton";
			this.m_otherRegionRadioButton.UseVisualStyleBackColor = false;
			this.m_otherRegionRadioButton.CheckedChanged += new System.EventHandler(this.OnRadioButton);
			// 
			// m_locationXLabel
			// 
			this.m_locationXLabel.AccessibleDescription = null;
			this.m_locationXLabel.AccessibleName = null;
			resources.ApplyResources(this.m_locationXLabel, "m_locationXLabel");
			this.m_locationXLabel.BackColor = System.Drawing.Color.Transparent;
			this.m_locationXLabel.Font = null;
			this.m_locationXLabel.Name = "m_locationXLabel";
			// 
			// m_locationYLabel
			// 
			this.m_locationYLabel.AccessibleDescription = null;
			this.m_locationYLabel.AccessibleName = null;
			resources.ApplyResources(this.m_locationYLabel, "m_locationYLabel");
			this.m_locationYLabel.BackColor = System.Drawing.Color.Transparent;
			this.m_locationYLabel.Font = null;
			this.m_locationYLabel.Name = "m_locationYLabel";
			// 
			// m_widthLabel
			// 
			this.m_widthLabel.AccessibleDescription = null;
			this.m_widthLabel.AccessibleName = null;
			resources.ApplyResources(this.m_widthLabel, "m_widthLabel");
			this.m_widthLabel.BackColor = System.Drawing.Color.Transparent;
			this.m_widthLabel.Font = null;
			this.m_widthLabel.Name = "m_widthLabel";
			// 
			// m_heightLabel
			// 
			this.m_heightLabel.AccessibleDescription = null;
			this.m_heightLabel.AccessibleName = null;
			resources.ApplyResources(this.m_heightLabel, "m_heightLabel");
			this.m_heightLabel.BackColor = System.Drawing.Color.Transparent;
			this.m_heightLabel.Font = null;
			this.m_heightLabel.Name = "m_heightLabel";
			// 
			// m_locationXUpDown
			// 
			this.m_locationXUpDown.AccessibleDescription = null;
			this.m_locationXUpDown.AccessibleName = null;
			resources.ApplyResources(this.m_locationXUpDown, "m_locationXUpDown");
			this.m_locationXUpDown.Font = null;
			this.m_locationXUpDown.Maximum = new decimal(new int[] {
            10000,
            0,
            0,
            0});
			this.m_locationXUpDown.Name = "m_locationXUpDown";
			this.m_locationXUpDown.ValueChanged += new System.EventHandler(this.OnLocationChanged);
			// 
			// m_locationYUpDown
			// 
			this.m_locationYUpDown.AccessibleDescription = null;
			this.m_locationYUpDown.AccessibleName = null;
			resources.ApplyResources(this.m_locationYUpDown, "m_locationYUpDown");
			this.m_locationYUpDown.Font = null;
			this.m_locationYUpDown.Maximum = new decimal(new int[] {
            10000,
            0,
            0,
            0});
			this.m_locationYUpDown.Name = "m_locationYUpDown";
			this.m_locationYUpDown.ValueChanged += new System.EventHandler(this.OnLocationChanged);
			// 
			// m_autoSizeCheckBox
			// 
			this.m_autoSizeCheckBox.AccessibleDescription = null;
			this.m_autoSizeCheckBox.AccessibleName = null;
			resources.ApplyResources(this.m_autoSizeCheckBox, "m_autoSizeCheckBox");
			this.m_autoSizeCheckBox.BackColor = System.Drawing.Color.Transparent;
			this.m_autoSizeCheckBox.BackgroundImage = null;
			this.m_autoSizeCheckBox.Checked = true;
			this.m_autoSizeCheckBox.CheckState = System.Windows.Forms.CheckState.Checked;
			this.m_autoSizeCheckBox.Font = null;
			this.m_autoSizeCheckBox.Name = "m_autoSizeCheckBox";
			this.m_autoSizeCheckBox.UseVisualStyleBackColor = false;
			this.m_autoSizeCheckBox.CheckedChanged += new System.EventHandler(this.OnRadioButton);
			// 
			// m_widthUpDown
			// 
			this.m_widthUpDown.AccessibleDescription = null;
			this.m_widthUpDown.AccessibleName = null;
			resources.ApplyResources(this.m_widthUpDown, "m_widthUpDown");
			this.m_widthUpDown.Font = null;
			this.m_widthUpDown.Maximum = new decimal(new int[] {
            10000,
            0,
            0,
            0});
			this.m_widthUpDown.Name = "m_widthUpDown";
			this.m_widthUpDown.ValueChanged += new System.EventHandler(this.OnSizeChanged);
			// 
			// m_heightUpDown
			// 
			this.m_heightUpDown.AccessibleDescription = null;
			this.m_heightUpDown.AccessibleName = null;
			resources.ApplyResources(this.m_heightUpDown, "m_heightUpDown");
			this.m_heightUpDown.Font = null;
			this.m_heightUpDown.Maximum = new decimal(new int[] {
            10000,
            0,
            0,
            0});
			this.m_heightUpDown.Name = "m_heightUpDown";
			this.m_heightUpDown.ValueChanged += new System.EventHandler(this.OnSizeChanged);
			// 
			// m_desktopTextBox
			// 
			this.m_desktopTextBox.AccessibleDescription = null;
			this.m_desktopTextBox.AccessibleName = null;
			resources.ApplyResources(this.m_desktopTextBox, "m_desktopTextBox");
			this.m_desktopTextBox.BackgroundImage = null;
			this.m_desktopTextBox.Font = null;
			this.m_desktopTextBox.Name = "m_desktopTextBox";
			this.m_desktopTextBox.ReadOnly = true;
			// 
			// m_desktopLabel
			// 
			this.m_desktopLabel.AccessibleDescription = null;
			this.m_desktopLabel.AccessibleName = null;
			resources.ApplyResources(this.m_desktopLabel, "m_desktopLabel");
			this.m_desktopLabel.BackColor = System.Drawing.Color.Transparent;
			this.m_desktopLabel.Font = null;
			this.m_desktopLabel.Name = "m_desktopLabel";
			// 
			// m_selectDesktopButton
			// 
			this.m_selectDesktopButton.AccessibleDescription = null;
			this.m_selectDesktopButton.AccessibleName = null;
			resources.ApplyResources(this.m_selectDesktopButton, "m_selectDesktopButton");
			this.m_selectDesktopButton.BackgroundImage = null;
			this.m_selectDesktopButton.Font = null;
			this.m_selectDesktopButton.Name = "m_selectDesktopButton";
			this.m_selectDesktopButton.UseVisualStyleBackColor = true;
			this.m_selectDesktopButton.Click += new System.EventHandler(this.SelectDesktopButton);
			// 
			// m_windowBoundsButton
			// 
			this.m_windowBoundsButton.AccessibleDescription = null;
			this.m_windowBoundsButton.AccessibleName = null;
			resources.ApplyResources(this.m_windowBoundsButton, "m_windowBoundsButton");
			this.m_windowBoundsButton.BackgroundImage = null;
			this.m_windowBoundsButton.Font = null;
			this.m_windowBoundsButton.Name = "m_windowBoundsButton";
			this.m_windowBoundsButton.UseVisualStyleBackColor = true;
			this.m_windowBoundsButton.Click += new System.EventHandler(this.OnWndowBoundsButton);
			// 
			// m_desktopPictureBox
			// 
			this.m_desktopPictureBox.AccessibleDescription = null;
			this.m_desktopPictureBox.AccessibleName = null;
			resources.ApplyResources(this.m_desktopPictureBox, "m_desktopPictureBox");
			this.m_desktopPictureBox.BackColor = System.Drawing.Color.Transparent;
			this.m_desktopPictureBox.BackgroundImage = null;
			this.m_desktopPictureBox.Font = null;
			this.m_desktopPictureBox.ImageLocation = null;
			this.m_desktopPictureBox.Name = "m_desktopPictureBox";
			this.m_desktopPictureBox.TabStop = false;
			// 
			// m_desktopOnlyPictureBox
			// 
			this.m_desktopOnlyPictureBox.AccessibleDescription = null;
			this.m_desktopOnlyPictureBox.AccessibleName = null;
			resources.ApplyResources(this.m_desktopOnlyPictureBox, "m_desktopOnlyPictureBox");
			this.m_desktopOnlyPictureBox.BackColor = System.Drawing.Color.Transparent;
			this.m_desktopOnlyPictureBox.BackgroundImage = null;
			this.m_desktopOnlyPictureBox.Font = null;
			this.m_desktopOnlyPictureBox.ImageLocation = null;
			this.m_desktopOnlyPictureBox.Name = "m_desktopOnlyPictureBox";
			this.m_desktopOnlyPictureBox.TabStop = false;
			// 
			// m_desktopOnlyTextBox
			// 
			this.m_desktopOnlyTextBox.AccessibleDescription = null;
			this.m_desktopOnlyTextBox.AccessibleName = null;
			resources.ApplyResources(this.m_desktopOnlyTextBox, "m_desktopOnlyTextBox");
			this.m_desktopOnlyTextBox.BackgroundImage = null;
			this.m_desktopOnlyTextBox.Font = null;
			this.m_desktopOnlyTextBox.Name = "m_desktopOnlyTextBox";
			this.m_desktopOnlyTextBox.ReadOnly = true;
			// 
			// m_selectDesktopLabel
			// 
			this.m_selectDesktopLabel.AccessibleDescription = null;
			this.m_selectDesktopLabel.AccessibleName = null;
			resources.ApplyResources(this.m_selectDesktopLabel, "m_selectDesktopLabel");
			this.m_selectDesktopLabel.BackColor = System.Drawing.Color.Transparent;
			this.m_selectDesktopLabel.Font = null;
			this.m_selectDesktopLabel.Name = "m_selectDesktopLabel";
			// 
			// m_desktopOnlyButton
			// 
			this.m_desktopOnlyButton.AccessibleDescription = null;
			this.m_desktopOnlyButton.AccessibleName = null;
			resources.ApplyResources(this.m_desktopOnlyButton, "m_desktopOnlyButton");
			this.m_desktopOnlyButton.BackgroundImage = null;
			this.m_desktopOnlyButton.Font = null;
			this.m_desktopOnlyButton.Name = "m_desktopOnlyButton";
			this.m_desktopOnlyButton.UseVisualStyleBackColor = true;
			this.m_desktopOnlyButton.Click += new System.EventHandler(this.OnDesktopOnlyButton);
			// 
			// m_openDesktopRadioButton
			// 
			this.m_openDesktopRadioButton.AccessibleDescription = null;
			this.m_openDesktopRadioButton.AccessibleName = null;
			resources.ApplyResources(this.m_openDesktopRadioButton, "m_openDesktopRadioButton");
			this.m_openDesktopRadioButton.BackColor = System.Drawing.Color.Transparent;
			this.m_openDesktopRadioButton.BackgroundImage = null;
			this.m_openDesktopRadioButton.Font = null;
			this.m_openDesktopRadioButton.Name = "m_openDesktopRadioButton";
			this.m_openDesktopRadioButton.UseVisualStyleBackColor = false;
			this.m_openDesktopRadioButton.CheckedChanged += new System.EventHandler(this.OnRadioButton);
			// 
			// m_topLabel
			// 
			this.m_topLabel.AccessibleDescription = null;
			this.m_topLabel.AccessibleName = null;
			resources.ApplyResources(this.m_topLabel, "m_topLabel");
			this.m_topLabel.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this.m_topLabel.Font = null;
			this.m_topLabel.Name = "m_topLabel";
			// 
			// m_openPresentationLabel
			// 
			this.m_openPresentationLabel.AccessibleDescription = null;
			this.m_openPresentationLabel.AccessibleName = null;
			resources.ApplyResources(this.m_openPresentationLabel, "m_openPresentationLabel");
			this.m_openPresentationLabel.BackColor = System.Drawing.Color.Transparent;
			this.m_openPresentationLabel.Font = null;
			this.m_openPresentationLabel.Name = "m_openPresentationLabel";
			// 
			// m_bottomLabel
			// 
			this.m_bottomLabel.AccessibleDescription = null;
			this.m_bottomLabel.AccessibleName = null;
			resources.ApplyResources(this.m_bottomLabel, "m_bottomLabel");
			this.m_bottomLabel.BackColor = System.Drawing.Color.Transparent;
			this.m_bottomLabel.Font = null;
			this.m_bottomLabel.Name = "m_bottomLabel";
			// 
			// m_middleLabel
			// 
			this.m_middleLabel.AccessibleDescription = null;
			this.m_middleLabel.AccessibleName = null;
			resources.ApplyResources(this.m_middleLabel, "m_middleLabel");
			this.m_middleLabel.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this.m_middleLabel.Font = null;
			this.m_middleLabel.Name = "m_middleLabel";
			// 
			// m_enterPrmsLabel
			// 
			this.m_enterPrmsLabel.AccessibleDescription = null;
			this.m_enterPrmsLabel.AccessibleName = null;
			resources.ApplyResources(this.m_enterPrmsLabel, "m_enterPrmsLabel");
			this.m_enterPrmsLabel.BackColor = System.Drawing.Color.Transparent;
			this.m_enterPrmsLabel.Font = null;
			this.m_enterPrmsLabel.Name = "m_enterPrmsLabel";
			// 
			// m_bottomSplit
			// 
			this.m_bottomSplit.AccessibleDescription = null;
			this.m_bottomSplit.AccessibleName = null;
			resources.ApplyResources(this.m_bottomSplit, "m_bottomSplit");
			this.m_bottomSplit.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this.m_bottomSplit.Font = null;
			this.m_bottomSplit.Name = "m_bottomSplit";
			// 
			// m_enterPrmsButton
			// 
			this.m_enterPrmsButton.AccessibleDescription = null;
			this.m_enterPrmsButton.AccessibleName = null;
			resources.ApplyResources(this.m_enterPrmsButton, "m_enterPrmsButton");
			this.m_enterPrmsButton.BackgroundImage = null;
			this.m_enterPrmsButton.Font = null;
			this.m_enterPrmsButton.Name = "m_enterPrmsButton";
			this.m_enterPrmsButton.UseVisualStyleBackColor = true;
			this.m_enterPrmsButton.Click += new System.EventHandler(this.OnEnterPrmsButtonClick);
			// 
			// m_fixedSizeCheckBox
			// 
			this.m_fixedSizeCheckBox.AccessibleDescription = null;
			this.m_fixedSizeCheckBox.AccessibleName = null;
			resources.ApplyResources(this.m_fixedSizeCheckBox, "m_fixedSizeCheckBox");
			this.m_fixedSizeCheckBox.BackgroundImage = null;
			this.m_fixedSizeCheckBox.Font = null;
			this.m_fixedSizeCheckBox.Name = "m_fixedSizeCheckBox";
			this.m_fixedSizeCheckBox.UseVisualStyleBackColor = true;
			this.m_fixedSizeCheckBox.CheckedChanged += new System.EventHandler(this.OnRadioButton);
			// 
			// m_maximizeCheckBox
			// 
			this.m_maximizeCheckBox.AccessibleDescription = null;
			this.m_maximizeCheckBox.AccessibleName = null;
			resources.ApplyResources(this.m_maximizeCheckBox, "m_maximizeCheckBox");
			this.m_maximizeCheckBox.BackgroundImage = null;
			this.m_maximizeCheckBox.Font = null;
			this.m_maximizeCheckBox.Name = "m_maximizeCheckBox";
			this.m_maximizeCheckBox.UseVisualStyleBackColor = true;
			this.m_maximizeCheckBox.CheckedChanged += new System.EventHandler(this.OnRadioButton);
			// 
			// m_minimizeCheckBox
			// 
			this.m_minimizeCheckBox.AccessibleDescription = null;
			this.m_minimizeCheckBox.AccessibleName = null;
			resources.ApplyResources(this.m_minimizeCheckBox, "m_minimizeCheckBox");
			this.m_minimizeCheckBox.BackgroundImage = null;
			this.m_minimizeCheckBox.Font = null;
			this.m_minimizeCheckBox.Name = "m_minimizeCheckBox";
			this.m_minimizeCheckBox.UseVisualStyleBackColor = true;
			this.m_minimizeCheckBox.CheckedChanged += new System.EventHandler(this.OnRadioButton);
			// 
			// m_setTitleCheckBox
			// 
			this.m_setTitleCheckBox.AccessibleDescription = null;
			this.m_setTitleCheckBox.AccessibleName = null;
			resources.ApplyResources(this.m_setTitleCheckBox, "m_setTitleCheckBox");
			this.m_setTitleCheckBox.BackgroundImage = null;
			this.m_setTitleCheckBox.Font = null;
			this.m_setTitleCheckBox.Name = "m_setTitleCheckBox";
			this.m_setTitleCheckBox.UseVisualStyleBackColor = true;
			this.m_setTitleCheckBox.CheckedChanged += new System.EventHandler(this.OnRadioButton);
			// 
			// m_titleTextBox
			// 
			this.m_titleTextBox.AccessibleDescription = null;
			this.m_titleTextBox.AccessibleName = null;
			resources.ApplyResources(this.m_titleTextBox, "m_titleTextBox");
			this.m_titleTextBox.BackgroundImage = null;
			this.m_titleTextBox.Font = null;
			this.m_titleTextBox.Name = "m_titleTextBox";
			this.m_titleTextBox.TextChanged += new System.EventHandler(this.OnTitleChanged);
			// 
			// m_titleBindingPictureBox
			// 
			this.m_titleBindingPictureBox.AccessibleDescription = null;
			this.m_titleBindingPictureBox.AccessibleName = null;
			resources.ApplyResources(this.m_titleBindingPictureBox, "m_titleBindingPictureBox");
			this.m_titleBindingPictureBox.BackColor = System.Drawing.Color.Transparent;
			this.m_titleBindingPictureBox.BackgroundImage = null;
			this.m_titleBindingPictureBox.Font = null;
			this.m_titleBindingPictureBox.ImageLocation = null;
			this.m_titleBindingPictureBox.Name = "m_titleBindingPictureBox";
			this.m_titleBindingPictureBox.TabStop = false;
			// 
			// m_titleBindingTextBox
			// 
			this.m_titleBindingTextBox.AccessibleDescription = null;
			this.m_titleBindingTextBox.AccessibleName = null;
			resources.ApplyResources(this.m_titleBindingTextBox, "m_titleBindingTextBox");
			this.m_titleBindingTextBox.BackgroundImage = null;
			this.m_titleBindingTextBox.Font = null;
			this.m_titleBindingTextBox.Name = "m_titleBindingTextBox";
			this.m_titleBindingTextBox.ReadOnly = true;
			// 
			// m_titleBindingBrowseButton
			// 
			this.m_titleBindingBrowseButton.AccessibleDescription = null;
			this.m_titleBindingBrowseButton.AccessibleName = null;
			resources.ApplyResources(this.m_titleBindingBrowseButton, "m_titleBindingBrowseButton");
			this.m_titleBindingBrowseButton.BackgroundImage = null;
			this.m_titleBindingBrowseButton.Font = null;
			this.m_titleBindingBrowseButton.Name = "m_titleBindingBrowseButton";
			this.m_titleBindingBrowseButton.UseVisualStyleBackColor = true;
			this.m_titleBindingBrowseButton.Click += new System.EventHandler(this.m_titleBindingBrowseButton_Click);
			// 
			// m_titleBindingRadioButton
			// 
			this.m_titleBindingRadioButton.AccessibleDescription = null;
			this.m_titleBindingRadioButton.AccessibleName = null;
			resources.ApplyResources(this.m_titleBindingRadioButton, "m_titleBindingRadioButton");
			this.m_titleBindingRadioButton.BackgroundImage = null;
			this.m_titleBindingRadioButton.Font = null;
			this.m_titleBindingRadioButton.Name = "m_titleBindingRadioButton";
			this.m_titleBindingRadioButton.TabStop = true;
			this.m_titleBindingRadioButton.UseVisualStyleBackColor = true;
			this.m_titleBindingRadioButton.CheckedChanged += new System.EventHandler(this.TitleStyle_CheckedChanged);
			// 
			// m_titleTextRadioButton
			// 
			this.m_titleTextRadioButton.AccessibleDescription = null;
			this.m_titleTextRadioButton.AccessibleName = null;
			resources.ApplyResources(this.m_titleTextRadioButton, "m_titleTextRadioButton");
			this.m_titleTextRadioButton.BackgroundImage = null;
			this.m_titleTextRadioButton.Font = null;
			this.m_titleTextRadioButton.Name = "m_titleTextRadioButton";
			this.m_titleTextRadioButton.TabStop = true;
			this.m_titleTextRadioButton.UseVisualStyleBackColor = true;
			// 
			// m_titleSettingsGroupBox
			// 
			this.m_titleSettingsGroupBox.AccessibleDescription = null;
			this.m_titleSettingsGroupBox.AccessibleName = null;
			resources.ApplyResources(this.m_titleSettingsGroupBox, "m_titleSettingsGroupBox");
			this.m_titleSettingsGroupBox.BackgroundImage = null;
			this.m_titleSettingsGroupBox.Controls.Add(this.m_titleBindingRadioButton);
			this.m_titleSettingsGroupBox.Controls.Add(this.m_titleTextRadioButton);
			this.m_titleSettingsGroupBox.Controls.Add(this.m_titleTextBox);
			this.m_titleSettingsGroupBox.Controls.Add(this.m_titleBindingBrowseButton);
			this.m_titleSettingsGroupBox.Controls.Add(this.m_titleBindingPictureBox);
			this.m_titleSettingsGroupBox.Controls.Add(this.m_titleBindingTextBox);
			this.m_titleSettingsGroupBox.Font = null;
			this.m_titleSettingsGroupBox.Name = "m_titleSettingsGroupBox";
			this.m_titleSettingsGroupBox.TabStop = false;
			// 
			// m_useParentControlLocation
			// 
			this.m_useParentControlLocation.AccessibleDescription = null;
			this.m_useParentControlLocation.AccessibleName = null;
			resources.ApplyResources(this.m_useParentControlLocation, "m_useParentControlLocation");
			this.m_useParentControlLocation.BackColor = System.Drawing.Color.Transparent;
			this.m_useParentControlLocation.BackgroundImage = null;
			this.m_useParentControlLocation.Checked = true;
			this.m_useParentControlLocation.CheckState = System.Windows.Forms.CheckState.Checked;
			this.m_useParentControlLocation.Font = null;
			this.m_useParentControlLocation.Name = "m_useParentControlLocation";
			this.m_useParentControlLocation.UseVisualStyleBackColor = false;
			this.m_useParentControlLocation.CheckedChanged += new System.EventHandler(this.OnRadioButton);
			// 
			// AlgorithmCrossingTuningControl
			// 
			this.AccessibleDescription = null;
			this.AccessibleName = null;
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.BackColor = System.Drawing.Color.Transparent;
			this.BackgroundImage = null;
			this.Controls.Add(this.m_useParentControlLocation);
			this.Controls.Add(this.m_minimizeCheckBox);
			this.Controls.Add(this.m_maximizeCheckBox);
			this.Controls.Add(this.m_fixedSizeCheckBox);
			this.Controls.Add(this.m_titleSettingsGroupBox);
			this.Controls.Add(this.m_setTitleCheckBox);
			this.Controls.Add(this.m_enterPrmsButton);
			this.Controls.Add(this.m_bottomSplit);
			this.Controls.Add(this.m_enterPrmsLabel);
			this.Controls.Add(this.m_middleLabel);
			this.Controls.Add(this.m_topLabel);
			this.Controls.Add(this.m_desktopOnlyPictureBox);
			this.Controls.Add(this.m_desktopOnlyTextBox);
			this.Controls.Add(this.m_desktopOnlyButton);
			this.Controls.Add(this.m_selectDesktopLabel);
			this.Controls.Add(this.m_desktopTextBox);
			this.Controls.Add(this.m_selectDesktopButton);
			this.Controls.Add(this.m_desktopLabel);
			this.Controls.Add(this.m_windowBoundsButton);
			this.Controls.Add(this.m_autoSizeCheckBox);
			this.Controls.Add(this.m_heightUpDown);
			this.Controls.Add(this.m_widthUpDown);
			this.Controls.Add(this.m_locationYUpDown);
			this.Controls.Add(this.m_locationXUpDown);
			this.Controls.Add(this.m_heightLabel);
			this.Controls.Add(this.m_widthLabel);
			this.Controls.Add(this.m_locationYLabel);
			this.Controls.Add(this.m_locationXLabel);
			this.Controls.Add(this.m_otherRegionRadioButton);
			this.Controls.Add(this.m_openDesktopRadioButton);
			this.Controls.Add(this.m_floatingWindowRadioButton);
			this.Controls.Add(this.m_currentRegionRadioButton);
			this.Controls.Add(this.m_desktopPictureBox);
			this.Controls.Add(this.m_presentationPictureBox);
			this.Controls.Add(this.m_bottomLabel);
			this.Controls.Add(this.m_presentationTextBox);
			this.Controls.Add(this.m_openPresentationLabel);
			this.Controls.Add(this.m_selectPresentationButton);
			this.Controls.Add(this.m_presentationLabel);
			this.DoubleBuffered = true;
			this.Font = null;
			this.Name = "AlgorithmCrossingTuningControl";
			((System.ComponentModel.ISupportInitialize)(this.m_presentationPictureBox)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.m_locationXUpDown)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.m_locationYUpDown)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.m_widthUpDown)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.m_heightUpDown)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.m_desktopPictureBox)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.m_desktopOnlyPictureBox)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.m_titleBindingPictureBox)).EndInit();
			this.m_titleSettingsGroupBox.ResumeLayout(false);
			this.m_titleSettingsGroupBox.PerformLayout();
			this.ResumeLayout(false);
			this.PerformLayout();
		}

		#endregion

		#region Private fields...

		/// <summary>
		/// Designer container; Dispose releases it only when non-null.
		/// </summary>
		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.PictureBox m_presentationPictureBox;
		private System.Windows.Forms.TextBox m_presentationTextBox;
		private System.Windows.Forms.Label m_presentationLabel;
		private System.Windows.Forms.Button m_selectPresentationButton;
		private System.Windows.Forms.RadioButton m_currentRegionRadioButton;
		private System.Windows.Forms.RadioButton m_floatingWindowRadioButton;
		private System.Windows.Forms.RadioButton m_otherRegionRadioButton;
		private System.Windows.Forms.Label m_locationXLabel;
		private System.Windows.Forms.Label m_locationYLabel;
		private System.Windows.Forms.Label m_widthLabel;
		private System.Windows.Forms.Label m_heightLabel;
		/// <summary>
		/// The four position and size boxes have their limits widened to the int range by the
		/// constructor; ValueChanged leads to OnLocationChanged or OnSizeChanged.
		/// </summary>
		private System.Windows.Forms.NumericUpDown m_locationXUpDown;
		private System.Windows.Forms.NumericUpDown m_locationYUpDown;
		/// <summary>
		/// Wired to OnRadioButton; when it is checked, the size boxes are disabled and refilled
		/// from the presentation's preferred size.
		/// </summary>
		private System.Windows.Forms.CheckBox m_autoSizeCheckBox;
		private System.Windows.Forms.NumericUpDown m_widthUpDown;
		private System.Windows.Forms.NumericUpDown m_heightUpDown;
		/// <summary>
		/// Shared by the DesktopId and RegionId displays for other-region mode, so the setter that
		/// runs last decides what it shows.
		/// </summary>
		private System.Windows.Forms.TextBox m_desktopTextBox;
		private System.Windows.Forms.Label m_desktopLabel;
		private System.Windows.Forms.Button m_selectDesktopButton;
		private System.Windows.Forms.Button m_windowBoundsButton;
		private System.Windows.Forms.PictureBox m_desktopPictureBox;
		private System.Windows.Forms.PictureBox m_desktopOnlyPictureBox;
		/// <summary>
		/// Open-desktop display, refreshed only by the DesktopId setter.
		/// </summary>
		private System.Windows.Forms.TextBox m_desktopOnlyTextBox;
		private System.Windows.Forms.Label m_selectDesktopLabel;
		private System.Windows.Forms.Button m_desktopOnlyButton;
		private System.Windows.Forms.RadioButton m_openDesktopRadioButton;
		private System.Windows.Forms.Label m_topLabel;
		private System.Windows.Forms.Label m_openPresentationLabel;
		private System.Windows.Forms.Label m_bottomLabel;
		private System.Windows.Forms.Label m_middleLabel;
		private System.Windows.Forms.Label m_enterPrmsLabel;
		private System.Windows.Forms.Label m_bottomSplit;
		private System.Windows.Forms.Button m_enterPrmsButton;
		/// <summary>
		/// Together with the maximize and minimize boxes, written to the model only while floating
		/// mode is selected.
		/// </summary>
		private System.Windows.Forms.CheckBox m_fixedSizeCheckBox;
		private System.Windows.Forms.CheckBox m_maximizeCheckBox;
		private System.Windows.Forms.CheckBox m_minimizeCheckBox;
		private System.Windows.Forms.CheckBox m_setTitleCheckBox;
		/// <summary>
		/// Text-mode title; an empty value here selects binding mode when the control loads.
		/// </summary>
		private System.Windows.Forms.TextBox m_titleTextBox;
		private System.Windows.Forms.PictureBox m_titleBindingPictureBox;
		private System.Windows.Forms.TextBox m_titleBindingTextBox;
		private System.Windows.Forms.Button m_titleBindingBrowseButton;
		/// <summary>
		/// The only title radio with a handler, TitleStyle_CheckedChanged, which runs both when it
		/// is checked and when it is unchecked.
		/// </summary>
		private System.Windows.Forms.RadioButton m_titleBindingRadioButton;
		private System.Windows.Forms.RadioButton m_titleTextRadioButton;
		private System.Windows.Forms.GroupBox m_titleSettingsGroupBox;
		/// <summary>
		/// A checkbox wired to OnRadioButton; together with auto size it selects one of the four
		/// floating Behavior values.
		/// </summary>
		private System.Windows.Forms.CheckBox m_useParentControlLocation;

		#endregion 
		
	}
}
