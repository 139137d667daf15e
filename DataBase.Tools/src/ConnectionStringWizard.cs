/*
 * Runs a one-page wizard that edits a DMS name and a connection string. The constructors store the
 * starting values, and Init registers the single page. CreatePage builds a ConnectionStringControl
 * seeded from those values, and ApplyChanges copies the page's values back into DMSName and
 * ConnectionString for the caller to read after the wizard closes.
 */
using Ralvatix.Tools.UIBlocks.Wizard;

namespace DataBase.Tools
{
    /// <summary>
    /// Мастер строки подключения: одна страница ConnectionStringControl с выбором СУБД и её
    /// страницей; после OK дает DMSName и ConnectionString.
    /// </summary>
    public class ConnectionStringWizard : WizardBase
    {
        private readonly string[] m_appSupportedDms;

        /// <summary>
        /// Chains with nulls, so the page opens with no DMS selected, no connection string and no
        /// list restricting the offered DMS.
        /// </summary>
        public ConnectionStringWizard()
            : this(null, null, null)
        {
        }

        public ConnectionStringWizard(string dmsName, string connectionString)
            : this(dmsName, connectionString, null)
        {
        }

        public ConnectionStringWizard(string dmsName, string connectionString, string[] appSupportedDms)
            : base(SqlQueryWizardStrings.ConnectionStringCaption)
        {
            DMSName = dmsName;
            ConnectionString = connectionString;
            m_appSupportedDms = appSupportedDms;
        }

        public string DMSName { get; private set; }

        public string ConnectionString { get; private set; }

        protected override string Init()
        {
            // Registers the page under key "1", which Init also returns as the starting page, and
            // passes ApplyChanges as the page's apply handler.
            AddPage("1", CreatePage, page => null,
                    page => new ButtonsState(ButtonStateEnum.Disable, ButtonStateEnum.Disable, ButtonStateEnum.Enable, ButtonStateEnum.Enable),
                    ApplyChanges);
            return "1";
        }

        private IWizardPage CreatePage()
        {
            var control = new ConnectionStringControl();
            control.SetCallback(new ConnectionStringCallback());
            control.DMSName = DMSName;
            control.ConnectionString = ConnectionString;
            control.AppSupportedDms = m_appSupportedDms;
            return control;
        }

        /// <summary>
        /// The cast relies on the page having been built by CreatePage; the values read here
        /// replace the ones given to the constructor.
        /// </summary>
        private void ApplyChanges(IWizardPage page, WizardAction action)
        {
            var control = (ConnectionStringControl)page;
            DMSName = control.DMSName;
            ConnectionString = control.ConnectionString;
        }
    }
}
