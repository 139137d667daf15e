/*
 * Trend-related tag filter that combines a has-pen check with a history settings group check.
 * Match returns true while this filter is off; otherwise it requires both sub-filters to pass,
 * checking the pen first. Configure passes the service provider to this object and to both
 * sub-filters, and the group filter uses it to query group names. CreateControl stacks both
 * sub-filter editors in one pager.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using Ralvatix.ObjectModel.Resources;
using Ralvatix.ObjectModel.SortingFiltering.Design;
using Ralvatix.ObjectModel.TagManaging;
using Ralvatix.Tools.SortFilterSelect;

namespace Ralvatix.ObjectModel.SortingFiltering
{
	[Serializable]
	public class TrendFilterStrategy : ActionBase
	{
		private readonly TagIsHasPenFilter _tagIsHasPenfilter;
		private readonly HistorySettingsGroupFilter _historySettingsGroupFilter;

		public override string ActionName
		{
			get { return Strings.TagTrendFilterActionName; }
		}

		public override Icon Icon
		{
			get { return LR.GetIcon("AGraph.ico"); }
		}

		public TrendFilterStrategy()
		{
			_tagIsHasPenfilter = new TagIsHasPenFilter();
			_historySettingsGroupFilter = new HistorySettingsGroupFilter();

			Enable = false;
			IsExistPen = true;
		}

		public TrendFilterStrategy(bool enable, bool existPen, List<string> settingsGroupNames)
		{
			_tagIsHasPenfilter = new TagIsHasPenFilter();
			_historySettingsGroupFilter = new HistorySettingsGroupFilter();

			Enable = enable;
			IsExistPen = existPen;
		}

		public bool Match(TagDescriptor tagDescriptor)
		{
			if (!Enable)
				return true;

			var res = true;
			// Each sub-filter also checks its own Enable flag, so a sub-filter left off passes
			// every tag even while this filter is on.
			res = res && _tagIsHasPenfilter.Match(tagDescriptor);
			res = res && _historySettingsGroupFilter.Match(tagDescriptor);

			return res;
		}

		/// <summary>
		/// Устанавливает сервис провайдер для объекта и его суб фильтров, отвечающих за определение контролов и групп истории настроек
		/// </summary>
		public override void Configure(IServiceProvider serviceProvider)
		{
			base.Configure(serviceProvider);
			_tagIsHasPenfilter.Configure(serviceProvider);
			_historySettingsGroupFilter.Configure(serviceProvider);
		}

		public bool IsExistPen { get; set; }

		public override Control CreateControl()
		{
			var pagerControl = new PagerControl();
			pagerControl.AddControl(_tagIsHasPenfilter.CreateControl());
			pagerControl.AddControl(_historySettingsGroupFilter.CreateControl());
			return pagerControl;
		}

		public override object Clone()
		{
			var trendFilterStrategy = (TrendFilterStrategy)MemberwiseClone();
			trendFilterStrategy.IsExistPen = IsExistPen;

			return trendFilterStrategy;
		}
	}
}
