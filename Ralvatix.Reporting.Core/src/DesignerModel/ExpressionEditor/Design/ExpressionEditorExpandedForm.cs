/*
 * Builds the expanded expression editor dialog, in which a user writes a report expression in a
 * code window by picking items from a category tree and a value list. The constructor fills the
 * fixed arrays of globals, operators and functions, gathers data sources and parameters from an
 * optional service provider, and loads the starting expression. The Load handler then builds the
 * tree and puts each array in its node's Tag. Selecting a node fills the value list and stores in
 * that list's Tag where the items came from, and the description, field-list, paste and
 * double-click steps all branch on the type of that Tag. A side panel shows a description, the
 * fields of a selected data source, or an extension control registered through AddExtendControl.
 */
#region using

using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using Ralvatix.Reporting.Core.Model;
using Ralvatix.Reporting.Core.Resources;
using Ralvatix.Tools.DataSources;
using Ralvatix.Tools.Parameters;
using Ralvatix.Tools.Utilities;

#endregion

namespace Ralvatix.Reporting.Core.DesignerModel.ExpressionEditor.Design
{
    using DataSourceDescriptor = Ralvatix.Tools.DataSources.DataSourceDescriptor;
    using IDataSourceDescriptorsCollection = Ralvatix.Tools.DataSources.IDataSourceDescriptorsCollection;
    using IParameterDescriptor = Ralvatix.Tools.Parameters.IParameterDescriptor;
    using IParameterDescriptorsCollection = Ralvatix.Tools.Parameters.IParameterDescriptorsCollection;

    /// <summary>
    /// Calls must come in this order: the constructor, then any AddExtendControl or LoadConstList
    /// calls, then showing the form. Its Load handler builds the tree from the arrays and constants
    /// gathered so far, and constants added later appear the next time the constants node is
    /// selected.
    /// </summary>
    public class ExpressionEditorExpandedForm : Form
    {
        /// <summary>
        /// Group name that marks an extension control as a constant. It is also the value stored in
        /// the list box Tag while the constants node is shown. Tag is typed object, so the Tag
        /// checks compare by reference against this same constant; the Tag must be assigned this
        /// constant, not an equal string built at run time.
        /// </summary>
        public const string Constants = "Constants";
        #region Members


        // Expressions available for selection
        private ExpressionPart[] _aggregateFunctions;
        /// <summary>
        /// Each array here is paired with the tree node whose Tag holds it. The node takes the
        /// array reference when InitializeTreeView runs, so the array must be filled before then.
        /// Assigning a new array to the field afterwards would not change what the node lists.
        /// </summary>
        private TreeNode _aggregateFunctionsNode;
        private ExpressionPart[] _arithmeticOperators;
        private TreeNode _arithmeticOperatorsNode;
        private ExpressionPart[] _bitShiftOperators;
        private TreeNode _bitShiftOperatorsNode;
        private ExpressionPart[] _comparisonOperators;
        private TreeNode _comparisonOperatorsNode;
        private ExpressionPart[] _concatenationOperators;
        private TreeNode _concatenationOperatorsNode;
        /// <summary>
        /// This node's Tag is the m_constExpressions list, not an ExpressionPart array. For that
        /// reason OnTreeViewAfterSelect routes it to OnConstantsNodeSelection instead of
        /// OnNodeSelected.
        /// </summary>
        private TreeNode _constantsNode;
        private ExpressionPart[] _conversionFunctions;
        private ExpressionPart[] _userFunctions;
        private TreeNode _conversionFunctionsNode;
        private TreeNode _userFunctionsNode;
        /// <summary>
        /// The datasets and parameters nodes get their tags in the Load handler, right after
        /// InitializeTreeView creates them.
        /// </summary>
        private TreeNode _datasetsNode;
        private TreeNode _parametersNode;
        private ExpressionPart[] _dateFunctions;
        private TreeNode _dateFunctionsNode;
        private TreeNode _functionsNode;
        private ExpressionPart[] _globals;
        /// <summary>
        /// Parameter entries built in the constructor from the service provider. The field stays
        /// null when the form is created without a provider, which leaves the parameters node with
        /// an empty value list.
        /// </summary>
        private ExpressionPart[] _params;
        private TreeNode _globalsNode = null;
        private ExpressionPart[] _inspectionFunctions;
        private TreeNode _inspectionFunctionsNode;
        private ExpressionPart[] _logicalBitwiseOperators;
        private TreeNode _logicalBitwiseOperatorsNode;
        private ExpressionPart[] _mathFunctions;
        private TreeNode _mathFunctionsNode;
        private TreeNode _operatorsNode;
        private ExpressionPart[] _programFlowFunctions;
        private TreeNode _programFlowFunctionsNode;
        private ExpressionPart[] _stringFunctions;
        private TreeNode _stringFunctionsNode;
        /// <summary>
        /// Help topic key used both by the help provider set up in the constructor and by the help
        /// button.
        /// </summary>
        private const string HelpTopicID = "ReportExpression";

        /// <summary>
        /// Field list shown in the extended pane for the selected data source. It is created in the
        /// constructor, not by the designer, and its items line up by index with the columns of
        /// that source's schema.
        /// </summary>
        private readonly ListBox _datasourceFiledsLbx;
        #endregion

        /// <summary>
        /// Initializes the tree view.
        /// </summary>
        void InitializeTreeView()
        {
            //Create the root tree nodes

            // Constants
            _constantsNode = _categoryTv.Nodes.Add(Resources.Strings.Constants);

            // Globals
            _globalsNode = _categoryTv.Nodes.Add(Resources.Strings.Globals);

            // Parameters
            _parametersNode = _categoryTv.Nodes.Add(Ralvatix.Reporting.Core.Resources.Strings.Parameters);

            // Datasets
            _datasetsNode = _categoryTv.Nodes.Add(Ralvatix.Reporting.Core.Resources.Strings.Datasets);

            // Operators
            _operatorsNode = _categoryTv.Nodes.Add(Ralvatix.Reporting.Core.Resources.Strings.OperatorsNode);
            // Operator groups are children of the operators node. The parent node gets no Tag, so
            // selecting it just clears the value list.
            _arithmeticOperatorsNode = _operatorsNode.Nodes.Add(Ralvatix.Reporting.Core.Resources.Strings.ArithmeticOperators);
            _comparisonOperatorsNode = _operatorsNode.Nodes.Add(Ralvatix.Reporting.Core.Resources.Strings.ComparisonOperators);
            _concatenationOperatorsNode = _operatorsNode.Nodes.Add(Ralvatix.Reporting.Core.Resources.Strings.ConcatenationOperators);
            _logicalBitwiseOperatorsNode = _operatorsNode.Nodes.Add(Ralvatix.Reporting.Core.Resources.Strings.LogicalAndBitwiseOperators);
            _bitShiftOperatorsNode = _operatorsNode.Nodes.Add(Ralvatix.Reporting.Core.Resources.Strings.BitShiftOperators);

            // Common Functions
            _functionsNode = _categoryTv.Nodes.Add(Ralvatix.Reporting.Core.Resources.Strings.CommonFunctions);
            // Function groups hang under the common functions node, which also has no Tag of its
            // own.
            _stringFunctionsNode = _functionsNode.Nodes.Add(Ralvatix.Reporting.Core.Resources.Strings.StringFunctions);
            _dateFunctionsNode = _functionsNode.Nodes.Add(Ralvatix.Reporting.Core.Resources.Strings.DateFunctions);
            _mathFunctionsNode = _functionsNode.Nodes.Add(Ralvatix.Reporting.Core.Resources.Strings.MathFunctions);
            _inspectionFunctionsNode = _functionsNode.Nodes.Add(Ralvatix.Reporting.Core.Resources.Strings.InspectionFunctions);
            _programFlowFunctionsNode = _functionsNode.Nodes.Add(Ralvatix.Reporting.Core.Resources.Strings.ProgramFlowFunctions);
            _aggregateFunctionsNode = _functionsNode.Nodes.Add(Ralvatix.Reporting.Core.Resources.Strings.AggregateFunctions);
            _conversionFunctionsNode = _functionsNode.Nodes.Add(Ralvatix.Reporting.Core.Resources.Strings.ConversionFunctions);

            // User functions
            _userFunctionsNode = _categoryTv.Nodes.Add(Ralvatix.Reporting.Core.Resources.Strings.UserFunctions);

            //Set the tags for each node
            _globalsNode.Tag = _globals;
            _arithmeticOperatorsNode.Tag = _arithmeticOperators;
            _comparisonOperatorsNode.Tag = _comparisonOperators;
            _concatenationOperatorsNode.Tag = _concatenationOperators;
            _logicalBitwiseOperatorsNode.Tag = _logicalBitwiseOperators;
            _bitShiftOperatorsNode.Tag = _bitShiftOperators;
            _stringFunctionsNode.Tag = _stringFunctions;
            _dateFunctionsNode.Tag = _dateFunctions;
            _mathFunctionsNode.Tag = _mathFunctions;
            _aggregateFunctionsNode.Tag = _aggregateFunctions;
            _inspectionFunctionsNode.Tag = _inspectionFunctions;
            _programFlowFunctionsNode.Tag = _programFlowFunctions;
            _conversionFunctionsNode.Tag = _conversionFunctions;
            _userFunctionsNode.Tag = _userFunctions;
            // The constants node holds the live list, so entries added through AddExtendControl or
            // LoadConstList show up whenever it is selected. Selecting it next raises AfterSelect,
            // which fills the value list with the constants.
            _constantsNode.Tag = m_constExpressions;

            // Start by selecting constants node
            _categoryTv.SelectedNode = _constantsNode;
        }

