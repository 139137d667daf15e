/*
 * Trims a property list to the names a binding needs. Once the base strategy has built its
 * properties, it removes each property whose name is not in the needed list. A null list keeps
 * them all.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Ralvatix.Tools.PropertyGridCustomize;
using Ralvatix.Tools.Utilities;

namespace Ralvatix.ObjectModel.WebServiceBase.Bindings
{
	internal class BindingSyncPropertiesStrategy : MutablePropertiesStrategy
	{
		private readonly IList<string> m_NeededProps;

		internal BindingSyncPropertiesStrategy(IList<string> neededProps)
		{
			m_NeededProps = neededProps;
		}

		protected override void InitProperties()
		{
			base.InitProperties();
			// This must follow the base call, because only then does Properties hold the full set
			// to filter.
			SyncProperties();
		}

		private void SyncProperties()
		{
			if (m_NeededProps == null)
				return;

			var forRemove = new List<string>(Properties.Count);
			// Names are collected first so that Properties is not changed while it is being
			// enumerated. Matching is exact and case-sensitive.
			forRemove.AddRange(
				Properties.Cast<PropertyDescriptor>()
					.Where(_prop => m_NeededProps.FirstOrDefault(n => n.Equals(_prop.Name)) == null)
					.Select(_prop => _prop.Name));

			RemoveProperties(forRemove);
		}

		private void RemoveProperties(IEnumerable<string> names)
		{
			foreach (var name in names)
			{
				for (var i = 0; i < Properties.Count; i++)
				{
					if (Properties[i].Name.Equals(name))
					{
						ArrayUtilities.RemoveAtTroubleShooter(Properties, i);
						break;
					}
				}
			}
		}
	}
}
