/*
 * Three view-controller bases adapt model descriptors to the ViewController framework. Each one
 * casts ModelItem to a behavior, binding or service descriptor and exposes that descriptor's owner
 * and name; assignments to Name are ignored. The service controller adds Edit and Update Metadata
 * verbs. InitializePrototype registers them, IsVerbEnabledImpl gates them and delete, and
 * DoVerbImpl dispatches them, passing other verbs to the base class.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Xml.Serialization;
using System.Diagnostics;


using Ralvatix.Tools;
using Ralvatix.Tools.Utilities;

using Ralvatix.Tools.ViewControllers;
using Ralvatix.ObjectModel.WebServiceBase.Editors;
using Ralvatix.InterfaceProvider;
using Ralvatix.ObjectModel.WebServicesInterfaces;
using Ralvatix.ObjectModel.WebServiceBase.Resources;
using Ralvatix.Tools.Base;
using System.ComponentModel.Design;
using Ralvatix.ObjectModel.WebServiceBase.Behaviors;
using Ralvatix.ObjectModel.WebServiceBase.Bindings;
using System.Security.Policy;
using Ralvatix.ObjectModel.WebServiceBase.Services;
using Ralvatix.ObjectModel.ProjectManaging;

namespace Ralvatix.ObjectModel.WebServiceBase.ViewControllers
{
	public class BaseBehaviorViewController: ViewController
	{
		/// <summary>
		/// The cast is unchecked, so a ModelItem of another type throws InvalidCastException on
		/// first use.
		/// </summary>
		protected BehaviorDescriptor Behavior
		{
			get
			{
				return (BehaviorDescriptor) ModelItem;
			}
		}


		public override object ModelItemOwner
		{
			get
			{
				return Behavior.Owner;
			}
		}
		public override string Name
		{
			get
			{
                return Behavior.Name;
			}
			set
			{
			}
		}
	}

	public class BaseBindingViewController : ViewController
	{
		protected BindingDescriptor Binding
		{
			get
			{
				return (BindingDescriptor)ModelItem;
			}
		}


		public override object ModelItemOwner
		{
			get
			{
				return this.Binding.Owner;
			}
		}

		public override string Name
		{
			get
			{
				return this.Binding.Name;
			}
			set
			{
			}
		}


	}

	public class BaseServiceViewController : ViewController
	{
		/// <summary>
		/// These fixed identifiers link the verbs registered in InitializePrototype to their checks
		/// in IsVerbEnabledImpl and their dispatch in DoVerbImpl.
		/// </summary>
		protected readonly Guid EditVerbId = new Guid("{FC5873F7-AC0C-4571-9263-4BC9C4D34A64}");
		protected readonly Guid UpdateMetadataVerbId = new Guid("{5A779469-49D1-41a6-AD1C-0C8F05A168D6}");

		public override Guid DefaultVerb
		{
			get
			{
				return this.EditVerbId;
			}
		}

		protected ServiceDescriptor Service
		{
			get
			{
				return (ServiceDescriptor) ModelItem;
			}
		}

		public override object ModelItemOwner
		{
			get
			{
				// Later code casts this owner to IProjectItemBoundObject, IDirtyState and
				// INamelessModelItem, and tries IWebSvcManager with as.
				return Service.OwnerManager;
			}
		}

		public override string Name
		{
			get
			{
				return Service.Name;
			}
			set
			{
			}
		}

		protected override bool IsVerbEnabledImpl(Verb verb)
		{
			if(verb == null)
				throw new ArgumentNullException("verb", Strings.ArgumentNull);

			// Copying to the buffer is disabled for services whatever their state.
			if (verb.Id == ViewController.CopyToBufferVerbId)
				return false;
			// Edit depends only on whether the item is read-only.
			if(verb.Id == this.EditVerbId)
			{
				return !IsModelItemReadOnly;
			}

			if(verb.Id == UpdateMetadataVerbId || verb.Id == ViewController.DeleteVerbId)
			{
				// Refresh and delete both need a writable item whose owner is in design mode; the
				// cast throws if the owner lacks IProjectItemBoundObject.
				return (!IsModelItemReadOnly && ((IProjectItemBoundObject)this.ModelItemOwner).IsDesignMode);
			}

			return base.IsVerbEnabledImpl(verb);
		}

		protected override void DoVerbImpl(Guid verbId)
		{
			if(verbId == this.EditVerbId)
			{
				DoEditVerb();
				return;
			}
			if(verbId == this.UpdateMetadataVerbId)
			{
				DoUpdateMetadataVerb();
				return;
			}

			base.DoVerbImpl(verbId);
		}

		protected override void InitializePrototype()
		{
			this.OriginalTasksCommandVerbs.Add(new Verb(EditVerbId, Strings.Edit, Strings.WebServiceEditVerbDescription, Resources.LR.GetIcon("Props.ico")));
            this.OriginalTasksCommandVerbs.Add(new Verb(UpdateMetadataVerbId, Strings.RefreshMetadata, Strings.WebServiceUpdateMetadataVerbDescription, Resources.LR.GetIcon("Refreshing.ico")));
			base.InitializePrototype();
		}


		protected virtual void DoEditVerb()
		{
            IDirtyState parent = (IDirtyState)ModelItemOwner;
            // The flag is captured before the editor runs, so a rejected edit can clear any
            // dirtiness the editor caused.
            bool dirty = parent.IsDirty;
            using (WebServiceEditorController editor = new WebServiceEditorController(Service, Service.IsReadOnly))
			{
                editor.UndoPolicy = ((INamelessModelItem)ModelItemOwner).UndoPolicy;
				editor.UndoMessage = StringUtilities.FormatString(Strings.WebServiceEditorTransactionName, Service.Name);
                editor.TraceSource = WebServiceClientLog.Trace;
                // A false result means the edit was not accepted; the using block still disposes
                // the editor on return.
                if (!editor.Edit(Shell.Instance.MainFrame))
                {
                    // if we were not dirty before, restore the original state
                    if (dirty == false && parent.IsDirty)
                    {
                        parent.IsDirty = false;
                    }
                    return;
                }
            }

		}


		/// <summary>
		/// This virtual method has no body, so the Update Metadata verb does nothing unless a
		/// subclass overrides it.
		/// </summary>
		protected virtual void DoUpdateMetadataVerb()
		{
		}

		protected override void DoDeleteVerb()
		{
            // If the owner is not a web service manager, delete returns quietly without removing
            // anything.
            IWebSvcManager owner = this.ModelItemOwner as IWebSvcManager;
            if (owner == null)
                return;

            owner.Services.Remove(this.Service);
		}

        /// <summary>
        /// The service with oldId in the owner's collection is swapped for newSvc; the cast throws
        /// if Services is not a ServiceDescriptorCollection.
        /// </summary>
        protected void ReplaceById(Guid oldId, IWebSvcService newSvc)
        {
            IWebSvcManager owner = this.ModelItemOwner as IWebSvcManager;
            if (owner == null)
                return;

            ((ServiceDescriptorCollection)owner.Services).Replace(oldId, newSvc);
       }
	}
}
