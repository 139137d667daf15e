/*
 * Locates a view parameter descriptor by its id within a presentation handled by the base
 * PresentationLocator. Create takes the presentation from the descriptor's Owner, records the
 * parameter id and calls Initialize. The id is the only state added to the base, and it takes part
 * in equality, hashing and both serialization formats. FindAbsolute tries the context as a
 * descriptors provider, then walks same-named presentations up the object tree, then the provider
 * the base search resolves. The name helpers fall back to an empty string when no descriptor is
 * found.
 */
using System;
using System.Runtime.Serialization;
using System.Security.Permissions;
using System.Text.RegularExpressions;

using Ralvatix.Tools;
using Ralvatix.Tools.Binding;
using Ralvatix.Tools.DataSources;
using Ralvatix.Tools.Parameters;
using Ralvatix.Tools.CustomSerialize;
using Ralvatix.Tools.Utilities;
using Ralvatix.ObjectModel.Resources;
using Ralvatix.ObjectModel.PresentationManaging;
using Ralvatix.ObjectModel.Trees;
using System.Globalization;

namespace Ralvatix.ObjectModel.Binding
{
    /// <summary>
    /// PresentationLocator derived type which locate object of
    /// the ViewParameterDescriptor type.
    /// </summary>
    [Serializable]
    public sealed class ViewParameterLocator : PresentationLocator
    {
        #region Fields

        private readonly Guid m_parameterId;

        #endregion

        #region Constructors

        private ViewParameterLocator(IPresentation presentation, IParameterDescriptor parameterDescriptor, object context, PathType pathType)
            : base(presentation, context, pathType)
        {
            Constraints.ParameterNotNull(parameterDescriptor, "parameterDescriptor");

            m_parameterId = parameterDescriptor.ParameterID;
        }

        /// <summary>
        /// The key must match the one written in GetObjectData.
        /// </summary>
        private ViewParameterLocator(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
            m_parameterId = info.GetValue<Guid>("ParameterID");
        }

        private ViewParameterLocator(ICustomDeserializer deserializer)
            : base(deserializer)
        {
            // The base constructor reads the base data first, then the version, which must be 1,
            // then the id, mirroring Serialize.
            Constraints.CheckVersion(deserializer.ReadInt32(), 1);

            m_parameterId = CustomSerializerHelper.ReadGuid(deserializer);
        }

        #endregion

        #region ISerializable Members

        [SecurityPermissionAttribute(SecurityAction.Demand, SerializationFormatter = true)]
        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            base.GetObjectData(info, context);

            info.AddValue("ParameterID", m_parameterId);
        }
        #endregion

        #region ICustomSerialize Members

        public override void Serialize(ICustomSerializer serializer)
        {
            base.Serialize(serializer);

            // Version 1, checked by the ICustomDeserializer constructor; change both together.
            serializer.Write(1);
            CustomSerializerHelper.WriteGuid(serializer, m_parameterId);
        }

        public static object Create(ICustomDeserializer deserializer)
        {
            return new ViewParameterLocator(deserializer);
        }

        #endregion

        #region Properties

        public Guid ParameterId
        {
            get { return m_parameterId; }
        }

        public override Type ValidContextType
        {
            get { return ValidContextTypeForThisType; }
        }

        public static Type ValidContextTypeForThisType
        {
            get { return typeof(IDataSourcesAndParametersDescriptorsProvider); }
        }

        #endregion

        #region Methods

        public static ViewParameterLocator Create(IParameterDescriptor parameter, object context, PathType pathType)
        {
            // parameter.Owner must be an IPresentation, or the cast throws.
            IPresentation presentation = (IPresentation)parameter.Owner;
            var result = new ViewParameterLocator(presentation, parameter, context, pathType);
            result.Initialize(parameter, context, pathType);

            return result;
        }

        public override bool Equals(object obj)
        {
            if (!base.Equals(obj))
                return false;

            // The cast takes a true result from base.Equals to mean obj is a ViewParameterLocator.
            var other = (ViewParameterLocator)obj;
            return m_parameterId == other.m_parameterId;
        }

        public override int GetHashCode()
        {
            return base.GetHashCode() ^ m_parameterId.GetHashCode();
        }

        public override Type GetObjectType(object context)
        {
            // The located object is cast to the concrete ViewParameter; when nothing is found,
            // typeof(object) is returned.
            var parameter = (ViewParameter)Find(context);
            if (parameter == null)
                return typeof(object);

            return parameter.DataType;
        }

