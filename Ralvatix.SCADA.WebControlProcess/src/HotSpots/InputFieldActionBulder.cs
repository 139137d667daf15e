/*
 * Builds client-side input-field actions for primitives whose reaction algorithm is an InputField.
 * BuildAction fills a parameter dictionary with project and primitive identity, position, reaction
 * id and validation data. Create builds a typed InputFieldAction instead. Both read the argument
 * bound to the field and map its type code to an ASP.NET ValidationDataType. Min/max bounds are
 * added only when validation is on and both bounds are non-empty.
 */
using System;
using Ralvatix.GraphicEngine;
using Ralvatix.GraphicEngine.Algorithms.AlgorithmInputField;
using Ralvatix.ObjectModel.ProjectManaging;
using Ralvatix.SCADA.WebControl.Lib;
using Ralvatix.SCADA.WebControl.Lib.HotSpots;
using Ralvatix.SCADA.WebControl.Process.Resources;
using Ralvatix.Tools.Scripting.Algorithms;
using Ralvatix.Tools.Scripting.Arguments;
using Ralvatix.Tools.Utilities;
using System.Web.UI.WebControls;
using Action = Ralvatix.SCADA.WebControl.Lib.HotSpots.Action;

namespace Ralvatix.SCADA.WebControl.Process.HotSpots
{
    public sealed class InputFieldActionBulder : ActionBuilderBase
    {
        /// <summary>
        /// Any algorithm that is not an InputField throws. Failures while building are caught,
        /// logged with the primitive and reaction id, and turned into a null result.
        /// </summary>
        public override Action BuildAction(Algorithm algorithm, DynamicPrimitive primitive, RequestParams requestParams)
        {
            var algorithmInput = algorithm as InputField;
            if (algorithmInput == null)
                throw new WebControlException(Strings.NavigateActionBuildError);
            try
            {
                return BuildInputFieldAction(algorithmInput, primitive);
            }
            catch (Exception ex)
            {
                WebControlProcessLog.Trace.TraceInformation("Primitive: " + primitive.FullName + " InputFieldReactionId: " + algorithmInput.Id + ex.Message);
                return null;
            }
        }

        /// <summary>
        /// Creates a ClickInputValueAction whose Parameters carry everything the client needs to
        /// post the entered value back to this primitive and reaction.
        /// </summary>
        static Action BuildInputFieldAction(InputField algorithmInput, Primitive primitive)
        {
            var action = new ClickInputValueAction();
            action.Parameters["ProjectName"] = Project.Instance.FullName;
            action.Parameters["Name"] = Project.Instance.Name;
            action.Parameters["PrimitiveName"] = primitive.Name;
            action.Parameters["PrimitiveFullName"] = primitive.FullName;
            action.Parameters["PrimitiveId"] = primitive.Id;
            action.Parameters["ReactionId"] = algorithmInput.Id;
            // Coordinates are truncated by the int cast, so an X of 12.7 is sent as 12.
            action.Parameters["X"] = (int)primitive.X;
            action.Parameters["Y"] = (int)primitive.Y;

            // TypeCode is left out when no argument matches the field's configured value.
            Argument argument = algorithmInput.Client.ScriptModule.ArgumentEngine.GetArgument(algorithmInput.Settings.Value);
            if (argument != null)
            {
                action.Parameters["TypeCode"] = GetTypeCode(argument);
            }

            // Validated mirrors CheckValue. When it is false, the action is returned without
            // bounds.
            action.Parameters["Validated"] = algorithmInput.Settings.CheckValue;
            // GetDefaultValue is invoked here whatever CheckValue is, and before MaxValue and
            // MinValue are read.
            algorithmInput.GetDefaultValue();

            if (!algorithmInput.Settings.CheckValue)
            {
                return action;
            }
            // Both bounds are written only as a pair, so a field with only a maximum or only a
            // minimum gets neither.
            if (!string.IsNullOrEmpty(algorithmInput.MaxValue.ToString()))
            {
                if (!string.IsNullOrEmpty(algorithmInput.MinValue.ToString()))
                {
                    action.Parameters["MaximumValue"] = algorithmInput.MaxValue.ToString();
                    action.Parameters["MinimumValue"] = algorithmInput.MinValue.ToString();
                }
            }

            return action;
        }

        /// <summary>
        /// Maps as follows: Byte and Int16 to Integer; Int32, Single and Double to Double;
        /// Undefined, Int64, DateTime and String to String. Any other type code throws
        /// ArgumentOutOfRangeException.
        /// </summary>
        private static ValidationDataType GetTypeCode(Argument argument)
        {
            Constraints.ParameterNotNull(argument, "argument");

            switch (argument.TypeCode)
            {
                case Tools.AttributeValue.TypeCode.Undefined:
                    {
                        return ValidationDataType.String;
                    }
                case Tools.AttributeValue.TypeCode.Byte:
                    {
                        return ValidationDataType.Integer;
                    }
                case Tools.AttributeValue.TypeCode.Int16:
                    {
                        return ValidationDataType.Integer;
                    }
                case Tools.AttributeValue.TypeCode.Int32:
                    {
                        return ValidationDataType.Double;
                    }
                case Tools.AttributeValue.TypeCode.Int64:
                    {
                        return ValidationDataType.String;
                    }
                case Tools.AttributeValue.TypeCode.Single:
                    {
                        return ValidationDataType.Double;
                    }
                case Tools.AttributeValue.TypeCode.Double:
                    {
                        return ValidationDataType.Double;
                    }
                case Tools.AttributeValue.TypeCode.DateTime:
                    {
                        return ValidationDataType.String;
                    }
                case Tools.AttributeValue.TypeCode.String:
                    {
                        return ValidationDataType.String;
                    }
                default:
                    throw new ArgumentOutOfRangeException();
            }
        }

        /// <summary>
        /// Unlike BuildAction, this does not catch exceptions. GetDefaultValue, the bounds and the
        /// data type are handled only when CheckValue is set, so an unvalidated field gets just its
        /// name, key and position.
        /// </summary>
        public override ActionBase Create(Algorithm algorithm, DynamicPrimitive primitive)
        {
            var algorithmInput = algorithm as InputField;
            if (algorithmInput != null)
            {
                // The key joins full name and reaction id with a caret, for example "Pump1" and id
                // 7 give "Pump1^7".
                var action = new InputFieldAction(primitive.Name, string.Format("{0}^{1}", primitive.FullName, algorithmInput.Id), (int)primitive.X, (int)primitive.Y);
                if (algorithmInput.Settings.CheckValue)
                {
                    algorithmInput.GetDefaultValue();
                    action.IsValidated = true;
                    if (!string.IsNullOrEmpty(algorithmInput.MaxValue.ToString()))
                    {
                        if (!string.IsNullOrEmpty(algorithmInput.MinValue.ToString()))
                        {
                            action.MaximumValue = algorithmInput.MaxValue.ToString();
                            action.MinimumValue = algorithmInput.MinValue.ToString();
                        }
                    }

                    Argument argument = algorithmInput.Client.ScriptModule.ArgumentEngine.GetArgument(algorithmInput.Settings.Value);
                    if (argument != null)
                    {
                        action.DataType = GetTypeCode(argument);
                    }
                }
                return action;
            }

            // Reached for any algorithm that is not an InputField, including null.
            throw new WebControlException("Не верно определен построитель, не является 'полем ввода'...");
        }
    }
}
