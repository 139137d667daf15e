/*
 * Keeps a scene instance's view parameters in step with argument values from the primitives around
 * it. AdviceToParametersArgumentValueChange goes through the scene's runtime parameters. For each
 * one bound to an argument, it searches the owning container tree for arguments with that id and
 * subscribes this object to their bound values. When such a value changes, OnAttributeChanged
 * passes the new value to PresentationValueParametersHelper, which writes it for the matching
 * parameter id. Updates only start to flow after the subscribe method has been called.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ralvatix.GraphicEngine;
using Ralvatix.ObjectModel.PresentationManaging;
using Ralvatix.Tools;
using Ralvatix.Tools.Binding;
using Ralvatix.Tools.DataSources;
using Ralvatix.Tools.Scripting;
using Ralvatix.Tools.Scripting.Arguments;

namespace Ralvatix.SCADA.Core.Primitives
{
    /// <summary>
    /// Класс для синхронизации параметров вьюхи и экземпляра сцены.
    /// </summary>
    public class UpdateParametersManager : IValueChangedCallback
    {
        /// <summary>
        /// Презентация, которой пренадлежат параметры.
        /// </summary>
        private readonly IPresentation m_ownerPresentation;

        /// <summary>
        /// Экземпляр сцены.
        /// </summary>
        private readonly Scene2 m_scene;

        /// <summary>
        /// Коллекция параметров вьюхи.
        /// </summary>
        private readonly ValueParametersCollection m_valueParameters;

        /// <summary>
        /// Примитив, владелец.
        /// </summary>
        private readonly Primitive m_parentMnemo;

        /// <summary>
        /// Инициализирует новый экземпляр класса <see cref="UpdateParametersManager"/>.
        /// </summary>
        /// <param name="ownerObject">Презентация, которой пренадлежат параметры.</param>
        /// <param name="scene2">Экземпляр сцены.</param>
        /// <param name="valueParameters">Коллекция параметров вьюхи.</param>
        /// <param name="parent">Примитив, владелец.</param>
        public UpdateParametersManager(IPresentation ownerObject, Scene2 scene2, ValueParametersCollection valueParameters, Primitive parent)
        {
            m_ownerPresentation = ownerObject;
            m_scene = scene2;
            m_valueParameters = valueParameters;
            m_parentMnemo = parent;
        }

        /// <summary>
        /// Подписка на изменения значений.
        /// </summary>
        /// <param name="parent">Примитив, владелец.</param>
        public void AdviceToParametersArgumentValueChange(Primitive parent)
        {
            // With no runtime parameters nothing is subscribed and no callbacks will ever arrive.
            var runtimeParameters = m_scene.GetRuntimeParameters();
            if (runtimeParameters == null)
            {
                return;
            }

            var presentationScheme = m_valueParameters.Owner as IPrimitiveContainer;

            foreach (var runtimeParameter in runtimeParameters)
            {
                // The descriptor is only checked for null below, so a parameter unknown to the
                // owner presentation is skipped.
                var parameterDescriptor = m_ownerPresentation.ParameterDescriptors[runtimeParameter.ParameterID];
                var presentationValueParameter = GetValueParameter(m_valueParameters, runtimeParameter.ParameterID);

                // Only parameters of Argument type with a non-empty Binding qualify; the Binding
                // string is the id of the argument to follow.
                if (presentationValueParameter != null && parameterDescriptor != null && (!string.IsNullOrEmpty(presentationValueParameter.Binding) && presentationValueParameter.Type == PresentationValueParameters.ValueParameterType.Argument))
                {
                    var argumentId = presentationValueParameter.Binding;
                    // An explicit stack walks nested containers depth-first without recursion. For
                    // example, scheme S holds holder H, which is also a container: S is popped,
                    // H's arguments are checked, H is pushed, then H's own items are checked. Only
                    // items that are argument holders are searched or descended into.
                    var argumentHolders = new Stack<IPrimitiveContainer>();
                    argumentHolders.Push(presentationScheme);

                    while (argumentHolders.Count > 0)
                    {
                        var parent2 = argumentHolders.Pop();

                        foreach (var itemsHolder in parent2.Items.OfType<IArgumentHolder>())
                        {
                            foreach (var argument in
                                itemsHolder.ArgumentEngine.Arguments.Where(
                                    argument => argument.Id.ToString() == argumentId))
                            {
                                try
                                {
                                    // The binder connects through the primitive passed in, not
                                    // m_parentMnemo. A failure is logged and the loop moves on to
                                    // the next argument.
                                    var argumentValue = argument.ObjectBinder.ConnectToBindManager(parent);
                                    if (argumentValue != null)
                                    {
                                        // Advise registers this manager as the callback, which
                                        // routes later value changes to OnAttributeChanged.
                                        argumentValue.Advise(this);
                                    }
                                }
                                catch (Exception e)
                                {
                                    ObjectModel.ObjectModelLog.Trace.TraceData(System.Diagnostics.TraceEventType.Error, 0, e);
                                }
                            }

                            if (itemsHolder is IPrimitiveContainer)
                            {
                                argumentHolders.Push(itemsHolder as IPrimitiveContainer);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Реализация интерфейса <see cref="IValueChangedCallback"/>.
        /// </summary>
        /// <param name="sender">Поле привязки-источник изменений.</param>
        public void OnAttributeChanged(BoundValue sender)
        {
            // Senders of any other bound-value type are ignored.
            if (sender is ObjectModel.Binding.ViewParameterBoundValue)
            {
                var boundValue = (ObjectModel.Binding.ViewParameterBoundValue)sender;
                var parameterId = boundValue.GetParameterID();

                var attributeValue = boundValue.GetValue();

                // The changed value is applied by parameter id through the helper, which takes the
                // owner presentation, the scene and the value collection together.
                PresentationValueParametersHelper.SetValueParametersEx(
                    m_ownerPresentation,
                    m_scene,
                    m_valueParameters,
                    attributeValue,
                    parameterId);
            }
        }

        /// <summary>
        /// Получить параметр представления по идентификатору.
        /// </summary>
        /// <param name="collection">Коллекция параметров.</param>
        /// <param name="id">Идентификатор параметра.</param>
        /// <returns></returns>
        private static PresentationValueParameters GetValueParameter(ValueParametersCollection collection, Guid id)
        {
            // Linear search that returns the first item with a matching Id, or null when none
            // matches. The foreach cast throws if the collection holds an item of another type.
            foreach (PresentationValueParameters item in collection)
            {
                if (item.Id == id)
                {
                    return item;
                }
            }

            return null;
        }
    }
}
