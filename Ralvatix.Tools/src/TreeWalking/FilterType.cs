namespace Ralvatix.Tools.TreeWalking
{
	/// <summary>
	/// Тип фильтра объектов при проходе по объекту <see cref="BinaryRelation"/>.
	/// </summary>
	public enum FilterType
	{
		/// <summary>
		/// Implicit values follow declaration order: WalkTargetsOnly is 0 and NoWalkTargets is 1.
		/// </summary>
		WalkTargetsOnly,

		NoWalkTargets
	}
}
