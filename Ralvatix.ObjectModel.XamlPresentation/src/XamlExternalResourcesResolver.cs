using System.IO;
using System.IO.Packaging;
using System.Text;
using System.ComponentModel;

using Ralvatix.ObjectModel.ProjectManaging;
using System.Windows.Markup;
using System.Windows;
using System;
using Ralvatix.Tools;
using Ralvatix.Tools.Collections;

namespace Ralvatix.ObjectModel.XamlPresentation
{
    /// <summary>
    /// A read-only package per project item directory, kept in PackageStore under that directory
    /// (made for the first item found in it), so relative references in the XAML resolve to files
    /// loaded through that item's file load service.
    /// </summary>
    internal class XamlExternalResourcesResolver : Package
    {
        #region --- Constructors -------------------

        /// <summary>
        /// Calling OnProjectOpened directly covers a project already open when the class is first
        /// used; a null Project.Instance is ignored there.
        /// </summary>
        static XamlExternalResourcesResolver()
        {
            Project.Opened += OnProjectOpened;
            Project.Closed += OnProjectClosed;

            OnProjectOpened(Project.Instance, EventArgs.Empty);
        }

        private XamlExternalResourcesResolver(IProjectItem item)
            : base(FileAccess.Read)
        {
            m_projectItem = item;
            Uri fileSchemeUri;
            GetSchemeUris(m_projectItem, out fileSchemeUri, out m_packSchemeUri);
        }

        #endregion

        #region --- ParseXaml ----------------------

        /// <summary>
        /// Разбирает Xaml.
        /// </summary>
        /// <param name="item">Файл.</param>
        /// <param name="xaml">Xaml.</param>
        /// <returns>Визуальный компонент для этого Xaml.</returns>
        public static UIElement ParseXaml(IProjectItem item, string xaml)
        {
            Uri fileSchemeUri;
            Uri packSchemeUri;
            GetSchemeUris(item, out fileSchemeUri, out packSchemeUri);

            XamlExternalResourcesResolver resolver = (XamlExternalResourcesResolver)PackageStore.GetPackage(fileSchemeUri);
            return (UIElement)System.Windows.Markup.XamlReader.Load(
                new MemoryStream(Encoding.UTF8.GetBytes(xaml)),
                new ParserContext() { BaseUri = resolver.m_packSchemeUri });
        }

        #endregion

        #region --- Overrided ----------------------

        protected override PackagePart CreatePartCore(
            Uri partUri,
            string contentType,
            CompressionOption compressionOption)
        {
            throw new NotSupportedException();
        }

        protected override PackagePart GetPartCore(Uri partUri)
        {
            // The service comes from the item this package was built for, which is the first item
            // found in the directory.
            IFileLoadService fileLoadService =
                (IFileLoadService)((IServiceProvider)m_projectItem).GetService(typeof(IFileLoadService));

            string packagePartUriString = partUri.ToString();
            // A part URI such as "/img/logo.jpg" loses its leading slash, so the file load service
            // is asked for "img/logo.jpg".
            if (packagePartUriString.StartsWith("/")) packagePartUriString = packagePartUriString.Substring(1);

            // No caching: every request loads the file again.
            byte[] fileContent = fileLoadService.LoadFile(packagePartUriString);

            // For "img/logo.jpg" the extension ".jpg" gives "image/jpg"; an unknown extension
            // gives an empty content type.
            string contentType = GetContentType(Path.GetExtension(packagePartUriString));
            return new XamlPackagePart(this, partUri, fileContent, contentType);
        }

        protected override void DeletePartCore(Uri partUri)
        {
            throw new NotSupportedException();
        }

        protected override System.IO.Packaging.PackagePart[] GetPartsCore()
        {
            throw new NotSupportedException();
        }

        protected override void FlushCore()
        {
            throw new NotSupportedException();
        }

        #endregion

        #region --- Project specific methods -------

        /// <summary>
        /// Subscribes to item changes first, then creates one package per directory; for items
        /// C:\p\a.xaml and C:\p\b.xaml, a single package is made, built for a.xaml.
        /// </summary>
        private static void OnProjectOpened(object sender, EventArgs e)
        {
            Project project = (Project)sender;
            // A null sender is ignored.
            if (project == null) return;

            project.ProjectItemsChanged += OnProjectItemsChanged;
            foreach (IProjectItem item in project.ProjectItems)
            {
                Uri fileSchemeUri;
                Uri packSchemeUri;
                GetSchemeUris(item, out fileSchemeUri, out packSchemeUri);

                // One resolver per directory: items that share it share the first item's resolver.
                if (PackageStore.GetPackage(fileSchemeUri) == null)
                    PackageStore.AddPackage(fileSchemeUri, new XamlExternalResourcesResolver(item));
            }
        }

