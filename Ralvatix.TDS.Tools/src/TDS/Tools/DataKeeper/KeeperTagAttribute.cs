/*
 * Describes one tag attribute for the keeper: a name, a value category, save and trend flags, an
 * order number and an ID. The setters quietly ignore values outside their rules instead of
 * throwing. Clone copies every property through those same setters.
 */
using System;

namespace Ralvatix.TDS.Tools.DataKeeper
{
	/// <summary>
	/// Атрибуты для сохранения по настраиваемому алгоритму
	/// </summary>
	public class KeeperTagAttribute: ICloneable
	{
		private int _ID;
		private string _name = string.Empty;
		private KeeperValueType _type;
		private bool _isSave = true;
		private bool _isTrend;
		private int _orderNumber;

		public KeeperTagAttribute()
		{
			
		}

		/// <summary>
		/// The -1 order number passed by these constructors fails the non-negative check, so
		/// OrderNumber stays 0.
		/// </summary>
		public KeeperTagAttribute(string name)
			:this(name, KeeperValueType.Int, true, false, -1)
		{
		}

		public KeeperTagAttribute(string name, KeeperValueType type)
			:this(name, type, true, false, -1)
		{
		}
		public KeeperTagAttribute(string name, KeeperValueType type, int orderNumber)
			:this(name, type, true, false, orderNumber)
		{
		}
		public KeeperTagAttribute(string name, KeeperValueType type, bool isSave)
			:this(name, type, isSave, false, -1)
		{
		}
		public KeeperTagAttribute(string name, KeeperValueType type, bool isSave, bool isTrend, int orderNumber)
		{
			Name = name;
			Type = type;
			IsSave = isSave;
			IsTrend = isTrend;
			OrderNumber = orderNumber;
		}

		public int ID
		{
			get
			{
				return _ID;
			}
			set
			{
				// Negative IDs are ignored, and the previous value is kept.
				if (0 <= value && value <= int.MaxValue && value != _ID)
					_ID = value;
			}
		}

		public string Name
		{
			get { return _name; }
			set
			{
				// Null or empty names are ignored, so a new instance keeps string.Empty until a
				// real name is assigned.
				if (value != null && value != string.Empty && value != _name)
					_name = value;
			}
		}

		public KeeperValueType Type
		{
			get
			{
				return _type;
			}
			set
			{
				if (value != _type)
					_type = value;
			}
		}

		public bool IsSave
		{
			get { return _isSave; }
			set
			{
				if (value != _isSave)
					_isSave = value;
			}
		}

		public bool IsTrend
		{
			get { return _isTrend; }
			set
			{
				if (value != _isTrend)
					_isTrend = value;
			}
		}

		public int OrderNumber
		{
			get
			{
				return _orderNumber;
			}
			set
			{
				if (0 <= value && value <= int.MaxValue && value != _orderNumber)
					_orderNumber = value;
			}
		}

		public object Clone()
		{
			// The values copied here already passed the setters once, so the clone ends up with
			// the same property values.
			return new KeeperTagAttribute()
			       	{
			       		ID = ID,
						Name = Name,
						Type = Type,
						IsSave = IsSave,
						IsTrend = IsTrend,
						OrderNumber = OrderNumber
			       	};
		}
	}
}
