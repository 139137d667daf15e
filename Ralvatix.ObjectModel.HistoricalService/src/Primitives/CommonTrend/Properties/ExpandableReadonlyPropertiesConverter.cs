using System.ComponentModel;
using Ralvatix.GraphicEngine;
using Ralvatix.Tools.PropertyGridCustomize;

namespace Ralvatix.ObjectModel.HistoricalService.Primitives.CommonTrend.Properties
{
	/// <summary>
	/// Конвертер для split-button, который перечисляет редактируемые/уже доступные только для чтения свойства.
	/// </summary>
	internal class ExpandableReadonlyPropertiesConverter: ExpandablePropertiesConverter
	{
		#region Public members

		/// <summary>
		/// Получает коллекцию дочерних свойств объекта для поиска по выбранным атрибутам.
		/// </summary>
		/// <param name="context">Контекст форматирования.</param>
		/// <param name="value">Форматируемый объект.</param>
		/// <param name="attributes">Массив атрибутов, которые выступают фильтром поиска.</param>
		/// <returns>Набор связанных объектов, которые удовлетворяют критериям фильтра, представленный как PropertyDescriptorCollection.</returns>
		public override PropertyDescriptorCollection GetProperties(ITypeDescriptorContext context, object value, System.Attribute[] attributes)
		{
			PropertyDescriptorCollection pdc = base.GetProperties(context, value, attributes);

			// When the parent property is read-only, every child is wrapped and marked read-only,
			// so nested settings cannot be edited through the expanded node. Otherwise the base
			// collection is returned unchanged.
			if((context.PropertyDescriptor != null) && context.PropertyDescriptor.IsReadOnly)
			{
				PropertyDescriptorCollection my_pdc = new PropertyDescriptorCollection(null);
				for(int i = 0; i < pdc.Count; i++)
				{
					// Each wrapper is built from its original descriptor, and the read-only flag
					// is set on the wrapper.
					MyPropertyDescriptor pd = new MyPropertyDescriptor(pdc[i]);
					pd.ReadOnly(true);
					my_pdc.Add(pd);
				}
				return my_pdc;
			}
			return pdc;
		}

		#endregion
	}
}
