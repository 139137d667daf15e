/*
 * Tree view controller for a DataGroup node. The prototype registers a table icon and an Edit task
 * verb, and Edit is the default verb. Edit is enabled only when the node is writable, while
 * copying to the buffer is always disabled. Running Edit opens the data group form on the stored
 * DataGroup and cancels the form's pending edit unless the dialog ends with OK.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Windows.Forms;

using Ralvatix.Connectors.SQLConnector.Design;
using Ralvatix.ObjectModel.ProjectManaging;
using Ralvatix.ObjectModel.Trees;
using Ralvatix.ObjectModel.ViewControllers;
using Ralvatix.Tools;
using Ralvatix.Tools.ViewControllers;

namespace Ralvatix.Connectors.SQLConnector.ViewControllers
{
    internal class DataGroupViewController : TaggedObjectViewController
    {
        #region Constants

        [SuppressMessage("Microsoft.Performance", "CA1810:InitializeReferenceTypeStaticFieldsInline", Justification = "Initialized in static constructor for fxCop")]
        public static readonly Guid EditVerbId = new Guid("{8D6FC6E3-CDBC-4198-A491-AFEF8F29F5DF}");
        #endregion

        #region SmallIconIndex

        public override int SmallIconIndex
        {
            get
            {
                return DefaultSmallIconIndex;
            }
        }

        #endregion


        /// <summary>
        /// Icon index registered once in InitializePrototype and copied into DefaultSmallIconIndex.
        /// </summary>
        private int m_connectorIconId;
 
        #region Verbs

        public override Guid DefaultVerb
        {
            get { return EditVerbId; }
        }

        #endregion

        #region DataGroup

        public DataGroup DataGroup
        {
            get
            {
                // Throws if ModelItem is not an ITaggedObjectTreeNode or if its stored object is
                // not a DataGroup.
                return (DataGroup) ((ITaggedObjectTreeNode) ModelItem).StoredObject;
            }
        }
        #endregion

        #region InitializePrototype

        protected override void InitializePrototype()
        {
            m_connectorIconId = ViewController.RegisterSmallIcon(Resources.LR.GetIcon("PrimitiveTable.ico"));
            DefaultSmallIconIndex = m_connectorIconId;
            OriginalTasksCommandVerbs.Add(new Verb(EditVerbId, Resources.Strings.Edit,
                                                   Resources.Strings.Edit_DataGroup_desc, null));
        }

        #endregion

        #region IsVerbEnabled

        protected override bool IsVerbEnabledImpl(Verb verb)
        {
            if (verb.Id == EditVerbId)
            {
                return !IsModelItemReadOnly;
            }
            // Copy to buffer is disabled for data groups whatever the read-only state.
            if (verb.Id == CopyToBufferVerbId)
            {
                return false;
            }
            return base.IsVerbEnabledImpl(verb);
        }
		#endregion

        #region Clone
        protected override object CloneImpl()
        {
            DataGroupViewController clone = (DataGroupViewController)base.CloneImpl();
            // Initialize only in the cloned instance (this) (not in the original one where DefaultVerb is called).
            if (clone.ModelItem != null)
            {
                // A clone without a model item is returned without this call.
                clone.Initialize();
            }
            return clone;
        }
        #endregion

		#region DoVerb
		protected override void DoVerbImpl(Guid verbId)
        {
            if (verbId == EditVerbId)
			{
				DoEditVerb();
				return;
			}
			base.DoVerbImpl(verbId);
		}

        private void DoEditVerb()
        {
            using (AddNewDataGroupFrom addNewDataGroupForm = new AddNewDataGroupFrom(DataGroup))
            {
                // Any result other than OK, such as Cancel or closing the window, leads to
                // CancelCurrentEdit on the form; the using block disposes the form either way.
                if (addNewDataGroupForm.ShowDialog() != DialogResult.OK)
                {
                    addNewDataGroupForm.CancelCurrentEdit();
                }
            }
        }
        #endregion
    }
}
