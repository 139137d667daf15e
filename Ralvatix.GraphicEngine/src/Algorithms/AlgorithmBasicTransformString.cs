/*
 * Maps an input script argument to an output string through a table of in/out value pairs. It also
 * produces C# script text that calls back into the static evaluators at run time.
 * InitTuningControl binds the pair table to a DataGrid and hosts a formatter picker, and
 * OnAlgorithmChanged copies the picked formatter into _formatter, which only shapes output when
 * the table is empty. GenerateScript emits a pair collection whose out-values are pair indexes,
 * then a call to FunctionExpressionForICustomType or FunctionExpressionDiscret. Those evaluators
 * find the algorithm again by its Guid and read the real output strings from its own
 * InOutValuePairs. CurrentIndex carries the last chosen pair from one FunctionExpressionDiscret
 * call to the next.
 */
using System;
using System.Windows.Forms;
using System.Runtime.Serialization;

using Ralvatix.Tools;
using Ralvatix.Tools.CustomSerialize;
using Ralvatix.Tools.Scripting;
using Ralvatix.Tools.Scripting.Arguments;
using Ralvatix.Tools.Scripting.Algorithms;

using Ralvatix.GraphicEngine.Algorithms.StringFormaters;

namespace Ralvatix.GraphicEngine.Algorithms
{
	/// <summary>
	/// Only _formatter is stored at this level, so after deserialization the control and the cached
	/// Guid array start null and CurrentIndex starts at -1 from the field initializers.
	/// </summary>
	[Serializable]
	public class AlgorithmBasicTransformString : AlgorithmBasicTransform, ITuningControlHolder, ISerializable
	{
		/// <summary>
		/// Created lazily by StringAddedControl and cleared by OnDisposeTuningControl and Clone, so
		/// each instance builds its own live control.
		/// </summary>
		private AlgorithmBasicTransformStringAddedControl	_stringAddedControl;
		/// <summary>
		/// Formatter applied to the raw input when the pair table is empty; it stays null until
		/// InitTuningControl, the Formatter setter or deserialization sets it.
		/// </summary>
		private GeneralFormater								_formatter;
		private Guid[]										_guids;
        /// <summary>
        /// Index of the pair last chosen by FunctionExpressionDiscret. The value -1 means none yet,
        /// which makes the first in-between input pick the lower pair of its interval.
        /// </summary>
        private int _currentIndex = -1;
				
		public AlgorithmBasicTransformString() : base()
		{
		}

		/// <summary>
		/// Deserialization constructor: base state first, then the formatter under the key
		/// "_formater", the same key GetObjectData writes.
		/// </summary>
		protected AlgorithmBasicTransformString(
			SerializationInfo info,
			StreamingContext context)
			: base(info, context)
		{
			if( info == null )
			{
				throw new ArgumentNullException("info", Resources.Strings.ArgumentNull);
			}
			_formatter = (GeneralFormater)info.GetValue("_formater", typeof(GeneralFormater)) ;
		}

		[System.Security.Permissions.SecurityPermission(System.Security.Permissions.SecurityAction.Demand, SerializationFormatter = true)]
		public override void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			base.GetObjectData(info, context);
			if( info == null )
			{
				throw new ArgumentNullException("info", Resources.Strings.ArgumentNull);
			}		
			info.AddValue("_formater", _formatter);
		}

		/// <summary>
		/// Writes base state, then the format version 1, then the formatter; Deserialize must read
		/// in this same order.
		/// </summary>
		public override void Serialize(ICustomSerializer serializer)
		{
			if( serializer == null )
			{
				throw new ArgumentNullException("serializer", Resources.Strings.ArgumentNull);
			}
			base.Serialize(serializer);
			serializer.Write(1);
			serializer.Write(_formatter) ;

		}

		public override void Deserialize(ICustomDeserializer deserializer)
		{
			if( deserializer == null )
			{
				throw new ArgumentNullException("deserializer", Resources.Strings.ArgumentNull);
			}
			base.Deserialize(deserializer);
			
			// Any version other than 1 throws NotImplementedException, so adding fields needs a
			// new version number and a matching branch here.
			int version = deserializer.ReadInt32() ;
			if(version == 1)
			{
				_formatter = deserializer.ReadObject<GeneralFormater>() ;
			}
			else
				throw new NotImplementedException() ;
		}

