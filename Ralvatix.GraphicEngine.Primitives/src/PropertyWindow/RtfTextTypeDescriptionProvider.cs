/*
 * Supplies a custom type descriptor for RtfText instances so property grids can hide a property
 * depending on the instance's state. The provider wraps the descriptor from the provider that was
 * registered for RtfText when this provider object was created. The wrapping descriptor's
 * parameterless GetProperties drops RtfTextIntervalFactor unless RtfTextIntervalType is Factor.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Ralvatix.GraphicEngine.Primitives.Resources;

namespace Ralvatix.GraphicEngine.Primitives.PropertyWindow
{
  internal sealed class RtfTextTypeDescriptionProvider : TypeDescriptionProvider
  {
    private readonly TypeDescriptionProvider _rtfTextProvider = TypeDescriptor.GetProvider(typeof(RtfText));

    public RtfTextTypeDescriptionProvider()
      : base()
    {
    }

    public override ICustomTypeDescriptor GetTypeDescriptor(Type objectType, object instance)
    {
      // Anything that is not an RtfText, null included, gets the base provider's descriptor with
      // no filtering.
      if (!(instance is RtfText))
        return base.GetTypeDescriptor(objectType, instance);

      ICustomTypeDescriptor t = new RtfTextCustomTypeDescriptor((RtfText)instance, _rtfTextProvider.GetTypeDescriptor(objectType, instance));
      return t;
    }
  }

  internal sealed class RtfTextCustomTypeDescriptor : CustomTypeDescriptor
  {
    private readonly RtfText _instance;

    public RtfTextCustomTypeDescriptor(RtfText instance, ICustomTypeDescriptor descriptor)
      : base(descriptor)
    {
      _instance = instance;
    }

    public override PropertyDescriptorCollection GetProperties()
    {
      if (_instance == null)
      {
        return base.GetProperties();
      }

      var formerProps = base.GetProperties();
      var properties = new List<PropertyDescriptor>(formerProps.Count);
      // Properties keep their original order. Only RtfTextIntervalFactor can be removed, so the
      // list has either the full count or one fewer.
      foreach (PropertyDescriptor p in formerProps)
      {
        // if enum var is not Enum.Factor than property 
        //  RtfTextIntervalFactor must not appear in 
        //  property list
        if (p.Name == "RtfTextIntervalFactor" && _instance.RtfTextIntervalType != RtfTextIntervalType.Factor)
        {
          continue;
        }
        	
        properties.Add(p);
      }

      return new PropertyDescriptorCollection(properties.ToArray());
    }

    public override PropertyDescriptorCollection GetProperties(Attribute[] attributes)
    {
      if (_instance == null)
      {
        return base.GetProperties(attributes);
      }

      // This overload builds its list from TypeDescriptor.GetProperties for the instance rather
      // than from the wrapped descriptor. It copies the result into a new, writable collection.
      var props = TypeDescriptor.GetProperties(_instance);
      var ztirps = new PropertyDescriptor[props.Count];
      props.CopyTo(ztirps, 0);
      PropertyDescriptorCollection browsable = new PropertyDescriptorCollection(ztirps, false);
      return browsable;
    }
  }
}
