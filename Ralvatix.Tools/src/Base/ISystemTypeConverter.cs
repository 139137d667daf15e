namespace Ralvatix.Tools.Base
{
    /// <summary>
    /// Describes conversion between system internal type and outside type.
    /// </summary>
    /// <typeparam name="T">Outside type.</typeparam>
    public interface ISystemTypeConverter <T>
    {
        /// <summary>
        /// Converts outside type to system internal one.
        /// </summary>
        /// <param name="source">Outside type value to convert.</param>
        /// <returns>True if value is converted successfully, otherwise is False.</returns>
        bool FromSystem(T source);

        /// <summary>
        /// Converts system type to outside one.
        /// </summary>
        /// <param name="source">Outside type value to convert.</param>
        /// <returns>True if value is converted successfully, otherwise is False.</returns>
        bool ToSystem(T source);
    }
}
