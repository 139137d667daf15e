/*
 * View controller for the web service manager node. It supplies a New verb that creates a web
 * service and two task verbs that open the common bindings and common behaviors editors. Through
 * IChildItemsProvider it exposes three child filters (services, bindings and behaviors), maps each
 * filter to the matching manager collection, and attaches or detaches tree handlers on that
 * collection's change event. Verbs that change the model are enabled only when the item is
 * writable and the manager is in design mode.
 */
using System;
using System.ComponentModel;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;

using Ralvatix.ObjectModel.WebServiceBase.ViewControllers;
using Ralvatix.ObjectModel.WebServiceBase.Metadata;
using Ralvatix.ObjectModel.WebServiceBase.Wizards;
using Ralvatix.ObjectModel.WebServices.Editors;
using Ralvatix.ObjectModel.WebServices.Resources;
using Ralvatix.ObjectModel.WebServicesInterfaces;

using Ralvatix.Tools.Utilities;
using Ralvatix.Tools.ViewControllers;
using Ralvatix.Tools.ViewControllers.Trees;
using Ralvatix.InterfaceProvider;
using Ralvatix.Tools;
 
namespace Ralvatix.ObjectModel.WebServices.ViewControllers
{
    internal class WebSvcManagerViewController: ViewController, IChildItemsProvider
    {
        /// <summary>
        /// These ids are compared in IsVerbEnabledImpl and DoVerbImpl and are also returned by
        /// GetNewCommandVerbId, so each must stay unique and match the Verb objects built in
        /// InitializePrototype.
        /// </summary>
        public static readonly Guid CreateWebServiceVerbId = new Guid("{49A6A62E-AE64-4266-BE1E-64BF156A06C8}");

        public static readonly Guid EditCommonBindingVerbId = new Guid("{CE453F69-D570-44da-86FE-A8A7679241AC}");
        public static readonly Guid EditCommonBehaviorVerbId = new Guid("{3C69DDB3-BC05-4888-96C1-74A8F44EB1B3}");

        /// <summary>
        /// Reports the manager's project item, not the manager itself, as this controller's owner.
        /// </summary>
        public override object ModelItemOwner
        {
            get
            {
                return Manager.ProjectItem;
            }
        }

        public WebSvcManager Manager
        {
            get
            {
                // Direct cast, so this controller works only on a WebSvcManager model item; any
                // other type throws InvalidCastException on first use.
                return (WebSvcManager)ModelItem;
            }
        }

        public override string Name
        {
            get
            {
                return Strings.WebSvcManager;
            }
        }

        /// <summary>
        /// Copy to buffer is always off. Create, edit bindings and edit behaviors need a writable
        /// item in design mode. Verify needs only design mode, so it stays available on a read-only
        /// manager. Every other verb falls through to the base class.
        /// </summary>
        protected override bool IsVerbEnabledImpl(Verb verb)
        {
            if (verb == null)
            {
                throw new ArgumentNullException("verb", Strings.ArgumentNull);
            }

            if (verb.Id == ViewController.CopyToBufferVerbId)
            {
                return false;
            }
            else if (verb.Id == CreateWebServiceVerbId
                || verb.Id == EditCommonBindingVerbId
                || verb.Id == EditCommonBehaviorVerbId)
            {
                return (!IsModelItemReadOnly && Manager.IsDesignMode);
            }
            else if (verb.Id == ViewController.VerifyVerbId)
            {
                return this.Manager.IsDesignMode;
            }

            return base.IsVerbEnabledImpl (verb);
        }

        /// <summary>
        /// Each own verb returns right after running, so it never also reaches base.DoVerbImpl;
        /// unknown ids go to the base.
        /// </summary>
        protected override void DoVerbImpl(Guid verbId)
        {
            if (verbId == CreateWebServiceVerbId)
            {
                DoCreateWebServiceVerb();
                return;
            }
            
            if (verbId == EditCommonBindingVerbId)
            {
                DoEditCommonBindingVerb();
                return;
            }

            if (verbId == EditCommonBehaviorVerbId)
            {
                DoEditCommonBehaviorVerb();
                return;
            }

            base.DoVerbImpl(verbId);
        }

        protected override void InitializePrototype()
        {
            base.DefaultSmallIconIndex = RegisterSmallIcon(LR.GetIcon("RemoteComputerSmall.ico"));

            OriginalNewCommandVerbs.Add(new Verb(CreateWebServiceVerbId, Strings.CreateWebServiceVerbId, Strings.CreateWebServiceVerbDescription, null));

            OriginalTasksCommandVerbs.Add(new Verb(EditCommonBindingVerbId, Strings.WebBindings, Strings.EditCommonBindingVerbDescription, LR.GetIcon("WebBindings.ico")));
            OriginalTasksCommandVerbs.Add(new Verb(EditCommonBehaviorVerbId, Strings.WebBehaviors, Strings.EditCommonBehaviorVerbDescription, LR.GetIcon("WebBehaviors.ico")));

            base.InitializePrototype();
        }

        #region IChildItemsProvider Members

