/*
 * Parses XML saved data and exposes the top-level Document element as the root tag. If no such
 * element exists, RootTag stays null.
 */
using Ralvatix.WT.Tools.XMLDataLoadAndSave;
using System;
using System.Windows.Forms;
using System.Xml;

namespace Ralvatix.WT.Tools
{
	public class XMLDataLoader: IDataLoader, IDisposable
	{
		public XMLDataLoader(ISavedData pInnerData)
		{
			if (pInnerData.GetDataType() != ESavedDataType.XMLData)
			{
				throw new ArgumentException("Invlid Saved Data Type");
			}
			// Clearing the resolver stops the document from fetching external DTDs or entities
			// while loading.
			_xdoc.XmlResolver = null;
			_xdoc.LoadXml(((XMLSavedData)pInnerData).Value);
			// The Document name is looked up through the default namespace, and only the first
			// match is used.
			foreach (XmlNode iter in _xdoc.ChildNodes)
			{
				if (iter.Name == DefaultNamespace.Instance.GetNameByID(TagName.Document))
				{
					_oRootTag = new XMLTag(iter, DefaultNamespace.Instance);
					break;
				}
			}
		}

		#region IDisposable Members
		public void Dispose()
		{
			_oRootTag = null;
			_xdoc = null;
		}
		#endregion

		#region Fields: Private/
		private XMLTag _oRootTag;
		private XmlDocument _xdoc = new XmlDocument();
		#endregion

		public override string ToString()
		{
			return _xdoc.InnerXml;
		}

		#region IDataLoader Members
		public IDataLoadTag RootTag { get { return _oRootTag; } }
		#endregion
	}
}
