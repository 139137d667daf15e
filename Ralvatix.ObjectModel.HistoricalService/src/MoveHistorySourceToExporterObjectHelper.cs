/*
 * Handles moving history sources onto an exporter. After the user accepts an options dialog, each
 * source becomes a new pen on the exporter stored at the target tree node. A pen is named from the
 * source's tag and attribute or from the default pen name, made unique by GetUniqueName, and bound
 * to the source's attribute and history settings group. When the dialog's header option is set,
 * CSV and XML exporters also get headers for each new pen, placed after the columns of the
 * existing pens. All changes are grouped into one undo transaction named by OperationName when
 * undo is available.
 */
using System;
using System.Collections;
using System.Collections.Specialized;
using System.Text.RegularExpressions;
using System.Windows.Forms;

using Ralvatix.ObjectModel.HistoricalService.Export;
using Ralvatix.ObjectModel.HistoricalService.Export.XmlExport;
using Ralvatix.ObjectModel.HistoricalService.Export.CsvExport;
using Ralvatix.ObjectModel.HistoricalService.Resources;
using Ralvatix.ObjectModel.HistoricalServiceInterfaces;
using Ralvatix.ObjectModel.HistoricalServiceInterfaces.TrendBinding;
using Ralvatix.ObjectModel.Binding;
using Ralvatix.ObjectModel.HistoricalService.ViewControllers;
using Ralvatix.ObjectModel.ProjectManaging;
using Ralvatix.ObjectModel.TagManaging;
using Ralvatix.ObjectModel.Trees;
using Ralvatix.Tools.UndoServices;
using Ralvatix.Tools.Utilities;
using Ralvatix.Tools.ViewControllers;

namespace Ralvatix.ObjectModel.HistoricalService
{
    public class MoveHistorySourceToExporterObjectHelper : CustomActionBase
    {
        #region CustomActionBase implementation...

        /// <override/>
        public override bool CheckAction(object parent, object child)
        {
            Constraints.CheckNotNull( parent, "parent" );
            Constraints.CheckNotNull( child, "child" );

            // Only the base check decides; the null checks above throw before it runs.
            if( !base.CheckAction( parent, child ) )
                return false;
            
            return true;
        }

