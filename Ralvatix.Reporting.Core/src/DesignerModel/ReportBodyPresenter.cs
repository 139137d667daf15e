/*
 * Extends the section presenter for report bodies: Advise and UnAdvise each run the base behavior
 * first, then resolve the model as ReportBody and the view as IReportBodyView.
 */
#region Using Directives


#endregion

namespace Ralvatix.Reporting.Core.DesignerModel
{
    public class ReportBodyPresenter : ReportSectionPresenter
    {
        protected override void Advise()
        {
            base.Advise();

            var model = GetModel<ReportBody>();
            var view = GetView<IReportBodyView>();
        }

        protected override void UnAdvise()
        {
            base.UnAdvise();

            var model = GetModel<ReportBody>();
            var view = GetView<IReportBodyView>();
        }
    }
}
