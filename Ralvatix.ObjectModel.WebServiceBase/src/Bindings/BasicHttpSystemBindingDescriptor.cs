/*
 * Keeps an editable copy of the settings of a WCF BasicHttpBinding and turns it back into a live
 * binding on request. The main constructor imports the settings through FromSystemImpl, and
 * ToSystem, UnWrap and UnWrapCustom export them again. Each setter goes through the undo helper.
 * State can be saved through the standard ISerializable path or through a custom stream that
 * starts with a version tag. The reader-quota and security wrappers are owned child objects: their
 * change events are relayed as this descriptor's own, and their dirty flags roll up into IsDirty.
 * DoAfterCreate wires them and must run after every way of building an instance.
 */
using System;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.Runtime.Serialization;
using System.Security.Permissions;
using Ralvatix.Tools.Base;
using Ralvatix.Tools.CustomSerialize;
using Ralvatix.Tools.TypeConverters;
using Ralvatix.Tools.PropertyGridCustomize;
using Ralvatix.Tools.Utilities;
using Ralvatix.Tools.UndoServices;
using Ralvatix.Tools;
using Ralvatix.ObjectModel.WebServiceBase.Resources;
using Ralvatix.ObjectModel.WebServiceBase.Bindings.Security;
using System.Runtime.InteropServices;
using System.ComponentModel;

namespace Ralvatix.ObjectModel.WebServiceBase.Bindings
{
	/// <summary>
	/// Binding enables wcf to communicate with a Basic Profile 1.1 conformant
	/// Web Service endpoint, as defined by the WS-I. If you need to
	/// configure your own bindings while hosting or
	/// using a service reference, you can use values from the BasicHttpBindings class.
	/// </summary>
	/// <example>
	/// To use the BasicHttpBinding class to construct a will
	/// communicate with the NetTcpService declared in http://localhost/NetTcpService endpoint, consider the
	/// following code:
	/// 
	/// <code>
	/// System.ServiceModel.BasicHttpBinding binding1 = new System.ServiceModel.BasicHttpBinding();
	/// System.ServiceModel.ChannelFactory&lt;IService&gt; factory = new System.ServiceModel.ChannelFactory&lt;IService&gt;(binding1);
	/// IService serviceProxy1 = factory.CreateChannel(new EndpointAddress("http://localhost/NetTcpService"));
	/// serviceProxy1.Service();
	/// </code>
	/// 
	/// </example>
	/// <version>1</version>
	[Serializable]
	[Guid("AB77F193-9DD9-4f23-838C-CE799F1D38CD")]
	[TypeConverter(typeof(ExpandablePropertiesConverter))]
	public class BasicHttpSystemBindingDescriptor : SystemBindingDescriptor
	{
		/// <summary>
		/// Written ahead of this class's fields by Serialize and checked by DeserializeImpl; change
		/// it whenever the custom stream layout changes.
		/// </summary>
		private const Int32 Version = 1;

		private EnvelopeVersionWrapper m_EnvelopeVersion = EnvelopeVersionWrapper.Soap11;
		private HostNameComparisonModeEnumWrapper m_HostNameComparisonMode = HostNameComparisonModeEnumWrapper.StrongWildcard;
		private WSMessageEncodingEnumWrapper m_MessageEncoding = WSMessageEncodingEnumWrapper.Text;
		/// <summary>
		/// UTF-8's code page is 65001, which matches the DefaultValue(65001) on TextCodePage, so a
		/// new descriptor shows this field as unmodified.
		/// </summary>
		private Int32 m_TextCodePage = System.Text.Encoding.UTF8.CodePage;
		private TransferModeEnumWrapper m_TransferMode = TransferModeEnumWrapper.Buffered;
		private Boolean m_AllowCookies = false;
		/// <summary>
		/// An empty string means no explicit proxy; ToSystem turns it into a null ProxyAddress on
		/// the binding.
		/// </summary>
		private String m_ProxyAddress = "";
		private Boolean m_BypassProxyOnLocal = false;
		private Boolean m_UseDefaultWebProxy = true;
		/// <summary>
		/// These size defaults match the DefaultValue attributes on their properties (524288L,
		/// 65536 and 65536L), so they count as unchanged.
		/// </summary>
		private Int64 m_MaxBufferPoolSize = 524288;
		private Int32 m_MaxBufferSize = 65536;
		private Int64 m_MaxReceivedMessageSize = 65536;
		/// <summary>
		/// Created in the constructors and replaced on deserialization and cloning; every new
		/// instance needs its owner and event wiring redone through DoAfterCreate.
		/// </summary>
		private XmlDictionaryReaderQuotasWrapper m_ReaderQuotas;
		private BasicHttpSecurityWrapper m_Security;

		#region Public Constructors
		/// <summary>
		/// Passes a null name and a null native name down the constructor chain.
		/// </summary>
		public BasicHttpSystemBindingDescriptor(BasicHttpBinding systembinding, IModelItemOwner owner)
			: this(systembinding, owner, null)
		{
		}

		public BasicHttpSystemBindingDescriptor(
			BasicHttpBinding systembinding,
			IModelItemOwner owner,
			String name
		) : this(systembinding, owner, name, null)
		{
		}

