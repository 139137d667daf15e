/*
 * Checks one presentation for cyclic dependencies among its data sources and parameters, and adds
 * a single trouble to the group when any are found.
 */
namespace Ralvatix.ObjectModel.VerificationServices
{
    using System.Linq;
    using Ralvatix.ObjectModel.PresentationManaging;
    using Ralvatix.ObjectModel.ProjectManaging;
    using Ralvatix.Tools;
    using Ralvatix.Tools.DataSources;
    using Ralvatix.Tools.VerificationServices;
    using Ralvatix.ObjectModel.Properties;
    using Ralvatix.ObjectModel.Resources;
    using System.Globalization;
    using System.Data;
    using Ralvatix.Tools.Utilities;

    /// <summary>
    /// Only Check is overridden; the cycle search itself is done by
    /// DataSourcesAndParametersRuntimeProvider.GetCycles.
    /// </summary>
    internal sealed class DataSourcesAndParametersCyclesDependenceRule : Tools.VerificationServices.Rule
    {
        /// <summary>
        /// Reports at most one trouble per presentation, listing every member of the cycles found,
        /// e.g. "A, B".
        /// </summary>
        protected override void Check(object target, TroubleGroup group)
        {
            // Targets that are not presentations are ignored silently.
            var pr = target as IPresentation;
            if (pr == null)
                return;

            // An empty list means no cycle, and the group is left unchanged.
            var names = DataSourcesAndParametersRuntimeProvider.GetCycles(pr);
            // The presentation's FullName and the joined cycle member names fill the message
            // format, formatted for the current UI culture; the trouble also carries the
            // description and the presentation.
            if (names.Count > 0)
                group.Troubles.Add(new DataSourceDescriptorTrouble(
                    string.Format(CultureInfo.CurrentUICulture, Strings.TroubleDataSourcesAndParametersHasCyclesDependence,
                                        pr.FullName, string.Join(", ", names.ConvertAll<string>(item => item.Name).ToArray())),
                                                                Strings.TroubleDataSourcesAndParametersHasCyclesDependenceDescription, pr));
        }
    }
}
