using System;
using System.Collections.Specialized;

namespace Ralvatix.SCADA.WebControl.Lib.HotSpots
{
    /// <summary>
    /// Navigation action of the older hot-spot builders: the target and the parameters of the
    /// presentation or desktop to open.
    /// </summary>
    [Serializable]
    public sealed class NavigateAction : ActionBase
    {
        private readonly NameValueCollection _parameters = new NameValueCollection();

        public NavigateAction(string primitiveName)
            : base(primitiveName)
        {
        }

        public NavigateAction(string primitiveName, NavigateTarget target)
            : base(primitiveName)
        {
            Target1 = target;
        }

        public NavigateTarget Target1 { get; set; }

        public NameValueCollection Parameters
        {
            get { return _parameters; }
        }
    }
}
