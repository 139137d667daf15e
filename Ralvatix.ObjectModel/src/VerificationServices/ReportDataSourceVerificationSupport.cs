/*
 * Adapts report data sources to the verification framework. Troubles on a ReportDataSource are
 * grouped under the owner's ExternalServices object by passing that object to the
 * project-item-bound base for group id and group creation. Names are built from the project, the
 * bound project item and the data source. Register installs an instance for the ReportDataSource
 * type. Any other target gets Guid.Empty, no group or an empty name.
 */
using System;
using Ralvatix.ObjectModel.ProjectManaging;
using Ralvatix.Reporting.Core.Model;
using Ralvatix.Tools.VerificationServices;

namespace Ralvatix.ObjectModel.VerificationServices
{
    public class ReportDataSourceVerificationSupport : ProjectItemBoundObjectVerificationSupport
    {
        #region Overrides of VerificationSupport

        public override Guid GetGroupId(Object target)
        {
            var reportDataSource = target as ReportDataSource;
            
            if (reportDataSource != null)
            {   
                // Passing the owner's ExternalServices to the base puts every data source with
                // that owner into that object's group.
                var tag = reportDataSource.Owner.ExternalServices;
                return base.GetGroupId(tag);
            }

            return Guid.Empty;
        }

        public override TroubleGroup CreateGroup(Object target)
        {
            var reportDataSource = target as ReportDataSource;
            
            if (reportDataSource != null)
            {
                var tag = reportDataSource.Owner.ExternalServices;
                return base.CreateGroup(tag);
            }

            return null;
        }

        public override string GetFullName(Object target)
        {
            var reportDataSource = target as ReportDataSource;
            
            if (reportDataSource != null)
            {
                var ipbo = reportDataSource.Owner.ExternalServices as IProjectItemBoundObject;
                
                if (ipbo != null)
                {
                    // Example: project "Plant", item "Daily" and data source "Main" give
                    // "Plant.Daily.Main". Without a bound project item only the data source name
                    // is returned.
                    return Project.Instance.Name+'.'+ipbo.ProjectItem.Name+'.'+reportDataSource.Name;
                }

                return reportDataSource.Name;
            }

            return string.Empty;
        }

        #endregion

        #region Static members

        public static void Register()
        {
            VerificationManager.RegisterVerificationSupport(typeof(ReportDataSource),
                                                                  new ReportDataSourceVerificationSupport());
        }

        #endregion
    }
}
