/*
 * Drives a completion drop-down and parameter tooltips for a ScintillaNET editor. Complete finds
 * the identifier fragment before the caret and asks DataComplete for candidate nodes for the text
 * up to the caret. It then fills a ListView, hosted in a borderless form, with their children,
 * grouped, sorted and given icons by node kind. The list then takes focus, so its key and
 * double-click handlers do the insertion by overwriting the stored word range (m_wordStartIndex,
 * m_wordLength) with the chosen item. Complete or ShowTooltip must run before those handlers,
 * because they set m_owner and the word range the handlers read.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using System.Text;
using System.Reflection;
using Ralvatix.Tools.Utilities;
using Ralvatix.Tools.Scripting.Resources;
using ScintillaNET;

namespace Ralvatix.Tools.Scripting.ScriptEditor.Intellisense
{
	/// <summary>
	/// Allows to insert text with completion for C#
	/// </summary>
	public class SimpleIntellisense : IDisposable
	{
        /// <summary>
        /// Position of current code completion
        /// </summary>
        public enum CodePart
        {
            /// <summary>
            /// SetDropDownParams treats only Using specially, where it lists namespaces; Method and
            /// All both go through the type lookup at the caret.
            /// </summary>
            Method,
            /// <summary>
            /// Part of the code after using
            /// </summary>
            Using,
            /// <summary>
            /// All rest part of code
            /// </summary>
            All
        }

        private Scintilla m_owner;
        /// <summary>
        /// Start of the identifier being completed, as found by GetLastWordStartIndex. Together
        /// with m_wordLength it marks the editor text that an accepted item replaces.
        /// </summary>
        private int m_wordStartIndex;
        private int m_wordLength;
        /// <summary>
        /// False while the list shows the "&lt;None&gt;" placeholder or the loading entry, so that
        /// neither a trigger key nor a double-click inserts that text.
        /// </summary>
        private bool m_canInsert = false;
        private DataComplete m_dataComplete;
        private ListView	m_dropDownList;
        /// <summary>
        /// Borderless form, kept out of the taskbar, that hosts m_dropDownList; showing, moving and
        /// hiding it shows, moves and hides the popup.
        /// </summary>
        private Form		m_parentForm;
        private ToolTip		m_toolTip;
        private CodePart	m_codePart;

        /// <summary>
        ///  Creates an instance of SimpleIntellisense class
        /// </summary>
        /// <param name="references">The strings of references paths</param>
        /// <param name="assembles">The strings of assembles short names</param>
        /// <param name="binaryAssembles">The bytes of binary assembles</param>
        /// <param name="arguments">The extral arguments names and types.</param>
        public SimpleIntellisense(string[] references, string[] assembles, IList<byte[]> binaryAssembles, IDictionary<string, Type> arguments)
        {
            m_dataComplete = new DataComplete(references, assembles, binaryAssembles, arguments);
            InitializeComponents();
        }

        /// <summary>
        /// Creates an instance of SimpleIntellisense class
        /// </summary>
        public SimpleIntellisense() : this(new string[0], new string[0], new List<byte[]>(), null)
        {
        }

        /// <param name="referencesList">The strings of references paths</param>
        /// <param name="assembles">The strings of assembles names</param>
        /// <param name="binAssemblesList">The bytes of binary assembles</param>
        public void SetReferences(string[] referencesList, string[] assembles, IList<byte[]> binAssemblesList)
        {
            m_dataComplete.SetReferences(referencesList, assembles, binAssemblesList);
        }

        /// <summary>
        /// Opens the completion list for the word that ends at the caret. With isOne true, the list
        /// opens only when the lookup yields exactly one node; this is how members are listed again
        /// after a period.
        /// </summary>
        public void Complete(Scintilla owner, CodePart codePart, bool isOne)
        {
            Constraints.CheckNotNull(owner, "owner");
            m_owner = owner;
            m_codePart = codePart;
            m_wordStartIndex = GetLastWordStartIndex();
            // Selection.Start is the caret. For "x = foo.ba" with the caret after "ba", the word
            // starts two characters back and its length is 2.
            m_wordLength = m_owner.Selection.Start - m_wordStartIndex;
            Point location = new Point();
            location.X = m_owner.NativeInterface.PointXFromPosition(m_owner.Caret.Position);
            // Caret point in client coordinates, moved down one font height so the popup starts
            // below the current line; SetDropDownParams converts it to screen coordinates.
            location.Y = m_owner.NativeInterface.PointYFromPosition(m_owner.Caret.Position) + m_owner.Font.Height;
            string lastWord = owner.Text.Substring(m_wordStartIndex, m_wordLength);
            SetDropDownParams(location, lastWord, isOne);
        }

        public void ShowTooltip(Scintilla owner)
        {
            Constraints.CheckNotNull(owner, "owner");
            m_owner = owner;
            Point location = new Point();
            location.X = m_owner.NativeInterface.PointXFromPosition(m_owner.Caret.Position);
            location.Y = m_owner.NativeInterface.PointYFromPosition(m_owner.Caret.Position) + m_owner.Font.Height;

            // Listens to the editor so that a closing parenthesis typed there hides the tooltip;
            // HideToolTip removes this handler again.
            m_owner.KeyDown += new KeyEventHandler(owner_KeyDown);
            m_wordStartIndex = GetLastWordStartIndex();
            m_wordLength = m_owner.Selection.Start - m_wordStartIndex;

            SetToolTipParams(location);
        }

        public void HideToolTip()
        {
            if (m_owner != null)
            {
                m_toolTip.Hide(m_owner);
                // Removing a newly created delegate works because delegates for the same instance
                // method compare equal.
                m_owner.KeyDown -= new KeyEventHandler(owner_KeyDown);
            }
        }

        private void owner_KeyDown(object sender, KeyEventArgs e)
        {
            // Shift with the 0 key, the closing parenthesis on common layouts, ends the tooltip.
            if ((e.KeyCode == Keys.D0 && e.Modifiers == Keys.Shift))
            {
                HideToolTip();
            }
        }

        /// <summary>
        /// Gets last character position of non-character symbol.
        /// </summary>
        private int GetLastWordStartIndex()
        {
            if (m_owner.Text.Length == 0)
                return 0;
            // Walks left from the character before the caret over letters, digits and underscores,
            // then steps forward one. For text "foo.ba" with the caret at 6, indices 5 and 4 are
            // letters, index 3 is '.', and 4 is returned. After a non-word character the caret
            // position itself comes back, giving an empty word.
            int startIndex = m_owner.Selection.Start;
            startIndex--;
            while (0 <= startIndex && (Char.IsLetterOrDigit(m_owner.Text[startIndex]) || m_owner.Text[startIndex] == '_'))
                startIndex--;
            startIndex++;
            return startIndex;
        }

        private void Item_Click(object sender, EventArgs e)
        {
            // A double-click accepts the selected item by selecting the stored word range and
            // overwriting it with the item text; the list is hidden even when insertion is not
            // allowed.
            if (m_canInsert)
            {
                Range range = new Range(m_wordStartIndex, m_wordStartIndex + m_wordLength, m_owner);
                m_owner.Selection.Range = range;
                m_owner.Selection.Text = m_dropDownList.SelectedItems[0].Text;
            }
            HideDropDown();
        }

        private void DropDown_KeyDown(object sender, KeyEventArgs e)
        {
            // With nothing selected, index 0 serves only as a default and no wrap-around happens;
            // on an empty list lastItemIndex is -1.
            int lastItemIndex = m_dropDownList.Items.Count - 1;
            bool isItemSelected = m_dropDownList.SelectedItems.Count == 1;
            int lastElementIndex = isItemSelected ? m_dropDownList.SelectedItems[0].Index : 0;
            int newElementIndex = lastElementIndex;
            // when user press up or down keys, move the selection around the list
            if (isItemSelected && e.KeyData == Keys.Up && lastElementIndex == 0)
            {
                newElementIndex = lastItemIndex;
            }
            else if (isItemSelected && e.KeyData == Keys.Down && lastElementIndex == lastItemIndex)
            {
                newElementIndex = 0;
            }
            // some characters are completion trigger and complete the word 
            else if (e.KeyData == Keys.Return || e.KeyData == Keys.Space || e.KeyData == Keys.OemPeriod || e.KeyData == Keys.Oemcomma
                || (e.KeyCode == Keys.D9 && e.Modifiers == Keys.Shift) || (e.KeyCode == Keys.D0 && e.Modifiers == Keys.Shift))
            {
                if (m_dropDownList.SelectedItems.Count > 0 && m_canInsert)
                {
                    bool pointOrColon = e.KeyData == Keys.OemPeriod || e.KeyData == Keys.Oemcomma;
                    Range range = new Range(m_wordStartIndex, m_wordStartIndex + m_wordLength, m_owner);
                    // Any existing selected text is cleared before the word range is selected and
                    // replaced.
                    if (m_owner.Selection.Text != String.Empty)
                    {
                        m_owner.Selection.Clear();
                    }
                    m_owner.Selection.Range = range;
                    string textToInsert = String.Empty;
                    if (e.KeyData == Keys.OemPeriod)
                    {
                        textToInsert = ".";
                    }
                    else if (e.KeyData == Keys.Oemcomma)
                    {
                        textToInsert = ", ";
                    }
                    m_owner.Selection.Text = m_dropDownList.SelectedItems[0].Text + textToInsert;

                    // After a period the list closes and reopens with isOne true, so members
                    // appear only when the lookup gives one node. After a comma it reopens
                    // straight away with isOne false.
                    if (pointOrColon)
                    {
                        if (e.KeyData == Keys.Oemcomma)
                        {
                            Complete(m_owner, CodePart.All, false);
                        }
                        else
                        {
                            HideDropDown();
                            Complete(m_owner, CodePart.All, true);
                        }
                    }

                    // Return, Space and the parenthesis keys close the list after inserting.
                    if (!pointOrColon)
                    {
                        HideDropDown();
                    }

                    // An opening parenthesis shows the parameter tooltip for the method just
                    // inserted and then appends "(". A closing one appends ")" and hides the
                    // tooltip.
                    if (e.KeyCode == Keys.D9 && e.Modifiers == Keys.Shift)
                    {
                        ShowTooltip(m_owner);
                        m_owner.Selection.Text += "(";
                    }
                    if (e.KeyCode == Keys.D0 && e.Modifiers == Keys.Shift)
                    {
                        m_owner.Selection.Text += ")";
                        HideToolTip();
                    }
                }
            }
            // if user pressed escape, hide the drop down
            else if (e.KeyData == Keys.Escape)
            {
                HideDropDown();
            }
            // if another item should be selected, do it
            if (isItemSelected && lastElementIndex != newElementIndex && m_dropDownList.Items.Count > newElementIndex)
            {
                m_dropDownList.Items[newElementIndex].Selected = true;
                m_dropDownList.Items[newElementIndex].Focused = true;
                m_dropDownList.TopItem = m_dropDownList.Items[newElementIndex];
                e.Handled = true;
            }
        }

        private void DropDownLostFocus(object sender, EventArgs e)
        {
            HideDropDown();
        }

        private void HideDropDown()
        {
            // Focus returns to the editor before the form hides, so typing continues there.
            m_owner.Focus();
            m_parentForm.Hide();
        }

        /// <summary>
        /// Builds and shows the list. For Using it takes the namespace root from DataComplete,
        /// otherwise the result of GetType on the text up to the caret. Each node's children become
        /// items: children of a node named "none" are listed first, the rest after. Each group is
        /// sorted by name, and duplicate names are skipped.
        /// </summary>
        private void SetDropDownParams(Point startPoint, string completeWord, bool isOne)
        {
            Cursor.Current = m_dropDownList.Cursor;
            int caretIndex = m_owner.Selection.Start;
            int length = m_owner.Text.Length;
            // When the caret is at the very end and the text ends with a newline, index 0 is
            // passed instead, so the parser reads no tokens.
            if (length > 0 && length == m_owner.Selection.Start && m_owner.Text[length - 1] == '\n')
                caretIndex = 0;
            // gets completions for the variable or method or type
            Node[] nodeArray;
            if (m_codePart == CodePart.Using)
                nodeArray = new[] { m_dataComplete.GetNamespaces() };
            else
            {
                nodeArray = m_dataComplete.GetType(m_owner.Text, caretIndex);
                // A single result whose Tag marks an event, field, method or property leaves the
                // list closed.
                if (nodeArray.Length == 1)
                {
                    NodeParameters nodeParameters = ((NodeParameters)nodeArray[0].Tag);
                    if (nodeParameters != null)
                        if (nodeParameters.NodeType == NodeType.Event || nodeParameters.NodeType == NodeType.Field || nodeParameters.NodeType == NodeType.Method || nodeParameters.NodeType == NodeType.Property)
                        {
                            return;
                        }
                }
                // Callers passing isOne want the list only when the lookup returns a single node.
                if (isOne && nodeArray.Length != 1)
                    return;
            }
            SortedList<string, ListViewItem> nameSpaces = new SortedList<string, ListViewItem>();
            SortedList<string, ListViewItem> elements = new SortedList<string, ListViewItem>();
            // A single node named "Loading" shows one Strings.Loading entry; m_canInsert is
            // cleared for it further down.
            if (nodeArray.Length == 1 && nodeArray[0].Text == "Loading")
            {
                nameSpaces.Add(Strings.Loading, new ListViewItem(Strings.Loading + "..."));
            }
            else
            {   //fills lists for dropdown 
                foreach (Node node in nodeArray)
                {
                    // With several result nodes, each node's own name (except "none") is listed
                    // too, with the namespace icon.
                    if (nodeArray.Length != 1 && node.Text != "none")
                        if (!nameSpaces.ContainsKey(node.Text))
                        {
                            nameSpaces.Add(node.Text, new ListViewItem(node.Text, "namespace"));
                            nameSpaces[node.Text].ToolTipText = node.Text;
                        }
                    if (node.Nodes.Count > 0)
                        for (int i = 0; i < node.Nodes.Count; i++)
                        {
                            string image = "namespace";
                            string toolTip = string.Empty;
                            // The icon key comes from the NodeParameters in the child's Tag and
                            // must match a key added to the ImageList in InitializeComponents.
                            // Children without a Tag keep the namespace icon and an empty tooltip.
                            if (node.Nodes[i].Tag != null)
                            {
                                switch (((NodeParameters)(node.Nodes[i].Tag)).NodeType)
                                {
                                    case NodeType.Namespace:
                                        image = "namespace";
                                        break;
                                    case NodeType.Class:
                                        image = "class";
                                        break;
                                    case NodeType.Delegate:
                                        image = "delegate";
                                        break;
                                    case NodeType.Enum:
                                        image = "enum";
                                        break;
                                    case NodeType.Event:
                                        image = "event";
                                        break;
                                    case NodeType.Field:
                                    case NodeType.Argument:
                                        image = "field";
                                        break;
                                    case NodeType.Interface:
                                        image = "interface";
                                        break;
                                    case NodeType.Property:
                                        image = "property";
                                        break;
                                    case NodeType.Struct:
                                        image = "struct";
                                        break;
                                    case NodeType.Method:
                                        image = "method";
                                        break;
                                    default:
                                        image = "element";
                                        break;
                                }
                                // The item's hover text is the ParameterString of its
                                // NodeParameters.
                                toolTip = ((NodeParameters)(node.Nodes[i].Tag)).ParameterString;
                            }
                            if (node.Text == "none")
                            {
                                if (!elements.ContainsKey(node.Nodes[i].Text))
                                {
                                    elements.Add(node.Nodes[i].Text, new ListViewItem(node.Nodes[i].Text, image));
                                    elements[node.Nodes[i].Text].ToolTipText = toolTip;
                                }
                            }
                            else if (!(nameSpaces.ContainsKey(node.Nodes[i].Text)))
                            {
                                nameSpaces.Add(node.Nodes[i].Text, new ListViewItem(node.Nodes[i].Text, image));
                                nameSpaces[node.Nodes[i].Text].ToolTipText = toolTip;
                            }
                        }
                }
            }

            // SortedList.Values are already in key order and the ListView's own sorting is off, so
            // the order added here is the order shown.
            m_dropDownList.Items.Clear();
            List<ListViewItem> elementList = new List<ListViewItem>(elements.Values);
            m_dropDownList.Items.AddRange(elementList.ToArray());
            List<ListViewItem> list = new List<ListViewItem>(nameSpaces.Values);
            m_dropDownList.Items.AddRange(list.ToArray());
            int itemIndex = 0;
            // An empty result still shows a "<None>" row, so Items[0] exists for the sizing and
            // selection below.
            if (m_dropDownList.Items.Count < 1)
            {
                m_dropDownList.Items.Add("<None>");
                m_canInsert = false;
            }
            else
            {
                // Preselects the first item that begins with the longest prefix of the typed word.
                // For "Conx" it tries "Conx", "Con", "Co", then "C". With no match or an empty
                // word, item 0 is selected.
                for (int j = completeWord.Length; j > 0; j--)
                {
                    ListViewItem item = m_dropDownList.FindItemWithText(completeWord.Substring(0, j));
                    if (item != null)
                    {
                        itemIndex = item.Index;
                        break;
                    }
                }
                m_canInsert = !(nodeArray.Length == 1 && nodeArray[0].Text == "Loading");
            }
            // set the size of the drop down to maximum width of all items but no more than 10 items are shown 
            SetDropDownSize();
            // The caret point is converted to screen coordinates and kept inside the primary
            // screen's working area.
            m_parentForm.Location = SetParentFormLocation(m_owner.PointToScreen(startPoint));
            m_parentForm.Show();
            // Focusing the list routes keys to DropDown_KeyDown and lets DropDownLostFocus close
            // the popup when focus moves away.
            m_dropDownList.Focus();
            m_dropDownList.Items[itemIndex].Selected = true;
            m_dropDownList.Items[itemIndex].Focused = true;
            m_dropDownList.TopItem = m_dropDownList.Items[itemIndex];
        }

        private void SetDropDownSize()
        {
            // Width is the widest item text plus the image width plus 30, with 15 more for a
            // scroll bar above 10 items. With 16-pixel images, 12 items give a height of 16*10 =
            // 160, and 4 items give (16+3)*4 = 76.
            int width = 0;
            using (Graphics graphics = m_dropDownList.CreateGraphics())
            {
                for (int i = 0; i < m_dropDownList.Items.Count; i++)
                {
                    int itemWidth = graphics.MeasureString(m_dropDownList.Items[i].Text, m_dropDownList.Font).ToSize().Width;
                    if (width < itemWidth)
                        width = itemWidth;
                }
            }
            int height;
            // 10 items are + scroll bar
            if (m_dropDownList.Items.Count > 10)
            {
                height = m_dropDownList.Items[0].ImageList.ImageSize.Height * 10;
                width += 15; // width of scroll bar (approximatly)
            }
            // less then 10 items are their total height
            else
            {
                // 3 pixels extra margin
                height = (m_dropDownList.Items[0].ImageList.ImageSize.Height + 3) * m_dropDownList.Items.Count;
            }
            width += m_dropDownList.Items[0].ImageList.ImageSize.Width + 30; // 30 = image + some margin
            m_parentForm.ClientSize = new Size(width, height);
            m_dropDownList.Columns[0].Width = -1;  // the items will be shown with auto-size (full width)
        }

        private Point SetParentFormLocation(Point location)
        {
            Point newPoint = location;

            // Overflow past the right edge shifts the popup left by exactly that amount: X 1800,
            // width 200 and right edge 1920 give an offset of 80 and a new X of 1720.
            int leftOffset = location.X + m_parentForm.Width - Screen.PrimaryScreen.WorkingArea.Right;
            if (leftOffset > 0)
            {
                newPoint.Offset(-leftOffset, 0);
            }

            // If the popup would pass the bottom edge it is moved above the line instead. It goes
            // up by its own height plus one font height, since the point already sits one font
            // height below the caret.
            int topOffset = location.Y + m_parentForm.Height - Screen.PrimaryScreen.WorkingArea.Bottom;
            if (topOffset > 0)
            {
                newPoint.Offset(0, -m_parentForm.Height - m_owner.Font.Height);
            }

            return newPoint;
        }

        private void SetToolTipParams(Point startPoint)
        {
            // Uses the same end-of-text rule as SetDropDownParams, then shows each line from
            // GetMethodInfo on its own line for 5000 ms.
            int caretIndex = m_owner.Selection.Start;
            int length = m_owner.Text.Length;
            if (length > 0 && length == m_owner.Selection.Start && m_owner.Text[length - 1] == '\n')
                caretIndex = 0;
            string[] methods = m_dataComplete.GetMethodInfo(m_owner.Text, caretIndex);
            StringBuilder toltTipText = new StringBuilder();
            foreach (string line in methods)
            {
                toltTipText.AppendLine(line);
            }
            m_toolTip.Show(toltTipText.ToString(), m_owner, startPoint, 5000);
        }

        /// <summary>
        /// Init Components
        /// </summary>
        private void InitializeComponents()
        {
            // images for dropdownnd tooltip items icons
            ImageList images = new ImageList();
            // These keys are the image names chosen in SetDropDownParams, so a new node kind needs
            // both an icon here and a case there.
            images.Images.Add("class", LR.GetIcon("class.ico"));
            images.Images.Add("struct", LR.GetIcon("struct.ico"));
            images.Images.Add("property", LR.GetIcon("property.ico"));
            images.Images.Add("namespace", LR.GetIcon("namespace.ico"));
            images.Images.Add("method", LR.GetIcon("method.ico"));
            images.Images.Add("event", LR.GetIcon("event.ico"));
            images.Images.Add("field", LR.GetIcon("field.ico"));
            images.Images.Add("enum", LR.GetIcon("enum.ico"));
            images.Images.Add("delegate", LR.GetIcon("delegate.ico"));
            images.Images.Add("element", LR.GetIcon("element.ico"));
            images.Images.Add("interface", LR.GetIcon("interface.ico"));
			//image should be added for every item in list

            // dropdown
            m_dropDownList = new ListView();
            m_dropDownList.ShowItemToolTips = true;
            m_dropDownList.SmallImageList = images;
            m_dropDownList.View = View.Details;
            m_dropDownList.Columns.Add("", -1, HorizontalAlignment.Left); // Sets width by headers size
            m_dropDownList.HeaderStyle = ColumnHeaderStyle.None; // hides headers
            m_dropDownList.ArrangeIcons(ListViewAlignment.Left);
            m_dropDownList.Sorting = SortOrder.None; // Sorting in necessary alphabetically
            m_dropDownList.MultiSelect = false;
            m_dropDownList.Dock = DockStyle.Fill;
            m_dropDownList.BorderStyle = BorderStyle.FixedSingle;
            // Double-click, key presses and focus loss on the list drive insertion and closing of
            // the popup.
            m_dropDownList.MouseDoubleClick += Item_Click;
            m_dropDownList.KeyDown += DropDown_KeyDown;
            m_dropDownList.LostFocus += DropDownLostFocus;

            // form for dropdown
            m_parentForm = new Form
                               {
                                   FormBorderStyle = FormBorderStyle.None,
                                   ShowInTaskbar = false,
                                   StartPosition = FormStartPosition.Manual
                               };
            m_parentForm.Controls.Add(m_dropDownList);
            m_toolTip = new ToolTip();
        }
        
        #region IDisposable Members
        /// <summary>
        /// Releases the popup form, the list and the tooltip, and drops the editor and DataComplete
        /// references. ShowToolTipOnMouseMove checks m_dataComplete for null, so after this it does
        /// no lookup.
        /// </summary>
        public void Dispose()
        {
            if (m_toolTip != null)
                m_toolTip.Dispose();
            if (m_parentForm != null)
                m_parentForm.Dispose();
            if (m_dropDownList != null)
                m_dropDownList.Dispose();
            m_owner = null;
            m_dataComplete = null;
        }
        #endregion

        #region tost tips
        /// <summary>
        /// Hides any earlier tooltip on the editor's parent, then shows the description
        /// DataComplete returns for word at p, relative to that parent; an empty description shows
        /// nothing.
        /// </summary>
        public void ShowToolTipOnMouseMove(Scintilla textBox, string word, Point p)
        {
            m_toolTip.Hide(textBox.Parent);
            if (m_dataComplete != null)
            {
                string toolTip = m_dataComplete.GetToolTip(word);
                if (toolTip != string.Empty)
                    m_toolTip.Show(toolTip, textBox.Parent, p);
            }
        }
        #endregion
	}
}
