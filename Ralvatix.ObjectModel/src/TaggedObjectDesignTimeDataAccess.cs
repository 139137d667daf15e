using System;
using System.Collections.Generic;
using System.Diagnostics;
using Ralvatix.ObjectModel.ConditionManaging;
using Ralvatix.ObjectModel.DataBase;
using Ralvatix.ObjectModel.Resources;
using Ralvatix.ObjectModel.Trees;
using Ralvatix.Tools;
using Ralvatix.Tools.Alarms;
using Ralvatix.Tools.HostFramework;

namespace Ralvatix.ObjectModel
{
	/// <summary>
	/// TaggedObject设计态读取数据
	/// </summary>
	internal sealed class TaggedObjectDesignTimeDataAccess : IObjectTreeNodeProvider, ITaggedObjectDataAccess, ITaggedObjectConditionsAccess
	{
		#region Constructor

		/// <summary>
		/// TaggedObjectDesignTimeDataAccess的构造函数
		/// </summary>
		public TaggedObjectDesignTimeDataAccess( ObjectTreeNode node )
		{
			// A node that cannot supply the database service fails here, so every other member may
			// assume the service is present.
			_dataBaseService = node.GetService( typeof( IDataBaseService ) ) as IDataBaseService;
			if ( _dataBaseService == null )
			{
				throw new ObjectModelException( Strings.FailedToGetDataBaseService );
			}

			this._node = node;
		}

		#endregion Constructor

		#region Implements IObjectTreeNodeProvider

		/// <summary>
		/// IObjectTreeNodeProvider 成员
		/// </summary>
		public ObjectTreeNode ObjectTreeNode
		{
			get
			{
				return this._node;
			}
		}

		#endregion Implements IObjectTreeNodeProvider

		#region Implements ITaggedObjectDataAccess

		/// <summary>
		/// 确定指定变量是否存在
		/// </summary>
		/// <param name="tag"></param>
		/// <param name="attribute"></param>
		/// <returns></returns>
		public bool ValueExist( string tag, string attribute )
		{
			TagTable tagValueTable;
			long tagRowId;
			// Any lookup failure reads as "does not exist" rather than throwing.
			if ( !this.ObtainTagRowIdAndTagTable( tag, out tagRowId, out tagValueTable ) )
			{
				return false;
			}

			return tagValueTable.IsAttributeValueExist( tagRowId, attribute );
		}

		/// <summary>
		/// 设置指定变量的值
		/// </summary>
		/// <param name="tag"></param>
		/// <param name="attribute"></param>
		/// <param name="value"></param>
		public void SetValue( string tag, string attribute, AttributeValue value )
		{
			TagTable tagValueTable;
			long tagRowId;
			// An unresolved tag makes the write a silent no-op; callers get no signal that nothing
			// was stored.
			if ( !this.ObtainTagRowIdAndTagTable( tag, out tagRowId, out tagValueTable ) )
			{
				return;
			}

			// The value is passed by reference, so the table may change the caller's copy.
			tagValueTable.SetAttributeValuePlain( tagRowId, attribute, ref value );
		}

		/// <summary>
		/// 获得指定变量的值
		/// </summary>
		/// <param name="tag"></param>
		/// <param name="attribute"></param>
		/// <returns></returns>
		public AttributeValue GetValue( string tag, string attribute )
		{
			TagTable tagValueTable;
			long tagRowId;
			// An unresolved tag yields a value whose type and quality are both Null instead of an
			// exception, so callers must check quality.
			if ( !this.ObtainTagRowIdAndTagTable( tag, out tagRowId, out tagValueTable ) )
			{
				AttributeValue badValue = new AttributeValue( AttributeValue.TypeCode.Undefined );
				badValue.Quality = (int)QualityDetailed.Bad;
				return badValue;
			}

			return tagValueTable.GetAttributeValuePlain( tagRowId, attribute );
		}

		/// <summary>
		/// 订阅属性值的改变
		/// </summary>
		/// <param name="tag"></param>
		/// <param name="attribute"></param>
		/// <param name="callback"></param>
		public void Advise( string tag, string attribute, IAttributeChangedCallback callback )
		{
			// 设计态不用考虑订阅
		}

		/// <summary>
		/// 取消订阅属性值的改变
		/// </summary>
		/// <param name="tag"></param>
		/// <param name="attribute"></param>
		/// <param name="callback"></param>
		public void Unadvise( string tag, string attribute, IAttributeChangedCallback callback )
		{
			// 设计态不用考虑订阅
		}

		#endregion Implements ITaggedObjectDataAccess

		#region Implements ITaggedObjectConditionsAccess

		/// <summary>
		/// 确定指定条件是否存在
		/// </summary>
		/// <param name="tag"></param>
		/// <param name="condition"></param>
		/// <returns></returns>
		public bool ConditionExist( string tag, string condition )
		{
			// Condition members throw NotImplementedException at design time, so design-time
			// callers must not reach them.
			throw new NotImplementedException();
		}

		/// <summary>
		/// 获得指定条件
		/// </summary>
		/// <param name="tag"></param>
		/// <param name="condition"></param>
		/// <returns></returns>
		public IAlarmCondition GetCondition( string tag, string condition )
		{
			throw new NotImplementedException();
		}

