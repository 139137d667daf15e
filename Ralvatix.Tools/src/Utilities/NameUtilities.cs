using System.Linq;
using Ralvatix.Tools.TreeWalking;

namespace Ralvatix.Tools.Utilities
{
    /// <summary>
    /// Names of objects.
    /// </summary>
    public static class NameUtilities
    {
        /// <summary>
        /// Full name of a named object; of an unnamed one in a tree (a script module), that of the nearest named object above it
        /// (the module's client); otherwise its text; empty for null.
        /// </summary>
        public static string GetFullName(object item)
        {
            INamed named = item as INamed;
            IVisitable visitable = item as IVisitable;
            if (named == null && visitable != null)
            {
                SimpleTreeWalkerVisitor owners = new SimpleTreeWalkerVisitor(VisitorWalkDirection.ToParent);
                visitable.AcceptVisitor(owners);
                named = owners.TreeElements.OfType<INamed>().FirstOrDefault();
            }
            if (named != null)
                return named.FullName;
            return item == null ? string.Empty : item.ToString();
        }
    }
}
