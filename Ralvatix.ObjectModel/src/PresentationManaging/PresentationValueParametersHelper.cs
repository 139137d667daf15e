/*
 * Keeps a presentation's value parameters in step with its parameter descriptors, and pushes their
 * values into runtime parameters. Locators are resolved to presentations through a script client
 * or algorithm context, with a fallback to a Mnemoscheme provider's owner. CombineValueParameters
 * groups existing entries by presentation full name and drops groups whose presentation is no
 * longer among the given locators. It then adds Default entries for uncovered descriptors and
 * flattens the groups into a new collection. The SetValueParameters family walks the provider's
 * runtime parameters, matches each to a descriptor and a value parameter by id, works out a value,
 * and hands it to SetValue, which converts it and logs failures instead of throwing.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.ComponentModel;
using Ralvatix.ObjectModel.Binding;
using Ralvatix.Tools;
using Ralvatix.Tools.Parameters;
using Ralvatix.Tools.Scripting;
using Ralvatix.Tools.Scripting.Arguments;
using Ralvatix.Tools.DataSources;
using Ralvatix.Tools.Binding;
using Ralvatix.Tools.Scripting.Algorithms;
using Ralvatix.ObjectModel.ProjectManaging;
using Ralvatix.GraphicEngine;


namespace Ralvatix.ObjectModel.PresentationManaging

{
	/// <summary>
	///	Classs helps to get, create and store value parameters
	/// </summary>
	public static class PresentationValueParametersHelper
	{
		#region Private methods
		/// <summary>
		///  Converts <see cref="ValueParametersCollection"/> to <see cref="Dictionary{string,List{PresentationValueParameters}}"/>
		/// </summary>
		/// <param name="collection">Value parameter collecton</param>
		/// <param name="context">Context of locator</param>
		/// <param name="provider">Data sources and parameters provider</param>
		/// <returns></returns>
		static Dictionary<string, List<PresentationValueParameters>> SortParametersToPresentation(ValueParametersCollection collection, object context,IDataSourcesAndParametersRuntimeProvider provider)
		{
			// Keys are presentation full names, so two locators that resolve to the same
			// presentation share one list.
			Dictionary<string, List<PresentationValueParameters>> data = new Dictionary<string, List<PresentationValueParameters>>();
			// A null collection yields an empty dictionary rather than an exception.
			if(collection != null)
                foreach (PresentationValueParameters parameter in collection)
                {
                    // Each parameter's own locator is resolved, and an entry whose locator no
                    // longer finds a presentation is left out of the result, so it is lost when
                    // CombineValueParameters rebuilds the collection.
                    IPresentation presentation = GetPresentationFromLocatorEx(parameter.Locator, context, provider);
                    if (presentation != null)
                    {
                        if (data.ContainsKey(presentation.FullName) == false)
                        {
                            data.Add(presentation.FullName, new List<PresentationValueParameters>());
                        }
                        data[presentation.FullName].Add(parameter);

                    }
                }
			return data;
		}
		/// <summary>
		/// Checks <see cref="Dictionary{string,List{PresentationValueParameters}}"/>for with locator collections
		/// </summary>
		/// <param name="dictionary">Dictionary</param>
		/// <param name="presentationLocators">Locator collection</param>
		/// <param name="context">Context of locator</param>
		/// <param name="provider">Data sources and parameters provider</param>
		static void CleanDictionaryForOldData(Dictionary<string, List<PresentationValueParameters>> dictionary, IEnumerable<PresentationLocator> presentationLocators,object context,IDataSourcesAndParametersRuntimeProvider provider)
        {
            // Keys to remove are gathered first and removed in a second loop, because removing
            // from a Dictionary while enumerating its Keys throws InvalidOperationException.
            List<string> keysForDelete = new List<string>();
			foreach(string key in dictionary.Keys)
			{
                string currentKey = key;
                bool keyFound = false;
				// Every locator is resolved again for every key, so the work grows as keys times
				// locators; a key survives only if some locator still resolves to a presentation
				// with that full name.
				foreach (PresentationLocator locator in presentationLocators)
				{
                    IPresentation presentation = GetPresentationFromLocatorEx(locator, context, provider);
                    if ((presentation != null) && (presentation.FullName == currentKey))
                    {
                        keyFound = true;
                        break;
                    }
				}
                if (!keyFound)
                    keysForDelete.Add(currentKey);
			}

            foreach (String deleteKey in keysForDelete)
            { 
                dictionary.Remove(deleteKey);
            }
		}
		/// <summary>
		/// Creates <see cref="ValueParametersCollection"/>with sorted presentations
		/// </summary>
		/// <param name="dictionary">Dictionary</param>
		/// <param name="provider">Data sources and parameters provider</param>
		/// <returns></returns>
		static ValueParametersCollection CombineData(Dictionary<string, List<PresentationValueParameters>> dictionary, IDataSourcesAndParametersRuntimeProvider provider)
		{
			// Lists are appended in the dictionary's enumeration order, so the parameters of one
			// presentation stay together and keep their order within their list.
			List<PresentationValueParameters> valueParameters = new List<PresentationValueParameters>();
			foreach (string key in dictionary.Keys)
			{
				valueParameters.AddRange(dictionary[key]);
			}
			// A new collection is built over the provider, and the input dictionary is not
			// changed.
			return new ValueParametersCollection(provider, valueParameters);
		}
		/// <summary>
		/// Gets <see cref="PresentationValueParameters"/> by <see cref="PresentationValueParameters.Id"/>
		/// </summary>
		/// <param name="collection">Value parameter collection</param>
		/// <param name="id">Id of parameter</param>
		/// <returns></returns>
		static PresentationValueParameters GetValueParameter(ValueParametersCollection collection, Guid id)
		{
			// Linear search that returns the first entry with the id; later entries with the same
			// id are never reached, and a missing id gives null.
			foreach (PresentationValueParameters parameter in collection)
			{
				if (parameter.Id == id)
				{
					return parameter;
				}
			}
			return null;
		}
		/// <summary>
		/// Gets value of argument by Id
		/// </summary>
		/// <param name="argumentHolder">Container holding arguments</param>
		/// <param name="argumentId">Argument id</param>
		/// <returns></returns>
		static object GetArgumentValue(IPrimitiveContainer argumentHolder, string argumentId)
		{
            // A null holder or an empty id gives null, the same result as an argument that is not
            // found, so callers cannot tell the two cases apart.
            if (argumentHolder == null || String.IsNullOrEmpty(argumentId))
            {
                return null;
            }
            // Containers are walked depth first with an explicit stack, and children are pushed
            // after their holder's arguments are checked, so the last pushed child is searched
            // next.
            Stack<IPrimitiveContainer> items = new Stack<IPrimitiveContainer>();
            items.Push(argumentHolder);

            while (items.Count > 0)
            {
                IPrimitiveContainer item = items.Pop();
                
                foreach (IArgumentHolder container in item.Items.OfType<IArgumentHolder>())
                {
                    // Arguments are matched by the string form of their Id, which is the form a
                    // value parameter's Binding uses to refer to an argument.
                    foreach (Argument argument in container.ArgumentEngine.Arguments.Where(argument => argument.Id.ToString() == argumentId))
                    {
                        try
                        {
                            // An argument bound to a view parameter yields that parameter's
                            // default value; if the bound parameter cannot be found, the loop
                            // moves on to the next matching argument instead of returning.
                            if (argument.BoundValue is ViewParameterBoundValue)
                            {
                                ViewParameterBoundValue boundValue = (ViewParameterBoundValue)argument.BoundValue;
                                IRuntimeParameter parentRuntimeParameter = boundValue.GetParameterValue();
                                if (parentRuntimeParameter != null)
                                {
                                    return parentRuntimeParameter.Value.DefaultValue;
                                }
                            }
                    
                            else
                            {
                                // Any other matching argument returns its attribute value as an
                                // object, which ends the whole search at that first match.
                                return argument.AttributeValue.AsObject;
                            }
                        }
                        catch (Exception ex)
                        {
                            // A failure while reading the value is logged and reported as null,
                            // the same as not found.
                            ObjectModelLog.Trace.TraceData(TraceEventType.Error, 0, ex);
                            return (null);
                        }
                    }

                    // Only holders that are also primitive containers are descended into; other
                    // holders are searched for arguments but not for children.
                    if (container is IPrimitiveContainer)
                        items.Push(container as IPrimitiveContainer);
                }
                
            }

			return null;
		}
		/// <summary>
		/// Sets value to runtime parameter
		/// </summary>
		/// <param name="runtimeParameter">Runtime parameter</param>
		/// <param name="dataType">Data type of value</param>
		/// <param name="value">Value to set</param>
		static void SetValue(IRuntimeParameter runtimeParameter, Type dataType, object value)
		{
            try
            {
                // Null is passed straight through without conversion, which clears the parameter.
                if (value == null)
                {
                    runtimeParameter.SetValue(null);
                }
                else
                {
                    Type type = value.GetType();
                    // An exact runtime type match, for example an Int32 value for an Int32
                    // parameter, is set as is; a derived type counts as a mismatch and goes to the
                    // branches below.
                    if (dataType == type)
                    {
                        runtimeParameter.SetValue(value);
                    }
                    else
                    {
                        // A binder value is set unconverted, but only when it has a binder; with a
                        // null Binder the parameter keeps its previous value.
                        if (value is ParameterBinderValue)
                        {
                            ParameterBinderValue parameterBinderValue = (ParameterBinderValue)value;
                            if (parameterBinderValue.Binder != null)
                            {
                                runtimeParameter.SetValue(value);
                            }
                        }
                        else
                        {
                            // Other values go through the data type's TypeConverter, so the string
                            // 42 from a Constant binding becomes Int32 42 for an Int32 parameter.
                            // A converter that cannot handle the source type throws, which lands
                            // in the catch below.
                            TypeConverter typeConverter = TypeDescriptor.GetConverter(dataType);
                            if (typeConverter != null)
                            {
                                runtimeParameter.SetValue(typeConverter.ConvertFrom(value));
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Conversion and set failures are only logged, so callers go on to the next
                // parameter and the failed one keeps its old value.
                ObjectModelLog.Trace.TraceData(TraceEventType.Error, 0, ex);
            }
		}
		#endregion
		/// <summary>
		/// Gets presentation from <see cref="PresentationLocator"/>
		/// </summary>
		/// <param name="locator">Presentation locator</param>
		/// <param name="context">Context of locator</param>
		/// <returns></returns>
		public static IPresentation GetPresentationFromLocator(Locator locator,object context)
		{
            // Both a locator and a context are required, and if either is missing the result is
            // null.
            if (locator == null || context == null)
            {
                return null;
            }
			// The context may be a script module client itself or an Algorithm, in which case the
			// Algorithm's Client is used; any other context leaves client null and the result
			// null.
			IScriptModuleClient client = context as IScriptModuleClient;
			if (context is Algorithm)
			{
				client = ( context as Algorithm ).Client;
			}
			object presentation = null;
			if (client != null && client.OwnerObject != null)
			{
				// The search starts from the Owner of the client's owner object, which must
				// implement IProjectItemBoundObject or the cast throws.
				presentation = locator.Find(( (IProjectItemBoundObject)client.OwnerObject ).Owner);
			}
			return presentation as IPresentation;
		}
        /// <summary>
        /// Same lookup as GetPresentationFromLocator, plus a provider-based fallback when the
        /// context-based search finds nothing.
        /// </summary>
        public static IPresentation GetPresentationFromLocatorEx(Locator locator, object context, IDataSourcesAndParametersRuntimeProvider provider)
        {
            if (locator == null || context == null)
            {
                return null;
            }
            IScriptModuleClient client = context as IScriptModuleClient;
            if (context is Algorithm)
            {
                client = (context as Algorithm).Client;
            }
            object presentation = null;
            if (client != null && client.OwnerObject != null)
            {
                presentation = locator.Find(((IProjectItemBoundObject)client.OwnerObject).Owner);
            }

            // Fallback: when the provider is a Mnemoscheme, the locator is searched from one level
            // further up, the Owner.Owner of its owner object.
            if (presentation == null)
            {
                Mnemoscheme m = provider as Mnemoscheme;
                if (m != null)
                {
                    ProjectItemBoundObject owner = ((IProjectItemBoundObject)m.OwnerObject).Owner.Owner;
                    presentation = (locator.Find(owner as ProjectItemBoundObject)) as IPresentation;
                }
            }
            return presentation as IPresentation;
        }
		/// <summary>
		/// Creates <see cref="ValueParametersCollection"/> off all value parameters in presentation
		/// </summary>
		/// <param name="collection">Value parameter collection</param>
		/// <param name="provider">Data sources and parameters provider</param>
		/// <param name="presentationLocators">Presentation locator collection</param>
		/// <param name="context">Context of locator</param>
		/// <returns></returns>
		public static ValueParametersCollection CombineValueParameters(ValueParametersCollection collection, IDataSourcesAndParametersRuntimeProvider provider, List<PresentationLocator> presentationLocators, object context)
		{
            // Without locators or a context, the same input collection instance is returned
            // unchanged.
            if (presentationLocators == null || context == null)
            {
                return collection;
            }
			// Order matters here. Existing entries are grouped first, then groups for
			// presentations no longer named by any locator are removed, and only after that are
			// missing descriptors filled in.
			Dictionary<string, List<PresentationValueParameters>> data = SortParametersToPresentation(collection,context, provider);

         
			CleanDictionaryForOldData(data, presentationLocators,context,provider);

			foreach (PresentationLocator locator in presentationLocators)
			{
				IPresentation presentation = GetPresentationFromLocatorEx(locator,context, provider);
				if (presentation != null )
				{
					if (data.ContainsKey(presentation.FullName) == false)
					{
                        data.Add(presentation.FullName, new List<PresentationValueParameters>());
					}
					// Ids of every descriptor the presentation currently declares.
					List<Guid> names = new List<Guid>();
                    foreach (IParameterDescriptor parameterDescriptor in presentation.ParameterDescriptors)
					{
                        names.Add(parameterDescriptor.ParameterID);
					}
                    // Entries whose id is not among the current descriptors are dropped from the
                    // group, so the parameters of removed descriptors disappear from the result.
                    List<PresentationValueParameters> parameters = data[presentation.FullName].FindAll(parameter=>names.Contains(parameter.Id));
                    foreach (IParameterDescriptor parameterDescriptor in presentation.ParameterDescriptors)
					{
                        Guid id = parameterDescriptor.ParameterID;
						// A descriptor with no entry gets a new Default entry with an empty
						// Binding and the current locator. For example, if a presentation has
						// descriptors A and B but only A has a stored entry, A is kept and a new
						// Default entry is created for B.
						if (parameters.Find(parameter=>parameter.Id == id) == null)
						{
							PresentationValueParameters valueParameter = new PresentationValueParameters();
                            parameters.Add(valueParameter);
							valueParameter.Id = id;
							valueParameter.Type = PresentationValueParameters.ValueParameterType.Default;
							valueParameter.Binding = string.Empty;
							valueParameter.Locator = locator;
						}
					}

                    // The filtered list replaces the group; if two locators resolve to the same
                    // presentation, the second pass finds the entries the first pass added and
                    // adds nothing.
                    data[presentation.FullName] = parameters;
				}
			}
			return CombineData(data,provider);
		}
        /// <summary>
        /// Creates collection of <see cref="PresentationValueParameters"/> by list of value
        /// </summary>
        /// <param name="presentation">Presentation</param>
        /// <param name="provider">Data sources and parameters provider</param>
        /// <param name="dictvalues">List of value</param>
        /// <returns></returns>
        public static ValueParametersCollection GetValueDataSourceParameters(IPresentation presentation, IDataSourcesAndParametersRuntimeProvider provider, IDictionary<string, string> dictvalues)
        {
            List<PresentationValueParameters> valueParameters = new List<PresentationValueParameters>();
            // Descriptors are looked up by string key, with the keys of dictvalues used as those
            // keys.
            IParameterDescriptorsCollection parameterDescriptorCollection = presentation.ParameterDescriptors as IParameterDescriptorsCollection;
            foreach (KeyValuePair<string, string> keyValue in dictvalues)
            {
                // Keys with no matching descriptor are skipped without notice.
                if (parameterDescriptorCollection[keyValue.Key] != null)
                {
                    IParameterDescriptor descriptor = parameterDescriptorCollection[keyValue.Key] as IParameterDescriptor;
                    if (descriptor != null)
                    {
                        PresentationValueParameters parameter = new PresentationValueParameters();
                        parameter.Id = descriptor.ParameterID;
                        parameter.Type = PresentationValueParameters.ValueParameterType.DataSourceField;
                        parameter.Binding = keyValue.Value;
                        // Each entry gets an absolute locator to the given presentation, and its
                        // Binding holds the dictionary value as the data source field reference.
                        parameter.Locator = PresentationLocator.Create(presentation, null, Tools.Binding.PathType.Absolute);
                        valueParameters.Add(parameter);
                    }
                }
            }
            // Entries follow the enumeration order of dictvalues.
            return new ValueParametersCollection(provider, valueParameters);
        }
        /// <summary>
        /// Sets value for presentation parameter
        /// </summary>
        /// <param name="presentation">Presentation</param>
        /// <param name="provider">Data sources and parameters provider</param>
        /// <param name="collection">Value parameter collection</param>
        /// <param name="newValue">Attribute Value</param>
        /// <param name="parameterId">Id of parameter</param>
        public static void SetValueParametersEx(IPresentation presentation, IDataSourcesAndParametersRuntimeProvider provider, ValueParametersCollection collection, AttributeValue newValue, Guid parameterId)
        {
            // Nothing happens unless the provider returns an IRuntimeParametersCollection.
            IRuntimeParametersCollection runtimeParametersCollection = provider.GetRuntimeParameters() as IRuntimeParametersCollection;
            if (runtimeParametersCollection == null)
            {
                return;
            }

            // The owner of the value parameter collection is the root of the container search for
            // arguments.
            IPrimitiveContainer owner = collection.Owner as IPrimitiveContainer;
            foreach (IRuntimeParameter parameter in runtimeParametersCollection)
            {
                IParameterDescriptor parameterDescriptor = presentation.ParameterDescriptors[parameter.ParameterID] as IParameterDescriptor;
                PresentationValueParameters vparameter = GetValueParameter(collection, parameter.ParameterID);
                // A runtime parameter is considered only if it has a descriptor in the
                // presentation and a value parameter with a non-empty Binding, and of those only
                // Argument entries are acted on.
                if ((vparameter != null) && (parameterDescriptor != null) && (string.IsNullOrEmpty(vparameter.Binding) == false))
                {
                    if ((vparameter.Type == PresentationValueParameters.ValueParameterType.Argument) &&
                        (parameter.ParameterID == vparameter.Id))
                    {
                        Stack<IPrimitiveContainer> items = new Stack<IPrimitiveContainer>();
                        items.Push(owner);

                        while(items.Count > 0)
                        {
                            IPrimitiveContainer item = items.Pop();
                            foreach (IArgumentHolder container in item.Items.OfType<IArgumentHolder>())
                            {
                                foreach(Argument argument in container.ArgumentEngine.Arguments.Where(argument => argument.Id.ToString() == vparameter.Binding))
                                {
                                    ViewParameterBoundValue boundValue = argument.BoundValue as ViewParameterBoundValue;
                                    // Only an argument whose view-parameter binding points at
                                    // parameterId takes newValue, so a change to that parameter
                                    // reaches the runtime parameters that reference it through
                                    // arguments.
                                    if ((boundValue != null) && (boundValue.GetParameterID() == parameterId))
                                    {
                                        object value = newValue.AsObject;
                                        SetValue(parameter, parameterDescriptor.DataType, value);
                                        // The break leaves only this holder's argument loop while
                                        // the walk over further containers goes on, so several
                                        // matching arguments can set the same runtime parameter
                                        // more than once.
                                        break;
                                    }
                                }

                                // Nested containers are searched in the same depth-first order as
                                // in GetArgumentValue.
                                if (container is IPrimitiveContainer)
                                    items.Push(container as IPrimitiveContainer);
                            }
                        }
                    }
                }
            }
        }
		/// <summary>
		/// Sets values for all parameters in presentation
		/// </summary>
		/// <param name="presentation">Presentation</param>
		/// <param name="provider">Data sources and parameters provider</param>
		/// <param name="collection">Value parameter collection</param>
		public static void SetValueParameters(IPresentation presentation, IDataSourcesAndParametersRuntimeProvider provider, ValueParametersCollection collection)
		{
            IRuntimeParametersCollection runtimeParametersCollection = provider.GetRuntimeParameters() as IRuntimeParametersCollection;
            if (runtimeParametersCollection == null)
            {
                return;
            }

            // Argument values are searched for below the collection's owner.
            IPrimitiveContainer owner = collection.Owner as IPrimitiveContainer;
            foreach (IRuntimeParameter parameter in runtimeParametersCollection)
            {
                IParameterDescriptor parameterDescriptor = presentation.ParameterDescriptors[parameter.ParameterID] as IParameterDescriptor;
                PresentationValueParameters vparameter = GetValueParameter(collection, parameter.ParameterID);
                // Entries with an empty Binding are skipped entirely, including the Default
                // entries made by CombineValueParameters, so their runtime parameters keep
                // whatever value they had.
                if ((vparameter != null) && (parameterDescriptor != null) && (string.IsNullOrEmpty(vparameter.Binding) == false))
                {

                    // The descriptor default is only the starting value; it is kept only for an
                    // entry type not listed in the switch.
                    object value = parameterDescriptor.DefaultValue;
                    switch (vparameter.Type)
                    {
                        case PresentationValueParameters.ValueParameterType.Argument:
                            // An argument that is not found yields null, which SetValue uses to
                            // clear the parameter rather than falling back to the default.
                            value = GetArgumentValue(owner, vparameter.Binding);
                            break;
                        case PresentationValueParameters.ValueParameterType.Constant:
                            // Constant and data source field entries both pass the Binding text
                            // itself, and SetValue converts it to the descriptor's data type.
                            value = vparameter.Binding;
                            break;
                        case PresentationValueParameters.ValueParameterType.DataSourceField:
                            value = vparameter.Binding;
                            break;
                    }
                    SetValue(parameter, parameterDescriptor.DataType, value);
                }
            }
        }
        /// <summary>
        /// Sets values for all parameters in presentation
        /// </summary>
        /// <param name="presentation">Presentation</param>
        /// <param name="provider">Data sources and parameters provider</param>
        /// <param name="collection">Value parameter collection</param>
        public static void SetValueParametersToPresentation(IPresentation presentation, IDataSourcesAndParametersRuntimeProvider provider, ValueParametersCollection collection)
        {
            IRuntimeParametersCollection runtimeParametersCollection = provider.GetRuntimeParameters() as IRuntimeParametersCollection;
            if (runtimeParametersCollection == null)
            {
                return;
            }

            // Differs from SetValueParameters only in taking the owner as a Mnemoscheme; an owner
            // of any other type becomes null, so Argument entries resolve to null and clear their
            // parameters.
            Mnemoscheme owner = collection.Owner as Mnemoscheme;
            foreach (IRuntimeParameter parameter in runtimeParametersCollection)
            {
                IParameterDescriptor parameterDescriptor = presentation.ParameterDescriptors[parameter.ParameterID] as IParameterDescriptor;
                PresentationValueParameters vparameter = GetValueParameter(collection, parameter.ParameterID);
                if ((vparameter != null) && (parameterDescriptor != null) && (string.IsNullOrEmpty(vparameter.Binding) == false))
                {
                    object value = parameterDescriptor.DefaultValue;
                    switch (vparameter.Type)
                    {
                        case PresentationValueParameters.ValueParameterType.Argument:
                            value = GetArgumentValue(owner, vparameter.Binding);
                            break;
                        case PresentationValueParameters.ValueParameterType.Constant:
                            value = vparameter.Binding;
                            break;
                        case PresentationValueParameters.ValueParameterType.DataSourceField:
                            value = vparameter.Binding;
                            break;
                    }
                    SetValue(parameter, parameterDescriptor.DataType, value);
                }
            }
        }
        /// <summary>
        /// Sets value parameters form string value;
        /// </summary>
        /// <param name="presentation">Presentation</param>
        /// <param name="provider">Data sources and parameter provider</param>
        /// <param name="valueParameters">String value of value parameters</param>
        public static void SetValueParameters(IPresentation presentation, IDataSourcesAndParametersRuntimeProvider provider, string valueParameters)
        {
            IRuntimeParametersCollection runtimeParametersCollection = provider.GetRuntimeParameters() as IRuntimeParametersCollection;
            if (runtimeParametersCollection == null)
            {
                return;
            }
            // Maps each parameter id to its value text parsed from the input.
            Dictionary<Guid, string> parametersEtsimated = new Dictionary<Guid, string>();
            // The input is newline separated, one parameter per line, holding the value, a tab and
            // the id; a line holding 42, a tab and a Guid maps that Guid to the text 42.
            string[] lines = valueParameters.Split(new char[] { '\n' }, StringSplitOptions.RemoveEmptyEntries);
            foreach (string line in lines)
            {
                if (!String.IsNullOrEmpty(line))
                {
                    // Only the first two tab-separated fields are read. A line without a tab
                    // throws IndexOutOfRangeException, and a second field that is not a Guid
                    // throws FormatException; neither is caught here.
                    string[] lineData = line.Split(new char[1] { '\t' });
                    // Dictionary.Add throws ArgumentException when the same Guid appears on two
                    // lines.
                    parametersEtsimated.Add(new Guid(lineData[1]), lineData[0]);
                }
            }
            // Runtime parameters whose id has no line in the text keep their current values.
            foreach (IRuntimeParameter parameter in runtimeParametersCollection)
            {
                IParameterDescriptor parameterDescriptor = presentation.ParameterDescriptors[parameter.ParameterID] as IParameterDescriptor;

                string value = null;
                // A runtime parameter with no descriptor in the presentation is skipped.
                if ((parameterDescriptor != null) && parametersEtsimated.TryGetValue(parameter.ParameterID, out value))
                {
                    // The text is wrapped in an AttributeValue and read as the descriptor's data
                    // type; if the result has exactly that type, SetValue sets it directly,
                    // otherwise SetValue tries a converter.
                    AttributeValue attributeValue = new AttributeValue(value);
                    object tvalue = attributeValue.GetValue(parameterDescriptor.DataType);
                    SetValue(parameter, parameterDescriptor.DataType, tvalue);
                }
            }
        }
	}
}
