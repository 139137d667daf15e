using System.ComponentModel;
using System.Xml.Serialization;
using Ralvatix.Reporting.Core.DesignerModel.ReportItemsTypeDescriptors;
using Ralvatix.Reporting.Core.DesignerModel.Utils;
using Ralvatix.Reporting.Core.DesignerModel.XmlSerialization;
using Ralvatix.Reporting.Core.Resources;
using Ralvatix.Tools.UndoServices;
using Ralvatix.Tools.Utilities;

namespace Ralvatix.Reporting.Core.DesignerModel
{
	/// <summary>
	/// Defines the behavior of the report item, representing an Image with metadata.
	/// </summary>
	[TypeDescriptionProvider(typeof(ImageReportItemTypeDescriptionProvider))]
	public sealed class ImageReportItem : ActiveReportItem
	{
		/// <summary>
		/// The Sizing property changed event.
		/// </summary>
		public event PropertyChangedEventHandler SizingChanged;

		private void OnSizingChanged()
		{
			// Copying the delegate to a local first means a handler removed between the null check
			// and the call cannot cause a null invocation. The other raisers follow the same
			// pattern.
			var handle = SizingChanged;
			if (handle != null)
			{
				handle(this, new PropertyChangedEventArgs("Sizing"));
			}
		}

		/// <summary>
		/// The Value property changed event.
		/// </summary>
		public event PropertyChangedEventHandler ValueChanged;

		private void OnValueChanged()
		{
			var handle = ValueChanged;
			if (handle != null)
			{
				handle(this, new PropertyChangedEventArgs("Value"));
			}
		}

		/// <summary>
		/// The Source property changed event.
		/// </summary>
		public event PropertyChangedEventHandler SourceChanged;

		private void OnSourceChanged()
		{
			var handle = SourceChanged;
			if (handle != null)
			{
				handle(this, new PropertyChangedEventArgs("Source"));
			}
		}

		/// <summary>
		/// Gets or sets the report item sizing.
		/// </summary>
		/// <value>The sizing.</value>
		[LCategory("Layout")]
		[LDisplayName("ImageReportItemSizing")]
		[LDescription("ImageReportItemSizingDesc")]
		public ImageSizingMode Sizing
		{
			get
			{
				return _Sizing;
			}
			set
			{
				// Assigning the current value is a no-op: it adds no undo entry, sets no dirty
				// flag and raises no event.
				if (Equals(_Sizing, value))
				{
					return;
				}

				// The old value is captured before the field changes so undo can restore it. A
				// null transaction still lets the change apply, just without Commit.
				using (Transaction tr = CreatePropertyChangeUndoTransaction(Resources.Strings.SizingSet,
					"Sizing", _Sizing))
				{
					_Sizing = value;

					IsDirty = true;

					// The event fires while the transaction is still open, before Commit.
					OnSizingChanged();

					if (tr != null)
					{
						tr.Commit();
					}
				}
			}
		}

		/// <summary>
		/// Gets or sets the report item image value.
		/// </summary>
		/// <value>The image value.</value>
		[LCategory("Data")]
		[LDisplayName("ImageValue")]
		[LDescription("ImageValueDesc")]
		[TypeConverter(typeof(ImageSourceConverter))]
		[Editor(typeof(ReportImageTypeEditor), typeof(System.Drawing.Design.UITypeEditor))]
		public string Value
		{
			get
			{
				return _Value;
			}
			set
			{
				if (Equals(_Value, value))
				{
					return;
				}

				using (Transaction tr = CreatePropertyChangeUndoTransaction(Resources.Strings.ValueSet, "Value", _Value))
				{
					_Value = value;

					IsDirty = true;

					OnValueChanged();

					if (tr != null)
					{
						tr.Commit();
					}
				}
			}
		}

		/// <summary>
		/// Gets or sets the report item image source.
		/// </summary>
		/// <value>The report item image source.</value>
		[LCategory("Data")]
		[LDisplayName("ImageReportItemSource")]
		[LDescription("ImageReportItemSourceDesc")]
		public ImageSource Source
		{
			get
			{
				return _Source;
			}
			set
			{
				if (Equals(_Source, value))
				{
					return;
				}

				using (Transaction tr = CreatePropertyChangeUndoTransaction(Resources.Strings.SourceSet, "Source", _Source))
				{
					_Source = value;

					IsDirty = true;

					OnSourceChanged();

					if (tr != null)
					{
						tr.Commit();
					}
				}
			}
		}

