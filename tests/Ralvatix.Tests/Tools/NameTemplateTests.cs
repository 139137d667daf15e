using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Ralvatix.Tools.NameTemplates;
using Ralvatix.Tools.SortFilterSelect;
using Xunit;

namespace Ralvatix.Tests.Tools
{
    // "Create N objects" and paste take their names from a template and from NameGenerator.
    public class NameTemplateTests
    {
        private static Template CreateTemplate()
        {
            var template = new Template { TemplateString = "Tag{1}{2}" };
            template.Replacements.Clear();
            template.Replacements.Add(new LetterReplacement { EndLetter = "B" });
            template.Replacements.Add(new NumberReplacement { StartNumber = 1, EndNumber = 3 });
            return template;
        }

        [Fact]
        public void TemplateGivesUniqueNamesSkippingTakenOnes_AndRefusesMoreThanItHas()
        {
            Template template = CreateTemplate();
            string[] taken = { "TagA2" };

            Assert.True(template.CanGenerate(4, taken));
            Assert.Equal(new[] { "TagA1", "TagA3", "TagB1", "TagB2" }, template.Generate(4, taken));
            // A second run starts again from the first combination.
            Assert.Equal(new[] { "TagA1" }, template.Generate(1, taken));

            // 2 letters x 3 numbers = 6 names, one of them taken.
            Assert.True(template.CanGenerate(5, taken));
            Assert.False(template.CanGenerate(6, taken));
        }

        [Fact]
        public void CollidingNameGetsTheSmallestFreeNumber()
        {
            Assert.Equal("Item2", NameGenerator.GetUniqueName("Item", new List<string> { "Item", "Item1", "Item3" }));
            Assert.Equal("Free", NameGenerator.GetUniqueName("Free", new List<string> { "Item" }));
        }

        // The name template's Edit... / New... opens the replacement's control in a ScalablePropertiesForm; the bounds typed
        // into its grid reach the replacement at OK.
        [Fact]
        public void ReplacementDialogsOkWritesTheBoundsSetInTheirGrid()
        {
            var number = new NumberReplacement();
            var letter = new LetterReplacement();
            UiThread.Run(delegate
            {
                EditAndOk(number, "EndNumber", 7, "StartNumber", 5);
                EditAndOk(letter, "EndLetter", "E", "StartLetter", "C");
            });
            Assert.Equal(new[] { 5, 7 }, new[] { number.StartNumber, number.EndNumber });
            Assert.Equal(new[] { "C", "E" }, new[] { letter.StartLetter, letter.EndLetter });
        }

        /// <summary>Sets rows of the replacement's grid (name, value, ...) as typed in, then clicks the dialog's OK.</summary>
        private static void EditAndOk(Replacement replacement, params object[] namesAndValues)
        {
            using (var form = new ScalablePropertiesForm(null, replacement.Name, replacement.CreateControl()))
            {
                form.Show();
                GridItem root = form.Controls[0].Controls.OfType<PropertyGrid>().Single().SelectedGridItem;
                while (root.Parent != null)
                    root = root.Parent;
                var rows = root.GridItems.Cast<GridItem>().SelectMany(category => category.GridItems.Cast<GridItem>()).ToList();
                for (int i = 0; i < namesAndValues.Length; i += 2)
                {
                    GridItem row = rows.Single(item => item.PropertyDescriptor.Name == (string)namesAndValues[i]);
                    // The grid row's SetValue(value, out error), as its text box calls it on Enter.
                    var arguments = new[] { namesAndValues[i + 1], null };
                    Assert.True((bool)row.GetType().GetMethod("SetValue").Invoke(row, arguments), (string)arguments[1]);
                }
                ((Button)form.AcceptButton).PerformClick();
            }
        }
    }
}
