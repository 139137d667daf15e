/*
 * Declares PenLimitBinding in the model namespace as a sealed class with no members, so it cannot
 * be subclassed and carries no state or behavior.
 */
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Windows.Forms;
using System.Security.Permissions;
using Ralvatix.ObjectModel;
using Ralvatix.Tools;

using Strings = Ralvatix.ObjectModel.TimeSeriesAnalysis.Resources.Strings;
using DisplayNameAttribute = Ralvatix.ObjectModel.TimeSeriesAnalysis.Resources.LDisplayNameAttribute;
using DescriptionAttribute = Ralvatix.ObjectModel.TimeSeriesAnalysis.Resources.LDescriptionAttribute;
using Ralvatix.Tools.CustomSerialize;
using Ralvatix.ObjectModel.TimeSeriesAnalysis.Model;
using Ralvatix.ObjectModel.TimeSeriesAnalysis.Resources;

namespace Ralvatix.ObjectModel.TimeSeriesAnalysis.Model
{
    /// <summary>
    /// Has only the implicit public parameterless constructor.
    /// </summary>
    public sealed class PenLimitBinding
    {
    }
}
