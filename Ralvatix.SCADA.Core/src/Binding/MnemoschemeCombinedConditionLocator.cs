/*
 * Gathers the alarm condition locators used anywhere on a mnemoscheme presentation, as one
 * combined condition. The public GetConditionLocators resolves the presentation through
 * OwnerLocator and hands each top-level primitive to a recursive walk. The walk reads every
 * argument binder. A direct alarm condition binder adds its absolute locator. A combined binder
 * pulls in the conditions of the combined locator it points to. Containers are walked with a
 * context that may switch to an embedded mnemoscheme. All results share one list, and duplicates
 * are dropped by Equals. The Load overloads build and initialize instances, either from an owner
 * locator or from a deserializer.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using Ralvatix.ObjectModel.Binding;
using Ralvatix.ObjectModel.ProjectManaging;
using Ralvatix.Tools.Binding;
using Ralvatix.ObjectModel.PresentationManaging;
using Ralvatix.Tools.CustomSerialize;
using Ralvatix.GraphicEngine;
using Ralvatix.SCADA.Core.Mnemoschemes;
using Ralvatix.SCADA.Core.Primitives;
using Ralvatix.ObjectModel;
using Ralvatix.Tools.Scripting.Arguments;
using Ralvatix.Tools.Collections;

namespace Ralvatix.SCADA.Core.Binding
{
    [Serializable()]
    internal class MnemoschemeCombinedConditionLocator : CombinedConditionLocator
    {
        /// <summary>
        /// Per-instance lock taken while the children of a container are walked; Monitor locks are
        /// reentrant, so nested containers take it again on the same thread.
        /// </summary>
        private object m_syncObject = new object();

        public MnemoschemeCombinedConditionLocator(Locator ownerLocator, PathType pathType)
            : base(ownerLocator, pathType)
        {
        }

        protected MnemoschemeCombinedConditionLocator(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }

        internal MnemoschemeCombinedConditionLocator(ICustomDeserializer deserializer)
            : base(deserializer)
        {
        }

        /// <summary>
        /// The located object type is Presentation whatever the context.
        /// </summary>
        public override Type GetObjectType(object context)
        {
            return typeof(Presentation);
        }

        protected override Locator ConvertToAbsoluteImpl(object locatedEntity, object context)
        {
            // The located entity must be a Locator; it becomes the owner of a fresh combined
            // locator with an absolute path type.
            return MnemoschemeCombinedConditionLocator.Load((Locator)locatedEntity, PathType.Absolute);
        }

        protected override Locator ConvertToRelativeImpl(object locatedEntity, object context)
        {
            return MnemoschemeCombinedConditionLocator.Load((Locator)locatedEntity, PathType.Relative);
        }

        public override IList<AlarmConditionLocator> GetConditionLocators(object context, object requestor)
        {
            List<AlarmConditionLocator> conditions = new List<AlarmConditionLocator>();

            // When the owner locator finds nothing in this context, the result is an empty list.
            IMnemoSchemePresentation presentation = (IMnemoSchemePresentation)OwnerLocator.Find(context);
            if (presentation != null)
            {
                foreach (Primitive item in presentation.Mnemoscheme.Items)
                {
                    foreach (AlarmConditionLocator conditionLocator in GetConditionLocators(context, item, requestor))
                    {
                        // Each item's results go through a second Contains check, because the same
                        // condition can be referenced from several top-level items. Contains uses
                        // the locators' Equals.
                        if (!conditions.Contains(conditionLocator))
                            conditions.Add(conditionLocator);
                    }
                }
            }

            return conditions;
        }

        internal List<AlarmConditionLocator> GetConditionLocators(object context, Primitive item, object requestor)
        {
            List<AlarmConditionLocator> conditions = new List<AlarmConditionLocator>();
            // A single list is passed by reference down the whole recursion, so every nesting
            // level deduplicates against everything found so far.
            GetConditionLocatorsRec(context, item, requestor, ref conditions);
            return conditions;
        }

        private void GetConditionLocatorsRec(object context, Primitive item, object requestor, 
            ref List<AlarmConditionLocator> conditions)
        {
            foreach (Argument argument in item.ArgumentEngine.Arguments)
            {
                AlarmConditionBinder conditionBinder = argument.ObjectBinder as AlarmConditionBinder;
                if (conditionBinder != null)
                {
                    // Locators are stored in absolute form, so Contains compares the same
                    // condition reached from different relative contexts as equal.
                    AlarmConditionLocator locator =
                        (AlarmConditionLocator)conditionBinder.Locator.ConvertToAbsolute(context);

                    if ((locator != null) && (!conditions.Contains(locator)))
                        conditions.Add(locator);
                }
                else
                {
                    CombinedConditionBinder combinedConditionBinder = argument.ObjectBinder as CombinedConditionBinder;
                    if ((combinedConditionBinder != null) && (!this.Equals(combinedConditionBinder.Locator))
                        && (!this.OwnerLocator.Equals(requestor)))
                    {
                        CombinedConditionLocator combinedConditionLocator =
                            combinedConditionBinder.Locator as CombinedConditionLocator;

                        // A binder locator that is not itself a combined locator is taken to be a
                        // CombinedConditionPropertyLocator, and its inner combined locator is
                        // used.
                        if (combinedConditionLocator == null)
                        {
                            combinedConditionLocator =
                                ((CombinedConditionPropertyLocator)combinedConditionBinder.Locator).CombinedConditionLocator;
                        }

                        IList<AlarmConditionLocator> condList = 
                            combinedConditionLocator.GetConditionLocators(context, combinedConditionLocator.OwnerLocator);

                        foreach (AlarmConditionLocator condition in
                            condList)
                        {
                            // Conditions from the nested locator are converted to absolute form in
                            // the current context before the duplicate check.
                            AlarmConditionLocator locator =
                                (AlarmConditionLocator)condition.ConvertToAbsolute(context);

                            if ((locator != null) && (!conditions.Contains(locator)))
                                conditions.Add(locator);
                        }
                    }
                }
            }

            if (item.IsContainer)
            {
                // The child context is computed once per container and used for all of its direct
                // children.
                object validContext = GetValidContext(item, context);

                lock (m_syncObject)
                {
                    foreach (Primitive subItem in item.Items)
                    {
                        GetConditionLocatorsRec(validContext, subItem, requestor, ref conditions);
                    }
                }
            }
        }

        private static object GetValidContext(Primitive item, object context)
        {
            // For a Scene2 with an embedded mnemoscheme locator, that locator is resolved in the
            // current context. The result becomes the context for the scene's children. If the
            // locator is absent or finds nothing, the incoming context is kept.
            Scene2 scene = item as Scene2;
            if ((scene != null) && (scene.EmbeddedMnemoschemeLocator != null))
            {
                object embeddedMnemoscheme = ((Locator)scene.EmbeddedMnemoschemeLocator).Find(context);
                if (embeddedMnemoscheme != null)
                    return embeddedMnemoscheme;
            }
     
            return context;
        }

        /// <summary>
        /// Deserialization entry point; it hides the base Load and constructs this type from the
        /// deserializer.
        /// </summary>
        public static new object Load(ICustomDeserializer deserializer)
        {
            MnemoschemeCombinedConditionLocator locator = new MnemoschemeCombinedConditionLocator(deserializer);
            return locator;
        }

        /// <exclude />
        internal static MnemoschemeCombinedConditionLocator Load(Locator ownerLocator, PathType pathType)
        {
            MnemoschemeCombinedConditionLocator locator =
                new MnemoschemeCombinedConditionLocator(ownerLocator, pathType);

            // Initialize is called with the same owner locator and path type that were given to
            // the constructor, with null as its second argument.
            locator.Initialize(ownerLocator, null, pathType);
            return locator;
        }

        /// <exclude />
        internal static MnemoschemeCombinedConditionLocator Load(Locator ownerLocator)
        {
            // Same as the two-argument overload with the path type fixed to Relative.
            MnemoschemeCombinedConditionLocator locator =
                new MnemoschemeCombinedConditionLocator(ownerLocator, PathType.Relative);

            locator.Initialize(ownerLocator, null, PathType.Relative);
            return locator;
        }
    }
}
