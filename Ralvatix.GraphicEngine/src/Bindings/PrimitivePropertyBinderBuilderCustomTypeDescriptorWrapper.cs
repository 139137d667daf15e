/*
 * Wraps a binder builder for one named property of a primitive as a type descriptor, hiding the
 * "Locator" and "ExchangeStrategy" properties and asking PrimitiveLocator about path types using
 * the stored primitive and context. Callers go through the static Create, which builds the wrapper
 * and then calls Initialize with the raw builder. Argument checks run in CreateBinderBuilder
 * before the base constructor receives the builder.
 */
using System;
using Ralvatix.Tools.Binding;
using Ralvatix.GraphicEngine.Resources;
using System.ComponentModel.Design;
using Ralvatix.Tools.PropertyGridCustomize;
using Ralvatix.Tools.Utilities;

namespace Ralvatix.GraphicEngine.Bindings
{
    public class PrimitivePropertyBinderBuilderCustomTypeDescriptorWrapper : ObjectBinderBuilderCustomTypeDescriptorWrapper
    {
        private Primitive m_bindTargetPrimitive;
        private object m_context;
        private string m_propertyName;

        protected PrimitivePropertyBinderBuilderCustomTypeDescriptorWrapper(PrimitivePropertyBinder binder, Primitive bindTargetPrimitive, string propertyName, object context, bool isReadOnly)
            : base(CreateBinderBuilder(binder, bindTargetPrimitive, propertyName), isReadOnly)
        {
            m_bindTargetPrimitive = bindTargetPrimitive;
            m_context = context;
            m_propertyName = propertyName;

            // The cast assumes the base class exposes a MutablePropertiesStrategy; any other
            // strategy type throws InvalidCastException here.
            MutablePropertiesStrategy strat = (MutablePropertiesStrategy)PropertiesStrategy;
            for (int i = 0; i < strat.Properties.Count; i++)
            {
                if (strat.Properties[i].Name.Equals("Locator") || strat.Properties[i].Name.Equals("ExchangeStrategy"))
                {
                    ArrayUtilities.RemoveAtTroubleShooter(strat.Properties, i);
                    // Stepping back one makes the loop check index i again after a removal, so a
                    // property that moves into that slot is not skipped.
                    i--;
                }
            }
        }

        public override PathType PreferredPathType
        {
            // The answer depends on both the primitive and the context given at construction, so
            // two wrappers over the same primitive can prefer different path types.
            get { return PrimitiveLocator.GetPreferredPathType(Primitive, m_context); }
        }

        public override bool IsPathTypeSupported(PathType pathType)
        {
            return PrimitiveLocator.IsPathTypeSupported(Primitive, m_context, pathType);
        }

        public static PrimitivePropertyBinderBuilderCustomTypeDescriptorWrapper Create(PrimitivePropertyBinder binder, Primitive bindingPrimitive, string prpoertyName, object context, bool isReadOnly)
        {
            PrimitivePropertyBinderBuilderCustomTypeDescriptorWrapper wrapper = new PrimitivePropertyBinderBuilderCustomTypeDescriptorWrapper(binder, bindingPrimitive, prpoertyName, context, isReadOnly);
            // Initialize runs only after construction finishes, and receives the builder through
            // RawUnwrap rather than the overridable Unwrap.
            wrapper.Initialize(wrapper.RawUnwrap);

            return wrapper;
        }

        /// <summary>
        /// A null primitive, null name or empty name all throw ArgumentNullException; the binder
        /// itself is passed on unchecked.
        /// </summary>
        static PrimitivePropertyBinderBuilder CreateBinderBuilder(PrimitivePropertyBinder binder, Primitive bindingPrimitive, string prpoertyName)
        {
            if (bindingPrimitive == null)
            {
                throw new ArgumentNullException("bindingPrimitive", Strings.ArgumentNull);
            }

            if (prpoertyName == null)
            {
                throw new ArgumentNullException("prpoertyName", Strings.ArgumentNull);
            }
            if (prpoertyName.Length == 0)
            {
                throw new ArgumentNullException("prpoertyName", Strings.ArgumentNull);
            }
           
            PrimitivePropertyBinderBuilder builder = new PrimitivePropertyBinderBuilder(binder);
            
            return builder;
        }

        public override object Unwrap
        {
            get
            {
                PrimitivePropertyBinderBuilder builder = (PrimitivePropertyBinderBuilder)base.Unwrap;
                return builder;
            }
        }

        /// <summary>
        /// Gives subclasses and Create the builder from the base Unwrap, typed as
        /// PrimitivePropertyBinderBuilder.
        /// </summary>
        protected PrimitivePropertyBinderBuilder RawUnwrap
        {
            get
            {
                return (PrimitivePropertyBinderBuilder)base.Unwrap;
            }
        }

        public string PropertyName
        {
            get
            {
                return m_propertyName;
            }
        }

        public Primitive Primitive
        {
            get
            {
                return m_bindTargetPrimitive;
            }
        }
    }
}
