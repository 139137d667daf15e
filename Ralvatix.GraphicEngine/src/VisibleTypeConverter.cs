/*
 * Converts a visibility value, given either as a VisibilityX or as a boxed int, to display text.
 * The four presets map to their localized names. Any other value lists its set phase bits after
 * the localized Phases label, and other destination types go to the base converter.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using Ralvatix.GraphicEngine.Resources;

namespace Ralvatix.GraphicEngine
{
	public class VisibleTypeConverter : TypeConverter
	{
		public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
		{
			if(destinationType==typeof(string))	{
				int val;
				if(value is VisibilityX) {
					val=(value as VisibilityX).Param;
				}
				else {
					val=(int)value;
				}

				if(val==VisibleParam.Always) {
					return(Strings.Visible_True);
				}

				if(val==VisibleParam.None) {
					return(Strings.Visible_No);
				}

				if(val==VisibleParam.Blink) {
					return(Strings.Visible_Blink);
				}

				if(val==VisibleParam.FastBlink) {
					return(Strings.Visible_FastBink);
				}

				// For example, a value with only Phase1 and Phase3 set gives the label followed by
				// ": 1, 3". Comma turns true after the first number, so each later number gets a
				// ", " prefix.
				string str = Strings.Phases+": ";
				bool comma=false;

				if((val&VisibleParam.Phase1)!=0) {
					str+="1";
					comma=true;
				}

				if((val&VisibleParam.Phase2)!=0) {
					if(comma) {
						str+=", ";
					}
					str+="2";
					comma=true;
				}

				if((val&VisibleParam.Phase3)!=0) {
					if(comma) {
						str+=", ";
					}
					str+="3";
					comma=true;
				}

				if((val&VisibleParam.Phase4)!=0) {
					if(comma) {
						str+=", ";
					}
					str+="4";
				}

				return(str);
			}	
			return(base.ConvertTo (context, culture, value, destinationType));
		}
	}	
}