        public override string GetHintPathFromItem(object locatedEntity, object context)
        {
            var parameter = (IParameterDescriptor)locatedEntity;
            var presentation = (IPresentation)parameter.Owner;

            // Example: project item Proj, tree node full name Plant.Area, presentation Main and
            // parameter Speed give "Proj.Plant.Area.Main[Speed]". The invariant culture keeps the
            // text independent of the current locale.
            return string.Format(CultureInfo.InvariantCulture, 
                "{0}{1}{2}{1}{3}[{4}]",
                presentation.ProjectItem.Name, '.', ((ObjectTreeNode)presentation.Owner.Owner).FullName, presentation.Name, parameter.Name);
        }

        public override string GetNameForScript(object context)
        {
            IParameterDescriptor parameter = (IParameterDescriptor)Find(context);
            if (null == parameter)
                return string.Empty;

            // replace whitespaces to underscore
            var paramName = parameter.Name;
            // Each run of whitespace becomes one underscore, so "Start  Time" gives "Start_Time".
            Regex regex = new Regex(@"\s+");
            var result = regex.Replace(paramName, "_");

            return result;
        }

        public override string GetName(object context)
        {
            IParameterDescriptor parameter = (IParameterDescriptor)Find(context);
            if (null == parameter)
                return string.Empty;

            return parameter.Name;
        }

        #endregion

        #region Search - Private methods

        /// <summary>
        /// Lookup order: the context as a provider first, then FindDown through the tree, then the
        /// provider returned by the base search; null if all three fail.
        /// </summary>
        protected override object FindAbsolute(object context)
        {
            var descriptorsProvider = context as IDataSourcesAndParametersDescriptorsProvider;
            if (descriptorsProvider != null)
            {
                var parameterDescriptors = descriptorsProvider.ParameterDescriptors[m_parameterId];
                if (parameterDescriptors != null)
                    return parameterDescriptors;
            }

            var result = FindDown(context);
            if (result != null)
                return result;

            descriptorsProvider = (IDataSourcesAndParametersDescriptorsProvider)base.FindAbsolute(context);
            if (descriptorsProvider != null)
            {
                var parameterDescriptors = descriptorsProvider.ParameterDescriptors[m_parameterId];

                return parameterDescriptors;
            }

            return null;
        }

        private IParameterDescriptor FindDown(object context)
        {
            var currentTreeNode = (ObjectTreeNode)BaseLocator.Find(context);
            if (currentTreeNode == null)
                return null;

            var presentation = (Presentation)DataSourceDescriptorLocator.FindPresentationToList(currentTreeNode, PresentationName);

            // Each pass checks one presentation's descriptors for the id. It then moves to
            // presentation.Owner.Owner as the next tree node and looks for a presentation with the
            // same name there, passing false unlike the first lookup. The walk ends at the first
            // hit or when no such presentation is found.
            while (presentation != null)
            {
                var parameter = presentation.ParameterDescriptors[m_parameterId];
                if (parameter != null)
                    return parameter;

                currentTreeNode = (ObjectTreeNode)presentation.Owner.Owner;
                presentation = (Presentation)DataSourceDescriptorLocator.FindPresentationToList(currentTreeNode, PresentationName, false);
            }

            return null;
        }
        #endregion

        #region Convert
        /// <summary>
        /// see <see cref="Binding.Locator.ConvertToAbsoluteImpl"/>
        /// </summary>
        /// <param name="locatedEntity"></param>
        /// <param name="context"></param>
        /// <returns></returns>
        protected override Locator ConvertToAbsoluteImpl(object locatedEntity, object context)
        {
            IParameterDescriptor parDescriptor = (IParameterDescriptor)locatedEntity;

            // Rebuilds through Create, so the presentation comes again from the descriptor's Owner
            // and only the path type changes.
            return ViewParameterLocator.Create(parDescriptor, context, PathType.Absolute);
        }
        /// <summary>
        /// see <see cref="Binding.Locator.ConvertToRelativeImpl"/>
        /// </summary>
        /// <param name="locatedEntity"></param>
        /// <param name="context"></param>
        /// <returns></returns>
        protected override Locator ConvertToRelativeImpl(object locatedEntity, object context)
        {
            IParameterDescriptor parDescriptor = (IParameterDescriptor)locatedEntity;

            return ViewParameterLocator.Create(parDescriptor, context, PathType.Relative);
        }
        #endregion
    }
}
