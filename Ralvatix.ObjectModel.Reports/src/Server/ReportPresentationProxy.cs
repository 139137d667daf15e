/*
 * Client-side presentation of a report that lives on a remote project server. The template loads
 * lazily: the first read of Report takes a lock and asks the server's ReportServer for the
 * ReportInfo of this presentation. The presentation is identified by project item id, owner tree
 * type id, owner node id and presentation name, and the returned RDL is imported. Snapshot, print,
 * email, folder and FTP calls each resolve IReportManager through GetService and forward to it,
 * passing this proxy as the report.
 */
using System;
using Ralvatix.Tools;
using Ralvatix.Tools.Parameters;
using Ralvatix.Tools.DataSources;

using Ralvatix.ObjectModel.Server;
using Ralvatix.ObjectModel.ProjectManaging;
using Ralvatix.ObjectModel.Reports.Resources;
using Ralvatix.Reporting.Core.Model;
using Ralvatix.Reporting.Core.Publishing;
using Ralvatix.ObjectModel.Trees;
using Ralvatix.InterfaceProvider.Interfaces;

using Ralvatix.Tools.TreeWalking;


namespace Ralvatix.ObjectModel.Reports.Server
{
	public class ReportPresentationProxy : PresentationProxy, IReportPresentation
	{
		/// <summary>
		/// Checks both preconditions of the template load without loading anything: the server must
		/// offer ReportServer, and Owner must have an owner of its own. The casts throw
		/// InvalidCastException if ProjectItem is not a RemoteProjectItem or that owner is not an
		/// ObjectTreeNode.
		/// </summary>
		public void CheckServer()
		{
			if (((RemoteProjectItem)ProjectItem).Server.GetService(typeof(ReportServer)) == null)
			{
				throw new ObjectModelServerException(Strings.ErrorWhenLoadRemoteDataServiceNotSupported);
			}

			if ((ObjectTreeNode)Owner.Owner == null)
			{
				throw new ObjectModelServerException(Strings.TreeNodeNotFoundException);
			}
		}

		#region Члены Presentation

		/// <summary>
		/// Создание клиентской части отображения
		/// </summary>
		/// <param name="window"></param>
		/// <returns></returns>
		public override Ralvatix.ObjectModel.PresentationManaging.IPresentationControl CreateControl(IWnd window)
		{
			// Builds a fresh viewer bound to the given window on every call; the proxy keeps no
			// reference to it.
			Viewer.ReportPresentationViewerControl presentationControl = new Viewer.ReportPresentationViewerControl();
			presentationControl.Initialize(window);
			return presentationControl;
		}

		#endregion

		#region Члены IReportPresentation

		/// <summary>
		/// Guards only the template load; the forwarding methods below take no lock.
		/// </summary>
		private readonly object m_sync = new object();

		Ralvatix.Reporting.Core.Model.Report _report;

		public Ralvatix.Reporting.Core.Model.Report Report
		{
			get
			{
				// Unlocked fast path; EnsureReportTemplateReceived repeats the null check under
				// the lock, so two first readers cause one remote fetch. If the fetch throws,
				// _report stays null and the next read retries.
				if (_report == null)
				{
					lock (m_sync)
					{
						EnsureReportTemplateReceived();
					}
				}
				return _report;
			}
		}

        //--------------------------------------------------------------------

        public TimeSpan ExpirationPeriod { get; set; }


		#region Получение, сохранение, печать

		/// <summary>
		/// Every operation below resolves IReportManager anew through GetService. With no manager,
		/// queries return null and the other calls silently do nothing. This overload asks for the
		/// manager's default snapshot.
		/// </summary>
		public ReportDataSnapshot QueryDataSnapshot()
		 {
			 IReportManager mgr = (IReportManager)GetService(typeof(IReportManager));

			 if (mgr != null)
				 return mgr.GetDataSnapshot(this);

             return null;
		}

		/// <summary>
		/// Snapshot built for the given parameter values.
		/// </summary>
		public ReportDataSnapshot QueryDataSnapshot(ParameterValue[] parameters)
		{
			IReportManager mgr = (IReportManager)GetService(typeof(IReportManager));

			if (mgr != null)
				return mgr.GetDataSnapshot(this, parameters);

			return null;
		}

		public ReportDataSnapshot QueryDataSnapshot(DateTime snapshotDate)
		{
			IReportManager mgr = (IReportManager)GetService(typeof(IReportManager));

			if (mgr != null)
				return mgr.GetDataSnapshot(this, snapshotDate);

			return null;
		}

		public void SaveDataSnapshot()
		{
			IReportManager mgr = (IReportManager)GetService(typeof(IReportManager));

			if (mgr != null)
				mgr.SaveDataSnapshoot(this);
		}

		public void SaveDataSnapshot(ParameterValue[] parameters)
		{
			IReportManager mgr = (IReportManager)GetService(typeof(IReportManager));

			if (mgr != null)
				mgr.SaveDataSnapshoot(this, parameters);
		}

		public void SaveDataSnapshot(Ralvatix.Reporting.Core.Model.ReportDataSnapshot snapshot)
		{
			IReportManager mgr = (IReportManager)GetService(typeof(IReportManager));

			if (mgr != null)
				mgr.SaveDataSnapshoot(this, snapshot);
		}

		/// <summary>
		/// Print, Email, FolderPublish and FtpPublish each select the data by snapshot date, by
		/// history index or by a snapshot the caller supplies.
		/// </summary>
		public void Print(DateTime snapshotDate)
		{
			IReportManager mgr = (IReportManager)GetService(typeof(IReportManager));

			if (mgr != null)
				mgr.PrintReport(this, snapshotDate);
		}

