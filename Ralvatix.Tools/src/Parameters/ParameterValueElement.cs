namespace Ralvatix.Tools.Parameters
{
    /// <summary>
    /// One available value of a listed parameter: the value and the label shown for it.
    /// </summary>
    public class ParameterValueElement
    {
        public ParameterValueElement(object value, string label)
        {
            Value = value;
            Label = label;
        }

        public object Value { get; private set; }

        public string Label { get; private set; }

        public override string ToString()
        {
            return Label;
        }
    }
}
