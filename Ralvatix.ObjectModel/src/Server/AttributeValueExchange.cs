/*
 * Serves remote reads and writes of tag attribute values for nodes of a tagged object tree, using
 * a binary protocol of length-prefixed UTF-16 strings, GUIDs and typed values. SetValues and
 * GetValues resolve the tree from the project item and tree ids, wrap the request bytes in a
 * reader and pass it to a parser; GetValues also builds the answer in a memory stream and returns
 * its bytes. Both messages start with a version number and list nodes until an empty GUID, and
 * each node's name pairs end with a pair of empty strings. The object has an infinite remoting
 * lifetime.
 */
using System;
using System.IO;
using System.Globalization;
using System.Security;
using System.Security.Permissions;
using Ralvatix.Tools;
using Ralvatix.Tools.HostFramework;
using Ralvatix.Tools.Utilities;
using Ralvatix.ObjectModel.Resources;
using Ralvatix.ObjectModel.ProjectManaging;
using Ralvatix.ObjectModel.Trees;
using Ralvatix.ObjectModel.AttributeManaging;
using Ralvatix.ObjectModel.TagManaging;

namespace Ralvatix.ObjectModel.Server
{
    public class AttributeValueExchange : MarshalByRefObject
    {
        /// <summary>
        /// Highest protocol version understood: requests with a larger number are rejected, equal
        /// or smaller ones are parsed, and every answer is stamped with this value.
        /// </summary>
        public const int Version = 1;
		/// <summary>
		/// Returning null gives the remoted object no lease, so it is not disconnected after a
		/// timeout; the link demand requires the immediate caller to hold the Infrastructure
		/// permission.
		/// </summary>
		[SecurityPermissionAttribute(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.Infrastructure)]		
		public override Object InitializeLifetimeService() // for infinite life
		{
			return null;
		}

        /// <summary>
        /// Returns nothing; the ref argument is set to null once parsing finishes, so the caller's
        /// variable no longer holds the request bytes.
        /// </summary>
        public void SetValues(Guid projectItemId, Guid treeId, ref byte[] input)
        {
            HostConfiguration.Instance.ApplyLanguageToThread();
            // The as-cast yields null when the tree is not a TaggedObjectTree, and that case ends
            // in ServerTreeNodeInvalidType before any input is read.
            ObjectTree tree = ProjectStructure.GetTree(projectItemId, treeId) as TaggedObjectTree;
            if (tree == null)
                throw new ObjectModelServerException(Strings.ServerTreeNodeInvalidType);

            using (MemoryStream inputStream = new MemoryStream(input))
            {
                // The encoding must match the client's, since ReadString reads a length prefix
                // followed by UTF-16 bytes.
                BinaryReader inputReader = new BinaryReader(inputStream, System.Text.Encoding.Unicode);
                ParseSetQuery(tree, inputReader);
            }
            input = null;
        }

        public byte[] GetValues(Guid projectItemId, Guid treeId, ref byte[] input)
        {
            HostConfiguration.Instance.ApplyLanguageToThread();
            ObjectTree tree = ProjectStructure.GetTree(projectItemId, treeId) as TaggedObjectTree;
            if(tree == null)
                throw new ObjectModelServerException(Strings.ServerTreeNodeInvalidType);

            using(MemoryStream inputStream = new MemoryStream(input))
            using(MemoryStream outputStream = new MemoryStream())
            {
                BinaryReader inputReader = new BinaryReader(inputStream, System.Text.Encoding.Unicode);
                BinaryWriter outputWriter = new BinaryWriter(outputStream, System.Text.Encoding.Unicode);
                ParseQueryAndFormatAnswer(tree, inputReader, outputWriter);
                // Flushing the writer moves any buffered bytes into the memory stream before
                // ToArray copies its contents.
                outputWriter.Flush();
                outputStream.Flush();
                input = null;
                return outputStream.ToArray();
            }
        }
        /// <summary>
        /// Request layout: Int32 version, then per node a GUID followed by tuples of tag name,
        /// attribute name, Int32 type code and value data, closed by two strings where either is
        /// empty; an empty GUID closes the list. Example:
        /// [1][G]["T"]["A"][code][data][""][""][Empty] sets T.A on node G.
        /// </summary>
        private static void ParseSetQuery(ObjectTree tree, BinaryReader reader)
        {
            int version = reader.ReadInt32();
            if (version > Version)
				throw new ObjectModelServerException(string.Format(CultureInfo.CurrentUICulture, Strings.ErrorInvalidAttributeValueExchangeVersion, version, Version));

			while(true)
			{
				Guid nodeId = StreamUtilities.ReadGuid(reader);
				if(nodeId == Guid.Empty)
					break;
				// A node that is not found, or has no data access, still has its tuples read
				// below; they are only not applied, which keeps the reader aligned on the next
				// node GUID.
				ITaggedObjectTreeNode node = (ITaggedObjectTreeNode)tree.NodeMap[nodeId];
				ITaggedObjectDataAccess dataAccess = null;
				if(node != null)
					dataAccess = node.DataAccess;

				while(true)
				{
					string tagName = reader.ReadString();
					string attrName = reader.ReadString();
					// Both names are read before the check, so the terminator is always a full
					// pair; an empty tag name with a non-empty attribute name also ends the node.
					if(tagName.Length == 0 || attrName.Length == 0)
						break;
					Tools.AttributeValue.TypeCode tc = (Tools.AttributeValue.TypeCode)reader.ReadInt32();
					// The type code read first decides how ReadData interprets the bytes that
					// follow, so code and data must arrive in this order.
					Tools.AttributeValue value = new Tools.AttributeValue(tc);
					value.ReadData(reader);
					if(dataAccess != null)
						dataAccess.SetValue(tagName, attrName, value);
				}
			}
        }

