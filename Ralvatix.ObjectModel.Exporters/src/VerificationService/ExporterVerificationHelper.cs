/*
 * Extension methods used by the 80020 rule to check an INN, a code page number and a measuring
 * point code.
 */
using System;
using System.Linq;
using System.Text;
// ReSharper disable ArrangeMethodOrOperatorBody

namespace Ralvatix.ObjectModel.Exporters.VerificationService
{
    public static class ExporterVerificationHelper
    {
        public static bool VerifyInn(this string inn)
        {
            if (string.IsNullOrEmpty(inn))
            {
                return false;
            }

            inn = inn.Trim();

            if (inn.Length != 10)
            {
                return false;
            }

            // char.IsNumber accepts any Unicode numeric character, not only ASCII digits.
            return !Array.Exists(inn.ToCharArray(), sym => !char.IsNumber(sym));
        }

        public static bool ValidateCodePage(this int codePage)
        {
            return Encoding.GetEncodings().FirstOrDefault(enc => enc.CodePage == codePage) != null;
        }

        public static bool ValidateMeasuringCode(this string measuringCode)
        {
            // Only the trimmed length is checked, so fifteen letters pass.
            return !string.IsNullOrEmpty(measuringCode) && measuringCode.Trim().Length == 15;
        }
    }
}