        /// <summary>
        /// Setup the various groups of expressions that are available.
        /// </summary>
        private void SetupAvailableExpressions()
        {
            // Each entry pairs the text shown in the list, the code pasted into the expression and
            // a localized description. For globals the code differs from the display name; for
            // example, picking PageNumber inserts Globals!PageNumber.
            _globals = new[] 
                { 
                    new ExpressionPart("ExecutionTime", "Globals!ExecutionTime",  Ralvatix.Reporting.Core.Resources.Strings.GlobalsExecutionTimeDescription),
                    new ExpressionPart("PageNumber", "Globals!PageNumber", Ralvatix.Reporting.Core.Resources.Strings.GlobalsPageNumberDescription),
                    new ExpressionPart("TotalPages", "Globals!TotalPages", Ralvatix.Reporting.Core.Resources.Strings.GlobalsTotalPagesDescription),
                    new ExpressionPart("UserID", "User!UserID", Ralvatix.Reporting.Core.Resources.Strings.GlobalsUserIdDescription),
                    new ExpressionPart("Language", "User!Language", Ralvatix.Reporting.Core.Resources.Strings.GlobalsLanguageIdDescription)
                };

            // arithmetic
            _arithmeticOperators = new[]
                {
                    new ExpressionPart("^", "^", Ralvatix.Reporting.Core.Resources.Strings.OperatorPower),
                    new ExpressionPart("*", "*", Ralvatix.Reporting.Core.Resources.Strings.OperatorMultiply),
                    new ExpressionPart("/", "/", Ralvatix.Reporting.Core.Resources.Strings.OperatorDivide),
                    new ExpressionPart("\\", "\\", Ralvatix.Reporting.Core.Resources.Strings.OperatorIntegerDivide),
                    new ExpressionPart("Mod", "Mod", Ralvatix.Reporting.Core.Resources.Strings.OperatorMod),
                    new ExpressionPart("+", "+", Ralvatix.Reporting.Core.Resources.Strings.OperatorAdd),
                    new ExpressionPart("-", "-", Ralvatix.Reporting.Core.Resources.Strings.OperatorSubtract)
                };

            // comparison
            _comparisonOperators = new[]
                {
                    new ExpressionPart("<", "<", Ralvatix.Reporting.Core.Resources.Strings.OperatorLessThan),
                    new ExpressionPart("<=", "<=", Ralvatix.Reporting.Core.Resources.Strings.OperatorLessThanOrEquals),
                    new ExpressionPart(">", ">", Ralvatix.Reporting.Core.Resources.Strings.OperatorGreaterThan),
                    new ExpressionPart(">=", ">=", Ralvatix.Reporting.Core.Resources.Strings.OperatorGreaterThanOrEquals),
                    new ExpressionPart("=", "=", Ralvatix.Reporting.Core.Resources.Strings.OperatorEqualTo),
                    new ExpressionPart("<>", "<>", Ralvatix.Reporting.Core.Resources.Strings.OperatorNotEqualTo),
                    new ExpressionPart("Like", "Like", Ralvatix.Reporting.Core.Resources.Strings.OperatorLike),
                    new ExpressionPart("Is", "Is", Ralvatix.Reporting.Core.Resources.Strings.OperatorIs),
                };

            // concatenation
            _concatenationOperators = new[] 
                                      {
                                          new ExpressionPart("&", "&", Ralvatix.Reporting.Core.Resources.Strings.OperatorConcat),
                                          new ExpressionPart("+", "+", Ralvatix.Reporting.Core.Resources.Strings.OperatorConcatPlus)
                                      };

            // Logical and Bitwise
            _logicalBitwiseOperators = new[] 
                                       {
                                           new ExpressionPart("And", "And", Ralvatix.Reporting.Core.Resources.Strings.OperatorAnd),
                                           new ExpressionPart("Not", "Not", Ralvatix.Reporting.Core.Resources.Strings.OperatorNot),
                                           new ExpressionPart("Or", "Or", Ralvatix.Reporting.Core.Resources.Strings.OperatorOr),
                                           new ExpressionPart("Xor", "Xor", Ralvatix.Reporting.Core.Resources.Strings.OperatorXor),
                                           new ExpressionPart("AndAlso", "AndAlso", Ralvatix.Reporting.Core.Resources.Strings.OperatorAndAlso),
                                           new ExpressionPart("OrElse", "OrElse", Ralvatix.Reporting.Core.Resources.Strings.OperatorOrElse)
                                       };

            // bitshift
            _bitShiftOperators = new[] 
                                 {
                                     new ExpressionPart("<<", "<<", Ralvatix.Reporting.Core.Resources.Strings.OperatorShiftLeft),
                                     new ExpressionPart(">>", ">>", Ralvatix.Reporting.Core.Resources.Strings.OperatorShiftRight),
                                 };
            
            // Function entries insert only the bare name. For example, Left inserts "Left" with no
            // parentheses or arguments, so the user types those in the code window.
            _stringFunctions = new[] 
                                 {
                                     new ExpressionPart("Asc", "Asc", Ralvatix.Reporting.Core.Resources.Strings.TextAsc),
                                     new ExpressionPart("AscW", "AscW", Ralvatix.Reporting.Core.Resources.Strings.TextAsc),
                                     new ExpressionPart("Chr", "Chr", Ralvatix.Reporting.Core.Resources.Strings.TextChr),
                                     new ExpressionPart("ChrW", "ChrW", Ralvatix.Reporting.Core.Resources.Strings.TextChrW),
                                     new ExpressionPart("Filter", "Filter", Ralvatix.Reporting.Core.Resources.Strings.TextFilter),
                                     new ExpressionPart("Format", "Format", Ralvatix.Reporting.Core.Resources.Strings.TextFormat),
                                     new ExpressionPart("FormatCurrency", "FormatCurrency", Ralvatix.Reporting.Core.Resources.Strings.TextFormatCurrency),
                                     new ExpressionPart("FormatDateTime", "FormatDateTime", Ralvatix.Reporting.Core.Resources.Strings.TextFormatDateTime),
                                     new ExpressionPart("FormatNumber", "FormatNumber", Ralvatix.Reporting.Core.Resources.Strings.TextFormatNumber),
                                     new ExpressionPart("FormatPercent", "FormatPercent", Ralvatix.Reporting.Core.Resources.Strings.TextFormatPercent),
                                     new ExpressionPart("GetChar", "GetChar", Ralvatix.Reporting.Core.Resources.Strings.TextGetChar),
                                     new ExpressionPart("InStr", "InStr", Ralvatix.Reporting.Core.Resources.Strings.TextInStr),
                                     new ExpressionPart("InStrRev", "InStrRev", Ralvatix.Reporting.Core.Resources.Strings.TextInStrRev),
                                     new ExpressionPart("Join", "Join", Ralvatix.Reporting.Core.Resources.Strings.TextJoin),
                                     new ExpressionPart("LCase", "LCase", Ralvatix.Reporting.Core.Resources.Strings.TextLCase),
                                     new ExpressionPart("Left", "Left", Ralvatix.Reporting.Core.Resources.Strings.TextLeft),
                                     new ExpressionPart("Len", "Len", Ralvatix.Reporting.Core.Resources.Strings.TextLen),
                                     new ExpressionPart("LTrim", "LTrim", Ralvatix.Reporting.Core.Resources.Strings.TextLTrim),
                                     new ExpressionPart("Mid", "Mid", Ralvatix.Reporting.Core.Resources.Strings.TextMid),
                                     new ExpressionPart("Replace", "Replace", Ralvatix.Reporting.Core.Resources.Strings.TextReplace),
                                     new ExpressionPart("Right", "Right", Ralvatix.Reporting.Core.Resources.Strings.TextRight),
                                     new ExpressionPart("RTrim", "RTrim", Ralvatix.Reporting.Core.Resources.Strings.TextRTrim),
                                     new ExpressionPart("Space", "Space", Ralvatix.Reporting.Core.Resources.Strings.TextSpace),
                                     new ExpressionPart("Split", "Split", Ralvatix.Reporting.Core.Resources.Strings.TextSplit),
                                     new ExpressionPart("StrComp", "StrComp", Ralvatix.Reporting.Core.Resources.Strings.TextStrComp),
                                     new ExpressionPart("StrConv", "StrConv", Ralvatix.Reporting.Core.Resources.Strings.TextStrConv),
                                     new ExpressionPart("StrDup", "StrDup", Ralvatix.Reporting.Core.Resources.Strings.TextStrDup),
                                     new ExpressionPart("StrReverse", "StrReverse", Ralvatix.Reporting.Core.Resources.Strings.TextStrReverse),
                                     new ExpressionPart("Trim", "Trim", Ralvatix.Reporting.Core.Resources.Strings.TextTrim),
                                     new ExpressionPart("UCase", "UCase", Ralvatix.Reporting.Core.Resources.Strings.TextUCase)
                                     
                                 };

            // CDate and FormatDateTime also appear in other groups. Each list searches only the
            // array on its own node, so a name repeated across groups does not clash.
            _dateFunctions = new[] 
                                 {
                                     new ExpressionPart("CDate", "CDate", Ralvatix.Reporting.Core.Resources.Strings.FunctionsDateTimeCDateDescription),
                                     new ExpressionPart("DateAdd", "DateAdd",Ralvatix.Reporting.Core.Resources.Strings.FunctionsDateTimeDateAdd),
                                     new ExpressionPart("DateDiff", "DateDiff", Ralvatix.Reporting.Core.Resources.Strings.FunctionsDateTimeDateDiff),
                                     new ExpressionPart("DatePart", "DatePart", Ralvatix.Reporting.Core.Resources.Strings.FunctionsDateTimeDatePart),
                                     new ExpressionPart("DateSerial", "DateSerial", Ralvatix.Reporting.Core.Resources.Strings.FunctionsDateTimeDateSerial),
                                     new ExpressionPart("DateString", "DateString", Ralvatix.Reporting.Core.Resources.Strings.FunctionsDateTimeDateString),
                                     new ExpressionPart("DateValue", "DateValue", Ralvatix.Reporting.Core.Resources.Strings.FunctionsDateTimeDateValue),
                                     new ExpressionPart("Day", "Day", Ralvatix.Reporting.Core.Resources.Strings.FunctionsDateTimeDay),
                                     new ExpressionPart("FormatDateTime", "FormatDateTime", Ralvatix.Reporting.Core.Resources.Strings.FunctionsDateTimeFormatDateTime),
                                     new ExpressionPart("Hour", "Hour", Ralvatix.Reporting.Core.Resources.Strings.FunctionsDateTimeHour),
                                     new ExpressionPart("Minute", "Minute", Ralvatix.Reporting.Core.Resources.Strings.FunctionsDateTimeMinute),
                                     new ExpressionPart("Month", "Month", Ralvatix.Reporting.Core.Resources.Strings.FunctionsDateTimeMonth),
                                     new ExpressionPart("MonthName", "MonthName", Ralvatix.Reporting.Core.Resources.Strings.FunctionsDateTimeMonthName),
                                     new ExpressionPart("Now", "Now", Ralvatix.Reporting.Core.Resources.Strings.FunctionsDateTimeNow),
                                     new ExpressionPart("Second", "Second", Ralvatix.Reporting.Core.Resources.Strings.FunctionsDateTimeSecond),
                                     new ExpressionPart("TimeOfDay", "TimeOfDay", Ralvatix.Reporting.Core.Resources.Strings.FunctionsDateTimeTimeOfDay),
                                     new ExpressionPart("Timer", "Timer", Ralvatix.Reporting.Core.Resources.Strings.FunctionsDateTimeTimer),
                                     new ExpressionPart("TimeSerial", "TimeSerial", Ralvatix.Reporting.Core.Resources.Strings.FunctionsDateTimeTimeSerial),
                                     new ExpressionPart("TimeString", "TimeString", Ralvatix.Reporting.Core.Resources.Strings.FunctionsDateTimeTimeString),
                                     new ExpressionPart("TimeValue", "TimeValue", Ralvatix.Reporting.Core.Resources.Strings.FunctionsDateTimeTimeValue),
                                     new ExpressionPart("Today", "Today", Ralvatix.Reporting.Core.Resources.Strings.FunctionsDateTimeToday),
                                     new ExpressionPart("Weekday", "Weekday", Ralvatix.Reporting.Core.Resources.Strings.FunctionsDateTimeWeekday),
                                     new ExpressionPart("WeekdayName", "WeekdayName", Ralvatix.Reporting.Core.Resources.Strings.FunctionsDateTimeWeekdayName),
                                     new ExpressionPart("Year", "Year", Ralvatix.Reporting.Core.Resources.Strings.FunctionsDateTimeYear)
                                 };

            // Max and Min here and in the aggregate group share display names, but they are
            // separate entries with their own descriptions.
            _mathFunctions = new[] 
                                 {
                                     new ExpressionPart("Abs", "Abs", Ralvatix.Reporting.Core.Resources.Strings.FunctionsMathAbs),
                                     new ExpressionPart("Acos", "Acos", Ralvatix.Reporting.Core.Resources.Strings.FunctionsMathAcos),
                                     new ExpressionPart("Asin", "Asin", Ralvatix.Reporting.Core.Resources.Strings.FunctionsMathAsin),
                                     new ExpressionPart("Atan", "Atan", Ralvatix.Reporting.Core.Resources.Strings.FunctionsMathAtan),
                                     new ExpressionPart("Atan2", "Atan2", Ralvatix.Reporting.Core.Resources.Strings.FunctionsMathAtan2),
                                     new ExpressionPart("BigMul", "BigMul", Ralvatix.Reporting.Core.Resources.Strings.FunctionsMathBigMul),
                                     new ExpressionPart("Ceiling", "Ceiling", Ralvatix.Reporting.Core.Resources.Strings.FunctionsMathCeiling),
                                     new ExpressionPart("Cos", "Cos", Ralvatix.Reporting.Core.Resources.Strings.FunctionsMathCos),
                                     new ExpressionPart("Cosh", "Cosh", Ralvatix.Reporting.Core.Resources.Strings.FunctionsMathCosh),
                                     new ExpressionPart("Exp", "Exp", Ralvatix.Reporting.Core.Resources.Strings.FunctionsMathExp),
                                     new ExpressionPart("Fix", "Fix", Ralvatix.Reporting.Core.Resources.Strings.FunctionsMathFix),
                                     new ExpressionPart("Floor", "Floor", Ralvatix.Reporting.Core.Resources.Strings.FunctionsMathFloor),
                                     new ExpressionPart("Int", "Int", Ralvatix.Reporting.Core.Resources.Strings.FunctionsMathInt),
                                     new ExpressionPart("Log", "Log", Ralvatix.Reporting.Core.Resources.Strings.FunctionsMathLog),
                                     new ExpressionPart("Log10", "Log10", Ralvatix.Reporting.Core.Resources.Strings.FunctionsMathLog10),
                                     new ExpressionPart("Max", "Max", Ralvatix.Reporting.Core.Resources.Strings.FunctionsMathMax),
                                     new ExpressionPart("Min", "Min", Ralvatix.Reporting.Core.Resources.Strings.FunctionsMathMin),
                                     new ExpressionPart("Pow", "Pow", Ralvatix.Reporting.Core.Resources.Strings.FunctionsMathPow),
                                     new ExpressionPart("Rnd", "Rnd", Ralvatix.Reporting.Core.Resources.Strings.FunctionsMathRnd),
                                     new ExpressionPart("Round", "Round", Ralvatix.Reporting.Core.Resources.Strings.FunctionsMathRound),
                                     new ExpressionPart("Sign", "Sign", Ralvatix.Reporting.Core.Resources.Strings.FunctionsMathSign),
                                     new ExpressionPart("Sin", "Sin", Ralvatix.Reporting.Core.Resources.Strings.FunctionsMathSin),
                                     new ExpressionPart("Sinh", "Sinh", Ralvatix.Reporting.Core.Resources.Strings.FunctionsMathSinh),
                                     new ExpressionPart("Sqrt", "Sqrt", Ralvatix.Reporting.Core.Resources.Strings.FunctionsMathSqrt),
                                     new ExpressionPart("Tan", "Tan", Ralvatix.Reporting.Core.Resources.Strings.FunctionsMathTan),
                                     new ExpressionPart("Tanh", "Tanh", Ralvatix.Reporting.Core.Resources.Strings.FunctionsMathTanh)
                                 };


            // Inspection functions get their own node under common functions.
            _inspectionFunctions = new[] 
                                 {
                                     new ExpressionPart("IsArray", "IsArray", Ralvatix.Reporting.Core.Resources.Strings.FunctionsIsArray),
                                     new ExpressionPart("IsDate", "IsDate", Ralvatix.Reporting.Core.Resources.Strings.FunctionsIsDate),
                                     new ExpressionPart("IsNothing", "IsNothing", Ralvatix.Reporting.Core.Resources.Strings.FunctionsIsNothing),
                                     new ExpressionPart("IsNumeric", "IsNumeric", Ralvatix.Reporting.Core.Resources.Strings.FunctionsIsNumeric)
                                 };

            // Program-flow entries such as IIf are inserted by name only, like the other
            // functions.
            _programFlowFunctions = new[] 
                                 {
                                     new ExpressionPart("Choose", "Choose", Ralvatix.Reporting.Core.Resources.Strings.FunctionsProgramFlowChoose),
                                     new ExpressionPart("IIf", "IIf", Ralvatix.Reporting.Core.Resources.Strings.FunctionsProgramFlowIIf),
                                     new ExpressionPart("Switch", "Switch", Ralvatix.Reporting.Core.Resources.Strings.FunctionsProgramFlowSwitch)
                                 };

            // Aggregate names are likewise inserted bare. Field expressions built by
            // GetFieldExpression use First with an explicit dataset scope instead.
            _aggregateFunctions = new[] 
                                  {
                                      new ExpressionPart("Avg", "Avg", Ralvatix.Reporting.Core.Resources.Strings.FunctionsAggregateAvgDescription),
                                      new ExpressionPart("Count", "Count", Ralvatix.Reporting.Core.Resources.Strings.FunctionsAggregateCountDescription),
                                      new ExpressionPart("CountDistinct", "CountDistinct", Ralvatix.Reporting.Core.Resources.Strings.FunctionsAggregateCountDistinctDescription),
                                      new ExpressionPart("CountRows", "CountRows", Ralvatix.Reporting.Core.Resources.Strings.FunctionsAggregateCountRowsDescription),
                                      new ExpressionPart("First", "First", Ralvatix.Reporting.Core.Resources.Strings.FunctionsAggregateFirstDescription),
                                      new ExpressionPart("Last", "Last", Ralvatix.Reporting.Core.Resources.Strings.FunctionsAggregateLastDescription),
                                      new ExpressionPart("Max", "Max", Ralvatix.Reporting.Core.Resources.Strings.FunctionsAggregateMaxDescription),
                                      new ExpressionPart("Min", "Min", Ralvatix.Reporting.Core.Resources.Strings.FunctionsAggregateMinDescription),
                                      new ExpressionPart("StDev", "StDev", Ralvatix.Reporting.Core.Resources.Strings.FunctionsAggregateStDevDescription),
                                      new ExpressionPart("StDevP", "StDevP", Ralvatix.Reporting.Core.Resources.Strings.FunctionsAggregateStDevPDescription),
                                      new ExpressionPart("Sum", "Sum", Ralvatix.Reporting.Core.Resources.Strings.FunctionsAggregateSumDescription),
                                      new ExpressionPart("Var", "Var", Ralvatix.Reporting.Core.Resources.Strings.FunctionsAggregateVarDescription),
                                      new ExpressionPart("VarP", "VarP", Ralvatix.Reporting.Core.Resources.Strings.FunctionsAggregateVarPDescription),
                                      new ExpressionPart("RunningValue", "RunningValue", Ralvatix.Reporting.Core.Resources.Strings.FunctionsAggregateRunningValueDescription),
                                      new ExpressionPart("InScope", "InScope", Ralvatix.Reporting.Core.Resources.Strings.FunctionsAggregateInScopeDescription),
                                      new ExpressionPart("Level", "Level", Ralvatix.Reporting.Core.Resources.Strings.FunctionsAggregateLevelDescription),
                                      new ExpressionPart("Previous", "Previous", Ralvatix.Reporting.Core.Resources.Strings.FunctionsAggregatePreviousDescription),
                                      new ExpressionPart("RowNumber", "RowNumber", Ralvatix.Reporting.Core.Resources.Strings.FunctionsAggregateRowNumberDescription)
                                  };

            // CDate appears here as well as under date functions, each with its own description
            // resource.
            _conversionFunctions = new[] 
                                  {
                                      new ExpressionPart("CBool", "CBool", Ralvatix.Reporting.Core.Resources.Strings.FunctionsConversionCBoolDescription),
                                      new ExpressionPart("CByte", "CByte", Ralvatix.Reporting.Core.Resources.Strings.FunctionsConversionCByteDescription),
                                      new ExpressionPart("CChar", "CChar", Ralvatix.Reporting.Core.Resources.Strings.FunctionsConversionCCharDescription),
                                      new ExpressionPart("CDate", "CDate", Ralvatix.Reporting.Core.Resources.Strings.FunctionsConversionCDateDescription),
                                      new ExpressionPart("CDbl", "CDbl", Ralvatix.Reporting.Core.Resources.Strings.FunctionsConversionCDblDescription),
                                      new ExpressionPart("CDec", "CDec", Ralvatix.Reporting.Core.Resources.Strings.FunctionsConversionCDecDescription),
                                      new ExpressionPart("CInt", "CInt", Ralvatix.Reporting.Core.Resources.Strings.FunctionsConversionCIntDescription),
                                      new ExpressionPart("CLng", "CLng", Ralvatix.Reporting.Core.Resources.Strings.FunctionsConversionCLngDescription),
                                      new ExpressionPart("CObj", "CObj", Ralvatix.Reporting.Core.Resources.Strings.FunctionsConversionCObjDescription),
                                      new ExpressionPart("CShort", "CShort", Ralvatix.Reporting.Core.Resources.Strings.FunctionsConversionCShortDescription),
                                      new ExpressionPart("CSng", "CSng", Ralvatix.Reporting.Core.Resources.Strings.FunctionsConversionCSngDescription),
                                      new ExpressionPart("CStr", "CStr", Ralvatix.Reporting.Core.Resources.Strings.FunctionsConversionCStrDescription),
                                      new ExpressionPart("Hex", "Hex", Ralvatix.Reporting.Core.Resources.Strings.FunctionsConversionHex),
                                      new ExpressionPart("Oct", "Oct", Ralvatix.Reporting.Core.Resources.Strings.FunctionsConversionOct),
                                      new ExpressionPart("Str", "Str", Ralvatix.Reporting.Core.Resources.Strings.FunctionsConversionStr),
                                      new ExpressionPart("Val", "Val", Ralvatix.Reporting.Core.Resources.Strings.FunctionsConversionVal)
                                  };
            // A single entry, and the only content of the user functions root node.
            _userFunctions = new[] 
                                 {
                                     new ExpressionPart("RNaN", "RNaN", Ralvatix.Reporting.Core.Resources.Strings.FunctionsConversionRNaNDescription),
                                 };
        }

