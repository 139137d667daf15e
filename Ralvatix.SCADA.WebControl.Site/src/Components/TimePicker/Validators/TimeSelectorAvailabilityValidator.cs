using System;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.ComponentModel;
using System.Collections.Generic;

using Ralvatix.SCADA.WebControl.Site.Components.TimePicker.Exceptions;

namespace Ralvatix.SCADA.WebControl.Site.Components.TimePicker.Validators
{
    /// <summary>
    /// Appointment time availability validator
    /// Extends the BaseValidator object found in System.Web.UI.WebControls
    /// Attempts to validate the time entered in the Time Selector object against
    /// a list of appointments stored as out inside a System.Collections.Generic.List
    /// The set_ControlToValidate() and set_AppointmentList() properties _must_ be set externally
    /// by the ASPX page in which the TimeSelector and this validator control belong to.
    /// </summary>
    public class TimeSelectorAvailabilityValidator : BaseValidator
    {
        /// <summary>
        /// Set only by ControlPropertiesValid when the named control is found; EvaluateIsValid
        /// reads it without a null check.
        /// </summary>
        private TimeSelector _TimeSelector;
        private int _AppointmentLengthInMinutes = 30;

        /// <summary>
        /// Kept in ViewState so the list survives postbacks, which means each DateTime is
        /// serialized into the page each round trip.
        /// </summary>
        public List<DateTime> AppointmentList
        {
            get
            {
                return ViewState[ "AppointmentList" ] != null ? 
                    (List<DateTime>) ViewState[ "AppointmentList" ] 
                    : null;
            }

            set
            {
                ViewState[ "AppointmentList" ] = value;
            }
        }

        /// <summary>
        /// Half-width of the blocked window on each side of an appointment; changing it changes
        /// both bounds in EvaluateIsValid.
        /// </summary>
        [DefaultValue( 30 )]
        public int AppointmentLengthInMinutes
        {
            get
            {
                return this._AppointmentLengthInMinutes;
            }
            set
            {
                this._AppointmentLengthInMinutes = value;
            }
        }

        /// <summary>
        /// Get the control that this validator will validate
        /// </summary>
        [Category("Behavior")]
        [DefaultValue("")]
        [Description("The control to validate.")]
        [IDReferenceProperty(typeof(TimeSelector))]
        [TypeConverter(typeof(TimeSelectorValidationControlConverter))]
        public string ControlToValidate
        {
            // An unset value reads as an empty string, never null.
            get
            {
                return (string)(ViewState["ControlToValidate"] ?? string.Empty);
            }
            set
            {
                ViewState["ControlToValidate"] = value;
            }
        }

        /// <summary>
        /// Ensure that the control to validate exists and is of the correct type
        /// </summary>
        /// <returns></returns>
        protected override bool ControlPropertiesValid()
        {
            // Find the TimeSelector control on the page
            Control ctrl = this.FindControl( ControlToValidate );
            // The cast below throws InvalidCastException if the found control is not a
            // TimeSelector, rather than returning false.
            if ( null != ctrl )
            {
                // Cast the type appropriately.
                this._TimeSelector = ( TimeSelector )ctrl;
                return true;
            }

            return false;
        }

        /// <summary>
        /// Try to validate the value against a collection of sorted DateTimes
        /// </summary>
        /// <returns></returns>
        protected override bool EvaluateIsValid()
        {
            // Compare the time found in the Time Selector control to a list of appointments
            // Appointments are stored in a List of DateTimes
            foreach ( DateTime dt in AppointmentList )
            {
                // Read once per appointment; its value does not depend on the loop.
                DateTime ProposedAppt = this._TimeSelector.Date;

                // Both bounds are strict, so a proposal exactly one full length before or after an
                // appointment passes. With a length of 30 and an appointment at 10:00, 09:30 and
                // 10:30 are accepted, while 09:31 through 10:29 are rejected.
                if ( ProposedAppt > dt.AddMinutes( -1 * AppointmentLengthInMinutes ) &&
                 ProposedAppt < dt.AddMinutes( AppointmentLengthInMinutes ) )
                {
                    // The first clash ends the loop; the list need not be sorted for this check.
                    return false;
                }
                // end if
            }
            // end foreach

            return true;
        }

        /// <summary>
        /// Constructor; default the error message to something vaguely relevant to the 
        /// appointment list functionality, and do not support client
        /// side scripting (to open up the availability of the list for JS)
        /// </summary>
        public TimeSelectorAvailabilityValidator()
            : base()
        {
            // We won't support client-side scripting, since the client-side
            // element will not be aware of the appointment array contents.
            this.EnableClientScript = false;

            // Set a friendly validator message.
            if ( String.IsNullOrEmpty( this.ErrorMessage ) )
            {
                // ErrorMessage is read from ViewState, which is empty during construction, so this
                // default always applies; a value set in markup later replaces it.
                this.ErrorMessage = "Your proposed time overlapped with another appointment. Please choose another time.";
            }
        }

        /// <summary>
        /// If the list of appointments is null, appointment entering cannot occur.
        /// We need to throw out of this function to prevent this.
        /// </summary>
        /// <param name="e"></param>
        protected override void OnPreRender( EventArgs e )
        {
            // Ensure the developer remeber to set the appointments
            if ( null == this.AppointmentList )
            {
                // Thrown at pre-render, so a missing list fails the page even when no validation
                // runs, instead of failing later inside EvaluateIsValid's foreach.
                throw new NullAppointmentListException(
                    "A value must be assigned to the appointment list for "
                    + "validation to occur."
                );
            }

            // Call base class.
            base.OnPreRender( e );
        }
    }
}
