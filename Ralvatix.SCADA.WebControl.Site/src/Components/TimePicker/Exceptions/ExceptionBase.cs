/*
 * Base exception for the time picker components. It carries a message and an optional inner
 * exception, and ErrorMessage returns the same text as Message.
 */
using System;

namespace Ralvatix.SCADA.WebControl.Site.Components.TimePicker.Exceptions
{
    public class ExceptionBase : Exception
    {
        #region Constructors

        public ExceptionBase(string errorMessage) 
            : base(errorMessage)
        { }

        public ExceptionBase( string errorMessage, Exception innerEx )
            : base( errorMessage, innerEx)
        { }

        #endregion

        public string ErrorMessage
        {
            get
            {
                return this.Message;
            }
        }
    }
}
