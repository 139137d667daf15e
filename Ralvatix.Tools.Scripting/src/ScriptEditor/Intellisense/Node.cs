/*
 * A general tree node with a text label, an optional user object and an ordered list of child
 * nodes. It holds completion results: SimpleIntellisense turns a node's children into list entries
 * and casts each child's Tag to NodeParameters to choose its icon and tooltip.
 */
using System.Collections.Generic;

namespace Ralvatix.Tools.Scripting.ScriptEditor.Intellisense
{
	class Node
	{
		#region properties
        private List<Node> m_chaildNodes;
        private string     m_text;
        private object     m_tag = null;

        public Node()
        {
            m_chaildNodes = new List<Node>();
        }

        public Node(string text)
        {
            m_chaildNodes = new List<Node>();
            m_text        = text;
        }

        /// <summary>
        /// Scans the children in order and returns the first one whose Text equals text exactly, or
        /// null when none matches.
        /// </summary>
        public Node GetNode(string text)
        {
            foreach (Node node in m_chaildNodes)
            {
                if (node.Text == text)
                    return node;
            }
            return null;
        }
        
        public List<Node> Nodes
        {
            get { return m_chaildNodes; }
            set { m_chaildNodes = value; }
        }

        /// <summary>
        /// Item text
        /// </summary>
        public string Text
        {
            get { return m_text; }
            set { m_text = value; }
        }

        /// <summary>
        /// For user data
        /// </summary>
        public object Tag
        {
            get { return m_tag; }
            set { m_tag = value; }
        }
		#endregion

		#region methods

        public void Add(Node node)
        {
            m_chaildNodes.Add(node);
        }

        /// <summary>
        /// Creates the child, appends it and returns it, so the caller can go on adding
        /// grandchildren to it.
        /// </summary>
        public Node Add(string text)
        {
            Node utils = new Node(text);
            m_chaildNodes.Add(utils);
            return utils;
        }
		#endregion
	}
}
