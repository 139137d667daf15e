/*
 * Describes an input field placed at (X, Y) for one reaction of a primitive, with optional range
 * checking of the entered value.
 */
using System;
using System.Web.UI.WebControls;

namespace Ralvatix.SCADA.WebControl.Lib.HotSpots
{
    /// <summary>
    /// Поле ввода: реакция (полное имя примитива^идентификатор алгоритма), положение поля и проверка значения.
    /// </summary>
    [Serializable]
    public sealed class InputFieldAction : ActionBase
    {
        public InputFieldAction(string primitiveName, string reactionId, int x, int y)
            : base(primitiveName)
        {
            ReactionId = reactionId;
            X = x;
            Y = y;
        }

        public string ReactionId { get; private set; }

        public int X { get; private set; }

        public int Y { get; private set; }

        public bool IsValidated { get; set; }

        /// <summary>
        /// The bounds are strings, and DataType, an ASP.NET ValidationDataType, names the type used
        /// to compare them with the entered value.
        /// </summary>
        public string MaximumValue { get; set; }

        public string MinimumValue { get; set; }

        public ValidationDataType DataType { get; set; }
    }
}