		/// <summary>
		/// The order matters: the wrappers must exist before FromSystemImpl, because it imports
		/// into them in place, and DoAfterCreate can only wire them once they hold their final
		/// objects.
		/// </summary>
		public BasicHttpSystemBindingDescriptor(
			BasicHttpBinding systembinding,
			IModelItemOwner owner,
			String name,
			String nativename
		)
			: base(owner, name, nativename)
		{
			// Done first so that no field is set from a missing binding.
			Constraints.CheckNotNull(systembinding, "BasicHttpBinding");

			m_MessageVersion = MessageVersionWrapper.Soap11;

			m_ReaderQuotas = new XmlDictionaryReaderQuotasWrapper(this);
			m_Security = new BasicHttpSecurityWrapper(this);


			// Calls the private import rather than the virtual FromSystem, so no override of
			// FromSystem runs before construction finishes.
			FromSystemImpl(systembinding);
			DoAfterCreate();
		}

		/// <summary>
		/// Called by the main constructor, by OnDeserialization and by CloneCore. Each call adds
		/// another subscription, so it must run only once per wrapper instance.
		/// </summary>
		private void DoAfterCreate()
		{
			// Resets the back-reference so that a wrapper that came from a stream or from Clone
			// points at this descriptor.
			m_ReaderQuotas.Owner = this;
			m_Security.Owner = this;

			m_ReaderQuotas.PropertyChanged += new PropertyChangedEventHandler(Params_PropertyChanged);
			m_Security.PropertyChanged += new PropertyChangedEventHandler(Params_PropertyChanged);
		}

		/// <summary>
		/// Removal matches the handlers added in DoAfterCreate because delegates compare equal by
		/// target and method, even when they are new instances.
		/// </summary>
		public override void Dispose()
		{
			m_ReaderQuotas.PropertyChanged -= new PropertyChangedEventHandler(Params_PropertyChanged);
			m_Security.PropertyChanged -= new PropertyChangedEventHandler(Params_PropertyChanged);

			base.Dispose();
		}

		#endregion

		#region ISerializable Members
		/// <summary>
		/// Reads the same keys that GetObjectData writes. The wrappers come straight from the
		/// stream, so their owner and event wiring are left to OnDeserialization.
		/// </summary>
		public BasicHttpSystemBindingDescriptor(SerializationInfo info, StreamingContext context)
			: base(info, context)
		{
			m_EnvelopeVersion = SerializationUtilities.GetValue<EnvelopeVersionWrapper>(info, "EnvelopeVersion_Value");
			m_HostNameComparisonMode = SerializationUtilities.GetValue<HostNameComparisonModeEnumWrapper>(info, "HostNameComparisonMode_Value");
			m_MessageEncoding = SerializationUtilities.GetValue<WSMessageEncodingEnumWrapper>(info, "MessageEncoding_Value");
			m_TextCodePage = info.GetInt32("TextCodePage_Value");
			m_TransferMode = SerializationUtilities.GetValue<TransferModeEnumWrapper>(info, "TransferMode_Value");
			m_AllowCookies = info.GetBoolean("AllowCookies_Value");
			m_ProxyAddress = info.GetString("ProxyAddress_Value");
			m_BypassProxyOnLocal = info.GetBoolean("BypassProxyOnLocal_Value");
			m_UseDefaultWebProxy = info.GetBoolean("UseDefaultWebProxy_Value");
			m_MaxBufferPoolSize = info.GetInt64("MaxBufferPoolSize_Value");
			m_MaxBufferSize = info.GetInt32("MaxBufferSize_Value");
			m_MaxReceivedMessageSize = info.GetInt64("MaxReceivedMessageSize_Value");
			m_ReaderQuotas = SerializationUtilities.GetValue<XmlDictionaryReaderQuotasWrapper>(info, "ReaderQuotas_Value");
			m_Security = SerializationUtilities.GetValue<BasicHttpSecurityWrapper>(info, "Security_Value");
		}

		/// <summary>
		/// Populates a <see cref="T:System.Runtime.Serialization.SerializationInfo"/> with the data needed to serialize the target object.
		/// </summary>
		/// <param name="info">The <see cref="T:System.Runtime.Serialization.SerializationInfo"/> to populate with data.</param>
		/// <param name="context">The destination (see <see cref="T:System.Runtime.Serialization.StreamingContext"/>) for this serialization.</param>
		/// <exception cref="T:System.Security.SecurityException">The caller does not have the required permission. </exception>
		[SecurityPermission(SecurityAction.Demand, SerializationFormatter = true)]
		public override void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			// The base writes its values first; every key below must match the deserializing
			// constructor exactly.
			base.GetObjectData(info, context);

