using Ralvatix.ObjectModel.WebServiceBase.Resources;

namespace Ralvatix.ObjectModel.WebServiceBase
{
    /// <summary>
    /// Defines possible behaviors for endpoints.
    /// </summary>
    public enum WebBehavior
    {
        /// <summary>
        /// A combination of behaviors. This can include several behaviors.
        /// </summary>
        #region Enum formatting

        [LDisplayName("BehaviorCustom")]
        #endregion
        Custom
    }
}
