/*
 * Registers the analytical chart presentation and its helpers with the host's shared registries
 * when the assembly is loaded. Initialize creates the module's trace source first and then runs
 * each Register step once, in a fixed order. Each step hands a type, name or prototype instance to
 * a static registry: wizards, view controllers, presentation proxies, project server services,
 * find, serialization, context lookup, verification and scripting. The only state involved is held
 * by those registries.
 */
using Ralvatix.ObjectModel.Server;
using Ralvatix.ObjectModel.TimeSeriesAnalysis.Binding;
using Ralvatix.ObjectModel.TimeSeriesAnalysis.Chart;
using Ralvatix.ObjectModel.TimeSeriesAnalysis.Model;
using Ralvatix.ObjectModel.TimeSeriesAnalysis.Scripts;
using Ralvatix.ObjectModel.TimeSeriesAnalysis.Server;
using Ralvatix.ObjectModel.TimeSeriesAnalysis.VerificationServices;
using Ralvatix.ObjectModel.TimeSeriesAnalysis.ViewControllers;
using Ralvatix.ObjectModel.TimeSeriesAnalysis.Wizards;
using Ralvatix.ObjectModel.Wizards;
using Ralvatix.Tools;
using Ralvatix.Tools.Binding;
using Ralvatix.Tools.CustomSerialize;
using Ralvatix.Tools.DataSources;
using Ralvatix.Tools.FindServices;
using Ralvatix.Tools.HostFramework;
using Ralvatix.Tools.Scripting.BrowseScripts;
using Ralvatix.Tools.VerificationServices;
using Ralvatix.Tools.ViewControllers;

namespace Ralvatix.ObjectModel.TimeSeriesAnalysis
{
	[Initializer]
	public sealed class AssemblyInitializer : IInitializable
	{
		public void Initialize()
		{
            // Creates the shared trace source before any registration, so it already exists when a
            // registered component first logs through TimeSeriesAnalysisLog.Trace.
            TimeSeriesAnalysisLog.EnsureCreated();
			RegisterWizards();
			RegisterViewControllers();
			RegisterDragAndDrop();
			RegisterPresentationProxies();
			RegisterProjectServerServices();
			RegisterFindTypes();
			RegisterSerializationFactories();
			RegisterSerializationBindings();
			RegisterFindValidContextStrategies();
		    RegisterVerificationRules();
		    RegisterScriptClients();
		}

        private static void RegisterFindTypes()
        {
            // Makes chart presentations findable and groups them under the Views group of the find
            // service.
            FindObjectRegistrator.RegisterType(typeof(AnaliticalChartPresentation), FindTypeGroup.Views);
        }

        private static void RegisterScriptClients()
        {
            // Ties the presentation type to a helper that scripts use to show it.
            ScriptClientRegistrator.RegisterType(typeof(AnaliticalChartPresentation), new AnaliticalChartPresentationScriptShowHelper());
        }

        private static void RegisterWizards()
		{
			// The wizard is registered under the shared key "NewPresentationWizard", which matches
			// its base class NewPresentationWizard.
			WizardBase.Register("NewPresentationWizard", new AnaliticalChartWizard());
		}

		private static void RegisterViewControllers()
        {
            // Registers one prototype instance per presentation type; its InitializePrototype
            // override adds the pen bindings task verb.
            ViewController.RegisterPrototype(typeof(AnaliticalChartPresentation), new AnaliticalChartPresentationViewController());
		}
		
		/// <summary>
		/// Nothing is registered here; the chart has no drag-and-drop handlers.
		/// </summary>
		private static void RegisterDragAndDrop()
		{
		}

		private static void RegisterPresentationProxies()
		{
			// Maps the presentation type to the proxy type that stands in for it.
			PresentationProxy.RegisterProxyType(typeof(AnaliticalChartPresentation), typeof(ChartPresentationProxy));
		}

		private static void RegisterProjectServerServices()
		{
			// One ChartProvider instance is registered as a project server service, keyed by its
			// own type.
			ProjectServer.RegisterService(typeof(ChartProvider), new ChartProvider());
		}

		private static void RegisterSerializationFactories()
		{
			// The string is the type name stored in serialized data, and
			// AnaliticalChartPresentation.Load is the delegate that rebuilds an instance from it.
			ObjectFactory.Register("AnaliticalChartPresentation", typeof (AnaliticalChartPresentation), AnaliticalChartPresentation.Load);
		}

		private static void RegisterSerializationBindings()
		{
			// Each binding maps an assembly name and full type name found in serialized data to
			// the current type in HistoricalService.Primitives, so stored data that uses the
			// left-hand names resolves to those types.
			Binder.Instance.AddTypeBinding("Ralvatix.ObjectModel.TimeSeriesAnalysis", "Ralvatix.ObjectModel.TimeSeriesAnalysis.Model.LineStyle", typeof(Ralvatix.ObjectModel.HistoricalService.Primitives.PrimitiveTrend.LineStyle));
			Binder.Instance.AddTypeBinding("Ralvatix.ObjectModel.TimeSeriesAnalysis", "Ralvatix.ObjectModel.TimeSeriesAnalysis.TrendDataSource.TrendPenDataSource", typeof(HistoricalService.Primitives.CommonTrend.TrendPenDataSource));
		}

		private static void RegisterFindValidContextStrategies()
		{
			// Each call pairs a source type with a target context type and the strategy used to
			// find that context. AnalyticChart has the same strategy class for two targets, and
			// the pen strategy serves both Pen and PenAlarm.
			Locator.RegisterFindValidContextStrategy(typeof(AnalyticChart), typeof(IDataSourcesAndParametersDescriptorsProvider), new FindValidContexFromAnalyticChartToObjectTreeNodeStrategy());
			Locator.RegisterFindValidContextStrategy(typeof(AnalyticChart), typeof(Ralvatix.ObjectModel.Trees.ObjectTreeNode), new FindValidContexFromAnalyticChartToObjectTreeNodeStrategy());
			Locator.RegisterFindValidContextStrategy(typeof(Trend), typeof(Ralvatix.ObjectModel.Trees.ObjectTreeNode), new FindValidContexFromTrendToObjectTreeNodeStrategy());
			Locator.RegisterFindValidContextStrategy(typeof(AnaliticalChartPresentation), typeof(IDataSourcesAndParametersService), new FindValidContexFromAnaliticalChartToRuntimeProviderStrategy());
			Locator.RegisterFindValidContextStrategy(typeof(ChartPresentationProxy), typeof(IDataSourcesAndParametersService), new FindValidContexFromAnaliticalChartToRuntimeProviderStrategy());
			Locator.RegisterFindValidContextStrategy(typeof(Pen), typeof(Ralvatix.ObjectModel.Trees.ObjectTreeNode), new FindValidContexFromPenToObjectTreeNodeStrategy());
			Locator.RegisterFindValidContextStrategy(typeof(PenAlarm), typeof(Ralvatix.ObjectModel.PresentationManaging.Presentation), new FindValidContexFromPenToObjectTreeNodeStrategy());
		}

        private static void RegisterVerificationRules()
        {
            // Trend receives one verification support object and two rules, one for its pens and
            // one for its area.
            VerificationManager.RegisterVerificationSupport(typeof(Trend), new TrendVerificationSupport());
            VerificationManager.RegisterRule(typeof(Trend), new TrendPensShouldBeValidRule());
            VerificationManager.RegisterRule(typeof(Trend), new TrendAriaShouldBeValidRule());
        }
	}
}
