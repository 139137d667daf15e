/*
 * Contract for saving edits, with a validity flag and an event for its change, plus the project or
 * global scope of a sort/filter configuration.
 */
using System;
using System.Windows.Forms;
using Ralvatix.Tools.Resources;

namespace Ralvatix.Tools.SortFilterSelect
{
    public interface ISaveChanges
    {
        void SaveChanges();
        bool IsValid { get; set; }

        /// <summary>
        /// Используется для уведомления об изменении состояния обработаности 
        /// значения IsValid
        /// </summary>
        event EventHandler ValidatedStateChanged;
    }

    /// <summary>
    /// Explicit values are 0 and 1.
    /// </summary>
    public enum SortFilterConfigureType
    {
        [LDisplayName("VisibilityProject")]
        Project = 0,
        [LDisplayName("VisibilityGlobal")]
        Global = 1
    }
}
