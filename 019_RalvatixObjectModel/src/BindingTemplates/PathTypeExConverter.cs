namespace Ralvatix.ObjectModel.BindingTemplates
{
    using Ralvatix.ObjectModel.ReBindingTemplates;
    using Ralvatix.Tools.Binding;

    public static class PathTypeExConverter
    {
        public static PathType ConvertToPathType(PathTypeEx pathType)
        {
            // Only Property maps one-to-one; every other value, including ones added later,
            // becomes MethodOrIndexer.
            switch (pathType)
            {
                case PathTypeEx.Property:
                    return PathType.Property;
                default:
                    return PathType.MethodOrIndexer;

            }
        }
    }
}
