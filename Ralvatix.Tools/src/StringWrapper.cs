namespace Ralvatix.Tools
{
    /// <summary>
    /// Holds one string as a row object, so that a grid can bind to and edit a list of strings.
    /// </summary>
    public class StringWrapper
    {
        public StringWrapper()
        {
        }

        public StringWrapper(string wrappedString)
        {
            WrappedString = wrappedString;
        }

        public string WrappedString { get; set; }
    }
}
