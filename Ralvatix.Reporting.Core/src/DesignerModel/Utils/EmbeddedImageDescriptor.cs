/*
 * Describes one embedded image of a report template: its raw image data, MIME type, name, file
 * path and owning template. Only ImageData and MIMEType are registered for XML serialization;
 * FullPath and Name are not. Services come from the owning template, so a descriptor with no owner
 * has none.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using Ralvatix.Reporting.Core.DesignerModel.XmlSerialization;

namespace Ralvatix.Reporting.Core.DesignerModel.Utils
{
    public sealed class EmbeddedImageDescriptor : ModelItem, IOwnedObject<ReportTemplate>
    {
        private string m_fullPath;
        private ImageData m_imageData;
        private string m_mimeType;
        private string m_name;
        private ReportTemplate m_owner;

        public EmbeddedImageDescriptor()
        {
            RegisterXmlSerializableMembers();
        }

        /// <summary>
        /// Decodes the stored bytes into a new Bitmap on each call; returns null when ImageData
        /// holds no bytes.
        /// </summary>
        public Bitmap GetImage()
        {
            if (m_imageData.Data != null)
                return new Bitmap(new MemoryStream(ImageData.Data));
            return null;
        }

        public string FullPath
        {
            get { return m_fullPath; }
            set { m_fullPath = value; }
        }

        public ImageData ImageData
        {
            get { return m_imageData; }
            set { m_imageData = value; }
        }

        public string MIMEType
        {
            get { return m_mimeType; }
            set { m_mimeType = value; }
        }

        public string Name
        {
            get { return m_name; }
            set { m_name = value; }
        }

        /// <summary>
        /// The get and set delegates close over this instance's fields, which is why Clone
        /// registers them again on the copy.
        /// </summary>
        private void RegisterXmlSerializableMembers()
        {
            RegisterXmlSerializableMember(new XmlSerializableMemberDescriptor<ImageData>("ImageData", () => m_imageData, reader => m_imageData = XmlDeserializationUtils.DeserializeXmlSerializableMember<ImageData>(reader)));
            RegisterXmlSerializableMember(new XmlSerializableMemberDescriptor<string>("MIMEType", () => m_mimeType, reader => m_mimeType = XmlDeserializationUtils.DeserializeStringMember(reader)));
        }

        /// <summary>
        /// The copy has no owning template and gets its own serializable-member delegates, so
        /// serializing it reads and writes the copy's fields rather than the original's.
        /// </summary>
        public override object Clone()
        {
            EmbeddedImageDescriptor imageDescriptor = (EmbeddedImageDescriptor)base.Clone();
            imageDescriptor.Owner = null;
            imageDescriptor.RegisterXmlSerializableMembers();
            return imageDescriptor;
        }

        [Browsable(false)]
        public ReportTemplate Owner
        {
            get { return m_owner; }
            set { m_owner = value; }
        }

        /// <summary>
        /// Null while the descriptor has no owning template.
        /// </summary>
        public override IServiceProvider ExternalServices
        {
            get
            {
                if (m_owner != null)
                {
                    return m_owner.ExternalServices;
                }
                return null;
            }
        }
    }
}
