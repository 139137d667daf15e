namespace Ralvatix.ObjectModel.WebServicesInterfaces
{
    using Resources;

    /// <summary>
    /// Web service parameter direction
    /// </summary>
    public enum WebParameterDirection
    {
        /// <summary>
        /// In
        /// </summary>
        [LDisplayName("ParameterDirection_In")]
        In = 0,

        /// <summary>
        /// Out
        /// </summary>
        [LDisplayName("ParameterDirection_Out")]
        Out = 1,

        /// <summary>
        /// Ref
        /// </summary>
        [LDisplayName("ParameterDirection_Ref")]
        Ref = 2,

        /// <summary>
        /// Return
        /// </summary>
        [LDisplayName("ParameterDirection_Return")]
        Return = 3
    }
}
