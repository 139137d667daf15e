/*
 * Declares the dictionary mapping record ids to row positions, which the other Table parts read
 * and rebuild.
 */
#region

using System.Collections.Generic;
using Ralvatix.Tools.Collections;
using Ralvatix.Tools.Logging;
using Ralvatix.Tools.Synchronization;
using Ralvatix.Tools.UndoServices;
using Ralvatix.Tools.Utilities;
using Ralvatix.DataBase.Resources;

#endregion

namespace Ralvatix.DataBase
{
    public partial class Table
    {
        #region Dependency (cache)

        /// <summary>
        /// Replaced by BuildIndex in the constructor and in ImportData; AddRow adds entries and
        /// Clear empties it.
        /// </summary>
        private Dictionary<long, int> m_index = new Dictionary<long, int>();

        #endregion
    }
}
