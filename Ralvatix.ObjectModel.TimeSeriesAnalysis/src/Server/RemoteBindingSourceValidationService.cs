/*
 * Answers validity from the Validated flag already stored on each binding-for-pen, running no
 * check of its own; only a null argument is rejected.
 */
using Ralvatix.ObjectModel.TimeSeriesAnalysis.Interfaces;
using Ralvatix.ObjectModel.TimeSeriesAnalysis.Model;
using Ralvatix.Tools.Utilities;

namespace Ralvatix.ObjectModel.TimeSeriesAnalysis.Server
{
	public sealed class RemoteBindingSourceValidationService : IBindingSourceValidationService
	{
		#region IBindingSourceValidationService Members

		public bool IsValid(BindingForPen bindingForPen)
		{
			Constraints.ParameterNotNull(bindingForPen, "bindingForPen");
			return bindingForPen.Validated;
		}

		#endregion
	}
}
