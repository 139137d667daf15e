/*
 * Verification rule for HistoricalManager objects that reports invalid history sources; Register
 * attaches an instance to that type, and the protected constructor leaves creation to Register or
 * derived classes.
 */
using System;
using Ralvatix.ObjectModel.HistoricalService.Resources;
using Ralvatix.Tools.VerificationServices;

namespace Ralvatix.ObjectModel.HistoricalService.VerificationServices
{
    internal class HistorySourcesShouldBeValidRule : Rule
    {
        #region Constructors
        protected HistorySourcesShouldBeValidRule()
        {
        }
        #endregion

        #region Methods
        public static void Register()
        {
            VerificationManager.RegisterRule(typeof(HistoricalManager), new HistorySourcesShouldBeValidRule());
        }

        protected override void Check(Object target, TroubleGroup group)
        {
            HistoricalManager historicalManager = (HistoricalManager)target;
            var invalidHistorySources = historicalManager.ScanInvalidHistorySources();
            // One trouble carries the whole list of invalid sources; an empty list adds nothing.
            if (invalidHistorySources.Count > 0)
            {
                String desc = Strings.TroubleDescription_InvalidHistorySources;
                group.Troubles.Add(new InvalidHistorySourcesTrouble(Strings.TroubleName_InvalidHistorySources, desc, historicalManager, invalidHistorySources));
            }
        }
        #endregion
    }
}
