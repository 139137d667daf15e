/*
 * Event arguments that carry one Windows Forms control, held in a read-only field set by the
 * constructor.
 */
using System;
using System.Windows.Forms;

namespace Ralvatix.Reporting.Designer.Designer {
  /// <summary>
  /// Для дизайнера. 
  /// </summary>
  internal class ControlAddedEventsArgs : EventArgs {
    public readonly Control Control;

    public ControlAddedEventsArgs(Control control) {
      Control = control;
    }
  }
}