        /// <override/> 
        public override void DoAction(object parent, IList children, UndoPolicy undoPolicy)
        {
            Constraints.CheckNotNull(parent, "parent");
            Constraints.CheckNotNull(children, "children");
            Constraints.CheckNotNull(undoPolicy, "undoPolicy");

            // If ChildType is set, every child must derive from it before the dialog is shown.
            if (base.ChildType != null)
            {
                for (int i = 0; i < children.Count; i++)
                {
                    Constraints.CheckInheritance(children[i].GetType(), string.Format("children[{0}]", i), base.ChildType);
                }
            }

            object transaction = null;

            bool visionCheck = false;
            bool titleCheck = false;
            bool nameCheck = false;
            using (ExporterMoveOptionsForm optionForm = new ExporterMoveOptionsForm())
            {
                // Cancelling the dialog leaves the exporter unchanged and opens no transaction.
                if (optionForm.ShowDialog() == DialogResult.OK)
                {
                    visionCheck = true;
                    titleCheck = optionForm.ColontitulCheck;
                    nameCheck = optionForm.NameFromPenNameCheck;
                }
            }

            if (visionCheck)
            {
                // A transaction is opened only when undo is possible and the dialog was accepted,
                // and it is then committed.
                if (undoPolicy.CanUndo())
                    transaction = undoPolicy.BeginTransactionSequence(this.OperationName);

                // A target that is not a tagged tree node holding an ExporterBase is left
                // unchanged, but a transaction that was opened is still committed.
                ITaggedObjectTreeNode node = parent as ITaggedObjectTreeNode;
                if (node != null)
                {
                    ExporterBase exp = ((ITreeNode)node).StoredObject as ExporterBase;
                    if (exp != null)
                    {
                        StringCollection names = new StringCollection();
                        int indexCount = 0;
                        if (exp.Pens.Count > 0)
                        {
                            indexCount = exp.Pens.Count;
                        }

                        int indexColumn = 0;
                        // The first free header column follows the existing pens: Changing gives
                        // each pen two columns, and Interval reserves one column plus one per pen.
                        // With 3 pens, Changing starts at 6 and adds headers at 7 and 8, while
                        // Interval starts at 4 and adds one at 5.
                        if (exp.FetchingTechnique == ExporterFetchingTechnique.Changing)
                        {
                            indexColumn = indexCount * 2;
                        }
                        if (exp.FetchingTechnique == ExporterFetchingTechnique.Interval)
                        {
                            indexColumn = indexCount + 1;
                        }

                        // Each child is cast to HistorySource, so a child of another type throws
                        // here.
                        foreach (HistorySource obj in children)
                        {
                            indexCount++;

                            HistorySource source = obj as HistorySource;
                            if (source != null)
                            {
                                if (exp.Pens.Count > 0)
                                {
                                    // Existing names are re-read from the exporter for each source
                                    // once it has pens; while it has none, the list stays empty
                                    // and new names are checked against nothing.
                                    names = exp.GetExistingChildNames();
                                }

                                ExporterPenInfo penInfo = new ExporterPenInfo(exp.Pens);

                                if (nameCheck)
                                {
                                    // With the name option, a pen is named tag_attribute (for
                                    // example Pump_Value), and it is made unique only when that
                                    // name is already taken.
                                    string sourceName = source.Tag + "_" + source.Attribute;
                                    if (names.Contains(sourceName))
                                    {
                                        penInfo.Name = GetUniqueName(sourceName, names);
                                    }
                                    else
                                    {
                                        penInfo.Name = sourceName;
                                    }
                                }
                                else
                                {
                                    // Without the name option, the default pen name always goes
                                    // through GetUniqueName.
                                    penInfo.Name = GetUniqueName(Strings.Pen, names);
                                }

   
                                // The binding points at the source's attribute in the context of
                                // the target node and records the name of the source's settings
                                // group.
                                BindingToAttribute binding = new BindingToAttribute();
                                binding.AttributeLocator = GetHistorySourceAttributeLocator(source, parent);
                                binding.HistorySettingsGroupName = GetHistorySettingsGroupName(source);
                                penInfo.Source = new PenSourceInfo(binding);

                                exp.Pens.Add(penInfo);
                                // The exporter is marked dirty after each pen.
                                exp.IsDirty = true;

                                if (titleCheck)
                                {
                                    if (exp.FetchingTechnique == ExporterFetchingTechnique.Changing)
                                    {
                                        CsvExporter csvExp = exp as CsvExporter;
                                        if (csvExp != null)
                                        {
                                            // A CSV exporter fetching on change gets a time header
                                            // (the time resource string followed by the pen name)
                                            // and a value header, in the next two columns.
                                            CsvHeadline Time = new CsvHeadline(csvExp.Headers);
                                            Time.Name = Strings.Time + penInfo.Name;
                                            Time.Column = indexColumn + 1;
                                            csvExp.Headers.Add(Time);

                                            CsvHeadline Value = new CsvHeadline(csvExp.Headers);
                                            Value.Name = penInfo.Name;
                                            Value.Column = indexColumn + 2;
                                            csvExp.Headers.Add(Value);

                                            csvExp.IsDirty = true;
                                            // The column index advances by the two columns just
                                            // used, so the next pen's headers follow them.
                                            indexColumn = indexColumn + 2;
                                        }
                                        XmlExporter xmlExp = exp as XmlExporter;                                        
                                        if (xmlExp != null)
                                        {
                                            // XML exporters get one head per pen, with both name
                                            // and value set to the pen name, and they keep no
                                            // column index.
                                            XmlHeadline Time = new XmlHeadline(xmlExp.Heads);
                                            Time.Name = penInfo.Name;
                                            Time.Value = penInfo.Name;
                                            xmlExp.Heads.Add(Time);
                                            xmlExp.IsDirty = true;
                                        }
                                    }
                                    if (exp.FetchingTechnique == ExporterFetchingTechnique.Interval)
                                    {
                                        CsvExporter csvExp = exp as CsvExporter;
                                        if (csvExp != null)
                                        {
                                            // An interval CSV exporter gets a single header per
                                            // pen, named after the pen, in the next column.
                                            CsvHeadline Name = new CsvHeadline(csvExp.Headers);
                                            Name.Name = penInfo.Name;
                                            Name.Column = indexColumn + 1;
                                            csvExp.Headers.Add(Name);
                                            csvExp.IsDirty = true;
                                            indexColumn = indexColumn + 1;
                                        }
                                        XmlExporter xmlExp = exp as XmlExporter;
                                        if (xmlExp != null)
                                        {
                                            XmlHeadline Time = new XmlHeadline(xmlExp.Heads);
                                            Time.Name = penInfo.Name;
                                            Time.Value = penInfo.Name;
                                            xmlExp.Heads.Add(Time);
                                            xmlExp.IsDirty = true;
                                        }
                                    }
                                }
                            }
                        }
                    }
                }

                // The transaction is committed only if it was opened, after all pens are added.
                if (transaction != null)
                    undoPolicy.CommitTransactionSequence(transaction);
            }
        }

