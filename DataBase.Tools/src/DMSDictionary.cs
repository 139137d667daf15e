/*
 * Defines the operation codes and the XML attribute and element names shared by both ends of a
 * request/response protocol. It also serializes TableInfo and SqlQueryInfo to XML and reads them
 * back through XmlWrapper. Each write helper opens one element, writes attributes and nested
 * collections, and closes the element in a finally block. Each read helper opens the matching
 * node, reads the same attributes in the same shape and closes the node in a finally block. Writer
 * and reader must agree on every name and on when optional parts are present.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using DataBase.Tools.Data;
using Ralvatix.TDS.Tools;

namespace DataBase.Tools
{
	internal class DMSDictionary
	{
		/// <summary>
		/// Operation codes that DMSStub.Processing switches on, each value distinct from 1 to 24;
		/// codes 22 and 23 have no case there, so a request carrying them ends in
		/// NotSupportedException.
		/// </summary>
		public const int DMSToolsProxy_Create = 1;
		public const int DMSToolsProxy_Release = 2;
		public const int IDMSTolls_VerifyConnectionString = 3;
		public const int IDMSTools_VerifySqlQuery = 4;
		public const int IDMSTools_TestConnection = 5;
		public const int IDMSTools_GetTableInfo = 6;
		public const int IDMSTools_GetColumnValues = 7;
		public const int IDMSTools_VerifyDBName = 8;
		public const int ConnectionStringCallbackProxy_Create = 9;
		public const int ConnectionStringCallbackProxy_Release = 10;
		public const int IConnectionStringCallback_GetDMSInfo = 11;
		public const int IConnectionStringCallback_CreateControlCallback = 12;
		public const int SqlQueryCallbackProxy_Create = 13;
		public const int SqlQueryCallbackProxy_Release = 14;
		public const int ISqlQueryCallback_Make = 15;
		public const int ISqlQueryCallback_GetTablesNames = 16;
		public const int ISqlQueryCallback_VerifyTable = 17;
		public const int ISqlQueryCallback_GetTableInfo = 18;
		public const int IMSSQLConnectionStringCallback_GetServersNames = 19;
		public const int IMSSQLConnectionStringCallback_GetDataBasesNames = 20;
		public const int IOracleConnectionStringTools_GetDbAndServer = 21;
		public const int IDMSTools_VerifyConnectionStrtingFormat = 22;
		public const int IDMSTools_GetConnectionTimeout = 23;
		public const int IMySQLConnectionStringCallback_GetDataBasesNames = 24;

		/// <summary>
		/// Attribute names used inside requests and responses; both sides must use these exact
		/// strings, including their spellings.
		/// </summary>
		public const string ID = "ID";
		public const string DMSName = "DMSName";
		public const string ConnectionString = "ConnectionString";
		public const string SqlQuery = "SqlQuery";
		public const string Result = "Result";

		public const string TableInfo = "TableInfo";
		public const string TableName = "TableName";
		public const string RowsCount = "RowsCount";
		public const string ColumnName = "ColumnName";
		public const string ColumnType = "ColumnType";
		public const string DBName = "DBName";

		public const string VisibleName = "VisibleName";
		public const string ProviderName = "ProviderName";

		/// <summary>
		/// Element name written by WriteSqlQueryInfo and opened by ReadSqlQueryInfo.
		/// </summary>
		public const string SqlQueryInfo1 = "SqlQueryInfo";

		public const string AllColumns = "AllColumns";

		public const string ServerName = "ServerName";

		public const string ContitionColumnName = "ContitionColumnName";
		public const string ConditionOperation = "ConditionOperation";
		public const string ConditionValue = "ConditionValue";
		public const string OrderBy = "OrderBy";

		/// <summary>
		/// Writes one TableInfo element holding the name and row count as attributes, then a
		/// collection with one item per column carrying its name and the Type.FullName of its data
		/// type; the finally block closes the element even if a write throws.
		/// </summary>
		public static void WriteTableInfo(XmlWriter xmlWriter, Data.TableInfo tableInfo)
		{
			xmlWriter.WriteStartElement(TableInfo);
			try
			{
				xmlWriter.WriteAttributeString(TableName, tableInfo.Name);
				xmlWriter.WriteAttributeString(RowsCount, tableInfo.RowsCount.ToString());
				XmlWrapper.WriteCollection(xmlWriter, tableInfo.Columns.Count, (xmlWriter2, index) =>
					{
						xmlWriter2.WriteAttributeString(ColumnName, tableInfo.Columns[index].Name);
						xmlWriter2.WriteAttributeString(ColumnType, tableInfo.Columns[index].DataType.FullName);
					});
			}
			finally
			{
				xmlWriter.WriteEndElement();
			}
		}

		/// <summary>
		/// Reverses WriteTableInfo: parses the row count with int.Parse, which throws on a missing
		/// or non-numeric value, and rebuilds each column type with Type.GetType from its full
		/// name, which yields null for a type that cannot be found by that name alone.
		/// </summary>
		public static Data.TableInfo ReadTableInfo(XmlWrapper xmlWrp)
		{
			xmlWrp.OpenNode(TableInfo);
			Data.TableInfo tableInfo;
			string tableName;
			int rowsCount;
			try
			{
				tableName = xmlWrp.ReadAttributeValue(TableName);
				rowsCount = int.Parse(xmlWrp.ReadAttributeValue(RowsCount));
				// The count callback of ReadCollection allocates the list at the sent size before
				// the item callback appends each column to it.
				List<ColumnInfo> columns = null;
				XmlWrapper.ReadCollection(xmlWrp, 
					count => {columns = new List<ColumnInfo>(count);}, 
					e => {
						string cn = xmlWrp.ReadAttributeValue(ColumnName);
						Type ct = Type.GetType(xmlWrp.ReadAttributeValue(ColumnType));
						columns.Add(new ColumnInfo(cn, ct));
					});

				tableInfo = new Data.TableInfo(tableName, columns, rowsCount);
			}
			finally
			{
				xmlWrp.CloseNode();
			}
			return tableInfo;
		}

		/// <summary>
		/// A null info or null Name writes only an empty TableName, which ReadSqlQueryInfo turns
		/// back into a default SqlQueryInfo; otherwise AllColumns goes out as "1" or "0", the
		/// condition operation as its integer enum value, and the column names only when AllColumns
		/// is false.
		/// </summary>
		public static void WriteSqlQueryInfo(XmlWriter xmlWriter, Data.SqlQueryInfo sqlQueryInfo)
		{
			xmlWriter.WriteStartElement(SqlQueryInfo1);
			try
			{
				if(sqlQueryInfo == null || sqlQueryInfo.Name==null)
				{
					xmlWriter.WriteAttributeString(TableName, "");
				}
				else
				{
					xmlWriter.WriteAttributeString(TableName, sqlQueryInfo.Name);
					xmlWriter.WriteAttributeString(AllColumns, sqlQueryInfo.AllColumns ? "1" : "0");

					xmlWriter.WriteAttributeString(ContitionColumnName, sqlQueryInfo.ContitionColumnName);
					xmlWriter.WriteAttributeString(ConditionOperation, (((int)sqlQueryInfo.ConditionOperation)).ToString());
					xmlWriter.WriteAttributeString(ConditionValue, sqlQueryInfo.ConditionValue);
					xmlWriter.WriteAttributeString(OrderBy, sqlQueryInfo.OrderBy);

					if (!sqlQueryInfo.AllColumns)
						XmlWrapper.WriteStringsList(xmlWriter, sqlQueryInfo.ColumnsNames);
				}
			}
			finally
			{
				xmlWriter.WriteEndElement();
			}
		}


		/// <summary>
		/// Reads an attribute that may be absent: any exception is logged through DBEnvironment and
		/// an empty string is returned, so a missing condition or order-by value does not abort the
		/// whole read.
		/// </summary>
		private static string ReadValue(XmlWrapper xmlWrp, string attrName)
		{
			try
			{
				return xmlWrp.ReadAttributeValue(attrName);
			}
			catch(Exception ex)
			{
				DBEnvironment.Instance.WriteException(ex);
				return String.Empty;
			}
		}

		/// <summary>
		/// Mirrors WriteSqlQueryInfo: an empty table name gives a default SqlQueryInfo, otherwise
		/// the filter fields are read and the column list is read only when AllColumns is false.
		/// </summary>
		public static Data.SqlQueryInfo ReadSqlQueryInfo(XmlWrapper xmlWrp)
		{
			xmlWrp.OpenNode(SqlQueryInfo1);
			Data.SqlQueryInfo sqlQueryInfo;
			try
			{
				var tableName = xmlWrp.ReadAttributeValue(TableName);
				if(tableName.Length == 0)
				{
					sqlQueryInfo = new Data.SqlQueryInfo();
				}
				else
				{
					// AllColumns is parsed strictly and throws if absent or non-numeric; any
					// non-zero number counts as true, for example "1" gives true and "0" false.
					var allColumns = Int32.Parse(xmlWrp.ReadAttributeValue(AllColumns)) != 0;
					var ccn = ReadValue(xmlWrp, ContitionColumnName);
					int buf;
					// A value that fails to parse, such as the empty string from ReadValue,
					// becomes 0 before the cast; "3" becomes (ConditionType)3.
					var co = (ConditionType) (Int32.TryParse(ReadValue(xmlWrp, ConditionOperation), out buf) ? buf : 0);
					var cv = ReadValue(xmlWrp, ConditionValue);
					var ob = ReadValue(xmlWrp, OrderBy);

					if(allColumns)
					{
						sqlQueryInfo = new Data.SqlQueryInfo(tableName, ccn, co, cv, ob);
					}
					else
					{
						sqlQueryInfo = new Data.SqlQueryInfo(tableName, XmlWrapper.ReadStringsList(xmlWrp), ccn, co, cv, ob);
					}
				}
			}
			finally
			{
				xmlWrp.CloseNode();
			}

			return sqlQueryInfo;
		}
	}
}
