/*
 * Saves and restores the user's interface customization as one XML file: toolbars, toolbar
 * buttons, main menu, hot keys and the bar manager's settings string. Each Save* method appends
 * its own child element under a CustomizeSettings root, and the matching Load* method finds that
 * child by element name, so section order in the file does not matter. Load runs the loaders in a
 * fixed order so bars exist before buttons are added to them by bar Guid. The file path given to
 * Load(string) is kept in the single shared instance and reused by the parameterless Load, Save
 * and Delete. File access in Load, Save and Delete all runs inside a FileSync built from the same
 * name string.
 */
using System;
using System.Windows.Forms;
using System.Xml;
using System.IO;

using TD.SandBar;
using TD.SandDock;
using Ralvatix.Tools;
using Ralvatix.Tools.Logging;
using Ralvatix.Tools.Synchronization;

namespace Ralvatix.InterfaceProvider.Customize
{
    internal class CustomizeXmlReader
    {

        /// <summary>
        /// These element and attribute names make up the on-disk format; renaming one stops files
        /// already written from being read back.
        /// </summary>
        const string _rootNodeName = "CustomizeSettings";

        const string _tbsNodeVisible = "Visible";
        const string _tbsNodeName = "ToolBars";
        const string _tbNodeName = "ToolBar";
        const string _nameAttrName = "Name";
        const string _idAttrName = "Id";

        const string _tbsBtnsNodeName = "ToolBarsButtons";
        const string _btnNodeName = "Button";
        const string _barIdAttrName = "BarId";
        const string _cmdIdAttrName = "CommandId";

        const string _btnStyleAttrName = "Style";

        const string _menuNodeName = "MainMenu";

        const string MenuItemVisible = "Visible";

        /// <summary>
        /// The only instance, because the constructor is private; it holds the remembered file
        /// path.
        /// </summary>
        public static readonly CustomizeXmlReader Instance = new CustomizeXmlReader();

        /// <summary>
        /// Stays empty until Load(string) runs, so until then the parameterless Load, Save and
        /// Delete return without doing anything.
        /// </summary>
        private string _fileName = string.Empty;

        private CustomizeXmlReader(){}

		#region save / load

        public void Load()
		{
			if (string.IsNullOrEmpty(_fileName))
				return;
			this.Load(_fileName);
		}

		public void Save()
		{
			if (string.IsNullOrEmpty(_fileName))
				return;
			Save(_fileName);
		}

		public void Delete()
		{
			if (string.IsNullOrEmpty(_fileName))
				return;

			// Takes the same FileSync name as Load and Save, so deleting the file is coordinated
			// with reading and writing it.
			using(FileSync sync = new FileSync("{FA63EFAF-288C-43e5-BE29-C0125CAC2982}"))
			{
				if(File.Exists(_fileName))
					File.Delete(_fileName);
			}
		}
	    #endregion

