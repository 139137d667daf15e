using System;
using System.Collections;
using Ralvatix.GraphicEngine;
using Ralvatix.SCADA.WebControl.Lib.HotSpots;
using Ralvatix.Tools.Utilities;

namespace Ralvatix.SCADA.WebControl.Process.HotSpots
{
    /// <summary>
    /// Создатель описаний горячих точек.
    /// </summary>
    public class PrimitiveHotSpotBuilder
    {
        #region Fields
        /// <summary>
        /// Соответствия между подклассом примитива и соответствующим создателем горячих точек.
        /// </summary>
        protected static IDictionary s_hotSpotMap = new Hashtable();
        #endregion 

        #region Methods

        /// <summary>
        /// Зарегистрировать фабрику по созданию горячей точки.
        /// </summary>
        /// <param name="primitiveType">Тип примитива, который будет использоваться фабрикой по созданию горячей точки.</param>
        /// <param name="hotSpotType">Тип, создающий горячие точки.</param>
        public static void Register(Type primitiveType, Type hotSpotType)
        {
            Constraints.ParameterNotNull(primitiveType, "primitiveType");
            Constraints.ParameterNotNull(hotSpotType, "hotSpotType");
            // Registering the same primitive type again replaces the earlier builder. Registration
            // must happen before Build is called for that primitive type.
            s_hotSpotMap[primitiveType] = hotSpotType;
        }

        /// <summary>
        /// Создать описание горячей точки.
        /// </summary>
        /// <param name="primitive">Подкласс динамического примитива, для которого строится горячая точка.</param>
        /// <returns>Создает описание горячей точки.</returns>
        public static HotSpotBase Build(DynamicPrimitive primitive)
        {
            // Each call creates a new builder through its parameterless constructor and passes the
            // primitive to Build on it.
            return ((HotSpotBuilderBase) Activator.CreateInstance(
                                             (Type)TypeUtilities.FindAppropriateTypeInMap(primitive.GetType(), s_hotSpotMap).Value))
                .Build(primitive);
        }
        #endregion
    }
}