        /// <summary>
        /// If any item starts with name, the result is name, underscore, one more than the highest
        /// of the last numbers found in the remainders of such items. For "Pen" with items "Pen_2" and
        /// "Pen_5" this gives "Pen_6"; with no match the name is kept as it is.
        /// </summary>
        public static string GetUniqueName(string name, StringCollection items)
        {
            int count1 = 0;
            bool id = false;
            string unicName = name;
            foreach (string child in items)
            {
                if (child.StartsWith(name))
                {
                    // Replace removes every occurrence of name, not only the leading one.
                    string name1 = child.Replace(name, "");
                    id = true;
                    // The pattern takes the last run of digits: a remainder of _12a3 gives 3.
                    Match m = Regex.Match(name1, "(\\d+)(?!.*\\d)");
                    // A digit run beyond the int range makes Convert.ToInt32 throw.
                    if (!string.IsNullOrEmpty(m.Value))
                    {
                        // The highest suffix among matching items decides the count.
                        count1 = Math.Max(count1, Convert.ToInt32(m.Value));
                    }
                }
            }
            // Any match sets id, even an item equal to name or one without digits, so Pen alone
            // among the items yields Pen_1.
            if (id == true)
            {
                count1 = count1 + 1;
                unicName = string.Format("{0}_{1}", name, count1);
            }
            return unicName;
        }

        private static IHistoricalManager GetHistoricalManager( IHistorySource historySource )
        {
            // The manager is the IHistoricalManager service of the project item that owns the
            // source's node.
            IProjectItem item = Project.Instance.ProjectItems[ historySource.Node.ProjectItemId ];

            if( item == null )
                return null;

            return (IHistoricalManager)item.GetService( typeof( IHistoricalManager ) );
        }

        private static string GetHistorySettingsGroupName( IHistorySource source )
        {
            IHistoricalManager manager = GetHistoricalManager( source );

            // With no owning project item, the group name is empty.
            if( manager == null )
                return string.Empty;

            return manager.HistorySettingsGroups[ source.SettingsGroupId ].Name;
        }

        private static AttributeDescriptorLocator GetHistorySourceAttributeLocator( IHistorySource pen, object context )
        {
            if( pen == null )
                return null;

            // The found node is cast directly, so a node of another type throws instead of giving
            // null.
            TaggedObjectPrimaryTreeNode node = (TaggedObjectPrimaryTreeNode)pen.Node.Find( pen );

            if( node == null )
                return null;

            ITaggedObject holder = node.PeekObject();

            if( holder == null )
                return null;

            TagDescriptor tagDescriptor = holder.TagDescriptors[ pen.Tag ];

            if( tagDescriptor == null )
                return null;

            // This is the same descriptor lookup as in HistorySourceBinderFactory, ending in an
            // attribute locator that uses the preferred path type for the context.
            return AttributeDescriptorLocator.Load( tagDescriptor, pen.Attribute,
                        context, TagDescriptorLocator.GetPreferredPathType( tagDescriptor, context ) );
        }

        #endregion

        /// <override/>
        protected override string OperationName
        {
            get
            {
                // This string also names the undo transaction opened in DoAction.
                return Strings.AddPenToExporterByMoved;
            }
        }
    }
}
