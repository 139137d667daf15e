/*
 * Turns tree objects dropped onto a mnemoscheme into display primitives bound to their data. Each
 * drop asks ObjectBinderFactory for the factories that match the dropped collection and the
 * mnemoscheme's context. Each factory then yields one binder description per bound value. On an
 * empty area, every description becomes a new RtfText primitive whose Text is driven by a script
 * argument. On a Trend, every description with a located binder becomes a pen instead.
 */
namespace Ralvatix.SCADA.Core.DragDropHandlers
{
	using System;
	using System.Collections.Generic;
	using System.Security;
	using System.Security.Permissions;
	using Ralvatix.GraphicEngine;
	using Ralvatix.GraphicEngine.Algorithms;
	using Ralvatix.GraphicEngine.Primitives;
	using Ralvatix.ObjectModel.HistoricalService;
	using Ralvatix.ObjectModel.HistoricalService.Design;
	using Ralvatix.ObjectModel.HistoricalService.Primitives.PrimitiveTrend;
	using Ralvatix.ObjectModel.HistoricalService.Primitives.PrimitiveTrend.Design;
	using Ralvatix.ObjectModel.ProjectManaging;
	using Ralvatix.ObjectModel.Trees;
	using Ralvatix.Tools.Binding;
	using Ralvatix.Tools.UIBlocks.Wizard;
	using Ralvatix.Tools.Utilities;
	using Ralvatix.Tools.ViewControllers.Trees;
	using Ralvatix.Tools.Scripting;
	using Ralvatix.Tools.Scripting.Arguments;
	using Ralvatix.GraphicEngine.Algorithms.StringFormaters;
	
	internal sealed class HistorySourceDragDropHelper : IDragDropOnMnemoscheme
	{

		#region IDragDropOnMnemoscheme Members

		/// <summary>
		/// Accepts any pair where both objects are non-null, without looking at their types.
		/// </summary>
		public bool CanDragDrop(object dragDropObject, object targetObject)
		{
			if (dragDropObject == null)
			{
				return false;
			}

			if (targetObject == null)
			{
				return false;
			}

			return true;
		}

		/// <summary>
		/// Returns one new RtfText per binder description across all factories, in factory order.
		/// With no factories or no binders the list is empty.
		/// </summary>
		public IList<Primitive> DoDragdrop(ClipboardBoundObjectCollection objectCollection, Mnemoscheme mnemoscheme)
		{
			List<Primitive> results = new List<Primitive>();
			
			ObjectBinderFactory[] factorys = ObjectBinderFactory.GetFactories(objectCollection, mnemoscheme.Context);
			foreach (ObjectBinderFactory factory in factorys)
			{
				ObjectBinderExtendedProperties[] extendedproperties = factory.CreateBinders(objectCollection, mnemoscheme.Context);
				foreach (ObjectBinderExtendedProperties extendedproperty in extendedproperties)
				{
					// Cоздаем новый примитив
					RtfText primitive = new RtfText();

					// The script name comes from the binder's Name, made into a valid identifier
					// that is unique among the mnemoscheme's existing argument names.
					ArgumentBuilder formatBuilder = new ArgumentBuilder(PrepareNameForScript(extendedproperty.Name, mnemoscheme), extendedproperty.TypeCode);
					formatBuilder.ObjectBinder = extendedproperty.Binder;
					formatBuilder.DefaultValue = extendedproperty.DefaultValue;
					formatBuilder.NameAlias = extendedproperty.NameAlias;

					primitive.ScriptModule.IsDirty = true;

					Argument argFormat = formatBuilder.ToArgument();
					primitive.ArgumentEngine.Arguments.Add(argFormat);
					
					AlgorithmBasicTransformString algorithm = new AlgorithmBasicTransformString();
					// The algorithm finds its input by both the script name and the argument Id,
					// so it can only be wired after ToArgument has produced the argument.
					algorithm.PropertyName = argFormat.NameForScript;
					algorithm.InputArgumentInfoGuid = argFormat.Id;
					algorithm.Formatter = new GeneralFormater();

					// Called once PropertyName, InputArgumentInfoGuid and Formatter are all set,
					// so it sees the finished configuration.
					algorithm.OnAlgorithmChanged();					
					
					// Targeting the primitive's Text property makes the formatted argument value
					// the displayed text.
					Transformation transformationInput = Transformation.Create(primitive, "Text");
					transformationInput.Client = primitive;
					transformationInput.Algorithm = algorithm;
					primitive.Transformations.Add(transformationInput);

					results.Add(primitive);
				}
			}
			
			return results;
		}

		public void AfterDoDragdrop(IList<Primitive> primitives)
		{			
		}

		#endregion

		#region IDragDropOnMnemoscheme Members

		/// <summary>
		/// For a Trend, adds one pen per binder description whose Binder and Locator are both set,
		/// and returns true even when none qualify. Any other primitive returns false and is left
		/// unchanged.
		/// </summary>
		public bool DoDragdrop(ClipboardBoundObjectCollection objectCollection, Mnemoscheme mnemoscheme, Primitive primitive)
		{
			if(primitive is Trend)
			{
				Trend trend = primitive as Trend;				
                ObjectBinderFactory[] factorys = ObjectBinderFactory.GetFactories(objectCollection, mnemoscheme.Context);
				foreach (ObjectBinderFactory factory in factorys)
				{
					ObjectBinderExtendedProperties[] extendedproperties = factory.CreateBinders(objectCollection, mnemoscheme.Context);
					foreach (ObjectBinderExtendedProperties extendedproperty in extendedproperties)
					{
						if(extendedproperty.Binder != null && extendedproperty.Binder.Locator != null)
						{
							EditPensHelper.AddPenToTrend(trend, extendedproperty.Binder);
						}
					}
				}

				return true;
			}

			return false;
		}

		#endregion

        /// <summary>
        /// An invalid name is converted first, so the uniqueness check compares the form that will
        /// actually be used in scripts.
        /// </summary>
        private static string PrepareNameForScript(string name, IArgumentHolder argumentHolder)
		{
			if (!StringUtilities.IsValidNameForIdentifier(name))
			{
				name = StringUtilities.ConvertNameToIdentifier(name);
			}

			name = ArrayUtilities.CreateUniqueName(argumentHolder.ArgumentEngine.Arguments.QueryNamesForScripts(), name);

			return name;
		}
	}
}
