using System;
using System.Collections;
using Ralvatix.GraphicEngine;
using Ralvatix.Tools.Scripting.Algorithms;
using Ralvatix.Tools.Utilities;
using Ralvatix.SCADA.WebControl.Lib.HotSpots;

namespace Ralvatix.SCADA.WebControl.Process.HotSpots
{
    /// <summary>
    /// Базовый класс для фабрики создания горячих точек.
    /// </summary>
    [Serializable]
    public abstract class PrimitiveHotSpotActionBuilder
    {
        #region Methods

        /// <summary>
        /// Зарегистрировать создателя действия.
        /// </summary>
        /// <param name="algorithmType">Тип реакции на клик.</param>
        /// <param name="actionType">Тип создателя действия.</param>
        public static void Register(Type algorithmType, Type actionType)
        {
            Constraints.ParameterNotNull(actionType, "actionType");
            Constraints.ParameterNotNull(algorithmType, "algorithmType");
            // Registering the same algorithm type again replaces the earlier builder. The map is a
            // shared static Hashtable with no locking of its own.
            s_actionsMap[algorithmType] = actionType;
        }

        /// <summary>
        /// Создает создателя горячих точек.
        /// </summary>
        /// <param name="algorithm">Мультиреакция с которой связан созданный создатель действия.</param>
        /// <param name="primitive">Динемичекий примитив по которому кликают.</param>
        public static ActionBuilderBase Create(Algorithm algorithm, DynamicPrimitive primitive)
        {
            // Create only uses the algorithm's runtime type; primitive is not read. The returned
            // Value is cast to Type, so registered values must be builder types that have a public
            // parameterless constructor.
            var keyValuePair = Ralvatix.Tools.Utilities.TypeUtilities.FindAppropriateTypeInMap(algorithm.GetType(),s_actionsMap);
            return (ActionBuilderBase)Activator.CreateInstance((Type)keyValuePair.Value);
        }

        /// <summary>
        /// Инициализирует создателя горячих точек.
        /// </summary>
        /// <param name="algorithm">Мультиреакция с которой связан созданный создатель действия.</param>
        /// <param name="primitive">Динемичекий примитив по которому кликают.</param>
        protected abstract void Initialize(Algorithm algorithm, DynamicPrimitive primitive);
        #endregion

        /// <summary>
        /// Соответствия между мультиреацией и создателем действия.
        /// </summary>
        protected static IDictionary s_actionsMap = new Hashtable();
    }
}
