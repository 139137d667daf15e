/*
 * Generates C# source snippets for script arguments whose values come from bound values, and
 * connects and disconnects each argument's binder around a run. GenerateConstructorCode emits one
 * field assignment per argument, and each one calls GetBoundValue when the script is constructed.
 * GenerateClassBodyCode expands a resource template per argument. The generated code reads
 * whatever BeforeRun stored in each argument's BoundValue, and AfterStop releases the same
 * binders.
 */
using System;
using System.Diagnostics;
using System.Runtime.Serialization;
using System.Text;

using Ralvatix.Tools.Binding;

namespace Ralvatix.Tools.Scripting.Arguments
{
	[Serializable]
	public class ArgumentEngineWithBoundValues : ArgumentEngine
	{	
	    static readonly ScriptInResource s_argumentsBodyCode = new ScriptInResource(typeof(ArgumentEngineWithBoundValues).Assembly, "Ralvatix.Tools.Scripting.Resources.Code.CSArgumentEngineWithBoundValuesClassBody.txt");
        static readonly ScriptInResource s_argumentsReadOnlyBodyCode = new ScriptInResource(typeof(ArgumentEngineWithBoundValues).Assembly, "Ralvatix.Tools.Scripting.Resources.Code.CSReadOnlyArgumentEngineWithBoundValuesClassBody.txt");

        public ArgumentEngineWithBoundValues()
		{

		}

        protected ArgumentEngineWithBoundValues(SerializationInfo info, StreamingContext context)
		    : base(info, context)
		{
			
		}

		public override string GenerateConstructorCode()
		{
			StringBuilder csCode = new StringBuilder();
            
            foreach (Argument binding in Arguments)
            {
                // The generated statement casts Module.ArgumentEngine back to this class, so the
                // script only works when the module's engine is an ArgumentEngineWithBoundValues.
                csCode.AppendFormat("\t\t\t_{0} = ((ArgumentEngineWithBoundValues)(Module.ArgumentEngine)).GetBoundValue(new Guid(\"{1}\"));", binding.NameForScript, binding.Id);
            }

            return csCode.ToString();
		}

		public override string GenerateClassBodyCode()
		{
			StringBuilder csCode = new StringBuilder();

		    foreach (Argument item in Arguments)
			{
                // Each shared static template is cloned so that parameters added for one argument
                // do not carry over to the next. Start-script arguments get the read-only body.
                ScriptInResource tmp = item.IsStartScript ? (ScriptInResource)s_argumentsReadOnlyBodyCode.Clone() : (ScriptInResource)s_argumentsBodyCode.Clone();			
						
                tmp.AddParameter("{TypeName}", item.TypeCode.ToString());
                tmp.AddParameter("{NameForScript}", item.NameForScript);

				csCode.Append(tmp.ToString());
				
			}

			return csCode.ToString();
		}

		public BoundValue GetBoundValue(Guid argumentId)
		{
			Argument argument = GetArgument(argumentId);
			if (argument!=null)
			{
				return argument.BoundValue;
			}

			// An unknown id logs a warning and yields null, so the generated field ends up null
			// rather than throwing.
			ScriptingLog.Trace.TraceData(TraceEventType.Warning,0, "Не найдено значение привязки Аргумента с идентификатором:" + argumentId);
			return null;
		}

        public override void BeforeRun()
		{
			foreach (Argument argument in Arguments)
			{
				if (argument.ObjectBinder != null)
				{
                    argument.BoundValue = argument.ObjectBinder.ConnectToBindManager(ScriptModule.Client.Context);
				    // The binder may return null, in which case naming is skipped.
				    if (argument.BoundValue != null)
				    {
                        argument.BoundValue.Name = argument.NameForScript;
				    }
				    
				}
			}
		}

		public override void AfterStop()
		{
			foreach (Argument argument in Arguments)
			{
				if (argument.ObjectBinder != null)
				{
					argument.ObjectBinder.DisconnectFromBindManager(ScriptModule.Client.Context);
				}
			}
		}
	}
}
