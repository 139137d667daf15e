// Stand-in for AjaxControlToolkit (script manager and extenders declared by the site's pages).
// The extenders emit no client script, so the extended controls work as plain ASP.NET
// controls: date text boxes without a pop-up calendar, panels always shown.
using System.Web.UI;

namespace AjaxControlToolkit
{
    /// <summary>Script manager of the toolkit; the framework's ScriptManager does the work.</summary>
    public class ToolkitScriptManager : ScriptManager
    {
    }

    /// <summary>Common part of the extenders: the id of the control they extend.</summary>
    public abstract class ExtenderControlBase : Control
    {
        public string TargetControlID { get; set; }
    }

    /// <summary>Pop-up calendar for a date text box.</summary>
    public class CalendarExtender : ExtenderControlBase
    {
    }

    /// <summary>Collapsible panel; the panel stays expanded.</summary>
    public class CollapsiblePanelExtender : ExtenderControlBase
    {
    }

    /// <summary>Pop-up panel for a text box; the panel is shown in place.</summary>
    public class PopupControlExtender : ExtenderControlBase
    {
    }
}
