using System;
using System.Drawing;
using System.Windows.Forms;

namespace Ralvatix.Tools.SortFilterSelect
{
    /// <summary>
    /// Describe interface of Cfg editor's action.
    /// <seealso cref="Control"/> that changes the presentation properties of the objects.
    /// </summary>
    public interface IAction
    {
        event EventHandler<ActionEventArgs> ActionChanged;

        /// <summary>
        /// Create action 
        /// </summary>
        /// <returns>Got Action</returns>
        Control CreateControl();
        bool Active { get; set; }
        string ActionName { get; }
        Icon Icon { get; }

        /// <summary>
        /// Gives the action a service provider to obtain what it needs.
        /// </summary>
        void Configure(IServiceProvider serviceProvider);
    } // interface IAction

    public interface IGroupAction
    {
        Icon Icon
        {
            get;
        }

        string ToolTip
        {
            get;
        }

        /// <summary>
        /// Runs on a whole untyped list of objects in one call.
        /// </summary>
        void DoAction(System.Collections.IList objects);
    }
} // namespace Ralvatix.Tools.SortFilterSelect
