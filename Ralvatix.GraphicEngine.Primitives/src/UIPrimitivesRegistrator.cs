/*
 * Registers sixteen drawing primitives with the manager so that each one appears as a toggle
 * button and a menu item. A single CommandBarDescriptor is built first, and every
 * PrimitiveDescriptor points to that same instance, which is marked as a radio group. Each block
 * creates a fresh descriptor, fills in its identity, display and load fields, and then hands it to
 * ManagerRegistrator.RegisterPrimitive. The load callback is each type's static Create, which
 * rebuilds a saved primitive of that type from a custom deserializer.
 */
using System;
using Ralvatix.GraphicEngine.Primitives.Resources;
using GP = Ralvatix.GraphicEngine.Primitives;
using Ralvatix.GraphicEngine.Primitives.PrimitiveTable;

namespace Ralvatix.GraphicEngine.Primitives
{
  internal static class UIPrimitivesRegistrator
  {
    public static void Register()
    {
      // All descriptors below share this one bar. Its GUID identifies the group, and its name and
      // description are localized strings.
      CommandBarDescriptor bar = new CommandBarDescriptor();
      bar.id = new Guid("73DD90E2-137E-463F-B9DE-EDCB63121A6C");
      bar.name = Strings.Primitives_command_group;
      bar.description = Strings.Primitives_command_group_desc;
      bar.isRadio = true;

      // This variable is reused for every primitive. Each block assigns a new descriptor, so no
      // field carries over from the previous registration.
      PrimitiveDescriptor primitiveDescription;
      
      // The name field holds a fixed identifier equal to the type name. The text, tooltip and
      // description fields come from localized resources.
      primitiveDescription = new PrimitiveDescriptor();
      primitiveDescription.name = "Ellipse";
      primitiveDescription.icon = LR.GetIcon("PrimitiveEllipse.ico");
      primitiveDescription.type = typeof(Ellipse);
      // id and idAsString hold the same GUID, once as a Guid value and once as text, so both must
      // be changed together.
      primitiveDescription.id = new Guid("7EAFE284-2694-4C73-A820-73F5F3FAFDD4");
      primitiveDescription.idAsString = "7EAFE284-2694-4C73-A820-73F5F3FAFDD4";
      primitiveDescription.text = Strings.Ellipse;
      primitiveDescription.tooltip = Strings.PrimitiveEllipse_tooltip;
      primitiveDescription.description = Strings.PrimitiveEllipse_desc;
      primitiveDescription.isMenuItem = true;
      primitiveDescription.buttonStyle = System.Windows.Forms.ToolBarButtonStyle.ToggleButton;
      // Because the descriptor is new, += leaves exactly one callback on it, Ellipse.Create.
      primitiveDescription.loadCallback += Ellipse.Create;
      primitiveDescription.commandBar = bar;
      // Every field is filled in before the descriptor is handed over for registration.
      ManagerRegistrator.RegisterPrimitive(primitiveDescription);

      primitiveDescription = new PrimitiveDescriptor();
      primitiveDescription.name = "Rectangle";
      primitiveDescription.icon = LR.GetIcon("PrimitiveRectangle.ico");
      // This file does not import System.Drawing, so Rectangle names the primitive type that has a
      // static Create.
      primitiveDescription.type = typeof(Rectangle);
      primitiveDescription.id = new Guid("02F8CEFC-3FEB-4C1D-B898-03A0FDF36158");
      primitiveDescription.idAsString = "02F8CEFC-3FEB-4C1D-B898-03A0FDF36158";
      primitiveDescription.text = Strings.Rectangle;
      primitiveDescription.tooltip = Strings.PrimitiveRectangle_tooltip;
      primitiveDescription.description = Strings.PrimitiveRectangle_desc;
      primitiveDescription.isMenuItem = true;
      primitiveDescription.buttonStyle = System.Windows.Forms.ToolBarButtonStyle.ToggleButton;
      primitiveDescription.loadCallback += Rectangle.Create;
      primitiveDescription.commandBar = bar;
      ManagerRegistrator.RegisterPrimitive(primitiveDescription);

      primitiveDescription = new PrimitiveDescriptor();
			// The name keeps the spelling of the StrightLine type it registers.
			primitiveDescription.name = "StrightLine";
      primitiveDescription.icon = LR.GetIcon("PrimitiveStrightLine.ico");
			primitiveDescription.type = typeof(StrightLine);
			primitiveDescription.id = new Guid("320CF7B7-74F4-4F18-B4C9-0575B7038CF4");
			primitiveDescription.idAsString = "320CF7B7-74F4-4F18-B4C9-0575B7038CF4";
      primitiveDescription.text = Strings.StrightLine;
      primitiveDescription.tooltip = Strings.PrimitiveStrightLine_tooltip;
      primitiveDescription.description = Strings.PrimitiveStrightLine_desc;
      primitiveDescription.isMenuItem = true;
      primitiveDescription.buttonStyle = System.Windows.Forms.ToolBarButtonStyle.ToggleButton;
			primitiveDescription.loadCallback += StrightLine.Create;
      primitiveDescription.commandBar = bar;
			ManagerRegistrator.RegisterPrimitive(primitiveDescription);
      
      primitiveDescription = new PrimitiveDescriptor();
			primitiveDescription.name = "PathLine";
      // Icons are loaded by resource file name through LR.GetIcon. Each file name is the primitive
      // name with a Primitive prefix.
      primitiveDescription.icon = LR.GetIcon("PrimitivePathLine.ico");
			primitiveDescription.type = typeof(PathLine);
			primitiveDescription.id = new Guid("311CF7B7-74F4-4F18-B4C9-0575B7038CF1");
			primitiveDescription.idAsString = "311CF7B7-74F4-4F18-B4C9-0575B7038CF1";
      primitiveDescription.text = Strings.PathLine;
      primitiveDescription.tooltip = Strings.PrimitivePathLine_tooltip;
      primitiveDescription.description = Strings.PrimitivePathLine_desc;
      primitiveDescription.isMenuItem = true;
      primitiveDescription.buttonStyle = System.Windows.Forms.ToolBarButtonStyle.ToggleButton;
			primitiveDescription.loadCallback += PathLine.Create;
			primitiveDescription.commandBar = bar;
      ManagerRegistrator.RegisterPrimitive(primitiveDescription);

      primitiveDescription = new PrimitiveDescriptor();
			primitiveDescription.name = "TextString";
      primitiveDescription.icon = LR.GetIcon("PrimitiveTextString.ico");
			primitiveDescription.type = typeof(TextString);
			primitiveDescription.id = new Guid("27C1EF1C-584A-4704-95AB-61E5E29A0423");
			primitiveDescription.idAsString = "27C1EF1C-584A-4704-95AB-61E5E29A0423";
      primitiveDescription.text = Strings.TextString;
      primitiveDescription.tooltip = Strings.PrimitiveTextString_tooltip;
      primitiveDescription.description = Strings.PrimitiveTextString_desc;
      primitiveDescription.isMenuItem = true;
      primitiveDescription.buttonStyle = System.Windows.Forms.ToolBarButtonStyle.ToggleButton;
			// TextString.Create builds the text primitive from the stream and runs its
			// OnDeserialization step before returning it.
			primitiveDescription.loadCallback += TextString.Create;
      primitiveDescription.commandBar = bar;
			ManagerRegistrator.RegisterPrimitive(primitiveDescription);

      primitiveDescription = new PrimitiveDescriptor();
			// The rounded rectangle is registered as its own type, with its own GUID and callback,
			// separate from Rectangle.
			primitiveDescription.name = "RoundRect";
      primitiveDescription.icon = LR.GetIcon("PrimitiveRoundRect.ico");
			primitiveDescription.type = typeof(RoundRect);
			primitiveDescription.id = new Guid("2FF508DE-691F-45F2-B97D-83DBB9E467B5");
			primitiveDescription.idAsString = "2FF508DE-691F-45F2-B97D-83DBB9E467B5";
      primitiveDescription.text = Strings.RoundRect;
      primitiveDescription.tooltip = Strings.PrimitiveRoundRect_tooltip;
      primitiveDescription.description = Strings.PrimitiveRoundRect_desc;
      primitiveDescription.isMenuItem = true;
      primitiveDescription.buttonStyle = System.Windows.Forms.ToolBarButtonStyle.ToggleButton;
			primitiveDescription.loadCallback += RoundRect.Create;
      primitiveDescription.commandBar = bar;
			ManagerRegistrator.RegisterPrimitive(primitiveDescription);

      primitiveDescription = new PrimitiveDescriptor();
			primitiveDescription.name = "VolumeRectangle";
			// This icon file uses the shortened name PrimitiveVolumeRect.ico rather than the full
			// type name.
			primitiveDescription.icon = LR.GetIcon("PrimitiveVolumeRect.ico");
			primitiveDescription.type = typeof(VolumeRectangle);
			primitiveDescription.id = new Guid("CC0DEB4B-D84A-45DD-9B45-3116718327AC");
			primitiveDescription.idAsString = "CC0DEB4B-D84A-45DD-9B45-3116718327AC";
      primitiveDescription.text = Strings.VolumeRectangle;
			primitiveDescription.tooltip = Strings.PrimitiveVolumeRectangle_tooltip;
      primitiveDescription.description = Strings.PrimitiveVolumeRectangle_desc;
      primitiveDescription.isMenuItem = true;
      primitiveDescription.buttonStyle = System.Windows.Forms.ToolBarButtonStyle.ToggleButton;
			primitiveDescription.loadCallback += VolumeRectangle.Create;
			primitiveDescription.commandBar = bar;
      ManagerRegistrator.RegisterPrimitive(primitiveDescription);

      primitiveDescription = new PrimitiveDescriptor();
			primitiveDescription.name = "Polygon";
      primitiveDescription.icon = LR.GetIcon("PrimitivePolygon.ico");
			primitiveDescription.type = typeof(Polygon);
			// Every primitive has its own GUID, and no two blocks share an id.
			primitiveDescription.id = new Guid("4540C1A1-9C23-4B98-BB3E-F72C70E9E470");
			primitiveDescription.idAsString = "4540C1A1-9C23-4B98-BB3E-F72C70E9E470";
      primitiveDescription.text = Strings.Polygon;
      primitiveDescription.tooltip = Strings.PrimitivePolygon_tooltip;
      primitiveDescription.description = Strings.PrimitivePolygon_desc;
      primitiveDescription.isMenuItem = true;
      primitiveDescription.buttonStyle = System.Windows.Forms.ToolBarButtonStyle.ToggleButton;
			primitiveDescription.loadCallback += Polygon.Create;
      primitiveDescription.commandBar = bar;
			ManagerRegistrator.RegisterPrimitive(primitiveDescription);

      // Polyline and Polygon are registered as separate types with separate GUIDs and callbacks.
      primitiveDescription = new PrimitiveDescriptor();
			primitiveDescription.name = "Polyline";
      primitiveDescription.icon = LR.GetIcon("PrimitivePolyline.ico");
			primitiveDescription.type = typeof(Polyline);
			primitiveDescription.id = new Guid("AF2EC493-F5C1-404F-9EC7-87CC2A35919D");
			primitiveDescription.idAsString = "AF2EC493-F5C1-404F-9EC7-87CC2A35919D";
      primitiveDescription.text = Strings.Polyline;
      primitiveDescription.tooltip = Strings.PrimitivePolyline_tooltip;
      primitiveDescription.description = Strings.PrimitivePolyline_desc;
      primitiveDescription.isMenuItem = true;
      primitiveDescription.buttonStyle = System.Windows.Forms.ToolBarButtonStyle.ToggleButton;
			primitiveDescription.loadCallback += Polyline.Create;
      primitiveDescription.commandBar = bar;
			ManagerRegistrator.RegisterPrimitive(primitiveDescription);

      primitiveDescription = new PrimitiveDescriptor();
			primitiveDescription.name = "Image";
      primitiveDescription.icon = LR.GetIcon("PrimitiveImage.ico");
			// As with Rectangle, Image resolves to a primitive type that has a static Create,
			// because System.Drawing is not imported here.
			primitiveDescription.type = typeof(Image);
			primitiveDescription.id = new Guid("D8F00A4C-72E0-4E95-B3C9-CEEA01752A97");
			primitiveDescription.idAsString = "D8F00A4C-72E0-4E95-B3C9-CEEA01752A97";
      primitiveDescription.text = Strings.Image;
      primitiveDescription.tooltip = Strings.PrimitiveImage_tooltip;
      primitiveDescription.description = Strings.PrimitiveImage_desc;
      primitiveDescription.isMenuItem = true;
      primitiveDescription.buttonStyle = System.Windows.Forms.ToolBarButtonStyle.ToggleButton;
			primitiveDescription.loadCallback += Image.Create;
      primitiveDescription.commandBar = bar;
			ManagerRegistrator.RegisterPrimitive(primitiveDescription);

      primitiveDescription = new PrimitiveDescriptor();
			// Every descriptor sets isMenuItem to true and uses ToggleButton as its button style.
			primitiveDescription.name = "Segment";
      primitiveDescription.icon = LR.GetIcon("PrimitiveSegment.ico");
			primitiveDescription.type = typeof(Segment);
			primitiveDescription.id = new Guid("273F2F10-CCBB-4F0E-9C5C-04BA0A31C24A");
			primitiveDescription.idAsString = "273F2F10-CCBB-4F0E-9C5C-04BA0A31C24A";
      primitiveDescription.text = Strings.Segment;
      primitiveDescription.tooltip = Strings.PrimitiveSegment_tooltip;
      primitiveDescription.description = Strings.PrimitiveSegment_desc;
      primitiveDescription.isMenuItem = true;
      primitiveDescription.buttonStyle = System.Windows.Forms.ToolBarButtonStyle.ToggleButton;
			primitiveDescription.loadCallback += Segment.Create;
      primitiveDescription.commandBar = bar;
			ManagerRegistrator.RegisterPrimitive(primitiveDescription);

      primitiveDescription = new PrimitiveDescriptor();
			// Sector follows the same pattern, with its own GUID, icon and callback.
			primitiveDescription.name = "Sector";
      primitiveDescription.icon = LR.GetIcon("PrimitiveSector.ico");
			primitiveDescription.type = typeof(Sector);
			primitiveDescription.id = new Guid("608FA2A2-5917-41D1-B577-3737D7FF1F6F");
			primitiveDescription.idAsString = "608FA2A2-5917-41D1-B577-3737D7FF1F6F";
      primitiveDescription.text = Strings.Sector;
      primitiveDescription.tooltip = Strings.PrimitiveSector_tooltip;
      primitiveDescription.description = Strings.PrimitiveSector_desc;
      primitiveDescription.isMenuItem = true;
      primitiveDescription.buttonStyle = System.Windows.Forms.ToolBarButtonStyle.ToggleButton;
			primitiveDescription.loadCallback += Sector.Create;
      primitiveDescription.commandBar = bar;
			ManagerRegistrator.RegisterPrimitive(primitiveDescription);

      primitiveDescription = new PrimitiveDescriptor();
			// BigArc and the Arc block below register distinct types, each with its own GUID and
			// callback.
			primitiveDescription.name = "BigArc";
      primitiveDescription.icon = LR.GetIcon("PrimitiveBigArc.ico");
			primitiveDescription.type = typeof(BigArc);
			primitiveDescription.id = new Guid("CCE7718D-6257-444C-A1E4-F210AF1705C0");
			primitiveDescription.idAsString = "CCE7718D-6257-444C-A1E4-F210AF1705C0";
      primitiveDescription.text = Strings.BigArc;
      primitiveDescription.tooltip = Strings.PrimitiveBigArc_tooltip;
      primitiveDescription.description = Strings.PrimitiveBigArc_desc;
      primitiveDescription.isMenuItem = true;
      primitiveDescription.buttonStyle = System.Windows.Forms.ToolBarButtonStyle.ToggleButton;
			primitiveDescription.loadCallback += BigArc.Create;
      primitiveDescription.commandBar = bar;
			ManagerRegistrator.RegisterPrimitive(primitiveDescription);

      primitiveDescription = new PrimitiveDescriptor();
			primitiveDescription.name = "Arc";
      primitiveDescription.icon = LR.GetIcon("PrimitiveArc.ico");
			primitiveDescription.type = typeof(Arc);
			primitiveDescription.id = new Guid("A5B4119C-E049-4EA8-AFA4-0D38172DF2A9");
			primitiveDescription.idAsString = "A5B4119C-E049-4EA8-AFA4-0D38172DF2A9";
      primitiveDescription.text = Strings.Arc;
      primitiveDescription.tooltip = Strings.PrimitiveArc_tooltip;
      primitiveDescription.description = Strings.PrimitiveArc_desc;
      primitiveDescription.isMenuItem = true;
      primitiveDescription.buttonStyle = System.Windows.Forms.ToolBarButtonStyle.ToggleButton;
			primitiveDescription.loadCallback += Arc.Create;
      primitiveDescription.commandBar = bar;
			ManagerRegistrator.RegisterPrimitive(primitiveDescription);

      primitiveDescription = new PrimitiveDescriptor();
			// The rich-text primitive is registered separately from TextString and uses its own
			// callback, RtfText.Create.
			primitiveDescription.name = "RtfText";
      primitiveDescription.icon = LR.GetIcon("PrimitiveRtfText.ico");
			primitiveDescription.type = typeof(RtfText);
			primitiveDescription.id = new Guid("AFF81B54-9CEF-4CF0-839B-225DB8CCED06");
			primitiveDescription.idAsString = "AFF81B54-9CEF-4CF0-839B-225DB8CCED06";
      primitiveDescription.text = Strings.RtfText;
      primitiveDescription.tooltip = Strings.PrimitiveRtfText_tooltip;
      primitiveDescription.description = Strings.PrimitiveRtfText_desc;
      primitiveDescription.isMenuItem = true;
      primitiveDescription.buttonStyle = System.Windows.Forms.ToolBarButtonStyle.ToggleButton;
			primitiveDescription.loadCallback += RtfText.Create;
      primitiveDescription.commandBar = bar;
			ManagerRegistrator.RegisterPrimitive(primitiveDescription);

      primitiveDescription = new PrimitiveDescriptor();
      primitiveDescription.name = "Table";
      primitiveDescription.icon = LR.GetIcon("PrimitiveTable.ico");
      // Table resolves through the PrimitiveTable namespace imported at the top.
      primitiveDescription.type = typeof(Table);
      // This GUID has lowercase letters in its middle groups. Guid parsing ignores case, and
      // idAsString repeats the same text.
      primitiveDescription.id = new Guid("2B714884-DC84-4af1-BA54-1F161F5FD876");
      primitiveDescription.idAsString = "2B714884-DC84-4af1-BA54-1F161F5FD876";
      primitiveDescription.text = Strings.Table;
      primitiveDescription.tooltip = Strings.PrimitiveTable_tooltip;
      primitiveDescription.description = Strings.PrimitiveTable_desc;
      primitiveDescription.isMenuItem = true;
      primitiveDescription.buttonStyle = System.Windows.Forms.ToolBarButtonStyle.ToggleButton;
      primitiveDescription.loadCallback += Table.Create;
      primitiveDescription.commandBar = bar;

			// Table is the last primitive registered, and it joins the same shared command bar as
			// the others.
			ManagerRegistrator.RegisterPrimitive(primitiveDescription);
    }
  }
}
