/*
 * Registers the Scene2 primitive with ManagerRegistrator and attaches it to a primitives command
 * bar. The bar's descriptor is built in the same call. Each call creates fresh descriptor objects.
 * The bar is marked radio, and the primitive's button is a toggle.
 */
using System;
using System.Windows.Forms;
using Ralvatix.GraphicEngine;
using Ralvatix.SCADA.Core.Primitives;
using Ralvatix.SCADA.Core.Resources;

namespace Ralvatix.SCADA.Core
{
    internal static class UIPrimitivesRegistrator
    {
        #region Public Methods

        public static void Register()
        {
            // Создаем заголовок группы примитивов.
            CommandBarDescriptor commandBarDescr = new CommandBarDescriptor();
            commandBarDescr.id = new Guid(@"73DD90E2-137E-463F-B9DE-EDCB63121A6C");
            commandBarDescr.name = Strings.Primitives_command_group;
            commandBarDescr.description = Strings.Primitives_command_group_desc;
            commandBarDescr.isRadio = true;

            PrimitiveDescriptor descr;

            descr = new PrimitiveDescriptor();
            descr.name = "Scene2";
            descr.icon = LR.GetIcon("PrimitiveScene.ico");
            descr.type = typeof (Scene2);
            // id and idAsString hold the same GUID in two forms. If one is changed without the
            // other, they no longer match.
            descr.id = new System.Guid("{BDC21CCA-8BDF-44E7-9CC0-25C2D56B7727}");
            descr.idAsString = "BDC21CCA-8BDF-44E7-9CC0-25C2D56B7727";
            descr.text = Strings.Scene2;
            descr.tooltip = Strings.PrimitiveScene_tooltip;
            descr.description = Strings.PrimitiveScene_desc;
            descr.isMenuItem = true;
            descr.buttonStyle = ToolBarButtonStyle.ToggleButton;
            // Scene2.Create is added to the load callback with +=, not assigned, so it joins any
            // handlers already on the delegate.
            descr.loadCallback += Scene2.Create;
            // The command bar descriptor is linked to the primitive here, so the bar header built
            // above is registered together with the primitive.
            descr.commandBar = commandBarDescr;
            ManagerRegistrator.RegisterPrimitive(descr);
        }

        #endregion Public Methods
    }
}
