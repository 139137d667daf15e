/*
 * Pairs a desktop with the presentations shown on it and the region each occupies; the constructor
 * starts the list empty rather than null.
 */
using System.Collections.Generic;
using Ralvatix.ObjectModel.PresentationManaging;
using Ralvatix.SCADA.Core.Desktops;

namespace Ralvatix.SCADA.Core.Desktops
{
    public class DesktopState
    {
        public DesktopState()
        {
            Presentations = new List<KeyValuePair<IPresentation, DesktopRegion>>();
        }

        public Desktop Desktop
        {
            get;
            set;
        }

        public List<KeyValuePair<IPresentation, DesktopRegion>> Presentations
        {
            get;
            set;
        }
    }
}
