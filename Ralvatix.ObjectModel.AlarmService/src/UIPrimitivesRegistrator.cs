/*
 * Builds a command bar descriptor and an event viewer primitive descriptor, links the primitive to
 * that bar, and passes it to ManagerRegistrator in one call.
 */
using System;
using System.Windows.Forms;
using Ralvatix.GraphicEngine;
using Ralvatix.ObjectModel.AlarmService.GraphicalElement;
using Ralvatix.ObjectModel.AlarmService.Resources;

namespace Ralvatix.ObjectModel.AlarmService
{
    internal static class UIPrimitivesRegistrator
    {
        public static void Register()
        {
            CommandBarDescriptor cb = new CommandBarDescriptor();
            // Fixed identifier for the primitives command bar group.
            cb.id = new Guid(0x73DD90E2, 0x137E, 0x463F,
                             0xB9, 0xDE, 0xED, 0xCB, 0x63, 0x12, 0x1A, 0x6C);
            cb.name = Strings.PrimitivesCommandGroup;
            cb.description = Strings.PrimitivesCommandGroupDescription;
            cb.isRadio = true;

            // The id and idAsString fields hold the same GUID text and must be changed together.
            PrimitiveDescriptor pd = new PrimitiveDescriptor
            {
                name = "EventViewer",
                icon = LR.GetIcon("Rolling.ico"),
                type = typeof (EventViewer),
                id = new Guid("C180D8E6-74FE-4d0a-A99B-70E22E1E5ADB"),
                idAsString = "C180D8E6-74FE-4d0a-A99B-70E22E1E5ADB",
                text = Strings.EventViewer,
                tooltip = Strings.EventViewerTooltip,
                description = Strings.EventViewerDescription,
                isMenuItem = true,
                buttonStyle = ToolBarButtonStyle.ToggleButton
            };

            // Adds EventViewer.Create to whatever delegate loadCallback already holds instead of
            // replacing it.
            pd.loadCallback = pd.loadCallback + EventViewer.Create;

            // Set before registration so the primitive is registered already tied to its command
            // bar.
            pd.commandBar = cb;
            ManagerRegistrator.RegisterPrimitive(pd);
        }
    }
}