		public void Print(int historyIndex)
		{
			IReportManager mgr = (IReportManager)GetService(typeof(IReportManager));

			if (mgr != null)
				mgr.PrintReport(this, historyIndex);
		}

		public void Print(Ralvatix.Reporting.Core.Model.ReportDataSnapshot snapshot)
		{
			IReportManager mgr = (IReportManager)GetService(typeof(IReportManager));

			if (mgr != null)
				mgr.PrintReport(this, snapshot);
		}

		#endregion


		#region Почтовая рассылка

		public void Email(DateTime snapshotDate)
		{
			IReportManager mgr = (IReportManager)GetService(typeof(IReportManager));

			if (mgr != null)
				mgr.EmailReport(this, snapshotDate);
		}
		public void Email(int historyIndex)
		{
			IReportManager mgr = (IReportManager)GetService(typeof(IReportManager));

			if (mgr != null)
				mgr.EmailReport(this, historyIndex);
		}

		public void Email(Ralvatix.Reporting.Core.Model.ReportDataSnapshot snapshot)
		{
			IReportManager mgr = (IReportManager)GetService(typeof(IReportManager));

			if (mgr != null)
				mgr.EmailReport(this, snapshot);
		}

		/// <summary>
		/// The address overloads also hand an explicit recipient list to the manager.
		/// </summary>
		public void Email(DateTime snapshotDate, EmailAddress[] addresses)
		{
			IReportManager mgr = (IReportManager)GetService(typeof(IReportManager));

			if (mgr != null)
				mgr.EmailReport(this, snapshotDate, addresses);
		}

		public void Email(int historyIndex, EmailAddress[] addresses)
		{
			IReportManager mgr = (IReportManager)GetService(typeof(IReportManager));

			if (mgr != null)
				mgr.EmailReport(this, historyIndex, addresses);
		}

		public void Email(Ralvatix.Reporting.Core.Model.ReportDataSnapshot snapshot, EmailAddress[] addresses)
		{
			IReportManager mgr = (IReportManager)GetService(typeof(IReportManager));

			if (mgr != null)
				mgr.EmailReport(this, snapshot, addresses);
		}
		#endregion


		#region Размещение в папке

		public void FolderPublish(DateTime snapshotDate)
		{
			IReportManager mgr = (IReportManager)GetService(typeof(IReportManager));

			if (mgr != null)
				mgr.FolderPublishReport(this, snapshotDate);
		}
		public void FolderPublish(int historyIndex)
		{
			IReportManager mgr = (IReportManager)GetService(typeof(IReportManager));

			if (mgr != null)
				mgr.FolderPublishReport(this, historyIndex);
		}

		public void FolderPublish(Ralvatix.Reporting.Core.Model.ReportDataSnapshot snapshot)
		{
			IReportManager mgr = (IReportManager)GetService(typeof(IReportManager));

			if (mgr != null)
				mgr.FolderPublishReport(this, snapshot);
		}

		#endregion


		#region FTP размещение

		public void FtpPublish(DateTime snapshotDate)
		{
			IReportManager mgr = (IReportManager)GetService(typeof(IReportManager));

			if (mgr != null)
				mgr.FtpPublishReport(this, snapshotDate);
		}
		public void FtpPublish(int historyIndex)
		{
			IReportManager mgr = (IReportManager)GetService(typeof(IReportManager));

			if (mgr != null)
				mgr.FtpPublishReport(this, historyIndex);
		}

		public void FtpPublish(Ralvatix.Reporting.Core.Model.ReportDataSnapshot snapshot)
		{
			IReportManager mgr = (IReportManager)GetService(typeof(IReportManager));

			if (mgr != null)
				mgr.FtpPublishReport(this, snapshot);
		}

        #endregion
		#endregion


        /// <summary>
        /// These checks precede base.GetService, so these types are always answered here. A request
        /// for IDataSourcesAndParametersRuntimeProvider reads Report and may trigger the remote
        /// template load.
        /// </summary>
        public override object GetService(Type serviceType)
        {
            if (serviceType == typeof(IDataSourcesAndParametersDescriptorsProvider) || serviceType == typeof(INamed))
                return this;

            if (serviceType == typeof(IDataSourcesAndParametersRuntimeProvider))
                return Report;

            return base.GetService(serviceType);
        }

        #region Члены IVisitable

        public override void AcceptVisitor(Visitor visitor)
        {
            // On child traversal the visitor gets the _report field, not the Report property, so
            // an unloaded template arrives as null and nothing is fetched; otherwise it gets
            // Owner.
            visitor.Visit(this,
                          visitor.IsGoChild()
                              ? new object[] { _report }
                              : new object[] { Owner });
        }

        #endregion

		private void EnsureReportTemplateReceived()
		{
			// Repeats the caller's check, this time under the lock.
			if (_report != null)
				return;

			ReportServer service = (ReportServer)((RemoteProjectItem)ProjectItem).Server.GetService(typeof(ReportServer));

			if (service == null)
			{
				throw new ObjectModelServerException(Strings.ReportServerServiceNotSupported);
			}

			// The owner node supplies the tree type id and node id that, with the project item id
			// and this presentation's name, locate the report on the server.
			ObjectTreeNode owner = (ObjectTreeNode)Owner.Owner;
			ReportInfo reportInfo = service.GetReportInfo(ProjectItem.Id, owner.Tree.TypeId, owner.Id, this.Name);
			Ralvatix.Reporting.Core.Model.Report report = new Report(this);
			report.ImportRdl(reportInfo.RdlDefinition, false, false);
			// Assigned only after ImportRdl completes, so a failed import leaves _report null.
			_report = report;
		}
	}
}
