/*
 * Tells the verification manager how to group and name Exporter80020Object targets. Every target
 * maps to the exporter trouble group id, a new ExporterTroubleGroup wraps the target, and the
 * exporter's full name identifies it.
 */
using System;
using Ralvatix.ObjectModel.Exporters.Exporter80020;
using Ralvatix.Tools;
using Ralvatix.Tools.VerificationServices;

namespace Ralvatix.ObjectModel.Exporters.VerificationService
{
    internal sealed class ExporterVerificationSupport : IVerificationSupportProvider
    {
        public Guid GetGroupId(object target)
        {
            Tools.Utilities.Constraints.ParameterNotNull(target, @"target");

            return ExporterTroubleGroup.GroupId;
        }

        public TroubleGroup CreateGroup(object target)
        {
            // The target must be an Exporter; any other type fails the cast.
            return new ExporterTroubleGroup((Exporter) target);
        }

        public string GetFullName(object target)
        {
            return ((Exporter)target).FullName;
        }

        public static void Register()
        {
            VerificationManager.RegisterVerificationSupport(typeof(Exporter80020Object), new ExporterVerificationSupport());
        }
    }
}
