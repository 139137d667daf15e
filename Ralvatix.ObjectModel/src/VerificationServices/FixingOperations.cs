/*
 * Verification rules check project objects and add troubles to a TroubleGroup; most troubles can
 * repair themselves through Fix, usually with a picker dialog or an editor window. Register maps
 * WebService to WebServicesManagerVerificationSupport. That provider gives every web service the
 * same group id and builds a WebServicesManagerTroubleGroup per manager. Web service troubles and
 * groups subscribe to owner events so they leave their lists when their service is removed or its
 * manager's owner is disposed. Dispose undoes each subscription.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Windows.Forms;
using Ralvatix.ObjectModel.Binding;
using Ralvatix.ObjectModel.DataSources;
using Ralvatix.ObjectModel.ProjectManaging;
using Ralvatix.ObjectModel.ProjectManaging.WebServices;
using Ralvatix.ObjectModel.ProjectManaging.WebServices.Design;
using Ralvatix.ObjectModel.Resources;
using Ralvatix.ObjectModel.TagManaging;
using Ralvatix.ObjectModel.Trees;
using Ralvatix.ObjectModel.Trees.Design;
using Ralvatix.Tools;
using Ralvatix.Tools.Binding;
using Ralvatix.Tools.Logging;
using Ralvatix.Tools.Synchronization;
using Ralvatix.Tools.TreeWalking;
using Ralvatix.Tools.VerificationServices;
using Ralvatix.Tools.Collections;
using Ralvatix.Tools.Utilities;
using Ralvatix.InterfaceProvider;
using Ralvatix.InterfaceProvider.Interfaces;
using Ralvatix.Tools.Scripting;
using Ralvatix.Tools.Scripting.VerificationServices;

namespace Ralvatix.ObjectModel.VerificationServices
{
    #region TaggedObjectLibraryPartShouldBeFoundRule

    /// <summary>
    /// Reports a TaggedObject whose library part locator no longer resolves.
    /// </summary>
    public class TaggedObjectLibraryPartShouldBeFoundRule : Rule
    {
        protected override void Check(object target, TroubleGroup group)
        {
            // The target must be a TaggedObject, or the cast throws. Objects without a locator or
            // an owner are skipped, because there is nothing to resolve or no context to resolve
            // it in.
            TaggedObject taggedObject = ((TaggedObject)target);
            if (taggedObject.LibraryPartLocator == null ||
                taggedObject.Owner == null) return;
            // The locator is resolved against the owner. A null result adds one trouble whose name
            // includes the object's name.
            object libTaggedObject = taggedObject.LibraryPartLocator.Find(taggedObject.Owner);
            if (libTaggedObject == null)
            {
                group.Troubles.Add(new TaggedObjectLibraryPartTrouble(string.Format(CultureInfo.CurrentUICulture, Strings.TaggedObject_library_part_not_found, taggedObject.Name),
                                                             Strings.TTaggedObject_library_part_not_found_desc, taggedObject));
            }
        }
    }

    #endregion

    #region TaggedObjectLibraryPartTrouble

    public class TaggedObjectLibraryPartTrouble : ProjectItemBoundObjectTrouble
    {
        public TaggedObjectLibraryPartTrouble(string name, string description, IProjectItemBoundObject storedObject)
            : base(name, description, storedObject)
        {
        }

        public override bool IsHasFix
        {
            get { return true; }
        }

        /// <summary>
        /// Opens a single-select picker limited to TaggedObject items from the library. On OK, the
        /// locator field is set directly, and the object and trouble are marked dirty and fixed.
        /// Cancel leaves both unchanged.
        /// </summary>
        public override void Fix()
        {
            using (PeekProjectElementForm peek = new PeekProjectElementForm())
            {
                peek.IsMultySelect = false;
                peek.Text = Strings.SelectLibraryTaggedObjectType;
                peek.CurrentPeekStyle = PeekStyle.PeekFromLibrary;

                peek.SetTypesToSelect(new System.Type[] {typeof(TaggedObject)});

                if (peek.ShowDialog() == DialogResult.OK)
                {
                    TaggedObject taggedObject = (TaggedObject)TroubleOwner;
                    // The selected item is turned into a locator with an absolute path and a null
                    // second argument.
                    taggedObject.m_libraryPartLocator = ObjectTreeNodeLocator.Create((ObjectTreeNode)peek.SelectedItem,
                        null, Tools.Binding.PathType.Absolute);

                    taggedObject.IsDirty = true;
                    IsFixed = true;
                }
            }
        }
    }

    #endregion

    #region TagGroupDataSourceTagDescriptorLocatorTrouble

    /// <summary>
    /// Describes one tag group locator in a data source that does not resolve. It keeps the data
    /// source and the exact locator instance so that Fix can replace that entry.
    /// </summary>
    internal class TagGroupDataSourceTagDescriptorLocatorTrouble : Trouble
    {
        private readonly TagGroupDataSource m_dataSource;

        private readonly TagDescriptorLocator m_locator;

	    public TagGroupDataSourceTagDescriptorLocatorTrouble(TagGroupDataSource dataSource, TagDescriptorLocator locator, string details)
			: base(Strings.TroubleTagGroupInvalidTagReference,
				Strings.TroubleTagGroupInvalidTagReferenceDescription, details)
		{
            this.m_dataSource = dataSource;
            this.m_locator = locator;
        }

        public override bool IsHasFix
        {
            get { return true; }
        }

        public override void Fix()
        {
            // A data source without an owner has no context to repair in, so the trouble is marked
            // fixed without any change.
            if (m_dataSource.Owner == null)
            {
                IsFixed = true;
                return;
            }

            IObjectProvider provider =
                (IObjectProvider)m_dataSource.Owner.GetService(typeof(IObjectProvider));
            // If no ObjectTreeNode context can be found through the owner's IObjectProvider, the
            // trouble is likewise marked fixed with nothing changed.
            ObjectTreeNode targetNode =
                (ObjectTreeNode)Locator.AdjustContext(typeof(ObjectTreeNode), provider, false);
            if (targetNode == null)
            {
                IsFixed = true;
                return;
            }

            using (PeekProjectElementForm peek = new PeekProjectElementForm())
            {
                peek.IsMultySelect = false;
                peek.Text = Strings.SelectTagDescriptor;
                // A library target node offers tags from the library and any other node offers
                // tags from the project, so the replacement comes from the same side as the data
                // source.
                peek.CurrentPeekStyle = targetNode is TaggedObjectLibraryTreeNode ?
                    PeekStyle.PeekFromLibrary : PeekStyle.PeekFromProject;
                peek.SetTypesToSelect(new Type[] { typeof(TagDescriptor) });

                if (peek.ShowDialog() == DialogResult.OK)
                {
                    TagDescriptor selectedTag = (TagDescriptor)peek.SelectedItem;
                    // The new locator is built for the chosen tag relative to the same provider,
                    // with the path type the locator class prefers.
                    TagDescriptorLocator newLocator =
                        TagDescriptorLocator.Load(selectedTag, provider,
                        TagDescriptorLocator.GetPreferredPathType(selectedTag, provider));
                    // The array is scanned for m_locator using ==, and only the first match is
                    // replaced. The whole array is then assigned back so the TagGroup setter runs.
                    // If the setter throws, a warning is logged and IsFixed stays false. If
                    // m_locator is no longer in the array, nothing changes.
                    TagDescriptorLocator[] locators = m_dataSource.TagGroup;
                    for (int i = 0; i < locators.Length; ++i)
                    {
                        if (locators[i] == m_locator)
                        {
                            locators[i] = newLocator;
                            try
                            {
                                m_dataSource.TagGroup = locators;
                                IsFixed = true;
                            }
                            catch (System.Exception exc)
                            {
                                Log.TraceWarning(ObjectModelLog.Trace, exc);
                            }
                            break;
                        }
                    }
                }
            }
        }
    }

    #endregion

    #region WebServiceScriptMustCompileRule

    /// <summary>
    /// Rule that checks for compilation errors of web service script.
    /// </summary>
    public sealed class WebServiceScriptMustCompileRule : ScriptModuleMustCompileRule
    {
        /// <summary>
        /// Targets that are not WebService are ignored. Otherwise the base check runs on the
        /// service's script module, keyed by that module's Id.
        /// </summary>
        protected override void Check(object target, TroubleGroup group)
        {
            Ralvatix.Tools.Utilities.Constraints.CheckNotNull(target, "target");
            Ralvatix.Tools.Utilities.Constraints.CheckNotNull(group, "group");

            WebService webService =
                target as WebService;
            if (webService == null)
                return;

            ScriptModule scriptModule = webService.ScriptModule;
            base.Check(scriptModule, scriptModule.Id, group);
        }

        /// <summary>
        /// Adds all errors of script to trouble group.
        /// </summary>
        /// <param name="target">Target host object.</param>
        /// <param name="group">Trouble group to add to.</param>
        public override void ParseErrors(object target, TroubleGroup group)
        {
            Ralvatix.Tools.Utilities.Constraints.CheckNotNull(target, "target");
            Ralvatix.Tools.Utilities.Constraints.CheckNotNull(group, "group");

            WebService webService =
                target as WebService;
            if (webService == null)
                return;

            // Errors are looked up in ScriptVerifyManager by the module Id, and a null result
            // means nothing is reported.
            ScriptModule scriptModule = webService.ScriptModule;
            string sectionDetails = webService.FullName + "."
                + Strings.Script;
            ErrorInfo[] errorsMessages =
                ScriptVerifyManager.Instance.GetErrorsByModuleId(scriptModule.Id);
            if (errorsMessages == null)
                return;

            // Each error adds one trouble. Its details read FullName, a dot, Strings.Script, a
            // colon and the error's LDescription, so three errors give three troubles.
            for (int i = 0; i < errorsMessages.Length; i++)
            {
                string details = sectionDetails + ": " +
                    errorsMessages[i].LDescription;
                group.Troubles.Add(
                    new WebServiceScriptNoCompileTrouble(
                        Strings.ScriptErrorLocalCode,
                        errorsMessages[i].LDescription, details, webService));
            }
        }
    }

    #endregion

    #region WebServiceScriptNoCompileTrouble

    /// <summary>
    /// The trouble of web service script compilation error.
    /// </summary>
    public class WebServiceScriptNoCompileTrouble : Trouble
    {
        /// <summary>
        /// The service whose script failed. It also supplies the collection whose changes remove
        /// this trouble.
        /// </summary>
        private readonly WebService m_webservice;

        /// <summary>
        /// Initializes an instance of WebServiceScriptNoCompileTrouble.
        /// </summary>
        /// <param name="name">Trouble name.</param>
        /// <param name="description">Trouble description.</param>
        /// <param name="details">Trouble details.</param>
        /// <param name="webservice">Owner of this trouble.</param>
        public WebServiceScriptNoCompileTrouble(string name, string description,
            string details, WebService webservice) : base(name, description, details)
        {
            this.m_webservice = webservice;
            // The service and its Owner must not be null here. The handler stays attached until
            // Dispose removes it.
            m_webservice.Owner.WebServicesCollectionChanged +=
                new System.ComponentModel.CollectionChangeEventHandler(OnCollectionChanged);
        }

        /// <summary>
        /// Gets web service.
        /// </summary>
        public WebService Service
        {
            get
            {
                return m_webservice;
            }
        }

        /// <summary>
        /// Gets whether trouble has fix method.
        /// </summary>
        public override bool IsHasFix
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// Fixes trouble.
        /// </summary>
        public override void Fix()
        {
            // Acts only in design mode and with a full owner chain; otherwise it does nothing.
            // This Fix never sets IsFixed, so the trouble stays until it is reverified or removed.
            if (Service == null
                || Service.Owner == null
                || Service.Owner.Owner == null
                || !Service.Owner.Owner.IsDesignMode)
            {
                return;
            }

            // An editor window already open for the service is brought up again. Otherwise
            // constructing a WebServiceScriptTextEditorView is the whole action, and no reference
            // to it is kept.
            IWnd scriptEditor = Shell.Instance.GetWnd(Service);
            if (scriptEditor != null)
            {
                scriptEditor.Show();
            }
            else
            {
                new WebServiceScriptTextEditorView(Service);
            }
        }

        private void OnCollectionChanged(object sender, System.ComponentModel.CollectionChangeEventArgs e)
        {
            // Only the removal of this exact service takes the trouble out of its owning group.
            // Other changes to the collection are ignored.
            if (e.Action == System.ComponentModel.CollectionChangeAction.Remove
                && e.Element == m_webservice)
            {
                Owner.Troubles.Remove(this);
            }
        }

        /// <summary>
        /// Releases all resources used by this object.
        /// </summary>
        public override void Dispose()
        {
            // The try/finally makes base.Dispose run even if detaching the handler throws.
            try
            {
                m_webservice.Owner.WebServicesCollectionChanged -= new System.ComponentModel.CollectionChangeEventHandler(OnCollectionChanged);
            }
            finally
            {
                base.Dispose();
            }
        }
    }

    #endregion

    #region WebServicesManagerTroubleGroup

    /// <summary>
    /// Trouble group of web services.
    /// </summary>
    public class WebServicesManagerTroubleGroup : TroubleGroup
    {
        /// <summary>
        /// A fixed id shared by every web service trouble group. GetGroupId returns it for any
        /// WebService target.
        /// </summary>
        public static readonly Guid GroupId = new Guid("417D25F3-16AE-4367-89D5-EA78752C88D9");

        private readonly WebServicesManager m_webManager;

        /// <summary>
        /// Initializes an instance of WebServicesManagerTroubleGroup.
        /// </summary>
        /// <param name="manager">Web services manager.</param>
        public WebServicesManagerTroubleGroup(WebServicesManager manager)
            : base(GroupId)
        {
            Ralvatix.Tools.Utilities.Constraints.CheckNotNull(manager, "manager");

            m_webManager = manager;
            // When the manager's owner is disposed, the group removes itself from
            // VerificationManager's group list.
            m_webManager.Owner.Disposing += OnUnregistered;
        }

        /// <summary>
        /// Gets name of trouble group.
        /// </summary>
        public override string Name
        {
            get
            {
                return Strings.WebServices;
            }
        }

        /// <summary>
        /// Reverifies troubles.
        /// </summary>
        public override void ReVerify()
        {
            // Open editors are saved first, then the whole manager is reverified.
            Shell.Instance.EditorManager.SaveEditors();
            VerificationManager.Instance.ReVerify(m_webManager);
        }

        private void OnUnregistered(object sender, System.EventArgs e)
        {
            VerificationManager.Instance.TroubleGroups.Remove(this);
        }
        /// <summary>
        /// Releases all resources used by this object.
        /// </summary>
        public override void Dispose()
        {
            try
            {
                m_webManager.Owner.Disposing -= OnUnregistered;
            }
            finally
            {
                base.Dispose();
            }
        }
    }

    #endregion

    #region WebServicesManagerVerificationSupport

    /// <summary>
    /// Verification support of web service.
    /// </summary>
    public class WebServicesManagerVerificationSupport : IVerificationSupportProvider
    {
        /// <summary>
        /// Register web service verification support.
        /// </summary>
        public static void Register()
        {
            // Maps the WebService type to a new instance of this provider.
            VerificationManager.RegisterVerificationSupport(typeof(WebService),
                new WebServicesManagerVerificationSupport());
        }

        /// <summary>
        /// Gets group id for target object.
        /// </summary>
        /// <param name="target">Target object.</param>
        /// <returns>Group id.</returns>
        public virtual Guid GetGroupId(object target)
        {
            // A null target throws, and a target that is not a WebService gets Guid.Empty.
            if (target == null)
            {
                throw new ArgumentNullException("target", Strings.ArgumentNull);
            }

            if (target is WebService)
            {
                return WebServicesManagerTroubleGroup.GroupId;
            }

            return Guid.Empty;
        }

        /// <summary>
        /// Creates group for target object.
        /// </summary>
        /// <param name="target">Target object.</param>
        /// <returns>Group for target object.</returns>
        public virtual TroubleGroup CreateGroup(object target)
        {
            // The target must be a WebService, or the cast throws. The group is built for that
            // service's manager.
            return new WebServicesManagerTroubleGroup(((WebService)target).Owner);
        }

        /// <summary>
        /// Gets full name of object.
        /// </summary>
        /// <param name="target">Target object.</param>
        /// <returns>Full name of object.</returns>
        public virtual string GetFullName(object target)
        {
            // Returns the same name whatever the target is.
            return Strings.WebServices;
        }
    }

    #endregion
}
