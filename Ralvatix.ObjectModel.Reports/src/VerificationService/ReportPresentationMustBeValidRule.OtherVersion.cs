/*
 * Checks that the data sets in a report definition file fit the data sources the presentation
 * uses. It loads the definition from PathToReportFile and feeds a DefinitionValidator every SQL
 * connection found among the project's data adapters whose data source the presentation lists. It
 * then asks the validator first about data sets and then about data sources. A failed check
 * becomes a trouble whose info names the remote data sources and whose action text has one entry
 * per non-local data source. When both checks pass, the base rule decides.
 */
using System;
using System.Text;
using Ralvatix.Tools;
using Ralvatix.Tools.Binding;
using Ralvatix.Tools.VerificationServices;
using Ralvatix.Tools.DataSources;
using Ralvatix.Reporting.Core;

namespace Ralvatix.ObjectModel.Reports.VerificationService
{
    public class ReportPresentationMustBeValidRule : Rule
    {
        #region Overrides
        public override VerificationStatus Validate(object valueToValidate)
        {
            if (!(valueToValidate is ReportPresentation))
            {
                throw new InvalidArgumentVerificationException(typeof(ReportPresentation), valueToValidate.GetType());
            }

            ReportPresentation reportPresentation = (ReportPresentation)valueToValidate;

            // The validator starts from the data sets defined in the report file at
            // PathToReportFile, and the loop below adds connections to it.
            DefinitionValidator definitionValidator = new DefinitionValidator(XmlDefinition.GetReportDefinition(reportPresentation.PathToReportFile).DataSets);
            SqlConnectionVisitor sqlConnectionVisitor = new SqlConnectionVisitor();

            // The data adapter is resolved per project name and location scope of the
            // presentation.
            IDataAdapter dataAdapter = Locator.Resolve(typeof(IDataAdapter), reportPresentation.ProjectName, reportPresentation.LocationScope) as IDataAdapter;
            foreach (DataAdapterBase dataSourceAdapter in dataAdapter.DataAdapterBases)
            {
                // Each adapter's data source is resolved in the presentation's context. The
                // visitor yields a SqlConnection only for adapters that have one, and the as-cast
                // leaves null otherwise.
                DataSourceBase dataSource = dataSourceAdapter.GetActualDataSource(reportPresentation.Context) as DataSourceBase;
                SqlConnection tmpConnection = ((DataAdapterBase)dataSourceAdapter).AcceptSqlConnectionVisitor(sqlConnectionVisitor) as SqlConnection;
                // A connection is added only when it exists and its data source name is among the
                // presentation's report data sources. For example, with adapters for sources A and
                // B where the report uses only A, only A's connection is added.
                if (tmpConnection != null && reportPresentation.ReportDataSources.ContainsDataSource(dataSource.Name))
                {
                    definitionValidator.AddValidConnectionToDataSource(new Connection(tmpConnection.ConnectionString, tmpConnection.Name), dataSource.Name);
                }
            }

            string subMessage;
            DataSourceTrouble dataSourceTrouble;

            // Data sets are checked first. When they fail, DataSourcesValid is never called, and
            // the subMessage from the validator becomes part of the trouble.
            if (!definitionValidator.DataSetsValid(out subMessage))
            {
                string commaSeparatedString = String.Empty;
                string periodSeparatedString = String.Empty;
                
                // Remote data source names are joined with ", ", so names Sales and Stock become
                // "Sales, Stock". The joined string goes to SeparatedListStringBuilder only when
                // it is not empty; with no remote sources, periodSeparatedString stays
                // String.Empty.
                foreach (string dataSolurce in reportPresentation.ReportDataSources.RemoteDataSourcesNames)
                {
                    if (commaSeparatedString == String.Empty)
                    {
                        commaSeparatedString += dataSolurce;
                    }
                    else
                    {
                        commaSeparatedString += ", " + dataSolurce;
                    }
                }

                if (commaSeparatedString != String.Empty)
                {
                    periodSeparatedString = Text.SeparatedListStringBuilder.BuildString(Text.ListBuildTypes.Word, commaSeparatedString);
                }
                
                // One action line is appended per non-local report data source, formatted with its
                // project name and data source name.
                StringBuilder actions = new StringBuilder();
                foreach (ReportDataSourceNameWithFlags reportDataSourceName in reportPresentation.ReportDataSources)
                {
                    if (!reportDataSourceName.IsLocal)
                    {
                        actions.AppendFormat(Properties.Resources.ReportPresentationNotLocalDataSourceAction, reportDataSourceName.ProjectName, reportDataSourceName.DataSource.Name);
                    }
                }

                ReportPresentationDefinitionMustMatchRemoteDataSourceTrouble reportPresentationMustMatchDataSourceTrouble = 
                    new ReportPresentationDefinitionMustMatchRemoteDataSourceTrouble(Properties.Resources.ReportPresentationMustMatchDataSourceTroubleText,
                                                                                     String.Format(Properties.Resources.ReportPresentationMustMatchDataSourceTroubleInfo, 
                                                                                         periodSeparatedString), subMessage, actions.ToString());
                return new VerificationStatus(reportPresentationMustMatchDataSourceTrouble);
            }
            else if (!definitionValidator.DataSourcesValid(out dataSourceTrouble))
            {
                // A DataSourceTrouble returned by DataSourcesValid is passed on as is. When the
                // validator fails without one, a generic mismatch trouble is built as above but
                // without a sub-message.
                if (dataSourceTrouble != null)
                {
                    return new VerificationStatus(dataSourceTrouble);
                }
                else
                {
                    string commaSeparatedString = String.Empty;
                    string periodSeparatedString = String.Empty;

                    foreach (string dataSolurce in reportPresentation.ReportDataSources.RemoteDataSourcesNames)
                    {
                        if (commaSeparatedString == String.Empty)
                        {
                            commaSeparatedString += dataSolurce;
                        }
                        else
                        {
                            commaSeparatedString += ", " + dataSolurce;
                        }
                    }

                    if (commaSeparatedString != String.Empty)
                    {
                        periodSeparatedString = Text.SeparatedListStringBuilder.BuildString(Text.ListBuildTypes.Word, commaSeparatedString);
                    }
                    
                    StringBuilder actions = new StringBuilder();
                    foreach (ReportDataSourceNameWithFlags reportDataSourceName in reportPresentation.ReportDataSources)
                    {
                        if (!reportDataSourceName.IsLocal)
                        {
                            actions.AppendFormat(Properties.Resources.ReportPresentationNotLocalDataSourceAction, reportDataSourceName.ProjectName, reportDataSourceName.DataSource.Name);
                        }
                    }

                    return new VerificationStatus(new ReportPresentationDataSourceMustMatchRemoteDataSourceTrouble(Properties.Resources.ReportPresentationMustMatchDataSourceTroubleText,
                                                                                                                   String.Format(Properties.Resources.ReportPresentationMustMatchDataSourceTroubleInfo, 
                                                                                                                       periodSeparatedString), actions.ToString()));
                }
            }

            // Reached only when both the data sets and the data sources pass.
            return base.Validate(valueToValidate);
        }
        #endregion
    }
}
