using System.Collections.Generic;

using Ralvatix.ObjectModel;
using Ralvatix.ObjectModel.PresentationManaging;
using Ralvatix.ObjectModel.Wizards;
using Ralvatix.SCADA.Core.Mnemoschemes;
using Ralvatix.SCADA.Core.Resources;
using Ralvatix.Tools;
using Ralvatix.Tools.NameTemplates;
using Ralvatix.Tools.Utilities;
using Ralvatix.Tools.ViewControllers;

namespace Ralvatix.SCADA.Core.Wizards
{
    /// <summary>
    /// Provides an object that processes a push on "New mnemoscheme" in the main menu, 
    /// including initialization of the new mnemoscheme.
	/// Предоставляет объект, осуществляющий обработку нажатия на "New mnemoscheme" в главном меню,
	/// включая инициализацию новой мнемосхемы.
    /// </summary>
	public class NewMnemoschemeWizard : NewPresentationWizard
    {
        #region =============== Fields ===============

		/// <summary>
		/// Указывает на базовый раздел Справки
		/// </summary>
        private readonly string m_helpTopic = "mnemosheme";

        #endregion

        #region  =============== Constructors ===============

        /// <summary>
        /// Конструктор
        /// </summary>
        public NewMnemoschemeWizard()
            : base()
        {
            LoadIcon(LR.GetIcon("Presentation.ico"));
        }
        #endregion

        #region =============== Property overrides ===============

        /// <summary>
        /// Gets string describing category of wizard
		/// Получает строку, описывающую категорию wizard-а
		/// </summary>
        public override string Category { get { return Strings.NewMnemoschemeWizardWizard_category; } }

        /// <summary>
        /// Gets description of this wizard.
		/// Получает описание wizard-а
        /// </summary>
        public override string Description { get { return Strings.NewMnemoschemeWizardWizard_description; } }

        /// <summary>
        /// Gets a value indicating whether this wizard is suggested as the default for its category (only one per category)
		/// Получает значение, определяющее, предлагается ли данный wizard в качестве установленного по умолчанию для своей категории
		/// (может быть только один такой wizard для каждой категории)
        /// </summary>
        public override bool IsDefault { get { return true; } }

        /// <summary>
        /// Gets help topic of this wizard
		/// Получает раздел справки для данного wizard-а
        /// </summary>
        public override string HelpTopic { get { return m_helpTopic; } }
        #endregion

        #region =============== Methods ===============

        /// <summary>
        /// Creates a new mnemoscheme with the specified name.
		/// Создать мнемосхему с указанным именем.
        /// </summary>
        /// <param name="name">Name of the new item.</param>
        /// <param name="owner">Parent item.</param>
        public override void Activate(string name, ITaggedObject owner)
        {
            Constraints.CheckNotNullOrEmpty(name, "name");
            Constraints.CheckNotNull(owner, "owner");

            // AddItem returns null when the owner is not an ITaggedObject, and the as-cast also
            // yields null for a non-Presentation result; in both cases nothing is opened and no
            // error is raised.
            Presentation mnemoScheme = AddItem(name, owner) as Presentation;
            if (mnemoScheme != null)
            {
                // The controller is disposed when the block ends, so it is used only to run the
                // default verb once; the diagram is opened right after creation, only in this
                // single-item overload.
                using (ViewController viewController = ViewController.GetViewController(mnemoScheme))
                {
                    if (viewController != null)
                    {
                        // DefaultVerb is passed back to the same controller, so what "opening"
                        // means is decided by the controller for this presentation type.
                        viewController.DoVerb(viewController.DefaultVerb);
                    }
                }
            }
        }

        /// <summary>
        /// Creates mnemoschemes.
		/// Создать мнемосхемы.
        /// </summary>
        public override void Activate(string name, object parentObject, int quantity, Template template)
        {
            Constraints.CheckNotNullOrEmpty(name, "name");
            Constraints.CheckNotNull(parentObject, "parentObject");

            // A parent that is not an ITaggedObject is silently ignored; no items are created and
            // no error is reported, even though the null check above passed.
            ITaggedObject owner = parentObject as ITaggedObject;
            if (owner != null)
            {
                TemplateSupportWizardHelper helper = new TemplateSupportWizardHelper();
                // A quantity of zero or a missing template creates nothing. A negative quantity is
                // not rejected here and is passed on to the helper as is.
                if (quantity != 0 && template != null)
                {
                    string creatingSeveral = Strings.CreatingMnemoschemes;
                    string creatingOne = Strings.CreatingMnemoscheme;
                    string templateError = Strings.CreatingMnemoschemesErrorBadTemplate;
                    // The helper receives this wizard's GetOwnerItemsNames and AddItem as
                    // delegates, so it can read the names already present under the owner before
                    // naming new items from the template. Items created here are never opened,
                    // unlike in the single-item overload.
                    helper.CreateItems(GetOwnerItemsNames, AddItem, owner, quantity, template, creatingSeveral, creatingOne, templateError);
                }
            }
        }

        /// <summary>
        /// Gets names of objects included into a specified object.
		/// Получает имена объектов, включенных в указанный объект.
        /// </summary>
        /// <param name="parentObject">The object whose names should be returned.</param>
        /// <returns>Enumeration of names.</returns>
        public override List<string> GetOwnerItemsNames(object parentObject)
        {
            ITaggedObject owner = parentObject as ITaggedObject;
            if (owner != null)
            {
                List<string> result = new List<string>();
                PresentationCollection presentations = owner.Presentations;
                // An empty or null collection yields an empty list rather than null, so callers
                // can tell "no presentations" apart from "not a tagged object", which returns
                // null.
                if (presentations != null && presentations.Count > 0)
                {
                    foreach (IPresentation presentation in presentations)
                    {
                        result.Add(presentation.Name);
                    }
                }
                return result;
            }

            return null;
        }

        /// <summary>
        /// Adds a new mnemoscheme to the specified object.
		/// Добавляет новую мнемосхему к указанному объекту.
        /// </summary>
        /// <param name="name">Name of the item.</param>
        /// <param name="parentObject">Parent object to which the item is added.</param>
        /// <param name="optionalParams">Optional parameters.</param>
        /// <returns>Product of wizard activity, an object of the specified type.</returns>
        public override object AddItem(string name, object parentObject, params object[] optionalParams)
        {
            ITaggedObject owner = parentObject as ITaggedObject;
            if (owner != null)
            {
                // The name is not checked for duplicates here; any uniqueness comes from the
                // caller, such as the template helper using the existing names.
                Presentation mnemoScheme = new MnemoSchemePresentation(name);
                // Presentations is assumed non-null here, unlike in GetOwnerItemsNames, which
                // guards against null.
                owner.Presentations.Add(mnemoScheme);
                return mnemoScheme;
            }

            return null;
        }
        #endregion
    }
}
