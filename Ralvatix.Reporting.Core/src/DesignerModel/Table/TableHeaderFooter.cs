/*
 * Models a table header or footer section that carries two layout flags: whether it repeats on
 * each new page and whether the header stays fixed. Each flag's setter ignores an unchanged value;
 * otherwise it records the old value in an undo transaction, assigns the new one, marks the
 * section dirty and commits. Both flags are registered for XML serialization by every constructor
 * and again on each clone.
 */
namespace Ralvatix.Reporting.Core.DesignerModel.Table
{
	using System;
	using System.ComponentModel;
	using Ralvatix.Reporting.Core.Resources;
	using Ralvatix.Tools.UndoServices;
    using Ralvatix.Reporting.Core.DesignerModel.XmlSerialization;
    using Ralvatix.Reporting.Core.DesignerModel.Utils;
    using System.Xml;

	/// <summary>
	/// Models a table header or footer
	/// </summary>
	internal class TableHeaderFooter : TableSection
	{
		#region Fields (2) 

		private bool _repeatOnNewPage;
		private bool _fixedHeader;

		#endregion Fields 

		#region Constructors (2) 

		/// <summary>
		/// Initializes a new instance of the TableHeaderFooter class
        /// </summary>
		public TableHeaderFooter()
		{
			// Both constructors register the members, so either construction path serializes both
			// flags.
			RegisterXmlSerializableMembers();
		}
		/// <summary>
		/// Initializes a new instance of the TableHeaderFooter class
		/// </summary>
		/// <param name="owner">The owner of the header or footer</param>
		public TableHeaderFooter(TableReportItem owner) : base(owner)
		{
			RegisterXmlSerializableMembers();
		}

		#endregion Constructors 

		#region Properties (2) 

		[Browsable(true), LDisplayName("RepeatOnNewPage"), LDescription("RepeatOnNewPageDesc"), LCategory("Layout")]
		public bool RepeatOnNewPage
		{
			get
			{
				return this._repeatOnNewPage;
			}
			set
			{
				// An unchanged value returns early, so no undo entry is created and the dirty flag
				// stays as it was.
				if (value == this._repeatOnNewPage)
				{
					return;
				}

				// The old value is passed in before the assignment so the transaction can restore
				// it on undo.
				using (Transaction undoTransaction = PropertyCommand<bool>.CreateTransaction(
					UndoPolicy,
					Strings.RepeatOnNewPageSet,
					this,
					"RepeatOnNewPage",
					this._repeatOnNewPage))
				{
					this._repeatOnNewPage = value;

					this.IsDirty = true;
					// Commit only runs when a transaction was created.
					if (undoTransaction != null)
					{
						undoTransaction.Commit();
					}
				}
			}
		}

		[LDisplayName("TableHeaderFixed"), LDescription("TableHeaderFixedDesc")]
		public bool FixedHeader
		{
			get
			{
				return this._fixedHeader;
			}
			set
			{
				if (value == this._fixedHeader)
				{
					return;
				}

				using (Transaction undoTransaction = PropertyCommand<bool>.CreateTransaction(
						UndoPolicy,
						Strings.TableHeaderFixedChanged,
						this,
						"FixedHeader",
						this._fixedHeader))
				{
					this._fixedHeader = value;

					this.IsDirty = true;
					if (undoTransaction != null)
						undoTransaction.Commit();
				}
			}
		}

		#endregion Properties 

		#region ICloneable implementation

		public override object Clone()
		{
			// Clone the base
			TableHeaderFooter clone = (TableHeaderFooter)base.Clone();
			// Registers delegates that capture the clone itself, so they read and write the
			// clone's fields rather than the source's.
			clone.RegisterXmlSerializableMembers();
			return clone;
		}
		#endregion


		private void RegisterXmlSerializableMembers()
		{
			RegisterXmlSerializableMember(new XmlSerializableMemberDescriptor<bool>("RepeatOnNewPage",
			delegate
			{
				return this._repeatOnNewPage;
			}, delegate (XmlReader reader)
			{
				// Writes the field directly, bypassing the setter, so loading creates no undo
				// entry and does not mark the section dirty.
				this._repeatOnNewPage = XmlDeserializationUtils.DeserializeBoolMember(reader);
			}));

			RegisterXmlSerializableMember(new XmlSerializableMemberDescriptor<bool>("FixedHeader",
				delegate
				{
					return this._fixedHeader;
				},
				delegate(XmlReader reader)
				{
					this._fixedHeader = XmlDeserializationUtils.DeserializeBoolMember(reader);
				}));
		}
	}
}
