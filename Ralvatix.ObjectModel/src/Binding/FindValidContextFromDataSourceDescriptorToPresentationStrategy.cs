using System;
using Ralvatix.Tools;
using Ralvatix.Tools.DataSources;

namespace Ralvatix.ObjectModel.Binding
{
	/// <summary>
	/// Данная стратегия предназначена для поиска подходящего контекста для 
    /// дескриптора источника данных исходного типа.
	/// </summary>
	internal sealed class FindValidContextFromDataSourceDescriptorToPresentationStrategy : IObjectProvider
	{

		#region IObjectProvider Members

		/// <summary>
		/// Метод, производящий преобразование типа данных
		/// </summary>
		/// <param name="locatorOwner">
		/// Объект locatorOwner.Owner, последовательно передаваемый
		/// цепочкой провайдеров данных
		/// </param>
		/// <returns>Результат работы провайдера данных</returns>
		public Object GetObject(Object locatorOwner)
		{
			if (locatorOwner == null)
			{
				return null;
			}

			// A non-null owner that is not a DataSourceDescriptor makes the cast throw; a
			// descriptor whose owner is not a Presentation yields null.
			DataSourceDescriptor dataSourceDescriptor = (DataSourceDescriptor)locatorOwner;

			return dataSourceDescriptor.Owner as PresentationManaging.Presentation;
		}
		#endregion
    }
}
