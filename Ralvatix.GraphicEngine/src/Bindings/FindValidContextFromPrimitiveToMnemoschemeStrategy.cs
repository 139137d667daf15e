// Missing from the first commit: PrimitivePropertyBinderFactory.IsValidBindTarget accepts a dragged primitive
// property only for a context from which a strategy reaches the Mnemoscheme; none was written or registered.
using Ralvatix.Tools;

namespace Ralvatix.GraphicEngine.Bindings
{
	/// <summary>
	/// Finds the mimic a primitive stands on (the context of the primitive property binders).
	/// </summary>
	internal sealed class FindValidContextFromPrimitiveToMnemoschemeStrategy : IObjectProvider
	{
		public object GetObject(object locatorOwner)
		{
			Primitive primitive = (Primitive) locatorOwner;
			return primitive as Mnemoscheme ?? primitive.Mnemoscheme;
		}
	}
}
