/*
 * Holds a static registry that maps types to metadata builder creation delegates, plus a small
 * value type that describes each registered builder for display. Register records, for a type, its
 * MetadataSourceType value and a delegate keyed by the type's GUID. Create later finds the
 * delegate by that GUID. GetCreatedManagers lists every registered type that a given importer type
 * is assignable to, with the enum's display name and description.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Ralvatix.ObjectModel.WebServiceBase.Metadata;

using Ralvatix.Tools.Utilities;

using Ralvatix.Clients.WebServiceClient.Metadata;
using Ralvatix.Clients.WebServiceClient.Metadata.Builder;

namespace Ralvatix.ObjectModel.WebServiceBase.Factory
{
    /// <summary>
    /// A name and description pair with value equality: two instances are equal when both strings
    /// match ordinally, nulls included.
    /// </summary>
    public struct MetadataBuilderDescriptor : IEquatable<MetadataBuilderDescriptor>
    {
        public readonly string Name;
        public readonly string Description;

        public MetadataBuilderDescriptor(string name, string description)
        {
            Name = name;
            Description = description;
        }

        public override bool Equals(object obj)
        {
            if(obj == null || GetType() != obj.GetType())
                return false;
            var other = (MetadataBuilderDescriptor) obj;
            return Equals(other);
        }

        public override int GetHashCode()
        {
            // XOR of the two string hashes, with 0 for null, so swapped values such as ("a","b")
            // and ("b","a") hash alike yet compare unequal.
            return (Name != null ? Name.GetHashCode() : 0) ^ (Description != null ? Description.GetHashCode() : 0);
        }

        public bool Equals(MetadataBuilderDescriptor obj)
        {
            if(GetType() != obj.GetType())
                return false;

            var typedMap = obj;
            // Equality comes down to the == operator, which compares both fields.
            return this == typedMap;
        }

        public static bool operator ==(MetadataBuilderDescriptor left, MetadataBuilderDescriptor right)
        {
            return string.Equals(left.Name, right.Name) && string.Equals(left.Description, right.Description);
        }

        public static bool operator !=(MetadataBuilderDescriptor left, MetadataBuilderDescriptor right)
        {
            return !(left == right);
        }
    }

    public class WebMetadataBuilderFactory
    {
        /// <summary>
        /// Writes two static maps, the type to its enum value and type.GUID to the delegate. The
        /// keys GetCreatedManagers returns are therefore exactly the ids Create accepts, and
        /// re-registering a type replaces both entries.
        /// </summary>
        public static void Register(MetadataSourceType innerId, Type type, CreateMetadataBuilderDelegate createDelegate)
        {
            Constraints.CheckNotNull(type, "type");
            Constraints.CheckNotNull(createDelegate, "createDelegate");

            m_TypeToInnerId[type] = innerId;
            m_TypeIdToDelegate[type.GUID] = createDelegate;
        }

        private static readonly IDictionary<Type, MetadataSourceType> m_TypeToInnerId = new Dictionary<Type, MetadataSourceType>();
        private static readonly IDictionary<Guid, CreateMetadataBuilderDelegate> m_TypeIdToDelegate = new Dictionary<Guid, CreateMetadataBuilderDelegate>();

        public static IWebMetadataBuilder Create(Guid typeid, IWebMetadataProvider owner)
        {
            // An unknown GUID throws a wrapped KeyNotFoundException naming the id; exceptions from
            // the delegate are wrapped the same way.
            try { return m_TypeIdToDelegate[typeid]?.Invoke(owner); }
            catch(Exception ex)
            {
                throw new Exception(string.Format("m_TypeIdToDelegate.Create: id \"{0}\" not found", typeid), ex);
            }
        }

        public static IDictionary<Guid, MetadataBuilderDescriptor> GetCreatedManagers(Type importer)
        {
            var result = new Dictionary<Guid, MetadataBuilderDescriptor>();

            // Keeps a registered type when the importer is that type, derives from it or
            // implements it; a null importer matches nothing and gives an empty result. For
            // example, with one interface and one unrelated class registered, an importer
            // implementing the interface yields a single entry keyed by the interface's GUID.
            foreach(var metadataSourceType in m_TypeToInnerId.Where(metadataSourceType =>
                                                                    metadataSourceType.Key.IsAssignableFrom(importer)))
                result[metadataSourceType.Key.GUID] = new MetadataBuilderDescriptor(
                    InnerTypeIdToString(metadataSourceType.Value),
                    InnerTypeIdToDescriptionString(metadataSourceType.Value));

            return result;
        }

        private static string InnerTypeIdToString(MetadataSourceType id)
        {
            return TypeUtilities.GetEnumValueDisplayName(id, typeof(MetadataSourceType));
        }

        private static string InnerTypeIdToDescriptionString(MetadataSourceType id)
        {
            return TypeUtilities.GetEnumValueDescription(id, typeof(MetadataSourceType));
        }
    }
}
