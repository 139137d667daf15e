using System;

using Ralvatix.ObjectModel.ProjectManaging;
using Ralvatix.ObjectModel.Resources;
using Ralvatix.Tools;

namespace Ralvatix.ObjectModel.Binding
{
	/// <summary>
	/// Стратегия для получения контекста из ProjectItemBoundObject:
	/// контекстом является родительский TreeNode
	/// </summary>
	public class FindValidContextFromTaggedObjectToObjectTreeNodeStrategy : IObjectProvider
	{
		#region Implementation of IObjectLocatorStrategy

        /// <summary>
        /// Получение контекста по объекту
        /// </summary>
        /// <param name="locatorOwner">Объект, из которого выделяется контекст указателя</param>
        /// <returns>Контекст указателя</returns>
		public object GetObject(object locatorOwner)
		{
			// Unlike the descriptor strategies, a null owner object throws here instead of
			// returning null.
			if (locatorOwner == null)
				throw new ArgumentNullException("locatorOwner",
					Strings.ArgumentNull);

            // The owner is returned as is, even when it is null.
            return ((IProjectItemBoundObject)locatorOwner).Owner;
		}
		#endregion 
	}
}