			SerializationUtilities.AddValue(info, "EnvelopeVersion_Value", m_EnvelopeVersion);
			SerializationUtilities.AddValue(info, "HostNameComparisonMode_Value", m_HostNameComparisonMode);
			SerializationUtilities.AddValue(info, "MessageEncoding_Value", m_MessageEncoding);
			info.AddValue("TextCodePage_Value", m_TextCodePage);
			SerializationUtilities.AddValue(info, "TransferMode_Value", m_TransferMode);
			info.AddValue("AllowCookies_Value", m_AllowCookies);
			info.AddValue("ProxyAddress_Value", m_ProxyAddress);
			info.AddValue("BypassProxyOnLocal_Value", m_BypassProxyOnLocal);
			info.AddValue("UseDefaultWebProxy_Value", m_UseDefaultWebProxy);
			info.AddValue("MaxBufferPoolSize_Value", m_MaxBufferPoolSize);
			info.AddValue("MaxBufferSize_Value", m_MaxBufferSize);
			info.AddValue("MaxReceivedMessageSize_Value", m_MaxReceivedMessageSize);
			SerializationUtilities.AddValue(info, "ReaderQuotas_Value", m_ReaderQuotas);
			SerializationUtilities.AddValue(info, "Security_Value", m_Security);
		}

		#endregion

		#region ICustomSerializable Members
		protected BasicHttpSystemBindingDescriptor(ICustomDeserializer deserializer)
			: base(deserializer)
		{
			// Called from Create. The nested wrappers are read in place, so they are made first;
			// OnDeserialization is then run on the result to wire them up.
			m_ReaderQuotas = new XmlDictionaryReaderQuotasWrapper(this);
			m_Security = new BasicHttpSecurityWrapper(this);
			// Reads the version and all fields into the wrappers just created, without wiring
			// them; Create does the wiring afterwards.
			DeserializeImpl(deserializer);
		}

		/// <summary>
		/// Serialize object to specified writer
		/// </summary>
		/// <param name="serializer">Specified writer</param>
		public override void Serialize(ICustomSerializer serializer)
		{
			// The base part comes first, so the stream reads base data, then Version, then the
			// fields in this fixed order.
			base.Serialize(serializer);

			serializer.Write(Version);

			// Enums are stored as their Int32 values and read back by a cast, so the numbers
			// behind the wrapper enum members must stay stable.
			serializer.Write((Int32) m_EnvelopeVersion);
			serializer.Write((Int32) m_HostNameComparisonMode);
			serializer.Write((Int32) m_MessageEncoding);
			serializer.Write(m_TextCodePage);
			serializer.Write((Int32) m_TransferMode);
			serializer.Write(m_AllowCookies);
			serializer.Write(m_ProxyAddress);
			serializer.Write(m_BypassProxyOnLocal);
			serializer.Write(m_UseDefaultWebProxy);
			serializer.Write(m_MaxBufferPoolSize);
			serializer.Write(m_MaxBufferSize);
			serializer.Write(m_MaxReceivedMessageSize);
			// Written after the scalars; DeserializeImpl reads them back into the existing wrapper
			// instances in the same order.
			CustomSerializerHelper.WriteObject(serializer, m_ReaderQuotas);
			CustomSerializerHelper.WriteObject(serializer, m_Security);
		}

		/// <summary>
		/// Deserialize object from specified deserializer
		/// </summary>
		/// <param name="deserializer">Specified deserializer</param>
		public override void Deserialize(ICustomDeserializer deserializer)
		{
			// The base consumes its share of the stream first, so the next Int32 read is this
			// class's version tag.
			base.Deserialize(deserializer);

			DeserializeImpl(deserializer);
		}

		private void DeserializeImpl(ICustomDeserializer deserializer)
		{
			// The stored version is compared with the current Version before any field is read.
			Constraints.CheckVersion(deserializer.ReadInt32(), Version);

			m_EnvelopeVersion = (EnvelopeVersionWrapper) deserializer.ReadInt32();
			m_HostNameComparisonMode = (HostNameComparisonModeEnumWrapper) deserializer.ReadInt32();
			m_MessageEncoding = (WSMessageEncodingEnumWrapper) deserializer.ReadInt32();
			m_TextCodePage = deserializer.ReadInt32();
			m_TransferMode = (TransferModeEnumWrapper) deserializer.ReadInt32();
			m_AllowCookies = deserializer.ReadBoolean();
			m_ProxyAddress = deserializer.ReadString();
			m_BypassProxyOnLocal = deserializer.ReadBoolean();
			m_UseDefaultWebProxy = deserializer.ReadBoolean();
			m_MaxBufferPoolSize = deserializer.ReadInt64();
			m_MaxBufferSize = deserializer.ReadInt32();
			m_MaxReceivedMessageSize = deserializer.ReadInt64();
			// ReadObject fills the existing wrappers rather than replacing them, so on a live
			// object their owner and subscriptions stay valid.
			CustomSerializerHelper.ReadObject(deserializer, m_ReaderQuotas);
			CustomSerializerHelper.ReadObject(deserializer, m_Security);
		}

		/// <summary>
		/// Static Create method that is used from 
		/// CustomSerializationManager via reflection
		/// </summary>
		/// <param name="deserializer">Specified deserializer</param>
		/// <returns>Object</returns>
		public static Object Create(ICustomDeserializer deserializer)
		{
			// The deserializing constructor reads the data but does not wire the wrappers.
			BasicHttpSystemBindingDescriptor newItem =
				new BasicHttpSystemBindingDescriptor(deserializer);

			// Runs DoAfterCreate through OnDeserialization, which sets the wrappers' owner and
			// subscribes to their changes.
			newItem.OnDeserialization(null);

			return newItem;
		}
		#endregion

