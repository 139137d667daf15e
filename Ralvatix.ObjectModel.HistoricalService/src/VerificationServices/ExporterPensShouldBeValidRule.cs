/*
 * Checks that every pen of a CSV or XML exporter is bound to an attribute that the historical
 * manager actually records. Check walks the exporter's pens. A pen whose source is not a binding,
 * or whose binding fails CheckBindingSource, adds an ExporterPensTrouble to the supplied group.
 * CheckBindingSource turns the binding's settings-group name into a group id, then looks for a
 * history source that matches that id, the attribute, the node hint path and the tag.
 * ExportersTroubleGroup and ExporterVerificationSupport gather these troubles per exporter, and
 * both Register methods hook them to the two exporter types.
 */
using System;
using Ralvatix.Tools.Utilities;
using Ralvatix.Tools.VerificationServices;
using Ralvatix.Tools.Collections;
using Ralvatix.InterfaceProvider;

using Ralvatix.ObjectModel.HistoricalService.Export;
using Ralvatix.ObjectModel.HistoricalService.Resources;

using HST = Ralvatix.ObjectModel.HistoricalService;

namespace Ralvatix.ObjectModel.HistoricalService.VerificationServices
{
	internal sealed class ExporterPensShouldBeValidRule : Rule
	{
		protected override void Check(object target, TroubleGroup group)
		{
			Constraints.CheckNotNull(target, "target");
			Constraints.CheckNotNull(group, "group");

			// The cast throws InvalidCastException for a target that is not an ExporterBase. Only
			// the types registered below are meant to reach it.
			ExporterBase exporter = (ExporterBase)target;
			foreach (ExporterPenInfo penInfo in exporter.Pens)
			{
				// A pen with no binding at all is always reported, whatever its source holds.
				if (penInfo.Source.Binding.IsBinding)
				{
					if (!CheckBindingSource(penInfo.Source.Binding, exporter))
					{
						group.Troubles.Add(new ExporterPensTrouble(exporter, penInfo.Name));
					}
				}
				else
				{
					group.Troubles.Add(new ExporterPensTrouble(exporter, penInfo.Name));
				}
			}
		}

		private bool CheckBindingSource(Ralvatix.ObjectModel.HistoricalServiceInterfaces.TrendBinding.ITrendSourceBinding penSourceBinding, ExporterBase exporter)
		{
			// A binding must pass its own Check and also be a BindingToAttribute. Any other
			// binding kind falls through to the final false, even when Check succeeds.
			if (penSourceBinding.Check(exporter) && penSourceBinding is Ralvatix.ObjectModel.HistoricalServiceInterfaces.TrendBinding.BindingToAttribute)
			{
				Ralvatix.ObjectModel.HistoricalServiceInterfaces.TrendBinding.BindingToAttribute boundAttribute = penSourceBinding as Ralvatix.ObjectModel.HistoricalServiceInterfaces.TrendBinding.BindingToAttribute;
				Guid settingsGroupId = Guid.Empty;

				// The loop has no break, so if several settings groups share the bound name, the
				// id of the last one wins.
				foreach (Ralvatix.ObjectModel.HistoricalServiceInterfaces.IHistorySettingsGroup settingsGroup in exporter.HistoricalManager.HistorySettingsGroups)
				{
					if (settingsGroup.Name.Equals(boundAttribute.HistorySettingsGroupName))
					{
						settingsGroupId = settingsGroup.Id;
					}
				}

				// Guid.Empty marks that no settings group with the bound name was found.
				if (!settingsGroupId.Equals(Guid.Empty))
				{
					foreach (Ralvatix.ObjectModel.HistoricalServiceInterfaces.IHistorySource historySource in exporter.HistoricalManager.HistorySources)
					{
						// All four fields must match. For example, a source in the right group for
						// the same attribute but on a different node hint path does not count.
						if (historySource.SettingsGroupId.Equals(settingsGroupId) && historySource.Attribute.Equals(boundAttribute.Attribute) &&
						    historySource.Node.SavedHintPath.Equals(boundAttribute.AttributeLocator.ObjectLocator.SavedHintPath) &&
						    historySource.Tag.Equals(boundAttribute.AttributeLocator.TagDescriptorName))
						{
							return true;
						}
					}
				}
				else
				{
					// An unknown settings-group name makes the pen invalid at once, without
					// searching the sources.
					return false;
				}
			}
			// Reached when no history source matched, or when the binding failed Check or is not a
			// BindingToAttribute.
			return false;
		}

		public ExporterPensShouldBeValidRule()
		{
		}

		public static void Register()
		{
			// Each exporter type gets its own rule instance.
			VerificationManager.RegisterRule(typeof(HST::Export.CsvExport.CsvExporter), new ExporterPensShouldBeValidRule());
			VerificationManager.RegisterRule(typeof(HST::Export.XmlExport.XmlExporter), new ExporterPensShouldBeValidRule());
		}
	}

	internal class ExporterPensTrouble : Trouble
	{
		/// <summary>
		/// The message puts the pen name and the exporter's full name into the
		/// ExporterPenBindingInvalid format.
		/// </summary>
		public ExporterPensTrouble(ExporterBase exporter, string pen)
			: base(string.Format(Strings.ExporterPenBindingInvalid, pen, exporter.FullName), Strings.ExporterPenBindingInvalidDescription)
		{
		}

		/// <summary>
		/// No automatic fix is offered, so the pen has to be rebound by hand.
		/// </summary>
		public override bool IsHasFix
		{
			get
			{
				return false;
			}
		}
	}

	internal sealed class ExportersTroubleGroup : TroubleGroup
	{
		/// <summary>
		/// One fixed id shared by every exporter's group, because GetGroupId returns it for any
		/// target.
		/// </summary>
		public static readonly Guid GroupId = new Guid("{E910CD4B-CB4B-4ede-99FD-B6BF4725DB27}");

		private readonly ExporterBase m_exporter;

		public ExportersTroubleGroup(ExporterBase exporter)
			: base(GroupId)
		{
			m_exporter = exporter;
		}

		public override string Name
		{
			get
			{
				return string.Format(Strings.ExporterTroubleGroupName);
			}
		}

		public override void ReVerify()
		{
			// Open editors are saved first so that pending edits reach the model before this
			// exporter is checked again.
			Shell.Instance.EditorManager.SaveEditors();
			VerificationManager.Instance.ReVerify(m_exporter);
		}
	}

	internal sealed class ExporterVerificationSupport : IVerificationSupportProvider
	{
		public Guid GetGroupId(object target)
		{
			if (target == null)
			{
				// Only null is rejected here; the type of the target is not checked.
				throw new System.ArgumentNullException("target", Strings.ArgumentNull);
			}
			return ExportersTroubleGroup.GroupId;
		}

		public TroubleGroup CreateGroup(object target)
		{
			// The cast requires an ExporterBase and throws for any other object.
			return new ExportersTroubleGroup((ExporterBase)target);
		}

		public string GetFullName(object target)
		{
			return ((ExporterBase)target).FullName;
		}

		public static void Register()
		{
			VerificationManager.RegisterVerificationSupport(typeof(HST::Export.CsvExport.CsvExporter), new ExporterVerificationSupport());
			VerificationManager.RegisterVerificationSupport(typeof(HST::Export.XmlExport.XmlExporter), new ExporterVerificationSupport());
		}
	}
}