        #region Constructor

        /// <summary>
        /// Creates a new ExpressionEditorExpandedForm
        /// </summary>
        public ExpressionEditorExpandedForm()
            : this(null, string.Empty)
        {
        }

        /// <summary>
        /// Creates a new ExpressionEditorExpandedForm
        /// </summary>
        /// <param name="provider">IServiceProvider</param>
        /// <param name="expression">expression in design-time syntax</param>
        public ExpressionEditorExpandedForm(IServiceProvider provider, string expression)
        {
            // The designer controls must exist before anything below touches _codeWindow,
            // _extendedPane or _helpProvider.
            InitializeComponent();
            // Filled here, before Load, because InitializeTreeView copies these array references
            // into the node tags.
            SetupAvailableExpressions();

            // The help provider field is passed by ref, so the helper may assign a different
            // provider to it.
            HelpUtilities.InitHelpProvider(ref _helpProvider, this, HelpTopicID);
            // The description pane goes into the extended pane first. This gives
            // CurrentExtendedControl, which reads Controls[0], a control to return from the start.
            _descriptionPane = new DescriptionPane { Dock = System.Windows.Forms.DockStyle.Fill };
            _datasourceFiledsLbx = new ListBox
                                       {
                                           IntegralHeight = false,
                                           Dock = System.Windows.Forms.DockStyle.Fill
                                       };
            // Double-clicking a field inserts the scoped field expression built by GetPasteString.
            _datasourceFiledsLbx.MouseDoubleClick += OnListBox_DoubleClick;
            _extendedPane.Controls.Add(_descriptionPane);

            //acquire information about the data sources and parameters
            if (provider != null)
            {
                // Both services are optional. A missing data source service leaves _dataSources
                // null, and a missing extended parameters service simply adds nothing.
                IDataSourcesAndParametersDescriptorsProvider dataSourcesAndParametersDescriptorsProvider =
                    provider.GetService(typeof(IDataSourcesAndParametersDescriptorsProvider)) as IDataSourcesAndParametersDescriptorsProvider;
                // Standard parameters are added before extended ones, so the parameters node lists
                // them in that order.
                var parameters = new List<IParameterDescriptor>();
                if (dataSourcesAndParametersDescriptorsProvider != null)
                {
                    _dataSources = dataSourcesAndParametersDescriptorsProvider.DataSourceDescriptors;
                    foreach (IParameterDescriptor descriptor in dataSourcesAndParametersDescriptorsProvider.ParameterDescriptors)
                    {
                        parameters.Add(descriptor);
                    }
                }
                var extendParameters = provider.GetService(typeof(IExtendedParametersProvider)) as IExtendedParametersProvider;
                if (extendParameters != null)
                {
                    foreach (var dsp in extendParameters.GetExtendedParameterDescriptors())
                    {
                        parameters.Add(dsp);
                    }
                }
                // Runs only when a provider was given; otherwise _params stays null.
                SetupParametersExpressions(parameters);
            }

            // The starting text is written into the code window here, after the lists are
            // prepared.
            InitExpression(expression);
            _codeWindow.Focus();

            // These two collections are created at the end of the constructor, so AddExtendControl
            // and LoadConstList only work once construction has finished.
            m_extendControls = new Dictionary<string, IEditorExtensionControl>();
            m_constExpressions = new List<ExtendExpressionPart>();
        }

