/*
 * Registers the report designer's item types with the host framework when the assembly is
 * initialized. Each report model type is paired with a presenter and a view control. The six
 * placeable controls are offered as toolbox entries under one tab. Chart items also get a step
 * that runs after deserialization. Initialize does the MVP registrations first, then the toolbox
 * tab, then the deserialization action.
 */
using Ralvatix.Reporting.Core.DesignerModel;
using Ralvatix.Reporting.Core.DesignerModel.Chart;
using Ralvatix.Reporting.Core.DesignerModel.Table;
using Ralvatix.Reporting.Designer.Controls;
using Ralvatix.Reporting.Designer.Resources;
using Ralvatix.Reporting.Designer.Toolbox;
using Ralvatix.Tools;
using Ralvatix.Tools.HostFramework;
using System.Drawing.Design;

namespace Ralvatix.Reporting.Designer
{
    [Initializer]
    public class AssemblyInitializer : IInitializable
    {
        #region IInitializable Members

        public void Initialize()
        {
            RegisterMVPElements();
            RegisterToolboxItems();
            RegisterDeserializationActions();
        }

        #endregion IInitializable Members

        private static void RegisterDeserializationActions()
        {
            // The action is keyed by ChartReportItem's type. The service hands the object over
            // without its concrete type, so the lambda casts it back before calling
            // RenameDataGrouping.
            Designer.DeserializationActionService.Register
                (typeof (ChartReportItem), c => ChartReportItem.RenameDataGrouping((ChartReportItem) c));                        
        }

        /// <summary>
        /// Each call links one model type to the presenter and view control used for it. A new
        /// report item type needs an entry here and, if users should be able to place it, an entry
        /// in RegisterToolboxItems.
        /// </summary>
        private static void RegisterMVPElements()
        {
            MVPRegistrator.Register(typeof (ReportBody), typeof (ReportBodyPresenter),
                                    typeof (ReportBodyControl));
            // Header and footer sections use the general ReportSectionPresenter rather than a
            // presenter of their own.
            MVPRegistrator.Register(typeof (ReportHeaderFooter), typeof (ReportSectionPresenter),
                                    typeof (ReportHeaderFooterControl));

            MVPRegistrator.Register(typeof (ReportTemplate), typeof (ReportTemplatePresenter),
                                    typeof (ReportControl));

            MVPRegistrator.Register(typeof (TextReportItem), typeof (TextReportItemPresenter),
                                    typeof (ReportTextBoxControl));
            MVPRegistrator.Register(typeof (RectangleReportItem), typeof (RectangleReportItemPresenter),
                                    typeof (ReportRectangleControl));
            MVPRegistrator.Register(typeof(LineReportItem), typeof(LineReportItemPresenter),
                                    typeof(ReportLine));
            MVPRegistrator.Register(typeof (ImageReportItem), typeof (ImageReportItemPresenter),
                                    typeof (ReportImageControl));
            MVPRegistrator.Register(typeof (TableReportItem), typeof (TablePresenter),
                                    typeof (ReportTable));
            MVPRegistrator.Register(typeof(ChartReportItem), typeof(ChartReportItemPresenter),
                                    typeof(ReportChart));
        }

        private static void RegisterToolboxItems()
        {
            // Toolbox entries are identified by view control type, not model type. Every control
            // listed here is also registered as a view in RegisterMVPElements. The body,
            // header/footer and template controls are not placeable, so they are left out.
            var tools = new Toolbox.ToolboxItemCollection
                                 {
                                     new ToolboxItem(typeof (ReportTextBoxControl))
                                         {DisplayName = Strings.ReportTextBoxName},
                                     new ToolboxItem(typeof (ReportRectangleControl))
                                         {DisplayName = Strings.ReportRectangleName},
                                     new ToolboxItem(typeof (ReportLine))
                                         {DisplayName = Strings.ReportLineName},
                                     new ToolboxItem(typeof (ReportImageControl))
                                         {DisplayName = Strings.ReportImageName},
                                     new ToolboxItem(typeof (ReportTable))
                                         {DisplayName = Strings.ReportTableName},
                                     new ToolboxItem(typeof (ReportChart))
                                         {DisplayName = Strings.ReportChartName}
                                 };

            // "ReportItems" is the tab's fixed key, while Strings.ReportToolBoxItems supplies its
            // localized caption.
            ToolboxManager.RegisterToolboxTab("ReportItems", Strings.ReportToolBoxItems, tools);
        }
    }
}
