/*
 * Keeps two levels of lookup for behavior-element descriptor factories. The first is a static,
 * process-wide map from a Type to a factory instance, filled by Register and read by both
 * GetFactory overloads. The second is a pair of per-instance maps from a type id Guid to a
 * creation delegate and to a WebBehaviorElement value, filled by a subclass through
 * RegisterBehaviorElement. Create then builds a descriptor for an owner by id, and
 * GetCreatedBehaviorElements lists every registered id with its enum display name.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Ralvatix.ObjectModel.WebServiceBase.Behaviors.Elements;
using Ralvatix.ObjectModel.WebServicesInterfaces;

using Ralvatix.Tools.Base;
using Ralvatix.Tools.Utilities;

namespace Ralvatix.ObjectModel.WebServiceBase.Factory
{
    public abstract class BaseBehaviorElementFactory : IBehaviorElementDescriptorFactory
    {
        /// <summary>
        /// Shared by all subclasses; registering the same Type again replaces the earlier factory,
        /// and GetFactory(Type) gives null for a Type never registered.
        /// </summary>
        private static readonly IDictionary<Type, IBehaviorElementDescriptorFactory> Factories = new Dictionary<Type, IBehaviorElementDescriptorFactory>();
        public abstract Guid Id { get; }
        public abstract string Name { get; }
        public static void Register(Type type, IBehaviorElementDescriptorFactory factory)
        {
            Constraints.CheckNotNull(type, "type");
            Constraints.CheckNotNull(factory, "factory");

            Factories[type] = factory;
        }

        public static IBehaviorElementDescriptorFactory GetFactory(Type type)
        {
            IBehaviorElementDescriptorFactory factory;
            if(!Factories.TryGetValue(type, out factory))
                return null;
            return factory;
        }

        public static IBehaviorElementDescriptorFactory GetFactory(Guid id)
        {
            // Linear scan over the registered factories; no match gives null, and when several
            // share an Id, which one comes back follows dictionary enumeration order.
            return Factories.Where(_pair => _pair.Value.Id == id).Select(_pair => _pair.Value).FirstOrDefault();
        }

        public delegate IWebSvcBehaviorElementDescriptor CreateBehaviorElementDelegate(INamelessModelItem owner);

        protected readonly IDictionary<Guid, CreateBehaviorElementDelegate> m_IdToDelegate = new Dictionary<Guid, CreateBehaviorElementDelegate>();
        protected readonly IDictionary<Guid, WebBehaviorElement> m_IdToInnerId = new Dictionary<Guid, WebBehaviorElement>();

        /// <summary>
        /// Writes both instance maps under the same key, which GetCreatedBehaviorElements relies on
        /// when it looks up the enum value for each delegate key; a repeated typeid replaces both
        /// entries.
        /// </summary>
        protected void RegisterBehaviorElement(WebBehaviorElement innerId, Guid typeid, CreateBehaviorElementDelegate createDelegate)
        {
            m_IdToDelegate[typeid] = createDelegate;
            m_IdToInnerId[typeid] = innerId;
        }

        public virtual IWebSvcBehaviorElementDescriptor Create(Guid typeid, INamelessModelItem owner)
        {
            // An unknown id raises KeyNotFoundException, and a registered null delegate yields
            // null. Any exception, including one thrown inside the delegate, is rethrown wrapped
            // with the id in its message.
            try { return m_IdToDelegate[typeid]?.Invoke(owner); }
            catch(Exception ex)
            {
                throw new Exception(string.Format("BaseBehaviorElementFactory.Create: id \"{0}\" not found", typeid), ex);
            }
        }

        public virtual IDictionary<Guid, string> GetCreatedBehaviorElements()
        {
            return new Dictionary<Guid, string>(m_IdToDelegate.ToDictionary(pair => pair.Key, pair => InnerTypeIdToString(m_IdToInnerId[pair.Key])));
        }

        protected string InnerTypeIdToString(WebBehaviorElement id)
        {
            return TypeUtilities.GetEnumValueDisplayName(id, typeof(WebBehaviorElement));
        }
    }
}