        private void SetupParametersExpressions(ICollection<IParameterDescriptor> parameters)
        {
            // The array is sized from Count and filled by position. For example, three descriptors
            // give entries 0, 1 and 2 in the order the collection enumerates them.
            _params = new ExpressionPart[parameters.Count];
            var i = 0;
            foreach (var param in parameters)
            {
                // The parameter's prompt becomes the description shown when the entry is selected.
                _params[i++] = new ExpressionPart(param.Name, GetParamCode(param.Name), param.Prompt);
            }
        }

        private static string GetParamCode(string name)
        {
            // For example, a parameter named Region yields Parameters!Region.Value. The name is
            // inserted as it is, with no quoting.
            return string.Format("Parameters!{0}.Value", name);
        }

        /// <summary>
        /// Initializes the expression based on the input string.
        /// If expression is empty or null, displays '='
        /// </summary>
        /// <param name="expression">expression in design-time syntax</param>
        private void InitExpression(string expression)
        {
            // Clearing first makes the Expression setter replace the text rather than append to
            // it.
            _codeWindow.Clear();

            if (string.IsNullOrEmpty(expression))
            {
                // Null and empty input both become a lone '='. The Expression getter turns that
                // back into an empty string, so a blank expression that is never edited comes back
                // as empty.
                _codeWindow.InsertText("=");
            }
            else if (expression.StartsWith("="))
            {
                _codeWindow.InitText(expression);
            }
            else
            {
                // A missing leading '=' is added; for example, Sum(x) becomes =Sum(x). Text that
                // already starts with '=' is kept unchanged.
                _codeWindow.InitText("=" + expression);
            }
        }

