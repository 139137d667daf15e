using Ralvatix.ObjectModel.ScriptManaging;
using Ralvatix.Tools;

namespace Ralvatix.ObjectModel.Binding
{
	/// <summary>
	/// Стратегия для получения контекста из ScriptDescriptor:
	/// контекстом является владелец владельца дескриптора
	/// </summary>
	public class FindValidContextFromScriptDescriptorToObjectTreeNodeStrategy : IObjectProvider
	{
		#region Implementation of IObjectLocatorStrategy

		/// <summary>
		/// Получение контекста по объекту
		/// </summary>
		/// <param name="locatorOwner">Объект, из которого выделяется контекст указателя</param>
		/// <returns>Контекст указателя</returns>
		public object GetObject(object locatorOwner)
		{
			// A null owner gives a null context instead of an exception; any other type throws
			// InvalidCastException from the cast below.
			if (locatorOwner == null)
				return null;

			ScriptDescriptor sd = (ScriptDescriptor)locatorOwner;
			if (sd.Owner == null)
				return null;
			// The context is two levels up: the descriptor's owner, then that owner's owner.
			return sd.Owner.Owner;
		}

		#endregion
	}
}
