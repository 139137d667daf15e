/*
 * Serializable description of a desktop layout: a DesktopRegionInfo either splits into two child
 * regions by a splitter or shows one view, referenced by a WebPresentationInfo. Split layout is
 * set only through the constructor, while identity, title, size, view parameters and the view stay
 * settable.
 */
namespace Ralvatix.SCADA.WebControl.Lib
{
	using System;
	using System.Drawing;

	/// <summary>
	/// Регион рабочего стола: либо два вложенных региона с разделителем, либо один вид (<see cref="Locator"/>).
	/// </summary>
	[Serializable]
	public class DesktopRegionInfo
	{
		/// <summary>
		/// Child regions may be null. Nothing here enforces that a region has either two children
		/// or a Locator, so callers keep that shape.
		/// </summary>
		public DesktopRegionInfo(DesktopRegionInfo firstRegion, DesktopRegionInfo secondRegion, int splitterPosition,
								 bool isVerticalSplitter, Color color, string webViewParameters)
		{
			FirstRegion = firstRegion;
			SecondRegion = secondRegion;
			SplitterPosition = splitterPosition;
			IsVerticalSplitter = isVerticalSplitter;
			Color = color;
			WebViewParameters = webViewParameters;
		}

		public Guid Id { get; set; }

		public Guid DesktopId { get; set; }

		public string Title { get; set; }

		public int Width { get; set; }

		public int Height { get; set; }

		public DesktopRegionInfo FirstRegion { get; private set; }

		public DesktopRegionInfo SecondRegion { get; private set; }

		public int SplitterPosition { get; private set; }

		public bool IsVerticalSplitter { get; private set; }

		public Color Color { get; private set; }

		/// <summary>
		/// Значения параметров видов региона.
		/// </summary>
		public string WebViewParameters { get; set; }

		/// <summary>
		/// Вид, открытый в регионе.
		/// </summary>
		public WebPresentationInfo Locator { get; set; }
	}

	/// <summary>
	/// Ссылка на вид проекта, открываемый в регионе.
	/// </summary>
	[Serializable]
	public class WebPresentationInfo
	{
		/// <summary>
		/// Every value is fixed at construction because the setters are private, so a view
		/// reference is replaced rather than edited.
		/// </summary>
		public WebPresentationInfo(string name, Guid typeCode, Guid projectItemId, Guid treeId, Guid nodeId, string valueParameters)
		{
			Name = name;
			TypeCode = typeCode;
			ProjectItemId = projectItemId;
			TreeId = treeId;
			NodeId = nodeId;
			ValueParameters = valueParameters;
		}

		public string Name { get; private set; }

		public Guid TypeCode { get; private set; }

		public Guid ProjectItemId { get; private set; }

		public Guid TreeId { get; private set; }

		public Guid NodeId { get; private set; }

		public string ValueParameters { get; private set; }
	}
}