		private ImageSizingMode _Sizing;
		private string _Value;
		private ImageSource _Source;


		internal const string ClassName = "Image";

		private ImageType _imageType;


		/// <summary>
		/// Initializes a new instance of the <see cref="T:ImageReportItem"/> class.
		/// </summary>
		public ImageReportItem()
		{
			// Default size
			Width = new Dimension(2.0, DimensionUnit.Inch);
			Height = new Dimension(1.0, DimensionUnit.Inch);

			Top = ReportLayoutConstants.ZeroDimension;
			Left = ReportLayoutConstants.ZeroDimension;

			//! Register ReportItem-specific properties, 
			//! Note, that that the properties, that should not be stored in the file should not be regitered!
			RegisterXmlSerializableMembers();
		}


		/// <summary>
		/// Gets the name of the class that represents the report item.
		/// </summary>
		/// <returns>
		/// Name of the class.
		/// </returns>
		public override string ReportItemClassName
		{
			get
			{
				return ClassName;
			}
		}


		/// <summary>
		/// Gets or sets the report item image type.
		/// </summary>
		/// <value>The report item image type.</value>
		[LCategory("Data")]
		[LDisplayName("ImageReportItemMIMEType")]
		[LDescription("ImageReportItemMIMETypeDesc")]
		public ImageType MIMEType
		{
			get
			{
				return this._imageType;
			}
			set
			{
				if (Equals(_imageType, value))
				{
					return;
				}

				// MIMEType goes through PropertyCommand directly rather than the virtual
				// CreatePropertyChangeUndoTransaction, so overrides of that method do not apply
				// here. This property raises no change event.
				using (
					Transaction tr = PropertyCommand<ImageType>.CreateTransaction(UndoPolicy,
						Resources.Strings.MIMETypeSet, this, "MIMEType", _imageType))
				{

					_imageType = value;
					IsDirty = true;

					if (tr != null)
					{
						tr.Commit();
					}
				}
			}
		}

		public override object Clone()
		{
			// First of all, call the base class method
			ImageReportItem newItem = (ImageReportItem)base.Clone();

			// Do not forget to undo the field, that we copied "as is".
			newItem.SizingChanged = null;
			newItem.ValueChanged = null;
			newItem.SourceChanged = null;

			// The base clone gets an empty descriptor map, and the descriptors hold delegates
			// bound to this instance's fields. Registering again binds them to the clone, so it
			// saves and loads its own values.
			newItem.RegisterXmlSerializableMembers();

			return newItem;
		}


		/// <summary>
		/// Each name must be unique per instance, and registering one twice throws. Loading writes
		/// the fields directly, so it records no undo, sets no dirty flag and raises no change
		/// events.
		/// </summary>
		private void RegisterXmlSerializableMembers()
		{
			RegisterXmlSerializableMember(
				new PersistentEnumXmlSerializableMemberDescriptor<ImageSource>("Source", delegate
					{
						return _Source;
					}, delegate(System.Xml.XmlReader reader)
					{
						_Source = XmlDeserializationUtils.DeserializeEnumMember<ImageSource>(reader);
					}));
			// The write condition looks at Source, not at the MIMEType value passed in. It holds
			// only when Source is Database.
			RegisterXmlSerializableMember(new ConditionalXmlSerializableMemberDescriptor<string>("MIMEType", delegate
				{
					return ImageTypeConverter.ImageTypeToString(_imageType);
				}, delegate(System.Xml.XmlReader reader)
				{
					_imageType =
						ImageTypeConverter.ParseImageType(
							XmlDeserializationUtils.DeserializeStringMember(reader));
				}, value => _Source == ImageSource.Database));
			RegisterXmlSerializableMember(new PersistentXmlSerializableMemberDescriptor<string>("Value", delegate
				{
					return _Value;
				}, delegate(System.Xml.XmlReader reader)
				{
					_Value = XmlDeserializationUtils.DeserializeStringMember(reader);
				}));
			RegisterXmlSerializableMember(new EnumXmlSerializableMemberDescriptor<ImageSizingMode>("Sizing", delegate
				{
					return _Sizing;
				}, delegate(System.Xml.XmlReader reader)
				{
					_Sizing = XmlDeserializationUtils.DeserializeEnumMember<ImageSizingMode>(reader);
				}));
		}

	}
}