		/// <summary>
		/// 设置指定条件
		/// </summary>
		/// <param name="tag"></param>
		/// <param name="alarmCondition"></param>
		public void SetCondition( string tag, IAlarmCondition alarmCondition )
		{
			throw new NotImplementedException();
		}

		/// <summary>
		/// 订阅条件值的改变
		/// </summary>
		/// <param name="tag"></param>
		/// <param name="condition"></param>
		/// <param name="callback"></param>
		public void Advise( string tag, string condition, IConditionChangedCallback callback )
		{
			// 设计态不订阅
		}

		/// <summary>
		/// 取消订阅条件值的改变
		/// </summary>
		/// <param name="tag"></param>
		/// <param name="condition"></param>
		/// <param name="callback"></param>
		public void Unadvise( string tag, string condition, IConditionChangedCallback callback )
		{
			// 设计态不订阅
		}

		/// <summary>
		/// 确认消除单次报警
		/// </summary>
		/// <param name="tagName"></param>
		/// <param name="alarmLogItem"></param>
		/// <param name="acknowledgerID"></param>
		/// <param name="comment"></param>
		public void AckUnActiveUnAckedAlarm( string tagName, IAlarmLogItem alarmLogItem, string acknowledgerID, string comment )
		{
			throw new NotImplementedException();
		}

		/// <summary>
		/// 获得报警类型
		/// </summary>
		/// <param name="tagName"></param>
		/// <param name="conditionTypeName"></param>
		/// <param name="conditionType"></param>
		public void GetConditionType( string tagName, string conditionTypeName, out AlarmConditionType conditionType )
		{
			throw new NotImplementedException();
		}

		/// <summary>
		/// 获得指定报警类型的未消除未确认的报警
		/// </summary>
		/// <param name="node"></param>
		/// <param name="tagName"></param>
		/// <param name="conditionTypeName"></param>
		/// <returns></returns>
		public List<IAlarmLogItem> GetUnActiveUnAckedAlarms( ITaggedObjectTreeNode node, string tagName, string conditionTypeName )
		{
			throw new NotImplementedException();
		}

		/// <summary>
		/// 确认消除多次报警
		/// </summary>
		/// <param name="tagName"></param>
		/// <param name="alarmLogItems"></param>
		/// <param name="acknowledgerId"></param>
		/// <param name="comment"></param>
		public void AckUnActiveUnAckedAlarms( string tagName, List<IAlarmLogItem> alarmLogItems, string acknowledgerId, string comment )
		{
			throw new NotImplementedException();
		}

		#endregion Implements ITaggedObjectConditionsAccess

		#region Private methods

		/// <summary>
		/// 获得tag rowId和变量
		/// </summary>
		/// <param name="tag"></param>
		/// <param name="tagRowId"></param>
		/// <param name="tagTable"></param>
		/// <returns></returns>
		private bool ObtainTagRowIdAndTagTable( string tag, out long tagRowId, out TagTable tagTable )
		{
			// Defaults are set first so both out parameters hold defined values on every false
			// return.
			tagRowId = 0;
			tagTable = null;

			// The descriptor table can be absent, so this is checked before any row lookup.
			if ( this._dataBaseService.TagDescriptorTable == null )
			{
				// Tracing is guarded by the switch so the message is only fetched when
				// information-level tracing is on.
				if ( ObjectModelLog.Trace.Switch.ShouldTrace( TraceEventType.Information ) )
				{
					ObjectModelLog.Trace.TraceData( TraceEventType.Information, 0, Strings.TagDescriptorTableIsNull );
				}

				return false;
			}

			// Tag names are resolved within this node's Id, so the same tag name under another
			// node maps to a different row.
			tagRowId = this._dataBaseService.TagDescriptorTable.GetTagRowId( this._node.Id, tag );
			// A row id of -1 means the tag is not found under this node.
			if ( tagRowId == -1 )
			{
				if ( ObjectModelLog.Trace.Switch.ShouldTrace( TraceEventType.Information ) )
				{
					ObjectModelLog.Trace.TraceData( TraceEventType.Information, 0, Strings.FailedToGetTagRowId );
				}

				return false;
			}

			// An empty type id means no type is recorded for the row, so no table can be chosen.
			Guid tagTypeId = this._dataBaseService.TagDescriptorTable.GetTagTypeId( tagRowId );
			if ( tagTypeId == Guid.Empty )
			{
				if ( ObjectModelLog.Trace.Switch.ShouldTrace( TraceEventType.Information ) )
				{
					ObjectModelLog.Trace.TraceData( TraceEventType.Information, 0, Strings.FailedToGetTagDescriptorTypeId );
				}

				return false;
			}

			// Each tag type has its own value table, picked by the type id; a missing table is
			// treated as a failed lookup.
			tagTable = this._dataBaseService.GetTagTable( tagTypeId );
			if ( tagTable == null )
			{
				if ( ObjectModelLog.Trace.Switch.ShouldTrace( TraceEventType.Information ) )
				{
					ObjectModelLog.Trace.TraceData( TraceEventType.Information, 0, Strings.FailedToGetTagTable );
				}

				return false;
			}

			// True only when the row id and the table are both valid.
			return true;
		}

		#endregion Private methods

		#region Private filed

		/// <summary>
		/// 对象树节点
		/// </summary>
		private readonly ObjectTreeNode _node;
		/// <summary>
		/// 数据库访问
		/// </summary>
		private readonly IDataBaseService _dataBaseService;

		#endregion Private filed
	}
}