		#region IDeserializationCallback Members

		/// <summary>
		/// The base is restored first, then the nested wrappers are attached to this descriptor.
		/// </summary>
		public override void OnDeserialization(Object sender)
		{
			base.OnDeserialization(sender);

			DoAfterCreate();
		}

		#endregion

		#region ICacheableItem Members
		[Browsable(false)]
		public override Boolean IsDirty
		{
			get
			{
				// True when this level or either wrapper has changed. For example, editing only
				// the security settings makes the whole descriptor report dirty.
				return base.IsDirty || m_ReaderQuotas.IsDirty || m_Security.IsDirty;
			}
			set
			{
				// Setting true marks only this level. Setting false also clears both wrappers, so
				// a saved descriptor reports clean all the way down.
				base.IsDirty = value;

				if (!value)
				{
					m_ReaderQuotas.IsDirty = false;
					m_Security.IsDirty = false;
				}
			}
		}
		#endregion

		#region ISystemBindingDescriptor Wrapper Properties

		/// <summary>
		/// Has no setter and is hidden from the grid. It changes only through import,
		/// deserialization or cloning, and ToSystem does not write it to the binding.
		/// </summary>
		[LCategory("General")]
		[LDisplayName("Prop_EnvelopeVersion_Binding")]
		[LDescription("Desc_EnvelopeVersion_Binding")]
		[SortIndex(4)]
		[ReadOnly(true)]
		[DefaultValue(EnvelopeVersionWrapper.Soap11)]
		[Browsable(false)]
		public EnvelopeVersionWrapper EnvelopeVersion
		{
			get
			{
				return m_EnvelopeVersion;
			}
		}

		[LCategory("General")]
		[LDisplayName("Prop_HostNameComparisonMode_Binding")]
		[LDescription("Desc_HostNameComparisonMode_Binding")]
		 [SortIndex(5)]
		[DefaultValue(HostNameComparisonModeEnumWrapper.StrongWildcard)]
		public HostNameComparisonModeEnumWrapper HostNameComparisonMode
		{
			get
			{
				return m_HostNameComparisonMode;
			}
			set
			{
				// Returns early on an equal value, so a no-op assignment leaves no undo entry and
				// raises no change event.
				if (value == m_HostNameComparisonMode) return;

				// The helper gets the property name, a display label, the undo policy, this
				// object, the old and new values, a check callback and an apply callback. The
				// field changes only inside the apply callback.
				UndoRedoHelper.SetUndoProperty(
					nameof(HostNameComparisonMode),
					FormatProperty(
						Strings.BaseName_Binding,
						Strings.Prop_HostNameComparisonMode_Binding),
					UndoPolicy,
					this,
					m_HostNameComparisonMode,
					value,
					delegate()
					{
						// Rejects the change when the descriptor is read-only.
						Constraints.CheckNotIsReadOnly(IsReadOnly);
					},
					delegate(HostNameComparisonModeEnumWrapper newValue)
					{
						// The apply callback is the single place where the field is written and
						// the change is announced.
						m_HostNameComparisonMode = newValue;
						NotifyPropertyChanged(nameof(HostNameComparisonMode));
					});
			}
		}

		[LCategory("General")]
		[LDisplayName("Prop_MessageEncoding_Binding")]
		[LDescription("Desc_MessageEncoding_Binding")]
		[SortIndex(6)]
		[DefaultValue(WSMessageEncodingEnumWrapper.Text)]
		public WSMessageEncodingEnumWrapper MessageEncoding
		{
			get
			{
				return m_MessageEncoding;
			}
			set
			{
				if (value == m_MessageEncoding) return;

				UndoRedoHelper.SetUndoProperty(
					nameof(MessageEncoding),
					FormatProperty(
						Strings.BaseName_Binding,
						Strings.Prop_MessageEncoding_Binding),
					UndoPolicy,
					this,
					m_MessageEncoding,
					value,
					delegate()
					{
						Constraints.CheckNotIsReadOnly(IsReadOnly);
					},
					delegate(WSMessageEncodingEnumWrapper newValue)
					{
						m_MessageEncoding = newValue;
						NotifyPropertyChanged(nameof(MessageEncoding));
					});
			}
		}

		/// <summary>
		/// Stored as an integer code page. ToSystem resolves it with Encoding.GetEncoding, so 65001
		/// becomes UTF-8, and an unknown code page fails during export, not when it is set.
		/// </summary>
		[LCategory("General")]
		[LDisplayName("Prop_TextCodePage_Binding")]
		[LDescription("Desc_TextCodePage_Binding")]
		[SortIndex(7)]
		[DefaultValue(65001)]
		[TypeConverter(typeof(EncodingCodePageConverter))]
		public Int32 TextCodePage
		{
			get
			{
				return m_TextCodePage;
			}
			set
			{
				if (value == m_TextCodePage) return;

				UndoRedoHelper.SetUndoProperty(
					nameof(TextCodePage),
					FormatProperty(
						Strings.BaseName_Binding,
						Strings.Prop_TextCodePage_Binding),
					UndoPolicy,
					this,
					m_TextCodePage,
					value,
					delegate()
					{
						Constraints.CheckNotIsReadOnly(IsReadOnly);
					},
					delegate(Int32 newValue)
					{
						m_TextCodePage = newValue;
						NotifyPropertyChanged(nameof(TextCodePage));
					});
			}
		}

