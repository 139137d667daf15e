/*
 * A process-wide registry of configuration items keyed by type, each built lazily by a registered
 * factory. ResetChanges discards unsaved edits by rebuilding any dirty item. ShowDialog builds one
 * property sheet per enabled item and raises ConfigurationChanging before the dialog opens, then
 * ConfigurationChanged or ConfigurationChangeCanceled depending on the result. An item marked with
 * GlobalConfigurationMakerAttribute is enabled only if one of its group names was registered as a
 * marker; unmarked items are always shown.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using Ralvatix.Tools.Resources;
using Ralvatix.Tools.UIBlocks.HierarchicalPropertySheets;

namespace Ralvatix.Tools.HostFramework
{
    public static class GlobalConfiguration
    {
        /// <summary>
        /// A struct, so every change to Item must be written back into s_items, as GetItem and
        /// ResetChanges do.
        /// </summary>
        private struct Entry
        {
            public IConfigurationItem Item;
            public readonly CreateAction<IConfigurationItem> CreateAction;

            public Entry(IConfigurationItem item, CreateAction<IConfigurationItem> createAction)
            {
                Item = item;
                CreateAction = createAction;
            }
        }

        private static readonly object s_sync;
        private static readonly IDictionary<Type, Entry> s_items;
        private static readonly List<string> s_groups;

        static GlobalConfiguration()
        {
            s_sync = new object();
            s_items = new Dictionary<Type, Entry>();
            s_groups = new List<string>();
        }

        public static event EventHandler ConfigurationChanging;
        public static event EventHandler ConfigurationChanged;
        public static event EventHandler ConfigurationChangeCanceled;

        /// <summary>
        /// Returns null for an unregistered type. On first request the factory runs and its result
        /// is stored, so later calls return the same instance.
        /// </summary>
        public static IConfigurationItem GetItem(Type itemType)
        {
            lock (s_sync)
            {
                Entry entry;
                if (!s_items.TryGetValue(itemType, out entry))
                {
                    return null;
                }

                if (entry.Item == null)
                {
                    entry.Item = entry.CreateAction();
                    s_items[itemType] = entry;
                }

                return entry.Item;
            }
        }

        public static void ResetChanges()
        {
            lock (s_sync)
            {
                // Iterates over a copy of the keys because writing s_items entries while
                // enumerating Keys directly would invalidate the enumeration. Items not yet
                // created or not dirty are left as they are.
                foreach (Type itemType in new List<Type>(s_items.Keys))
                {
                    Entry entry;
                    if (!s_items.TryGetValue(itemType, out entry) || entry.Item == null || !entry.Item.IsDirty)
                    {
                        continue;
                    }
                    entry.Item = entry.CreateAction();
                    s_items[itemType] = entry;
                }
            }
        }

        public static void ShowDialog()
        {
            // Snapshot of the keys, taken under the lock. Each GetItem call below locks on its
            // own.
            Type[] itemTypes;
            lock (s_sync)
            {
                itemTypes = new Type[s_items.Count];
                s_items.Keys.CopyTo(itemTypes, 0);
            }

            ImageList imageList = new ImageList();
            imageList.ColorDepth = ColorDepth.Depth24Bit;
            imageList.ImageSize = new Size(16, 16);
            imageList.Images.Add(LR.GetIcon("Folder.ico"));

            using (PropertySheetsDialog dialog = new PropertySheetsDialog())
            {
                dialog.Text = Strings.GlobalOptionsDialog;

                // Index 0 holds the folder icon, so item icons start at 1 and each sheet's index
                // matches its added icon.
                int imageIndex = 1;
                foreach (Type itemType in itemTypes)
                {
                    // Items not yet created are built here through their factories.
                    IConfigurationItem configurationItem = GetItem(itemType);

                    if (IsEnabled(configurationItem))
                    {
                        imageList.Images.Add(configurationItem.Icon);
                        Control control = configurationItem.CreateEditor();
                        control.Dock = DockStyle.Fill;
                        dialog.PropertySheetContainerControl.PropertySheets.Add(control, configurationItem.FullName,
                            imageIndex++);
                    }
                }
                dialog.PropertySheetContainerControl.PropertySheetTree.ImageList = imageList;

                EventHandler handler = ConfigurationChanging;
                if (handler != null)
                {
                    handler(null, EventArgs.Empty);
                }

                if (dialog.ShowDialog() == DialogResult.OK)
                {
                    handler = ConfigurationChanged;
                    if (handler != null)
                    {
                        handler(null, EventArgs.Empty);
                    }
                }
                else
                {
                    handler = ConfigurationChangeCanceled;
                    if (handler != null)
                    {
                        handler(null, EventArgs.Empty);
                    }
                }
            }
            imageList.Dispose();
        }

        /// <summary>
        /// Registering the same type again replaces its entry and drops any instance already
        /// created.
        /// </summary>
        public static void RegisterItem(Type itemType, CreateAction<IConfigurationItem> action)
        {
            lock (s_sync)
            {
                s_items[itemType] = new Entry(null, action);
            }
        }

        public static void RegisterGroupMarker(string marker)
        {
            s_groups.Add(marker);
        }

        public static bool IsMarkerExist(string marker)
        {
            return s_groups.Contains(marker);
        }

        /// <summary>
        /// With several attributes or markers, one matching group name is enough to enable the
        /// item.
        /// </summary>
        private static bool IsEnabled(IConfigurationItem item)
        {
            object[] attributes = item.GetType().GetCustomAttributes(typeof(GlobalConfigurationMakerAttribute), true);

            if (attributes != null && attributes.Length > 0)
            {
                foreach (GlobalConfigurationMakerAttribute attribute in attributes)
                {
                    foreach (string key in s_groups)
                    {
                        if (attribute.GroupName.Equals(key))
                        {
                            return true;
                        }
                    }
                }
                return false;
            }

            return true;
        }

    }
}
