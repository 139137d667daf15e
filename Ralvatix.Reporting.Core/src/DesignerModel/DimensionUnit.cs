namespace Ralvatix.Reporting.Core.DesignerModel
{
	/// <summary>
	/// Units of a report size (RDL: cm, mm, in, pt, pc; px for the designer; %, em, ex).
	/// </summary>
	public enum DimensionUnit
	{
		Cm,
		Mm,
		Inch,
		Point,
		Pica,
		Pixel,
		Percentage,
		Em,
		Ex
	}
}