        #region Additional
        /// <summary>
        /// Default content of the extended pane. Every path that swaps the pane's content either
        /// puts this pane back or replaces it with the field list or an extension control.
        /// </summary>
        private readonly DescriptionPane _descriptionPane;

        /// <summary>
        /// Registers an extension control under its DisplayName. A second control with the same
        /// DisplayName makes Dictionary.Add throw. Null is ignored.
        /// </summary>
        public void AddExtendControl(IEditorExtensionControl extendControl)
        {
            if(extendControl != null)
            {
                m_extendControls.Add(extendControl.DisplayName, extendControl);
                // The handler is subscribed for every control, but it inserts text only for the
                // control currently shown in the extended pane.
                extendControl.SelectedItemChanged += ExtendControlSelectItemChanged;
                // Only controls in the Constants group get an entry in the constants list, flagged
                // as a control association. OnListBoxSelectedIndexChanged finds the control again
                // only if that entry's Code equals the DisplayName used as the dictionary key.
                if(extendControl.ExtendedGroupName == Constants)
                {
                    var constExpression = new ExtendExpressionPart(extendControl.DisplayName,
                        extendControl.DisplayName,
                        extendControl.Name, true);
                    m_constExpressions.Add(constExpression);
                }
                
            }
        }
    
        private void ExtendControlSelectItemChanged(object sender, EventArgs args)
        {
            var extendControl = sender as IEditorExtensionControl;
            // _currentExtendControlName is set when an extension control is placed in the extended
            // pane. Selection changes in any other registered control are therefore ignored.
            if (extendControl != null && extendControl.Name == _currentExtendControlName)
            {
                // The control's selected item text is inserted at the code window's cursor.
                _codeWindow.InsertText(extendControl.SelectedItem);
            }
        }

        /// <summary>
        /// Appends to the constants list without checking for duplicates. A null array throws as
        /// soon as the loop starts.
        /// </summary>
        public void LoadConstList(ExtendExpressionPart[] constExpressions) 
        {
            foreach (ExtendExpressionPart part in constExpressions)
            {
                m_constExpressions.Add(part);
            }
        }

        #endregion
        /// <summary>
        /// Changes the text within the textbox to
        /// display what the updated expression is
        /// in design-time syntax.
        /// </summary>
        public string Expression
        {
            get
            {
                // The text is trimmed before the checks, so surrounding whitespace is dropped and
                // text such as " = " counts as empty.
                string expression = _codeWindow.GetExpressionText().Trim();
                // A lone '=' is what InitExpression writes for an empty expression, so it maps
                // back to an empty string.
                if (string.IsNullOrEmpty(expression) || expression == "=")
                    return string.Empty;
                return expression;
            }
            set
            {
                // Setting the value replaces the code window text using the same '=' rules as the
                // constructor.
                InitExpression(value);
            }
        }
        #endregion

        #region Events

        #region OnLoad
        /// <summary>
        /// Occurs when the form is loaded. Sets the UI to some initialized state.
        /// </summary>
        private void ExpressionEditorForm_Load(object sender, EventArgs e)
        {
            // The tree is built on Load, after the constructor and any extension control or
            // constant registration. Selecting the constants node at the end of InitializeTreeView
            // fills the list.
            InitializeTreeView();
            // These tags are set here because InitializeTreeView has only just created these
            // nodes. Either tag can be null when no provider or service was available.
            _parametersNode.Tag = _params;
            _datasetsNode.Tag = _dataSources; //load the data the form needs
        }
        #endregion


        #region OnTreeViewAfterSelected
        /// <summary>
        /// Event raised when a new tree view node gets selected
        /// </summary>
        private void OnTreeViewAfterSelect(object sender, TreeViewEventArgs e)
        {
            // The two special nodes are matched by identity, because their tags are not
            // ExpressionPart arrays and OnNodeSelected would list nothing for them.
            TreeNode node = _categoryTv.SelectedNode;

            if (node == _datasetsNode)
            {
                OnDatasetsNodeSelection(node);
                return;
            }
            if (node == _constantsNode)
            {
                OnConstantsNodeSelection(node);
                return;
            }

            // Every other node, including group parents with no tag, goes through OnNodeSelected.
            OnNodeSelected(node);
        }


        private void OnConstantsNodeSelection(TreeNode node)
        {
            // The list and extended pane are reset, so an extension control shown for an earlier
            // constant is removed before the constants are listed again.
            _listValuesLbx.Items.Clear();
            _listValuesLbx.SelectedIndex = -1;
            _descriptionPane.Clear();
            _extendedPane.Controls.Clear();
            _extendedPane.Controls.Add(_descriptionPane);

            //Associate the listbox with the constants
            _listValuesLbx.Tag = Constants;

            //Add each constant to the list box
            foreach (ExtendExpressionPart constExpression in m_constExpressions)
            {
                // The items are the ExtendExpressionPart objects themselves, not strings. The list
                // shows whatever their ToString returns, and the handlers cast SelectedItem back
                // to ExtendExpressionPart.
                _listValuesLbx.Items.Add(constExpression);
            }

            // UpdateUI runs before the first item is selected. Setting SelectedIndex then raises
            // OnListBoxSelectedIndexChanged, which shows that constant's description or control.
            UpdateUI();
            if (_listValuesLbx.Items.Count > 0)
                _listValuesLbx.SelectedIndex = 0;
        }

