/*
 * A typed list of ToolboxItem built on CollectionBase and used as each tab's item list. Every
 * member forwards to the inner List, casting on read.
 */
using System.Collections;
using System.Drawing.Design;
using System;
using System.ComponentModel;

namespace Ralvatix.Reporting.Designer.Toolbox
{
	[Serializable]
    public class ToolboxItemCollection : CollectionBase
	{
		public ToolboxItemCollection() 
		{
			
		}
		 
		/// <summary>
		/// Copies the items of value one at a time; a null value throws NullReferenceException
		/// inside AddRange.
		/// </summary>
		public ToolboxItemCollection(ToolboxItemCollection value) 
		{
			this.AddRange(value);
		}
		 
		public ToolboxItemCollection(System.Drawing.Design.ToolboxItem[] value) 
		{
			this.AddRange(value);
		}

		public System.Drawing.Design.ToolboxItem this[int index]
		{
			// Throws ArgumentOutOfRangeException for an index outside 0..Count-1.
			get { return (System.Drawing.Design.ToolboxItem) this.List[index];}
			set { this.List[index] = value; }
		}
		 
		public int Add(System.Drawing.Design.ToolboxItem value) 
		{
			// Returns the new item's index. Duplicates are kept, while a null item is rejected by
			// CollectionBase's validation.
			return this.List.Add(value);
		}
		 
		public void AddRange(System.Drawing.Design.ToolboxItem[] value) 
		{
			for (int i = 0; (i < value.Length); i = (i + 1)) 
			{
				this.Add(value[i]);
			}
		}
		 
		public void AddRange(ToolboxItemCollection value) 
		{
			for (int i = 0; (i < value.Count); i = (i + 1)) 
			{
				this.Add(value[i]);
			}
		}
		 
		public bool Contains(System.Drawing.Design.ToolboxItem value) 
		{
			// Contains, IndexOf and Remove compare items through their Equals.
			return this.List.Contains(value);
		}
		 
		public void CopyTo(System.Drawing.Design.ToolboxItem[] array, int index) 
		{
			this.List.CopyTo(array, index);
		}
						 
		public int IndexOf(System.Drawing.Design.ToolboxItem value) 
		{
			return this.List.IndexOf(value);
		}
		 
		public void Insert(int index, System.Drawing.Design.ToolboxItem value) 
		{
			this.List.Insert(index, value);
		}
		 
		public void Remove(System.Drawing.Design.ToolboxItem value) 
		{
			this.List.Remove(value);
		}

	}

}
