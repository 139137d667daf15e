using System;
using System.Runtime.Serialization;
using System.Text.RegularExpressions;
using Ralvatix.Tools;
using Ralvatix.Tools.DataSources;
using Ralvatix.Tools.Binding;
using Ralvatix.Tools.CustomSerialize;
using Ralvatix.ObjectModel.PresentationManaging;
using Ralvatix.ObjectModel.Resources;

namespace Ralvatix.ObjectModel.Binding
{
    /// <summary>
    /// A locator for a param sequence influencing a view
    /// </summary>
    [Serializable]
    internal sealed class SequenceParameterLocator : PresentationLocator
    {
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="presentationToLocate">Presentation containing parameter related to sequence</param>
        /// <param name="context">Context will be expanded to initial context</param>
        /// <param name="pathType">The path type of the Hint, used to specify whether the hint is a relative or absolute path</param>
        public SequenceParameterLocator(IPresentation presentationToLocate, object context, PathType pathType)
            : base(presentationToLocate, context, pathType)
        {
        }

        /// <summary>
        /// Deserialization constructor
        /// </summary>
        /// <param name="info"></param>
        /// <param name="context"></param>
        private SequenceParameterLocator(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }

        /// <summary>
        /// Custom deserialization constructor
        /// </summary>
        /// <param name="deserializer"></param>
        private SequenceParameterLocator(ICustomDeserializer deserializer)
            : base(deserializer)
        {
        }

        /// <summary>
        /// Return the binder's Hint, extended to include the parameter
        /// </summary>
        /// <param name="locatedEntity">Optional object that was located.  Implementations using this parameter must not
        /// assume that type.</param>
        /// <param name="context">The context.</param>
        /// <returns>The Hint.</returns>
        public override string GetHintPathFromItem(object locatedEntity, object context)
        {
            // The hint is the base hint with the readable parameter name appended in square
            // brackets, spaces kept. If the base hint were "Main" and the name "Sequence
            // Parameter", the result would be "Main.[Sequence Parameter]".
            return string.Format("{0}.[{1}]", base.GetHintPathFromItem(locatedEntity, context), Strings.SequenceParameter);
        }


        /// <summary>
        /// Return the Type used to bring the located value into the BoundValue
        /// </summary>
        /// <param name="context">Optional context that may be used by subclasses to specify exact sub-type of Binder.  Ignored by base
        /// class.</param>
        /// <returns>The type</returns>
        public override Type GetObjectType(object context)
        {
            // The located value is always exposed as a string, whatever context is passed.
            return typeof(string);
        }

        /// <summary>
        /// Create method used to construct a SequenceParameterLocator through reflection
        /// </summary>
        /// <param name="deserializer">The deserializer.</param>
        /// <returns>The freshly created SequenceParameterLocator</returns>
        public static object Create(ICustomDeserializer deserializer)
        {
            // Reflection entry point for custom deserialization, since the matching constructor is
            // private.
            return new SequenceParameterLocator(deserializer);
        }

        /// <summary>
        /// Gets the name for the script for the sequence parameter locator.
        /// </summary>
        /// <param name="context">The context.</param>
        /// <returns></returns>
        public override string GetNameForScript(object context)
        {
            string name = Strings.SequenceParameter;
            // Each run of whitespace, including leading or trailing runs, becomes one underscore,
            // so "Sequence  Parameter" gives "Sequence_Parameter". A new Regex is built on every
            // call.
            Regex regex = new Regex(@"\s+");
            string replacedName = regex.Replace(name, "_");
            return replacedName;


        }

        /// <summary>
        /// Gets the name of the sequence parameter 
        /// </summary>
        /// <param name="context">The context</param>
        /// <returns>The name of the parameter.</returns>
        public override string GetName(object context)
        {
            // Unlike the script name, this returns the resource text unchanged, spaces included.
            return Strings.SequenceParameter;
        }

    }


}
