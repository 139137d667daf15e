/*
 * Checks the e-mail settings of a report presentation whenever their status is other than
 * Indeterminate. The encoding algorithm must equal the license algorithm, and the encoded data
 * must pass an integrity check keyed by the presentation's share key. Each failure becomes a
 * verification trouble, and so does an XML or invalid-operation error raised on the way. Otherwise
 * the base rule decides.
 */
using System;
using System.Xml;
using Ralvatix.Tools.VerificationServices;
using Ralvatix.Tools.Security;

namespace Ralvatix.ObjectModel.Reports.VerificationService
{
    public class ReportPresentationEmailParametersValidRule : Rule
    {
        #region Overrides
        public override VerificationStatus Validate(object valueToValidate)
        {
            // An argument that is not a ReportPresentation is rejected by exception rather than
            // reported as a trouble.
            if (!(valueToValidate is ReportPresentation))
            {
                throw new InvalidArgumentVerificationException(typeof(ReportPresentation), valueToValidate.GetType());
            }

            ReportPresentation reportPresentation = (ReportPresentation)valueToValidate;
            Ralvatix.Tools.Report.IReportEmailParameters emailParams = reportPresentation.EmailComponent;

            try
            {
                // An Indeterminate status skips every check and goes straight to the base rule.
                if (emailParams.Status != PresentationEmailComponentStatus.Indeterminate)
                {
                    IEncoded authEncoded = emailParams;

                    // The key provider is built from the presentation's share key and is disposed
                    // when the block ends, on the return paths as well.
                    using (MemoryShareKeyProvider provider = new MemoryShareKeyProvider(reportPresentation.ShareKey))
                    {
                        // The algorithm is compared before the integrity check, so a mismatch is
                        // reported on its own without checking data encoded with a different
                        // algorithm.
                        if (authEncoded.AlgorithmEncode != LicenseManager.GetAlgorithm())
                        {
                            return new VerificationStatus(new SimpleTrouble(Properties.Resources.EmailComponentAlgorithmMismatchText,
                                                          Properties.Resources.EmailComponentAlgorithmMismatchInfo, Properties.Resources.EmailComponentAlgorithmMismatchMessage));
                        }

                        if (!authEncoded.CheckIntegrity(provider))
                        {
                            return new VerificationStatus(new SimpleTrouble(Properties.Resources.EmailComponentAuthenticationFailedText,
                                                          Properties.Resources.EmailComponentAuthenticationFailedInfo, Properties.Resources.EmailComponentAuthenticationFailedMessage));
                        }
                    }
                }
            }
            catch (XmlException ex)
            {
                // Both handled exception kinds may come from any step of the try block, including
                // the read of Status. The exception text is appended to the message, and other
                // exception types propagate to the caller.
                return new VerificationStatus(new SimpleTrouble(Properties.Resources.EmailComponentXMlFormatIsCurupted,
                                              Properties.Resources.EmailComponentXMlFormatIsCurupted, Properties.Resources.EmailComponentXMlFormatIsCurupted + ex.ToString()));
            }
            catch (InvalidOperationException ex)
            {
                return new VerificationStatus(new SimpleTrouble(Properties.Resources.EmailComponentIsInvalidText,
                                              Properties.Resources.EmailComponentIsInvalidInfo, Properties.Resources.EmailComponentIsInvalidMessage + ex.ToString()));
            }

            return base.Validate(valueToValidate);
        }
        #endregion
    }
}
