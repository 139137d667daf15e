namespace Ralvatix.Tools
{
   /// <summary>
    /// Provides AddIn ObjectProvider functionality.
    /// </summary>
	public interface IObjectProvider
	{
        /// <summary>
        /// Return object by Locator generated from this object
        /// </summary>
        /// <param name="locatorOwner">Object that registered locatorFiller</param>
        /// <returns>Object corresponsing to locator</returns>
        object GetObject(object locatorOwner);
    }
}
