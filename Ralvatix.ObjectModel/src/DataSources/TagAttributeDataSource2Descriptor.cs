/*
 * Describes a data source built from chosen attributes of one tag. It stores a tag locator and a
 * list of attribute names, and saves both through a versioned custom serializer. It also caches a
 * DataTable schema built from the tag that the locator finds, starting from the owning
 * presentation's tree node. Setting either property inside an undo transaction clears that cache,
 * and TagAttributeDataSource2 clones the schema to build its single row.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using Ralvatix.ObjectModel.AttributeManaging;
using Ralvatix.ObjectModel.Binding;
using Ralvatix.ObjectModel.PresentationManaging;
using Ralvatix.ObjectModel.Resources;
using Ralvatix.ObjectModel.TagManaging;
using Ralvatix.ObjectModel.Trees;
using Ralvatix.Tools;
using Ralvatix.Tools.CustomSerialize;
using Ralvatix.Tools.DataSources;
using Ralvatix.Tools.Parameters;
using Ralvatix.Tools.TreeWalking;
using Ralvatix.Tools.UndoServices;
using Ralvatix.Tools.Utilities;

namespace Ralvatix.ObjectModel.DataSources
{
	/// <summary>
	/// Data source of chosen attributes of one tag: one row, one column per attribute (named
	/// after it, made unique), as the obsolete <see cref="TagAttributeDataSource"/> gave it.
	/// </summary>
	[Serializable]
	internal sealed class TagAttributeDataSource2Descriptor : DataSourceDescriptor
	{
		/// <summary>
		/// Written after the base data and checked by CheckVersion when the data is read back.
		/// </summary>
		private const int Version = 1;

		private object m_owner;
		private DataTable m_dataTable;
		private TagDescriptorLocator m_tagLocator;
		/// <summary>
		/// Starts empty rather than null, so the getter's Clone call and the schema loop need no
		/// null check.
		/// </summary>
		private string[] m_attributeNames = new string[0];

		public TagAttributeDataSource2Descriptor(string name, object owner)
			: base(name, false)
		{
			Constraints.CheckNotNullOrEmpty(name, nameof(name));
			Owner = owner;
		}

		public TagAttributeDataSource2Descriptor(ICustomDeserializer deserializer) : base(deserializer)
		{
			int version = deserializer.ReadInt32();
			Constraints.CheckVersion(version, Version);
			// The reads must follow the order used in Serialize: version, a flag telling whether a
			// locator follows, the locator, then the names.
			m_tagLocator = deserializer.ReadBoolean() ? deserializer.ReadRegisteregObject<TagDescriptorLocator>() : null;
			m_attributeNames = deserializer.ReadStrings();
		}

		public override void Serialize(ICustomSerializer serializer)
		{
			base.Serialize(serializer);
			serializer.Write(Version);
			serializer.Write(m_tagLocator != null);
			if (m_tagLocator != null)
			{
				serializer.Write(m_tagLocator);
			}
			serializer.WriteStrings(m_attributeNames);
		}

		[Browsable(false)]
		public TagDescriptorLocator TagLocator
		{
			get { return m_tagLocator; }
			set
			{
				// The transaction may be null, as the check below allows. The old value is passed
				// in so the change can be undone.
				using (Transaction transaction = PropertyCommand<TagDescriptorLocator>.CreateTransaction(UndoPolicy, Strings.TagLocatorChanged, this, "TagLocator", m_tagLocator))
				{
					m_tagLocator = value;
					// The cached schema belongs to the old tag.
					m_dataTable = null;
					IsDirty = true;
					OnPropertyChanged("TagLocator");
					if (transaction != null)
					{
						transaction.Commit();
					}
				}
			}
		}

		[Browsable(false)]
		public string[] AttributeNames
		{
			// A copy, so changing the returned array does not change this descriptor.
			get { return (string[])m_attributeNames.Clone(); }
			set
			{
				Constraints.CheckNotNull(value, "AttributeNames");
				using (Transaction transaction = PropertyCommand<string[]>.CreateTransaction(UndoPolicy, Strings.AttributeNamesChanged, this, "AttributeNames", m_attributeNames))
				{
					// Cloned so that later changes to the caller's array cannot alter the names
					// without the schema cache being cleared.
					m_attributeNames = (string[])value.Clone();
					m_dataTable = null;
					IsDirty = true;
					OnPropertyChanged("AttributeNames");
					if (transaction != null)
					{
						transaction.Commit();
					}
				}
			}
		}

		public override object Owner
		{
			get { return m_owner; }
			set { m_owner = value; }
		}

		public override DataSource CreateDataSource(IDataSourcesAndParametersRuntimeProvider dataSourcesProvider)
		{
			return new TagAttributeDataSource2(this, dataSourcesProvider);
		}

		/// <summary>
		/// The object whose presentation holds this data source; the tag locator is resolved from it.
		/// </summary>
		public ObjectTreeNode GetOnwnerNode()
		{
			IPresentation owner = Owner as IPresentation;
			if (owner == null || owner.Owner == null)
			{
				return null;
			}
			// The presentation owner's own Owner is cast to ObjectTreeNode, and the cast throws if
			// it is any other type.
			return (ObjectTreeNode)owner.Owner.Owner;
		}

		public TagDescriptor FindTag()
		{
			// Null when there is no locator, when nothing is found, or when the object found is
			// not a TagDescriptor.
			return m_tagLocator != null ? m_tagLocator.Find(GetOnwnerNode()) as TagDescriptor : null;
		}

		protected override DataTable QuerySchema(ParameterValuesCollection parameters, bool fullRefresh)
		{
			// The cached table is reused until a full refresh is asked for or until TagLocator or
			// AttributeNames is set.
			if (m_dataTable != null && !fullRefresh)
			{
				return m_dataTable;
			}

			// The new table is cached even when no tag is found, so later calls return its empty
			// column set until the cache is cleared.
			m_dataTable = new DataTable(TableName);
			TagDescriptor tag = FindTag();
			if (tag == null)
			{
				// A warning is traced only when a locator is set but finds nothing. An unset
				// locator produces no warning.
				if (m_tagLocator != null && ObjectModelLog.Trace.Switch.ShouldTrace(System.Diagnostics.TraceEventType.Warning))
				{
					ObjectModelLog.Trace.TraceData(System.Diagnostics.TraceEventType.Warning, 0,
						StringUtilities.Format(Strings.DataSourceTagDescriptorNotFound, m_tagLocator.SavedHintPath));
				}
				return m_dataTable;
			}

			var columnNames = new List<string>();
			foreach (string attributeName in m_attributeNames)
			{
				// The caption keeps the attribute name, by which the value is read.
				AttributeDescriptor attribute = tag.AttributeDescriptors[attributeName];
				// columnNames holds the names already used, so repeated attribute names still get
				// distinct, CLS-compliant column names.
				string columnName = StringUtilities.MakeUniqueCLSCompliantName(attributeName, columnNames);
				columnNames.Add(columnName);
				// A stored name that the tag no longer has still gets a column, typed as object.
				var column = new DataColumn(columnName, attribute != null ? AttributeValue.GetValueTypeAsType(attribute.ValueType) : typeof(object))
				{
					Caption = attributeName
				};
				if (column.DataType == typeof(DateTime))
				{
					column.DateTimeMode = DataSetDateTime.Utc;
				}
				m_dataTable.Columns.Add(column);
			}
			return m_dataTable;
		}

		public override void AcceptVisitor(Visitor visitor)
		{
			visitor.Visit(this, null);
		}

		public override object Clone()
		{
			TagAttributeDataSource2Descriptor clone = (TagAttributeDataSource2Descriptor)base.Clone();
			// The clone has no owner and no cached schema, so its schema is rebuilt against
			// whatever owner it gets later. The names array is copied so the two objects do not
			// share it.
			clone.m_owner = null;
			clone.m_dataTable = null;
			clone.m_attributeNames = (string[])m_attributeNames.Clone();
			return clone;
		}

		public static TagAttributeDataSource2Descriptor Load(ICustomDeserializer deserializer)
		{
			var descriptor = new TagAttributeDataSource2Descriptor(deserializer);
			// Built by the custom deserializer, not by the formatter, so this runs by hand.
			descriptor.OnDeserialization(null);
			return descriptor;
		}
	}
}