        private void OnDatasetsNodeSelection(TreeNode node)
        {
            _listValuesLbx.Items.Clear();
            _descriptionPane.Clear();


            // The tag is null when no data source service was found. In that case the list is left
            // empty and the rest of the method, including UpdateUI, is skipped.
            IDataSourceDescriptorsCollection dataSources = node.Tag as IDataSourceDescriptorsCollection;
            if (dataSources == null)
                return;
           
            // Storing the collection in the list's Tag lets later handlers map a list index back
            // to a DataSourceDescriptor.
            _listValuesLbx.Tag = dataSources;

            //Add the name of each data table the report uses to the list box
            foreach (DataSourceDescriptor source in dataSources)
            {
                // Only names are listed, in collection order, so index i in the list is index i in
                // the collection.
                _listValuesLbx.Items.Add(StringUtilities.Format("{0}", source.Name));
            }

            // Selecting the first source raises the index-changed handler, which fills the field
            // list for that source.
            if (_listValuesLbx.Items.Count > 0)
                _listValuesLbx.SelectedIndex = 0;

            UpdateUI();
        }

        private void OnNodeSelected(TreeNode node)
        {
            _listValuesLbx.Items.Clear();
            _descriptionPane.Clear();
            // Resetting to the description pane removes any field list or extension control left
            // over from the previous node.
            _extendedPane.Controls.Clear();
            _extendedPane.Controls.Add(_descriptionPane);
            // Called right after clearing, so the paste button is disabled even when the node has
            // no tag and the method returns early.
            UpdateUI();

            // Group parents, and a parameters node without parameters, have no array tag, so the
            // list stays empty.
            ExpressionPart[] parts = node.Tag as ExpressionPart[];
            if (parts == null)
                return;

            // The array in the Tag lets the index-changed, paste and double-click handlers map the
            // selected index back to an ExpressionPart.
            _listValuesLbx.Tag = parts;

            //Add each value to the list box
            foreach (ExpressionPart part in parts)
            {
                // Only display names are listed, so GetPasteString has to look the entry up by
                // name to get its code.
                _listValuesLbx.Items.Add(part.DisplayName);
            }

            if (_listValuesLbx.Items.Count > 0)
                _listValuesLbx.SelectedIndex = 0;

            UpdateUI();
        }

        private void UpdateUI()
        {
            _pasteBtn.Enabled = CanPaste();
        }

        /// <summary>
        /// Paste is allowed when an item is selected and the list holds data source names or
        /// expression parts. While constants are shown the Tag is the Constants string, so this
        /// returns false and constants are inserted by double-click instead.
        /// </summary>
        private bool CanPaste()
        {
            // must have selected a list value
            if (_listValuesLbx.SelectedIndex == -1 || _listValuesLbx.Items.Count == 0)
                return false;

            // if list box contains data source references or report values, then we can always paste
            if (_listValuesLbx.Tag is IDataSourceDescriptorsCollection)
                return true;
            if (_listValuesLbx.Tag is ExpressionPart[])
                return true;
            
            return false;
        }

        /// <summary>
        /// Builds the text to insert. It returns a scoped field expression when the field list is
        /// showing and has items, otherwise the code of the selected expression part, otherwise the
        /// selected list item itself.
        /// </summary>
        private string GetPasteString()
        {
            // Scope expression object when working with data sources
            if (CurrentExtendedControl() == _datasourceFiledsLbx)
            {
                if (_datasourceFiledsLbx.Items.Count > 0)
                {
                    // The field list only appears after a data source is selected, so the list's
                    // Tag is expected to hold the data source collection here.
                    IDataSourceDescriptorsCollection dataSourceCollection = _listValuesLbx.Tag as IDataSourceDescriptorsCollection;
                    Constraints.CheckNotNull(dataSourceCollection, "dataSourceCollection");
                    if (dataSourceCollection == null)
                        return string.Empty;
                    // The data source and the column are picked by the two list indices, which
                    // follow collection order and schema column order.
                    DataSourceDescriptor source = dataSourceCollection[_listValuesLbx.SelectedIndex];
                    // The schema is queried again on every paste; it is not kept from
                    // SetExtendedListViewItems.
                    System.Data.DataTable schema = source.QuerySchema();
                    System.Data.DataColumn column = schema.Columns[_datasourceFiledsLbx.SelectedIndex];
                    // The scope is the source's TableName, which can differ from the Name shown in
                    // the list. For example, column Amount of table Orders yields
                    // First(Fields!Amount.Value, "Orders").
                    return GetFieldExpression(source.TableName, column);
                }
            }

            // Scope expression object when working with report values
            if (_listValuesLbx == null
                || _listValuesLbx.Tag == null
                || _listValuesLbx.SelectedIndex == -1)
            {
                return string.Empty;
            }
            var expressionPart = _listValuesLbx.Tag as ExpressionPart[];
            if(expressionPart != null)
            {
                // Matches by display name and returns the first hit; for example, selecting
                // PageNumber in globals returns Globals!PageNumber. The array is copied into a
                // list before the loop.
                foreach (var text in new List<ExpressionPart>(expressionPart))
                {
                    if (text.DisplayName == (string)_listValuesLbx.SelectedItem)
                        return text.Code;
                }
            }
            // Reached when no part matched or the Tag is not an expression part array. One example
            // is a data source name when its field list is empty.
            return (string)_listValuesLbx.SelectedItem;
        }

        #endregion

        #region OnListBoxSelectedIndexChanged

        /// <summary>
        /// Refreshes the extended pane for the new selection, branching on what the list's Tag
        /// holds.
        /// </summary>
        private void OnListBoxSelectedIndexChanged(object sender, EventArgs e)
        {
            var index = _listValuesLbx.SelectedIndex;
            // -1 occurs when the list is cleared or the selection is removed; only the paste
            // button is refreshed then.
            if (index == -1)
            {
                UpdateUI();
                return;
            }
            var parts = _listValuesLbx.Tag as ExpressionPart[];
            if (_listValuesLbx.Tag is ExpressionPart[])
            {
                // The index applies directly to the array because OnNodeSelected added the items
                // in array order.
                if (parts != null) SetDescription(parts[index].Description);
            }
            else if (_listValuesLbx.Tag is IDataSourceDescriptorsCollection)
            {
                // Shows the fields of the data source at the same index as the selected name.
                SetExtendedListViewItems(((IDataSourceDescriptorsCollection)_listValuesLbx.Tag)[index]);
            }
            else if (_listValuesLbx.Tag is IParameterDescriptorsCollection)
            {
                SetExtendedParametersItems(((IParameterDescriptorsCollection)_listValuesLbx.Tag)[index]);
            }
            else if(_listValuesLbx.Tag == Constants)
            {
                // The cast holds because the constants list is filled with ExtendExpressionPart
                // objects.
                var target = (ExtendExpressionPart)_listValuesLbx.SelectedItem;
                if (target != null)
                {
                    // Entries created by AddExtendControl are control associations and bring their
                    // control into the extended pane. Other constants show their description.
                    if (target.IsControlAssociation)
                    {
                        IEditorExtensionControl extendControl;
                        if (m_extendControls != null && m_extendControls.TryGetValue(target.Code, out extendControl))
                        {
                            // The field list is emptied because GetPasteString decides what to
                            // build from whichever control is showing in the pane.
                            _datasourceFiledsLbx.Items.Clear();
                            _extendedPane.Controls.Clear();
                            _extendedPane.Controls.Add(extendControl.Control);
                            extendControl.Control.Dock = DockStyle.Fill;
                            // Recording the name routes this control's SelectedItemChanged events
                            // into the code window, since ExtendControlSelectItemChanged checks
                            // it.
                            _currentExtendControlName = extendControl.Name;
                        }
                    }
                    else
                    {
                        SetDescription(target.Description);
                    }
                }
                
            }

            // The paste button state follows the new selection.
            UpdateUI();
        }

        
        /// <summary>
        /// A parameter descriptor shows its prompt as the description.
        /// </summary>
        private void SetExtendedParametersItems(IParameterDescriptor parameter)
        {
            SetDescription(parameter.Prompt);
        }

