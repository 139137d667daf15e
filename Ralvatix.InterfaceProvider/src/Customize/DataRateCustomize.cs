/*
 * Keeps the shell's user customizations (hotkeys, user toolbars, toolbar buttons, the main menu
 * tree and one bar settings string) as tables of a single DataSet stored in an XML file, and
 * applies them to BarManager and the commands in Shared.Commands. LoadCustomizeSettings records
 * the file path and calls ReadXML. ReadXML rebuilds the DataSet from the file, falls back to empty
 * tables and writes them out when reading fails, and creates any table the file lacks. It then
 * runs the Load methods in a fixed order. The Create methods define each table's columns, while
 * the Load methods walk the rows, log and skip bad ones, and push the results into BarManager or
 * Command objects.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;
using Ralvatix.Tools;
using Ralvatix.Tools.Logging;
using TD.SandBar;

namespace Ralvatix.InterfaceProvider.Customize
{
    /// <summary>
    /// Used through the single Instance; every table and the menu cursor are instance fields, so
    /// each ReadXML call replaces whatever the previous one loaded.
    /// </summary>
    internal class DataRateCustomize
    {
        /// <summary>
        /// DataSet name, which WriteXml uses as the root element of the saved file; ReadXML reuses
        /// it when it builds a new set.
        /// </summary>
        private const string _dataSetName = "SHELLDATASET";

        public static readonly DataRateCustomize Instance = new DataRateCustomize();
        /// <summary>
        /// Row cursor into MAINMENU shared by LoadMAINMENU_X, LoadMAINMENURecur_X and
        /// SkipMAINMENUChildren_X; each of them advances or rewinds this one field, so the
        /// recursive menu walk works only because all levels move the same cursor.
        /// </summary>
        private int _index;
        /// <summary>
        /// Empty until LoadCustomizeSettings sets it; while it is empty SaveXML writes nothing.
        /// </summary>
        private string _customizeFileName = String.Empty;
        private DataSet ShellDataSet;
        /// <summary>
        /// After ReadXML each table field refers to a table that is inside ShellDataSet, and the
        /// Load methods read rows only through these fields.
        /// </summary>
        private DataTable _tabHOTKEYS;
        private DataTable _tabUSERTOOLBARS;
        private DataTable _tabTOOLBARSBTN;
        private DataTable _tabMAINMENU;
        private DataTable _tabBarSettings;
       
        
        /// <summary>
        /// This set only exists until the first ReadXML, which disposes it and builds a new one
        /// with the same name and invariant culture.
        /// </summary>
        private DataRateCustomize()
        {
            ShellDataSet = new DataSet(_dataSetName);
            ShellDataSet.Locale = CultureInfo.InvariantCulture;
        }

        public void LoadCustomizeSettings(String fileName)
        {
            // The path is kept so later SaveXML calls write back to the same file that was read.
            _customizeFileName = fileName;
            ReadXML();
        }

        /// <summary>
        /// Создать таблицу с клавиатурными сочетаниями.
        /// </summary>
        private void CreateHOTKEYS()
        {
            // The old table is emptied and detached from the set before a new one is made, because
            // a DataSet refuses a second table with the same name.
            if (_tabHOTKEYS != null)
            {
                _tabHOTKEYS.Rows.Clear();
                _tabHOTKEYS.Columns.Clear();
                if (ShellDataSet.Tables.Contains("HOTKEYS"))
                {
                    ShellDataSet.Tables.Remove(_tabHOTKEYS);
                }
            }
            _tabHOTKEYS = new DataTable("HOTKEYS");
            _tabHOTKEYS.Locale = CultureInfo.InvariantCulture;
            // These typed columns apply only to a freshly created table; WriteXml writes no schema
            // here, so after a save and reload every column is inferred as string, which is why
            // the Load methods cast cells to string and parse them.
            DataColumn colGROUPGUID = new DataColumn("GROUPGUID", Type.GetType("System.Guid"));
            _tabHOTKEYS.Columns.Add(colGROUPGUID);
            DataColumn colCOMMANDGUID = new DataColumn("COMMANDGUID", Type.GetType("System.Guid"));
            _tabHOTKEYS.Columns.Add(colCOMMANDGUID);
            DataColumn colHOTKEY = new DataColumn("HOTKEY", typeof(String));
            _tabHOTKEYS.Columns.Add(colHOTKEY);
            ShellDataSet.Tables.Add(_tabHOTKEYS);
        }

        /// <summary>
        /// Создать таблицу с пользовательскими панелями.
        /// </summary>
        private void CreateUSERTOOLBARS()
        {
            if (_tabUSERTOOLBARS != null)
            {
                _tabUSERTOOLBARS.Rows.Clear();
                _tabUSERTOOLBARS.Columns.Clear();
                if (ShellDataSet.Tables.Contains("USERTOOLBARS"))
                {
                    ShellDataSet.Tables.Remove(_tabUSERTOOLBARS);
                }
            }
            _tabUSERTOOLBARS = new DataTable("USERTOOLBARS");
            _tabUSERTOOLBARS.Locale = CultureInfo.InvariantCulture;
            DataColumn colTOOLBARGUID = new DataColumn("TOOLBARGUID", Type.GetType("System.Guid"));
            _tabUSERTOOLBARS.Columns.Add(colTOOLBARGUID);
            DataColumn colNAME = new DataColumn("NAME", Type.GetType("System.String"));
            _tabUSERTOOLBARS.Columns.Add(colNAME);
            ShellDataSet.Tables.Add(_tabUSERTOOLBARS);
        }

        /// <summary>
        /// Создать таблицу с настройками панелей.
        /// </summary>
        private void CreateTabSettings()
        {
            if (_tabBarSettings != null)
            {
                _tabBarSettings.Rows.Clear();
                _tabBarSettings.Columns.Clear();
                if (ShellDataSet.Tables.Contains("BARSETTINGS"))
                {
                    ShellDataSet.Tables.Remove(_tabBarSettings);
                }
            }
            _tabBarSettings = new DataTable("BARSETTINGS");
            _tabBarSettings.Locale = CultureInfo.InvariantCulture;
            DataColumn colSETTINGSVALUE = new DataColumn("SETTINGSVALUE", Type.GetType("System.String"));
            _tabBarSettings.Columns.Add(colSETTINGSVALUE);
            ShellDataSet.Tables.Add(_tabBarSettings);
        }

        /// <summary>
        /// Создать таблицу с кнопками панелей.
        /// </summary>
        private void CreateTOOLBARSBTN()
        {
            if (_tabTOOLBARSBTN != null)
            {
                _tabTOOLBARSBTN.Rows.Clear();
                _tabTOOLBARSBTN.Columns.Clear();
                if (ShellDataSet.Tables.Contains("TOOLBARSBTN"))
                {
                    ShellDataSet.Tables.Remove(_tabTOOLBARSBTN);
                }
            }
            _tabTOOLBARSBTN = new DataTable("TOOLBARSBTN");
            _tabTOOLBARSBTN.Locale = CultureInfo.InvariantCulture;
            DataColumn colTOOLBARGUID = new DataColumn("TOOLBARGUID", Type.GetType("System.Guid"));
            _tabTOOLBARSBTN.Columns.Add(colTOOLBARGUID);
            // LoadTOOLBARSBTN uses GROUPGUID only for a length check; the button's command comes
            // from COMMANDID.
            DataColumn colBTNTYPE = new DataColumn("GROUPGUID", Type.GetType("System.Guid"));
            _tabTOOLBARSBTN.Columns.Add(colBTNTYPE);
            DataColumn COMMANDID = new DataColumn("COMMANDID", Type.GetType("System.Guid"));
            _tabTOOLBARSBTN.Columns.Add(COMMANDID);
            DataColumn colBTNSTYLE = new DataColumn("BTNSTYLE", Type.GetType("System.String"));
            _tabTOOLBARSBTN.Columns.Add(colBTNSTYLE);
            ShellDataSet.Tables.Add(_tabTOOLBARSBTN);
        }

        /// <summary>
        /// Создать таблицу с иерархией главного меню.
        /// </summary>
        private void CreateMAINMENU()
        {
            if (_tabMAINMENU != null)
            {
                _tabMAINMENU.Rows.Clear();
                _tabMAINMENU.Columns.Clear();
                if (ShellDataSet.Tables.Contains("MAINMENU"))
                {
                    ShellDataSet.Tables.Remove(_tabMAINMENU);
                }
            }
            _tabMAINMENU = new DataTable("MAINMENU");
            _tabMAINMENU.Locale = CultureInfo.InvariantCulture;
            // Rows hold the menu tree flattened depth-first: each item is followed at once by all
            // of its descendants, and PARENTINDEX holds the INDEX of the parent row.
            // LoadMAINMENURecur_X and SkipMAINMENUChildren_X depend on that order.
            DataColumn colIndex = new DataColumn("INDEX", Type.GetType("System.Int32"));
            _tabMAINMENU.Columns.Add(colIndex);
            DataColumn colParentIndex = new DataColumn("PARENTINDEX", Type.GetType("System.Int32"));
            _tabMAINMENU.Columns.Add(colParentIndex);
            DataColumn colType = new DataColumn("TYPE", Type.GetType("System.Int32"));
            _tabMAINMENU.Columns.Add(colType);
            DataColumn colText = new DataColumn("TEXT", Type.GetType("System.String"));
            _tabMAINMENU.Columns.Add(colText);
            DataColumn colGROUPGUID = new DataColumn("GROUPGUID", Type.GetType("System.Guid"));
            _tabMAINMENU.Columns.Add(colGROUPGUID);
            DataColumn colCOMMANDID = new DataColumn("COMMANDID", Type.GetType("System.Guid"));
            _tabMAINMENU.Columns.Add(colCOMMANDID);
            DataColumn colBEGINGROUP = new DataColumn("BEGINGROUP", Type.GetType("System.Boolean"));
            _tabMAINMENU.Columns.Add(colBEGINGROUP);
            ShellDataSet.Tables.Add(_tabMAINMENU);
        }

        /// <summary>
        /// Загрузить элементы главного меню из таблицы памяти.
        /// </summary>
        private void LoadMAINMENU_X()
        {
            MenuBar MainMenu = (MenuBar)BarManager.Instance.MainMenu;
            // Existing items are removed so that after loading the menu holds only what the table
            // describes.
            MainMenu.Items.Clear();
            object menu;
            // Each row this loop lands on becomes a top-level item with no PARENTINDEX check; rows
            // consumed by the recursion or by skipping advance _index, so the loop's increment
            // steps past them to the next top-level row.
            for (_index = 0; _index < _tabMAINMENU.Rows.Count; _index++)
            {
                try
                {
                    int _INDEX = Int32.Parse((string)(_tabMAINMENU.Rows[_index]["INDEX"]), NumberFormatInfo.InvariantInfo);
                    NodeType nType = (NodeType)Enum.Parse(typeof(NodeType), (string)(_tabMAINMENU.Rows[_index]["TYPE"]));
                    String nText = (String)_tabMAINMENU.Rows[_index]["TEXT"];
                    Guid nCommandID = Guid.Empty;
                    // A COMMANDID of "0" means no command and leaves Guid.Empty; any other text
                    // must parse as a Guid, otherwise the row is logged and the loop moves on.
                    if ((string)(_tabMAINMENU.Rows[_index]["COMMANDID"]) != "0")
                    {
                        nCommandID = new Guid((string)(_tabMAINMENU.Rows[_index]["COMMANDID"]));
                    }
                    menu = BarManager.Instance.AddMenuItem(MainMenu, nType, nText, nCommandID);
                    // A null result means no item was created; its descendants are then consumed
                    // without being added, so the loop does not treat them as top-level items.
                    if (menu != null)
                    {
                        LoadMAINMENURecur_X(_INDEX, menu);
                    }
                    else
                    {
                        SkipMAINMENUChildren_X(_INDEX);
                    }
                }
                catch (Exception  ex)
                {
                    Log.TraceWarning(Shared.Trace, ex);
                }
            }
        }

        /// <summary>
        /// Ф-ция загружает элементы главного меню из таблицы памяти.
        /// Рекурсивная функция, просматривает подэлементы.
        /// </summary>
        /// <param name="parentINDEX"></param>
        /// <param name="Parent"></param>
        private void LoadMAINMENURecur_X(int parentINDEX, object Parent)
        {
            // Reads children of parentINDEX one row at a time and recurses into each, so a whole
            // subtree is consumed before this level goes on.
            while (true)
            {
                try
                {
                    // Example with rows File(INDEX 1, PARENTINDEX 0), Open(2, 1), Save(3, 1),
                    // Edit(4, 0): the top loop adds File and calls this with 1; Open matches and
                    // is added, its own call sees Save's parent 1 differ from 2 and steps back;
                    // Save is added the same way; Edit's parent 0 differs from 1, so _index steps
                    // back to Save and the top loop's increment reaches Edit.
                    _index++;
                    if (_index < _tabMAINMENU.Rows.Count)
                    {
                        int _INDEX = Int32.Parse((string)(_tabMAINMENU.Rows[_index]["INDEX"]), NumberFormatInfo.InvariantInfo);
                        int _PARENTINDEX = Int32.Parse((string)(_tabMAINMENU.Rows[_index]["PARENTINDEX"]), NumberFormatInfo.InvariantInfo);
                        NodeType nType = (NodeType)Enum.Parse(typeof(NodeType), (string)(_tabMAINMENU.Rows[_index]["TYPE"]));
                        String nText = (String)_tabMAINMENU.Rows[_index]["TEXT"];
                        Guid nCommandID = Guid.Empty;
                        if ((string)(_tabMAINMENU.Rows[_index]["COMMANDID"]) != "0")
                        {
                            nCommandID = new Guid((string)(_tabMAINMENU.Rows[_index]["COMMANDID"]));
                        }
                        string nStrBegGroup = bool.FalseString;
                        // With an inferred schema the BEGINGROUP column exists only if the file
                        // contains that element, so when it is absent every item gets False.
                        if (_tabMAINMENU.Columns.Contains("BEGINGROUP"))
                        {
                            nStrBegGroup = (String)_tabMAINMENU.Rows[_index]["BEGINGROUP"];
                        }
                        // The Boolean type converter turns text such as True or False into the
                        // flag; unparsable text throws and ends this level through the catch.
                        bool nBegGroup = (bool)TypeDescriptor.GetConverter((Type)Type.GetType("System.Boolean")).ConvertFromString(nStrBegGroup);
                        if (parentINDEX == _PARENTINDEX)
                        {
                            object menu = BarManager.Instance.AddMenuItem(Parent, nType, nText, nCommandID);
                            MenuItemBase cmbi = null;
                            // Only MenuItemBase results get the group flag; other non-null results
                            // are still recursed into.
                            if (menu is MenuItemBase)
                            {
                                cmbi = (MenuItemBase)menu;
                                cmbi.BeginGroup = nBegGroup;
                            }
                            if (menu != null)
                            {
                                LoadMAINMENURecur_X(_INDEX, menu);
                            }
                            else
                            {
                                SkipMAINMENUChildren_X(_INDEX);
                            }
                        }
                        else
                        {
                            // A row with a different parent belongs to a higher level; stepping
                            // _index back lets the caller's loop read that row again.
                            _index--;
                            return;
                        }
                    }
                    else
                    {
                        // The end of the table ends every level of the recursion.
                        return;
                    }
                }
                catch (Exception  ex)
                {
                    // The row that threw stays consumed and this level ends; the caller's loop
                    // then continues with the next row.
                    Log.TraceWarning(Shared.Trace, ex);
                    return;
                }
            }
        }

        private void SkipMAINMENUChildren_X(int parentINDEX)
        {
            // Looks one row ahead and consumes it only if it is a child of parentINDEX, recursing
            // so grandchildren go too. Example: skipping INDEX 1 over rows 2(parent 1), 5(parent
            // 2), 4(parent 0) consumes 2, then 5 inside the nested call, and stops at 4 because
            // its parent 0 matches neither 5, 2 nor 1.
            while (_index + 1 < _tabMAINMENU.Rows.Count)
            {
                // Parse failures here are not caught locally and end up in the caller's catch.
                int _INDEX = Int32.Parse((string)(_tabMAINMENU.Rows[_index + 1]["INDEX"]), NumberFormatInfo.InvariantInfo);
                int _PARENTINDEX = Int32.Parse((string)(_tabMAINMENU.Rows[_index + 1]["PARENTINDEX"]), NumberFormatInfo.InvariantInfo);
                if (_PARENTINDEX != parentINDEX)
                {
                    return;
                }
                _index++;
                SkipMAINMENUChildren_X(_INDEX);
            }
        }

        /// <summary>
        /// загрузить список панелей пользователя.
        /// </summary>
        private void LoadUSERTOOLBARS()
        {
            // All bars are removed first, so the table fully defines the set of user toolbars; a
            // row with an unparsable GUID or a bad name is logged and left out.
            BarManager.Instance.RemoveAllBars();
            foreach (DataRow row in _tabUSERTOOLBARS.Rows)
            {
                try
                {
                    Guid barGUID = new Guid((string)row["TOOLBARGUID"]);
                    String toolBarName = (String)row["NAME"];
                    BarManager.Instance.CreateToolBar(toolBarName, barGUID);
                }
                catch (Exception  ex)
                {
                    Log.TraceWarning(Shared.Trace, ex);
                }
            }
        }

        /// <summary>
        /// загрузить из дата-таблицы в память BarSettings.
        /// </summary>
        private void LoadBarSettings()
        {
            String strSettings = string.Empty;
            // Only the last row's value survives the loop; with no rows, or an empty last value,
            // SetSettings is not called and the current bar settings stay as they are.
            foreach (DataRow row in _tabBarSettings.Rows)
            {
                strSettings = (String)row["SETTINGSVALUE"];
            }
            if (!String.IsNullOrEmpty(strSettings))
            {
                BarManager.Instance.SetSettings(strSettings);
            }
        }

        /// <summary>
        /// загрузить в память таблицу с кнопками панелей.
        /// </summary>
        private void LoadTOOLBARSBTN()
        {
            // Layout stays suspended while every button is rebuilt; an exception not caught below
            // skips the resume.
            BarManager.Instance.BarsSuspendLayout();
            // Existing buttons are removed from every bar before the rows are added back.
            BarManager.Instance.RemoveAllButtonFromAllBars();
            foreach (DataRow row in _tabTOOLBARSBTN.Rows)
            {
                Guid barGUID;
                ToolBarButtonStyle btnStyle;
                ButtonItemBase btn;
                try
                {
                    // A row whose bar GUID or BTNSTYLE cannot be parsed is logged and skipped.
                    barGUID = new Guid((string)row["TOOLBARGUID"]);
                    btnStyle = (ToolBarButtonStyle)Enum.Parse(typeof(ToolBarButtonStyle), (string)row["BTNSTYLE"]);
                }
                catch (Exception ex)
                {
                    Log.TraceWarning(Shared.Trace, ex);
                    continue;
                }
                try
                {
                    String strGUID = (String)row["GROUPGUID"];
                    String strCOMMAND = (String)row["COMMANDID"];
                    // Values shorter than 10 characters, such as "0", are skipped without logging;
                    // any text that parses as a Guid is longer than that.
                    if (strGUID.Length < 10)
                    {
                        continue;
                    }
                    if (strCOMMAND.Length < 10)
                    {
                        continue;
                    }
                    Guid cmdGUID = new Guid((String)row["COMMANDID"]);
                    // Rows naming a command that is not in Shared.Commands, or whose entry is
                    // null, are dropped silently.
                    if (!Shared.Commands.ContainsKey(cmdGUID))
                    {
                        continue;
                    }
                    Command command = Shared.Commands[cmdGUID];
                    if (command == null)
                    {
                        continue;
                    }
                    // The button type follows the command's own Style, not the row's BTNSTYLE;
                    // only a DropDownButton command gets a DropDownMenuItem.
                    btn = new ButtonItem();
                    if (command.Style == ToolBarButtonStyle.DropDownButton)
                    {
                        btn = new DropDownMenuItem();
                    }
                    // A command without an icon throws here, and the catch below logs it and skips
                    // the row.
                    btn.Image = command.Icon.ToBitmap();
                    btn.ItemImportance = ItemImportance.Always;
                    btn.ToolTipText = command.ToolTipText;
                    if (command.ToolTipText == null)
                    {
                        btn.ToolTipText = "";
                    }
                    btn.Tag = command;
                    // A Separator row adds no separate item; it sets BeginGroup on this button so
                    // the bar shows a group break before it.
                    if (btnStyle == ToolBarButtonStyle.Separator)
                    {
                        btn.BeginGroup = true;
                    }
                }
                catch (Exception ex)
                {
                    Log.TraceWarning(Shared.Trace, ex);
                    continue;
                }
                BarManager.Instance.AddButtonToBar(barGUID, btn);
            }
            BarManager.Instance.BarsResumeLayout();
        }

        /// <summary>
        /// загрузить клавиатурные сочетания из таблицы памяти.
        /// </summary>
        private void LoadHOTKEYS()
        {
            // Every command's hotkeys are cleared first, so commands with no rows in the table end
            // up with none.
            foreach (KeyValuePair<Guid, Command> item in Shared.Commands)
            {
                item.Value.HotKeys.Clear();
            }
            foreach (DataRow row in _tabHOTKEYS.Rows)
            {
                try
                {
                    Guid cmdGUID = new Guid((string)row["COMMANDGUID"]);
                    // Matching uses each Command's GUID property rather than the dictionary key,
                    // and every command with that GUID gets the hotkey.
                    foreach (KeyValuePair<Guid, Command> item in Shared.Commands)
                    {
                        if (item.Value.GUID == cmdGUID)
                        {
                            HotKeys hotKey;
                            try
                            {
                                hotKey = new HotKeys((string)row["HOTKEY"]);
                            }
                            catch (Exception ex)
                            {
                                Log.TraceWarning(Shared.Trace, ex);
                                // This continue moves to the next command only; the same row is
                                // still applied to any other matching command.
                                continue;
                            }
                            item.Value.HotKeys.Add(hotKey);
                        }
                    }
                }
                catch (Exception ex)
                {
                    // Reached when COMMANDGUID is missing or not a Guid; that row is dropped.
                    Log.TraceWarning(Shared.Trace, ex);
                }
            }
        }

        public void SaveXML()
        {
            // With no path set there is nowhere to write, so the call does nothing.
            if (String.IsNullOrEmpty(_customizeFileName))
            {
                return;
            }
            // Only data is written, without a schema; a table with no rows produces no elements,
            // so on the next read that table is missing and gets recreated empty.
            ShellDataSet.WriteXml(_customizeFileName);
        }

        public void ReadXML()
        {
            // Set only when reading fails, to start over with empty tables and write them out.
            bool doSave = false;
            try
            {
                // The old set and all table fields are disposed and cleared so that the scan below
                // picks up only tables from the new file.
                ShellDataSet.Clear();
                ShellDataSet.Dispose();
                ShellDataSet = null;
                if (_tabBarSettings != null)
                {
                    _tabBarSettings.Dispose();
                    _tabBarSettings = null;
                }
                if (_tabHOTKEYS != null)
                {
                    _tabHOTKEYS.Dispose();
                    _tabHOTKEYS = null;
                }
                if (_tabUSERTOOLBARS != null)
                {
                    _tabUSERTOOLBARS.Dispose();
                    _tabUSERTOOLBARS = null;
                }
                if (_tabTOOLBARSBTN != null)
                {
                    _tabTOOLBARSBTN.Dispose();
                    _tabTOOLBARSBTN = null;
                }
                if (_tabMAINMENU != null)
                {
                    _tabMAINMENU.Dispose();
                    _tabMAINMENU = null;
                }

                ShellDataSet = new DataSet(_dataSetName);
                ShellDataSet.Locale = CultureInfo.InvariantCulture;
                // A missing, unreadable or malformed file throws here and is handled by the catch.
                ShellDataSet.ReadXml(_customizeFileName);
            }
            catch (Exception ex)
            {
                Log.TraceWarning(Shared.Trace, ex);
                doSave = true;
            }
            // After a failed read the four main tables are created empty and saved; BARSETTINGS is
            // not among them and is created by the null checks below.
            if (doSave)
            {
                CreateHOTKEYS();
                CreateUSERTOOLBARS();
                CreateTOOLBARSBTN();
                CreateMAINMENU();
                SaveXML();
            }
            // Tables are matched to fields by name; a table the file contains under any other name
            // is not loaded into a field.
            foreach (System.Data.DataTable z in ShellDataSet.Tables)
            {
                if (z.TableName == "BARSETTINGS")
                {
                    _tabBarSettings = z;
                }
                if (z.TableName == "HOTKEYS")
                {
                    _tabHOTKEYS = z;
                }
                if (z.TableName == "USERTOOLBARS")
                {
                    _tabUSERTOOLBARS = z;
                }
                if (z.TableName == "TOOLBARSBTN")
                {
                    _tabTOOLBARSBTN = z;
                }
                if (z.TableName == "MAINMENU")
                {
                    _tabMAINMENU = z;
                }
            }
            // Any table the file did not contain is created empty, so every Load method below
            // always has a table to read.
            if (_tabBarSettings == null)
            {
                CreateTabSettings();
            }
            if (_tabHOTKEYS == null)
            {
                CreateHOTKEYS();
            }
            if (_tabUSERTOOLBARS == null)
            {
                CreateUSERTOOLBARS();
            }
            if (_tabTOOLBARSBTN == null)
            {
                CreateTOOLBARSBTN();
            }
            if (_tabMAINMENU == null)
            {
                CreateMAINMENU();
            }
            // Toolbars are created before buttons because AddButtonToBar finds its bar by GUID,
            // and bar settings are applied last, after the bars and buttons have been created.
            LoadHOTKEYS();
            LoadUSERTOOLBARS();
            LoadTOOLBARSBTN();
            LoadMAINMENU_X();
            LoadBarSettings();
        }
    }
}
