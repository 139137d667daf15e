using System;
using System.Collections;
using Ralvatix.GraphicEngine;
using Ralvatix.SCADA.Core.Desktops;
using Ralvatix.SCADA.WebControl.Lib;
using Ralvatix.SCADA.WebControl.Lib.HotSpots;
using Ralvatix.SCADA.WebControl.Properties;
using Ralvatix.Tools.Scripting.Algorithms;
using Ralvatix.Tools.Utilities;
using NavigateAction = Ralvatix.SCADA.WebControl.Lib.HotSpots.NavigateAction;
using NavigateTarget = Ralvatix.SCADA.WebControl.Lib.HotSpots.NavigateTarget;

namespace Ralvatix.SCADA.WebControl.HotSpots
{
	/// <summary>
	/// Создает действия на основе алгоритма примитива
	/// </summary>
	[Serializable]
	public abstract class PrimitiveHotSpotActionBuilder
	{
		/// <summary>
		/// Инициализация создателя.
		/// </summary>
		protected abstract void Initialize(Algorithm algorithm, DynamicPrimitive primitive);

		/// <summary>
		/// Коллекция соответствий алгоритм- конструктор действия.
		/// </summary>
		protected static IDictionary s_actionsMap = new Hashtable();

		#region Public methods

		/// <summary>
		/// Регистрация действия для алгоритма.
		/// </summary>
		/// <param name="algorithmType">Тип алгоритма.</param>
		/// <param name="actionType">Тип действия.</param>
		public static void Register(Type algorithmType, Type actionType)
		{
			if (actionType == null)
				throw new ArgumentNullException("actionType", Resources.ArgumentNull);

			if (algorithmType == null)
				throw new ArgumentNullException("algorithmType", Resources.ArgumentNull);

			// Registering the same algorithm type again replaces its earlier builder type; the
			// last registration wins.
			s_actionsMap[algorithmType] = actionType;
		}

		/// <summary>
		/// Создает экземпляр конструктора действий.
		/// </summary>
		/// <param name="algorithm">Алгоритм.</param>
		/// <param name="primitive">Примитив.</param>
		/// <returns>Конструктор действия.</returns>
		public static ActionBuilderBase Create(Algorithm algorithm, DynamicPrimitive primitive)
		{
			// The lookup goes through TypeUtilities, so an algorithm type need not be registered
			// exactly. The mapped type must have a public parameterless constructor and derive
			// from ActionBuilderBase, or the cast throws.
			var type = (Type)TypeUtilities.FindAppropriateTypeInMap(algorithm.GetType(), s_actionsMap).Value;
			return (ActionBuilderBase)Activator.CreateInstance(type);
		}

		#endregion
	}
}
