/*
 * Models a text box report item: an expression Value plus layout and data-output settings. Each
 * property setter skips equal values, wraps the change in an undo transaction and sets IsDirty.
 * Only a change to Value raises ValueChanged, which a presenter uses to keep its view in step.
 * Members are registered for XML serialization under their XML names, and Clone deep-copies the
 * toggle descriptor, registers fresh delegates and detaches event subscribers.
 */
using System.ComponentModel;
using System.Drawing.Design;
using Ralvatix.Reporting.Core.DesignerModel.ReportItemsTypeDescriptors;
using Ralvatix.Reporting.Core.DesignerModel.Utils;
using Ralvatix.Reporting.Core.DesignerModel.XmlSerialization;
using Ralvatix.Reporting.Core.Resources;
using Ralvatix.Tools.UndoServices;

namespace Ralvatix.Reporting.Core.DesignerModel
{
	[TypeDescriptionProvider(typeof(TextReportItemTypeDescriptionProvider))]
	public sealed class TextReportItem : ActiveReportItem, IDataElementProvider
	{
		/// <summary>
		/// Raised only from the Value setter, with the property name "Value"; other properties and
		/// deserialization do not raise it.
		/// </summary>
		public event PropertyChangedEventHandler ValueChanged;
		void OnValueChanged()
		{
			// Copying the delegate to a local means a handler removed between the null check and
			// the call cannot cause a null invocation.
			var ev = this.ValueChanged;
			if (ev != null)
			{
				ev(this, new PropertyChangedEventArgs("Value"));
			}
		}

		#region dependency properties

		private string _Value;
		[Browsable(true)]
		[LCategory("Data")]
		[LDisplayName("Value")]
		[LDescription("ValueDesc")]
		[Editor(typeof(ExpressionTypeEditor), typeof(UITypeEditor))]
		public string Value
		{
			get { return _Value; }
			set
			{
				if (Equals(_Value, value))
					return;
				// The order inside the transaction is assign, mark dirty, notify, then commit, so
				// ValueChanged handlers already see the new value before the undo entry is
				// committed.
				using (var t = this.CreatePropertyChangeUndoTransaction(Strings.ValueSet, "Value", _Value))
				{
					_Value = value;
					IsDirty = true;
					OnValueChanged();

					if (t != null)
						t.Commit();
				}
			}
		}

		#endregion

		#region Constructor
		public TextReportItem()
		{
			// Clone and the ToggleImage reader both work on an existing toggle descriptor, so one
			// is created here. New items start 1 inch wide and 0.25 inch high, at the origin.
			_InitialToggleState = new ToggleImageDescriptor(false);
			Size = new Size(new Dimension(1, DimensionUnit.Inch), new Dimension(0.25, DimensionUnit.Inch));
			Location = new Size(new Dimension(0), new Dimension(0));
			RegisterXmlSerializableMembers();
		}
		#endregion

		#region new dependency properties
		internal const string ClassName = "Textbox";
		public override string ReportItemClassName
		{ get { return ClassName; }}

		/// <summary>
		/// CanGrow and the properties below follow the Value pattern but do not raise ValueChanged.
		/// An equal value returns early; otherwise the old value goes to
		/// PropertyCommand.CreateTransaction, the field and IsDirty change, and the transaction is
		/// committed only when one was created.
		/// </summary>
		bool _CanGrow;
		[Browsable(true)]
		[LCategory("Layout")]
		[LDisplayName("CanGrow")]
		[LDescription("CanGrowDesc")]
		public bool CanGrow
		{
			get { return _CanGrow; }
			set
			{
				if (Equals(_CanGrow, value))
					return;

				using (var t = PropertyCommand<bool>.CreateTransaction(UndoPolicy, Strings.CanGrowSet, this, "CanGrow", _CanGrow))
				{
					_CanGrow = value;
					IsDirty = true;

					if (t != null)
						t.Commit();
				}
			}
		}

		bool _CanShrink;
		[Browsable(true)]
		[LCategory("Layout")]
		[LDisplayName("CanShrink")]
		[LDescription("CanShrinkDesc")]
		public bool CanShrink
		{
			get { return _CanShrink; }
			set
			{
				if (Equals(_CanShrink, value))
					return;

				using (var t = PropertyCommand<bool>.CreateTransaction(UndoPolicy, Strings.CanShrinkSet, this, "CanShrink", _CanShrink))
				{
					_CanShrink = value;
					IsDirty = true;

					if (t != null)
						t.Commit();
				}
			}
		}

		string _DataElementName;
		/// <summary>
		/// Hidden from the property grid, as are DataElementOutput, DataElementStyle and
		/// InitialToggleState, though these are still registered for XML serialization.
		/// </summary>
		[Browsable(false)]
		[LCategory("Data")]
		[LDisplayName("DataElementName")]
		[LDescription("DataElementNameDesc")]
		public string DataElementName
		{
			get { return _DataElementName; }
			set
			{
				if (Equals(_DataElementName, value))
					return;

				using (var t = PropertyCommand<string>.CreateTransaction(UndoPolicy, Strings.DataElementNameSet, this, "DataElementName", _DataElementName))
				{
					_DataElementName = value;
					IsDirty = true;

					if (t != null)
						t.Commit();
				}
			}
		}

		DataElementOutput _DataElementOutput;
		[Browsable(false)]
		[LCategory("Data")]
		[LDisplayName("DataElementOutput")]
		[LDescription("DataElementOutputDesc")]
		public DataElementOutput DataElementOutput
		{
			get { return _DataElementOutput; }
			set
			{
				if (Equals(_DataElementOutput, value))
					return;

				using (var t = PropertyCommand<DataElementOutput>.CreateTransaction(UndoPolicy, Strings.DataElementOutputSet, this, "DataElementOutput", _DataElementOutput))
				{
					_DataElementOutput = value;
					IsDirty = true;

					if (t != null)
						t.Commit();
				}
			}
		}

