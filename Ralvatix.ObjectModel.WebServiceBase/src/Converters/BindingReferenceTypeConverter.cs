/*
 * Lets a property grid show and edit a binding reference as a dropdown of binding names, drawn
 * from the service that owns the endpoint being edited. Each conversion first resolves that
 * service through the context's smart property owner. When the service cannot be found, or a
 * binding lookup returns null, conversions fall back to the default binding name. Typed text is
 * stored as the binding's native name, and stored values are displayed as the binding's Name.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using Ralvatix.ObjectModel.WebServiceBase.Bindings;
using Ralvatix.ObjectModel.WebServicesInterfaces;
using Ralvatix.Tools;
using Ralvatix.Tools.PropertyGridCustomize;

namespace Ralvatix.ObjectModel.WebServiceBase.Converters {
  internal class BindingReferenceTypeConverter : TypeConverter {
    /// <summary>
    /// Returns null when there is no endpoint descriptor owner or its Owner is not an
    /// IWebSvcService, and every caller checks for that.
    /// </summary>
    protected IWebSvcService GetServiceDescriptor(ITypeDescriptorContext context){
      var endpointDescriptor = TypeDescriptorContextHelpers.GetSmartPropertyOwner<WebServiceBase.Endpoints.IWebSvcEndpointDescriptor>(context);
      IWebSvcService servicedescriptor = null;
      if(endpointDescriptor!=null){
        servicedescriptor = endpointDescriptor.Owner as IWebSvcService;
      }

      return servicedescriptor;
    }

    public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType){
      if(sourceType == typeof(string)){
        return true;
      }
      return base.CanConvertFrom(context, sourceType);
    }

    public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value){
      var s = value as string;
      var servicedescriptor = this.GetServiceDescriptor(context);

      var v = DefaultBindingDescriptor.DefaultName;
      // Empty input, or the default name matched ignoring case, keeps the default without
      // consulting the bindings; for example, the default name typed in other casing is stored as
      // the exact default name.
      if(!string.IsNullOrEmpty(s) && !s.Equals(DefaultBindingDescriptor.DefaultName, StringComparison.CurrentCultureIgnoreCase)){
        if(servicedescriptor!=null){
          var actor = servicedescriptor.Bindings[s];
          // When the lookup returns null, the default name is stored instead.
          if(actor != null)
            v = actor.NativeName;
        }
      }

      return v;
    }

    public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType){
      if(destinationType == typeof(string)){
        return true;
      }
      return base.CanConvertTo(context, destinationType);
    }

    public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType){
      var valueString = (string)value;

      var rtnvalue = DefaultBindingDescriptor.DefaultName;
      if(destinationType == typeof(string)){
        var servicedescriptor = this.GetServiceDescriptor(context);
        
        if (servicedescriptor != null){
          // The stored native name is looked up to display the binding's Name, so the shown text
          // and the stored value can differ.
          var action = servicedescriptor.Bindings[valueString];
          if (action != null)
            rtnvalue = action.Name;
        }
      }
      return rtnvalue;
    }

    public override bool GetStandardValuesSupported(ITypeDescriptorContext context){
      return true;
    }

    public override StandardValuesCollection GetStandardValues(ITypeDescriptorContext context){
      // The default name heads the list, so it can still be chosen when no service resolves.
      var vals = new List<string>{DefaultBindingDescriptor.DefaultName};
      var servicedescriptor = this.GetServiceDescriptor(context);
      if(servicedescriptor!=null){
        vals.AddRange(servicedescriptor.Bindings.Select(item => item.NativeName));
      }
      return new StandardValuesCollection(vals);
    }

    public override bool GetStandardValuesExclusive(ITypeDescriptorContext context){
      // Exclusive standard values limit the grid to this dropdown list.
      return true;
    }
  }
}
