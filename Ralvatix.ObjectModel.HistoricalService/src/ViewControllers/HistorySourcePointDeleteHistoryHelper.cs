using Ralvatix.ObjectModel.HistoricalServiceInterfaces.Design;
using Ralvatix.Tools;
using Ralvatix.Tools.Utilities;

namespace Ralvatix.ObjectModel.HistoricalService.ViewControllers
{
    /// <summary>
    /// Includes methods and properties to manage Historical Pens of History Source during  Preview History.
    /// </summary>
    public sealed class HistorySourcePointDeleteHistoryHelper : IPointDeleteFromHistoryHelper
    {
        #region Fields (2)

        /// <summary>
        /// The source and manager are fixed at construction, so every deletion through this helper
        /// targets the same source.
        /// </summary>
        private readonly HistorySource m_historySource;
        private readonly HistoricalManager m_manager;

        #endregion Fields

        #region Constructors (1)
        /// <summary>
        /// Initializes a new instance of the <see cref="HistorySourcePointDeleteHistoryHelper" /> class.
        /// </summary>
        /// <param name="historySource">The history source that containts the historical pens.</param>
        /// <param name="manager">The manager owner of the history sources.</param>
        public HistorySourcePointDeleteHistoryHelper(HistorySource historySource, HistoricalManager manager)
        {
            // Both arguments are checked up front so a null fails at construction rather than
            // later inside a deletion.
            Constraints.CheckNotNull(historySource, "historySource");
            Constraints.CheckNotNull(manager, "manager");

            m_historySource = historySource;
            m_manager = manager;
        }

        #endregion Constructors

        #region Public Methods (1) 

        /// <summary>
        /// Removes the pen represented by the <see cref="AttributeValue"/> which contains information of a Pen or History Source.
        /// </summary>
        /// <param name="pointValue">The AttributeValue which represents a pen.</param>
        /// <param name="loadAttributeName">Aditional information about the History Pen.</param> 
        public void DeletePointFormTrendStorage(AttributeValue pointValue, string loadAttributeName)
        {
            // The attribute name is ignored here because this helper already wraps exactly one
            // source; it exists only to satisfy the shared interface.
            m_manager.DeletePointFormTrendStorage(m_historySource, pointValue);
        }
        #endregion Public Methods
    }
}
