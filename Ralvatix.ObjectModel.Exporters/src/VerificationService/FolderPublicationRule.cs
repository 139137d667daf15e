/*
 * For an exporter that publishes to a folder, reports a trouble when the folder is not set or does
 * not exist. Register attaches one instance to the Exporter type.
 */
using System.IO;
using Ralvatix.ObjectModel.Exporters.Resources;
using Ralvatix.Tools.Utilities;
using Ralvatix.Tools.VerificationServices;

namespace Ralvatix.ObjectModel.Exporters.VerificationService
{
    internal sealed class FolderPublicationRule : Rule
    {
        internal static void Register()
        {
            VerificationManager.RegisterRule(typeof(Exporter), new FolderPublicationRule());
        }

        protected override void Check(object target, TroubleGroup group)
        {
            Constraints.ParameterNotNull(target, @"target");
            Constraints.ParameterNotNull(group, @"group");
            
            Exporter exporter = (Exporter)target;

            if (exporter.IsPublicationToFolder)
            {
                if (string.IsNullOrEmpty(exporter.PublicationFolder))
                {
                    group.Troubles.Add(
                        new Trouble(string.Format(Strings.Exporter_PublicationFolderNotSet, exporter.Name),
                            Strings.Exporter_SetupPublicationFolder));

                    // Returning here stops an unset folder from also being reported as missing.
                    return;
                }

                // Directory.Exists also returns false for a malformed path or one the process may
                // not read, so those show up as missing too.
                if (!Directory.Exists(exporter.PublicationFolder))
                {
                    group.Troubles.Add(
                        new Trouble(string.Format(Strings.Exporter_PublicationFolderNotExists, exporter.Name),
                            Strings.Exporter_SetupPublicationFolder));
                }
            }
        }
    }
}
