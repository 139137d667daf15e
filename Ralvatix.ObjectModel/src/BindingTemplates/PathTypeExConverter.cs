namespace Ralvatix.ObjectModel.BindingTemplates
{
    using Ralvatix.ObjectModel.ReBindingTemplates;
    using Ralvatix.Tools.Binding;

    public static class PathTypeExConverter
    {
        public static PathType ConvertToPathType(PathTypeEx pathType)
        {
            // Only Absolute maps one-to-one; every other value, including ones added later,
            // becomes Relative.
            switch (pathType)
            {
                case PathTypeEx.Absolute:
                    return PathType.Absolute;
                default:
                    return PathType.Relative;

            }
        }
    }
}
