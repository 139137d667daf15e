/*
 * Tree-view behavior for connector objects. The icon comes from the per-factory index
 * AssemblyInitializer stored, and the property grid shows both the wrapper and its plugin
 * connector. Two task verbs open the connector's settings editor and its tag editor. Both run the
 * plugin's dialog, then apply the result inside an undo transaction sequence when undo is
 * available. The tag path also checks added tags against the tag license and lets the user go on
 * past a license failure.
 */
using System;
using System.Collections.Generic;
using Ralvatix.ObjectModel.ConnectorBase.TagManaging;
using Ralvatix.ObjectModel.ViewControllers;
using Ralvatix.Tools;
using Ralvatix.Tools.Logging;
using Ralvatix.Tools.Security;
using Ralvatix.Tools.Utilities;
using Ralvatix.Tools.ViewControllers;
using Ralvatix.ObjectModel.TagManaging;
using Ralvatix.ObjectModel.Trees;

namespace Ralvatix.ObjectModel.ConnectorBase.ViewControllers
{
    sealed internal class ConnectorViewController : TaggedObjectViewController
    {
        public override Int32 SmallIconIndex
        {
            get { return AssemblyInitializer.QueryIconIndex(Connector.ConnectorFactoryId); }
        }

        /// <summary>
        /// Casts the model item's stored object; AssemblyInitializer registers this controller for
        /// ConnectorObject.
        /// </summary>
        public ConnectorObject Connector
        {
            get { return (ConnectorObject)((ITaggedObjectTreeNode)ModelItem).StoredObject; }
        }

        protected override System.Diagnostics.TraceSource TraceSource
        {
            get { return ObjectModelLog.Trace; }
        }

        public override Object[] GetObjectsForProperties()
        {
            return new Object[] { Connector, Connector.Connector };
        }

        /// <summary>
        /// Fixed ids that tie the verbs added in InitializePrototype to the enable checks and
        /// dispatch below.
        /// </summary>
        static readonly Guid EditVerbId = new Guid("31660B00-3CD4-4a08-BF14-37861F2BFC81");
        static readonly Guid EditTagsVerbId = new Guid("352C13E9-9462-4259-BAA3-974144A0B057");

        public static Int32 RegisterIcon(IConnectorFactory factory)
        {
            return RegisterSmallIcon(factory.Icon);
        }

        /// <summary>
        /// Settings editing is always enabled; tag editing is disabled on read-only model items.
        /// </summary>
        protected override Boolean IsVerbEnabledImpl(Verb verb)
        {
            if (verb.Id == EditVerbId)
            {
                return true;
            }
            if (verb.Id == EditTagsVerbId)
            {
                return IsModelItemReadOnly == false;
            }
            return base.IsVerbEnabledImpl(verb);
        }

        protected override void DoVerbImpl(Guid verbId)
        {
            if (verbId == EditVerbId)
            {
                DoEditVerb(Connector);
                return;
            }
            if (verbId == EditTagsVerbId)
            {
                EditTagsVerb(Connector);
                return;
            }
            base.DoVerbImpl(verbId);
        }

        protected override void InitializePrototype()
        {
            OriginalTasksCommandVerbs.Add(new Verb(
                EditVerbId,
                Resources.Strings.Edit,
                Resources.Strings.EditConnectorDescription));
            OriginalTasksCommandVerbs.Add(new Verb(
                EditTagsVerbId,
                Resources.Strings.EditTags,
                Resources.Strings.EditTagsConnectorDescription));
            base.InitializePrototype();
        }

        /// <summary>
        /// Errors from the plugin's Edit are rolled back, logged and not passed on to the caller;
        /// success commits the sequence.
        /// </summary>
        static void DoEditVerb(ConnectorObject connector)
        {
            String transactionName = StringUtilities.Format(Resources.Strings.ConnectorUpdateSettings, connector.Name);
            Object obj = null;

            if (connector.UndoPolicy.CanUndo())
            {
                obj = connector.UndoPolicy.BeginTransactionSequence(transactionName);
            }
            try
            {
                connector.Connector.Edit();
            }
            catch (Exception exception)
            {
                connector.UndoPolicy.RollbackTransactionSequence(obj);
                Log.TraceError(ObjectModelLog.Trace, exception);
                return;
            }
            connector.UndoPolicy.CommitTransactionSequence(obj);
        }

        /// <summary>
        /// Also called by NewConnectorWizard right after a connector is created.
        /// </summary>
        internal static void EditTagsVerb(ConnectorObject connector)
        {
            List<IConnectorTag> allTags = new List<IConnectorTag>(connector.TagDescriptors.Count);
            foreach (Object tagDescriptor in connector.TagDescriptors)
            {
                ConnectorTagDescriptor connectorTagDescriptor = tagDescriptor as ConnectorTagDescriptor;
                if (connectorTagDescriptor != null)
                {
                    allTags.Add(connectorTagDescriptor.Tag);
                }
            }
            IConnectorTag[] tags = allTags.ToArray();
            // The plugin may replace the array; when it returns false, nothing is applied.
            if (connector.Connector.EditTags(ref tags))
            {
                try
                {
                    // Only the growth is checked: 5 existing connector tags and 8 returned means 3
                    // extra tags are checked.
                    new TagsSourcesLicense().Check(tags.Length - connector.QueryConnectorTagsAmount());
                }
                catch (LicenseException exception)
                {
                    ObjectModelLog.Trace.TraceData(System.Diagnostics.TraceEventType.Information, 0, exception);
                    // The user can still accept the tags past the license limit; answering No
                    // leaves the descriptors unchanged.
                    if (System.Windows.Forms.MessageBox.Show(
                        exception.Message + Resources.Strings.AddUnlicensedTagsQuestion,
                        Tools.HostFramework.HostConfiguration.Instance.Name,
                        System.Windows.Forms.MessageBoxButtons.YesNo,
                        System.Windows.Forms.MessageBoxIcon.Warning,
                        System.Windows.Forms.MessageBoxDefaultButton.Button1,
                        UIUtilities.CreateMessageBoxOptions(null)) == System.Windows.Forms.DialogResult.No)
                    {
                        return;
                    }
                }
                try
                {
                    // Failures here are logged, not passed on; by then UpdateTagDescriptors has
                    // already rolled back its transaction.
                    connector.UpdateTagDescriptors(tags);
                }
                catch (Exception exception)
                {
                    Log.TraceError(ObjectModelLog.Trace, exception);
                }
            }
        }
    }
}