		#region Load
        /**
         * Я пытался заставить работать TD.SanBar созранение как они
         * предлагают, но оно не работало. Тогда я написал свою реализацию
         * сохранения, а потом добавились сохранения быстрых команд,
         * положения окон, по этому иногда сюда прорываются отдельные данные.
         */
		public void Load(string fileName)
		{
            // The exception names the fileName parameter.
            if (string.IsNullOrEmpty(fileName))
            {
                throw new ArgumentNullException("fileName");
            }
            // The path is stored before the file is opened, so later parameterless calls use it
            // even if reading then fails.
            _fileName = fileName;

	    	XmlDocument doc = new XmlDocument();

			using(FileSync sync = new FileSync("{FA63EFAF-288C-43e5-BE29-C0125CAC2982}"))
			{
				// OpenOrCreate creates an empty file when the path is missing; parsing that empty
				// file throws XmlException, which is caught below.
				using(FileStream fs = File.Open(fileName, FileMode.OpenOrCreate, FileAccess.ReadWrite))
				{
                    try
                    {
                        // A parse failure only logs a warning; the method then looks for elements,
                        // and when it finds neither SHELLDATASET nor the root it returns without
                        // touching bars or menus.
                        doc.Load(fs);
                    }
                    catch (XmlException xe)
                    {
                        //  Что этого не было, при нормальном раскладе,
                        //  мы должны определить, что, это не то,
                        //  данные надо залить как нать
                        Log.TraceWarning(Shared.Trace, xe);
                    }
                    XmlNodeList shellDataSets = doc.GetElementsByTagName("SHELLDATASET");

                    // A file holding SHELLDATASET elements is in a different format: the stream is
                    // closed so the file can be used again, DataRateCustomize reads the settings,
                    // the file is emptied, and Save writes it out again in this class's format, so
                    // the next Load takes the normal path.
                    if (shellDataSets.Count > 0)
                    {
                        fs.Close();
                        DataRateCustomize.Instance.LoadCustomizeSettings(fileName);
                        File.WriteAllText(fileName, string.Empty);
                        this.Save();
                        BarManager.Instance.Visible = true;
                        return;
                    }
                    // Only the first CustomizeSettings element is used.
                    XmlNodeList nodes = doc.GetElementsByTagName(_rootNodeName);
                    if (nodes.Count == 0)
                        return;

                    BarManager.Instance.Visible = true;
                    // Layout is suspended while every section is rebuilt and resumed once at the
                    // end.
                    BarManager.Instance.SuspendLayout();
                    
					// Toolbars are recreated first, with their saved Guids, because
					// LoadToolBarsBtn adds each button to a bar found by its BarId.
					LoadToolBars(nodes[0]);
					LoadToolBarsBtn(nodes[0]);
					LoadHotKeys(nodes[0]);
					LoadMainMenu(nodes[0]);
                    LoadBarSettings(nodes[0]);

					BarManager.Instance.ResumeLayout();
				}
			}
		}
        #endregion

		#region Save
		/// <summary>
		/// The whole document is built in memory before the FileSync is taken, so the shared name
		/// is held only while the file is written.
		/// </summary>
		public static void Save(string fileName)
		{
	    	XmlDocument doc = new XmlDocument();
			
			XmlElement rootNode = doc.CreateElement(_rootNodeName);
			doc.AppendChild(rootNode);
			
			SaveMainMenu(doc, rootNode);
			SaveToolBars(doc, rootNode);
			SaveToolBarsBtn(doc, rootNode);
			SaveHotKeys(doc, rootNode);
            SaveBarSettings(doc, rootNode);

			using(FileSync sync = new FileSync("{FA63EFAF-288C-43e5-BE29-C0125CAC2982}"))
			{
				// OpenOrCreate does not truncate, so the old contents are cleared first; otherwise
				// a new document shorter than the old one would leave old bytes after the end and
				// the file would no longer parse.
				if(File.Exists(fileName))
					File.WriteAllText(fileName, string.Empty);
			
				using(FileStream fs = File.Open(fileName, FileMode.OpenOrCreate, FileAccess.ReadWrite))
				{
					 doc.Save(fs);
				}
			}

		}
		#endregion
    #region HotKeys
        /// <summary>
        /// Only commands with at least one hotkey are written; each hotkey is stored as its string
        /// form and read back through the HotKeys string constructor.
        /// </summary>
        static void SaveHotKeys(XmlDocument xmlDocument, XmlNode root)
		{
			XmlElement hotKeyRoot = xmlDocument.CreateElement("HotKeys");

			// For example, a command with two hot keys gives one Command element with Name and
			// CommandId attributes and two HotKey child elements.
			foreach(System.Collections.Generic.KeyValuePair<Guid, Command> pair in Shared.Commands)
			{
				Command command = pair.Value;
				
				if(command.HotKeys.Count != 0)
				{
					XmlNode node = xmlDocument.CreateElement("Command");
					XmlAttribute items = xmlDocument.CreateAttribute(_nameAttrName);
					items.Value = command.Text;
					node.Attributes.Append(items);
					
					XmlAttribute itemsId = xmlDocument.CreateAttribute(_cmdIdAttrName);
					itemsId.Value = command.GUID.ToString();
					node.Attributes.Append(itemsId);
					foreach(HotKeys hotKey in command.HotKeys)
					{
						XmlElement hkEelement = xmlDocument.CreateElement("HotKey");
						hkEelement.InnerText = hotKey.ToString();
						node.AppendChild(hkEelement);
					}
					hotKeyRoot.AppendChild(node);
				}
			}
			root.AppendChild(hotKeyRoot);
		}
		
