/*
 * Registers two drawing primitives, the trend and the tabular trend, with the graphic engine. Both
 * share one command bar descriptor, so their toolbar buttons fall into one group. Each primitive
 * descriptor carries its type, icon, localized texts, a fixed id and a load callback pointing to
 * the primitive's static Create method. ManagerRegistrator.RegisterPrimitive is then called once
 * for each descriptor.
 */
using System;
using System.Windows.Forms;
using Ralvatix.GraphicEngine;
using Ralvatix.ObjectModel.HistoricalService.Primitives;
using Ralvatix.ObjectModel.HistoricalService.Primitives.PrimitiveTabularTrend;
using Ralvatix.ObjectModel.HistoricalService.Primitives.PrimitiveTrend;
using Ralvatix.ObjectModel.HistoricalService.Resources;

namespace Ralvatix.ObjectModel.HistoricalService
{
    static class UIPrimitivesRegistrator
    {
        public static void Register()
        {
            //Определяем групу кнопок панели для графических примитивов
            CommandBarDescriptor primitiveCommandBar = default(CommandBarDescriptor);
            // A fixed Guid rather than Guid.NewGuid, so the group has the same id every time
            // Register runs.
            primitiveCommandBar.id = new Guid("73DD90E2-137E-463F-B9DE-EDCB63121A6C");
            primitiveCommandBar.name = Strings.Primitives_command_group;
            // The name and description come from the localized Strings resources, like the texts
            // of both primitives.
            primitiveCommandBar.description = Strings.Primitives_command_group_desc;
            primitiveCommandBar.isRadio = true;

            // ------------------------ Trend ---------------------------
            PrimitiveDescriptor primitiveTrendDescriptor = new PrimitiveDescriptor
                                                                       {
                                                                           name = typeof(Trend).Name,

                                                                           icon = LR.GetIcon("PrimitiveTrend.ico"),
                                                                           type = typeof(Trend),
                                                                           id = new Guid("625B89E0-54FE-4258-89AE-37A4C355EA3C"),
                                                                           idAsString = "625B89E0-54FE-4258-89AE-37A4C355EA3C",
                                                                           text = Strings.Trend,
                                                                           tooltip = Strings.PrimitiveTrend_tooltip,
                                                                           description = Strings.PrimitiveTrend_desc,
                                                                           isMenuItem = true,
                                                                           buttonStyle = ToolBarButtonStyle.ToggleButton
                                                                       };
            // += cannot be used inside an object initializer, so the callback is added after the
            // descriptor is constructed.
            primitiveTrendDescriptor.loadCallback += Trend.Create;
            // Both descriptors receive the same primitiveCommandBar value built above.
            primitiveTrendDescriptor.commandBar = primitiveCommandBar;


            // Registration happens only after the descriptor is complete, with its callback and
            // command bar set.
            ManagerRegistrator.RegisterPrimitive(primitiveTrendDescriptor);

            // ------------------------ TabularTrend ---------------------------
            PrimitiveDescriptor primitiveTabularTrendDescriptor = new PrimitiveDescriptor
                                                                             {
                                                                                 name = typeof(TabularTrend).Name,

                                                                                 icon = LR.GetIcon("PrimitiveTabularTrend.ico"),
                                                                                 type = typeof(TabularTrend),
                                                                                 id = new Guid("34E840C3-C12A-46da-AA49-2BDC182FA62D"),
                                                                                 idAsString = "34E840C3-C12A-46da-AA49-2BDC182FA62D",
                                                                                 text = Strings.TabularTrend,
                                                                                 tooltip = Strings.PrimitiveTabularTrend_tooltip,
                                                                                 description = Strings.PrimitiveTabularTrend_desc,
                                                                                 isMenuItem = true,
                                                                                 buttonStyle = ToolBarButtonStyle.ToggleButton
                                                                             };
            // In the initializer above, id and idAsString hold the same Guid text for each
            // primitive, so the two must be changed together.
            primitiveTabularTrendDescriptor.loadCallback += TabularTrend.Create;
            primitiveTabularTrendDescriptor.commandBar = primitiveCommandBar;

            // Trend is registered before TabularTrend; both go through the same call with the same
            // command bar.
            ManagerRegistrator.RegisterPrimitive(primitiveTabularTrendDescriptor);
        }
    }
}