        #endregion

        #region OnButtonClick
        /// <summary>
        /// Inserts the selected category and value into the code
        /// window at the cursor position.
        /// </summary>
        private void OnPasteButtonClick(object sender, EventArgs e)
        {
            // Inserts at the code window's cursor position, using the same text as a double-click
            // on the field list.
            _codeWindow.InsertText(GetPasteString());
        }

        /// <summary>
        /// Undoes one operation in the Code window.
        /// </summary>
        private void OnUndoButtonClick(object sender, EventArgs e)
        {
            // Undo is handed to the code window's own history.
            _codeWindow.Undo();
        }
        /// <summary>
        /// Shows help contents window with specific topic
        /// </summary>
        private void OnHelpButtonClick(object sender, EventArgs e)
        {
            // Opens the same topic that the help provider uses for F1.
            HelpUtilities.ShowTopic(this, HelpTopicID);
        }


        /// <summary>
        /// Inserts the selected category and value into the code
        /// window at the cursor position.
        /// </summary>
        private void OnListBox_DoubleClick(object sender, MouseEventArgs e)
        {
            _codeWindow.InsertText(GetPasteString());
        }
        
        /// <summary>
        /// Double-clicking a value inserts it directly. This also covers constants, which the paste
        /// button does not accept.
        /// </summary>
        private void OnListValues_DoubleClick(object sender, MouseEventArgs e)
        {
            //because the _datasourceFiledsLbx handles the DoubleClick event itself, and inserts text
            if(_listValuesLbx.ClientRectangle.Contains(e.Location) && CurrentExtendedControl() == _datasourceFiledsLbx) 
            { 
                // e.Location is relative to the list box, so the check covers clicks inside its
                // client area while a data source's field list is showing.
                return;
            }

            // Expression part lists insert the code at the selected index, not the display name.
            var parts = _listValuesLbx.Tag as ExpressionPart[];
            if (parts != null && parts.Length != 0)
            {
                // Get the name of the selected function and insert it into the code window
                if (_listValuesLbx.SelectedIndex != -1)
                {
                    _codeWindow.InsertText(parts[_listValuesLbx.SelectedIndex].Code);
                }
            }
            else if(_listValuesLbx.Tag == Constants)
            {
                if(_listValuesLbx.SelectedIndex != -1)
                {
                    // Constants insert their Code directly.
                    _codeWindow.InsertText(((ExtendExpressionPart)_listValuesLbx.SelectedItem).Code);
                }
            }
            else
            {
                // Remaining cases, such as a data source list whose field list is not showing,
                // fall back to GetPasteString.
                _codeWindow.InsertText(GetPasteString());
            }
        }
        #endregion
        #endregion

        #region Private Methods

        #region SEtDescription
        /// <summary>
        /// Sets the description pane to display the specified text.
        /// </summary>
        private void SetDescription(string description)
        {
            // The pane is swapped back only when something else is showing, so repeated
            // descriptions reuse the same pane. Emptying the field list stops GetPasteString from
            // building field expressions.
            if (CurrentExtendedControl() != _descriptionPane)
            {
                _datasourceFiledsLbx.Items.Clear();
                _extendedPane.Controls.Clear();
                _extendedPane.Controls.Add(_descriptionPane);
            }
            _descriptionPane.Text = description;
        }

        /// <summary>
        /// Returns whichever control is displayed in the extended pane [bottom right of the form]
        /// </summary>
        private Control CurrentExtendedControl()
        {
            // Relies on the pane holding one control. Every code path that clears it adds a
            // control back immediately; an empty pane would make this index throw.
            return _extendedPane.Controls[0];
        }

        #endregion

        #region SetExtendedListViewItem
        /// <summary>
        /// Sets the contents of the extended list view to be the list of fields
        /// for the currently selected data source.
        /// </summary>
        private void SetExtendedListViewItems(DataSourceDescriptor source)
        {
            // The field list is swapped in only when it is not already showing, then docked and
            // sized to the pane.
            if (CurrentExtendedControl() != _datasourceFiledsLbx)
            {
                _extendedPane.Controls.Clear();
                _datasourceFiledsLbx.Dock = DockStyle.Fill;
                _extendedPane.Controls.Add(_datasourceFiledsLbx);
                _datasourceFiledsLbx.Size = _extendedPane.ClientSize;
            }

            // QuerySchema runs each time a data source is selected. A null schema leaves the field
            // list empty.
            System.Data.DataTable schema = source.QuerySchema();
            _datasourceFiledsLbx.Items.Clear();
            if (schema == null)
                return;

            foreach (System.Data.DataColumn c in schema.Columns)
            {
                // The display text wraps the column name in First(...). The inserted expression is
                // built separately by GetFieldExpression from the column at the same index.
                _datasourceFiledsLbx.Items.Add("First(" + c.ColumnName + ")");
            }

            // The first field is preselected so that paste and double-click have a target.
            if (_datasourceFiledsLbx.Items.Count > 0)
                _datasourceFiledsLbx.SelectedIndex = 0;
        }
        #endregion

        #region Helpers
        /// <summary>
        /// Builds an expression to access the specified field.
        /// </summary>
        private static string GetFieldExpression(string sourceName, System.Data.DataColumn column)
        {
            // For example, column Amount and source Orders give First(Fields!Amount.Value,
            // "Orders"), with the dataset name as the scope argument.
            string expr = "First(Fields!" + column.ColumnName + ".Value";
            string dataSetName = StringUtilities.Format("{0}", sourceName);
            expr += ", \"" + dataSetName + "\""; //dataset name is scope!!!
            expr += ")";
            return expr;
        }

        #endregion

        #endregion

        #region Cleanup
        /// <summary>
        /// Cleans up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // components is released only when Dispose is called with disposing true.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        #endregion

        #region OnCancelButtonClick


        /// <summary>
        /// The OK and Cancel buttons close the dialog through their DialogResult values set in
        /// InitializeComponent, so these handlers contain no code.
        /// </summary>
        private void OnOKButtonClick(object sender, EventArgs e)
        {

        }

