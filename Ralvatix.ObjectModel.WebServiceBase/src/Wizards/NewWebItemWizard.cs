using System.Collections.Generic;

using Ralvatix.ObjectModel.WebServiceBase.Resources;
using Ralvatix.ObjectModel.WebServicesInterfaces;
using Ralvatix.ObjectModel.Wizards;
using Ralvatix.Tools.Logging;
using Ralvatix.Tools.NameTemplates;
using Ralvatix.Tools.UIBlocks;
using Ralvatix.Tools.Utilities;

using WebSvcStrings = Ralvatix.ObjectModel.WebServiceBase.Resources.Strings;
using WebServiceResources  = Ralvatix.ObjectModel.WebServiceBase.Resources.LR;

namespace Ralvatix.ObjectModel.WebServiceBase.Wizards
{
    /// <summary>
    /// Базовый класс для всех диалогов
    /// </summary>
    public abstract class NewWebItemWizard : WizardBase, ITemplateSupportWizard    
    {
        #region Constants

        /// <summary>
        /// These category keys link the add-item dialogs to the wizards they list through
        /// WizardBase.GetWizards.
        /// </summary>
        public const string WizardServiceCategory = "NewWebServiceWizard";
        public const string WizardBindingCategory = "NewWebBindingWizard";
        public const string WizardBehaviorCategory = "NewWebBehaviorWizard";

        /// <summary>
        /// Максимальное количество элементов, которое может быть создано при помощи шаблона
        /// </summary>
        private const int MaxQuantityConst = 100;

        #endregion


        #region Constructor

        /// <summary>
        ///
        /// </summary>
        protected NewWebItemWizard()
        {
            // Default icon. Derived constructors run later and may replace it.
            LoadIcon(WebServiceResources.GetIcon("RemoteComputerSmall.ico"));
            MaxQuantity = MaxQuantityConst;
        }
        #endregion

        #region Public Properties

        /// <summary>
        /// Максимально допустимое количество элементов, которое может быть создано с помощью данного мастера
        /// </summary>
        public int MaxQuantity { get; set; }

        /// <summary>
        /// Данный матер является WizardDefault в категории
        /// </summary>
        public override bool IsDefault
        {
            get { return false; }
        }

        #endregion

        #region ITemplateSupportWizard Members

        /// <summary>
        ///
        /// </summary>
        /// <param name="name"></param>
        /// <param name="parentObject"></param>
        /// <param name="quantity"></param>
        /// <param name="template"></param>
        public abstract void Activate(string name, object parentObject, int quantity, Template template);

        #endregion

        #region Abstract Members

        /// <summary>
        ///
        /// </summary>
        /// <param name="name"></param>
        /// <param name="parentObject"></param>
        /// <param name="optionalParams"></param>
        /// <returns></returns>
        public abstract object AddItem(string name, object parentObject, params object[] optionalParams);


        /// <summary>
        ///
        /// </summary>
        /// <param name="parentObject"></param>
        /// <returns></returns>
        public abstract List<string> GetOwnerItemsNames(object parentObject);
        
        /// <summary>
        ///
        /// </summary>
        /// <param name="name"></param>
        /// <param name="parentNode"></param>
        public abstract void Activate(string name, IWebSvcManager parentNode);
        #endregion
    }
}
