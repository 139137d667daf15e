/*
 * Compares and merges tag tables identified by their Name, and dumps a table as tab-separated
 * text. The three Get...RowIds methods take record ids of this table and read their node, name and
 * descriptor id from user columns 1 to 3. They then scan the live rows of a second
 * TagDescriptorTable for rows carrying the same record id in user column 0, and keep the ids whose
 * match pattern fits. The MergeData overloads copy rows from a source table through
 * Utilities.ImportRow, adding a row where no match exists. These methods take no lock themselves;
 * each Select and GetCell call inside them does.
 */
#region

using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Ralvatix.Tools.Utilities;
using Ralvatix.DataBase.Resources;

#endregion

namespace Ralvatix.DataBase
{
    public partial class Table
    {
        /// <summary>
        /// With a non-empty node id and name, returns the live rows matching both. With a node id
        /// only, returns the live rows of that node. With Guid.Empty, returns every live record id,
        /// whatever tagName is.
        /// </summary>
        internal long[] GetTagDescriptorTableRowIds(Guid tagObjectNodeId, string tagName)
        {
            if (Name != "TagDescriptorTable")
                throw new DataBaseException(string.Format(Strings.InvalidTagDescriptorTable, Name));

            Column tagObjectNodeColumn = GetColumn(1);
            Column tagNameColumn = GetColumn(2);

            if (tagObjectNodeId != Guid.Empty)
            {
                if (!string.IsNullOrEmpty(tagName))
                    return Select(
                        tagRecordIndex =>
                        (tagObjectNodeColumn.GetGuid(tagRecordIndex) == tagObjectNodeId)
                        &&
                        ((string) tagNameColumn.GetString(tagRecordIndex) == tagName));
                return Select(1, tagObjectNodeId);
            }
            return this.ToArray();
        }

        /// <summary>
        /// Keeps an input id when the source has a live row with the same record id whose name or
        /// descriptor id differs from this table's row. Each input id costs one full scan of the
        /// source. Ids with no source row at all are dropped; GetNonExistentTagDescriptorRowIds
        /// reports those.
        /// </summary>
        internal long[] GetChangedTagDescriptorRowIds(Table srcTagDescriptorTable, IEnumerable<long> tagrecIds)
        {
            Constraints.ParameterNotNull(srcTagDescriptorTable, "srcTagDescriptorTable");

            if (Name != "TagDescriptorTable" || srcTagDescriptorTable.Name != "TagDescriptorTable")
                throw new DataBaseException(string.Format(Strings.InvalidTagDescriptorTable, Name));

            // GetColumn(0) is the record id column, so rows are paired across the two tables by
            // record id.
            Column recIdColumn = srcTagDescriptorTable.GetColumn(0);
            Column tagNameColumn = srcTagDescriptorTable.GetColumn(2);
            Column tagDescriptorIdColumn = srcTagDescriptorTable.GetColumn(3);

            return tagrecIds.Select(
                // Получили строку тегов
                tagrecId => new { tagrecId, nodeId = GetCellGuid(tagrecId, 1) }).Select(
                    // получили ид и имя ТИ редактируемого узла
                    tag => new
                    {
                        tagrecId = tag.tagrecId,
                        nodeId = tag.nodeId,
                        tagName = GetCellString(tag.tagrecId, 2)
                    }).Select(
                        // набор значений meValuesId данной редактируемой строки тегов
                        tag => new
                        {
                            tagrecId = tag.tagrecId,
                            nodeId = tag.nodeId,
                            tagName = tag.tagName,
                            tagDescriptorId = GetCellGuid(tag.tagrecId, 3)
                        }).Select(
                            // На входе Редактируемая строка и для нее - мы получили  новый ид по meValueId
                            tag => new
                            {
                                tag = tag,
                                srctagRecIds =
                        // список строк аналога по RecId и имени тега
                        srcTagDescriptorTable.Select(
                            srctagRecIdx =>
                            // Проверка, что RecTagId строки аналога совпадает с Shape
                            (recIdColumn.GetInt64(srctagRecIdx).Equals(tag.tagrecId)
                            // Проверка, что RecTagName или meValues строки аналога не совпадает с Shape
                             && (!tagNameColumn.GetString(srctagRecIdx).Equals(tag.tagName)
                             || !tagDescriptorIdColumn.GetGuid(srctagRecIdx)
                                  .Equals(tag.tagDescriptorId))))
                            }).Where(res => res.srctagRecIds.Length != 0).Select(result => result.tag.tagrecId).ToArray();
        }

