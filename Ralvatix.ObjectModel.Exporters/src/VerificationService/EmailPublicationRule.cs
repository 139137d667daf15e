/*
 * For an exporter set to send email, checks that the sender address, the recipient list and the
 * optional reply-to address are present and well formed. Each failed check adds one trouble, with
 * a message and a remedy, to the group. Register attaches one instance to the Exporter type so the
 * verification manager runs Check for exporters.
 */
using System.Linq;
using Ralvatix.ObjectModel.Exporters.Resources;
using Ralvatix.Tools.Utilities;
using Ralvatix.Tools.VerificationServices;
using LR=Ralvatix.ObjectModel.Exporters.Resources.LR;

namespace Ralvatix.ObjectModel.Exporters.VerificationService
{
    internal class EmailPublicationRule : Rule
    {
        internal static void Register()
        {
            VerificationManager.RegisterRule(typeof(Exporter), new EmailPublicationRule());
        }

        protected override void Check(object target, TroubleGroup group)
        {
            Constraints.ParameterNotNull(target, @"target");
            Constraints.ParameterNotNull(group, @"group");
            
            Exporter exporter = (Exporter) target;

            if (exporter.IsSendEmail)
            {
                // A missing sender and a malformed sender are exclusive, so at most one sender
                // trouble is added.
                if (string.IsNullOrEmpty(exporter.FromAddress))
                {
                    group.Troubles.Add(
                        new Trouble(string.Format(Strings.Exporter_FromAddressNotSet, exporter.Name),
                            Strings.Exporter_FromAddressMustSet));
                }
                else if (!EmailUtilities.VerifyEmail(exporter.FromAddress))
                {
                    group.Troubles.Add(
                        new Trouble(string.Format(Strings.Exporter_FromAddressWrong, exporter.Name),
                            Strings.Exporter_FromAddressMustSet));
                }

                if (string.IsNullOrEmpty(exporter.ToAddresses))
                {
                    group.Troubles.Add(
                        new Trouble(string.Format(Strings.Exporter_ToAddressesNotSet, exporter.Name),
                            Strings.Exporter_ToAddressesMustSet));
                }
                else
                {
                    // Only empty pieces are dropped. Pieces are not trimmed before they are
                    // verified.
                    string[] addresses = exporter.ToAddresses.Split(new char[] { ';' }, System.StringSplitOptions.RemoveEmptyEntries);

                    // A non-empty value made only of separators, such as ";;", splits to no
                    // entries and is reported as unset.
                    if (addresses.Length == 0)
                    {
                        group.Troubles.Add(
                            new Trouble(string.Format(Strings.Exporter_ToAddressesNotSet, exporter.Name),
                                Strings.Exporter_ToAddressesMustSet));
                    }
                    else if (addresses.Any(address => !EmailUtilities.VerifyEmail(address)))
                    {
                        group.Troubles.Add(
                            new Trouble(string.Format(Strings.Exporter_ToAddressWrong, exporter.Name),
                                Strings.Exporter_ToAddressMustSet));
                    }
                }

                // Reply-to is optional and is checked only when it is given.
                if (!string.IsNullOrEmpty(exporter.ReplayToAddress) && !EmailUtilities.VerifyEmail(exporter.ReplayToAddress))
                {
                    group.Troubles.Add(
                        new Trouble(string.Format(Strings.Exporter_ReplayToAddressWrong, exporter.Name),
                            Strings.Exporter_ReplayToAddressMustSet));
                }
            }
        }
    }
}
