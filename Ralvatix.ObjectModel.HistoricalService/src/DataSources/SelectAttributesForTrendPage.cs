/*
 * Wizard page of the trend wizard where the user picks attributes of the tag chosen on the tag
 * page. Initialize resolves the owner's TagLocator against the report's object provider and hands
 * the tag descriptor and settings group name to the control. On load, the owner's earlier
 * attribute selection is restored. ApplyChanges writes the selection and the settings group name
 * back to the owner when moving Back or Next.
 */
using System.Windows.Forms;
using Ralvatix.Reporting.Core;
using Ralvatix.Reporting.Core.Model;
using Ralvatix.Reporting.Core.Wizards;
using Ralvatix.Tools;
using Ralvatix.Tools.UIBlocks.Wizard;
using Ralvatix.ObjectModel.HistoricalService.DataSources.Design;
using Ralvatix.ObjectModel.HistoricalService.Resources;
using Ralvatix.ObjectModel.TagManaging;

namespace Ralvatix.ObjectModel.HistoricalService.DataSources
{
	internal class SelectAttributesForTrendPage : DataSourceWizardPage
	{
		#region Variables

		public const string Name = "SelectAttributesForTrendPage";

	    /// <summary>
	    /// True while at least one attribute is selected; it drives the second button slot in
	    /// GetButtonState, the slot SelectTagPage fills with its forward state.
	    /// </summary>
	    private bool m_canContinue;
	    private SelectAttributesForTrendControl m_control;

	    private readonly TrendDataSourceWizard m_owner;
		#endregion

        #region Properties

		/// <summary>
		/// ”правл€ющий контрол
		/// </summary>
		public override Control Control
		{
			get { return m_control; }
		}

		
		#endregion

		#region Members

		/// <summary>
		/// —оздает элемент страницы управлени€.
		/// </summary>
		/// <param name="report">—сылка на объект отчета</param>
		/// <param name="pageName">»м€ страницы</param>
		/// <param name="owner"> ласс владелец</param>
		public SelectAttributesForTrendPage(Report report, string pageName, TrendDataSourceWizard owner) :
            base(report, pageName)
		{
			m_owner = owner;
		}

		/// <summary>
		/// ѕроисходит после применени€ изменений
		/// </summary>
		public override void ApplyChanges(IWizardPage page, WizardAction action)
		{
			// Back also saves, so the selection survives a trip back to the tag page unless a
			// different tag is chosen there.
			if (action != WizardAction.Back && action != WizardAction.Next) return;

            m_owner.Attributes = m_control.SelectedAttributes;
			m_owner.SettingsGroupName = m_control.SetingsGroupName;
		}

		/// <summary>
		/// ¬озращает им€ следующей страницы
		/// </summary>
		/// <returns> ако€ страница дальше</returns>
		public override string NextPage(IWizardPage page)
		{
			return "TrendTimeSettingsPage";
		}

        protected override void Initialize()
        {
            TagDescriptor td = null;
            
            // With no locator, or one that does not resolve to a TagDescriptor, the control gets a
            // null tag.
            if (m_owner.TagLocator != null)
                td = m_owner.TagLocator.Find(m_report.GetService(typeof(IObjectProvider))) as TagDescriptor;
            m_control = new SelectAttributesForTrendControl(m_report) { TagDescriptor = td, SetingsGroupName = m_owner.SettingsGroupName };
            m_control.PageStateChanged += PageStateChanged;
            m_control.Load += Load;
        }


        public override void Dispose()
        {
            m_control.PageStateChanged -= PageStateChanged;
            m_control.Load -= Load;
        }

        protected override WizardBase.ButtonsState GetButtonState()
        {
            var backState = WizardBase.ButtonStateEnum.Enabled;

            if (!m_canContinue)
                backState = WizardBase.ButtonStateEnum.Disabled;

            return new WizardBase.ButtonsState(WizardBase.ButtonStateEnum.Enabled, backState, WizardBase.ButtonStateEnum.Disabled, WizardBase.ButtonStateEnum.Enabled);
        }

        private void Load(object sender, System.EventArgs e)
        {
            // An empty owner list leaves the control's own selection in place; m_canContinue then
            // reflects whatever is selected after that step.
            if (m_owner.Attributes.Length > 0)
                m_control.SelectedAttributes = m_owner.Attributes;

            m_canContinue = m_control.SelectedAttributes.Length > 0;
        }
        private void PageStateChanged(object sender, SelectionStateEventArgs e)
		{
			m_canContinue = e.IsSelected;
			OnSetDirtyEvent();
		}

		#endregion
	}
}
