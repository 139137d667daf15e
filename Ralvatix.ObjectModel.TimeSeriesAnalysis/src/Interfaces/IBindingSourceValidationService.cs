/*
 * Contract that decides whether a pen's binding is valid.
 */
using Ralvatix.ObjectModel.TimeSeriesAnalysis.Model;

namespace Ralvatix.ObjectModel.TimeSeriesAnalysis.Interfaces
{
    public interface IBindingSourceValidationService
    {
        bool IsValid(BindingForPen bindingForPen);
    }
}