		DataElementStyle _DataElementStyle;
		[Browsable(false)]
		[LCategory("Data")]
		[LDisplayName("DataElementStyle")]
		[LDescription("DataElementStyleDesc")]
		public DataElementStyle DataElementStyle
		{
			get { return _DataElementStyle; }
			set
			{
				if (Equals(_DataElementStyle, value))
					return;

				using (var t = PropertyCommand<DataElementStyle>.CreateTransaction(UndoPolicy, Strings.DataElementStyleSet, this, "DataElementStyle", _DataElementStyle))
				{
					_DataElementStyle = value;
					IsDirty = true;

					if (t != null)
						t.Commit();
				}
			}
		}

		/// <summary>
		/// The type converter offers, as an exclusive list, the data source names from the owning
		/// data region's service provider. When the owner is not a data region it falls back to the
		/// StringConverter default.
		/// </summary>
		string _HideDuplicates;
		[Browsable(true)]
		[LCategory("Layout")]
		[LDisplayName("HideDuplicates")]
		[LDescription("HideDuplicatesDesc")]
		[TypeConverter(typeof(HideDuplicatesDataSetNameConverter))]
		public string HideDuplicates
		{
			get { return _HideDuplicates; }
			set
			{
				if (Equals(_HideDuplicates, value))
					return;
				using (var t = PropertyCommand<string>.CreateTransaction(UndoPolicy, Strings.HideDuplicatesSet, this, "HideDuplicates", _HideDuplicates))
				{
					_HideDuplicates = value;
					IsDirty = true;

					if (t != null)
						t.Commit();
				}
			}
		}

		private ToggleImageDescriptor _InitialToggleState;
		[Browsable(false)]
		[LCategory("Misc")]
		[LDisplayName("InitialToggleState")]
		[LDescription("InitialToggleStateDesc")]
		public ToggleImageDescriptor InitialToggleState
		{
			get { return _InitialToggleState; }
			set
			{
				if (Equals(_InitialToggleState, value))
					return;

				using (var t = PropertyCommand<ToggleImageDescriptor>.CreateTransaction(UndoPolicy, Strings.InitialToggleStateSet, this, "InitialToggleState", _InitialToggleState))
				{
					_InitialToggleState = value;
					IsDirty = true;
					if (t != null)
						t.Commit();
				}
			}
		}

		public override object Clone()
		{
			var clone = (TextReportItem)base.Clone();
			// Deep copy, so changing the clone's toggle state leaves the original's untouched.
			clone._InitialToggleState = (ToggleImageDescriptor)_InitialToggleState.Clone();
			clone.RegisterXmlSerializableMembers();
			// Subscribers of the original, such as its presenter, are dropped so they are not
			// called when the clone's Value changes.
			clone.ValueChanged = null;
			return clone;
		}

		private void RegisterXmlSerializableMembers()
		{
			// Each reader assigns the field directly rather than through the property, so loading
			// records no undo step, leaves IsDirty unchanged and raises no ValueChanged.
			RegisterXmlSerializableMember(new PersistentXmlSerializableMemberDescriptor<string>(
				"Value",
				delegate { return _Value; },
				reader => _Value = XmlDeserializationUtils.DeserializeStringMember(reader)
																								  ));

			RegisterXmlSerializableMember(new XmlSerializableMemberDescriptor<string>(
				"DataElementName",
				delegate { return _DataElementName; },
				reader => _DataElementName = XmlDeserializationUtils.DeserializeStringMember(reader)
																								   ));

			RegisterXmlSerializableMember(new EnumXmlSerializableMemberDescriptor<DataElementOutput>(
				"DataElementOutput",
				delegate { return _DataElementOutput; },
				reader => _DataElementOutput = XmlDeserializationUtils.DeserializeEnumMember<DataElementOutput>(reader)
																										  ));

			RegisterXmlSerializableMember(new XmlSerializableMemberDescriptor<string>(
				"HideDuplicates",
				delegate { return _HideDuplicates; },
				reader => _HideDuplicates = XmlDeserializationUtils.DeserializeStringMember(reader)
																								   ));

			RegisterXmlSerializableMember(new XmlSerializableMemberDescriptor<bool>(
				"CanGrow",
				delegate { return _CanGrow; },
				reader => _CanGrow = XmlDeserializationUtils.DeserializeBoolMember(reader)
					));

			RegisterXmlSerializableMember(new XmlSerializableMemberDescriptor<bool>(
				"CanShrink",
				delegate { return _CanShrink; },
				reader => _CanShrink = XmlDeserializationUtils.DeserializeBoolMember(reader)
	));

			// Written under the XML name ToggleImage only when the descriptor exists and
			// IsOverridden is true. Reading fills the existing descriptor in place instead of
			// replacing the field.
			RegisterXmlSerializableMember(new ConditionalXmlSerializableMemberDescriptor<ToggleImageDescriptor>(
				"ToggleImage",
				delegate { return _InitialToggleState; },
				reader => XmlDeserializationUtils.ReadXmlSerializableMember(reader, _InitialToggleState),
				value => value != null && value.IsOverridden //serialize only if overridden
																									   ));

			RegisterXmlSerializableMember(new XmlSerializableMemberDescriptor<DataElementStyle>(
				"DataElementStyle",
				delegate { return _DataElementStyle; },
				reader => _DataElementStyle = XmlDeserializationUtils.DeserializeEnumMember<DataElementStyle>(reader)
																										  ));
		}
		#endregion
	}
}
