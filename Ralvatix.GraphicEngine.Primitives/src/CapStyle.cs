namespace Ralvatix.GraphicEngine.Primitives
{
	/// <summary>
	/// The end of a StrightLine; saved as an int.
	/// </summary>
	public enum CapStyle
	{
		None = 0,
		Arrow = 1,
		HollowArrow = 2,
		Round = 3,
		HollowRound = 4
	}

	/// <summary>
	/// Size of a StrightLine cap; the value is the cap's scale multiplier.
	/// </summary>
	public enum CapSize
	{
		Small = 1,
		Middle = 2,
		Large = 3
	}
}
