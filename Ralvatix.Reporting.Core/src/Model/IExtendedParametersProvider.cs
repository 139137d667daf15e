using Ralvatix.Tools.Parameters;

namespace Ralvatix.Reporting.Core.Model
{
    /// <summary>
    /// Represents objects in Report model, that have additional parameters, that can be manipulated with RDL Extension mechanism.
    /// </summary>
    public interface IExtendedParametersProvider
    {
        /// <summary>
        /// Returns collection of extended parameters
        /// </summary>
        IParameterDescriptorsCollection GetExtendedParameterDescriptors();
    }
}