        private void OnCancelButtonClick(object sender, EventArgs e)
        {

        }
        #endregion

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ExpressionEditorExpandedForm));
            this.splitContainer1 = new System.Windows.Forms.SplitContainer();
            this._codeWindow = new CodeWindow();
            this._undoBtn = new System.Windows.Forms.Button();
            this._pasteBtn = new System.Windows.Forms.Button();
            this.splitContainer2 = new System.Windows.Forms.SplitContainer();
            this._categoryTv = new System.Windows.Forms.TreeView();
            this.splitContainer3 = new System.Windows.Forms.SplitContainer();
            this._listValuesLbx = new System.Windows.Forms.ListBox();
            this._extendedPane = new System.Windows.Forms.Panel();
            this._okBtn = new System.Windows.Forms.Button();
            this._cancelBtn = new System.Windows.Forms.Button();
            this._helpBtn = new System.Windows.Forms.Button();
            this._helpProvider = new System.Windows.Forms.HelpProvider();
            this.splitContainer1.Panel1.SuspendLayout();
            this.splitContainer1.Panel2.SuspendLayout();
            this.splitContainer1.SuspendLayout();
            this.splitContainer2.Panel1.SuspendLayout();
            this.splitContainer2.Panel2.SuspendLayout();
            this.splitContainer2.SuspendLayout();
            this.splitContainer3.Panel1.SuspendLayout();
            this.splitContainer3.Panel2.SuspendLayout();
            this.splitContainer3.SuspendLayout();
            this.SuspendLayout();
            // 
            // splitContainer1
            // 
            resources.ApplyResources(this.splitContainer1, "splitContainer1");
            this.splitContainer1.Name = "splitContainer1";
            // 
            // splitContainer1.Panel1
            // 
            this.splitContainer1.Panel1.Controls.Add(this._codeWindow);
            this.splitContainer1.Panel1.Controls.Add(this._undoBtn);
            this.splitContainer1.Panel1.Controls.Add(this._pasteBtn);
            this._helpProvider.SetShowHelp(this.splitContainer1.Panel1, ((bool)(resources.GetObject("splitContainer1.Panel1.ShowHelp"))));
            // 
            // splitContainer1.Panel2
            // 
            this.splitContainer1.Panel2.Controls.Add(this.splitContainer2);
            this._helpProvider.SetShowHelp(this.splitContainer1.Panel2, ((bool)(resources.GetObject("splitContainer1.Panel2.ShowHelp"))));
            this._helpProvider.SetShowHelp(this.splitContainer1, ((bool)(resources.GetObject("splitContainer1.ShowHelp"))));
            // 
            // _codeWindow
            // 
            resources.ApplyResources(this._codeWindow, "_codeWindow");
            this._codeWindow.Name = "_codeWindow";
            this._helpProvider.SetShowHelp(this._codeWindow, ((bool)(resources.GetObject("_codeWindow.ShowHelp"))));
            // 
            // _undoBtn
            // 
            resources.ApplyResources(this._undoBtn, "_undoBtn");
            this._undoBtn.Name = "_undoBtn";
            this._helpProvider.SetShowHelp(this._undoBtn, ((bool)(resources.GetObject("_undoBtn.ShowHelp"))));
            this._undoBtn.UseVisualStyleBackColor = true;
            this._undoBtn.Click += new System.EventHandler(this.OnUndoButtonClick);
            // 
            // _pasteBtn
            // 
            resources.ApplyResources(this._pasteBtn, "_pasteBtn");
            this._pasteBtn.Name = "_pasteBtn";
            this._helpProvider.SetShowHelp(this._pasteBtn, ((bool)(resources.GetObject("_pasteBtn.ShowHelp"))));
            this._pasteBtn.UseVisualStyleBackColor = true;
            this._pasteBtn.Click += new System.EventHandler(this.OnPasteButtonClick);
            // 
            // splitContainer2
            // 
            resources.ApplyResources(this.splitContainer2, "splitContainer2");
            this.splitContainer2.Name = "splitContainer2";
            // 
            // splitContainer2.Panel1
            // 
            this.splitContainer2.Panel1.Controls.Add(this._categoryTv);
            this._helpProvider.SetShowHelp(this.splitContainer2.Panel1, ((bool)(resources.GetObject("splitContainer2.Panel1.ShowHelp"))));
            // 
            // splitContainer2.Panel2
            // 
            this.splitContainer2.Panel2.Controls.Add(this.splitContainer3);
            this._helpProvider.SetShowHelp(this.splitContainer2.Panel2, ((bool)(resources.GetObject("splitContainer2.Panel2.ShowHelp"))));
            this._helpProvider.SetShowHelp(this.splitContainer2, ((bool)(resources.GetObject("splitContainer2.ShowHelp"))));
            // 
            // _categoryTv
            // 
            resources.ApplyResources(this._categoryTv, "_categoryTv");
            this._categoryTv.HideSelection = false;
            this._categoryTv.Name = "_categoryTv";
            this._helpProvider.SetShowHelp(this._categoryTv, ((bool)(resources.GetObject("_categoryTv.ShowHelp"))));
            this._categoryTv.AfterSelect += new System.Windows.Forms.TreeViewEventHandler(this.OnTreeViewAfterSelect);
            // 
            // splitContainer3
            // 
            resources.ApplyResources(this.splitContainer3, "splitContainer3");
            this.splitContainer3.Name = "splitContainer3";
            // 
            // splitContainer3.Panel1
            // 
            this.splitContainer3.Panel1.Controls.Add(this._listValuesLbx);
            this._helpProvider.SetShowHelp(this.splitContainer3.Panel1, ((bool)(resources.GetObject("splitContainer3.Panel1.ShowHelp"))));
            // 
            // splitContainer3.Panel2
            // 
            this.splitContainer3.Panel2.Controls.Add(this._extendedPane);
            this._helpProvider.SetShowHelp(this.splitContainer3.Panel2, ((bool)(resources.GetObject("splitContainer3.Panel2.ShowHelp"))));
            this._helpProvider.SetShowHelp(this.splitContainer3, ((bool)(resources.GetObject("splitContainer3.ShowHelp"))));
            // 
            // _listValuesLbx
            // 
            resources.ApplyResources(this._listValuesLbx, "_listValuesLbx");
            this._listValuesLbx.Name = "_listValuesLbx";
            this._helpProvider.SetShowHelp(this._listValuesLbx, ((bool)(resources.GetObject("_listValuesLbx.ShowHelp"))));
            this._listValuesLbx.MouseDoubleClick += new System.Windows.Forms.MouseEventHandler(this.OnListValues_DoubleClick);
            this._listValuesLbx.SelectedIndexChanged += new System.EventHandler(this.OnListBoxSelectedIndexChanged);
            // 
            // _extendedPane
            // 
            resources.ApplyResources(this._extendedPane, "_extendedPane");
            this._extendedPane.Name = "_extendedPane";
            this._helpProvider.SetShowHelp(this._extendedPane, ((bool)(resources.GetObject("_extendedPane.ShowHelp"))));
            // 
            // _okBtn
            // 
            resources.ApplyResources(this._okBtn, "_okBtn");
            this._okBtn.DialogResult = System.Windows.Forms.DialogResult.OK;
            this._okBtn.Name = "_okBtn";
            this._helpProvider.SetShowHelp(this._okBtn, ((bool)(resources.GetObject("_okBtn.ShowHelp"))));
            this._okBtn.UseVisualStyleBackColor = true;
            this._okBtn.Click += new System.EventHandler(this.OnOKButtonClick);
            // 
            // _cancelBtn
            // 
            resources.ApplyResources(this._cancelBtn, "_cancelBtn");
            this._cancelBtn.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this._cancelBtn.Name = "_cancelBtn";
            this._helpProvider.SetShowHelp(this._cancelBtn, ((bool)(resources.GetObject("_cancelBtn.ShowHelp"))));
            this._cancelBtn.UseVisualStyleBackColor = true;
            this._cancelBtn.Click += new System.EventHandler(this.OnCancelButtonClick);
            // 
            // _helpBtn
            // 
            resources.ApplyResources(this._helpBtn, "_helpBtn");
            this._helpBtn.Name = "_helpBtn";
            this._helpProvider.SetShowHelp(this._helpBtn, ((bool)(resources.GetObject("_helpBtn.ShowHelp"))));
            this._helpBtn.UseVisualStyleBackColor = true;
            this._helpBtn.Click += new System.EventHandler(this.OnHelpButtonClick);
            // 
            // ExpressionEditorExpandedForm
            // 
            this.AcceptButton = this._okBtn;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this._cancelBtn;
            this.Controls.Add(this.splitContainer1);
            this.Controls.Add(this._helpBtn);
            this.Controls.Add(this._cancelBtn);
            this.Controls.Add(this._okBtn);
            this.KeyPreview = true;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "ExpressionEditorExpandedForm";
            this._helpProvider.SetShowHelp(this, ((bool)(resources.GetObject("$this.ShowHelp"))));
            this.ShowInTaskbar = false;
            this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Show;
            this.Load += new System.EventHandler(this.ExpressionEditorForm_Load);
            this.splitContainer1.Panel1.ResumeLayout(false);
            this.splitContainer1.Panel2.ResumeLayout(false);
            this.splitContainer1.ResumeLayout(false);
            this.splitContainer2.Panel1.ResumeLayout(false);
            this.splitContainer2.Panel2.ResumeLayout(false);
            this.splitContainer2.ResumeLayout(false);
            this.splitContainer3.Panel1.ResumeLayout(false);
            this.splitContainer3.Panel2.ResumeLayout(false);
            this.splitContainer3.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion

        /// <summary>
        /// Name of the extension control currently shown in the extended pane. It stays null until
        /// a control-association constant is first selected.
        /// </summary>
        private string _currentExtendControlName;
        /// <summary>
        /// Constants offered under the constants node, shared by reference with that node's Tag.
        /// </summary>
        private readonly List<ExtendExpressionPart> m_constExpressions;
        /// <summary>
        /// Registered extension controls, keyed by DisplayName.
        /// </summary>
        private readonly Dictionary<string, IEditorExtensionControl> m_extendControls;

        private IContainer components;
        private CodeWindow _codeWindow;
        private Button _okBtn;
        private Button _cancelBtn;
        private Button _helpBtn;
        private Button _undoBtn;
        private Button _pasteBtn;
        private HelpProvider _helpProvider;
        private SplitContainer splitContainer1;
        /// <summary>
        /// Holds one control at a time: the description pane, the field list or an extension
        /// control.
        /// </summary>
        private Panel _extendedPane;
        /// <summary>
        /// Value list whose Tag records where its items came from: an ExpressionPart array, a data
        /// source collection or the Constants string.
        /// </summary>
        private ListBox _listValuesLbx;
        private TreeView _categoryTv;
        private SplitContainer splitContainer2;
        private SplitContainer splitContainer3;

        /// <summary>
        /// Data sources from the provider service; null when there is no provider or service.
        /// </summary>
        private readonly IDataSourceDescriptorsCollection _dataSources;
        private readonly IParameterDescriptorsCollection _parameters;
    }
}
