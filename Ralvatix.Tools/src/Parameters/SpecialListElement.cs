using Ralvatix.Tools.Resources;

namespace Ralvatix.Tools.Parameters
{
    /// <summary>
    /// Специальный ListElement для указания спец. операций со списком значений
    /// </summary>
    internal sealed class SpecialListElement
    {

        #region Overrides

        /// <summary>
        /// Представление в строковом формате
        /// </summary>
        /// <returns>Строковое представление</returns>
        public override string ToString()
        {
            // The entry shows the localized "select all" text in value lists; it has no value of
            // its own.
            return Strings.SelectAll;
        }

        #endregion
    }
}