		public override object Clone()
		{
			// The control reference is cleared so the clone lazily builds a control bound to
			// itself, and the formatter is cloned so tuning one copy leaves the other unchanged.
			AlgorithmBasicTransformString clone = (AlgorithmBasicTransformString)base.Clone();
			clone._stringAddedControl = null ;			
			clone._formatter = _formatter == null ? null : (GeneralFormater)_formatter.Clone() ;
			return clone ;
		}

		/// <summary>
		/// Called from the added control's Dispose; dropping the reference makes the next
		/// StringAddedControl access build a fresh control.
		/// </summary>
		public override void OnDisposeTuningControl()
		{
			if( _stringAddedControl != null )
			{
				_stringAddedControl = null;
			}	
			base.OnDisposeTuningControl();
		}
		
		public override Algorithm CreateNew()
		{
			return new AlgorithmBasicTransformString();
		}

		/// <summary>
		/// Fixed at None for string output; assigned values are ignored.
		/// </summary>
		public override TransformationMode TransformationMode
		{
			get 
			{ 
				return TransformationMode.None; 
			}
			set					
			{
			}
		}

		/// <summary>
		/// The table style is built only on the first call, while TableStyles is empty. It gets an
		/// in-value and an out-value column, each half the grid's width, and both hook
		/// CommitComplete.
		/// </summary>
		public override void InitTuningControl(Control parentControl)
		{
			System.Windows.Forms.DataGrid dataGrid = ((AlgorithmBasicTransformTuningControl)TuningControl).DataGrid;
			if( dataGrid.TableStyles.Count == 0 )
			{
				DataGridTableStyle tableStyle = new DataGridTableStyle() ;
				tableStyle.MappingName = "InOutValuePairCollection";			
				tableStyle.PreferredColumnWidth = 150 ;
			
				// InValue
				columnInValue = new ColumnAttributeValueExpressionX() ;
				columnInValue.CommitComplete += new EventHandler(CommitComplete) ;
				columnInValue.HeaderText = Resources.Strings.InValue;
				columnInValue.MappingName = "InValue";
				columnInValue.Width = dataGrid.Width / 2 ;
				tableStyle.GridColumnStyles.Add( columnInValue ) ;

				// OutValue
				columnOutValue = new ColumnAttributeValueString() ;
				columnOutValue.CommitComplete += new EventHandler(CommitComplete) ;
				columnOutValue.HeaderText = Resources.Strings.OutValue;
				columnOutValue.MappingName = "OutValue";
				columnOutValue.ReadOnly = false ;
				columnOutValue.Width = dataGrid.Width / 2 ;
				tableStyle.GridColumnStyles.Add( columnOutValue ) ;

				tableStyle.RowHeadersVisible = false ;
				tableStyle.ColumnHeadersVisible = false ;

				// adding to grid
				dataGrid.TableStyles.Add(tableStyle);
			}
			
			// Rebinds the pair collection on every call, even when the style already exists.
			dataGrid.DataSource = InOutValuePairs ;

			((AlgorithmBasicTransformTuningControl)TuningControl).Init(parentControl);

			// A default GeneralFormater is created if none is set, because the control's Init
			// throws on null.
			if(_formatter == null)
			{
				_formatter = new GeneralFormater();
			}			
			StringAddedControl.Init(_formatter);
			((AlgorithmBasicTransformTuningControl)TuningControl).AddedControl = null ;
			((AlgorithmBasicTransformTuningControl)TuningControl).AddedControl = StringAddedControl ;
		}

		/// <summary>
		/// Passes this algorithm to the control so it can call back OnAlgorithmChanged and
		/// OnDisposeTuningControl.
		/// </summary>
		private AlgorithmBasicTransformStringAddedControl StringAddedControl
		{
			get
			{
				if(_stringAddedControl == null)
				{
					_stringAddedControl = new AlgorithmBasicTransformStringAddedControl(this) ;
				}
				return _stringAddedControl;
			}
		}

		/// <summary>
		/// Copies the control's current selection into _formatter before base handling; reading
		/// StringAddedControl here creates the control if none exists.
		/// </summary>
		public override void OnAlgorithmChanged()
		{
			_formatter = StringAddedControl.SelectedFormater ;
			base.OnAlgorithmChanged();			
		}

