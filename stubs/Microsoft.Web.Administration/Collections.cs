// Stand-in for the element collections of IIS 7+'s Microsoft.Web.Administration: sites by position or
// name, bindings and virtual directories by position, applications by position or path.
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Microsoft.Web.Administration
{
    public class ConfigurationElementCollectionBase<T> : IEnumerable<T>
    {
        private readonly List<T> items;

        internal ConfigurationElementCollectionBase(IEnumerable<T> items)
        {
            this.items = items.ToList();
        }

        public T this[int index]
        {
            get { return this.items[index]; }
        }

        public IEnumerator<T> GetEnumerator()
        {
            return this.items.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return this.GetEnumerator();
        }
    }

    public sealed class SiteCollection : ConfigurationElementCollectionBase<Site>
    {
        internal SiteCollection(IEnumerable<Site> sites) : base(sites)
        {
        }

        // null when no site has that name.
        public Site this[string name]
        {
            get { return this.FirstOrDefault(site => site.Name == name); }
        }
    }

    public sealed class BindingCollection : ConfigurationElementCollectionBase<Binding>
    {
        internal BindingCollection(IEnumerable<Binding> bindings) : base(bindings)
        {
        }
    }

    public sealed class ApplicationCollection : ConfigurationElementCollectionBase<Application>
    {
        internal ApplicationCollection(IEnumerable<Application> applications) : base(applications)
        {
        }

        // null when no application has that path.
        public Application this[string path]
        {
            get { return this.FirstOrDefault(application => application.Path == path); }
        }
    }

    public sealed class VirtualDirectoryCollection : ConfigurationElementCollectionBase<VirtualDirectory>
    {
        internal VirtualDirectoryCollection(IEnumerable<VirtualDirectory> directories) : base(directories)
        {
        }
    }
}
