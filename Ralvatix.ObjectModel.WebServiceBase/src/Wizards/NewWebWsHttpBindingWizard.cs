using Ralvatix.ObjectModel.WebServicesInterfaces;
using Ralvatix.Tools.Utilities;
using WebSvcStrings = Ralvatix.ObjectModel.WebServiceBase.Resources.Strings;

namespace Ralvatix.ObjectModel.WebServiceBase.Wizards
{
    /// <summary>
    ///
    /// </summary>
    internal class NewWebWsHttpBindingWizard : NewWebBaseBindingWizard
    {
        #region Constants

        /// <summary>
        /// Shares its help topic with the other binding wizards.
        /// </summary>
        private const string HelpTopicId = "WebServiceBindings";

        #endregion

        #region Constructor

        /// <summary>
        ///
        /// </summary>
        internal NewWebWsHttpBindingWizard()
        {
        }

		#endregion


		#region Public Properties

		/// <summary>
		///
		/// </summary>
		public override string Category
		{
            get { return WebSvcStrings.NewWebWsHttpBindingWizardCategory; }
		}


        /// <summary>
        ///
        /// </summary>
		public override string Description
		{
            get { return WebSvcStrings.NewWebWsHttpBindingWizardDescription; }
		}

        /// <summary>
        /// Возвращает раздел documentation для данного мастера
        /// </summary>
        public override string HelpTopic
        {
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
            // Throws on a null parent. Otherwise returns null, so no binding is created.
            Constraints.CheckNotNull(parentObject, nameof(parentObject));
            return null;
        }

		#endregion
    }
}