		/// <summary>
		/// Built once and cached; the only supported type reported is string's type GUID.
		/// </summary>
		public override Guid[] QuerySupportedTypeIds()
		{
			if(_guids == null)
			{
				_guids = new Guid[1];
				_guids[0] = typeof(string).GUID ;
			}

			return _guids ;
		}

		/// <summary>
		/// Returns an empty script when no argument is registered under
		/// InputArgumentInfoNameForScript.
		/// </summary>
		public override string GenerateScript()
		{
			System.Text.StringBuilder stringBuilder = new System.Text.StringBuilder() ;

			Argument argument = Client.ScriptModule.ArgumentEngine.Arguments[InputArgumentInfoNameForScript] as Argument ;
	
			if( argument == null )
			{
				return stringBuilder.ToString();
			}
			
			// For each pair i the script declares attri{i}, an Expression value whose code is the
			// pair's in-value text inserted verbatim, and index{i}, an Int32 holding i. It adds
			// both as a pair, so two pairs yield attri0/index0 and attri1/index1. Because the
			// out-values are only indexes, the evaluators take the real strings from
			// InOutValuePairs at the same positions.
			stringBuilder.Append("InOutValuePairCollection _IOVPC3521432 = new InOutValuePairCollection();\n");
			for(int i = 0 ; i < InOutValuePairs.Count ; ++i)
			{
				stringBuilder.Append("AttributeValue attri") ;
				stringBuilder.Append(i) ;
				stringBuilder.Append(" = new AttributeValue(");
				stringBuilder.Append(Tools.AttributeValueTypeCodeToString(AttributeValue.TypeCode.Expression));
				stringBuilder.Append(");\n") ;

				stringBuilder.Append("attri") ;
				stringBuilder.Append(i) ;
				stringBuilder.Append(Tools.AsFromTypeCode(AttributeValue.TypeCode.Expression)) ;
				stringBuilder.Append(" = ") ;
				stringBuilder.Append(InOutValuePairs[i].InValue.AsString) ;
				stringBuilder.Append(";\n") ;

				stringBuilder.Append("AttributeValue index") ;
				stringBuilder.Append(i) ;
				stringBuilder.Append(" = new AttributeValue(AttributeValue.TypeCode.Int32);\n");

				stringBuilder.Append("index") ;
				stringBuilder.Append(i) ;
				stringBuilder.Append(".AsInt32 = ");
				stringBuilder.Append(i) ;
				stringBuilder.Append(";\n");

				stringBuilder.Append("_IOVPC3521432.Add(new InOutValuePair(attri");
				stringBuilder.Append(i);
				stringBuilder.Append(",index");
				stringBuilder.Append(i);
				stringBuilder.Append("));\n");
			}

			// Declares the result variable. A client implementing ICustomTypeDescriptor gets the
			// property looked up by name at run time; any other client has the member read
			// directly and cast to String.
			stringBuilder.Append("String ") ;
			stringBuilder.Append("E508E70100F841fb936AE92D7AF8A6A2") ;
			if(Client is System.ComponentModel.ICustomTypeDescriptor)
			{
				stringBuilder.Append(" = Ralvatix.GraphicEngine.Algorithms.AlgorithmBasicTransformString.FunctionExpressionForICustomType(\"");
				stringBuilder.Append(PropertyName);
				stringBuilder.Append("\"");
			}
			else
			{
				stringBuilder.Append(" = Ralvatix.GraphicEngine.Algorithms.AlgorithmBasicTransformString.FunctionExpressionDiscret((String)Client.");
				stringBuilder.Append(PropertyName) ;
			}
			// The remaining arguments are the input argument's script variable prefixed with "_",
			// the generated collection, the client, and this algorithm's Id as a Guid literal that
			// lets the evaluator find this instance again.
			stringBuilder.Append(",_");
			stringBuilder.Append(argument.NameForScript);
			stringBuilder.Append(", _IOVPC3521432, Client as IScriptModuleClient, new Guid(\"");
			stringBuilder.Append(Id.ToString());
			stringBuilder.Append("\"));\n");

			return stringBuilder.ToString() ;
		}

