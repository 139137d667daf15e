/*
 * Runs the shared binding wizard for a trend pen's main binding or its coefficient binding, using
 * the owning trend's mnemoscheme owner object and context. Both methods pass the current binding
 * by ref, store the wizard's result only when the wizard returns true, and report that with their
 * own return value.
 */
using Ralvatix.GraphicEngine;
using Ralvatix.ObjectModel.HistoricalService.Resources;
using Ralvatix.ObjectModel.HistoricalServiceInterfaces.TrendBinding;
using Ralvatix.Tools.Utilities;

namespace Ralvatix.ObjectModel.HistoricalService.Primitives.PrimitiveTrend.Design
{
	#region class PenBindingWizard

	/// <summary>
	/// "Мастер" изменения привязки пера в режиме дизайна мнемосхемы.
	/// </summary>
	internal static class PenBindingWizard
	{
		#region Public methods

		/// <summary>
		/// Изменить привязку пера.
		/// </summary>
		public static bool ChangeBinding(TrendPenProperties penProps)
		{
			Constraints.CheckNotNull(penProps, "penProps");

			ITrendSourceBinding
			penBinding = null;

			if (penProps.PenBinding != null)
			{
				penBinding = penProps.PenBinding.Binding;
			}

			Trend
			trend = penProps.Owner;

			if (
				PenBindingWizardHelper.ChangeBinding(
				trend.Mnemoscheme.OwnerObject,
				trend.Mnemoscheme.Context,
				ref penBinding))
			{
				// With no PenBinding holder there is nowhere to store the chosen binding, so the
				// wizard's result is dropped and false is returned.
				if (penProps.PenBinding != null)
				{
					penProps.PenBinding.Binding = penBinding;
				}
				else
				{
					return false;
				}
				return true;
			}

			return false;
		}

		/// <summary>
		/// Изменить привязку переменного коэффициента.
		/// </summary>
		public static bool ChangeCoefficientBinding(TrendPenProperties penProps)
		{
			Constraints.CheckNotNull(penProps, "penProps");

			ITrendSourceBinding
			penCoefBinding = penProps.CoefficientBinding.Binding;

			// A pen without a coefficient binding starts the wizard from an empty
			// BindingToDataSource instead of null.
			if (penCoefBinding == null)
			{
				penCoefBinding = new BindingToDataSource();
			}

			Trend
			trend = penProps.Owner;

			if (
				PenBindingWizardHelper.ChangeBinding(
				trend.Mnemoscheme.OwnerObject,
				trend.Mnemoscheme.Context,
				ref penCoefBinding))
			{
				// A coefficient binding that has no mnemoscheme yet takes the trend's, before the
				// new binding is stored.
				if (penProps.CoefficientBinding.Mnemoscheme == null)
				{
					penProps.CoefficientBinding.Mnemoscheme = trend.Mnemoscheme;
				}

				penProps.CoefficientBinding.Binding = penCoefBinding;
				return true;
			}

			// The wizard was cancelled, so nothing changed.
			return false;
		}
		#endregion Public methods
	}

	#endregion class PenBindingWizard
}
