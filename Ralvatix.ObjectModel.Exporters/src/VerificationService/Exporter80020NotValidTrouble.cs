/*
 * A trouble tied to one exporter. Its fix opens that exporter's edit verb, and it removes itself
 * from its group when the exporter is unregistered.
 */
using Ralvatix.ObjectModel.Exporters.Resources;
using Ralvatix.ObjectModel.Exporters.ViewControllers;
using Ralvatix.ObjectModel.ProjectManaging;
using Ralvatix.Tools.ViewControllers;
using Ralvatix.Tools.VerificationServices;

namespace Ralvatix.ObjectModel.Exporters.VerificationService
{
    internal sealed class Exporter80020NotValidTrouble : Trouble
    {
        private readonly Exporter _exporter;

        public Exporter80020NotValidTrouble(Exporter exporter, string name, string description) : base(name, description)
        {
            _exporter = exporter;
            // The handler stays attached until Dispose detaches it.
            _exporter.Unregistered += On_Exporter_Unregistered;
        }

        private void On_Exporter_Unregistered(object sender, System.EventArgs e)
        {
            // Owner is read without a check, so the trouble must already belong to a group when
            // the event fires.
            Owner.Troubles.Remove(this);
        }

        public override bool IsHasFix => true;

        public override void Fix()
        {
            base.Fix();

            // When the exporter has no view controller, only the base Fix runs.
            ViewController vc = ViewController.GetViewController(_exporter);

            if (vc == null)
            {
                return;
            }

            vc.DoVerb(Exporter80020ViewController.ExporterEditVerbId);
        }

        public override void Dispose()
        {
            base.Dispose();

            _exporter.Unregistered -= On_Exporter_Unregistered;
        }
    }
}
