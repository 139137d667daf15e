using System.Collections.Generic;
using Ralvatix.Tools.NameTemplates;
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
    }
}
