/*
 * Presenter for a report section that delegates container handling to ContainerPresenterHelper,
 * advising and unadvising it after the base presenter does.
 */
using Ralvatix.Reporting.Core.DesignerModel.Utils;

namespace Ralvatix.Reporting.Core.DesignerModel
{
	public class ReportSectionPresenter : ReportWidgetPresenter
	{
		private readonly ContainerPresenterHelper helper;

		public ReportSectionPresenter()
		{
			helper = new ContainerPresenterHelper(this);
		}

		protected override void Advise()
		{
			base.Advise();
			helper.Advise();
		}

		protected override void UnAdvise()
		{
			base.UnAdvise();
			helper.Unadvise();
		}
	}
}