		[LCategory("General")]
		[LDisplayName("Prop_TransferMode_Binding")]
		[LDescription("Desc_TransferMode_Binding")]
		[SortIndex(8)]
		[DefaultValue(TransferModeEnumWrapper.Buffered)]
		public TransferModeEnumWrapper TransferMode
		{
			get
			{
				return m_TransferMode;
			}
			set
			{
				if (value == m_TransferMode) return;

				UndoRedoHelper.SetUndoProperty(
					nameof(TransferMode),
					FormatProperty(
						Strings.BaseName_Binding,
						Strings.Prop_TransferMode_Binding),
					UndoPolicy,
					this,
					m_TransferMode,
					value,
					delegate()
					{
						Constraints.CheckNotIsReadOnly(IsReadOnly);
					},
					delegate(TransferModeEnumWrapper newValue)
					{
						m_TransferMode = newValue;
						NotifyPropertyChanged(nameof(TransferMode));
					});
			}
		}

		[LCategory("General")]
		[LDisplayName("Prop_AllowCookies_Binding")]
		[LDescription("Desc_AllowCookies_Binding")]
		[SortIndex(9)]
		[DefaultValue(false)]
		public Boolean AllowCookies
		{
			get
			{
				return m_AllowCookies;
			}
			set
			{
				if (value == m_AllowCookies) return;

				UndoRedoHelper.SetUndoProperty(
					nameof(AllowCookies),
					FormatProperty(
						Strings.BaseName_Binding,
						Strings.Prop_AllowCookies_Binding),
					UndoPolicy,
					this,
					m_AllowCookies,
					value,
					delegate()
					{
						Constraints.CheckNotIsReadOnly(IsReadOnly);
					},
					delegate(Boolean newValue)
					{
						m_AllowCookies = newValue;
						NotifyPropertyChanged(nameof(AllowCookies));
					});
			}
		}

		/// <summary>
		/// Free text that is checked only during export: a non-empty value must parse as an
		/// absolute Uri in ToSystem, or new Uri throws there.
		/// </summary>
		[LCategory("Proxy")]
		[LDisplayName("Prop_ProxyAddress_Binding")]
		[LDescription("Desc_ProxyAddress_Binding")]
		[SortIndex(10)]
		[DefaultValue("")]
		[TypeConverter(typeof(UriStringConverter))]
		public String ProxyAddress
		{
			get
			{
				return m_ProxyAddress;
			}
			set
			{
				if (value == m_ProxyAddress) return;

				UndoRedoHelper.SetUndoProperty(
					nameof(ProxyAddress),
					FormatProperty(
						Strings.BaseName_Binding,
						Strings.Prop_ProxyAddress_Binding),
					UndoPolicy,
					this,
					m_ProxyAddress,
					value,
					delegate()
					{
						Constraints.CheckNotIsReadOnly(IsReadOnly);
					},
					delegate(String newValue)
					{
						m_ProxyAddress = newValue;
						NotifyPropertyChanged(nameof(ProxyAddress));
					});
			}
		}

		[LCategory("Proxy")]
		[LDisplayName("Prop_BypassProxyOnLocal_Binding")]
		[LDescription("Desc_BypassProxyOnLocal_Binding")]
		[SortIndex(11)]
		[DefaultValue(false)]
		public Boolean BypassProxyOnLocal
		{
			get
			{
				return m_BypassProxyOnLocal;
			}
			set
			{
				if (value == m_BypassProxyOnLocal) return;

				UndoRedoHelper.SetUndoProperty(
					nameof(BypassProxyOnLocal),
					FormatProperty(
						Strings.BaseName_Binding,
						Strings.Prop_BypassProxyOnLocal_Binding),
					UndoPolicy,
					this,
					m_BypassProxyOnLocal,
					value,
					delegate()
					{
						Constraints.CheckNotIsReadOnly(IsReadOnly);
					},
					delegate(Boolean newValue)
					{
						m_BypassProxyOnLocal = newValue;
						NotifyPropertyChanged(nameof(BypassProxyOnLocal));
					});
			}
		}

		/// <summary>
		/// Applied to the binding only while ProxyAddress is empty; otherwise ToSystem forces it to
		/// false.
		/// </summary>
		[LCategory("Proxy")]
		[LDisplayName("Prop_UseDefaultWebProxy_Binding")]
		[LDescription("Desc_UseDefaultWebProxy_Binding")]
		[SortIndex(12)]
		[DefaultValue(true)]
		public Boolean UseDefaultWebProxy
		{
			get
			{
				return m_UseDefaultWebProxy;
			}
			set
			{
				if (value == m_UseDefaultWebProxy) return;

				UndoRedoHelper.SetUndoProperty(
					nameof(UseDefaultWebProxy),
					FormatProperty(
						Strings.BaseName_Binding,
						Strings.Prop_UseDefaultWebProxy_Binding),
					UndoPolicy,
					this,
					m_UseDefaultWebProxy,
					value,
					delegate()
					{
						Constraints.CheckNotIsReadOnly(IsReadOnly);
					},
					delegate(Boolean newValue)
					{
						m_UseDefaultWebProxy = newValue;
						NotifyPropertyChanged(nameof(UseDefaultWebProxy));
					});
			}
		}