        /// <summary>
        /// The answer mirrors the request: Int32 version, then for each node with data access its
        /// GUID, tuples of tag, attribute, Int32 type code and data, and a pair of empty strings;
        /// the list ends with an empty GUID. Nodes without data access are left out of the answer
        /// entirely.
        /// </summary>
        private static void ParseQueryAndFormatAnswer(ObjectTree tree, BinaryReader reader, BinaryWriter writer)
        {
            // read version
            int version = reader.ReadInt32();
            if (version > Version)
                throw new ObjectModelServerException(string.Format(CultureInfo.CurrentUICulture, Strings.ErrorInvalidAttributeValueExchangeVersion, version, Version));

            // write version
            writer.Write(Version);

            // nodes structure
            while (true)
            {
                Guid nodeId = StreamUtilities.ReadGuid(reader);
                if (nodeId == Guid.Empty)
                {
                    // The terminator is echoed so the client knows where the answer's node list
                    // ends.
                    StreamUtilities.Write(writer, Guid.Empty);
                    break;
                }

                ITaggedObjectTreeNode node = (ITaggedObjectTreeNode)tree.NodeMap[nodeId];
                ITaggedObjectDataAccess dataAccess = null;
                if (node != null)
                {
                    dataAccess = node.DataAccess;
                }

                // Template full values
                if(dataAccess != null)
                    StreamUtilities.Write(writer, nodeId);
                
                // A template request carries no name list: the flag alone asks for every attribute
                // of every tag descriptor on the node's stored object. With false, the client
                // lists the pairs it wants, ended by empty strings.
                bool isTemplate = reader.ReadBoolean();
                if(isTemplate)
                {
                    ITaggedObject storedObject = null;
                    if(node != null)
                        storedObject = node.StoredObject;
                    if (dataAccess != null)
                    {
                        // storedObject is only used when dataAccess is set, which requires a
                        // non-null node, so it has been assigned from that node.
                        foreach (TagDescriptor tagDescriptor in storedObject.TagDescriptors)
                        {
                            foreach (AttributeDescriptor attributeDescriptor in tagDescriptor.AttributeDescriptors)
                            {
                                writer.Write(tagDescriptor.Name);
                                writer.Write(attributeDescriptor.Name);
                                Tools.AttributeValue attributeValue = dataAccess.GetValue(tagDescriptor.Name, attributeDescriptor.Name);
                                writer.Write((int)attributeValue.ValueType);
                                attributeValue.WriteData(writer);
                            }
                        }
                    }
                }
                else
                {
                    // dynamic values
                    while (true)
                    {
                        // Names are read even for unknown nodes so the request stays aligned; only
                        // nodes with data access echo them with their current value.
                        string tagName = reader.ReadString();
                        string attrName = reader.ReadString();
                        if (tagName.Length == 0 || attrName.Length == 0)
                            break;

                        if (dataAccess != null)
                        {
                            writer.Write(tagName);
                            writer.Write(attrName);

                            Tools.AttributeValue attributeValue = dataAccess.GetValue(tagName, attrName);
                            writer.Write((int)attributeValue.ValueType);
                            attributeValue.WriteData(writer);
                        }
                    }
                }

                // end
                if (dataAccess != null)
                {
                    // Closes this node's tuples with the same empty-pair terminator; written only
                    // when the node GUID was written above.
                    writer.Write(String.Empty);
                    writer.Write(String.Empty);
                }
            }
        }
	}
}
