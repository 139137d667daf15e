/*
 * Tracks which 512-cell sections of a column changed since the last save, one flag per section.
 * Init marks every section dirty, cell writes mark their own section, and Reset clears all flags
 * once the owner has written its data.
 */
using System;
using System.Collections.Generic;
using Ralvatix.Tools.Logging;
using Ralvatix.Tools.Utilities;

namespace Ralvatix.DataBase.ColumnTypes
{
	public class DescriptorDirtySections
	{
		private List<bool> m_dirtyflags;

		/// <summary> Number of cells in the section </summary>
		public const int Interval = 512;

		private int m_length;

		public DescriptorDirtySections()
			: this(0)
		{
		}
		public DescriptorDirtySections(int count)
		{
			Init(count);
		}
		public void SetSectionDirtyByCellIndex(int index)
		{
			Constraints.CheckBounds(index, 0, m_length - 1, "index");
			// Example: cell 1023 falls in section 1 and cell 1024 in section 2.
			int sectionIndex = (int)Math.Floor(index / (double)Interval);
			m_dirtyflags[sectionIndex] = true;
		}
		/// <summary>
		/// With no sections this returns true.
		/// </summary>
		private bool CheckAllDirty()
		{
			foreach(bool sectionDirty in m_dirtyflags)
			{
				if (sectionDirty == false)
					return false;
			}
			return true;
		}

		public void Init(int length)
		{
			m_length = length;
			int count = GetCountSections();
			m_dirtyflags = new List<bool>(count);
			for (int i = 0; i < count; i++)
			{
				m_dirtyflags.Add(true);
			}
		}
		/// <summary>
		/// The flag list is copied, so marking one copy dirty does not affect the other.
		/// </summary>
		public DescriptorDirtySections Clone()
		{
			var rtn = (DescriptorDirtySections)MemberwiseClone();
			rtn.m_dirtyflags = new List<bool>(m_dirtyflags);
			return rtn;
		}
		/// <summary>
		/// Rounds up, e.g. 1025 cells need 3 sections and 0 cells need none.
		/// </summary>
		private int GetCountSections()
		{
			return (int)Math.Ceiling(m_length / (double)Interval);
		}
		public void Reset()
		{
			for (int i = 0; i < m_dirtyflags.Count; i++)
			{
				m_dirtyflags[i] = false;
			}
		}
		/// <summary>
		/// Marks every section dirty, not just the last, so the next save takes the full-write
		/// path.
		/// </summary>
		public void AddCellToColumn()
		{
			m_length++;
			// Count of sections after adding a cell
			var countSectionsAfterAdding = GetCountSections();
			if (countSectionsAfterAdding > m_dirtyflags.Count)
				m_dirtyflags.Add(true);
			for(int i = 0; i < countSectionsAfterAdding; ++i)
				m_dirtyflags[i] = true;
		}
		internal int SectionCount
		{
			get { return m_dirtyflags.Count; }
		}
		public bool AllDirty
		{
			get
			{
				return CheckAllDirty();
			}
		}

		public bool IsDirtySection(int sectionIndex)
		{
			Constraints.CheckBounds(sectionIndex, 0, m_dirtyflags.Count - 1, "sectionIndex");
			return m_dirtyflags[sectionIndex];
		}
	}
}
