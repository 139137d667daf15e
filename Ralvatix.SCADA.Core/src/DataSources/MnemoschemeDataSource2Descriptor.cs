/*
 * Describes a report data source for one diagram. The descriptor stores a presentation locator and
 * an owner. On each query, the nested data source resolves the locator against the owner and
 * passes the result to the older MnemoschemeDataSource table builder, which also supplies the
 * schema. Besides the base data, only a version and the locator are written to the stream, so
 * Owner must be set again after Load or Clone.
 */
using System;
using System.Data;
using Ralvatix.ObjectModel.Binding;
using Ralvatix.SCADA.Core.Mnemoschemes;
using Ralvatix.Tools.CustomSerialize;
using Ralvatix.Tools.DataSources;
using Ralvatix.Tools.Parameters;
using Ralvatix.Tools.TreeWalking;
using Ralvatix.Tools.Utilities;

namespace Ralvatix.SCADA.Core.DataSources
{
	/// <summary>
	/// Missing from the first commit: the data source descriptor of a diagram picture (what
	/// <see cref="MnemoschemeDataSource2Wizard"/> adds): the table has one row holding the diagram
	/// the locator finds as a PNG image.
	/// </summary>
	[Serializable]
	public sealed class MnemoschemeDataSource2Descriptor : DataSourceDescriptor
	{
		private const int Version = 1;

		/// <summary>
		/// Not serialized and cleared by Clone, so FindMnemoscheme searches with a null context
		/// until Owner is set.
		/// </summary>
		private object m_owner;
		private PresentationLocator m_mnemoschemeLocator;

		public MnemoschemeDataSource2Descriptor(string name, object owner, bool isReadOnly)
			: base(name, isReadOnly)
		{
			// The name is checked only after the base constructor has already received it.
			Constraints.CheckNotNullOrEmpty(name, nameof(name));
			m_owner = owner;
		}

		public MnemoschemeDataSource2Descriptor(ICustomDeserializer deserializer)
			: base(deserializer)
		{
			// The read order must match Serialize: the version, then a presence flag, then the
			// locator only when the flag is true.
			int version = deserializer.ReadInt32();
			Constraints.CheckVersion(version, Version);
			m_mnemoschemeLocator = deserializer.ReadBoolean() ? (PresentationLocator)PresentationLocator.Create(deserializer) : null;
		}

		public override void Serialize(ICustomSerializer serializer)
		{
			base.Serialize(serializer);
			serializer.Write(Version);
			// A null locator writes just false, and the reader then leaves the field null.
			serializer.Write(m_mnemoschemeLocator != null);
			if (m_mnemoschemeLocator != null)
				m_mnemoschemeLocator.Serialize(serializer);
		}

		public static MnemoschemeDataSource2Descriptor Load(ICustomDeserializer deserializer)
		{
			var descriptor = new MnemoschemeDataSource2Descriptor(deserializer);
			// Load also runs OnDeserialization, which the deserializing constructor on its own
			// does not call.
			descriptor.OnDeserialization(null);
			return descriptor;
		}

		public PresentationLocator MnemoschemeLocator
		{
			get { return m_mnemoschemeLocator; }
			set
			{
				m_mnemoschemeLocator = value;
				// Every assignment, even of the same value, marks the descriptor dirty and raises
				// the change notification.
				IsDirty = true;
				OnPropertyChanged("MnemoschemeLocator");
			}
		}

		public override object Owner
		{
			get { return m_owner; }
			set { m_owner = value; }
		}

		internal MnemoSchemePresentation FindMnemoscheme()
		{
			// Returns null when no locator is set or when the found object is not a
			// MnemoSchemePresentation.
			return m_mnemoschemeLocator != null ? m_mnemoschemeLocator.Find(m_owner) as MnemoSchemePresentation : null;
		}

		public override DataSource CreateDataSource(IDataSourcesAndParametersRuntimeProvider dataRuntimeProvider)
		{
			return new MnemoschemeDataSource2(this, dataRuntimeProvider);
		}

		protected override DataTable QuerySchema(ParameterValuesCollection parameters, bool fullRefresh)
		{
#pragma warning disable 618
			return MnemoschemeDataSource.CreateSchema(TableName);
#pragma warning restore 618
		}

		public override void AcceptVisitor(Visitor visitor)
		{
			visitor.Visit(this, null);
		}

		public override object Clone()
		{
			var clone = (MnemoschemeDataSource2Descriptor)base.Clone();
			// The copy starts detached and needs a new owner before its locator can resolve
			// anything.
			clone.m_owner = null;
			return clone;
		}

		private sealed class MnemoschemeDataSource2 : DataSource
		{
			public MnemoschemeDataSource2(DataSourceDescriptor descriptor, IDataSourcesAndParametersRuntimeProvider dataRuntimeProvider)
				: base(descriptor, dataRuntimeProvider)
			{
			}

			protected override DataTable QueryData(ParameterValuesCollection parameters)
			{
				// The diagram is looked up again on every query, so a changed locator takes effect
				// at once, and a null result is passed on to CreateTable unchanged.
				var descriptor = (MnemoschemeDataSource2Descriptor)DataSourceDescriptor;
#pragma warning disable 618
				return MnemoschemeDataSource.CreateTable(TableName, descriptor.FindMnemoscheme());
#pragma warning restore 618
			}
		}
	}
}