		/// <summary>
		/// No range is checked in this class; the BasicHttpBinding setters apply their own limits
		/// when ToSystem copies the value.
		/// </summary>
		[LCategory("General")]
		[LDisplayName("Prop_MaxBufferPoolSize_Binding")]
		[LDescription("Desc_MaxBufferPoolSize_Binding")]
		[SortIndex(13)]
		[DefaultValue(524288L)]
		public Int64 MaxBufferPoolSize
		{
			get
			{
				return m_MaxBufferPoolSize;
			}
			set
			{
				if (value == m_MaxBufferPoolSize) return;

				UndoRedoHelper.SetUndoProperty(
					nameof(MaxBufferPoolSize),
					FormatProperty(
						Strings.BaseName_Binding,
						Strings.Prop_MaxBufferPoolSize_Binding),
					UndoPolicy,
					this,
					m_MaxBufferPoolSize,
					value,
					delegate()
					{
						Constraints.CheckNotIsReadOnly(IsReadOnly);
					},
					delegate(Int64 newValue)
					{
						m_MaxBufferPoolSize = newValue;
						NotifyPropertyChanged(nameof(MaxBufferPoolSize));
					});
			}
		}

		[LCategory("General")]
		[LDisplayName("Prop_MaxBufferSize_Binding")]
		[LDescription("Desc_MaxBufferSize_Binding")]
		[SortIndex(14)]
		[DefaultValue(65536)]
		public Int32 MaxBufferSize
		{
			get
			{
				return m_MaxBufferSize;
			}
			set
			{
				if (value == m_MaxBufferSize) return;

				UndoRedoHelper.SetUndoProperty(
					nameof(MaxBufferSize),
					FormatProperty(
						Strings.BaseName_Binding,
						Strings.Prop_MaxBufferSize_Binding),
					UndoPolicy,
					this,
					m_MaxBufferSize,
					value,
					delegate()
					{
						Constraints.CheckNotIsReadOnly(IsReadOnly);
					},
					delegate(Int32 newValue)
					{
						m_MaxBufferSize = newValue;
						NotifyPropertyChanged(nameof(MaxBufferSize));
					});
			}
		}

		[LCategory("General")]
		[LDisplayName("Prop_MaxReceivedMessageSize_Binding")]
		[LDescription("Desc_MaxReceivedMessageSize_Binding")]
		[SortIndex(15)]
		[DefaultValue(65536L)]
		public Int64 MaxReceivedMessageSize
		{
			get
			{
				return m_MaxReceivedMessageSize;
			}
			set
			{
				if (value == m_MaxReceivedMessageSize) return;

				UndoRedoHelper.SetUndoProperty(
					nameof(MaxReceivedMessageSize),
					FormatProperty(
						Strings.BaseName_Binding,
						Strings.Prop_MaxReceivedMessageSize_Binding),
					UndoPolicy,
					this,
					m_MaxReceivedMessageSize,
					value,
					delegate()
					{
						Constraints.CheckNotIsReadOnly(IsReadOnly);
					},
					delegate(Int64 newValue)
					{
						m_MaxReceivedMessageSize = newValue;
						NotifyPropertyChanged(nameof(MaxReceivedMessageSize));
					});
			}
		}

		/// <summary>
		/// Has no setter; callers edit the wrapper object itself, and its PropertyChanged is
		/// relayed as a ReaderQuotas change on this descriptor.
		/// </summary>
		[LCategory("General")]
		[LDisplayName("Prop_ReaderQuotas_Binding")]
		[LDescription("Desc_ReaderQuotas_Binding")]
		[SortIndex(16)]
		public XmlDictionaryReaderQuotasWrapper ReaderQuotas
		{
			get
			{
				return m_ReaderQuotas;
			}
		}

		/// <summary>
		/// Like ReaderQuotas, it is read-only as a reference, and its own changes are relayed as a
		/// Security change.
		/// </summary>
		[LCategory("General")]
		[LDisplayName("Prop_Security_Binding")]
		[LDescription("Desc_Security_Binding")]
		[SortIndex(17)]
		public BasicHttpSecurityWrapper Security
		{
			get
			{
				return m_Security;
			}
		}

		#endregion

		#region IObjectWithDirectPropertyReadOnly Members
		/// <summary>
		/// EnvelopeVersion is always reported read-only; every other name, including null or empty,
		/// goes to the base.
		/// </summary>
		public override Boolean GetPropertyReadOnlyState(String propertyName)
		{
			if (!String.IsNullOrEmpty(propertyName))
			{
				if (propertyName == "EnvelopeVersion")
				{
					return true;

				}

			}

			return base.GetPropertyReadOnlyState(propertyName);
		}
		#endregion