        /// <summary>
        /// Keeps input ids that have no live row with the same record id in the source, so a
        /// soft-deleted source row counts as missing.
        /// </summary>
        internal long[] GetNonExistentTagDescriptorRowIds(Table srcTagDescriptorTable, IEnumerable<long> tagrecIds)
        {
            Constraints.ParameterNotNull(srcTagDescriptorTable, "srcTagDescriptorTable");

            if (Name != "TagDescriptorTable" || srcTagDescriptorTable.Name != "TagDescriptorTable")
                throw new DataBaseException(string.Format(Strings.InvalidTagDescriptorTable, Name));

            Column recIdColumn = srcTagDescriptorTable.GetColumn(0);

            return tagrecIds.Select(
                // Получили строку тегов
                tagrecId => new { tagrecId, nodeId = GetCellGuid(tagrecId, 1) }).Select(
                    tag => new
                    {
                        tag = tag,
                        srctagRecIds =
                        // список строк аналога по RecId и имени тега
                        srcTagDescriptorTable.Select(
                            srctagRecIdx =>
                            // Проверка, что RecTagId строки аналога совпадает с Shape
                            recIdColumn.GetInt64(srctagRecIdx).Equals(tag.tagrecId))
                    }).Where(res => res.srctagRecIds.Length == 0).Select(result => result.tag.tagrecId).ToArray();
        }

        /// <summary>
        /// Keeps input ids whose source row, paired by record id, sits under a different node but
        /// has the same name and the same descriptor id.
        /// </summary>
        internal long[] GetMovedToAnotherNodeTagDescriptorRowIds(Table srcTagDescriptorTable, IEnumerable<long> tagrecIds)
        {
            Constraints.ParameterNotNull(srcTagDescriptorTable, "srcTagDescriptorTable");

            if (Name != "TagDescriptorTable" || srcTagDescriptorTable.Name != "TagDescriptorTable")
                throw new DataBaseException(string.Format(Strings.InvalidTagDescriptorTable, Name));

            Column recIdColumn = srcTagDescriptorTable.GetColumn(0);
            Column nodeIdColumn = srcTagDescriptorTable.GetColumn(1);
            Column tagNameColumn = srcTagDescriptorTable.GetColumn(2);
            Column tagDescriptorIdColumn = srcTagDescriptorTable.GetColumn(3);

            return tagrecIds.Select(
                // Получили строку тегов
                tagrecId => new { tagrecId, nodeId = GetCellGuid(tagrecId, 1) }).Select(
                    // получили ид и имя ТИ редактируемого узла
                    tag => new
                    {
                        tagrecId = tag.tagrecId,
                        nodeId = tag.nodeId,
                        tagName = GetCellString(tag.tagrecId, 2)
                    }).Select(
                        // набор значений meValuesId данной редактируемой строки тегов
                        tag => new
                        {
                            tagrecId = tag.tagrecId,
                            nodeId = tag.nodeId,
                            tagName = tag.tagName,
                            tagDescriptorId = GetCellGuid(tag.tagrecId, 3)
                        }).Select(
                            // На входе Редактируемая строка и для нее - мы получили  новый ид по meValueId
                            tag => new
                            {
                                tag = tag,
                                srctagRecIds =
                        // список строк аналога по RecId и имени тега
                        srcTagDescriptorTable.Select(
                            srctagRecIdx =>
                            // Проверка, что RecTagId строки аналога совпадает с Shape
                            (recIdColumn.GetInt64(srctagRecIdx).Equals(tag.tagrecId)
                             && !nodeIdColumn.GetGuid(srctagRecIdx).Equals(tag.nodeId))
                                    // Проверка, что RecTagName строки аналога совпадает с Shape
                             && tagNameColumn.GetString(srctagRecIdx).Equals(tag.tagName)
                             && tagDescriptorIdColumn.GetGuid(srctagRecIdx).Equals(tag.tagDescriptorId))
                            }).Where(res => res.srctagRecIds.Length != 0).Select(result => result.tag.tagrecId).ToArray();

        }

