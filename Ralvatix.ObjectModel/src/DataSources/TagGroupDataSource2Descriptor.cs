/*
 * Describes a data source whose columns come from a group of tags. It holds a list of
 * TagDescriptorLocator entries and serializes them after the base state and a version number.
 * QuerySchema resolves each locator against the owner's tree node and builds a DataTable with one
 * column per attribute of each tag it finds. The table is cached until the group is replaced or a
 * full refresh is requested. Replacing the group goes through an undo transaction and raises a
 * property change, and GetInfoExportToExcel turns the schema's column names into delimited text.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Text;
using Ralvatix.ObjectModel.AttributeManaging;
using Ralvatix.ObjectModel.Binding;
using Ralvatix.ObjectModel.PresentationManaging;
using Ralvatix.ObjectModel.Resources;
using Ralvatix.ObjectModel.TagManaging;
using Ralvatix.ObjectModel.Trees;
using Ralvatix.Tools;
using Ralvatix.Tools.Collections;
using Ralvatix.Tools.CustomSerialize;
using Ralvatix.Tools.DataSources;
using Ralvatix.Tools.Parameters;
using Ralvatix.Tools.TreeWalking;
using Ralvatix.Tools.UndoServices;
using Ralvatix.Tools.Utilities;

namespace Ralvatix.ObjectModel.DataSources
{
	[Serializable]
	internal sealed class TagGroupDataSource2Descriptor : DataSourceDescriptor
	{
		#region Version

		/// <summary>
		/// Written by Serialize after the base state and checked by the deserializing constructor,
		/// so the two must agree.
		/// </summary>
		private	const int	Version = 1;

		#endregion

		/// <summary>
		/// One planned schema column: the tag's full name and the attribute name joined by an
		/// underscore, plus the attribute's CLR type. For example, tag "Pump1" and attribute
		/// "Speed" give "Pump1_Speed".
		/// </summary>
		private class DataSourceColumn
		{
			private readonly	string				m_tagName;
			private readonly	string				m_attributeName;
			private readonly	Type				m_dataType;

			public DataSourceColumn(string tagName, string attributeName, Type dataType)
			{
				m_tagName			= tagName;
				m_attributeName		= attributeName;
				m_dataType			= dataType;
			}

			public string FullColumnName
			{
				get
				{
					return m_tagName + "_" + m_attributeName;
				}
			}

			public Type DataType
			{
				get
				{
					return m_dataType;
				}
			}
		}

		private					object					m_owner;
		/// <summary>
		/// Schema cached by QuerySchema. The TagGroup setter and Clone set it to null so that the
		/// next query rebuilds it.
		/// </summary>
		private					DataTable				m_dataTable;
		private					List<TagDescriptorLocator>
																m_tagGroup
																=	new List<TagDescriptorLocator>();
		public TagGroupDataSource2Descriptor(string name, object owner)
			: this(name, owner, false)
		{}

		public TagGroupDataSource2Descriptor(string name, object owner, bool isReadOnly)
			: base(name, isReadOnly)
		{
			Constraints.CheckNotNullOrEmpty(name, nameof(name));
			Owner = owner;
		}

		/// <summary>
		/// Reads in the order Serialize writes: base state, version, then the locator collection.
		/// The owner is not restored here.
		/// </summary>
		public TagGroupDataSource2Descriptor(ICustomDeserializer deserializer) : base(deserializer)
		{
			int version = deserializer.ReadInt32();
			Constraints.CheckVersion(version, Version);
			CustomSerializerHelper.ReadCollection<TagDescriptorLocator>(deserializer, m_tagGroup);
		}

		public override void Serialize(ICustomSerializer serializer)
		{
			base.Serialize(serializer);
			serializer.Write(Version);
			CustomSerializerHelper.WriteCollection<TagDescriptorLocator>(serializer, TagGroup);
		}

		[Browsable(false)]
		public List<TagDescriptorLocator> TagGroup
		{
			get
			{
				return m_tagGroup;
			}
			set
			{
				Constraints.CheckNotNull(value, "TagGroupItemSettings");
				
				// The transaction records the current list so the change can be undone. When no
				// transaction is returned, the change is applied without a commit.
				using (Transaction transaction = PropertyCommand<List<TagDescriptorLocator>>.CreateTransaction(UndoPolicy, StringUtilities.Format(Strings.TagGroupChanged, Name), this, "TagGroup", m_tagGroup))
				{
					m_tagGroup = value;
					// Dropping the cached table makes QuerySchema build columns for the new group.
					m_dataTable = null;

					IsDirty = true;
					OnPropertyChanged("TagGroup");

					if (transaction != null)
					{
						transaction.Commit();
					}
				}
			}
		}
		
		public override object Owner
		{
			get
			{
				return m_owner;
			}
			set
			{
				m_owner = value;
			}
		}

		public override DataSource CreateDataSource(IDataSourcesAndParametersRuntimeProvider dataSourcesProvider)
		{
			return new TagGroupDataSource2(this, dataSourcesProvider);
		}

		/// <summary>
		/// Expects Owner to be an IPresentation and returns its owner's owner as the tree node. It
		/// returns null when Owner is not an IPresentation or has no owner.
		/// </summary>
		public ObjectTreeNode GetOnwnerNode()
		{
			IPresentation owner = Owner as IPresentation;

			if (owner == null || owner.Owner == null)
			{
				return null;
			}

			return (ObjectTreeNode)owner.Owner.Owner;
		}

		protected override DataTable QuerySchema(ParameterValuesCollection parameters, bool fullRefresh)
		{
			// The schema is already generated. We return it if fullRefresh wasn't specified
			if (m_dataTable != null && !fullRefresh)
			{
				return m_dataTable;
			}

			// Any cached table is replaced by a new one named after TableName.
			m_dataTable = new DataTable(TableName);

			// Make the list of all tags/attribute types
			List<DataSourceColumn> columns = new List<DataSourceColumn>();

			// The locators are resolved against this node, which is null when no presentation
			// owner is set.
			ObjectTreeNode rootNode = GetOnwnerNode();
			foreach (TagDescriptorLocator locator in m_tagGroup)
			{
				TagDescriptor tagDescriptor = (TagDescriptor) locator.Find(rootNode);

				// A locator that finds nothing is skipped, so that tag contributes no columns. A
				// warning is traced only when that trace level is enabled.
				if (tagDescriptor == null)
				{
					if (ObjectModelLog.Trace.Switch.ShouldTrace(System.Diagnostics.TraceEventType.Warning))
					{
						ObjectModelLog.Trace.TraceData(
							System.Diagnostics.TraceEventType.Warning, 0,
							StringUtilities.Format(Strings.DataSourceTagDescriptorNotFound, locator.SavedHintPath));
					}
					continue;
				}

				string tagName = tagDescriptor.FullName;

				foreach (AttributeDescriptor attrDescriptor in tagDescriptor.AttributeDescriptors)
				{
					Type dataType = AttributeValue.GetValueTypeAsType(attrDescriptor.ValueType);
					string attributeName = attrDescriptor.Name;

					DataSourceColumn dsColumn = new DataSourceColumn(tagName, attributeName, dataType);
					columns.Add(dsColumn);
				}
			}

			// Convert the list to a table
			List<string> columnNames = new List<string>();
			foreach (DataSourceColumn dsColumn in columns)
			{
				// Each name is passed through MakeUniqueCLSCompliantName along with the names
				// already used. The result is recorded, so later columns are checked against it as
				// well.
				string columnName = StringUtilities.MakeUniqueCLSCompliantName(dsColumn.FullColumnName, columnNames);
				columnNames.Add(columnName);

				DataColumn column = new DataColumn(columnName, dsColumn.DataType) { Caption = columnName };

				// DateTime columns are put in UTC mode.
				if (column.DataType == typeof(DateTime))
				{
					column.DateTimeMode = DataSetDateTime.Utc;
				}

				m_dataTable.Columns.Add(column);
			}

			// Return the table
			return m_dataTable;
		}

		[SuppressMessage("Microsoft.Globalization", "CA1304:SpecifyCultureInfo", MessageId = "System.Globalization.CultureInfo.get_CurrentUICulture")]
		[SuppressMessage("Microsoft.Globalization", "CA1305:SpecifyIFormatProvider", MessageId = "System.UInt32.ToString")]
		public override string GetInfoExportToExcel()
		{
			DataTable schema = QuerySchema();
			StringBuilder str_csv = new StringBuilder();
			str_csv.Append(schema.TableName);
			str_csv.Append(System.Environment.NewLine);

			// Names are separated by the current UI culture's list separator, with a line break
			// after every second name. With columns A, B and C and ";" as the separator, the
			// output is "A;B", a new line, then "C;".
			for (int i = 0; i < schema.Columns.Count; i++)
			{
				str_csv.Append(schema.Columns[i].ColumnName);
				str_csv.Append((i + 1) % 2 == 0 && i != 0
					? System.Environment.NewLine
					: CultureInfo.CurrentUICulture.TextInfo.ListSeparator);
			}

			return str_csv.ToString();
		}

		public override void AcceptVisitor(Visitor visitor)
		{
			visitor.Visit(this, null);
		}

		/// <summary>
		/// The clone gets its own list, though the locators in it are shared. It has no owner and
		/// no cached table, so it builds its schema afresh.
		/// </summary>
		public override object Clone()
		{
			TagGroupDataSource2Descriptor clone = (TagGroupDataSource2Descriptor) base.Clone();
			clone.m_owner = null;
			clone.m_dataTable = null;
			clone.m_tagGroup = new List<TagDescriptorLocator>(m_tagGroup);

			return clone;
		}

		/// <summary>
		/// Builds the descriptor from the stream, then calls OnDeserialization to finish setup
		/// before returning it.
		/// </summary>
		public static TagGroupDataSource2Descriptor Load(ICustomDeserializer deserializer)
		{
			TagGroupDataSource2Descriptor dataSourceTagGroup = new TagGroupDataSource2Descriptor(deserializer);
			dataSourceTagGroup.OnDeserialization(null);

			return dataSourceTagGroup;
		}
	}
}
