/*
 * Adds a property grid tab that lists the reaction events of a DynamicPrimitive. GetProperties
 * unwraps the selected object and keeps each event that carries a ReactionAttribute. It wraps each
 * such event in an EventPropertyDescriptor owned by the primitive, and any other object gives
 * null. The tab icon is loaded once, in the constructor, from an embedded resource.
 */
using System;
using System.ComponentModel;
using System.Reflection;
using System.Drawing;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using Ralvatix.Tools;

namespace Ralvatix.GraphicEngine
{
	public class ReactionsTab : PropertyTab
	{
		public ReactionsTab(): base()
		{
			// The resource name is built from the class's namespace, so moving the class to
			// another namespace changes the path that is looked up.
			m_Icon = new Icon(typeof(ReactionsTab).Assembly.GetManifestResourceStream(typeof(ReactionsTab).Namespace + ".Resources.Icons.ReactionsTab.ico"));
		}

		public override PropertyDescriptorCollection GetProperties(object component, Attribute[] attributes)
		{
			object unwrapped = ObjectWrapperHelpers.GetUnwrappedObject(component,typeof(DynamicPrimitive));
			if(unwrapped is DynamicPrimitive==false)
			{
				return null;
			}

			EventDescriptorCollection edc = TypeDescriptor.GetEvents(unwrapped, attributes);
			// The array is sized for all events, but only the first propertyIndex slots are
			// filled; those are then copied into the trimmed returnPD array.
			PropertyDescriptor[] bindingProperties = new PropertyDescriptor[edc.Count];
			int propertyIndex=0;
			for(int i=0;i<edc.Count;i++) 
			{
				AttributeCollection acol = edc[i].Attributes;
				bool isReaction=false;
				for(int j=0;j<acol.Count;j++) 
				{
					if(acol[j] is ReactionAttribute)
					{
						isReaction=true;
						break;
					}
				}
				if(isReaction==false)
				{
					continue;
				}
				bindingProperties[propertyIndex++] = new EventPropertyDescriptor(edc[i],unwrapped as DynamicPrimitive);
			}
			PropertyDescriptor[] returnPD = new  PropertyDescriptor[propertyIndex];
			for(int i=0;i<propertyIndex;i++) 
			{
				returnPD[i] = bindingProperties[i];
			}
			return new PropertyDescriptorCollection(returnPD);
		}
		public override PropertyDescriptorCollection GetProperties(object component)
		{
			return GetProperties(component, null);
		}
		
		public override string TabName { get {return "Э "+ Resources.Strings.Object_reactions; } }
		/// <summary>
		/// A new bitmap is made from the icon on each access.
		/// </summary>
		public override System.Drawing.Bitmap Bitmap { get { return m_Icon.ToBitmap(); } }

		[Browsable(true)]
		private System.Drawing.Icon m_Icon;
	}
}
