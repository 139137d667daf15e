/*
 * Header or footer section of a report template, adding flags for whether it prints on the first
 * and last page. Each flag setter records the old value in an undo transaction before changing it
 * and marks the section dirty. Both flags are registered as XML-serializable members, so they are
 * written and read with the rest of the section.
 */
using System.Collections.Generic;
using System.Xml;
using Ralvatix.Reporting.Core.DesignerModel.XmlSerialization;
using Ralvatix.Reporting.Core.Resources;
using Ralvatix.Tools.UndoServices;
using Ralvatix.Tools.Utilities;

namespace Ralvatix.Reporting.Core.DesignerModel
{
	public sealed class ReportHeaderFooter : ReportSection
	{
		/// <summary>
		/// Both flags start true, so a new header or footer prints on every page until turned off.
		/// </summary>
		private bool _printOnFirstPage = true;
		private bool _printOnLastPage = true;

		public ReportHeaderFooter(ReportTemplate owner)
			: base(owner)
		{
			// New sections start 1.25 cm tall.
			SetHeightInternal(new Dimension(1.25, DimensionUnit.Cm));
			RegisterXmlSerializableMembers();
		}

		[LCategory("Layout")]
		[LDisplayName("PrintOnFirstPage")]
		[LDescription("PrintOnFirstPageDesc")]
		public bool PrintOnFirstPage
		{
			get { return _printOnFirstPage; }
			set
			{
				if (value == _printOnFirstPage)
				{
					return;
				}

				// CreateTransaction receives the old value for undo. If it returns null, the value
				// still changes and IsDirty is still set, but nothing is committed.
				using (Transaction ta = PropertyCommand<bool>.CreateTransaction(UndoPolicy, Strings.PrintOnFirstPageSet, this, "PrintOnFirstPage", _printOnFirstPage))
				{
					_printOnFirstPage = value;
					IsDirty = true;
					if (ta != null)
					{
						ta.Commit();
					}
				}
			}
		}

		[LCategory("Layout")]
		[LDisplayName("PrintOnLastPage")]
		[LDescription("PrintOnLastPageDesc")]
		public bool PrintOnLastPage
		{
			get { return _printOnLastPage; }
			set
			{
				if (value == _printOnLastPage)
				{
					return;
				}

				using (Transaction ta = PropertyCommand<bool>.CreateTransaction(UndoPolicy, Strings.PrintOnLastPageSet, this, "PrintOnLastPage", _printOnLastPage))
				{
					_printOnLastPage = value;
					IsDirty = true;
					if (ta != null)
					{
						ta.Commit();
					}
				}
			}
		}

		public override ICollection<string> ToggleItems
		{
			// Returns a new empty list on each read, so adding to it changes nothing in the
			// section.
			get { return new List<string>(); }
		}

		public override object Clone()
		{
			// The registered getter and setter lambdas are bound to the instance that registered
			// them. The clone therefore registers its own, so it serializes its own flags.
			var ret = (ReportHeaderFooter)base.Clone();
			ret.RegisterXmlSerializableMembers();
			return ret;
		}

		#region Xml deserialization

		private void RegisterXmlSerializableMembers()
		{
			RegisterXmlSerializableMember(new XmlSerializableMemberDescriptor<bool>(
			                              	"PrintOnFirstPage",
			                              	() => _printOnFirstPage,
			                              	reader => _printOnFirstPage = XmlDeserializationUtils.DeserializeBoolMember(reader)
			                              	));

			RegisterXmlSerializableMember(new XmlSerializableMemberDescriptor<bool>(
			                              	"PrintOnLastPage",
											() => _printOnLastPage,
											reader => _printOnLastPage = XmlDeserializationUtils.DeserializeBoolMember(reader)
			                              	));
		}

		#endregion
	}
}
