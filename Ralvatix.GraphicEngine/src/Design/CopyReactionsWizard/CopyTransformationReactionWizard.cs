// Missing from the first commit (015's "copy reactions" command creates it): copies the reactions,
// animations, arguments and references of the focused primitive to the other selected ones through
// CopyTransformationsHelper.
using System.Collections.Generic;
using Ralvatix.GraphicEngine.Algorithms.Reactions;

namespace Ralvatix.GraphicEngine.Design.CopyReactionsWizard
{
	/// <summary>
	/// Copies what makes the source primitive dynamic to the selected primitives.
	/// </summary>
	public class CopyTransformationReactionWizard
	{
		/// <summary>Copies the arguments, the animations of the properties the targets also have, the reactions and
		/// the references of <paramref name="source"/> to every other dynamic primitive of <paramref name="selection"/>.</summary>
		public void CopyTransformations(Primitive source, List<Manipulator> selection)
		{
			DynamicPrimitive sourcePrimitive = source as DynamicPrimitive;
			if (sourcePrimitive == null)
			{
				return;
			}
			List<DynamicPrimitive> targets = new List<DynamicPrimitive>();
			foreach (Manipulator manipulator in selection)
			{
				DynamicPrimitive target = manipulator.Primitive as DynamicPrimitive;
				if (target != null)
				{
					targets.Add(target);
				}
			}
			Transformation[] transformations = CopyTransformationsHelper.GetExistingTransformations(sourcePrimitive).ToArray();
			List<Reaction> reactions = new List<Reaction>();
			foreach (Reaction reaction in sourcePrimitive.Reactions)
			{
				reactions.Add(reaction);
			}
			foreach (DynamicPrimitive target in CopyTransformationsHelper.GetCompliancePrimitives(sourcePrimitive, targets.ToArray()))
			{
				CopyTransformationsHelper.CopyArgumentsFromToPrimitive(sourcePrimitive, target);
				CopyTransformationsHelper.CopyAnimationsToPrimitive(
					CopyTransformationsHelper.GetIntersection(transformations, target), target);
				CopyTransformationsHelper.CopyReactionsToPrimitive(reactions, target);
				CopyTransformationsHelper.CopyReferencesAndUsingsToPrimitive(sourcePrimitive.ScriptModule, target);
			}
		}
	}
}