		static void LoadHotKeys(XmlNode root)
		{
		    // Every command's hot keys are cleared first, so the file replaces the current
		    // bindings instead of adding to them; a file without a HotKeys section leaves every
		    // command with none.
		    foreach(System.Collections.Generic.KeyValuePair<Guid, Command> pair in Shared.Commands)
			{
    			pair.Value.HotKeys.Clear();
            }
            
			XmlNode rootHotKeys = null;
			// There is no break here, so if several HotKeys elements exist, the last one wins.
			foreach(XmlNode n in root.ChildNodes)
            {
				if(n.Name == "HotKeys")
				{
					rootHotKeys = n;
				}
			}
			
			if(rootHotKeys == null)
				return;

			foreach(XmlNode n in rootHotKeys.ChildNodes)
			{
				// A missing CommandId attribute or a malformed Guid is logged and that node skipped;
				// unknown commands are skipped.
				Guid id;
				try
				{
					id = new Guid(n.Attributes[_cmdIdAttrName].Value);
				}
				catch(Exception ex)
				{
					Log.TraceWarning(Shared.Trace, ex);
					continue;
				}
				// Only CommandId identifies the command; the saved Name attribute is not read
				// back.
				Command command = Shell.Instance.GetCommand(id);
				
				if(command != null)
				{
				    foreach(XmlNode ch in n.ChildNodes)
				    {
					    command.HotKeys.Add(new HotKeys(ch.InnerText));
					}
				}
			}
		
		}
    #endregion
        static void SaveBarSettings(XmlDocument xmlDocument, XmlNode root)
        {
            XmlNode barSettingsNode = xmlDocument.CreateElement("BarSettings");
            barSettingsNode.InnerText = BarManager.Instance.BarSettings;
            root.AppendChild(barSettingsNode);
        }

        static void LoadBarSettings(XmlNode root)
        {
            // Unlike the other loaders, this one stops at the first BarSettings element.
            string settings = string.Empty;
            foreach (XmlNode n in root.ChildNodes)
            {
                if (n.Name == "BarSettings")
                {
                    settings = n.InnerText;
                    break;
                }
            }
            // A missing or empty BarSettings element leaves the bar manager's current settings
            // unchanged.
            if (!string.IsNullOrEmpty(settings))
            {
                BarManager.Instance.SetSettings(settings);
            }
        }
    #region ToolBars
        static void SaveToolBars(XmlDocument xmlDocument, XmlNode root)
		{
			XmlElement barRoot = xmlDocument.CreateElement(_tbsNodeName);
			
			// Only each bar's Name and Guid are written; its buttons go in the separate
			// ToolBarsButtons section.
			TD.SandBar.ToolBar[] bars = BarManager.Instance.GetToolBars();
			
			foreach(TD.SandBar.ToolBar bar in bars)
			{
				XmlNode node = xmlDocument.CreateElement(_tbNodeName);
				XmlAttribute items = xmlDocument.CreateAttribute(_nameAttrName);
				
				items.Value = bar.Name;
				node.Attributes.Append(items);
				
				XmlAttribute itemsId = xmlDocument.CreateAttribute(_idAttrName);
				itemsId.Value = bar.Guid.ToString();
				node.Attributes.Append(itemsId);
				
				barRoot.AppendChild(node);
			}
			
			root.AppendChild(barRoot);
		}

