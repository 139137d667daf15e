/*
 * A typed list of ToolboxTab built on CollectionBase. ToolboxManager keeps one static instance
 * that Toolbox reads, and each tab's position there gives its header button's index and Tag.
 */
using System;
using System.Collections;

namespace Ralvatix.Reporting.Designer.Toolbox
{
	[Serializable]
	public class ToolboxTabCollection : CollectionBase
	{
		public ToolboxTabCollection() 
		{
			
		}
		 
		public ToolboxTabCollection(ToolboxTabCollection value) 
		{
			// Adds the same tab objects, so both collections share their tabs.
			this.AddRange(value);
		}
		 
		public ToolboxTabCollection(ToolboxTab[] value) 
		{
			this.AddRange(value);
		}
		 
		public ToolboxTab this[int index] 
		{
			// Casts on read; an index outside 0..Count-1 throws ArgumentOutOfRangeException.
			get { return ((ToolboxTab)(this.List[index]));}
			set { this.List[index] = value; }
		}
		 
		public int Add(ToolboxTab value) 
		{
			// Appends, so tabs keep the order in which they were registered.
			return this.List.Add(value);
		}
		 
		public void AddRange(ToolboxTab[] value) 
		{
			for (int i = 0; (i < value.Length); i = (i + 1)) 
			{
				this.Add(value[i]);
			}
		}
		 
		public void AddRange(ToolboxTabCollection value) 
		{
			for (int i = 0; (i < value.Count); i = (i + 1)) 
			{
				this.Add(value[i]);
			}
		}

		public bool Contains(ToolboxTab value) 
		{
			return this.List.Contains(value);
		}

		public void CopyTo(ToolboxTab[] array, int index) 
		{
			this.List.CopyTo(array, index);
		}
		 
		public int IndexOf(ToolboxTab value) 
		{
			return this.List.IndexOf(value);
		}
		 
		public void Insert(int index, ToolboxTab value) 
		{
			this.List.Insert(index, value);
		}
		 
		public void Remove(ToolboxTab value) 
		{
			this.List.Remove(value);
		}

	}
}
