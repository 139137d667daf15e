/*
 * Presenter for a rectangle report item that hooks container behaviour through
 * ContainerPresenterHelper, advising and unadvising the helper after the base presenter does.
 */
using Ralvatix.Reporting.Core.DesignerModel.Utils;

namespace Ralvatix.Reporting.Core.DesignerModel
{
	public class RectangleReportItemPresenter : ReportItemPresenter
	{
		private readonly ContainerPresenterHelper _helper;

		public RectangleReportItemPresenter()
		{
			_helper = new ContainerPresenterHelper(this);
		}

		protected override void Advise()
		{
			base.Advise();
			_helper.Advise();
		}

		protected override void UnAdvise()
		{
			base.UnAdvise();
			_helper.Unadvise();
		}
	}
}