		/// <summary>
		/// Setting also re-initializes the added control with the new value, creating the control
		/// if needed; Init throws on null.
		/// </summary>
		public GeneralFormater Formatter
		{
			get
			{
				return _formatter;
			}			
			set
			{
				_formatter = value ;
				StringAddedControl.Init(value);
			}
		}

		/// <summary>
		/// Finds the property by exact name among the descriptor's properties. If the client is no
		/// descriptor, the name is absent or the value is null, the empty string is used; a
		/// non-string value makes the cast throw.
		/// </summary>
		public static string FunctionExpressionForICustomType(string propertyName, Ralvatix.Tools.Binding.BoundValue inValue, InOutValuePairCollection scriptPairCollection, IScriptModuleClient moduleClient, Guid algorithmGuid)
		{
			System.ComponentModel.ICustomTypeDescriptor ctd = moduleClient as System.ComponentModel.ICustomTypeDescriptor ;
			object currentValue = null ;
			if(ctd != null)
			{
				System.ComponentModel.PropertyDescriptorCollection pdc = ctd.GetProperties() ;
				foreach(System.ComponentModel.PropertyDescriptor pd in pdc)
				{
					if(pd.Name == propertyName)
					{
						currentValue = pd.GetValue(moduleClient) ;
						break ;
					}
				}
			}
			string currentPropertyValue = string.Empty ;
			if(currentValue != null)
			{
				currentPropertyValue = (string)currentValue ;
			}
			return FunctionExpressionDiscret(currentPropertyValue, inValue, scriptPairCollection, moduleClient, algorithmGuid) ;
		}