		static void LoadToolBars(XmlNode root)
		{
			// Every existing bar is removed before the saved ones are created, so bars not in the
			// file are gone after loading.
			BarManager.Instance.RemoveAllBars();

			XmlNode rootBars = null;
			foreach(XmlNode n in root.ChildNodes)
            {
				if(n.Name == _tbsNodeName)
				{
					rootBars = n;
				}
			}
			
			if(rootBars == null)
				return;
			
			foreach(XmlNode n in rootBars.ChildNodes)
			{
				Guid id = new Guid(n.Attributes[_idAttrName].Value);
				string text = n.Attributes[_nameAttrName].Value;

				// Each bar is recreated with its saved Guid, which is the BarId that button
				// entries refer back to.
				BarManager.Instance.CreateToolBar(text, id);
			}
		}
		#endregion
		
		#region ToolBarsBtn
		static void SaveToolBarsBtn(XmlDocument xmlDocument, XmlNode root)
		{
			XmlElement barRoot = xmlDocument.CreateElement(_tbsBtnsNodeName);
			
			TD.SandBar.ToolBar[] bars = BarManager.Instance.GetToolBars();
			
			foreach(TD.SandBar.ToolBar bar in bars)
			{
				// The menu bar is skipped because SaveMainMenu writes it separately.
				if(bar is TD.SandBar.MenuBar)
					continue;
				
				foreach(TD.SandBar.ButtonItemBase barItem in bar.Items)
				{
					XmlNode node = xmlDocument.CreateElement(_btnNodeName);
					XmlAttribute items = xmlDocument.CreateAttribute(_nameAttrName);
					// Items without a Tag are not written.
					if(barItem.Tag == null)
						continue;

					items.Value = (barItem.Tag as Command).Text;
					node.Attributes.Append(items);
					
					XmlAttribute barItems = xmlDocument.CreateAttribute(_barIdAttrName);
					barItems.Value = bar.Guid.ToString();
					node.Attributes.Append(barItems);

					XmlAttribute itemsId = xmlDocument.CreateAttribute(_cmdIdAttrName);
					itemsId.Value = (barItem.Tag as Command).GUID.ToString();
					node.Attributes.Append(itemsId);
					
					XmlAttribute itemsStyle = xmlDocument.CreateAttribute(_btnStyleAttrName);
					// Only two style values are written: Separator when the item begins a group,
					// otherwise ToggleButton. For example, a bar with three items, one untagged
					// and one with BeginGroup set, produces two Button elements, one Separator and
					// one ToggleButton.
					itemsStyle.Value = ToolBarButtonStyle.ToggleButton.ToString();
					
					if(barItem.BeginGroup)
						itemsStyle.Value = ToolBarButtonStyle.Separator.ToString();

					node.Attributes.Append(itemsStyle);

					barRoot.AppendChild(node);
				}
			}
			
			root.AppendChild(barRoot);
		}
		
