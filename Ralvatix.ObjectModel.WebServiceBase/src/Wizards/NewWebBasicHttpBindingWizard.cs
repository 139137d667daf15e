/*
 * Binding wizard whose category and description text come from the basic HTTP binding resources.
 * It marks itself as the default wizard of its category and uses the shared bindings help topic.
 */
using Ralvatix.ObjectModel.WebServicesInterfaces;

using Ralvatix.Tools.Utilities;

using WebSvcStrings = Ralvatix.ObjectModel.WebServiceBase.Resources.Strings;

namespace Ralvatix.ObjectModel.WebServiceBase.Wizards
{
    /// <summary>
    ///
    /// </summary>
    internal class NewWebBasicHttpBindingWizard : NewWebBaseBindingWizard
    {
        #region Constants

        private const string HelpTopicId = "WebServiceBindings";

        #endregion


        #region Constructor

        /// <summary>
        ///
        /// </summary>
        internal NewWebBasicHttpBindingWizard()
        {
        }

        #endregion


        #region Public Properties

        /// <summary>
        ///
        /// </summary>
        public override string Category
        {
            // The category string groups this wizard with the other binding wizards for display.
            get { return WebSvcStrings.NewWebBasicHttpBindingWizardCategory; }
        }


        /// <summary>
        ///
        /// </summary>
        public override string Description
        {
            get { return WebSvcStrings.NewWebBasicHttpBindingWizardDescription; }
        }


        /// <summary>
        ///
        /// </summary>
        public override bool IsDefault
        {
            // Overrides the base value of false, so this wizard is the default in its category;
            // the net.tcp and WS HTTP binding wizards keep false.
            get { return true; }
        }

        /// <summary>
        /// Возвращает раздел documentation для данного мастера
        /// </summary>
        public override string HelpTopic
        {
            // Same help topic as the other binding wizards and the add-binding dialog.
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
            Constraints.CheckNotNull(parentObject, nameof(parentObject));
            return null;
        }

        #endregion
    }
}
