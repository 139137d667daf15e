/*
 * Checks the emailing setup of a report presentation whose report sends email when a data snapshot
 * is saved, and adds one trouble to the group for each missing or malformed setting. The protected
 * Check walks from the presentation to its local project item, asks that item for the report
 * manager service, and reads the SMTP server name and emailing options from it. A missing link in
 * that chain ends the check without troubles. Addresses are tested by constructing a MailAddress,
 * and recipients come from the report's option names or else the default options.
 */
using System;
using System.Collections.Generic;
using System.Net.Mail;
using Ralvatix.ObjectModel.ProjectManaging;
using Ralvatix.ObjectModel.Reports.Resources;
using Ralvatix.ObjectModel.VerificationServices;
using Ralvatix.Reporting.Core;
using Ralvatix.Reporting.Core.Model;
using Ralvatix.Reporting.Core.Publishing;
using Ralvatix.Tools.Collections;
using Ralvatix.Tools.Utilities;
using Ralvatix.Tools.VerificationServices;
using Ralvatix.Tools.ViewControllers;
using String = System.String;
using StringSplitOptions = System.StringSplitOptions;

namespace Ralvatix.ObjectModel.Reports.VerificationService
{
    /// <summary>
    /// Correct email addresses and other parameters.
    /// </summary>
    public class ReportPresentationEmailParametersValidRule : Rule
    {
        /// <summary>
        /// Returns true only when target is a ReportPresentation and at least one trouble was
        /// found; any other target gives false.
        /// </summary>
        public bool Check(object target)
        {
            bool result = false;
            if (target is ReportPresentation)
            {
                // The group is local, so the troubles are only counted here and then dropped.
                var templateTrouble = new PresentationVerificationSupport().CreateGroup(target);
                Check(target, templateTrouble);
                result = templateTrouble.Troubles.Count > 0;
            }
            return result;
        }