		static void LoadToolBarsBtn(XmlNode root)
		{
		    // Buttons are removed from every bar before loading, so the file fully decides the
		    // buttons on each bar.
		    BarManager.Instance.BarsSuspendLayout();
			BarManager.Instance.RemoveAllButtonFromAllBars();

			XmlNode rootBtns = null;
			foreach(XmlNode n in root.ChildNodes)
            {
				if(n.Name == _tbsBtnsNodeName)
				{
					rootBtns = n;
				}
			}
			
			if(rootBtns == null)
			{
				// Layout is resumed on this early return too, to keep BarsSuspendLayout and
				// BarsResumeLayout paired.
				BarManager.Instance.BarsResumeLayout();
				return;
			}
			
			foreach(XmlNode n in rootBtns.ChildNodes)
			{
				Guid id;
				ToolBarButtonStyle style;
				Guid cmdId;
				// A malformed button is logged and skipped, so the layout is still resumed.
				try
				{
					id = new Guid(n.Attributes[_barIdAttrName].Value);
				
					// Enum.Parse reads back the name that SaveToolBarsBtn wrote with ToString.
					style = 
						(ToolBarButtonStyle)Enum.Parse(typeof(ToolBarButtonStyle), 
						n.Attributes[_btnStyleAttrName].Value);
				
					cmdId = new Guid(n.Attributes[_cmdIdAttrName].Value);
				}
				catch(Exception ex)
				{
					Log.TraceWarning(Shared.Trace, ex);
					continue;
				}
				
				// Buttons whose command is not among the registered commands are dropped.
				if(Shared.Commands.ContainsKey(cmdId))
				{
					Command c = 
						Shared.Commands.ContainsKey(cmdId)?
						Shared.Commands[cmdId] : null;
					
					if(c != null)
						BarManager.Instance.AddButtonToBar(id, c, 
							style == ToolBarButtonStyle.Separator);
				}
			}
		    BarManager.Instance.BarsResumeLayout();
		}
		#endregion

		#region Menu
		static void SaveMainMenu(XmlDocument xmlDocument, XmlNode root)
		{
			MenuBar menuBar = BarManager.Instance.MainMenu;
			
			XmlElement menuRoot = xmlDocument.CreateElement(_menuNodeName);
			
			foreach(MenuItemBase item in menuBar.Items)
			{
				MenuTag tag = item.Tag as MenuTag;
				
				// Top-level items tagged as context menus are not saved, so only the real main
				// menu headings are stored.
				if(tag != null && tag.NodeType == NodeType.ContextMenu)
					continue;
				
				// Top-level items store only Text and Visible; LoadMainMenu recreates them all as
				// RootMenu nodes.
				XmlNode node = xmlDocument.CreateElement("Item");
				
				XmlAttribute text = xmlDocument.CreateAttribute("Text");
				text.Value = item.Text;
				node.Attributes.Append(text);
				
				XmlAttribute visible = xmlDocument.CreateAttribute("Visible");
				visible.Value = item.Visible.ToString();
				node.Attributes.Append(visible);

				SaveMainMenuR(item, xmlDocument, node);
				
				menuRoot.AppendChild(node);
			}
			
			root.AppendChild(menuRoot);
		}

		static void SaveMainMenuR(MenuItemBase inMenuItem, XmlDocument xmlDocument, XmlNode root)
		{
			if(inMenuItem == null)
				return;
			
			// Recursion stops at items with no children.
			if(inMenuItem.Items.Count == 0)
				return;
			
			foreach(MenuItemBase item in inMenuItem.Items)
			{
				if(item.Tag == null)
					continue;

				NodeType type = (item.Tag as MenuTag).NodeType;
				
				switch(type)
				{
					// A RootMenu tag below the top level writes nothing and its children are not
					// visited.
					case NodeType.RootMenu:
						break;
					// A submenu records its grouping and visibility, then recurses so that its
					// children become nested Item elements.
					case NodeType.SubMenu:
						{
							XmlNode node = xmlDocument.CreateElement("Item");
				
							XmlAttribute text = xmlDocument.CreateAttribute("Text");
							text.Value = item.Text;
							node.Attributes.Append(text);

							XmlAttribute t = xmlDocument.CreateAttribute("Type");
							t.Value = type.ToString();
							node.Attributes.Append(t);

							XmlAttribute beginGroup = xmlDocument.CreateAttribute("BeginGroup");
							beginGroup.Value = item.BeginGroup.ToString();
							node.Attributes.Append(beginGroup);
				
							XmlAttribute visible = xmlDocument.CreateAttribute("Visible");
							visible.Value = item.Visible.ToString();
							node.Attributes.Append(visible);

							SaveMainMenuR(item, xmlDocument, node);
							root.AppendChild(node);
						}
						break;
					// A menu item is a leaf: it stores the Guid of its command and has no child
					// elements.
					case NodeType.MenuItem:
						{
							XmlNode node = xmlDocument.CreateElement("Item");
				
							XmlAttribute text = xmlDocument.CreateAttribute("Text");
							text.Value = item.Text;
							node.Attributes.Append(text);
							
							XmlAttribute t = xmlDocument.CreateAttribute("Type");
							t.Value = type.ToString();
							node.Attributes.Append(t);
	
							XmlAttribute beginGroup = xmlDocument.CreateAttribute("BeginGroup");
							beginGroup.Value = item.BeginGroup.ToString();
							node.Attributes.Append(beginGroup);
							
							XmlAttribute visible = xmlDocument.CreateAttribute("Visible");
							visible.Value = item.Visible.ToString();
							node.Attributes.Append(visible);

							XmlAttribute itemsId = xmlDocument.CreateAttribute(_cmdIdAttrName);
							itemsId.Value = (item.Tag as MenuTag).Command.GUID.ToString();
							node.Attributes.Append(itemsId);
							
							root.AppendChild(node);
						}
						break;
					default:
						break;
				}
			}
		}

