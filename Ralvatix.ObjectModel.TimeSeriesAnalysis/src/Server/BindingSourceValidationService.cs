/*
 * Decides whether a pen's binding is valid: an absent Binding fails at once, otherwise the nested
 * binding's Check runs against the owner of the chart held since construction.
 */
using Ralvatix.ObjectModel.TimeSeriesAnalysis.Interfaces;
using Ralvatix.ObjectModel.TimeSeriesAnalysis.Model;
using Ralvatix.Tools.Utilities;

namespace Ralvatix.ObjectModel.TimeSeriesAnalysis.Server
{
	/// <summary>
	///   Validate the pen bindings by checking them against available variables/atributtes.
	/// </summary>
	public sealed class BindingSourceValidationService : IBindingSourceValidationService
	{
		private readonly AnalyticChart _chart;

		#region Constructors

		public BindingSourceValidationService(AnalyticChart chart)
		{
			// The chart is required up front because every IsValid call reads its Owner.
			Constraints.ParameterNotNull(chart, "chart");
			_chart = chart;
		}

		#endregion

		#region IBindingSourceValidationService Members

		public bool IsValid(BindingForPen bindingForPen)
		{
			Constraints.ParameterNotNull(bindingForPen, "bindingForPen");

			// A pen with no binding counts as invalid rather than raising an error.
			if (bindingForPen.Binding == null) {
				return false;
			}

			return bindingForPen.Binding.Binding.Check(_chart.Owner);
		}

		#endregion
	}
}
