/*
 * Does the same job for whole behaviors: a static Type-to-factory registry shared by all
 * subclasses, plus per-instance maps from a type id Guid to a creation delegate and to a
 * WebBehavior value, which RegisterBehavior fills together. Create looks up the delegate by id and
 * passes it the owner, and GetCreatedBehaviors pairs each registered id with its enum display
 * name. CreateDefaultBehaviorDescriptor builds a preset descriptor without touching the maps.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Ralvatix.ObjectModel.WebServiceBase.Behaviors;
using Ralvatix.ObjectModel.WebServiceBase.Behaviors.Elements;
using Ralvatix.ObjectModel.WebServicesInterfaces;

using Ralvatix.Tools.Base;
using Ralvatix.Tools.Utilities;

namespace Ralvatix.ObjectModel.WebServiceBase.Factory
{
    public abstract class BaseBehaviorFactory : IBehaviorDescriptorFactory
    {
        private static readonly IDictionary<Type, IBehaviorDescriptorFactory> Factories = new Dictionary<Type, IBehaviorDescriptorFactory>();
        public abstract Guid Id { get; }
        public abstract string Name { get; }
        public static void Register(Type type, IBehaviorDescriptorFactory factory)
        {
            Constraints.CheckNotNull(type, "type");
            Constraints.CheckNotNull(factory, "factory");

            Factories[type] = factory;
        }

        public static IBehaviorDescriptorFactory GetFactory(Type type)
        {
            IBehaviorDescriptorFactory factory;
            if(!Factories.TryGetValue(type, out factory))
                return null;
            return factory;
        }

        public static IBehaviorDescriptorFactory GetFactory(Guid id)
        {
            // First factory whose Id matches, or null; with duplicates the choice follows
            // dictionary enumeration order.
            return Factories.Where(_pair => _pair.Value.Id == id).Select(_pair => _pair.Value).FirstOrDefault();
        }

        public delegate IWebSvcBehaviorDescriptor CreateBehaviorDelegate(IModelItemOwner owner);

        protected readonly IDictionary<Guid, CreateBehaviorDelegate> m_IdToDelegate = new Dictionary<Guid, CreateBehaviorDelegate>();
        protected readonly IDictionary<Guid, WebBehavior> m_IdToInnerId = new Dictionary<Guid, WebBehavior>();

        /// <summary>
        /// Public, unlike RegisterBehaviorElement in the element factory, so entries can be added
        /// from outside a subclass; a repeated typeid replaces both the delegate and the enum
        /// value.
        /// </summary>
        public void RegisterBehavior(WebBehavior innerId, Guid typeid, CreateBehaviorDelegate createDelegate)
        {
            m_IdToDelegate[typeid] = createDelegate;
            m_IdToInnerId[typeid] = innerId;
        }

        public virtual IWebSvcBehaviorDescriptor Create(Guid typeid, IModelItemOwner owner)
        {
            // A missing id surfaces as a wrapped KeyNotFoundException and a null delegate returns
            // null; exceptions from the delegate are wrapped the same way.
            try { return m_IdToDelegate[typeid]?.Invoke(owner); }
            catch(Exception ex)
            {
                throw new Exception(string.Format("BaseBehaviorFactory.Create: id \"{0}\" not found", typeid), ex);
            }
        }

        public virtual IDictionary<Guid, string> GetCreatedBehaviors()
        {
            // Keys come from the delegate map, and each lookup in m_IdToInnerId succeeds because
            // RegisterBehavior writes both maps with the same key.
            return new Dictionary<Guid, string>(m_IdToDelegate.ToDictionary(pair => pair.Key, pair => InnerTypeIdToString(m_IdToInnerId[pair.Key])));
        }

        protected string InnerTypeIdToString(WebBehavior id)
        {
            return TypeUtilities.GetEnumValueDisplayName(id, typeof(WebBehavior));
        }

        /// <summary>
        /// Builds a BehaviorDescriptor holding one DataContractSerializerElement, with
        /// MaxItemsInObjectGraph raised to Int32.MaxValue, then wraps it in a
        /// DefaultBehaviorDescriptor for the same owner.
        /// </summary>
        public virtual IWebSvcBehaviorDescriptor CreateDefaultBehaviorDescriptor(IModelItemOwner owner)
        {
            var behaviorDescriptor = new BehaviorDescriptor(owner);

            var dataContractSerializerElement = new DataContractSerializerElement(behaviorDescriptor) {MaxItemsInObjectGraph = Int32.MaxValue};
            behaviorDescriptor.ElementsCollection.Add(dataContractSerializerElement);

            return new DefaultBehaviorDescriptor(behaviorDescriptor, owner);
        }
    }
}
