/*
 * Holds a cell's horizontal and vertical text alignment as a pair that can be cloned and
 * persisted. Serialize writes the version 1 and then both values as integers, and Deserialize must
 * read them back in that order. Each setter raises AlignChanging before it stores the new value,
 * so handlers still see the old one. Clone removes those subscribers from the copy so changes to
 * it do not notify the original's listeners.
 */
using System;
using System.ComponentModel;
using Ralvatix.Tools.CustomSerialize;
using Ralvatix.GraphicEngine.Primitives.PrimitiveTableWizard;
using Ralvatix.GraphicEngine.Primitives.Resources;

namespace Ralvatix.GraphicEngine.Primitives.PrimitiveTable
{
	/// <summary>
	/// Описывает выравнивание текста внутри ячейки
	/// </summary>
	[TypeConverter(typeof(TextAlignConverter))]
	[Serializable]
	public class TextAlign : ICloneable, ICustomSerializable
	{
		private HorizontalTextAlign m_horzAlign;
		private VerticalTextAlign m_vertAlign;

		public TextAlign()
		{}

		/// <summary>
		/// Layout is version, horizontal, vertical, each as an int.
		/// </summary>
		public virtual void Serialize (ICustomSerializer serializer)
		{
			serializer.Write(1);
			serializer.Write((int)m_horzAlign);
			serializer.Write((int)m_vertAlign);
		}
		public virtual void Deserialize (ICustomDeserializer deserializer)
		{
			// Only version 1 is read; anything else throws NotImplementedException.
			int versionNumber = deserializer.ReadInt32();
			if(versionNumber == 1)
			{
				m_horzAlign = (HorizontalTextAlign)deserializer.ReadInt32();
				m_vertAlign = (VerticalTextAlign)deserializer.ReadInt32();

				return;
			}
			throw new NotImplementedException ();
		}

		/// <summary>
		/// Constructor for textAlign
		/// </summary>
		public TextAlign(HorizontalTextAlign horz, VerticalTextAlign vert)
		{
			m_horzAlign = horz;
			m_vertAlign = vert;
		}

		/// <summary>
		/// Creates a copy of textAlign
		/// </summary>
		public object Clone()
		{
			TextAlign ta = (TextAlign)MemberwiseClone();
            // Without this reset, the copy would share the original's subscriber list.
            ta.AlignChanging = null;
            return ta;
		}

        /// <summary>
        /// field: applies NonSerialized to the event's backing field, so subscribers are not
        /// written with the object.
        /// </summary>
        [field: NonSerialized]
        public event EventHandler AlignChanging;

        /// <summary>
		/// Выравнивание по горизонтали
		/// </summary>
        [Browsable(true)]
		[LDisplayName("Property_TextAlign_HorizontalAlign")]
		[LDescription("Description_TextAlign_HorizontalAlign")]
        [DefaultValue(HorizontalTextAlign.Left)]
		public virtual HorizontalTextAlign HorizontalAlign
		{
			get
			{
				return m_horzAlign;
			}
			set
			{
                // Raised before the assignment and even when the value is unchanged, so handlers
                // read the previous alignment.
                if (AlignChanging != null)
                    AlignChanging(this, System.EventArgs.Empty);

                m_horzAlign = value;
			}
		}

		/// <summary>
		/// Выравнивание по вертикали
		/// </summary>
        [Browsable(true)]
		[LDisplayName("Property_TextAlign_VerticalAlign")]
		[LDescription("Description_TextAlign_VerticalAlign")]
        [DefaultValue(VerticalTextAlign.Top)]
		public virtual VerticalTextAlign VerticalAlign
		{
			get
			{
				return m_vertAlign;
			}
			set
			{
                if (AlignChanging != null)
                    AlignChanging(this, System.EventArgs.Empty);

                m_vertAlign = value;
			}
		}
	}
}
