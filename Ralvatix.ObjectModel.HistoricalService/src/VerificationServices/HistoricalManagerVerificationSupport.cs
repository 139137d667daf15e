/*
 * Gives the verification framework the trouble group and display name for HistoricalManager
 * objects; Register binds an instance of this class to that type in VerificationManager.
 */
using System;
using Ralvatix.Tools.VerificationServices;
using Ralvatix.ObjectModel.HistoricalService.Resources;

namespace Ralvatix.ObjectModel.HistoricalService.VerificationServices
{
    public class HistoricalManagerVerificationSupport : IVerificationSupportProvider
    {
        #region IVerificationItemsProvider implementation
        public Guid GetGroupId(Object target)
        {
            // A null target throws; any other target maps to the same fixed group id, whatever its
            // type.
            if (target == null)
            {
                throw new ArgumentNullException("target", Strings.ArgumentNull);
            }

            return HistoricalManagerTroubleGroup.GroupId;
        }

        public TroubleGroup CreateGroup(Object target)
        {
            return new HistoricalManagerTroubleGroup(ConvertToManager(target));
        }
        #endregion

        #region Methods
        private HistoricalManager ConvertToManager(Object target)
        {
            // A direct cast: a target of another type throws InvalidCastException, and null passes
            // through unchanged.
            return (HistoricalManager)target;
        }
        #endregion

        #region IVerificationProvider implementation
        public String GetFullName(Object target)
        {
            return Strings.HistoricalManager;
        }
        #endregion

        #region Methods
        public static void Register()
        {
            VerificationManager.RegisterVerificationSupport(typeof(HistoricalManager), new HistoricalManagerVerificationSupport());
        }
        #endregion
    }
}