        /// <summary>
        /// Builds a new list on each call, in the order services, bindings, behaviors.
        /// </summary>
        public IList<Filter> GetSupportedChildItems()
        {
            List<Filter> filters = new List<Filter>();
            filters.Add(new WebSvcServiceFilter());
            filters.Add(new WebSvcBindingFilter());
            filters.Add(new WebSvcBehaviorFilter());

            return filters;
        }

        /// <summary>
        /// Picks the live manager collection by filter type; a filter of any other type yields
        /// null.
        /// </summary>
        IList IChildItemsProvider.GetChildItems(Filter filter)
        {
            if (filter is WebSvcServiceFilter)
            {
                return Manager.ServicesCollection;
            }

            if (filter is WebSvcBindingFilter)
            {
                return Manager.CommonBindingsCollection;
            }

            if (filter is WebSvcBehaviorFilter)
            {
                return Manager.CommonBehaviorsCollection;
            }

            return null;
        }

        /// <summary>
        /// Only the services filter has a New command; every other filter gets Guid.Empty.
        /// </summary>
        Guid IChildItemsProvider.GetNewCommandVerbId(Filter filter)
        {
            if (filter is WebSvcServiceFilter)
            {
                return CreateWebServiceVerbId;
            }
            return Guid.Empty;
        }

        /// <summary>
        /// Subscribes the handler on Add and unsubscribes it on Remove, on the event matching the
        /// filter type. Other actions, such as Refresh, and unknown filters leave all events
        /// unchanged. Remove must receive the same handler that was passed on Add, or the earlier
        /// subscription stays attached.
        /// </summary>
        void IChildItemsProvider.ChildItemsCollectionChanged(Filter filter, CollectionChangeAction action, CollectionChangeEventHandler eventHandler)
        {
            if (action == CollectionChangeAction.Add)
            {
                if (filter is WebSvcServiceFilter)
                {
                    Manager.ServicesCollectionChanged += eventHandler;
                }

                if (filter is WebSvcBindingFilter)
                {
                    Manager.CommonBindingsCollectionChanged += eventHandler;
                }

                if (filter is WebSvcBehaviorFilter)
                {
                    Manager.CommonBehaviorsCollectionChanged += eventHandler;
                }
            }
            else if (action == CollectionChangeAction.Remove)
            {
                if (filter is WebSvcServiceFilter)
                {
                    Manager.ServicesCollectionChanged -= eventHandler;
                }

                if (filter is WebSvcBindingFilter)
                {
                    Manager.CommonBindingsCollectionChanged -= eventHandler;
                } 

                if (filter is WebSvcBehaviorFilter)
                {
                    Manager.CommonBehaviorsCollectionChanged -= eventHandler;
                }
            }
        }

        #endregion

        protected override void DoVerifyVerb()
        {
            // Open editors are saved before the manager is verified, the same order that
            // WebSvcManagerTroubleGroup.ReVerify uses.
            Shell.Instance.EditorManager.SaveEditors();
            Ralvatix.Tools.VerificationServices.VerificationManager.Instance.Verify(ModelItem);
        }

        private void DoCreateWebServiceVerb()
        {
            AddNewWebCommonServiceHelper.Create(Manager);
        }

        private void DoEditCommonBindingVerb()
        {
            // Captured before editing so a cancelled edit can restore it. For example, if the
            // manager was clean (false), Edit returns false, and IsDirty is now true, the flag is
            // reset to false. A manager that was already dirty keeps its flag.
            bool isInitialProjectDirty = Manager.IsDirty;

            using (WebBindingsEditorController controller = new WebBindingsEditorController(Manager.CommonBindingsCollection, Manager.IsReadOnly))
            {
                controller.UndoPolicy = Manager.UndoPolicy;
                controller.UndoMessage = Strings.BindingsEditorTransactionName;
				controller.TraceSource = WebServiceClientLog.Trace;
                bool editResult = controller.Edit(Shell.Instance.MainFrame);

                if (!editResult)
                {
                    if (!isInitialProjectDirty && Manager.IsDirty)
                    {
                        Manager.IsDirty = false;
                    }
                }
            }
        }

        private void DoEditCommonBehaviorVerb()
        {
            // Same flow as DoEditCommonBindingVerb, applied to the common behaviors collection: a
            // cancelled edit on a manager that was clean resets IsDirty to false.
            bool isInitialProjectDirty = Manager.IsDirty;

			using (WebBehaviorsEditorController controller = new WebBehaviorsEditorController(Manager.CommonBehaviorsCollection, Manager.IsReadOnly))
            {
                controller.UndoPolicy = Manager.UndoPolicy;
                controller.UndoMessage = Strings.BehaviorsEditorTransactionName;
				controller.TraceSource = WebServiceClientLog.Trace;
                bool editResult = controller.Edit(Shell.Instance.MainFrame);

                if (!editResult)
                {
                    if (!isInitialProjectDirty && Manager.IsDirty)
                    {
                        Manager.IsDirty = false;
                    }
                }
            }
        }
    }
}