		static void LoadMainMenu(XmlNode root)
		{
			MenuBar menuBar = BarManager.Instance.MainMenu;
			// The menu is cleared before the MainMenu element is looked up, so a file without that
			// section leaves the menu empty.
			menuBar.Items.Clear();
			
			XmlNode menuRoot = null;
			foreach(XmlNode n in root.ChildNodes)
            {
				if(n.Name == _menuNodeName)
				{
					menuRoot = n;
				}
			}
			
			if(menuRoot == null)
				return;
			
			foreach(XmlNode n in menuRoot.ChildNodes)
			{
				string text = n.Attributes["Text"].Value;
				// Visible defaults to true when the attribute is absent; Convert.ToBoolean reads
				// the "True" or "False" text written by bool.ToString.
				bool visible = true;
				if(n.Attributes["Visible"] != null)
				{
				    visible = Convert.ToBoolean(n.Attributes["Visible"].Value);
				}
				
				// Each top-level entry is added as a RootMenu with no command, and its children
				// are loaded under it.
				object newMenuItem = BarManager.Instance.AddMenuItem(menuBar, NodeType.RootMenu, text, Guid.Empty);
				
				(newMenuItem as MenuItemBase).Visible = visible;
				
				LoadMainMenuR(n, newMenuItem);
			}
		}
		
		static void LoadMainMenuR(XmlNode root, object ParentItem)
		{
			foreach(XmlNode n in root.ChildNodes)
			{
				string text = n.Attributes["Text"].Value;
				// The Type attribute holds an enum name written by ToString and parsed back here;
				// an unknown name makes Enum.Parse throw.
				NodeType type = (NodeType)Enum.Parse(typeof(NodeType), n.Attributes["Type"].Value);
				Guid cmdId = new Guid();
				
				if(NodeType.MenuItem == type)
				{
					// Only MenuItem entries carry a CommandId; other types pass the default Guid
					// to AddMenuItem.
					cmdId = new Guid(n.Attributes[_cmdIdAttrName].Value);
				}
				
				// Unlike Visible, BeginGroup has no default and must be present.
				bool beginGroup = bool.Parse(n.Attributes["BeginGroup"].Value);
				
				bool visible = true;
				if(n.Attributes["Visible"] != null)
				{
				    visible = Convert.ToBoolean(n.Attributes["Visible"].Value);
				}
				
				object newMenuItem = BarManager.Instance.AddMenuItem(ParentItem, type, text, cmdId);
				
				// When AddMenuItem returns null, the node's whole subtree is skipped.
				if(newMenuItem != null)
				{
					MenuItemBase itemBase = newMenuItem as MenuItemBase;
					if(itemBase != null)
					{
				        itemBase.Visible = visible;
						itemBase.BeginGroup = beginGroup;
					}
					LoadMainMenuR(n, newMenuItem);
				}
			}
		}
		#endregion
	}
}
