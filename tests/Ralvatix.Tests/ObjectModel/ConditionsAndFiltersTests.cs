using System.ComponentModel;
using Ralvatix.ObjectModel.ConditionManaging;
using Ralvatix.ObjectModel.SortingFiltering;
using Ralvatix.Tools;
using Ralvatix.Tools.Alarms;
using Xunit;

namespace Ralvatix.Tests.ObjectModel
{
    /// <summary>
    /// The rules that alarm notification and the sort/filter system rest on: which property changes
    /// share a change-mask bit, and how the text filters match.
    /// </summary>
    public class ConditionsAndFiltersTests
    {
        [Fact]
        public void ChangeMaskGroupsPropertiesIntoFiveBits()
        {
            ChangeMask mask = PropertyChangeMaskHelper.CreateChangeMask(false, false, false, false, false, false,
                false, false, true, false, false, false);

            // LastInactive belongs to the sub-condition bit, so the acknowledgement properties stay unchanged.
            Assert.Equal(ChangeMask.SubCondition, mask);
            Assert.True(mask.IsPropertyChanged("Message"));
            Assert.False(mask.IsPropertyChanged("Comment"));
            Assert.False(mask.IsPropertyChanged("Unknown"));
            Assert.False(PropertyChangeMaskHelper.Compare((IAlarmCondition)null, (IAlarmCondition)null).HasChanges());
        }

        [Fact]
        public void TextFilterMatchesByMaskRegexAndList()
        {
            Assert.True(new TextFilterAction("Pump*", PatternMode.Mask, true).Match("Pump1"));
            Assert.False(new TextFilterAction("Pump*", PatternMode.Mask, true).Match("Valve1"));
            Assert.True(new TextFilterAction("^P.*1$", PatternMode.Regex, true).Match("Pump1"));
            Assert.False(new TextFilterAction("^P.*1$", PatternMode.Regex, true).Match("Pump2"));
            // An invalid expression lets every text pass instead of hiding all.
            Assert.True(new TextFilterAction("(", PatternMode.Regex, true).Match("Valve"));
            Assert.True(new TextFilterAction("A;B", PatternMode.StringsCollection, true).Match("B"));
            Assert.False(new TextFilterAction("A;B", PatternMode.StringsCollection, true).Match("AB"));
            // A switched-off filter passes everything.
            Assert.True(new TextFilterAction("Pump*", PatternMode.Mask, false).Match("Valve1"));
        }

        [Fact]
        public void RegexFiltersLookPastAnEmptyMatchAtTheStart()
        {
            // "a*" first matches the empty text before "b"; the "a" after it counts.
            Assert.True(new ObjectLibrarianPathFilter { Enable = true, Pattern = "a*" }.Match("Lib.ba"));
            Assert.True(new TextFilterAction("a*", PatternMode.Regex, true).Match("ba"));
            Assert.False(new TextFilterAction("a*", PatternMode.Regex, true).Match("bc"));
        }

        [Fact]
        public void SubConditionTextsTypedInTheEditorKeepTheirPlaceholdersAndNames()
        {
            TypeConverter messages = TypeDescriptor.GetConverter(typeof(SubConditionEventMessage));
            // A placeholder at the start of the text is an argument like any other.
            var message = (SubConditionEventMessage)messages.ConvertFrom("{Value} is above {HH}");
            Assert.Equal(new[] { "Value", "HH" }, message.Arguments);
            // Text that starts with a digit but is no dictionary id stays text.
            Assert.Equal("2 pumps, 1 valve", messages.ConvertFrom("2 pumps, 1 valve").ToString());
            TypeConverter descriptions = TypeDescriptor.GetConverter(typeof(SubConditionDescription));
            var description = (SubConditionDescription)descriptions.ConvertFrom("{Value} high");
            Assert.Equal(new[] { "Value" }, description.Arguments);
            Assert.Equal("2 pumps, 1 valve", descriptions.ConvertFrom("2 pumps, 1 valve").ToString());
            // A severity typed as a name shows and compares by that name.
            TypeConverter severities = TypeDescriptor.GetConverter(typeof(SubConditionSeverity));
            Assert.Equal("High", severities.ConvertFrom("High").ToString());
            Assert.False(severities.ConvertFrom("High").Equals(severities.ConvertFrom("Low")));
        }

        [Fact]
        public void AMaskTypedAfterLeavingABadRegexKeepsTheFilterValid()
        {
            UiThread.Run(delegate
            {
                using (var control = new Ralvatix.ObjectModel.SortingFiltering.Design.MaskExpressionSimpleFilterControl
                {
                    PatternInterface = new Ralvatix.ObjectModel.AlarmService.AlarmLog.TextFilterAction("(", PatternMode.Regex, true)
                })
                {
                    Assert.False(control.IsValid);
                    Ralvatix.Tests.Programs.ModalDriver.Field<System.Windows.Forms.RadioButton>(control, "_maskRadioButton").PerformClick();
                    Ralvatix.Tests.Programs.ModalDriver.Field<System.Windows.Forms.TextBox>(control, "_maskTextBox").Text = "Pump*";
                    Assert.True(control.IsValid);
                }
            });
        }
    }
}
