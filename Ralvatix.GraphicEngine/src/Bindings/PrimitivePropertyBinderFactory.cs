/*
 * Turns a PrimitivePropertyBag, given directly or inside a drag-and-drop IDataObject, into binder
 * descriptions. For each primitive and property pair it makes a PrimitivePropertyBinder whose
 * locator uses the primitive's preferred path type for the context. It pairs that binder with the
 * property's type code, an AttributeValue of that type, and the property's name and display name.
 * IsValidBindTarget accepts a target only when it yields a non-empty bag and the context can be
 * resolved to a Mnemoscheme.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using Ralvatix.Tools;
using Ralvatix.Tools.Binding;

namespace Ralvatix.GraphicEngine.Bindings
{
    public class PrimitivePropertyBinderFactory : ObjectBinderFactory
    {
        #region Override

        /// <summary>
        /// Создает привязщик для данного объекта 
        /// </summary>
        public override ObjectBinderExtendedProperties[] CreateBinders(object bindTarget, object context, string valueAttibute)
        {
            // Primitive properties carry no value attribute: the binders are the same.
            return CreateBinders(bindTarget, context);
        }

        /// <summary>
        /// Returns one entry per bag pair, in bag order. When the target yields no bag,
        /// primitivePropertyBag is null and reading Count throws; IsValidBindTarget rejects such
        /// targets.
        /// </summary>
        public override ObjectBinderExtendedProperties[] CreateBinders(object bindTarget, object context)
        {
            PrimitivePropertyBag primitivePropertyBag = GetPrimitivePropertyBag(bindTarget, context);

            ObjectBinderExtendedProperties[] binders = new ObjectBinderExtendedProperties[primitivePropertyBag.Count];
            for (int i = 0; i < primitivePropertyBag.Count; i++)
            {
                Primitive p = primitivePropertyBag.GetPrimitive(i);
                PropertyDescriptorCollection pdc = TypeDescriptor.GetProperties(p);
                // The lookup is case-sensitive. A property name missing from the primitive leaves
                // pd null, and pd.PropertyType then throws.
                PropertyDescriptor pd = pdc.Find(primitivePropertyBag.GetProperty(i), false);

                PrimitivePropertyBinder binder = new PrimitivePropertyBinder(PrimitivePropertyLocator.Create(
                  primitivePropertyBag.GetPrimitive(i), 
                  primitivePropertyBag.GetProperty(i), 
                  context, 
                  PrimitiveLocator.GetPreferredPathType(p, context)),
                  new ExchangeStrategy());

                //Значение, которое будет возвращать фабрика
                //Действительно, фабрика вернет тип св-ва. 
                Ralvatix.Tools.AttributeValue.TypeCode attributeValueIsOfTypeCode = Ralvatix.Tools.AttributeValue.GetValueTypeAsTypeCode(pd.PropertyType);
                // The value is created from the property's type code alone; nothing is read from
                // the primitive.
                AttributeValue attributeValue = new AttributeValue(attributeValueIsOfTypeCode);

                
                // Falls back to the property name, and the first DisplayNameAttribute found
                // replaces it. For example, a property FillColor marked DisplayName("Fill") is
                // offered as "Fill".
                string displayName = pd.Name; 
                //Если есть DisplayName - используем его.
                foreach (Attribute attrib in pd.Attributes)
                {
                    DisplayNameAttribute displayNameAttr = attrib as DisplayNameAttribute;
                    if (displayNameAttr != null)
                    {
                        displayName = displayNameAttr.DisplayName;
                        break;
                    }
                }

                binders[i] = new ObjectBinderExtendedProperties(
                    binder, 
                    attributeValueIsOfTypeCode, 
                    attributeValue, 
                    pd.Name, 
                    displayName);
            }

            return binders;
        }
        
        /// <summary>
        /// The Mnemoscheme check runs only when a bag was found. With a bag of two pairs and a
        /// context that resolves to a Mnemoscheme the result is true; an empty bag gives false.
        /// </summary>
        protected override bool IsValidBindTarget(object bindTarget, object context)
        {
            PrimitivePropertyBag primitives = GetPrimitivePropertyBag(bindTarget, context);

            //Создавать привязку к примитивам возможно только если 
            //контекст можно приведить к Mnemoscheme
            if (primitives != null && Locator.GetFindValidContextStrategy(context.GetType(), typeof(Ralvatix.GraphicEngine.Mnemoscheme)) == null)
            {
                return false;
            }

            return primitives != null && primitives.Count > 0;
        }

        /// <summary>
        /// Gives null when the target is neither a bag nor an IDataObject holding one. The context
        /// argument is not used. If GetData returns a non-bag object, the cast throws.
        /// </summary>
        protected static PrimitivePropertyBag GetPrimitivePropertyBag(object bindTarget, object context)
        {
            PrimitivePropertyBag bag = bindTarget as PrimitivePropertyBag;
            if (bag == null)
            {
                IDataObject dataObject = bindTarget as IDataObject;
                if (dataObject != null)
                {
                    bag = (PrimitivePropertyBag)dataObject.GetData(typeof(PrimitivePropertyBag));
                }
            }

            return bag;

        }

        #endregion
    }
}