        /// <summary>
        /// Both arguments pass through Constraints.CheckNotNull before anything else is read.
        /// </summary>
        protected override void Check(object target, TroubleGroup group)
        {
            Constraints.CheckNotNull(target, "target");
            Constraints.CheckNotNull(group, "group");

            ReportPresentation reportPresentation = target as ReportPresentation;
            // Presentations without a report, or whose report does not email on snapshot save,
            // need no email settings and get no troubles.
            if (reportPresentation == null || reportPresentation.Report == null || !reportPresentation.Report.IsEmailingWhenDataSnapshotSaved)
            {
                return;
            }
            LocalProjectItem item = reportPresentation.ProjectItem as LocalProjectItem;
            if (item == null)
            {
                return;
            }
            ReportManager rmanager = item.GetService(typeof (IReportManager)) as ReportManager;
            if (rmanager == null)
            {
                return;
            }
            // This trouble uses the base trouble type bound to the manager's owner, and the option
            // checks below still run after it.
            if (string.IsNullOrEmpty(rmanager.SmtpServerName))
            {
                group.Troubles.Add(new ProjectItemBoundObjectTrouble(
                    Strings.SmtpServerNameNotAssign, Strings.SmtpServerNameNotAssignDescr, Strings.SmtpServerNameNotAssignDescr, rmanager.Owner));
            }
            // With no manager there are no options to read, so all remaining checks are skipped.
            var manager = rmanager.Manager;
            if (manager != null)
            {
                var options = manager.EmailingOptions;
                // The From address is always tested, so a null or empty value yields a trouble;
                // Reply-To is tested only when it is set.
                var mess = CheckEmailAddress(options.FromAddress);
                if (!string.IsNullOrEmpty(mess))
                {
                    group.Troubles.Add(new ReportPresentationEmailParameterNotValidTrouble(
                        Strings.EmailOptionsFrom + Strings.StringAssign + Strings.PropertyIncorrect, 
                        Strings.EmailOptions, mess, rmanager));
                }

                if (!string.IsNullOrEmpty(options.ReplyToAddress))
                {
                    mess = CheckEmailAddress(options.ReplyToAddress);
                    if (!string.IsNullOrEmpty(mess))
                    {
                        group.Troubles.Add(new ReportPresentationEmailParameterNotValidTrouble(
                            Strings.EmailOptionsReplyTo + Strings.StringAssign + Strings.PropertyIncorrect,
                            Strings.EmailOptions, mess, rmanager));
                    }
                }

                // Attachment name, subject and body only need to be non-empty; the same text
                // serves as both name and details.
                if (string.IsNullOrEmpty(options.AttacmentName))
                {
                    group.Troubles.Add(new ReportPresentationEmailParameterNotValidTrouble(
                        Strings.EmailOptionsAttacmentName + Strings.StringAssign2 + Strings.PropertyIncorrect,
                        Strings.EmailOptions,
                        Strings.EmailOptionsAttacmentName + Strings.StringAssign2 + Strings.PropertyIncorrect, rmanager));
                }

                if (string.IsNullOrEmpty(options.Subject))
                {
                    group.Troubles.Add(new ReportPresentationEmailParameterNotValidTrouble(
                        Strings.EmailOptionsSubject + Strings.StringAssign3 + Strings.PropertyIncorrect,
                        Strings.EmailOptions, Strings.EmailOptionsSubject + Strings.StringAssign3 + Strings.PropertyIncorrect, rmanager));
                }

                if (string.IsNullOrEmpty(options.Body))
                {
                    group.Troubles.Add(new ReportPresentationEmailParameterNotValidTrouble(
                        Strings.EmailOptionsBody + Strings.StringAssign2 + Strings.PropertyIncorrect,
                        Strings.EmailOptions, Strings.EmailOptionsBody + Strings.StringAssign2 + Strings.PropertyIncorrect, rmanager));
                }
                
                var emails = GetEmailAddresses(reportPresentation.Report, options);
                if (emails.Count == 0)
                {
                    group.Troubles.Add(new ReportPresentationEmailParameterNotValidTrouble(
                        Strings.EmailOptionsNoAddresses + Strings.StringAssign4 + Strings.PropertyIncorrect,
                       Strings.EmailOptions, Strings.EmailOptionsNoAddresses + Strings.StringAssign4 + Strings.PropertyIncorrect, rmanager));
                    // With no recipients there is nothing to validate per address, so the check
                    // ends here.
                    return;
                }

                // Each bad address adds its own trouble, with the MailAddress error text as
                // details; an address listed in two option sets is reported twice.
                foreach (EmailAddress address in emails)
                {
                    mess = CheckEmailAddress(address.Address);
                    if (!string.IsNullOrEmpty(mess))
                    {
                        group.Troubles.Add(new ReportPresentationEmailParameterNotValidTrouble(
                            Strings.NotificationEmailEmailAddress + " '" + address.Address + "'" + Strings.StringAssign + Strings.PropertyIncorrect,
                            Strings.EmailOptions, mess, rmanager));
                    }
                }
            }
        }

        /// <summary>
        /// Returns an empty string when MailAddress accepts the value, otherwise the exception
        /// message; any exception is caught, including the one for null input.
        /// </summary>
        private static string CheckEmailAddress(string address)
        {
            string result = String.Empty;
            try
            {
                new MailAddress(address);
            }
            catch (Exception ex)
            {
                result = ex.Message;
            }
            return result;
        }

        /// <summary>
        /// For example, "Sales;;Ops" splits into "Sales" and "Ops", and the empty entry is dropped.
        /// Options whose lookup gives null are skipped, and the addresses of the rest are
        /// concatenated in order.
        /// </summary>
        private static IList<EmailAddress> GetEmailAddresses(Report report, NamedImmutableItemsCollection<EmailingOptions> emailingOptions)
        {
            List<EmailAddress> emails = new List<EmailAddress>();
            String[] groups = new String[0];
            if (report.EmailingOptionsName != null)
            {
                groups = report.EmailingOptionsName.Split(new char[] { ';' }, StringSplitOptions.RemoveEmptyEntries);
            }
            foreach (String group in groups)
            {
                EmailingOptions options = emailingOptions[group];
                if (options != null)
                {
                    emails.AddRange(options.Emails);
                }
            }
            // The default options are used whenever the named ones add no address, either because
            // no names are given or because their lists are empty.
            if (emails.Count == 0)
            {
                EmailingOptions options = emailingOptions[emailingOptions.DefaultItem];
                if (options != null)
                {
                    emails.AddRange(options.Emails);
                }
            }
            return emails;
        }
    }
}
