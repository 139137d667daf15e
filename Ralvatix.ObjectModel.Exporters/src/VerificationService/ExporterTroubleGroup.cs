/*
 * A verification group that holds exporter troubles under one fixed id and a localized name.
 * Re-verifying it saves open editors first, then verifies its exporter again.
 */
using System;
using Ralvatix.InterfaceProvider;
using Ralvatix.ObjectModel.Exporters.Resources;
using Ralvatix.Tools.VerificationServices;

namespace Ralvatix.ObjectModel.Exporters.VerificationService
{
    internal sealed class ExporterTroubleGroup : TroubleGroup
    {
        public static readonly Guid GroupId = new Guid(@"{0499CE30-F824-4984-A83C-D6C5932001F2}");
        private readonly Exporter _exporter;

        public ExporterTroubleGroup(Exporter exporter) : base(GroupId)
        {
            _exporter = exporter;
        }

        public override string Name => Strings.ExporterTroubleGroupName;

        public override void ReVerify()
        {
            // Editors are saved first so that re-verification checks the saved state rather than
            // values still held in open editors.
            Shell.Instance.EditorManager.SaveEditors();

            VerificationManager.Instance.ReVerify(_exporter);
        }
    }
}