        /// <summary>
        /// Mirrors OnProjectOpened: unsubscribes, then removes and disposes each directory's
        /// package; later items of an already cleared directory find nothing and are skipped.
        /// </summary>
        private static void OnProjectClosed(object sender, EventArgs e)
        {
            Project project = (Project)sender;
            project.ProjectItemsChanged -= OnProjectItemsChanged;

            foreach (IProjectItem item in project.ProjectItems)
            {
                Uri fileSchemeUri;
                Uri packSchemeUri;
                GetSchemeUris(item, out fileSchemeUri, out packSchemeUri);

                Package package = PackageStore.GetPackage(fileSchemeUri);
                if (package != null)
                {
                    // The package leaves the store before it is disposed, so later lookups no
                    // longer return it.
                    PackageStore.RemovePackage(fileSchemeUri);
                    ((IDisposable)package).Dispose();
                }
            }
        }

        private static void OnProjectItemsChanged(object sender, CollectionChangeEventArgs e)
        {
            IProjectItem item = (IProjectItem)e.Element;

            Uri fileSchemeUri;
            Uri packSchemeUri;
            GetSchemeUris(item, out fileSchemeUri, out packSchemeUri);

            switch (e.Action)
            {
                // A package is created only for a directory that has none yet, as in
                // OnProjectOpened.
                case CollectionChangeAction.Add:
                    if (PackageStore.GetPackage(fileSchemeUri) == null)
                        PackageStore.AddPackage(fileSchemeUri, new XamlExternalResourcesResolver(item));
                    break;

                // Actions other than Add and Remove leave the store unchanged.
                case CollectionChangeAction.Remove:
                    Package package = PackageStore.GetPackage(fileSchemeUri);
                    if (package != null)
                    {
                        PackageStore.RemovePackage(fileSchemeUri);
                        ((IDisposable)package).Dispose();
                    }
                    break;
            }
        }

        #endregion

        #region --- GetContentType -----------------

        /// <summary>
        /// The switch is case-sensitive: only the lower-case extensions listed, with their leading
        /// dot, are matched, so ".JPG" or an empty extension yields string.Empty.
        /// </summary>
        private static string GetContentType(string extension)
        {
            string result = string.Empty;

            switch (extension)
            {
                case ".dll":
                    result = "application/octet-stream";
                    break;
                case ".txt":
                    result = "text/plain";
                    break;
                case ".xaml":
                    result = "application/xaml+xml";
                    break;
                case ".baml":
                    result = "application/baml+xml";
                    break;
                case ".jpg":
                case ".jpeg":
                    result = "image/jpg";
                    break;
                case ".ico":
                    result = "image/x-icon";
                    break;
                case ".xps":
                    result = "application/vnd.ms-package.xps-fixeddocument+xml";
                    break;
                case ".htm":
                case ".html":
                    result = "text/html";
                    break;
                case ".xbap":
                    result = "application/x-ms-xbap";
                    break;
                default:
                    break;
            }

            return result;
        }

        #endregion

        #region --- GetSchemeUris -------------------

        private static void GetSchemeUris(IProjectItem item, out Uri fileSchemeUri, out Uri packSchemeUri)
        {
            string itemFileName = item.FileName;
            if (PathMacroses.IsMustProcessPathMacroses(itemFileName))
            {
                itemFileName = PathMacroses.ProcessPathMacroses(itemFileName);
            }
            string itemDirectory = Path.GetDirectoryName(itemFileName);

            packSchemeUri = new Uri("pack://" + itemDirectory);
            fileSchemeUri = new Uri("file://" + itemDirectory);
        }

        #endregion

        #region --- XamlPackagePart ----------------

        /// <summary>
        /// Holds the bytes and content type of one file fetched by GetPartCore.
        /// </summary>
        private class XamlPackagePart : PackagePart
        {
            #region --- Construction -------------------

            public XamlPackagePart(
                Package package,
                Uri partUri,
                byte[] fileContent,
                string contentType)
                : base(package, partUri)
            {
                m_fileContent = fileContent;
                m_contentType = contentType;
            }

            #endregion

            #region --- Overrided ----------------------

            protected override Stream GetStreamCore(FileMode mode, FileAccess access)
            {
                // Mode and access are ignored; each call wraps the same byte array in a new
                // MemoryStream, so separate readers never share a position.
                return new MemoryStream(m_fileContent);
            }

            protected override string GetContentTypeCore()
            {
                return m_contentType;
            }

            #endregion

            #region --- Data ---------------------------

            private readonly byte[] m_fileContent;
            private readonly string m_contentType;

            #endregion
        }

        #endregion

        #region --- Data ---------------------------

        private readonly IProjectItem m_projectItem;      // Файл.
        /// <summary>
        /// Base URI handed to the XAML parser for every item in this package's directory.
        /// </summary>
        private readonly Uri m_packSchemeUri;             // Целевой URI "для сборки".

        #endregion
    }
}
