/*
 * Static helpers for script editing. One pair finds the script module behind the active editor's
 * selection and reads that module's argument collection. The other three turn an AttributeValue
 * type code, given either as the enum or as its name, into text: an accessor name such as AsInt32,
 * or the qualified enum member name.
 */
using System;
using System.Windows.Forms;
using System.Collections;
using System.ComponentModel;

using Ralvatix.GraphicEngine.Resources;
using Ralvatix.Tools;
using Ralvatix.Tools.Scripting;
using Ralvatix.Tools.Scripting.Arguments;
using Ralvatix.InterfaceProvider;

namespace Ralvatix.GraphicEngine.Algorithms
{
    /// <summary>
    /// Holds only static helpers; both the static and the instance constructor do nothing.
    /// </summary>
    public class Tools
    {
        #region Ctors

        static Tools()
        {
        }

        public Tools()
        {
        }

        #endregion Ctors

        #region Methods

        /// <summary>
        /// Returns null when no script module is selected; otherwise it returns the argument
        /// collection of that module's argument engine, looked up on each call so that it follows
        /// the current selection.
        /// </summary>
        public static IArgumentCollection GetArgumentInfoCollection()
        {
            IScriptModuleClient scriptModuleClient = GetSelectedModuleClient();
            if (scriptModuleClient == null)
            {
                return (null);
            }
            return scriptModuleClient.ScriptModule.ArgumentEngine.Arguments;           
		}

        /// <summary>
        /// Starts from the shell's active editor, and no editor or no selected item gives null. A
        /// selection that is a non-empty IList is reduced to its first element, and an
        /// IObjectWrapper is replaced by its Unwrap value, so a list holding a wrapped module
        /// client resolves to the client. An empty list is kept whole and passes only if it
        /// implements IScriptModuleClient itself.
        /// </summary>
        public static IScriptModuleClient GetSelectedModuleClient()
        {
            if (Shell.Instance.EditorManager.ActiveEditor == null)
                return null;
            Object activeItem = Shell.Instance.EditorManager.ActiveEditor.Editor.GetSelectedItem(null);

            if (activeItem == null)
                return null;
            IList itemCollection = (activeItem as IList);
            if (itemCollection != null && itemCollection.Count > 0)
                activeItem = itemCollection[0];
            if (activeItem is IObjectWrapper)
                activeItem = (activeItem as IObjectWrapper).Unwrap;
            IScriptModuleClient module = (activeItem as IScriptModuleClient);
            if (module == null)
                return null;
            return module;
        }

	    /// <summary>
	    /// Returns the accessor with a leading dot, so Int32 gives ".AsInt32", ready to append to
	    /// an expression; any code outside the eleven listed gives an empty string.
	    /// </summary>
	    public static string AsFromTypeCode(AttributeValue.TypeCode typeCode)
		{
			switch (typeCode)
			{
				case AttributeValue.TypeCode.String:
					return ".AsString";
				case AttributeValue.TypeCode.Byte:
					return ".AsByte";
				case AttributeValue.TypeCode.Int16:
					return ".AsInt16";
				case AttributeValue.TypeCode.Int32:
					return ".AsInt32";
				case AttributeValue.TypeCode.Int64:
					return ".AsInt64";
				case AttributeValue.TypeCode.Single:
					return ".AsSingle";
				case AttributeValue.TypeCode.Double:
					return ".AsDouble";
				case AttributeValue.TypeCode.Boolean:
					return ".AsBoolean";
				case AttributeValue.TypeCode.Decimal:
					return ".AsDecimal";
				case AttributeValue.TypeCode.DateTime:
					return ".AsDateTime";
				case AttributeValue.TypeCode.Object:
					return ".AsObject";
				default:
					return ("");
			}
		}

        /// <summary>
        /// Returns the qualified enum member as text, so Double gives
        /// "AttributeValue.TypeCode.Double"; unlisted codes give an empty string.
        /// </summary>
        public static string AttributeValueTypeCodeToString(AttributeValue.TypeCode typeCode)
        {
            switch (typeCode)
            {
                case AttributeValue.TypeCode.String:
                    return "AttributeValue.TypeCode.String";
                case AttributeValue.TypeCode.Byte:
                    return "AttributeValue.TypeCode.Byte";
                case AttributeValue.TypeCode.Int16:
                    return "AttributeValue.TypeCode.Int16";
                case AttributeValue.TypeCode.Int32:
                    return "AttributeValue.TypeCode.Int32";
                case AttributeValue.TypeCode.Int64:
                    return "AttributeValue.TypeCode.Int64";
                case AttributeValue.TypeCode.Single:
                    return "AttributeValue.TypeCode.Single";
                case AttributeValue.TypeCode.Double:
                    return "AttributeValue.TypeCode.Double";
                case AttributeValue.TypeCode.Boolean:
                    return "AttributeValue.TypeCode.Boolean";
                case AttributeValue.TypeCode.Decimal:
                    return "AttributeValue.TypeCode.Decimal";
                case AttributeValue.TypeCode.DateTime:
                    return "AttributeValue.TypeCode.DateTime";
                case AttributeValue.TypeCode.Object:
                    return "AttributeValue.TypeCode.Object";
                default:
                    return ("");
            }
        }

		/// <summary>
		/// Takes the type code's name and returns the accessor without a dot, so "Int64" gives
		/// "AsInt64". The match is case-sensitive, so "int64", null or any other text gives an
		/// empty string.
		/// </summary>
		public static string GetAttributeValueCastFromTypeCode(string typeCode)
		{
			if (typeCode == "Byte")
				return "AsByte";
			if (typeCode == "Int16")
				return "AsInt16";
			if (typeCode == "Int32")
				return "AsInt32";
			if (typeCode == "Int64")
				return "AsInt64";
			if (typeCode == "Single")
				return "AsSingle";
			if (typeCode == "Double")
				return "AsDouble";
			if (typeCode == "Boolean")
				return "AsBoolean";
			if (typeCode == "Decimal")
				return "AsDecimal";
			if (typeCode == "DateTime")
				return "AsDateTime";
			if (typeCode == "String")
				return "AsString";
			if (typeCode == "Object")
				return "AsObject";
			return "";
		}

		#endregion Methods
	}
}
