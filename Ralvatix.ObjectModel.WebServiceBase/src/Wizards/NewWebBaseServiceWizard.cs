/*
 * Base for wizards that create web services under a manager node. Its batch path calls AddItem
 * once with no name to get one configured ServiceDescriptor. Then, for each name the template
 * generates, it renames that descriptor, full-clones it for the manager and adds the clone to the
 * manager's services. All of this runs inside a progress display with one step per service. This
 * class sets MaxQuantity to one.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Ralvatix.ObjectModel.WebServicesInterfaces;
using Ralvatix.ObjectModel.WebServiceBase.Metadata;
using Ralvatix.ObjectModel.WebServiceBase.Services;
using Ralvatix.Tools;
using Ralvatix.Tools.Base;
using Ralvatix.Tools.NameTemplates;
using Ralvatix.Tools.UIBlocks;
using Ralvatix.Tools.Utilities;
using Ralvatix.Tools.Logging;

using WebSvcStrings = Ralvatix.ObjectModel.WebServiceBase.Resources.Strings;

namespace Ralvatix.ObjectModel.WebServiceBase.Wizards
{
    /// <summary>
    /// Обеспечивает реализацию шаблонов открытия диалогов для
    /// создания моделей веб-сервиса
    /// </summary>
    public abstract class NewWebBaseServiceWizard : NewWebItemWizard
    {
        #region Constructor

        /// <summary>
        ///
        /// </summary>
        protected NewWebBaseServiceWizard()
        {
            // Runs after the NewWebItemWizard constructor has set MaxQuantity to 100, so the limit
            // for service wizards becomes 1.
            MaxQuantity = 1;
        }
        #endregion

        #region Public Properties

        /// <summary>
        ///
        /// </summary>
        public override string DefaultName { get { return WebSvcStrings.WebServiceWizardDefaultName; } }

        #endregion

        #region NewWebItemWizard Members

        /// <summary>
        ///
        /// </summary>
        /// <param name="parentObject"></param>
        /// <returns></returns>
        public override List<string> GetOwnerItemsNames(object parentObject)
        {
            // Unlike the behavior and binding wizards, no default name is prepended: only existing
            // service names are returned, or null for any other parent.
            var directory = parentObject as IWebSvcManager;
            if (directory != null)
            {
                return new List<string>(directory.Services.Select(i => i.Name));
            }

            return null;
        }

        /// <summary>
		///
		/// </summary>
		/// <param name="name"></param>
		/// <param name="parentObject"></param>
		/// <param name="quantity"></param>
		/// <param name="template"></param>
        public override void Activate(string name, object parentObject, int quantity, Template template)
        {
            Constraints.CheckNotNullOrEmpty(name, nameof(name));
            Constraints.CheckNotNull(parentObject, nameof(parentObject));
            Constraints.CheckNotNull(template, nameof(template));

            if (quantity == 0 || template == null)
            {
                return;
            }

            var directory = parentObject as IWebSvcManager;
            if (directory == null)
            {
                return;
            }

            var names = GetOwnerItemsNames(directory);
            if (template.CanGenerate(quantity, names.ToArray()))
            {
                var parent = (IWebSvcManager)parentObject;
                // Called with a null name so that one descriptor is configured once and used as
                // the source of every clone. A null or non-ServiceDescriptor result, such as
                // NewWebServiceWizard returning null when its wizard is not completed, ends the
                // activation without adding anything.
                var newObject = AddItem(null, parentObject) as ServiceDescriptor;

                if (newObject == null)
                {
                    return;
                }

                // Names are generated only after AddItem succeeds, and the loop reads indexes 0 to
                // quantity-1, so it relies on Generate returning at least quantity names.
                var webSvcServiceNames = template.Generate(quantity, names.ToArray());

                // The progress display is sized to quantity and advanced once per service.
                using (new LongProcessUI(quantity, WebSvcStrings.CreatingWebServices))
                {
                    for (var i = 0; i < quantity; i++)
                    {
                        var wsName = webSvcServiceNames[i];
                        LongProcessUI.DoStep(WebSvcStrings.CreatingWebService + " " + wsName);
                        // The shared descriptor is renamed before each clone, so each clone
                        // carries its own generated name, while the source descriptor itself is
                        // never added. Example: quantity 2 with names S1 and S2 adds clones named
                        // S1 and S2, and the source is left named S2.
                        newObject.Name = wsName;
                        var descriptor = newObject.FullClone(parent as IModelItemOwner);
                        parent.Services.Add(descriptor);
                    }
                }
            }
            else
            {
                using (var dialog =
                    new SimpleMessageDialog(
                        new Exception(
                            string.Format(WebSvcStrings.CreatingWebServicesDescriptorsErrorBadTemplate,
                                quantity))))
                {
                    dialog.ShowDialog();
                }
            }
        }

        /// <summary>
        ///
        /// </summary>
        /// <param name="name"></param>
        /// <param name="owner"></param>
        public override void Activate(string name, IWebSvcManager owner)
        {
            Constraints.CheckNotNullOrEmpty(name, nameof(name));
            Constraints.CheckNotNull(owner, nameof(owner));
        }

        #endregion
    }
}
