/*
 * Describes a verification problem in which a report presentation refers to a data source that
 * cannot be found, and offers an action for it. Each constructor formats the same resource texts
 * with one name for the title and the message, and records the ids and names it is given.
 * TroubleAction builds an action that runs the report find command through the host's view command
 * group.
 */
using System;
using Ralvatix.Tools;
using Ralvatix.Tools.VerificationServices;
using Ralvatix.ObjectModel.Reports.Server;
using Ralvatix.InterfaceProvider.Interfaces;
using Ralvatix.InterfaceProvider;

namespace Ralvatix.ObjectModel.Reports.VerificationService
{
    public class DataSourceTrouble : SimpleTrouble, ITroubleWithAction
    {
        #region Construction & Destruction
         /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="proxyCoreId">The verified ReportPresentationProxy id</param>
        /// <param name="missingDataSourceProjectName">Project name of the missing DataSource</param>
        /// <param name="missingDataSourceObjectId">Object id of the missing DataSource</param>
        public DataSourceTrouble(Guid proxyCoreId, string missingDataSourceProjectName, Guid missingDataSourceObjectId) :
            base(String.Format(Properties.Resources.ReportPresentationDataSourceMissingText, missingDataSourceProjectName),
                 Properties.Resources.ReportPresentationDataSourceIsMissingInfo, 
                 String.Format(Properties.Resources.ReportPresentationDataSourceIsMissingMessageTrouble, missingDataSourceProjectName))
        {
            // This constructor has no data source name, so the title and message were formatted
            // with the project name. The object id is the only identifier of the missing data
            // source kept here.
            _proxyCoreId = proxyCoreId;
            _missingDataSourceProjectName = missingDataSourceProjectName;
            _missingDataSourceObjectId = missingDataSourceObjectId;
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="proxyCoreId">The verified ReportPresentationProxy id</param>
        /// <param name="missingDataSourceName">Name of the missing DataSource</param>
        /// <param name="missingDataSourceProjectName">Project name of the missing DataSource</param>
        public DataSourceTrouble(Guid proxyCoreId, string missingDataSourceName, string missingDataSourceProjectName) : 
            base(String.Format(Properties.Resources.ReportPresentationDataSourceMissingText, missingDataSourceName),
                 Properties.Resources.ReportPresentationDataSourceIsMissingInfo, 
                 String.Format(Properties.Resources.ReportPresentationDataSourceIsMissingMessageTrouble, missingDataSourceName))
        {
            // Here the text is formatted with the data source name, but only the project name is
            // stored. _missingDataSourceObjectId is not assigned and keeps its default.
            _proxyCoreId = proxyCoreId;
            _missingDataSourceProjectName = missingDataSourceProjectName;
        }

        public ITroubleAction TroubleAction
        {
            get
            {
                // Each read returns a new TroubleAction labelled with the SelectDataSourcePanel
                // resource. Its SimpleAction runs only when invoked. It then executes the
                // FindReportCommandGroupId command on the view group with DO_EXECUTE and no
                // argument, passing that id for both command parameters.
                return new TroubleAction(Properties.Resources.SelectDataSourcePanel, new SimpleAction(delegate
                {
                    Shell.Instance.GetGroupCommand(UICommandsRegistrator.ViewGroupId).Execute(
                        UICommandsRegistrator.FindReportCommandGroupId,
                        UICommandsRegistrator.FindReportCommandGroupId,
                        ISSConstants.DO_EXECUTE, null);
                }
                ));
            }
        }
        #endregion
    }
}