		/// <summary>
		/// A null inValue returns the property's current value unchanged. Otherwise in-values come
		/// from scriptPairCollection and out-values from the algorithm's InOutValuePairs at the
		/// same index.
		/// </summary>
		public static string FunctionExpressionDiscret(string currentPropertyValue, Ralvatix.Tools.Binding.BoundValue inValue, InOutValuePairCollection scriptPairCollection, IScriptModuleClient moduleClient, Guid algorithmGuid)
		{
			if(inValue == null)
			{
				return currentPropertyValue ;
			}
			
			if( moduleClient == null )
			{
				throw new ArgumentNullException("moduleClient" , Resources.Strings.ArgumentNull);
			}
			if( scriptPairCollection == null )
			{
				throw new ArgumentNullException("scriptPairCollection" , Resources.Strings.ArgumentNull);
			}
			
			// The client must implement IAlgorithmBasedScriptModuleClient, or this cast throws.
			AlgorithmBasicTransformString algorithm = ((IAlgorithmBasedScriptModuleClient)moduleClient).GetAlgorithm(algorithmGuid) as AlgorithmBasicTransformString ;
			// scriptPairCollection == algorithm.InOutValuePairs, used scriptPairCollection because it contains info of the previous values.
			InOutValuePairCollection pairCollection = algorithm.InOutValuePairs ;
			Argument argument = moduleClient.ScriptModule.ArgumentEngine.Arguments[algorithm.InputArgumentInfoNameForScript] as Argument ;
			if(argument == null)
			{
				return "error" ;
			}
			AttributeValue testValue = argument.AttributeValue ;
			// if the list is empty, return the formatted input value
			if( pairCollection.Count == 0 )
			{
				return algorithm.Formatter.Format(testValue.AsStringCurrentLocale);
			}
			// With a single pair, its out-value is returned for any input.
			if( pairCollection.Count == 1 )
			{
				return pairCollection[0].OutValue.AsString ;
			}
			
			// if (int, double, single, int64, int16, byte)
			if( (testValue.ValueType == AttributeValue.TypeCode.Byte) 
				|| (testValue.ValueType == AttributeValue.TypeCode.Int16)
				|| (testValue.ValueType == AttributeValue.TypeCode.Int32)
				|| (testValue.ValueType == AttributeValue.TypeCode.Int64) 
				|| (testValue.ValueType == AttributeValue.TypeCode.Single)
				|| (testValue.ValueType == AttributeValue.TypeCode.Double) )
			{
				// Adjacent in-values (i, i+1) are checked in order. An in-value of "True" matches
				// any input and one of "False" is skipped, and an exact match with either end
				// records that index in CurrentIndex.
				double test = testValue.AsDouble ;

				for(int i = 0 ; i < pairCollection.Count - 1 ; ++i)
				{
					if(scriptPairCollection[i].InValue.AsString == "True")
					{
						return pairCollection[i].OutValue.AsString ;
					}
					if(scriptPairCollection[i].InValue.AsString == "False")
					{
						continue ;
					}
					double l = scriptPairCollection[i].InValue.AsDouble ;
					double r = scriptPairCollection[i+1].InValue.AsDouble ;

					if(l == test)
					{
						algorithm.CurrentIndex = i;
						return pairCollection[i].OutValue.AsString ;
					}
					if(r == test)
					{
						algorithm.CurrentIndex = i + 1;
						return pairCollection[i+1].OutValue.AsString ;
					}
					// An input strictly between two in-values, ascending or descending, keeps the
					// current value if the last choice was one of the two; otherwise it snaps
					// toward the last choice. Example: with in-values 0, 10, 20, CurrentIndex 2
					// and input 5, 5 lies in (0,10) and 2 > 0, so CurrentIndex becomes 1 and pair
					// 1's out-value is returned. With CurrentIndex 0 or 1 the current value is
					// kept.
					if( ((l < test) && (test < r))
						|| ((l > test) && (test > r)) )
					{
						if( (algorithm.CurrentIndex == i ) || ( algorithm.CurrentIndex == i + 1 ) )
						{
							return currentPropertyValue ;
						}
						if(algorithm.CurrentIndex > i)
						{
							algorithm.CurrentIndex = i + 1 ;
							return pairCollection[i+1].OutValue.AsString ;
						}
						algorithm.CurrentIndex = i ;
						return pairCollection[i].OutValue.AsString ;
					}
				}
				// The loop never tested the last entry as a flag: "True" selects it and "False"
				// keeps the current value.
				if(scriptPairCollection[scriptPairCollection.Count - 1].InValue.AsString == "True")
				{
					return pairCollection[scriptPairCollection.Count - 1].OutValue.AsString ;
				}
				
				if(scriptPairCollection[scriptPairCollection.Count - 1].InValue.AsString == "False")
				{
					return currentPropertyValue ;
				}

				// An input at or beyond either end takes that end's pair, and a descending list
				// swaps which end is which; inputs handled nowhere reach the final "Error".
				double begin = scriptPairCollection[0].InValue.AsDouble ;
				double end = scriptPairCollection[scriptPairCollection.Count - 1].InValue.AsDouble ;
				if(begin <= end)
				{
					if(test <= begin)
					{
						algorithm.CurrentIndex = 0;
						return pairCollection[0].OutValue.AsString ;
					}

					if(end <= test)
					{
						algorithm.CurrentIndex = pairCollection.Count - 1;
						return pairCollection[pairCollection.Count - 1].OutValue.AsString ;
					}							
				}
				else
				{
					if(test <= end)
					{
						algorithm.CurrentIndex = pairCollection.Count - 1;
						return pairCollection[pairCollection.Count - 1].OutValue.AsString ;
					}

					if(begin <= test)
					{
						algorithm.CurrentIndex = 0;
						return pairCollection[0].OutValue.AsString ;
					}							
				}				
			}

			// if boolean
			if( testValue.ValueType == AttributeValue.TypeCode.Boolean )
			{
				// Boolean and string inputs return the out-value of the first pair whose in-value
				// equals the input, using AsBoolean or ordinal string equality.
				bool test = testValue.AsBoolean ;
				for(int i = 0 ; i < scriptPairCollection.Count ; ++i)
				{
					bool tmp = scriptPairCollection[i].InValue.AsBoolean ;
					if(test == tmp)
					{
						return pairCollection[i].OutValue.AsString ;
					}
				}
				
			}

			// string
			if(testValue.ValueType == AttributeValue.TypeCode.String)
			{
				string test = testValue.AsString ;
				for(int i = 0 ; i < scriptPairCollection.Count ; ++i)
				{
					string tmp = scriptPairCollection[i].InValue.AsString ;
					if(test == tmp)
					{
						return pairCollection[i].OutValue.AsString ;
					}
				}
			}

			return "Error" ;
		}
		
