namespace Ralvatix.Reporting.Core.DesignerModel
{
    /// <summary>
    /// In case of size settings changed, allows to convert property values when needed.
    /// </summary>
    internal interface ISupportSizeUnitConversion
    {
        /// <summary>
        /// Called with the new unit so stored sizes can be converted into it.
        /// </summary>
        void OnSizeUnitChanged(DimensionUnit newDimensionUnit);
    }
}
