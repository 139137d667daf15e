/*
 * Wires the connector feature into the host at startup: Initialize registers view controllers,
 * discovers connector plugins, then registers load factories and the tag-source license counter.
 * Plugin discovery scans the folder that holds this assembly for files ending in .Plugin.dll. It
 * reads their ConnectorPluginAttribute entries and creates one IConnectorFactory per entry. Each
 * factory is kept in a static list, given an icon index keyed by its Id, and offered to users
 * through a NewConnectorWizard. ConnectorViewController later reads the icon index back through
 * QueryIconIndex.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using Ralvatix.ObjectModel.ConnectorBase.TagManaging;
using Ralvatix.ObjectModel.ConnectorBase.ViewControllers;
using Ralvatix.ObjectModel.ConnectorBase.Wizards;
using Ralvatix.ObjectModel.ProjectManaging;
using Ralvatix.ObjectModel.ViewControllers;
using Ralvatix.ObjectModel.Wizards;
using Ralvatix.Tools;
using Ralvatix.Tools.CustomSerialize;
using Ralvatix.Tools.HostFramework;
using Ralvatix.Tools.Security;
using Ralvatix.Tools.ViewControllers;

namespace Ralvatix.ObjectModel.ConnectorBase
{
    [Initializer]
    public sealed class AssemblyInitializer : IInitializable
    {
        /// <summary>
        /// Looks up the icon index stored by Register; an Id that was never registered makes the
        /// dictionary indexer throw KeyNotFoundException.
        /// </summary>
        internal static Int32 QueryIconIndex(Guid factoryId)
        {
            return factoryToIconIndex[factoryId];
        }
        public void Initialize()
        {
            RegisterViewControllers();
            LoadConnectors();
            RegisterSerializationFactories();
            RegisterTagsSources();
        }
        #region Implementation
        private static void RegisterViewControllers()
        {
            ViewController.RegisterPrototype(typeof(ConnectorObject),
                new ConnectorViewController());
            ViewController.RegisterPrototype(typeof(SystemTagDescriptor),
                new SystemTagDescriptorViewController());
            ViewController.RegisterPrototype(typeof(ConnectorTagDescriptor),
                new ConnectorTagDescriptorViewController());
        }
        private static void LoadConnectors()
        {
            String rootLocation = Path.GetDirectoryName(typeof(AssemblyInitializer).Assembly.Location);
            List<KeyValuePair<ConnectorPluginAttribute, Assembly>> attributedAssemblies =
                new List<KeyValuePair<ConnectorPluginAttribute, Assembly>>();
            // Only the directory of this assembly is searched, not subfolders, and every matching
            // file is loaded even if it carries no plugin attribute.
            foreach (String fileName in Directory.GetFiles(rootLocation, "*.Plugin.dll"))
            {
                Assembly assembly = Assembly.LoadFrom(fileName);
                Object[] attributes = assembly.GetCustomAttributes(typeof(ConnectorPluginAttribute), false);

                if (attributes != null)
                {
                    // The attribute allows multiples, so one assembly can yield several factories.
                    foreach (Object attribute in attributes)
                    {
                        ConnectorPluginAttribute connectorPluginAttribute = attribute as ConnectorPluginAttribute;

                        if (connectorPluginAttribute != null)
                        {
                            attributedAssemblies.Add(
                                new KeyValuePair<ConnectorPluginAttribute, Assembly>(
                                    connectorPluginAttribute,
                                    assembly));
                        }
                    }
                }
            }
            // Factories are created only after every plugin file has been loaded, in file order
            // and then attribute order.
            foreach (KeyValuePair<ConnectorPluginAttribute, Assembly> pair in attributedAssemblies)
            {
                // FactoryType is a type name resolved inside the assembly that carried the
                // attribute.
                Register((IConnectorFactory)pair.Value.CreateInstance(pair.Key.FactoryType));
            }
        }

        static readonly List<IConnectorFactory> Factories = new List<IConnectorFactory>();
        static readonly Dictionary<Guid, Int32> factoryToIconIndex = new Dictionary<Guid, Int32>();

        private static void Register(IConnectorFactory factory)
        {
            Factories.Add(factory);

            // The indexer overwrites, so two factories with the same Id keep only the later icon
            // index, while both stay in Factories.
            factoryToIconIndex[factory.Id] = ConnectorViewController.RegisterIcon(factory);

            WizardBase.Register("NewTaggedObjectWizard",
                new NewConnectorWizard(factory));
        }
        private static void RegisterSerializationFactories()
        {
            ObjectFactory.Register(typeof(ConnectorObject),
                 new ObjectFactory.CreateDelegate(ConnectorObject.Load));
            ObjectFactory.Register(typeof(SystemTagDescriptor),
                new ObjectFactory.CreateDelegate(SystemTagDescriptor.Load));
            ObjectFactory.Register(typeof(ConnectorTagDescriptor),
                 new ObjectFactory.CreateDelegate(ConnectorTagDescriptor.Load));
        }

        private static void RegisterTagsSources()
        {
            TagsSourceRegistrator.RegisterSource(typeof(ConnectorObject), new ConnectorTagsLicense());
        }
        #endregion
    }
}