		/// <summary>
		/// Stateless variant: both in- and out-values come from InOutValuePairs, with no
		/// "True"/"False" flags, no single-pair shortcut, no current-value fallback and no
		/// CurrentIndex.
		/// </summary>
		public static string FunctionExpression(IScriptModuleClient moduleClient, Guid algorithmGuid)
		{
			if(moduleClient == null)
			{
				throw new ArgumentNullException("moduleClient" , Resources.Strings.ArgumentNull);
			}
			
			AlgorithmBasicTransformString algorithm = ((IAlgorithmBasedScriptModuleClient)moduleClient).GetAlgorithm(algorithmGuid) as AlgorithmBasicTransformString ;
			InOutValuePairCollection pairCollection = algorithm.InOutValuePairs ;
			Argument argument = moduleClient.ScriptModule.ArgumentEngine.Arguments[algorithm.InputArgumentInfoNameForScript] as Argument ;
			if(argument == null)
			{
				return "error" ;
			}
			AttributeValue testValue = argument.AttributeValue ;
			// if the list is empty, return the formatted input value
			if( pairCollection.Count == 0 )
			{
				return algorithm.Formatter.Format(testValue.AsStringCurrentLocale);
			}
			
			// if (int, double, single, int64, int16, byte)
			if( (testValue.ValueType == AttributeValue.TypeCode.Byte) 
				|| (testValue.ValueType == AttributeValue.TypeCode.Int16)
				|| (testValue.ValueType == AttributeValue.TypeCode.Int32)
				|| (testValue.ValueType == AttributeValue.TypeCode.Int64) 
				|| (testValue.ValueType == AttributeValue.TypeCode.Single)
				|| (testValue.ValueType == AttributeValue.TypeCode.Double) )
			{
				double test = testValue.AsDouble ;

				// Each pair covers the half-open range [in-value, next in-value), so with
				// in-values 0, 10, 20 an input of 10 selects pair 1 and 9.5 selects pair 0.
				for(int i = 0 ; i < pairCollection.Count - 1 ; ++i)
				{
					double l = pairCollection[i].InValue.AsDouble ;
					double r = pairCollection[i+1].InValue.AsDouble ;

					if(l <= test && test < r)
					{
						return pairCollection[i].OutValue.AsString ;
					}
				}
				// Inputs outside those ranges clamp to an end: with in-values 0, 10, 20, an input
				// of 25 selects pair 2 and -3 selects pair 0. The begin <= end block also covers
				// begin == end, so a single pair always yields pair 0.
				double begin = pairCollection[0].InValue.AsDouble ;
				double end = pairCollection[pairCollection.Count - 1].InValue.AsDouble ;
				if( (test <= begin) && (begin < end) )
				{
					return pairCollection[0].OutValue.AsString ;
				}
				if( (begin < end) && (end <= test) )
				{
					return pairCollection[pairCollection.Count - 1].OutValue.AsString ;
				}
				if(begin <= end)
				{
					if(test <= begin)
					{
						return pairCollection[0].OutValue.AsString ;
					}

					if(end <= test)
					{
						return pairCollection[pairCollection.Count - 1].OutValue.AsString ;
					}							
				}
				else
				{
					if(test <= end)
					{
						return pairCollection[pairCollection.Count - 1].OutValue.AsString ;
					}

					if(begin <= test)
					{
						return pairCollection[0].OutValue.AsString ;
					}							
				}

				
			}

			// if boolean
			if( testValue.ValueType == AttributeValue.TypeCode.Boolean )
			{
				bool test = testValue.AsBoolean ;
				for(int i = 0 ; i < pairCollection.Count ; ++i)
				{
					bool tmp = pairCollection[i].InValue.AsBoolean ;
					if(test == tmp)
					{
						return pairCollection[i].OutValue.AsString ;
					}
				}
				
			}

			// string
			if(testValue.ValueType == AttributeValue.TypeCode.String)
			{
				string test = testValue.AsString ;
				for(int i = 0 ; i < pairCollection.Count ; ++i)
				{
					string tmp = pairCollection[i].InValue.AsString ;
					if(test == tmp)
					{
						return pairCollection[i].OutValue.AsString ;
					}
				}
			}

			return "Error" ;
		}

        /// <summary>
        /// Read and written by FunctionExpressionDiscret to remember the last chosen pair.
        /// </summary>
        public int CurrentIndex
        {
            get { return _currentIndex; }
            set { _currentIndex = value; }
        }
    }	
}
