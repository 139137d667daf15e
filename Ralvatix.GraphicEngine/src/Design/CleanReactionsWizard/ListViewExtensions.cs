/*
 * Extension helpers that add one checked list-view row per reaction or transformation. Each row
 * shows a name plus the algorithm's default and property names, or Strings.No for both when there
 * is no algorithm, and keeps the object in Tag.
 */
using System.Windows.Forms;
using Ralvatix.GraphicEngine.Algorithms.Reactions;
using Ralvatix.GraphicEngine.Resources;
using Ralvatix.Tools.Utilities;

namespace Ralvatix.GraphicEngine.Design.CleanReactionsWizard
{
	internal static class ListViewExtensions
	{
		public static void AddItem(this ListView listView, Reaction reaction)
		{
			Constraints.ParameterNotNull(listView, "listView");
			Constraints.ParameterNotNull(reaction, "reaction");

			var algorithmDefaultName = reaction.Algorithm == null ? Strings.No : reaction.Algorithm.DefaultName;
			var algorithmPropertyName = reaction.Algorithm == null ? Strings.No : reaction.Algorithm.PropertyName;
			// Rows start checked, so every listed item begins selected. Tag maps a checked row
			// back to its reaction.
			listView.Items.Add(new ListViewItem(new[] { reaction.DisplayName, algorithmDefaultName, algorithmPropertyName }) {Tag = reaction, Checked = true});
		}

		public static void AddItem(this ListView listView, Transformation transformation)
		{
			Constraints.ParameterNotNull(listView, "listView");
			Constraints.ParameterNotNull(transformation, "transformation");

			var algorithmDefaultName = transformation.Algorithm == null ? Strings.No : transformation.Algorithm.DefaultName;
			var algorithmPropertyName = transformation.Algorithm == null ? Strings.No : transformation.Algorithm.PropertyName;
			// This uses the same column layout as the reaction overload, except that the first
			// column holds the property display name.
			listView.Items.Add(new ListViewItem(new[] { transformation.PropertyDisplayName, algorithmDefaultName, algorithmPropertyName }) {Tag = transformation, Checked = true});
		}
	}
}