        /// <summary>
        /// Refuses the descriptor table itself. For each live source row whose user column 1 holds
        /// srcTagDescriptorRecId, it looks for live rows of this table with tagDescriptorRecId in
        /// user column 1. With none, it adds a row and imports into it with mode 1; otherwise the
        /// first match is overwritten with mode 2, and only when forceOverwrite is set.
        /// </summary>
        internal void MergeData(Table srctagTable, long srcTagDescriptorRecId, long tagDescriptorRecId, bool forceOverwrite)
        {
            if (Name == "TagDescriptorTable")
                throw new DataBaseException(string.Format(Strings.InvalidTagTable, Name));

            foreach (long srctagRecId in srctagTable.Select(1, srcTagDescriptorRecId))
            {
                // Re-run on every pass, so the outcome for later source rows depends on what
                // ImportRow wrote into a row added on an earlier pass.
                long[] existingTags = Select(1, tagDescriptorRecId);
                long tagTableRecId = existingTags.Length == 0 ? AddRow() : existingTags[0];
                if (existingTags.Length == 0)
                    Utilities.ImportRow(this, tagTableRecId, srctagTable, srctagRecId, 1);
                else
                   if (forceOverwrite) Utilities.ImportRow(this, tagTableRecId, srctagTable, srctagRecId, 2);
            }
        }

        /// <summary>
        /// Works only on the table named ConditionsLogTable. Source rows are paired with rows of
        /// this table whose column named by cucID holds the source record id. Unmatched source rows
        /// get a new row imported with mode 1; matched ones are overwritten with mode 2 only under
        /// forceOverwrite.
        /// </summary>
        internal void MergeData(Table srctagTable, bool forceOverwrite)
        {
            var cucID = "{A3419015-36E9-478b-BB1C-525A64BD9B6D}"; // Колонка - Channel Unit ID
            if (Name != "ConditionsLogTable")
                throw new DataBaseException(string.Format(Strings.InvalidTagTable, Name));

            // The index is taken from the source's column descriptions but used in Select on this
            // table, so both tables are expected to share a column layout.
            var srcCucIDColIdx = srctagTable.Owner.ColumnDescriptions.IndexByName(cucID);
            // The enumerator yields only live record ids, so this set filters the Index walk
            // below, which also lists deleted rows.
            var liveSrcRecIds = new HashSet<long>(srctagTable);
        
            // Walks the source index, skipping deleted source rows. The record id
            // is matched against the value in the named column of this table.
            foreach (KeyValuePair<long, int> pair in srctagTable.Index)
            {
                var srctagRecId = pair.Key;
                if (!liveSrcRecIds.Contains(srctagRecId)) continue;
                // srctagRecId is a long, so the long overload of Select runs and compares values
                // through GetInt64.
                var existingTags = Select(srcCucIDColIdx, srctagRecId);
                var tagTableRecId = existingTags.Length == 0 ? AddRow() : existingTags[0];
                if (existingTags.Length == 0)
                    Utilities.ImportRow(this, tagTableRecId, srctagTable, srctagRecId, 1);
                else
                {
                    if (forceOverwrite) Utilities.ImportRow(this, tagTableRecId, srctagTable, srctagRecId, 2);
                }
            }
        }

        /// <summary>
        /// Writes a blank line and a summary line, then tab-separated lines of column names and
        /// column ids, a blank line, and one line per position. The internal deleted column appears
        /// first and deleted rows are written too. A null cell leaves an empty field, so three
        /// columns with a null middle value give a, tab, tab, c.
        /// </summary>
        internal void DumpData(TextWriter stream)
        {
            Constraints.ParameterNotNull(stream, "stream");

            stream.Write(Environment.NewLine);
            // m_columns.Count includes the internal deleted column, so Columns shows one more than
            // the user columns.
            stream.WriteLine("Table: {0}, Id: {1}, Rows: {2}, Columns: {3}",
                Name, Id, m_rows, m_columns.Count);

            bool isFirstColumn = true;
            stream.Write(Environment.NewLine);
            foreach (Column column in m_columns)
            {
                // The flag puts a tab before every value except the first, so no line ends in a
                // tab.
                if (isFirstColumn) isFirstColumn = false;
                else stream.Write("\t");
                stream.Write(column.Name);
            }

            stream.Write(Environment.NewLine);
            isFirstColumn = true;
            foreach (Column column in m_columns)
            {
                if (isFirstColumn) isFirstColumn = false;
                else stream.Write("\t");
                stream.Write(column.Id);
            }
            stream.Write(Environment.NewLine);
            stream.Write(Environment.NewLine);

            for (int i = 0, j = m_rows; i < j; i++)
            {
                isFirstColumn = true;
                foreach (Column column in m_columns)
                {
                    if (isFirstColumn) isFirstColumn = false;
                    else stream.Write("\t");
                    object value = column.GetObject(i);
                    if (value != null) stream.Write(value.ToString());
                }

                stream.Write(Environment.NewLine);
            }
        }
    }
}
