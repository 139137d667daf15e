/*
 * Runs a seven-step wizard that builds a web service from a metadata provider. The steps are:
 * choose a metadata source, run the chosen metadata builder, edit contracts, bindings, behaviors
 * and endpoints, then show a summary page. Edit opens the wizard inside an optional undo
 * transaction and, on OK, validates and applies before committing or rolling back. The wizard gets
 * its pages from GetWizardPageDescriptors and calls back into per-page create, next-page,
 * button-state and apply methods. Those callbacks share the current page id, the current sheet
 * controller and a per-page flag array that decides which pages navigation visits, while each page
 * logs progress into the provider's logger for the summary page to display.
 */
namespace Ralvatix.ObjectModel.WebServiceBase.Wizards
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Windows.Forms;
    using System.Drawing;

    using Ralvatix.Tools;
    using Ralvatix.Tools.Base;
    using Ralvatix.Tools.Logging;
    using Ralvatix.Tools.Utilities;
    using Ralvatix.Tools.UIBlocks;
    using Ralvatix.Tools.UIBlocks.Wizard;
    using Ralvatix.Tools.UIBlocks.Wizard.Design;
    using static Ralvatix.Tools.UIBlocks.Wizard.WizardBase;
    using Ralvatix.Tools.UIBlocks.HierarchicalPropertySheets;
    using Ralvatix.Tools.UIManager;
    using Ralvatix.ObjectModel.WebServiceBase;
    using Ralvatix.ObjectModel.WebServiceBase.Services;
    using Ralvatix.ObjectModel.WebServiceBase.Factory;
    using Ralvatix.ObjectModel.WebServiceBase.Editors;
    using Ralvatix.ObjectModel.WebServiceBase.Resources;
    using Ralvatix.ObjectModel.WebServiceBase.Metadata;
    using Ralvatix.ObjectModel.WebServiceBase.Bindings;
    using Ralvatix.ObjectModel.WebServiceBase.Behaviors;
    using Ralvatix.ObjectModel.WebServicesInterfaces;
    using Ralvatix.InterfaceProvider;

    public class WebServiceCreateWizardController : BaseSheetController, IWebServiceCreateWizardController
    {
        /// <summary>
        /// Set only while Edit is running the wizard; page callbacks that touch it must run inside
        /// that window.
        /// </summary>
        private WebServiceCreateWizard m_Wizard;
        private IWebMetadataProvider m_MetadataProvider;

        private const string _helpTopicID = "CreateWebService";
        /// <summary>
        /// Page ids double as indexes into m_NeedPages and, through ToString, as the page names
        /// used as dictionary keys and returned by the next and previous lookups, so they must stay
        /// 0 to WizardPagesCount - 1 in this order.
        /// </summary>
        private const int MetadataSourcePageId = 0;
        private const int MetadataBuilderPageId = 1;
        private const int ContractsPageId = 2;
        private const int BindingsPageId = 3;
        private const int BehaviorsPageId = 4;
        private const int EndpointsPageId = 5;
        private const int SummaryPageId = 6;
        private const int FirstPageNumber = 0;
        private const int WizardPagesCount = 7;
        /// <summary>
        /// One flag per page id; a false entry makes the next and previous searches skip that page.
        /// The constructor sets the flags from the number of registered builders, and the source
        /// and builder pages clear their own flag once applied with Next.
        /// </summary>
        private bool[] m_NeedPages = new bool[WizardPagesCount];

        private string m_UndoMessage = string.Empty;
        /// <summary>
        /// Stays -1 until the first page's create method runs; every page create method sets it,
        /// and the next, previous and button-state logic reads it rather than the page argument the
        /// wizard passes.
        /// </summary>
        private int m_CurrentPageId = -1;
        /// <summary>
        /// Controller of the page currently shown, replaced by each create method; the apply,
        /// validate, help and toolbar callbacks all act on its CurrentSheet.
        /// </summary>
        private BaseSheetController m_CurrentController;
        /// <summary>
        /// Builder type picked on the source page; the builder page passes it to the factory.
        /// </summary>
        private Guid m_TypeMetadataBuilderId = Guid.Empty;
        public event EditorChangedEventHandler EditorChanged;

        public WebServiceCreateWizardController(IWebMetadataProvider provider, bool isReadOnly)
            : base(isReadOnly)
        {
            Constraints.CheckNotNull(provider, "provider");
            this.m_MetadataProvider = provider;
            for (int i = 0; i < this.m_NeedPages.Length; i++)
                this.m_NeedPages[i] = true;

            // The number of builders registered for the provider's type chooses the pages. With
            // none, every flag is cleared, so IsAllowWork reports failure and FirstPageId falls
            // back to the summary page. With exactly one, only the source page is skipped; with
            // two or more, all seven pages stay.
            int countMetaverts = WebMetadataBuilderFactory.GetCreatedManagers(this.m_MetadataProvider.GetType()).Count;
            switch (countMetaverts)
            {
                case 0:
                    for (int i = 0; i < this.m_NeedPages.Length; i++)
                        this.m_NeedPages[i] = false;
                    break;

                case 1:
                    this.m_NeedPages[0] = false;
                    break;
            }
        }


        public override void Dispose()
        {
            base.Dispose();
        }

        /// <summary>
        /// A non-empty value makes Edit wrap the whole wizard run in an undo transaction sequence
        /// named by this text.
        /// </summary>
        public string UndoMessage
        {
            get
            {
                return this.m_UndoMessage;
            }
            set
            {
                this.m_UndoMessage = value;
            }
        }
        /// <summary>
        /// Read from the provider on each access, so it reflects whatever service the provider
        /// holds at that moment.
        /// </summary>
        public object EditingObject
        {
            get
            {
                return this.m_MetadataProvider.CurrentWebService;
            }
        }
        /// <summary>
        /// Returns a new empty list on every call; this controller reports no parent sheet
        /// controllers.
        /// </summary>
        public IList<ISheetController> ParentSheetControllers
        {
            get
            {
                return new List<ISheetController>();
            }
        }

        /// <summary>
        /// Returns true only when the wizard ends with OK and both validation and apply then
        /// succeed.
        /// </summary>
        public bool Edit(IWin32Window owner)
        {
            // Without an owner the wizard is parented to the shell's main frame, which is also the
            // window passed when a failure is logged.
            IWin32Window ceOwner = owner ?? Shell.Instance.MainFrame;
            DialogResult result = DialogResult.Cancel;
            object tran = null;
            // The transaction is opened only when UndoMessage is set; everything the pages apply
            // then commits or rolls back as one unit at the end.
            if (!string.IsNullOrEmpty(this.UndoMessage))
                tran = UndoPolicy.BeginTransactionSequence(this.UndoMessage);
            BeginEdit();
            try
            {
                this.m_Wizard = new WebServiceCreateWizard(this, this.Description)
                {
                    WizardIcon = this.Icon,
                    FormOwner = ceOwner,
                    ShowConfirmationWindow = true,
                };
                // Page callbacks run while Activate is in progress and may use m_Wizard, so the
                // field is assigned before this call and cleared only after it returns.
                this.m_Wizard.Activate();
                result = this.m_Wizard.Result;
            }
            catch (Exception ex)
            {
                // Any exception while building or running the wizard is logged and treated as
                // Cancel, so the cancel verb and the rollback still run.
                result = DialogResult.Cancel;
                Log.TraceError(TraceSource, ex, ceOwner);
            }
            finally
            {
                // Disposing in finally releases the wizard even when it throws; m_Wizard is null
                // again afterwards.
                if (this.m_Wizard is IDisposable)
                    (this.m_Wizard as IDisposable).Dispose();
                this.m_Wizard = null;
            }
            bool isDone = result == DialogResult.OK;
            if (isDone)
            {
                // Apply runs only when validation succeeds; a failed validation or apply turns the
                // result into false, which rolls the undo transaction back and reports a
                // non-commit to listeners.
                isDone = DoValidateVerb() && DoApplyVerb();
            }
            else
            {
                DoCancelVerb();
            }
            // EndEdit, the undo commit or rollback and the EditorChanged notification all follow
            // the same isDone value.
            EndEdit(isDone);
            if (tran != null)
            {
                if (isDone)
                    UndoPolicy.CommitTransactionSequence(tran);
                else
                    UndoPolicy.RollbackTransactionSequence(tran);
            }
            NotifyEditorChanged(isDone);

            return isDone;
        }

        public override string Description
        {
            get { return Strings.WebServiceCreateWizard; }
        }

        public override System.Drawing.Icon Icon
        {
            get { return LR.GetIcon(@"Properties.ico"); }
        }

        /// <summary>
        /// The controller owns no sheet of its own; each page's controller supplies the sheet the
        /// wizard shows.
        /// </summary>
        public override ISheetObject SheetObject
        {
            get { return null; }
        }
        protected override Control SheetObjectControl
        {
            get { return null; }
        }

        public override ISheet CreateParentSheet()
        {
            return null;
        }
        private void NotifyEditorChanged(bool bCommit)
        {
            // Copying the delegate to a local first avoids calling null if the last handler is
            // removed between the check and the invocation.
            EditorChangedEventHandler handler = this.EditorChanged;
            if (null != handler)
            {
                handler(this, new EditorChangedEventArgs(bCommit));
            }
        }

        /// <summary>
        /// Index of the first page still flagged as needed; with no flags set, as when no builders
        /// are registered, it falls back to the summary page id, 6.
        /// </summary>
        private int FirstPageId
        {
            get
            {
                for (int i = 0; i < this.m_NeedPages.Length; i++)
                    if (this.m_NeedPages[i])
                        return i;
                return SummaryPageId;
            }
        }

        /// <summary>
        /// Fails only when no page is needed, which the constructor produces when no builder is
        /// registered for the provider type; msg then holds a user-facing explanation, otherwise it
        /// is empty.
        /// </summary>
        public bool IsAllowWork(out string msg)
        {
            msg = string.Empty;

            if (this.m_NeedPages.Any(needed => needed))
                return true;

            msg = Strings.NoRegisteredWebServiceBuilders;
            return false;
        }
        /// <summary>
        /// Returns the id string of the first needed page after pageIndex, or null when none
        /// remain, which the button logic reads as being on the last page. The start is clamped to
        /// 0 so that -1 searches from the first page. Example: with flags 0 and 1 cleared and
        /// pageIndex 1, the scan starts at 2 and returns "2"; with pageIndex 6 it starts at 7 and
        /// returns null.
        /// </summary>
        private string GetNextPageName(int pageIndex)
        {
            int start = pageIndex + 1;
            if (start < 0) start = 0;
            for (int i = start; i < this.m_NeedPages.Length; i++)
            {
                if (this.m_NeedPages[i] == true)
                    return i.ToString();
            }

            //last page
            return null;
        }
        /// <summary>
        /// Mirror of GetNextPageName going backwards, with the start clamped to the last index.
        /// Because the source and builder pages clear their flags once applied, a scan from the
        /// contracts page (2) finds nothing and returns null, so Back stays disabled there.
        /// </summary>
        private string GetPrevPageName(int pageIndex)
        {
            int start = pageIndex - 1;
            if (start >= this.m_NeedPages.Length) start = this.m_NeedPages.Length - 1;
            for (int i = start; i >= 0; i--)
            {
                if (this.m_NeedPages[i] == true)
                    return i.ToString();
            }

            return null;
        }
        /// <summary>
        /// All seven pages are registered regardless of m_NeedPages; which ones are visited is
        /// decided only by the next and previous lookups. Keys are the page ids as strings,
        /// matching what GetNextPageName returns.
        /// </summary>
        public Dictionary<string, PageInfo> GetWizardPageDescriptors(out string firstPageId)
        {
            firstPageId = this.FirstPageId.ToString();

            Dictionary<string, PageInfo> dic = new Dictionary<string, PageInfo>(this.m_NeedPages.Length);
            dic[MetadataSourcePageId.ToString()] = new PageInfo(
                MetadataSourcePageId.ToString(),
                MetadataSourcePage_Create,
                Page_GetNextPage,
                MetadataSourcePage_GetButtonsState,
                MetadataSourcePage_ApplyChanges,
                Page_ShowHelp);

            dic[MetadataBuilderPageId.ToString()] = new PageInfo(
                MetadataBuilderPageId.ToString(),
                MetadataBuilderPage_Create,
                Page_GetNextPage,
                Page_GetButtonsState,
                MetadataBuilderPage_ApplyChanges,
                Page_ShowHelp);

            dic[ContractsPageId.ToString()] = new PageInfo(
                ContractsPageId.ToString(),
                ContractsPage_Create,
                Page_GetNextPage,
                Page_GetButtonsState,
                Page_ApplyChanges,
                Page_ShowHelp);

            dic[BindingsPageId.ToString()] = new PageInfo(
                BindingsPageId.ToString(),
                BindingsPage_Create,
                Page_GetNextPage,
                Page_GetButtonsState,
                Page_ApplyChanges,
                Page_ShowHelp);

            dic[BehaviorsPageId.ToString()] = new PageInfo(
                BehaviorsPageId.ToString(),
                BehaviorsPage_Create,
                Page_GetNextPage,
                Page_GetButtonsState,
                Page_ApplyChanges,
                Page_ShowHelp);

            dic[EndpointsPageId.ToString()] = new PageInfo(
                EndpointsPageId.ToString(),
                EndpointsPage_Create,
                Page_GetNextPage,
                Page_GetButtonsState,
                Page_ApplyChanges,
                Page_ShowHelp);

            // The summary page passes no help callback and adds a toolbar callback; its button and
            // apply methods work with Ok instead of Next.
            dic[SummaryPageId.ToString()] = new PageInfo(
                SummaryPageId.ToString(),
                SummaryPage_Create,
                Page_GetNextPage,
                SummaryPage_GetButtonsState,
                SummaryPage_ApplyChanges,
                null,
                SummaryPage_WorkWithToolBar);
            return dic;
        }

        #region page generic funcs & events
        /// <summary>
        /// Ignores the page argument and relies on m_CurrentPageId, which the shown page's create
        /// method set.
        /// </summary>
        private string Page_GetNextPage(IWizardPage page)
        {
            return this.GetNextPageName(this.m_CurrentPageId);
        }
        /// <summary>
        /// Serves pages 1 to 5. Next is enabled only when a later needed page exists and the
        /// current sheet validates, Back only when an earlier needed page exists, and Cancel
        /// always.
        /// </summary>
        private ButtonsState Page_GetButtonsState(IWizardPage page)
        {
            bool nextEnabled = this.m_CurrentController.Validate(this.m_CurrentController.CurrentSheet, false);
            bool isNext = !string.IsNullOrEmpty(this.GetNextPageName(this.m_CurrentPageId));
            bool isPrev = !string.IsNullOrEmpty(this.GetPrevPageName(this.m_CurrentPageId));

            List<KeyValuePair<ButtonStateEnum, WizardAction>> actions = new List<KeyValuePair<ButtonStateEnum, WizardAction>>
            {
                new KeyValuePair<ButtonStateEnum,WizardAction>(ButtonStateEnum.Disabled, WizardAction.Back),
            };
            if (isNext)
            {
                actions.Add(new KeyValuePair<ButtonStateEnum, WizardAction>(isPrev ? ButtonStateEnum.Enabled : ButtonStateEnum.Disabled, WizardAction.Back));
                // An invalid sheet disables the forward action. Next
                // moves forward on every page but the last.
                actions.Add(new KeyValuePair<ButtonStateEnum, WizardAction>(nextEnabled ? ButtonStateEnum.Enabled : ButtonStateEnum.Disabled, WizardAction.Next));
            }
            else
            {
                actions.Add(new KeyValuePair<ButtonStateEnum, WizardAction>(ButtonStateEnum.Disabled, WizardAction.Next));
                actions.Add(new KeyValuePair<ButtonStateEnum, WizardAction>(isPrev ? ButtonStateEnum.Enabled : ButtonStateEnum.Disabled, WizardAction.Back));
            }
            actions.Add(new KeyValuePair<ButtonStateEnum, WizardAction>(ButtonStateEnum.Enabled, WizardAction.Cancel));

            return new ButtonsState(actions);
        }
        /// <summary>
        /// Only Next commits the sheet and records a success entry in the log section the page
        /// opened; Back and Cancel apply nothing here.
        /// </summary>
        private void Page_ApplyChanges(IWizardPage page, WizardAction action)
        {
            if (action != WizardAction.Next)
                return;
            this.m_CurrentController.ApplyChanges(this.m_CurrentController.CurrentSheet, true);
            this.m_MetadataProvider.Logger.AddSuccessMessage();

        }

        private void Page_ShowHelp(IWizardPage page)
        {
            // Every sheet reaching this callback must implement IHelpSupport, since the cast is
            // unchecked; help is shown only when the sheet reports it available.
            if (((IHelpSupport)this.m_CurrentController.CurrentSheet).IsHelpAvailable)
                this.m_CurrentController.ShowHelp(this.m_CurrentController.CurrentSheet);
        }
        #endregion

        #region Page-0 Meta Provider
        /// <summary>
        /// ClearSection runs before AddSection, so the metadata source section starts empty each
        /// time this page is created.
        /// </summary>
        private BaseSheetController MetadataSourcePage_Create()
        {
            this.m_CurrentPageId = MetadataSourcePageId;
            this.m_CurrentController = new WebMetadataSourceSheetController(this.m_MetadataProvider);

            this.m_MetadataProvider.Logger.ClearSection(Strings.MetaSourceType);
            this.m_MetadataProvider.Logger.AddSection(Strings.MetaSourceType);

            return this.m_CurrentController;
        }
        /// <summary>
        /// First page: Back is always disabled, Next follows the sheet's validation, and Cancel is
        /// always enabled.
        /// </summary>
        private ButtonsState MetadataSourcePage_GetButtonsState(IWizardPage page)
        {
            bool nextEnabled = this.m_CurrentController.Validate(this.m_CurrentController.CurrentSheet, false);

            List<KeyValuePair<ButtonStateEnum, WizardAction>> actions = new List<KeyValuePair<ButtonStateEnum, WizardAction>>
            {
                new KeyValuePair<ButtonStateEnum,WizardAction>(ButtonStateEnum.Disabled, WizardAction.Back),
                new KeyValuePair<ButtonStateEnum, WizardAction>(ButtonStateEnum.Disabled, WizardAction.Next),
                new KeyValuePair<ButtonStateEnum, WizardAction>(nextEnabled ? ButtonStateEnum.Enabled : ButtonStateEnum.Disabled, WizardAction.Next),
                new KeyValuePair<ButtonStateEnum, WizardAction>(ButtonStateEnum.Enabled, WizardAction.Cancel)
            };
            return new ButtonsState(actions);
        }

        /// <summary>
        /// Leaving by anything other than Next only resets the wizard's dirty state. On Next, the
        /// chosen builder id and type name are read from the source controller and the choice is
        /// logged. The page's flag is then cleared so Back never returns to it.
        /// </summary>
        private void MetadataSourcePage_ApplyChanges(IWizardPage page, WizardAction action)
        {
            if (action != WizardAction.Next)
            {
                this.m_Wizard.ResetDirtyState();
                return;
            }
            this.m_CurrentController.ApplyChanges(this.m_CurrentController.CurrentSheet, true);

            string typeName;
            ((WebMetadataSourceSheetController)this.m_CurrentController).GetTypeInformation(out this.m_TypeMetadataBuilderId, out typeName);
            this.m_MetadataProvider.Logger.AddMessage(StringUtilities.FormatString(Strings.MetaChoose, typeName));

            this.m_NeedPages[this.m_CurrentPageId] = false;
            this.m_Wizard.ResetDirtyState();
        }
        #endregion

        #region Page-1 Meta Builder
        /// <summary>
        /// Uses the builder id stored by the source page's Next; the factory's result must derive
        /// from BaseSheetController or the cast throws.
        /// </summary>
        private BaseSheetController MetadataBuilderPage_Create()
        {
            this.m_CurrentPageId = MetadataBuilderPageId;
            this.m_CurrentController = (BaseSheetController)WebMetadataBuilderFactory.Create(this.m_TypeMetadataBuilderId, this.m_MetadataProvider);

            return this.m_CurrentController;
        }
        /// <summary>
        /// On Next the builder's sheet is applied and the page's flag cleared, so later pages
        /// cannot navigate back to it; unlike the generic apply, no success message is logged.
        /// </summary>
        private void MetadataBuilderPage_ApplyChanges(IWizardPage page, WizardAction action)
        {
            if (action != WizardAction.Next)
                return;
            this.m_CurrentController.ApplyChanges(this.m_CurrentController.CurrentSheet, true);
            this.m_NeedPages[this.m_CurrentPageId] = false;
        }
        #endregion

        #region Page-2 Wizard of Contracts
        /// <summary>
        /// Reads CurrentWebService when the page is created, after the metadata pages have been
        /// applied, and edits that service's contracts.
        /// </summary>
        private BaseSheetController ContractsPage_Create()
        {
            ServiceDescriptor currentService = this.m_MetadataProvider.CurrentWebService;

            this.m_CurrentPageId = ContractsPageId;
            this.m_CurrentController = new WebContractsSheetController(currentService.ContractsCollection, currentService.IsReadOnly);
            ((IHelpSupport)this.m_CurrentController.CurrentSheet).HelpTopic = _helpTopicID;

            this.m_MetadataProvider.Logger.ClearSection(Strings.MetaContractsPage);
            this.m_MetadataProvider.Logger.AddSection(Strings.MetaContractsPage);
            return this.m_CurrentController;
        }
        #endregion

        #region Page-3 Wizard of Bindings
        private BaseSheetController BindingsPage_Create()
        {
            ServiceDescriptor currentService = this.m_MetadataProvider.CurrentWebService;

            // Without an owner manager there are no shared bindings to offer.
            List<IWebSvcBinding> commonServicesBindings = currentService.OwnerManager != null ? currentService.OwnerManager.CommonBindings.ToList() : null;
            BindingDescriptorCollection commonWizardBndgs = null;
            var descriptorFactory = BaseBindingFactory.GetFactory(currentService.GetType());
            // If either the owner manager or a binding factory for the service type is missing,
            // the sheet controller gets a null common collection.
            if (commonServicesBindings != null && descriptorFactory != null)
            {
                var createdBndgs = descriptorFactory.GetCreatedBindings();
                // Keeps only shared bindings whose type GUID is a key of the factory's created
                // bindings. Example: shared bindings of types A, B and C, with only A and C known
                // to the factory, leave A and C. ToList takes a snapshot so Remove does not alter
                // the sequence being enumerated.
                foreach (var objToRemove in commonServicesBindings.Where(b => !createdBndgs.ContainsKey(b.GetType().GUID)).ToList())
                    commonServicesBindings.Remove(objToRemove);
                commonWizardBndgs = new BindingDescriptorCollection(currentService.OwnerManager as IModelItemOwner, commonServicesBindings, descriptorFactory);
            }

            this.m_CurrentPageId = BindingsPageId;
            this.m_CurrentController = new WebBindingsServiceSheetController(commonWizardBndgs, currentService.BindingsCollection, currentService.IsReadOnly);
            ((IHelpSupport)this.m_CurrentController.CurrentSheet).HelpTopic = _helpTopicID;

            this.m_MetadataProvider.Logger.ClearSection(Strings.MetaBindingsPage);
            this.m_MetadataProvider.Logger.AddSection(Strings.MetaBindingsPage);
            return this.m_CurrentController;
        }
        #endregion

        #region Page-4 Wizard of Behaviors
        private BaseSheetController BehaviorsPage_Create()
        {
            ServiceDescriptor currentService = this.m_MetadataProvider.CurrentWebService;

            List<IWebSvcBehavior> commonServicesBehaviors = currentService.OwnerManager != null ? currentService.OwnerManager.CommonBehaviors.ToList() : null;
            BehaviorDescriptorCollection commonWizardBehs = null;
            var descriptorFactory = BaseBehaviorFactory.GetFactory(currentService.GetType());
            // Same filtering as the bindings page, using the behavior factory for the service type
            // and its created behaviors.
            if (commonServicesBehaviors != null && descriptorFactory != null)
            {
                var createdBndgs = descriptorFactory.GetCreatedBehaviors();
                foreach (var objToRemove in commonServicesBehaviors.Where(b => !createdBndgs.ContainsKey(b.GetType().GUID)).ToList())
                    commonServicesBehaviors.Remove(objToRemove);
                commonWizardBehs = new BehaviorDescriptorCollection(currentService.OwnerManager as IModelItemOwner, commonServicesBehaviors, descriptorFactory);
            }

            this.m_CurrentPageId = BehaviorsPageId;
            this.m_CurrentController = new WebBehaviorsServiceSheetController(commonWizardBehs, currentService.BehaviorsCollection, currentService.IsReadOnly);
            ((IHelpSupport)this.m_CurrentController.CurrentSheet).HelpTopic = _helpTopicID;

            this.m_MetadataProvider.Logger.ClearSection(Strings.MetaBehaviorsPage);
            this.m_MetadataProvider.Logger.AddSection(Strings.MetaBehaviorsPage);
            return this.m_CurrentController;
        }
        #endregion

        #region Page-5 Wizard of Endpoints
        private BaseSheetController EndpointsPage_Create()
        {
            ServiceDescriptor currentService = this.m_MetadataProvider.CurrentWebService;

            this.m_CurrentPageId = EndpointsPageId;
            // Edits the endpoints of the service read from the provider when the page is created.
            this.m_CurrentController = new WebEndpointsSheetController(currentService.EndpointsCollection, currentService.IsReadOnly);
            ((IHelpSupport)this.m_CurrentController.CurrentSheet).HelpTopic = _helpTopicID;

            this.m_MetadataProvider.Logger.ClearSection(Strings.MetaEndpointsPage);
            this.m_MetadataProvider.Logger.AddSection(Strings.MetaEndpointsPage);
            return this.m_CurrentController;
        }
        #endregion

        #region page-6 - Summary Information
        BaseSheetController SummaryPage_Create()
        {
            this.m_CurrentPageId = SummaryPageId;
            // The summary sheet is built from the log the earlier pages wrote into, so it shows
            // the sections and messages gathered during this run.
            this.m_CurrentController = new SummaryInformationSheetController(this.m_MetadataProvider.Logger.Log);
            return this.m_CurrentController;
        }
        /// <summary>
        /// Final page: Back follows whether an earlier needed page exists, Ok follows validation,
        /// Cancel is always enabled, and no Next entry is produced.
        /// </summary>
        private ButtonsState SummaryPage_GetButtonsState(IWizardPage page)
        {
            bool nextEnabled = this.m_CurrentController.Validate(this.m_CurrentController.CurrentSheet, false);
            bool isPrev = !string.IsNullOrEmpty(this.GetPrevPageName(this.m_CurrentPageId));

            List<KeyValuePair<ButtonStateEnum, WizardAction>> actions = new List<KeyValuePair<ButtonStateEnum, WizardAction>>
            {
                new KeyValuePair<ButtonStateEnum,WizardAction>(ButtonStateEnum.Disabled, WizardAction.Back),
                new KeyValuePair<ButtonStateEnum, WizardAction>(isPrev ? ButtonStateEnum.Enabled : ButtonStateEnum.Disabled, WizardAction.Back),
                new KeyValuePair<ButtonStateEnum, WizardAction>(nextEnabled ? ButtonStateEnum.Enabled : ButtonStateEnum.Disabled, WizardAction.Ok),
                new KeyValuePair<ButtonStateEnum, WizardAction>(ButtonStateEnum.Enabled, WizardAction.Cancel)
            };
            return new ButtonsState(actions);
        }
        /// <summary>
        /// Only Ok applies. The logger is then cleared so a later run starts with an empty summary,
        /// and the summary page's flag is set back to needed.
        /// </summary>
        private void SummaryPage_ApplyChanges(IWizardPage page, WizardAction action)
        {
            if (action != WizardAction.Ok)
                return;

            this.m_CurrentController.ApplyChanges(this.m_CurrentController.CurrentSheet, true);

            this.m_MetadataProvider.Logger.Clear();
            this.m_NeedPages[this.m_CurrentPageId] = true;
        }
        /// <summary>
        /// Toolbar actions reach the sheet only when it implements IWizardPageToolStrip and has a
        /// worker; otherwise they are ignored.
        /// </summary>
        private void SummaryPage_WorkWithToolBar(IWizardPage page, IToolStripUIManager manager, ToolStripWizardAction action)
        {
            IWizardPageToolStrip pageWithToolStrip = this.m_CurrentController.CurrentSheet as IWizardPageToolStrip;

            if (pageWithToolStrip == null || pageWithToolStrip.ToolBarWorker == null)
                return;

            pageWithToolStrip.ToolBarWorker.Invoke(manager, action);
        }
        #endregion

    }
}
