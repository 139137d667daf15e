namespace Ralvatix.Tools.TreeWalking
{
	/// <summary>
	/// Интерфейс обращения к родительскому объекту.
	/// </summary>
	public interface IParent
	{
		/// <summary>
		/// The parent is returned as object, so callers must cast it.
		/// </summary>
		object Parent { get;}
	}
}
