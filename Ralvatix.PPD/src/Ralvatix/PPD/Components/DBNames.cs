/*
 * Gives component-settings code short aliases for EDefault identifiers: constants starting with n
 * name tags and constants starting with a name attributes. Each is a compile-time int constant
 * taken from its EDefault member, so code that reads or writes the settings uses the same integer
 * identifiers as any other code that uses EDefault.
 */
using Ralvatix.WT.Tools;

namespace Ralvatix.PPD.Components
{
	/// <summary>
	/// Имена тэгов и атрибутов настроек компонента (идентификаторы пространства имен WT,
	/// те же имена, что пишет XML-вариант)
	/// </summary>
	internal static class DBNames
	{
		/// <summary>
		/// Tag identifiers. Because these are const, their values are compiled into each place that
		/// uses them, so a change to EDefault reaches that code only after it is rebuilt.
		/// </summary>
		public const int nComponentsName = EDefault.Component;
		public const int nInputsName = EDefault.Inputs;
		public const int nInputName = EDefault.Input;
		public const int nOutputsName = EDefault.Outputs;
		public const int nOutputName = EDefault.Output;
		public const int nAlgorithmTypesName = EDefault.AlgorithmTypes;
		public const int nAlgorithmTypeName = EDefault.AlgorithmType;
		public const int nAlgorithmsName = EDefault.Algorithms;
		public const int nAlgorithmName = EDefault.Algorithm;
		public const int nUserName = EDefault.User;
		public const int nLinksName = EDefault.Links;
		public const int nLinkName = EDefault.Link;

		/// <summary>
		/// Attribute identifiers. Renaming one of these aliases changes no identifier value,
		/// because each value still comes from its EDefault member.
		/// </summary>
		public const int aID = EDefault.vID;
		public const int aName = EDefault.sName;
		public const int aAlgoName = EDefault.sAlgoName;
		public const int aType = EDefault.vType;
		public const int aParent = EDefault.vParent;
		public const int aEditSession = EDefault.vEditSession;
		public const int aEditState = EDefault.nEdit;
		public const int aDataType = EDefault.nDataType;
		public const int aDataTypeID = EDefault.vDataTypeID;
		public const int aInputID = EDefault.vInput;
		public const int aOutputID = EDefault.vOutput;
		public const int aInComponentID = EDefault.vInComponentID;
		public const int aOutComponentID = EDefault.vOutComponentID;
		public const int aInputName = EDefault.sInputName;
		public const int aOutputName = EDefault.sOutputName;
		public const int aInComponentName = EDefault.sInComponentName;
		public const int aOutComponentName = EDefault.sOutComponentName;
	}
}
