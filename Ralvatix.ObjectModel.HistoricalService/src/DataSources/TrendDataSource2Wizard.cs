/*
 * Wizard for the trend data source: it gives its category and description, marks itself as the
 * default wizard, adds a new TrendDataSource2Descriptor to a descriptor collection, creates the
 * TrendDataSourceDescriptorSheet that edits it, and recognizes the descriptors it owns by their
 * type.
 */
using System.Windows.Forms;
using Ralvatix.ObjectModel.HistoricalService.DataSources.Design;
using Ralvatix.ObjectModel.HistoricalService.Resources;
using Ralvatix.ObjectModel.PresentationManaging;
using Ralvatix.Tools.DataSources;
using Ralvatix.Tools.DataSources.Design;
using Ralvatix.ObjectModel.HistoricalServiceInterfaces;

namespace Ralvatix.ObjectModel.HistoricalService.DataSources
{
    /// <summary>
    /// Wizard to create and configure the trend data source
    /// </summary>
    internal class TrendDataSource2Wizard : DataSourceDescriptorWizard
    {
        #region Fields

        private readonly string m_helpTopic = "reportdstrend";

        #endregion
        #region Constructors

        public TrendDataSource2Wizard():base()
        {
            this.LoadIcon(LR.GetIcon("TrendWizard.ico"));
        }
        #endregion

        #region Public Properties

        public override string Category
        {
            // The category is a slash-separated path: the data sources label, then the trend
            // wizard name.
            get { return string.Format("{0}/{1}", Strings.DataSources, Strings.TrendDataSourceWizardName); }
        }

        public override string Description
        {

            get { return Strings.TrendDataSourceWizardDescription; }
        }

        public override bool IsDefault
        {
            get { return true; }
        }

        public override string HelpTopic
        {
            get { return this.m_helpTopic; }
        }

        #endregion
        #region Public Methods

        public override object AddItem(string name, object parentObject, params object[] optionalParams)
        {
            // The parent object must be an IDataSourceDescriptorsCollection or the cast throws;
            // the new descriptor is added under the given name and also returned to the caller.
            IDataSourceDescriptorsCollection dsc = (IDataSourceDescriptorsCollection) parentObject;
            var tds = new TrendDataSource2Descriptor(name, null, false);
            dsc.Add(tds);
            return tds;
        }

        public override IDataSourceDescriptorSheet CreateEditor()
        {
            return new TrendDataSourceDescriptorSheet();
        }

        public override bool IsAssignedTo(DataSourceDescriptor source)
        {
            return source is TrendDataSource2Descriptor;
        }

        #endregion
    }
}
