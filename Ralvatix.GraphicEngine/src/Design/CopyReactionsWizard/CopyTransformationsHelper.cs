/*
 * Helpers for copying reactions, transformations, script arguments, imports and references from
 * one script-module client to others. Transformations are compared by DisplayName when sorting
 * them into matching and non-matching sets, but by Name when finding the slot to overwrite in a
 * destination container. Arguments are paired by NameForScript and then compared by signature
 * (start-script flag, locator path type and hint path, type code, default value); a same-named
 * pair with different signatures is a conflict. Each copied reaction or transformation is cloned,
 * its Client is set to the destination, and UpdateScript runs before the clone is stored.
 */
using System;
using System.Collections.Generic;
using Ralvatix.GraphicEngine.Algorithms.Reactions;
using Ralvatix.Tools.Scripting;
using Ralvatix.Tools.Scripting.Arguments;
using Ralvatix.Tools.Utilities;

namespace Ralvatix.GraphicEngine.Design.CopyReactionsWizard
{
	internal static class CopyTransformationsHelper
	{
		/// <summary>
		/// Keeps the order of dest and drops null entries and any entry equal to source, so [a,
		/// null, source, b] gives [a, b].
		/// </summary>
		public static DynamicPrimitive[] GetCompliancePrimitives(DynamicPrimitive source, DynamicPrimitive[] dest)
		{
			Constraints.CheckNotNull(source, nameof(source));
			Constraints.CheckNotNull(dest, nameof(dest));
			var result = new List<DynamicPrimitive>();
			foreach (var dynamicPrimitive in dest)
			{
				if (dynamicPrimitive != null && dynamicPrimitive != source)
				{
					result.Add(dynamicPrimitive);
				}
			}
			return result.ToArray();
		}
		/// <summary>
		/// Keeps only transformations whose Algorithm is set, in container order.
		/// </summary>
		public static List<Transformation> GetExistingTransformations(ITransformationContainer container)
		{
			Constraints.CheckNotNull(container, nameof(container));
			var result = new List<Transformation>();
			foreach (var transformation in container.Transformations)
			{
				if (transformation.Algorithm!=null)
				{
					result.Add(transformation);
				}
			}
			return result;
		}
		/// <summary>
		/// Keeps each item of trans whose DisplayName matches a transformation built from the
		/// container's TransformAttribute properties; GetExclusion returns exactly the other items.
		/// </summary>
		public static List<Transformation> GetIntersection(IList<Transformation> trans, ITransformationContainer conteiner)
		{
			Constraints.CheckNotNull(trans, nameof(trans));
			Constraints.CheckNotNull(conteiner, nameof(conteiner));
			var result = new List<Transformation>();
			foreach (var transformation in trans)
			{
				if (IsExistTransformation(conteiner,transformation))
				{
					result.Add(transformation);
				}
			}
			return result;
		}
		/// <summary>
		/// Complement of GetIntersection: every item of trans lands in exactly one of the two
		/// results.
		/// </summary>
		public static List<Transformation> GetExclusion(IList<Transformation> trans, ITransformationContainer conteiner)
		{
			Constraints.CheckNotNull(trans, nameof(trans));
			Constraints.CheckNotNull(conteiner, nameof(conteiner));
			var result = new List<Transformation>();
			foreach (var transformation in trans)
			{
				if (!IsExistTransformation(conteiner, transformation))
				{
					result.Add(transformation);
				}
			}
			return result;
		}
		/// <summary>
		/// The candidate list comes from the component-model properties marked with
		/// TransformAttribute, not from container.Transformations, and it is rebuilt on each call.
		/// </summary>
		public static bool IsExistTransformation(ITransformationContainer legacyTransformations, Transformation checkedTransformation)
		{
			Constraints.CheckNotNull(legacyTransformations, nameof(legacyTransformations));
			Constraints.CheckNotNull(checkedTransformation, nameof(checkedTransformation));
			var trans = new List<Transformation>();
			// One Transformation is created per attributed property, using the property name.
			foreach (System.ComponentModel.PropertyDescriptor transformation in System.ComponentModel.TypeDescriptor.GetProperties(legacyTransformations, new Attribute[] { new TransformAttribute() }))
			{
				trans.Add(Transformation.Create(legacyTransformations, transformation.Name));
			}
			return IsExistTransformation(trans, checkedTransformation);
		}
		/// <summary>
		/// Linear scan by DisplayName with ordinal, case-sensitive string equality; an empty list
		/// gives false.
		/// </summary>
		public static bool IsExistTransformation(IList<Transformation> legacyTransformations, Transformation checkedTransformation)
		{
			Constraints.CheckNotNull(legacyTransformations, nameof(legacyTransformations));
			Constraints.CheckNotNull(checkedTransformation, nameof(checkedTransformation));
			foreach (var legacyTransformation in legacyTransformations)
			{
				if (checkedTransformation.DisplayName==legacyTransformation.DisplayName)
				{
					return true;
				}
			}
			return false;
		}
		/// <summary>
		/// Matches on Name, not DisplayName, and returns the index that IndexOf reports for the
		/// first match, or -1 when nothing matches.
		/// </summary>
		public static int FindTransformation(ITransformationContainer reactionContainer, Transformation trans)
		{
			Constraints.CheckNotNull(reactionContainer, nameof(reactionContainer));
			Constraints.CheckNotNull(trans, nameof(trans));
			foreach (var transformation in reactionContainer.Transformations)
			{
				if (transformation.Name==trans.Name)
				{
					return reactionContainer.Transformations.IndexOf(transformation);
				}
			}
			return -1;
		}
		/// <summary>
		/// Walks the source arguments in order and looks up each one in dest by NameForScript.
		/// </summary>
		public static void CopyArgumentsFromToPrimitive(IScriptModuleClient source, IScriptModuleClient dest)
		{
			Constraints.CheckNotNull(source, nameof(source));
			Constraints.CheckNotNull(dest, nameof(dest));
			foreach (var argument in source.ScriptModule.ArgumentEngine.Arguments)
			{
				var res = GerArgumentByNameForScrit(dest, argument.NameForScript);
				// With no same-named argument in dest, a clone of the source argument is added, so
				// the two modules never share that instance.
				if (res == null)
				{
					dest.ScriptModule.ArgumentEngine.Arguments.Add((Argument)argument.Clone());
				}
				else
				{
					// With equal signatures, dest's own argument object is removed and added
					// again, and the source argument is not copied. With different signatures,
					// dest is left as it is; GetConflictArguments reports these cases.
					if (CheckArgumentSignature(argument,res))
					{
						dest.ScriptModule.ArgumentEngine.Arguments.Remove(res);
						dest.ScriptModule.ArgumentEngine.Arguments.Add(res);
					}
				}
			}
		}
		/// <summary>
		/// Clones are appended without any duplicate check, and only when primitive is an
		/// IReactionContainer; otherwise each clone is built and then dropped.
		/// </summary>
		public static void CopyReactionsToPrimitive(IEnumerable<Reaction> reacts, IScriptModuleClient primitive)
		{
			Constraints.CheckNotNull(reacts, nameof(reacts));
			Constraints.CheckNotNull(primitive, nameof(primitive));
			foreach (var reaction in reacts)
			{
				var res = (Reaction)reaction.Clone();
				res.Client = primitive;
				res.UpdateScript();
				if(primitive is IReactionContainer container) container.Reactions.Add(res);
			}
		}
		/// <summary>
		/// A clone is stored only by overwriting the slot of a same-Named transformation in the
		/// destination. Transformations with no match, or a destination that is not an
		/// ITransformationContainer, leave the destination unchanged.
		/// </summary>
		public static void CopyAnimationsToPrimitive(IEnumerable<Transformation> trans, IScriptModuleClient destination)
		{
			Constraints.CheckNotNull(trans, nameof(trans));
			Constraints.CheckNotNull(destination, nameof(destination));
			foreach (var transformation in trans)
			{
				var res = (Transformation)transformation.Clone();
				res.Client = destination;
				res.UpdateScript();
				var container = destination as ITransformationContainer;
				if(container!=null)
				{
					var pos = FindTransformation(container, res);
					if (pos != -1)
					{
						container.Transformations[pos] = res;
					}
				}
			}
		}
		/// <summary>
		/// Only container transformations with a non-null Algorithm count as existing. For example,
		/// if the container holds "Move" with an algorithm and the input is [Move, Rotate], the
		/// result is [Move].
		/// </summary>
		public static List<Transformation> GetMatchingTransformations(ITransformationContainer conteiner, Transformation[] transformations)
		{
			Constraints.CheckNotNull(conteiner, nameof(conteiner));
			Constraints.CheckNotNull(transformations, nameof(transformations));
			var transformations1 = GetExistingTransformations(conteiner);
			var result = new List<Transformation>();
			foreach (var transformation in transformations)
			{
				if (IsExistTransformation(transformations1, transformation))
				{
					result.Add(transformation);
				}
			}
			return result;
		}
		/// <summary>
		/// Each input is checked against the matching list by DisplayName; for the example above
		/// the result is [Rotate].
		/// </summary>
		public static List<Transformation> GetUnMatchingTransformations(ITransformationContainer conteiner, Transformation[] transformations)
		{
			Constraints.CheckNotNull(conteiner, nameof(conteiner));
			Constraints.CheckNotNull(transformations, nameof(transformations));
			var tr = GetMatchingTransformations(conteiner, transformations);
			var unMatchingTransformations = new List<Transformation>();
			foreach (var transformation in transformations)
			{
				if (!IsExistTransformation(tr,transformation))
				{
					unMatchingTransformations.Add(transformation);
				}
			}
			return unMatchingTransformations;
		}
		/// <summary>
		/// A source argument with no same-named argument in dest is not a conflict; only a
		/// same-named pair whose signatures differ is reported.
		/// </summary>
		public static List<Argument> GetConflictArguments(IScriptModuleClient source, IScriptModuleClient dest)
		{
			Constraints.CheckNotNull(source, nameof(source));
			Constraints.CheckNotNull(dest, nameof(dest));
			var confArg = new List<Argument>();
			foreach (var argument in source.ScriptModule.ArgumentEngine.Arguments)
			{
				if (IsConflictArgument(dest,argument))
				{
					confArg.Add(argument);
				}
			}
			return confArg;
		}
		private static bool IsConflictArgument(IScriptModuleClient checkedModule, Argument arg)
		{
			var res = GerArgumentByNameForScrit(checkedModule, arg.NameForScript);
			if (res != null)
			{
				return (!CheckArgumentSignature(res,arg));
			}
			return false;
		}
		/// <summary>
		/// Returns the first argument whose NameForScript matches, or null when none does.
		/// </summary>
		private static Argument GerArgumentByNameForScrit(IScriptModuleClient client, string nameForScript)
		{
			foreach (var argument in client.ScriptModule.ArgumentEngine.Arguments)
			{
				if (argument.NameForScript==nameForScript)
				{
					return argument;
				}
			}
			return null;
		}
		/// <summary>
		/// Checks run in order and the first difference returns false. Both arguments must have an
		/// ObjectBinder with a Locator for the path comparison.
		/// </summary>
		private static bool CheckArgumentSignature(Argument argument, Argument arg) //проверка сигнатуры
		{
			// Если проверка по запуску скрипта мы должны найти рабочий аргумент
			if (argument.IsStartScript != arg.IsStartScript) return false;
			// Путь к одному аргументу должен соотвтествовать пути к другому аргументу.
			if (argument.ObjectBinder.Locator.PathType != arg.ObjectBinder.Locator.PathType || argument.ObjectBinder.Locator.SavedHintPath != arg.ObjectBinder.Locator.SavedHintPath) return false;
			// Конечный тип переменной должен соотвтетсовать конечному типу второй переменной.
			if (argument.TypeCode != arg.TypeCode) return false;
			// Преобразование типа дефаултного значени первой аргумента должен соотвтетсовать преобразовнию типа дефалтного значения второго аргмента.
			// В итоге мы должны будем получить одинаковое дефаултное значение.
			if (argument.DefaultValue != arg.DefaultValue) return false;
			// Алгоритм прошел проверку
			return true;
		}
		/// <summary>
		/// Null or empty input is returned unchanged. "  a;;  " is trimmed to "a;;", the trailing
		/// semicolons are removed, and the final Trim gives "a".
		/// </summary>
		internal static string TrimEndSymbols(string inStr)
		{
			if (string.IsNullOrEmpty(inStr)) return inStr;
			return inStr.Trim().TrimEnd(';').Trim();
		}

		/// <summary>
		/// Imports, user references and web-service references are each added only when the source
		/// has at least one. Both inputs are dereferenced without the null checks the other methods
		/// use.
		/// </summary>
		public static void CopyReferencesAndUsingsToPrimitive(ScriptModule scriptModule, DynamicPrimitive primitive)
		{
			var imports = new List<string>(scriptModule.Imports);
			if (imports.Count>0)
			{
				primitive.ScriptModule.AddImports(imports.ToArray());
			}
			var userReferences = new List<string>(scriptModule.GetUserReferences());
			if (userReferences.Count > 0)
			{
				primitive.ScriptModule.AddUserReferences(userReferences.ToArray());
			}
			// The web-service references pass through ArrayUtilities.DeepClone before they are
			// handed to the destination module.
			var webServiceReferences = ArrayUtilities.DeepClone(scriptModule.GetUserWebServiceReferences());
			if (webServiceReferences.Count > 0)
			{
				primitive.ScriptModule.AddUserWebServiceReferences(webServiceReferences);
			}
		}
	}
}
