using Ralvatix.Tools.PropertyGridCustomize;

namespace Ralvatix.ObjectModel.AlarmService.GraphicalElement.Editors
{
    /// <summary>
    /// Описывает типизированную таблицу на форме.
    /// </summary>
    class PropertyStrategyGridColumn : PropertiesStrategyBase
    {
        #region Methods

        /// <summary>
        /// Возвращает фильтрованную коллекцию описателей свойств.
        /// </summary>
        /// <param name="filter">Фильтр, применяемый к описателям свойств.</param>
        /// <returns>PropertyDescriptorCollection.</returns>
        public override System.ComponentModel.PropertyDescriptorCollection GetFilteredProperties(System.Attribute[] filter)
        {
            // The caller's filter is ignored and replaced, so only properties marked with
            // GridColumnPropertyVisibleAttribute reach the grid, whatever attributes the grid
            // itself asks for.
            return base.GetFilteredProperties(new System.Attribute[] { 
                new GridColumnPropertyVisibleAttribute() });
        }

        #endregion
    }

    /// <summary>
    /// Атрибут видимости свойства.
    /// </summary>
    sealed class GridColumnPropertyVisibleAttribute : System.Attribute
    {
    }
}
