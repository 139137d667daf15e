/*
 * Base for wizards that add common behaviors to a web service manager. It supplies the list of
 * taken names, with the default behavior name placed first, and two activation paths. Batch
 * creation passes each name generated from a template to the subclass's AddItem, and single
 * creation passes one given name. When the template cannot produce the requested number of names,
 * an error dialog is shown and nothing is added.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Ralvatix.ObjectModel.WebServiceBase.Behaviors;
using Ralvatix.ObjectModel.WebServicesInterfaces;
using Ralvatix.Tools.NameTemplates;
using Ralvatix.Tools.UIBlocks;
using Ralvatix.Tools.Utilities;
using Ralvatix.Tools.Logging;

using WebSvcStrings = Ralvatix.ObjectModel.WebServiceBase.Resources.Strings;
using WebServiceResources  = Ralvatix.ObjectModel.WebServiceBase.Resources.LR;

namespace Ralvatix.ObjectModel.WebServiceBase.Wizards
{
    /// <summary>
    /// Обеспечивает реализацию шаблонов открытия диалогов для
    /// создания моделей поведения веб-сервиса
    /// </summary>
    public abstract class NewWebBaseBehaviorWizard : NewWebItemWizard
    {
        #region Class Constructors

        /// <summary>
		///
		/// </summary>
        protected NewWebBaseBehaviorWizard()
        {
            // Runs after the NewWebItemWizard constructor's own LoadIcon call, so this icon is the
            // one loaded last.
            LoadIcon(WebServiceResources.GetIcon("0017.ico"));
        }

		#endregion

        #region NewWebItemWizard Members

        /// <summary>
        ///
        /// </summary>
        /// <param name="parentObject"></param>
        /// <returns></returns>
        public override List<string> GetOwnerItemsNames(object parentObject)
        {
            // Returns null for any parent that is not an IWebSvcManager.
            var parentNode = parentObject as IWebSvcManager;
            if (parentNode == null)
            {
                return null;
            }

            var names = new List<string>(parentNode.CommonBehaviors.Select(i => i.Name));
            // The default name goes to index 0, so the list handed to the template includes it
            // alongside the existing behaviors; for behaviors A and B the list is [default, A, B].
            names.Insert(0, DefaultBehaviorDescriptor.DefaultName);
            return names;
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

            // A quantity of zero adds nothing.
            if (quantity == 0 || template == null)
            {
                return;
            }

            var parentNode = parentObject as IWebSvcManager;
            if (parentNode == null)
            {
                return;
            }

            var names = GetOwnerItemsNames(parentNode);
            // A template that can generate the names creates the behaviors; otherwise the error is shown.
            if (template.CanGenerate(quantity, names.ToArray()))
            {
                // Each generated name becomes one AddItem call, so the number of items added
                // equals the number of names the template returned.
                var generatedNames = template.Generate(quantity, names.ToArray());
                foreach (var generatedName in generatedNames)
                {
                    AddItem(generatedName, parentNode);
                }
            }
            else
            {
                // The error text is formatted with the requested quantity.
                using (var dialog =
                    new SimpleMessageDialog(
                        new Exception(
                            string.Format(WebSvcStrings.CreatingWebBehaviorsDescriptorsErrorBadTemplate,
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
            // Single-item path, used when the dialog supplies no template; it adds exactly one
            // item under the given name.
            Constraints.CheckNotNullOrEmpty(name, nameof(name));
            Constraints.CheckNotNull(owner, nameof(owner));

            AddItem(name, owner);
        }

        #endregion
    }
}
