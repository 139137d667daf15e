namespace Ralvatix.ObjectModel.WebServicesInterfaces.Runtime
{
    /// <summary>
    /// Corresponds to ParameterDirection enumerated type.
    /// </summary>
    public enum ParamDirection
    {
        /// <summary>
        /// In.
        /// </summary>
        In,

        /// <summary>
        /// Indicates parameter is output.
        /// </summary>
        Out,

        /// <summary>
        /// Indicates parameter is used for both in and out.
        /// </summary>
        InOut
    }
}
