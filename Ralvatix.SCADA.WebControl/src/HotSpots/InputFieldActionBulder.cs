/*
 * Builds the client-side description of an input-field reaction on a primitive in two forms:
 * BuildAction fills a parameter dictionary on a ClickInputValueAction, and Create sets typed
 * properties on an InputFieldAction. Both accept only InputField algorithms, call GetDefaultValue
 * before reading MaxValue and MinValue, copy those bounds only when both render as non-empty
 * strings, and map the bound argument's type code through GetTypeCode. BuildAction logs build
 * failures and returns null, while Create lets exceptions propagate.
 */
namespace Ralvatix.SCADA.WebControl.HotSpots
{
    using System;
    using System.Web.UI.WebControls;
    using Ralvatix.GraphicEngine;
    using Ralvatix.GraphicEngine.Algorithms.AlgorithmInputField;
    using Ralvatix.ObjectModel.ProjectManaging;
    using Ralvatix.SCADA.WebControl.Lib;
    using Ralvatix.SCADA.WebControl.Lib.HotSpots;
    using Ralvatix.SCADA.WebControl.Properties;
    using Ralvatix.Tools.Scripting.Algorithms;
    using Ralvatix.Tools.Scripting.Arguments;
    using Ralvatix.Tools.Utilities;
    using Action = Ralvatix.SCADA.WebControl.Lib.HotSpots.Action;

    public sealed class InputFieldActionBulder : ActionBuilderBase
    {
        public override Action BuildAction(Algorithm algorithm, DynamicPrimitive primitive, RequestParams requestParams)
        {
            InputField inputField;
            inputField = algorithm as InputField;
            // An algorithm that is not an InputField is rejected before the try block, so this
            // failure is thrown to the caller instead of being logged like the ones below.
            if (inputField == null)
            {
                throw new WebControlException(Resources.NavigateActionBuildError);
            }
            // Failures while building, including the ArgumentOutOfRangeException from GetTypeCode
            // for an unmapped type code, are traced and turned into a null return, which callers
            // must handle.
            try
            {
                return this.BuildInputFieldAction(inputField, primitive);
            }
            catch (Exception exception)
            {
                WebControlLog.Trace.TraceInformation("Primitive: " + primitive.FullName + " InputFieldReactionId: " + inputField.Id + exception.Message);
            }
            return null;
        }
        private Action BuildInputFieldAction(InputField algorithmInput, DynamicPrimitive primitive)
        {
            Argument argument;
            ClickInputValueAction action;
            action = new ClickInputValueAction();
            action.Parameters["ProjectName"] = Project.Instance.FullName;
            action.Parameters["Name"] = Project.Instance.Name;
            action.Parameters["PrimitiveName"] = primitive.Name;
            action.Parameters["PrimitiveFullName"] = primitive.FullName;
            action.Parameters["PrimitiveId"] = primitive.Id;
            action.Parameters["ReactionId"] = algorithmInput.Id;
            // Casting truncates toward zero, so a primitive at X 12.9 gives 12 and one at -3.7
            // gives -3.
            action.Parameters["X"] = (int)primitive.X;
            action.Parameters["Y"] = (int)primitive.Y;
            // When no argument matches Settings.Value, TypeCode is left out of the parameters
            // rather than causing a failure.
            argument = algorithmInput.Client.ScriptModule.ArgumentEngine.GetArgument(algorithmInput.Settings.Value);
            if (argument != null)
            {
                action.Parameters["TypeCode"] = InputFieldActionBulder.GetTypeCode(argument);
            }
            // Validated is written before the early return, so the client receives it even when no
            // bounds follow.
            action.Parameters["Validated"] = algorithmInput.Settings.CheckValue;
            // Runs before MaxValue and MinValue are read; its return value is not used here.
            algorithmInput.GetDefaultValue();
            // Without value checking the action carries no bounds, only the optional type code and
            // Validated set to false.
            if (!algorithmInput.Settings.CheckValue)
            {
                return action;
            }
            // Bounds are all or nothing: if either the maximum or the minimum renders as an empty
            // string, neither parameter is set.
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
        /// Maps an argument type code to an ASP.NET validation data type: Boolean, Discrete,
        /// Options and String become String; Integer, IntegerFloating and IntegerTime become
        /// Integer; Float, FloatFloating and Analog become Double; Datetime becomes Date.
        /// </summary>
        private static ValidationDataType GetTypeCode(Argument argument)
        {
            Ralvatix.Tools.Utilities.Constraints.ParameterNotNull(argument, "argument");
            switch (argument.TypeCode)
            {
                case Ralvatix.Tools.AttributeValue.TypeCode.Boolean:
                {
                    return ValidationDataType.String;
                }
                case Ralvatix.Tools.AttributeValue.TypeCode.Integer:
                {
                    return ValidationDataType.Integer;
                }
                case Ralvatix.Tools.AttributeValue.TypeCode.IntegerFloating:
                {
                    return ValidationDataType.Integer;
                }
                case Ralvatix.Tools.AttributeValue.TypeCode.IntegerTime:
                {
                    return ValidationDataType.Integer;
                }
                case Ralvatix.Tools.AttributeValue.TypeCode.Float:
                {
                    return ValidationDataType.Double;
                }
                case Ralvatix.Tools.AttributeValue.TypeCode.FloatFloating:
                {
                    return ValidationDataType.Double;
                }
                case Ralvatix.Tools.AttributeValue.TypeCode.Discrete:
                {
                    return ValidationDataType.String;
                }
                case Ralvatix.Tools.AttributeValue.TypeCode.Analog:
                {
                    return ValidationDataType.Double;
                }
                case Ralvatix.Tools.AttributeValue.TypeCode.Datetime:
                {
                    return ValidationDataType.Date;
                }
                case Ralvatix.Tools.AttributeValue.TypeCode.String:
                {
                    return ValidationDataType.String;
                }
                case Ralvatix.Tools.AttributeValue.TypeCode.Options:
                {
                    return ValidationDataType.String;
                }
            }
            // Any type code not listed above ends here.
            throw new ArgumentOutOfRangeException();
        }
        /// <summary>
        /// Its identifier joins the primitive's full name and the reaction id with a caret, so a
        /// primitive Area.Tank1 with reaction 7 gets "Area.Tank1^7".
        /// </summary>
        public override ActionBase Create(Algorithm algorithm, DynamicPrimitive primitive)
        {
            InputField inputField;
            InputFieldAction action;
            inputField = algorithm as InputField;
            if (inputField != null)
            {
                action = new InputFieldAction(primitive.Name, string.Format("{0}^{1}", primitive.FullName, inputField.Id), (int)primitive.X, (int)primitive.Y);
                // Unlike BuildAction, the data type is resolved only when value checking is on,
                // and nothing here catches an exception from GetTypeCode.
                if (inputField.Settings.CheckValue)
                {
                    inputField.GetDefaultValue();
                    action.IsValidated = true;
                    if (!string.IsNullOrEmpty(inputField.MaxValue.ToString()))
                    {
                        if (!string.IsNullOrEmpty(inputField.MinValue.ToString()))
                        {
                            action.MaximumValue = inputField.MaxValue.ToString();
                            action.MinimumValue = inputField.MinValue.ToString();
                        }
                    }
                    Argument argument = inputField.Client.ScriptModule.ArgumentEngine.GetArgument(inputField.Settings.Value);
                    if (argument != null)
                    {
                        action.DataType = InputFieldActionBulder.GetTypeCode(argument);
                    }
                }
            }
            else
            {
                throw new WebControlException("Не верно определен построитель, не является 'полем ввода'...");
            }
            return action;
        }
    }
}
