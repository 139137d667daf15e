using System;

namespace Ralvatix.TDS.Tools.DataGridView
{	
    /// <summary>
    /// Атрибут, описывающий тип колонки
    /// </summary>
	[AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)]
	public class ColumnTypeAttribute : Attribute
	{
        /// <summary>
        /// Конструктор
        /// </summary>
        /// <param name="t">Тип колонки</param>
		public ColumnTypeAttribute(ColumnType t)
		{
			// The attribute may be applied to fields, but ColumnChanger reads it only from
			// properties.
			TypeOfColumn = t;
		}

        /// <summary>
        /// Тип колонки
        /// </summary>
        public ColumnType TypeOfColumn { get; set; }
	}
}
