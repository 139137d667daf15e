/*
 * Behavior wizard whose category and description text come from the custom behavior resources. It
 * marks itself as the default of its category and uses the same help topic as the add-behavior
 * dialog.
 */
using Ralvatix.ObjectModel.WebServicesInterfaces;

using Ralvatix.Tools.Utilities;

using WebSvcStrings = Ralvatix.ObjectModel.WebServiceBase.Resources.Strings;

namespace Ralvatix.ObjectModel.WebServiceBase.Wizards
{
    /// <summary>
    ///
    /// </summary>
    internal class NewWebCustomBehaviorWizard : NewWebBaseBehaviorWizard
    {
        #region Constants

        private const string HelpTopicId = "WebServiceBehaviours";

        #endregion


        #region Constructor

        /// <summary>
        ///
        /// </summary>
        internal NewWebCustomBehaviorWizard()
        {
        }

        #endregion


        #region Public Properties

        /// <summary>
        ///
        /// </summary>
        public override string Category
        {
            // The category string groups this wizard for display among the behavior wizards.
            get { return WebSvcStrings.NewWebCustomBehaviorWizardCategory; }
        }


        /// <summary>
        ///
        /// </summary>
        public override string Description
        {
            get { return WebSvcStrings.NewWebCustomBehaviorWizardDescription; }
        }


        /// <summary>
        ///
        /// </summary>
        public override bool IsDefault
        {
            // Overrides the base value of false, so this wizard is the default in its category.
            get { return true; }
        }

        /// <summary>
        /// Возвращает раздел documentation для данного мастера
        /// </summary>
        public override string HelpTopic
        {
            // Same help topic as AddNewWebCommonBehaviorHelper.
            get { return HelpTopicId; }
        }
        
        #endregion


        #region NewWebItemWizard Members

        /// <summary>
        ///
        /// </summary>
        /// <param name="name"></param>
        /// <param name="parentObject"></param>
        /// <param name="optionalParams"></param>
        /// <returns></returns>
        public override object AddItem(string name, object parentObject, params object[] optionalParams)
        {
            return null;
        }

        #endregion
    }
}
