/*
 * In the designer, this supplies the choices for a validator's ControlToValidate: the sorted IDs
 * of TimeSelector components in the design container.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Web.UI.WebControls;

namespace Ralvatix.SCADA.WebControl.Site.Components.TimePicker.Validators
{
    public class TimeSelectorValidationControlConverter : ValidatedControlConverter
    {
        public override StandardValuesCollection GetStandardValues ( ITypeDescriptorContext context )
        {
            // Without a design context or container there is nothing to list, so no standard
            // values are offered.
            if ( null == context || null == context.Container )
            {
                return null;
            }

            var ctlArray = new System.Collections.ArrayList();
            foreach ( object o in context.Container.Components )
            {
                if ( o as TimeSelector != null )
                {
                    // Components without a non-blank ID are skipped, since a validator can only
                    // refer to a control by its ID.
                    TimeSelector t = (TimeSelector)o;
                    // filter for identified fields.
                    if ( t.ID != null && t.ID.Trim().Length > 0 )
                    {
                        ctlArray.Add( t.ID );
                    }
                    // end if
                } 
                // end if
            } 
            // end foreach

            // sort values.
            ctlArray.Sort();

            // return array as stanard collection.
            return new System.ComponentModel.TypeConverter.StandardValuesCollection( ctlArray.ToArray() );
        }
    }
}
