/*
 * Checks an 80020 exporter's sender INN, sender name and code page. It then walks the model's
 * consumers, their measuring points and each point's channels, adding a trouble for every missing
 * or malformed value. Sender-level problems become plain troubles. Consumer, point and channel
 * problems become Exporter80020NotValidTrouble, whose fix opens the exporter's editor. Checks do
 * not stop at the first failure, so one run can report many troubles. Register ties one instance
 * to Exporter80020Object.
 */
using Ralvatix.ObjectModel.Exporters.Exporter80020;
using Ralvatix.ObjectModel.Exporters.Resources;
using Ralvatix.Tools.Utilities;
using Ralvatix.Tools.VerificationServices;
using LR = Ralvatix.ObjectModel.Exporters.Resources.LR;

namespace Ralvatix.ObjectModel.Exporters.VerificationService
{
    internal sealed class Exporter80020MustValidRule : Rule
    {
        internal static void Register()
        {
            VerificationManager.RegisterRule(typeof(Exporter80020Object), new Exporter80020MustValidRule());
        }

        protected override void Check(object target, TroubleGroup group)
        {
            Constraints.ParameterNotNull(target, @"target");
            Constraints.ParameterNotNull(group, @"group");
            
            Exporter80020Object exporter = (Exporter80020Object) target;

            // An empty INN and an invalid INN are exclusive. VerifyInn wants exactly ten numeric
            // characters after trimming, so " 1234567890 " passes and "123456789" fails.
            if (string.IsNullOrEmpty(exporter.SenderInn))
            {
                group.Troubles.Add(
                    new Trouble(string.Format(Strings.Exporter_SenderINNNotSet, exporter.Name), Strings.Exporter_SenderINNMustSet));
            }
            else if (!exporter.SenderInn.VerifyInn())
            {
                group.Troubles.Add(
                    new Trouble(string.Format(Strings.Exporter_SenderINNNotValid, exporter.Name),
                        Strings.Exporter_SenderINNMustValid));
            }

            if (string.IsNullOrEmpty(exporter.SenderName))
            {
                group.Troubles.Add(
                    new Trouble(string.Format(Strings.Exporter_SenderNameNotSet, exporter.Name), Strings.Exporter_SenderNameMustSet));
            }

            // CodePage is valid only when Encoding.GetEncodings lists an encoding with that
            // number.
            if (!exporter.CodePage.ValidateCodePage())
            {
                group.Troubles.Add(
                    new Trouble(string.Format(Strings.Exporter80020_CodePageNotSet, exporter.Name),
                        Strings.Exporter80020_CodePageMustSet));
            }

            // Messages below name the exporter and the consumer, and for point checks also the
            // point, so each trouble can be told apart.
            foreach (Consumer consumer in exporter.ExporterModel.Consumers)
            {
                if (string.IsNullOrEmpty(consumer.INN))
                {
                    group.Troubles.Add(
                        new Exporter80020NotValidTrouble(exporter,
                            string.Format(Strings.Exporter80020_ConsumerInnNotSet, exporter.Name, consumer.Name),
                            Strings.Exporter80020_ConsumerInnMustSet));
                }
                else if (!consumer.INN.VerifyInn())
                {
                    group.Troubles.Add(
                        new Exporter80020NotValidTrouble(exporter,
                            string.Format(Strings.Exporter80020_ConsumerInnNotValid, exporter.Name, consumer.Name),
                            Strings.Exporter80020_ConsumerInnMustValid));
                }

                // A consumer without points gets one trouble, and its point checks are skipped.
                if (consumer.MeasuringPoints.Count == 0)
                {
                    group.Troubles.Add(
                        new Exporter80020NotValidTrouble(exporter,
                            string.Format(Strings.Exporter80020_PointNotSet, exporter.Name, consumer.Name),
                            Strings.Exporter80020_PointMustSet));
                }
                else
                {
                    foreach (MeasuringPoint point in consumer.MeasuringPoints)
                    {
                        // The else branch runs only for a non-empty code, which must be 15
                        // characters long after trimming.
                        if (string.IsNullOrEmpty(point.Code))
                        {
                            group.Troubles.Add(
                                new Exporter80020NotValidTrouble(exporter,
                                    string.Format(Strings.Exporter80020_PointCodeNotSet, exporter.Name,
                                        consumer.Name, point.Name),
                                    Strings.Exporter80020_PointCodeMustSet));
                        }
                        else if (!point.Code.ValidateMeasuringCode())
                        {
                            group.Troubles.Add(
                                new Exporter80020NotValidTrouble(exporter,
                                    string.Format(Strings.Exporter80020_PointCodeNotValid, exporter.Name,
                                        consumer.Name, point.Name),
                                    Strings.Exporter80020_PointCodeMustValid));
                        }

                        // As with consumers, a point with no channels gets one trouble and no
                        // channel checks.
                        if (point.MeasuringChannels.Count == 0)
                        {
                            group.Troubles.Add(
                            new Exporter80020NotValidTrouble(exporter,
                            string.Format(Strings.Exporter80020_ChannelNotSet, exporter.Name, consumer.Name, point.Name),
                            Strings.Exporter80020_ChannelMustSet));
                        }
                        else
                        {
                            foreach (MeasuringChannel chanel in point.MeasuringChannels)
                            {
                                // A null locator gives the not-set trouble. A non-null locator
                                // that fails CheckValid against the exporter gives the
                                // wrong-binding trouble. So each channel gets at most one binding
                                // trouble.
                                if (chanel.Locator == null)
                                {
                                    group.Troubles.Add(
                                    new Exporter80020NotValidTrouble(exporter,
                                    string.Format(Strings.Exporter_BindingNotSet, exporter.Name, chanel.BindingName), Strings.Exporter_BindingMustSet));
                                }
                                
                                if (chanel.Locator != null && !chanel.Locator.CheckValid(target))
                                {
                                    group.Troubles.Add(new Exporter80020NotValidTrouble(exporter,
                                        string.Format(Strings.Exporter_BindingWrong, exporter.Name, chanel.BindingName), Strings.Exporter_BindingMustSet));
                                }

                                // Channel messages name the exporter and the binding, not the
                                // consumer or the point.
                                if (string.IsNullOrEmpty(chanel.Description))
                                {
                                    group.Troubles.Add(
                                        new Exporter80020NotValidTrouble(exporter,
                                            string.Format(Strings.Exporter80020_ChannelDescriptionNotSet, exporter.Name, chanel.BindingName),
                                            Strings.Exporter80020_ChannelDescriptionMustSet));
                                }

                                // A channel code only has to be non-empty; unlike a point code,
                                // its length is not checked.
                                if (string.IsNullOrEmpty(chanel.Code))
                                {
                                    group.Troubles.Add(
                                        new Exporter80020NotValidTrouble(exporter,
                                            string.Format(Strings.Exporter80020_ChannelCodeNotSet, exporter.Name, chanel.BindingName),
                                            Strings.Exporter80020_ChannelCodeMustSet));
                                }
                            }
                        }
                    }
                }
            }
        }
    }
}
