using System;
using System.Collections;
using Ralvatix.GraphicEngine;
using Ralvatix.SCADA.WebControl.Lib.HotSpots;
using Ralvatix.Tools.Utilities;

namespace Ralvatix.SCADA.WebControl.HotSpots
{
	/// <summary>
	/// Строит актуатор по графическому примитиву.
	/// </summary>
	public class PrimitiveHotSpotBuilder
	{
		#region Protected fields

		/// <summary>
		/// Коллекция соответствий графического примитива и актуатора.
		/// </summary>
		protected static IDictionary s_hotSpotMap = new Hashtable();
		#endregion

		#region Public methods

		/// <summary>
		/// Регистрация соответствия примитива и актуатора.
		/// </summary>
		/// <param name="primitiveType">Тип примитива.</param>
		/// <param name="hotSpotType">Тип актуатора.</param>
		public static void Register(Type primitiveType, Type hotSpotType)
		{
			// Registering a primitive type again overwrites its earlier hot-spot type.
			Constraints.ParameterNotNull(primitiveType, "primitiveType");
			Constraints.ParameterNotNull(hotSpotType, "hotSpotType");

			s_hotSpotMap[primitiveType] = hotSpotType;
		}

		/// <summary> 
		/// Создает актуатор.
		/// </summary>
		/// <param name="primitive">Графический примитив.</param>
		/// <returns>Актуатор.</returns>
		public static HotSpotBase Build(DynamicPrimitive primitive)
		{
			// The mapped type is created through its parameterless constructor, and the hot spot
			// comes from its Build method, not from Create directly.
			Type type = (Type)TypeUtilities.FindAppropriateTypeInMap(primitive.GetType(), s_hotSpotMap).Value;
			return ((HotSpotBuilderBase) Activator.CreateInstance(type)).Build(primitive);
		}

		#endregion
	}
}
