/*
 * A PrimitiveLocator that also carries a property name, so it identifies one property of one
 * primitive. Instances come from Create, which constructs the locator and then calls Initialize
 * with the context. They come back either through .NET serialization under the key "PropertyName"
 * or through the custom serializer, where a version number 1 and the name follow the base data.
 * Equality, hashing, absolute and relative conversion, hint paths and script names all combine the
 * base primitive path with the property name.
 */
using Ralvatix.Tools.Binding;
using Ralvatix.Tools.CustomSerialize;
using System;
using System.Reflection;
using System.Runtime.Serialization;
using System.Security.Permissions;
using System.Text.RegularExpressions;

namespace Ralvatix.GraphicEngine.Bindings
{
    [Serializable()]
    public class PrimitivePropertyLocator : PrimitiveLocator
    {
        #region Constants

        #endregion

        #region Static
        #endregion

        #region Fields

        /// <summary>
        /// Set once in a constructor; the public constructor path rejects null and empty names.
        /// </summary>
        private readonly string _propertyName;

        #endregion

        #region Constuctors

        protected PrimitivePropertyLocator(Primitive primitiveToLocate, string propertyName, PathType pathType)
            : base(primitiveToLocate, pathType)
        {
            // Null gives ArgumentNullException and an empty name gives ArgumentException; both use
            // the same message resource.
            if (propertyName == null)
            {
                throw new ArgumentNullException("propertyName", Resources.Strings.ArgumentNull);
            }

            if (propertyName.Length == 0)
            {
                throw new ArgumentException(Resources.Strings.ArgumentNull, "propertyName");
            }

            _propertyName = propertyName;
        }

        protected PrimitivePropertyLocator(SerializationInfo info, StreamingContext context)
          : base(info, context)
        {
            // Restores only the name; the null and empty checks of the other constructor are not
            // applied here.
            _propertyName = (string)info.GetString("PropertyName");
        }

        protected PrimitivePropertyLocator(ICustomDeserializer deserializer)
          : base(deserializer)
        {
            // The version is read after the base data, in the same order Serialize writes it. Only
            // version 1 is understood; any other number throws NotImplementedException.
            int version = deserializer.ReadInt32();
            if (version == 1)
            {
                _propertyName = deserializer.ReadString();
            }
            else
            {
                string message = string.Format("PrimitivePropertyLocator: Unknown version \"{0}\"", version);
                throw new NotImplementedException(message);
            }
        }

        #endregion
        #region Properties

        public string PropertyName
        {
            get
            {
                return _propertyName;
            }
        }
        #endregion

        [SecurityPermission(SecurityAction.Demand, SerializationFormatter = true)]
        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            base.GetObjectData(info, context);
            info.AddValue("PropertyName", _propertyName);
        }

        public override void Serialize(ICustomSerializer serializer)
        {
            base.Serialize(serializer);
            serializer.Write(1); //версия
            serializer.Write(_propertyName);
        }

        public override bool Equals(object otherObject)
        {
            // Two locators are equal only when the base locator parts are equal and the property
            // names match ordinally, so case matters.
            if (base.Equals(otherObject) == false)
            {
                return false;
            }

            PrimitivePropertyLocator other = (PrimitivePropertyLocator)otherObject;
            return _propertyName.Equals(other._propertyName);
        }

        public override int GetHashCode()
        {
            // XOR of the two hashes; equal locators have equal base parts and names, so their
            // hashes also match.
            return base.GetHashCode() ^ _propertyName.GetHashCode();
        }

        public override Type GetObjectType(object context)
        {
            // Falls back to object when the primitive cannot be found in the context or has no
            // public property with this name.
            Type propertyType = typeof(object);
            object primitive = Find(context);
            if (primitive != null)
            {
                PropertyInfo pi = primitive.GetType().GetProperty(_propertyName);
                if (pi != null)
                {
                    propertyType = pi.PropertyType;
                }
            }

            return propertyType;
        }

        protected override Locator ConvertToAbsoluteImpl(
          object locatedEntity, object context)
        {
            // Only the path type changes; the property name is carried over to the new locator.
            return Create((Primitive)locatedEntity, _propertyName, context, PathType.Absolute);
        }

        protected override Locator ConvertToRelativeImpl(
          object locatedEntity, object context)
        {
            return Create((Primitive)locatedEntity, _propertyName, context, PathType.Relative);
        }

        public override string GetHintPathFromItem(object locatedEntity, object context)
        {
            Primitive primitive = (Primitive)locatedEntity;
            // For example, a primitive with FullName "Scheme.Pump1" and the property "Color" gives
            // "Scheme.Pump1[Color]", the same format as the static overload.
            string hintPath = string.Format("{0}[{1}]", primitive.FullName, _propertyName);
            return hintPath;
        }

        public override string GetNameForScript(object context)
        {
            //Замена всех пробелов и "." на "_"
            string nameInScript = string.Format("{0}_{1}", Path, PropertyName);
            // Each run of dots or whitespace becomes one underscore after the ends are trimmed.
            // For example, Path "Scheme.Pump 1" and property "Color" become "Scheme.Pump 1_Color"
            // and then "Scheme_Pump_1_Color".
            Regex regex = new Regex(@"[\.\s]+");
            string result = regex.Replace(nameInScript.Trim(), "_");
            return result;
        }

        public override string GetName(object context)
        {
            return PropertyName;
        }

        public static PrimitivePropertyLocator Create(Primitive primitiveToLocate, string propertyName, object context, PathType pathType)
        {
            // Initialize runs after construction with the context, so the base locator's path is
            // set from the primitive and context before the locator is returned.
            PrimitivePropertyLocator locator = new PrimitivePropertyLocator(primitiveToLocate, propertyName, pathType);
            locator.Initialize(primitiveToLocate, context, pathType);
            return locator;
        }

        public static object Create(ICustomDeserializer deserializer)
        {
            // Entry point used when reading the custom format; the result is typed as object.
            PrimitivePropertyLocator instance = new PrimitivePropertyLocator(deserializer);
            return instance;
        }

        public static string GetHintPathFromItem(Primitive locatedObject, string propertyName)
        {
            string hintPath = string.Format("{0}[{1}]", locatedObject.FullName, propertyName);
            return hintPath;
        }
    }
}