		#region IClonedable Members
		/// <summary>
		/// Shared by Clone and FullClone after the base has made the copy. It copies the scalar
		/// fields, gives the copy its own wrappers, wires them to the copy and marks the copy
		/// changed.
		/// </summary>
		private void CloneCore(BasicHttpSystemBindingDescriptor clonedObject)
		{
			clonedObject.m_EnvelopeVersion = m_EnvelopeVersion;
			clonedObject.m_HostNameComparisonMode = m_HostNameComparisonMode;
			clonedObject.m_MessageEncoding = m_MessageEncoding;
			clonedObject.m_TextCodePage = m_TextCodePage;
			clonedObject.m_TransferMode = m_TransferMode;
			clonedObject.m_AllowCookies = m_AllowCookies;
			clonedObject.m_ProxyAddress = m_ProxyAddress;
			clonedObject.m_BypassProxyOnLocal = m_BypassProxyOnLocal;
			clonedObject.m_UseDefaultWebProxy = m_UseDefaultWebProxy;
			clonedObject.m_MaxBufferPoolSize = m_MaxBufferPoolSize;
			clonedObject.m_MaxBufferSize = m_MaxBufferSize;
			clonedObject.m_MaxReceivedMessageSize = m_MaxReceivedMessageSize;
			// Deep copies, so edits to one descriptor's quotas or security never reach the other.
			clonedObject.m_ReaderQuotas = (XmlDictionaryReaderQuotasWrapper) m_ReaderQuotas.Clone();
			clonedObject.m_Security = (BasicHttpSecurityWrapper) m_Security.Clone();

			// Sets owner and events on the new wrappers; the copy's handlers then point at the
			// copy, not the original.
			clonedObject.DoAfterCreate();

			// Writes the field directly, so only the top-level flag is set, and IsDirty on the
			// copy reads true.
			clonedObject.m_IsDirty = true;
		}

		public override Object Clone()
		{
			BasicHttpSystemBindingDescriptor clonedObject =
				(BasicHttpSystemBindingDescriptor) base.Clone();

			CloneCore(clonedObject);

			return clonedObject;
		}

		/// <summary>
		/// Same as Clone, except that the base is given a new owner for the copy.
		/// </summary>
		public override IWebSvcBindingDescriptor FullClone(IModelItemOwner owner)
		{
			BasicHttpSystemBindingDescriptor clonedObject =
				(BasicHttpSystemBindingDescriptor) base.FullClone(owner);

			CloneCore(clonedObject);

			return clonedObject;
		}

		#endregion

		#region IContainerModelItem Members

		/// <summary>
		/// Builds two property pages. Each wraps this descriptor with a fixed list of property
		/// names, which must match the property names exactly. EnvelopeVersion is in neither list,
		/// so it never appears on either page.
		/// </summary>
		public override System.Collections.Generic.IDictionary<String, Object> GetNestedObjects()
		{
			System.Collections.Generic.IDictionary<String, Object> baseItems = new System.Collections.Generic.Dictionary<String, Object>();
			baseItems[Strings.MainProperties] = new CustomTypeDescriptorWrapper(this,
				IsReadOnly,
				new BindingSyncPropertiesStrategy(new System.Collections.Generic.List<String> { "Name", "OpenTimeout", "CloseTimeout",
				"SendTimeout", "ReceiveTimeout", "TextCodePage", "ProxyAddress", "BypassProxyOnLocal", "UseDefaultWebProxy",
				"Security" }));
			baseItems[Strings.ExtendedProperties] = new CustomTypeDescriptorWrapper(this,
				IsReadOnly,
				new BindingSyncPropertiesStrategy(new System.Collections.Generic.List<String> { "HostNameComparisonMode", "MessageEncoding",
				"TransferMode", "AllowCookies", "MaxBufferPoolSize", "MaxBufferSize", "MaxReceivedMessageSize", "ReaderQuotas" }));
			return baseItems;
		}

		#endregion

		public void Params_PropertyChanged(Object sender, PropertyChangedEventArgs e)
		{
			// Tells the source apart by runtime type rather than by reference. A change inside the
			// quotas wrapper is raised here as PropertyChanged for "ReaderQuotas".
			Type senderType = sender.GetType();

			if (senderType == m_ReaderQuotas.GetType())
			{
				NotifyPropertyChanged(nameof(ReaderQuotas));
			}
			else if (senderType == m_Security.GetType())
			{
				NotifyPropertyChanged(nameof(Security));
			}

		}

		#region ISystemBindingDescriptor Members (NonEditable)

		public override Type NativeType
		{
			get
			{
				return typeof(BasicHttpBinding);
			}
		}

		/// <summary>
		/// Starts from a fresh default BasicHttpBinding and overwrites it with this descriptor's
		/// values through ToSystem.
		/// </summary>
		public override System.ServiceModel.Channels.Binding UnWrap()
		{
			BasicHttpBinding br = new BasicHttpBinding();
			ToSystem(br);

			return br;
		}

		/// <summary>
		/// The same export, wrapped in a CustomBinding built from the binding's elements.
		/// </summary>
		public override CustomBinding UnWrapCustom()
		{
			BasicHttpBinding br = new BasicHttpBinding();
			ToSystem(br);

			return new CustomBinding(br);
		}

