/*
 * Registers with TroubleManager a visitor for HistoricalManager. As the trouble group root, it
 * gives every non-null target one fixed group id and wraps the target in a
 * HistoricalManagerTroubleGroup.
 */
using Ralvatix.Tools.VerificationServices;
using System;

namespace Ralvatix.ObjectModel.HistoricalService.VerificationServices
{
	internal class HistoricalManagerVisitor : Visitor, ITroubleGroupRoot
	{
		protected HistoricalManagerVisitor()
		{
		}

		public static void Register()
		{
			TroubleManager.RegisterVisitor(typeof(HistoricalManager), new HistoricalManagerVisitor());
		}

		#region ITroubleGroupRoot Members

		public Guid GetGroupId(object target)
		{
			if (target == null)
			{
				throw new ArgumentNullException("target", Ralvatix.ObjectModel.HistoricalService.Resources.Strings.ArgumentNull);
			}

			return HistoricalManagerTroubleGroup.GroupId;
		}

		#endregion

		#region ITroubleGroupRoot Members


		public virtual TroubleGroup CreateGroup(object target)
		{
			return new HistoricalManagerTroubleGroup(ConvertToManager(target));
		}

		#endregion

		/// <summary>
		/// A plain cast, so a target that is not a HistoricalManager throws InvalidCastException;
		/// subclasses may override the conversion.
		/// </summary>
		protected virtual HistoricalManager ConvertToManager(object target)
		{
			return (HistoricalManager)target;
		}
	}
}
