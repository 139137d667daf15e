/*
 * Time picker exception with no state of its own; its constructors pass the message and any inner
 * exception straight to ExceptionBase.
 */
using System;

namespace Ralvatix.SCADA.WebControl.Site.Components.TimePicker.Exceptions
{
    public class NullAppointmentListException: ExceptionBase
    {
        #region Constructors
        public NullAppointmentListException(string errorMessage)
            : base(errorMessage)
        { }

        public NullAppointmentListException(string errorMessage, Exception innerEx)
            : base(errorMessage, innerEx)
        { }

        #endregion
    }
}
