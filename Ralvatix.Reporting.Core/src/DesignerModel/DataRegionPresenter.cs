/*
 * Keeps an IDataRegionView's DataSetName in two-way sync with its DataRegion model. Each direction
 * turns off the opposite notification while it writes and turns it back on in finally, so a change
 * does not bounce back: view-to-model clears the presenter's "DataSetName" view notification,
 * model-to-view clears the view's ModelNotificationNeeded flag.
 */
using System.ComponentModel;
using Ralvatix.Reporting.Core.Resources;
using Ralvatix.Tools.UndoServices;

namespace Ralvatix.Reporting.Core.DesignerModel
{
	public class DataRegionPresenter : ReportItemPresenter
	{
		protected override void Advise()
		{
			base.Advise();
			DataRegion rs = GetModel<DataRegion>();
			// The view is filled before subscribing, so the initial fill cannot write back into
			// the model.
			IDataRegionView view = GetView<IDataRegionView>();
			// сначала заполняем вид из модели
			view.DataSetName = rs.DataSetName;
			// потом подписываемся на вид
			view.DataSetNameChanged += OnDataSetNameInViewChanged;
			// подписываемся на модель
			rs.DataSetNameChanged += OnDataSetNameInModelChanged;
		}

		protected override void UnAdvise()
		{
			base.UnAdvise();
			DataRegion rs = GetModel<DataRegion>();
			// сначало отписываемся от вида
			IDataRegionView view = GetView<IDataRegionView>();
			view.DataSetNameChanged -= OnDataSetNameInViewChanged;
			// потом от модели
			rs.DataSetNameChanged -= OnDataSetNameInModelChanged;
		}


		private void OnDataSetNameInViewChanged(object sender, PropertyChangedEventArgs args)
		{
			DataRegion rs = GetModel<DataRegion>();
			IDataRegionView view = GetView<IDataRegionView>();
			// отключаем уведомления
			SetSpecificViewNotificationNeeded("DataSetName", false);
			try
			{
				rs.DataSetName = view.DataSetName;
			}
			finally
			{
				SetSpecificViewNotificationNeeded("DataSetName", true);
			}
		}

		protected virtual void OnDataSetNameInModelChanged(object sender, PropertyChangedEventArgs args)
		{
			        // This is the flag that OnDataSetNameInViewChanged clears while it assigns the
			        // model, so that assignment is not echoed to the view.
			        if (!this.ViewNotificationNeeded || !this.GetSpecificViewNotificationNeeded("DataSetName"))
        return;
            DataRegion rs = GetModel<DataRegion>();
            IDataRegionView view = GetView<IDataRegionView>();
            view.ModelNotificationNeeded = false;
            try
            {
                view.DataSetName = rs.DataSetName;
            }
            finally
            {
                view.ModelNotificationNeeded = true;
            }
		}
	}
}
