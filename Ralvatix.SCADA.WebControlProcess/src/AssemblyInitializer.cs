/*
 * Registers the server-side handlers and builders that the web control process uses: presentation
 * service handlers keyed by the type they serve, builders that turn graphic primitives into hot
 * spots, and builders that turn algorithms attached to primitives into hot-spot actions.
 * Initialize is the entry point. It subscribes the remote license checker first and then fills the
 * three registries through private static helpers, so lookups elsewhere find their entries only
 * after it has run.
 */
using Ralvatix.ObjectModel;
using Ralvatix.ObjectModel.AlarmService.Algorithms.AlgorithmEventsProtocol;
using Ralvatix.ObjectModel.ConditionManaging.ActiveAlarmConditions;
using Ralvatix.ObjectModel.ConditionManaging.Algorithms;
using Ralvatix.ObjectModel.Reports;
using Ralvatix.ObjectModel.TimeSeriesAnalysis.Chart;
using Ralvatix.SCADA.Core.Desktops;
using Ralvatix.SCADA.Core.Mnemoschemes;
using Ralvatix.SCADA.WebControl.Lib;
using Ralvatix.SCADA.WebControl.Process.HotSpots;
using Ralvatix.SCADA.WebControl.Process.ServiceHandlers;
using Ralvatix.Tools;
using Ralvatix.Tools.HostFramework;
using Ralvatix.Tools.Scripting.Algorithms;
using System;
using Ralvatix.GraphicEngine.Algorithms.AlgorithmInputField;
using Ralvatix.GraphicEngine.Primitives;

namespace Ralvatix.SCADA.WebControl.Process
{
    [Initializer]
    public class AssemblyInitializer : IInitializable
    {
        public void Initialize()
        {
            RemoteLicenseChecker.Subscribe();

            RegisterPresentationHandlers();

            RegisterHotSpotTypes();

            RegisterHotSpotActionTypes();
        }

        private static void RegisterHotSpotTypes()
        {
            // Ellipses get a circle-shaped hot spot and polygons get a polygon-shaped one, while
            // the base Primitive type is paired with a rectangle builder.
            PrimitiveHotSpotBuilder.Register(typeof(GraphicEngine.Primitive), typeof(RectangleHotSpotBuilder));
            PrimitiveHotSpotBuilder.Register(typeof(Ellipse), typeof(CircleHotSpotBuilder));
            PrimitiveHotSpotBuilder.Register(typeof(Polygon), typeof(PolygonHotSpotBuilder));
        }

        private static void RegisterHotSpotActionTypes()
        {
            // Each algorithm type is paired with the builder of the client action its hot spot
            // triggers: a plain click, alarm acknowledgement, an input field, navigation, or
            // opening the active alarms window or the events protocol.
            PrimitiveHotSpotActionBuilder.Register(typeof(Algorithm), typeof(ClickActionBulder));
            PrimitiveHotSpotActionBuilder.Register(typeof(AlarmAcknowledgementAlgorithm), typeof(AckConditionActionBuilder));
            PrimitiveHotSpotActionBuilder.Register(typeof(InputField), typeof(InputFieldActionBulder));
            PrimitiveHotSpotActionBuilder.Register(typeof(AlgorithmCrossing), typeof(NavigateActionBulder));
            PrimitiveHotSpotActionBuilder.Register(typeof(ShowActiveAlarmsWindowAlgorithm), typeof(ShowActiveAlarmsActionBulder));
            PrimitiveHotSpotActionBuilder.Register(typeof(AlgorithmEventsProtocol), typeof(ShowEventsProtocolActionBuilder));
        }

        private static void RegisterPresentationHandlers()
        {
            ApplicationServerServiceHandler.Register(new MnemoschemePresentationHandler(), typeof(MnemoSchemePresentation));
            ApplicationServerServiceHandler.Register(new ReportPresentationHandler(), typeof(ReportPresentation));
            ApplicationServerServiceHandler.Register(new DesktopServiceHandler(), typeof(Desktop));
            ApplicationServerServiceHandler.Register(new ActiveAlarmsPresentationHandler(), typeof(ActiveAlarm));
            ApplicationServerServiceHandler.Register(new EventsProtocolPresentationHandler(), typeof(ActiveAlarm));
            ApplicationServerServiceHandler.Register(new AnalyticalChartPresentationHandler(), typeof(AnaliticalChartPresentation));
            // The chart, chart-parameters and sound handlers are registered under their own
            // handler type rather than under a presentation type.
            ApplicationServerServiceHandler.Register(new AnalyticalChartHandler(), typeof(AnalyticalChartHandler));
            ApplicationServerServiceHandler.Register(new AnalyticalChartParametersHandler(), typeof(AnalyticalChartParametersHandler));
            ApplicationServerServiceHandler.Register(new SoundServiceHandler(), typeof(SoundServiceHandler));
        }
    }
}