		#endregion

		#region ISystemBindingDescriptor Members (Editable)
		/// <summary>
		/// Implements logic of importing from system BasicHttpBinding object
		/// </summary>
		/// <param name="source">source system binding object to import from</param>
		/// <returns>True if successfull, otherwise false</returns>
		private Boolean FromSystemImpl(System.ServiceModel.Channels.Binding source)
		{
			// The base imports first; if the base refuses or the source is not a BasicHttpBinding,
			// the method returns false and this class's fields keep their values.
			if (!base.FromSystem(source))
			{
				return false;
			}

			if (!(source is BasicHttpBinding))
			{
				return false;
			}

			BasicHttpBinding br = source as BasicHttpBinding;

			// The envelope version is mapped through a converter, not cast, unlike the enum fields
			// below.
			m_EnvelopeVersion = EnvelopeVersionConverter.FromSystem(br.EnvelopeVersion);
			// These casts assume each wrapper enum has the same numeric values as its WCF enum;
			// ToSystem casts the other way on the same assumption.
			m_HostNameComparisonMode = (HostNameComparisonModeEnumWrapper)br.HostNameComparisonMode;
			m_MessageEncoding = (WSMessageEncodingEnumWrapper)br.MessageEncoding;
			m_TextCodePage = br.TextEncoding.CodePage;
			m_TransferMode = (TransferModeEnumWrapper)br.TransferMode;

			// An explicit proxy takes precedence: a null address keeps the binding's default-proxy
			// flag, while a set address is stored as its absolute URI and the default-proxy flag
			// is stored as false.
			if (br.ProxyAddress == null)
			{
				m_ProxyAddress = "";
				m_UseDefaultWebProxy = br.UseDefaultWebProxy;
			}
			else
			{
				m_ProxyAddress = br.ProxyAddress.AbsoluteUri;
				m_UseDefaultWebProxy = false;
			}

			m_AllowCookies = br.AllowCookies;
			m_BypassProxyOnLocal = br.BypassProxyOnLocal;
			m_MaxBufferPoolSize = br.MaxBufferPoolSize;
			m_MaxBufferSize = br.MaxBufferSize;
			m_MaxReceivedMessageSize = br.MaxReceivedMessageSize;
			// Imported in place, so the wrappers keep their owner and subscriptions.
			m_ReaderQuotas.FromSystem(br.ReaderQuotas);
			m_Security.FromSystem(br.Security);

			return true;
		}

		/// <summary>
		/// Imports wrapped object from WcfBinding object
		/// </summary>
		/// <param name="source">system binding object to import from</param>
		/// <returns>True if successfull, otherwise false</returns>
		public override Boolean FromSystem(System.ServiceModel.Channels.Binding source)
		{
			// The constructor calls FromSystemImpl directly; this public override only forwards to
			// it.
			return FromSystemImpl(source);
		}

		/// <summary>
		/// Exports wrapped object to WcfBinding object
		/// </summary>
		/// <param name="source">system binding object to export to</param>
		/// <returns>True if successfull, otherwise false</returns>
		public override Boolean ToSystem(System.ServiceModel.Channels.Binding source)
		{
			// Mirrors FromSystemImpl: the base exports first, and a refusal or a
			// non-BasicHttpBinding target returns false before any BasicHttpBinding property is
			// set.
			if (!base.ToSystem(source))
			{
				return false;
			}

			if (!(source is BasicHttpBinding))
			{
				return false;
			}

			BasicHttpBinding br = source as BasicHttpBinding;

			br.HostNameComparisonMode = (System.ServiceModel.HostNameComparisonMode)m_HostNameComparisonMode;
			br.MessageEncoding = (System.ServiceModel.WSMessageEncoding)m_MessageEncoding;
			// Throws for a code page that the runtime cannot resolve, so an invalid TextCodePage
			// shows up here.
			br.TextEncoding = System.Text.Encoding.GetEncoding(m_TextCodePage);
			br.TransferMode = (System.ServiceModel.TransferMode)m_TransferMode;

			// The reverse of the import rule: empty means no proxy and the stored flag applies,
			// while a non-empty address is parsed as a Uri and the default-proxy flag is forced
			// off.
			if (String.IsNullOrEmpty(m_ProxyAddress))
			{
				br.ProxyAddress = null;
				br.UseDefaultWebProxy = m_UseDefaultWebProxy;
			}
			else
			{
				br.ProxyAddress = new Uri(m_ProxyAddress);
				br.UseDefaultWebProxy = false;
			}

			br.AllowCookies = m_AllowCookies;
			br.BypassProxyOnLocal = m_BypassProxyOnLocal;
			br.MaxBufferPoolSize = m_MaxBufferPoolSize;
			br.MaxBufferSize = m_MaxBufferSize;
			br.MaxReceivedMessageSize = m_MaxReceivedMessageSize;
			// Copies into the binding's existing quota and security objects rather than assigning
			// new ones.
			m_ReaderQuotas.ToSystem(br.ReaderQuotas);
			m_Security.ToSystem(br.Security);

			return true;
		}
		#endregion
	}
}
