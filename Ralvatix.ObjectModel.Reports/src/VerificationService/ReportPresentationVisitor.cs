using System;

using Ralvatix.Tools;
using Ralvatix.Tools.VerificationServices;

namespace Ralvatix.ObjectModel.Reports.VerificationService
{
    /// <summary>
    /// Defines a visitor for report presentation processor verification.
    /// </summary>
    internal class ReportPresentationVisitor : Visitor
    {

        #region Methods

        /// <summary>
        /// Makes the verification of all aggregated components of a report presentation processor instance.
        /// </summary>
        /// <param name="target">The reference to the report presentation processor instance to be processed by this visitor.</param>
        /// <param name="group">The troubleshooting group where all problems are accumulated.</param>
        protected override void CheckChildren(Object target, TroubleGroup group)
        {
            // call the base class method
            base.CheckChildren(target, group);

            // isolate the presentation processor instance
            ReportPresentation presentation = (ReportPresentation)target;

            // isolate the report instance
            Ralvatix.Reporting.Core.Model.Report retort = presentation.Report;

            // check whether such a report instance exists
            if (retort != null)
            {
                // visit all aggregated data sources
                VisitChildren(retort.DataSources, group);
            }

            // visit the script module
            VisitChildren(new Object[] { presentation.ScriptModule }, group);
        }

        #endregion
    }
}
