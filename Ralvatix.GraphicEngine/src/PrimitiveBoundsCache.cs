/*
 * Keeps one cached bounds rectangle for each combination of the outlined and all-levels flags of
 * its owner Primitive. GetCachedValue and UpdateCache pick the slot with the same flag mapping.
 * Reset returns all four slots to RectangleF.Empty.
 */
using System.Drawing;

namespace Ralvatix.GraphicEngine
{
	public class PrimitiveBoundsCache
	{
		public PrimitiveBoundsCache(Primitive owner)
		{
			m_oPrimitive = owner;
			m_rtCache1	= RectangleF.Empty;
			m_rtCache2	= RectangleF.Empty;
			m_rtCache3	= RectangleF.Empty;
			m_rtCache4	= RectangleF.Empty;
		}

		public RectangleF GetCachedValue(bool isOutlined, bool allLevels) 
		{		
			// Slot mapping: outlined with all levels uses slot 1, outlined without all levels uses
			// slot 2, all levels without outline uses slot 3, and neither uses slot 4.
			if(isOutlined && allLevels)
			{
				return m_rtCache1;
			}
			else if(isOutlined && !allLevels)
			{
				return m_rtCache2;
			}
			else if(!isOutlined && allLevels)
			{
				return m_rtCache3;
			}
			else 
			{
				return m_rtCache4;
			}
		}
		public void Reset()
		{
			m_rtCache1	= RectangleF.Empty;
			m_rtCache2	= RectangleF.Empty;
			m_rtCache3	= RectangleF.Empty;
			m_rtCache4	= RectangleF.Empty;
			// Besides the owner's own slots, Reset also resets the manipulator's cache if there is
			// a manipulator and, for a container, the cache of each direct item.
			if(m_oPrimitive.Manipulator!=null)
			{
				m_oPrimitive.Manipulator.CacheBounds.Reset();
			}
			if(m_oPrimitive.IsContainer)
			{
				for(int i=0;i<m_oPrimitive.Items.Count;i++)
				{
					m_oPrimitive.Items[i].CacheBounds.Reset();
				}
			}
		}
		public void UpdateCache(bool isOutlined, bool allLevels,RectangleF 	rtBound) 
		{		
			if(isOutlined && allLevels)
			{
				m_rtCache1 = rtBound;
			}
			else if(isOutlined && !allLevels)
			{
				m_rtCache2 = rtBound;
			}
			else if(!isOutlined && allLevels)
			{
				m_rtCache3 = rtBound;
			}
			else 
			{
				m_rtCache4 = rtBound;
			}
		}

		private RectangleF	m_rtCache1;
		private RectangleF	m_rtCache2;
		private RectangleF	m_rtCache3;
		private RectangleF	m_rtCache4;
		private Primitive	m_oPrimitive;
	}
}
