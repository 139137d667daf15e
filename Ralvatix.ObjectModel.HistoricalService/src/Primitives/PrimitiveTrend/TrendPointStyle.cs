/*
 * Holds the point-marker style for a trend: a radius and one color for each data quality (good,
 * uncertain, bad). It can be persisted two ways. The .NET ISerializable path uses named entries.
 * The custom binary format is a version number followed by the fields in a fixed order, and it is
 * read only through the deserializer constructor. All fields are value types, so Clone's
 * memberwise copy gives a fully independent instance.
 */
using System;
using System.Drawing;
using System.Runtime.Serialization;
using System.Security.Permissions;
using Ralvatix.Tools.CustomSerialize;




namespace Ralvatix.ObjectModel.HistoricalService.Primitives.PrimitiveTrend
{
	[Serializable]
	internal class TrendPointStyle : ISerializable, ICustomSerializable, ICloneable
	{
		public const float DefaultPointRadius = 2.0f;

		private float m_pointRadius;
		private Color m_goodQualityColor;
		private Color m_uncertainQualityColor;
		private Color m_badQualityColor;

		/// <summary>
		/// Defaults apply to new styles: radius 2.0, with green, brown and blue for good, uncertain
		/// and bad quality.
		/// </summary>
		public TrendPointStyle()
		{
			m_pointRadius = DefaultPointRadius;
			m_goodQualityColor = Color.Green;
			m_uncertainQualityColor = Color.Brown;
			m_badQualityColor = Color.Blue;
		}

		/// <summary>
		/// Entry names must match the keys written in GetObjectData, or the lookups fail.
		/// </summary>
		protected TrendPointStyle(SerializationInfo info, StreamingContext context)
		{
			m_pointRadius = info.GetSingle("PointRadius");
			m_goodQualityColor = (Color)info.GetValue("GoodQualityColor", typeof(Color));
			m_uncertainQualityColor = (Color)info.GetValue("UncertainQualityColor", typeof(Color));
			m_badQualityColor = (Color)info.GetValue("BadQualityColor", typeof(Color));
		}

		public TrendPointStyle(ICustomDeserializer deserializer)
		{
			// The read order must mirror Serialize: version, radius, then the good, uncertain and
			// bad colors.
			int version = deserializer.ReadInt32();
			
			// Only format version 1 is understood; any other value is rejected.
			if(version != 1)
			{
				throw new NotSupportedException();
			}

			m_pointRadius = deserializer.ReadSingle();
			m_goodQualityColor = CustomSerializerHelper.ReadColor(deserializer);
			m_uncertainQualityColor = CustomSerializerHelper.ReadColor(deserializer);
			m_badQualityColor = CustomSerializerHelper.ReadColor(deserializer);
		}

		[SecurityPermission(SecurityAction.Demand, SerializationFormatter = true)]
		public void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			if(info == null)
			{
				throw new ArgumentNullException("info");
			}

			info.AddValue("PointRadius", m_pointRadius);
			info.AddValue("GoodQualityColor", m_goodQualityColor);
			info.AddValue("UncertainQualityColor", m_uncertainQualityColor);
			info.AddValue("BadQualityColor", m_badQualityColor);
		}

		public void Serialize(ICustomSerializer serializer)
		{
			if(serializer == null)
			{
				throw new ArgumentNullException("serializer");
			}

			// The version tag lets the deserializer constructor detect formats it cannot read.
			serializer.Write(1); //version
			
			serializer.Write(m_pointRadius);
			CustomSerializerHelper.WriteColor(serializer, m_goodQualityColor);
			CustomSerializerHelper.WriteColor(serializer, m_uncertainQualityColor);
			CustomSerializerHelper.WriteColor(serializer, m_badQualityColor);
		}

		/// <summary>
		/// Custom-format data can't be loaded into an existing instance; use the
		/// ICustomDeserializer constructor instead.
		/// </summary>
		public void Deserialize(ICustomDeserializer deserializer)
		{
			throw new NotSupportedException();
		}

		public object Clone()
		{
			return MemberwiseClone();
		}

		public float PointRadius
		{
			get { return m_pointRadius; }
			set { m_pointRadius = value; }
		}

		public Color GoodQualityColor
		{
			get { return m_goodQualityColor; }
			set { m_goodQualityColor = value; }
		}

		public Color UncertainQualityColor
		{
			get { return m_uncertainQualityColor; }
			set { m_uncertainQualityColor = value; }
		}

		public Color BadQualityColor
		{
			get { return m_badQualityColor; }
			set { m_badQualityColor = value; }
		}		
	}
}
