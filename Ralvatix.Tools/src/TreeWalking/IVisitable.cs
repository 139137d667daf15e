namespace Ralvatix.Tools.TreeWalking
{
	/// <summary>
	/// Pattern "Visitor" interface.
	/// </summary>
	public interface IVisitable
	{
		/// <summary>
		/// Метод для объектов поддерживающих паттерн Visitor.
		/// </summary>
		void AcceptVisitor(Visitor visitor);
	}
}
