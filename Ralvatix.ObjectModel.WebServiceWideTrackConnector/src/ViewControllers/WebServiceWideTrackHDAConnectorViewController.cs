/*
 * Serves as the project-tree view controller for a historical data access connector, exposing
 * verbs that open dialogs to edit the connector, choose its web service, pick its tags and verify
 * them. IsVerbEnabledImpl decides which verbs are available, and DoVerbImpl routes each verb id to
 * one private handler. Every handler reaches the connector by casting ModelItem to
 * ITaggedObjectTreeNode and its StoredObject to the connector type. EditTags fills a tag picker
 * from the connector's descriptors and, on OK, reconciles the descriptors inside one undo
 * transaction. VerifyTags sends the descriptors to the web service's browse contract in batches of
 * at most MAX_TAG_COUNT and offers to remove those reported as failed.
 */
namespace Ralvatix.ObjectModel.WebServiceWideTrackConnector.ViewControllers
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Windows.Forms;
    using Ralvatix.Tools;
    using Ralvatix.Tools.HostFramework;
    using Ralvatix.Tools.Logging;
    using Ralvatix.Tools.UIBlocks;
    using Ralvatix.Tools.UIBlocks.HierarchicalPropertySheets;
    using Ralvatix.Tools.UndoServices;
    using Ralvatix.Tools.Utilities;
    using Ralvatix.ObjectModel.ProjectManaging;
    using Ralvatix.ObjectModel.WebServiceWideTrack.Configuration;
    using Ralvatix.ObjectModel.WebServiceWideTrack.Runtime;
    using Ralvatix.ObjectModel.TagManaging;
    using Ralvatix.ObjectModel.ViewControllers;
    using Ralvatix.ObjectModel.WebServiceWideTrack.Types;
    using Ralvatix.ObjectModel.WebServiceWideTrackConnector.Design;
    using Ralvatix.ObjectModel.WebServiceWideTrackConnector.TagManaging;
    using Ralvatix.ObjectModel.WebServicesInterfaces;
    using Ralvatix.ObjectModel.Trees;
    using Resources;

    /// <summary>
    /// WideTrack Historical Data Access Connector ViewController
    /// </summary>
    internal sealed class WebServiceWideTrackHDAConnectorViewController : TaggedObjectViewController
    {
        /// <summary>
        /// Only the edit-connector and edit-tags verbs are added to the task verbs in
        /// InitializePrototype; this id and VERIFY_TAGS_VERB_ID are still recognised by
        /// IsVerbEnabledImpl and DoVerbImpl.
        /// </summary>
        internal static readonly Guid WEB_SERVICE_SELECTION_VERB_ID = new Guid("D2A42044-FC45-4269-9B9A-7F16E4FD9437");

        internal static readonly Guid EDIT_CONNECTOR_VERB_ID = new Guid("07B8C41B-0B51-42d8-AACA-23BDF8218751");

        internal static readonly Guid EDIT_TAGS_VERB_ID = new Guid("E0361F72-0A54-48ff-9C69-BE27AD204506");
        
        internal static readonly Guid VERIFY_TAGS_VERB_ID = new Guid("27443BFB-E6D7-4d47-A948-34ABBA998705");

        /// <summary>
        /// Upper bound for the batch size accepted by the static VerifyTags, and the batch size the
        /// instance verification passes to it; the progress step count is derived from it as well.
        /// </summary>
        private const Int32 MAX_TAG_COUNT = 10000;


        /// <inheritdoc/>
        protected override void InitializePrototype()
        {
            OriginalTasksCommandVerbs.Add(new Verb(EDIT_CONNECTOR_VERB_ID, Strings.WebServiceWideTrackConnectorEdit, Strings.WebServiceWideTrackConnectorEdit, null));
            OriginalTasksCommandVerbs.Add(new Verb(EDIT_TAGS_VERB_ID, Strings.WebServiceWideTrackTagsEdit, Strings.WebServiceWideTrackTagsEdit, null));
            base.InitializePrototype();
            // The icon is registered once per prototype at 16x16, and its index is kept in
            // DefaultSmallIconIndex, which SmallIconIndex returns.
            DefaultSmallIconIndex = RegisterSmallIcon(new System.Drawing.Icon(Resources.LR.GetIcon("WideTrackHDAConnector.ico"), 16, 16));
        }


        /// <summary>
        /// Индекс иконки, используемой для отображения в дереве проекта.
        /// </summary>
        public override Int32 SmallIconIndex
        {
            get { return DefaultSmallIconIndex; }
        }

        /// <summary>
        /// Глагол объекта, который идентифицирует действие по умолчанию в контекстном меню.
        /// </summary>
        public override Guid DefaultVerb
        {
            get { return EDIT_CONNECTOR_VERB_ID; }
        }

        /// <summary>
        /// возвращает true, если соответствующий глагон доступен в контекстном меню или в панели задач
        /// </summary>
        /// <param name="verb">глагол, для которого выполняется проверка доступности</param>
        /// <returns>true, если глагон доступен</returns>
        protected override Boolean IsVerbEnabledImpl(Verb verb)
        {
            // Editing the connector stays enabled on a read-only item, because Edit passes
            // IsModelItemReadOnly on to the dialog; the three verbs below need a writable item.
            if (verb.Id == EDIT_CONNECTOR_VERB_ID) return true;
            if (verb.Id == WEB_SERVICE_SELECTION_VERB_ID || verb.Id == EDIT_TAGS_VERB_ID ||
                verb.Id == VERIFY_TAGS_VERB_ID)
            {
                return IsModelItemReadOnly == false;
            }
            return base.IsVerbEnabledImpl(verb);
        }

        /// <summary>
        /// выполняет глагон, осуществляет валидацию глаголов с учетом <see cref="TaggedObjectViewController.IsVerbEnabledImpl"/>
        /// </summary>
        /// <param name="verbId">идентификатор вызываемого глагола</param>
        /// <exception cref="ArgumentException"><paramref name="verbId"/> не содержит в себе корректного идентификатора глагола</exception>
        /// <exception cref="InvalidOperationException">глагол на момент вызова одинаково имеет статус недоступного или не существует для данного объекта</exception>
        protected override void DoVerbImpl(Guid verbId)
        {
            // Each known verb runs its handler and returns; any other id goes to the base
            // implementation, which the documented exceptions above refer to.
            if (verbId == WEB_SERVICE_SELECTION_VERB_ID)
            {
                SelectWebService();
                return;
            }
            if (verbId == EDIT_CONNECTOR_VERB_ID)
            {
                Edit();
                return;
            }
            if (verbId == EDIT_TAGS_VERB_ID)
            {
                EditTags();
                return;
            }
            if (verbId == VERIFY_TAGS_VERB_ID)
            {
                VerifyTags();
                return;
            }
            base.DoVerbImpl(verbId);
        }

        #region Edit

        private void Edit()
        {
            // The cast throws InvalidCastException if ModelItem is not an ITaggedObjectTreeNode or
            // its stored object is of another type.
            var connector = (WebServiceWideTrackHDAConnectorObject)((ITaggedObjectTreeNode)ModelItem).StoredObject;
            // The image list outlives the dialog because the using blocks are nested; the icons
            // are added in the order 0 and 1, which are the image indices passed when the two
            // property sheets are added below.
            using (var icons = new ImageList())
            {
                using (var dialog = new PropertySheetsDialog(IsModelItemReadOnly))
                {
                    icons.Images.Add(Resources.LR.GetIcon("Data.ico"));
                    icons.Images.Add(Resources.LR.GetIcon("ClockWithTag.ico"));

                    dialog.Text = Strings.WebServiceWideTrackHDAConnectorSettings;
                    // Changes made in the dialog go to the current undo policy under the given
                    // undo message.
                    dialog.UndoPolicy = UndoPolicy.Current;
                    dialog.UndoMessage = Strings.WebServiceWideTrackConnectorChanged;
                    dialog.PropertySheetContainerControl.PropertySheetTree.ImageList = icons;
                    dialog.ShowInTaskbar = false;

                    // The general page gets both the connector and the web service manager taken
                    // from it.
                    var pageGeneral = new WebServiceWideTrackHDAConnectionControl
                        {
                            Dock = DockStyle.Fill,
                            WebSvcManager = connector.GetWebServiceManager(),
                            Connector = connector
                        };
                    dialog.PropertySheetContainerControl.PropertySheets.Add(pageGeneral, Strings.WebServiceConnection, 0);

                    var pageCallSettings = new WebServiceWideTrackHDACallSettingsControl(connector)
                        {
                            Dock = DockStyle.Fill
                        };
                    dialog.PropertySheetContainerControl.PropertySheets.Add(pageCallSettings, Strings.WebServiceConnectorCalls, 1);

                    dialog.ShowDialog();
                }
            }
        }

        #endregion Edit

        #region Tag/items selection

        private void SelectWebService()
        {
            var connector = (WebServiceWideTrackHDAConnectorObject)((ITaggedObjectTreeNode)ModelItem).StoredObject;

            // Shows the same connection control as the general page of Edit, but alone in a simple
            // dialog, with no docking and no icon list.
            using (var dialog = new PropertySheetSimpleDialog(IsModelItemReadOnly))
            {
                var pageGeneral = new WebServiceWideTrackHDAConnectionControl
                    {
                        WebSvcManager = connector.GetWebServiceManager(),
                        Connector = connector
                    };

                dialog.ShowIcon = false;
                dialog.Text = Strings.WebServiceSelection;
                dialog.SetControl(pageGeneral);
                dialog.ShowInTaskbar = false;
                dialog.ShowDialog();
            }
        }
        #endregion

        private void EditTags()
        {
            var connector = (WebServiceWideTrackHDAConnectorObject)((ITaggedObjectTreeNode)ModelItem).StoredObject;
            // A null StoredObject casts to null, so the handler simply returns without any
            // message.
            if (connector == null)
            {
                return;
            }

            IWebSvcService webSvc = connector.GetWebService();
            // With no resolved service the message depends on the id: an empty Guid means no
            // service was chosen, otherwise the id is formatted into the not-found text.
            if (webSvc == null)
            {
                using (var msgDlg = new MessageDialog(connector.WebServiceId == Guid.Empty
                                                          ? Strings.WebServiceNotSelected
                                                          : String.Format(Strings.WebServiceNotFound, connector.WebServiceId)))
                {
                    msgDlg.ShowDialog();
                }
                return;
            }

            // The configuration is cast from GetService, which throws if the service returns
            // another type, and is disposed when the handler ends, after the dialog is closed.
            using (var wtConfig = (IWtWebServiceConfiguration) webSvc.GetService(typeof (IWtWebServiceConfiguration)))
            {
                using (var dialog = new PropertySheetSimpleDialog(IsModelItemReadOnly))
                {
                    // The picker gets the metadata endpoint and, as its work endpoint, the
                    // connector's historical endpoint.
                    var pageTags = new SelectWideTrackTagsControl
                        {
                            WebServiceConfiguration = wtConfig,
                            MetadataEndPointId = connector.MetadataEndPointId,
                            WorkEndPointId = connector.HistoricalEndPointId,
                            LogTrace = WebServiceWideTrackHDAConnectorLog.Trace,
                            HELP_TOPIC_ID = "SelectWebServiceWideTrackHDAConnectorTags"
                        };

                    // The picker is pre-checked with the existing descriptors: each becomes a
                    // checked item with its id and full path, plus every non-service attribute
                    // with its name, its value type converted to an Int32 type id, and its
                    // read-only flag.
                    foreach (var checkedItem in connector.TagDescriptors.OfType<WebServiceWideTrackHDATagDescriptor>().Select(
                            tag => new SelectWideTrackTagsControl.CheckedTagItem(new WtTagItem(tag.WideTrackTagId, tag.FullPath))
                                {
                                    Attributes = tag.GetAttributeDescriptorsExceptService().Select(attr => new
                                        WtTagAttributeItem(attr.Name, (Int32) WtTypeConverterHelper.GetWtTypeId(attr.ValueType), attr.IsValueReadOnly)).ToArray()
                                }))
                    {
                        pageTags.CheckedItems.Add(checkedItem);
                    }

                    dialog.Icon = Resources.LR.GetIcon("Database.ico");
                    dialog.Text = String.Format("{0} - {1}", Strings.WebServiceWideTrackTagsEdit, connector.Name);
                    dialog.SetControl(pageTags);
                    dialog.Size = new System.Drawing.Size(700, 550);

                    dialog.ShowInTaskbar = false;
                    // Only OK applies the selection; any other result leaves the descriptors
                    // untouched.
                    if (dialog.ShowDialog() == DialogResult.OK)
                    {
                        UpdateTagDescriptorFromWebServiceItems(connector, pageTags.CheckedItems);
                    }
                }
            }
        }

        /// <summary>
        /// Reconciles the connector's descriptors with the checked items: descriptors with no
        /// matching unchanged item are removed, matching ones keep their object and get the new
        /// path, and the remaining items become new descriptors.
        /// </summary>
        private static void UpdateTagDescriptorFromWebServiceItems(
            WebServiceWideTrackHDAConnectorObject connector,
            ICollection<SelectWideTrackTagsControl.CheckedTagItem> checkedItems)
        {
            Constraints.ParameterNotNull(connector, "connector");
            Constraints.ParameterNotNull(checkedItems, "checkedItems");

            // All removals and additions share one transaction so they form a single undo step;
            // Create may return null, in which case the edits still run and only Commit is
            // skipped.
            using (var trans = TransactionSequence.Create(
            UndoPolicy.Current,
            String.Format(Strings.WebServiceWideTrackConnectorUpdateTags, connector.Name)))
            {
                var tagsToRemove = new List<WebServiceWideTrackHDATagDescriptor>();

                // The step count is existing descriptors plus checked items, matching one DoStep
                // per iteration of each of the two loops below.
                using (new LongProcessUI(connector.TagDescriptors.OfType<WebServiceWideTrackHDATagDescriptor>().Count() + checkedItems.Count))
                {
                    foreach (var tag in connector.TagDescriptors.OfType<WebServiceWideTrackHDATagDescriptor>())
                    {
                        // A descriptor is dropped when no checked item both has its id and
                        // unchanged attributes. Example: descriptor 5 with item 5 whose attributes
                        // differ is dropped here and re-created below; with no checked items at
                        // all, All is true and every descriptor is dropped.
                        if (checkedItems.All(item => item.Id != tag.WideTrackTagId || tag.IsWideTrackTagChanged(item.Attributes)))
                        {
                            tagsToRemove.Add(tag);
                        }
                        LongProcessUI.DoStep();
                    }

                    // Removal is done after the enumeration so the collection is not modified
                    // while being iterated.
                    tagsToRemove.ForEach(tag => connector.TagDescriptors.Remove(tag));

                    foreach (var item in checkedItems)
                    {
                        // After the removal pass, a descriptor still found by id has attributes
                        // unchanged against this item, so it is kept and only its path is
                        // refreshed; otherwise a new descriptor is created from the item.
                        WebServiceWideTrackHDATagDescriptor tagDescr =
                            connector.TagDescriptors.OfType<WebServiceWideTrackHDATagDescriptor>().FirstOrDefault(
                                tag => tag.WideTrackTagId == item.Id);
                        if (tagDescr != null && !tagDescr.IsWideTrackTagChanged(item.Attributes))
                        {
                            tagDescr.FullPath = item.FullPath;
                        }
                        else
                        {
                            // When two checked items share an id, the first one's new descriptor
                            // is found by the second, which then only updates its path if the
                            // attributes match.
                            connector.TagDescriptors.Add(WebServiceWideTrackHDATagDescriptor.Create(connector, item.TagItem, item.Attributes));
                        }

                        LongProcessUI.DoStep();
                    }
                }

                if (trans != null)
                {
                    trans.Commit();
                }
            }
        }

        #region Диагностические сервисы синхронизации коннекторов

        private void VerifyTags()
        {
            // The verb passes false, so nothing is shown when every tag passes.
            VerifyTags((WebServiceWideTrackHDAConnectorObject)((ITaggedObjectTreeNode)ModelItem).StoredObject, false);
        }

        private static void VerifyTags(WebServiceWideTrackHDAConnectorObject connector, Boolean showSuccessMessage)
        {
            Constraints.ParameterNotNull(connector, "connector");

            // Verification runs only for a connector whose owner is an ObjectTreeNode and returns
            // silently otherwise; the cast throws if the connector is not a
            // ProjectItemBoundObject.
            if (! (((ProjectItemBoundObject) connector).Owner is ObjectTreeNode))
            {
                return;
            }

            IWebSvcService webSvc = connector.GetWebService();
            if (webSvc == null)
            {
                using (var msgDlg = new MessageDialog(connector.WebServiceId == Guid.Empty
                                                          ? Strings.WebServiceNotSelected
                                                          : String.Format(Strings.WebServiceNotFound, connector.WebServiceId)))
                {
                    msgDlg.ShowDialog();
                }
                return;
            }

            using (var wtConfig = (IWtWebServiceConfiguration)webSvc.GetService(typeof(IWtWebServiceConfiguration)))
            {
                // The endpoint configuration is looked up by the connector's metadata and
                // historical endpoint ids, and the batches are checked through it.
                IWtWebSvcRuntimeEndpointConfig endpointConfig = wtConfig.RuntimeDescriptor.QueryAsyncEndpointById_ConfigData(connector.MetadataEndPointId, connector.HistoricalEndPointId);

                var allWrongTags = new List<WtTagItemVerificationResult>();

                // Ceiling division giving one step per batch: 25000 descriptors give 2 + 1 = 3
                // steps, 20000 give 2 + 0 = 2, and none give 0.
                Int32 lpuStepCount = (connector.TagDescriptors.Count / MAX_TAG_COUNT) + ((connector.TagDescriptors.Count % MAX_TAG_COUNT == 0) ? 0 : 1);
                using (new AutoWaitCursor())
                using (new LongProcessUI(lpuStepCount))
                {
                    // One call covers all batches, because the static overload loops over the
                    // whole descriptor collection itself.
                    IList<WtTagItemVerificationResult> wrongTags = VerifyTags(connector, endpointConfig, wtConfig.ErrorProvider, MAX_TAG_COUNT);
                    allWrongTags.AddRange(wrongTags);
                }

                if (allWrongTags.Count == 0)
                {
                    if (showSuccessMessage)
                    {
                        MessageBox.Show(Strings.CheckingWideTrackTagsWasSuccessful, HostConfiguration.Instance.Name, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                    }
                    return;
                }

                // The dialog lists the failed tags with messages from the error provider; OK
                // removes the matching descriptors.
                using (var dlg = new ValidateWideTrackTagsDialog())
                {
                    dlg.ErrorProvider = wtConfig.ErrorProvider;
                    dlg.WrongTags = allWrongTags;

                    if (dlg.ShowDialog() == DialogResult.OK)
                    {
                        using (new LongProcessUI(allWrongTags.Count))
                        using (new AutoWaitCursor())
                        {
                            foreach (WtTagItemVerificationResult wrongTag in allWrongTags)
                            {
                                WebServiceWideTrackHDATagDescriptor tagDescr =
                                    connector.TagDescriptors.OfType<WebServiceWideTrackHDATagDescriptor>().FirstOrDefault(
                                        tag => tag.WideTrackTagId == wrongTag.TagId);

                                // A result whose id matches no descriptor, for example one already
                                // removed for an earlier result, is skipped without a progress
                                // step.
                                if (tagDescr != null)
                                {
                                    connector.TagDescriptors.Remove(tagDescr);
                                    LongProcessUI.DoStep();
                                }
                            }
                        }

                        allWrongTags.Clear();
                    }
                }
            }
        }

        /// <summary>
        /// Проверяет теги заданной группы <paramref name="group"/> на совместимость с соответствующей конечной точкой, описанной в конфигурации веб-службы <paramref name="wtConfig"/>.
        /// </summary>
        /// <param name="group">Группа тегов, которая подлежит проверке.</param>
        /// <param name="wtConfig">Класс для работы с конфигурацией которую следует проверять.</param>
        /// <param name="errorProvider">Предоставляет пользователю сообщение об ошибке на основании переданного кода ошибки</param>
        /// <param name="maxTagsSize">Кол-во тегов, которые будут проверяться за один вызов операции. (От 1 до 10 000 включительно).</param>
        /// <returns>Список тегов, не прошедших проверку.</returns>
        public static IList<WtTagItemVerificationResult> VerifyTags(
            ITaggedObject group,
            IWtWebSvcRuntimeEndpointConfig wtConfig,
            IWebSvcWin32ErrorProvider errorProvider,
            Int32 maxTagsSize)
        {
            // Rejects batch sizes outside 1 to 10000 inclusive.
            Constraints.CheckBounds(maxTagsSize, 1, MAX_TAG_COUNT, "maxTagsSize");

            var tagDescrCount = group.TagDescriptors.Count;
            var wrongTags = new List<WtTagItemVerificationResult>();
            // The loop is driven by the count of all descriptors. Example: 25000 descriptors with
            // size 10000 give i = 0, 10000 and 20000, and the last Take is Math.Min(10000, 5000) =
            // 5000.
            for (Int32 i = 0; i < tagDescrCount; i += maxTagsSize)
            {
                WtTagItem[] wideTrackTags = group.TagDescriptors.OfType<WebServiceWideTrackHDATagDescriptor>()
                                                 .Skip(i).Take(Math.Min(maxTagsSize, tagDescrCount - i))
                                                 .Select(tag => new WtTagItem(tag.WideTrackTagId, tag.FullPath))
                                                 .Distinct().ToArray();

                // One service call per batch; its results are read by position against the request
                // array.
                WtTagItemVerificationResult[] wtTagVerificationResults = wtConfig.BrowseContractConfig.VerifyTags(wideTrackTags);

                for (Int32 j = 0, count = wtTagVerificationResults.Length; j < count; j++)
                {
                    WtTagItemVerificationResult wtTagVerRes = wtTagVerificationResults[j];
                    Int32 errCode = wtTagVerRes.ErrorCode;
                    // A result with an empty FullId gets its path parts from the request item at
                    // the same index, which relies on results arriving in request order with no
                    // more entries than the request.
                    if (String.IsNullOrEmpty(wtTagVerRes.Item.FullId))
                    {
                        wtTagVerRes.Item.FullIdParts = wideTrackTags[j].FullIdParts;
                    }

                    // The error provider decides from the code whether a result failed; only
                    // failed results are returned.
                    if (errorProvider.IsFailed(errCode))
                    {
                        wrongTags.Add(wtTagVerRes);
                    }
                }

                // One step per batch, matching the lpuStepCount computed by the caller.
                LongProcessUI.DoStep();
            }

            return wrongTags;
        }
        #endregion Диагностические сервисы синхронизации коннекторов
    }
}
