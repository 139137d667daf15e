/*
 * Declares two line orientations with LDisplayName keys; Horizontal is 0 and therefore the
 * default, and Vertical is 1.
 */
using Ralvatix.Reporting.Core.DesignerModel;
using Ralvatix.Reporting.Core.DesignerModel.Styles;
using Ralvatix.Reporting.Core.Resources;
using System.Xml.Serialization;

namespace Ralvatix.Reporting.Core.DesignerModel
{
	/// <summary>
	/// Enumerates possible line orientations
	/// </summary>
	public enum LineOrientation
	{
		[LDisplayName("Horizontal")]Horizontal,
		[LDisplayName("Vertical")]Vertical,
	}
}
