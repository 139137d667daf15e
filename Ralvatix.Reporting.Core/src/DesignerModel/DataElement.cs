using Ralvatix.Reporting.Core.Resources;

namespace Ralvatix.Reporting.Core.DesignerModel
{
	/// <summary>
	/// Whether an item appears in a data rendering (RDL DataElementOutput).
	/// </summary>
	public enum DataElementOutput
	{
		[LDisplayName("DataElementOutputAuto")] Auto,
		[LDisplayName("DataElementOutputOutput")] Output,
		[LDisplayName("DataElementOutputNoOutput")] NoOutput,
		[LDisplayName("DataElementOutputContentsOnly")] ContentsOnly
	}

	/// <summary>
	/// Whether a text box is rendered as an element or an attribute (RDL DataElementStyle).
	/// </summary>
	public enum DataElementStyle
	{
		[LDisplayName("DataElementStyleAuto")] Auto,
		[LDisplayName("DataElementStyleAttributeNormal")] AttributeNormal,
		[LDisplayName("DataElementStyleElementNormal")] ElementNormal
	}

	/// <summary>
	/// An item with a name and an output mode in data renderings.
	/// </summary>
	public interface IDataElementProvider
	{
		string DataElementName { get; set; }

		DataElementOutput DataElementOutput { get; set; }
	}
}
