/*
 * Maps report item class names to factory delegates so report items can be created from a name.
 * Each name can be registered once. Creation looks the name up and calls its factory, returning
 * null for unknown names, and a text report item is the fallback default.
 */
using System;
using System.Collections.Generic;
using Ralvatix.Tools.Utilities;

namespace Ralvatix.Reporting.Core.DesignerModel
{
	internal static class ReportItemsCreationManager
	{
		#region Internal methods
		public static void RegisterReportItemClass(string className, ReportItemFactoryMethod factoryMethod)
		{
			Constraints.CheckNotNullOrEmpty(className, "className");
			Constraints.CheckNotNull(factoryMethod, "factoryMethod");

			// Checked explicitly so a second registration raises a ReportingException instead of
			// silently replacing the first factory.
			if (_reportItemsFactoriesMethodsMap.ContainsKey(className))
			{
				throw new ReportingException(Resources.Strings.ReportItemClassNameAlreadyRegistered);
			}

			_reportItemsFactoriesMethodsMap[className] = factoryMethod;
		}

		public static ReportItem CreateReportItemInstance(string className)
		{
			Constraints.CheckNotNullOrEmpty(className, "className");

			ReportItemFactoryMethod factoryMethod;
			if (!_reportItemsFactoriesMethodsMap.TryGetValue(className, out factoryMethod))
			{
				// An unknown name is not an error here; callers get null and must handle it.
				return null;
			}

			return factoryMethod();
		}

		public static ReportItem CreateDefaultReportItemInstance(IServiceProvider services)
		{
			// The services argument is not used.
			return new TextReportItem();
		}
		#endregion

		#region Private fields
		private static readonly Dictionary<string, ReportItemFactoryMethod> _reportItemsFactoriesMethodsMap = new Dictionary<string, ReportItemFactoryMethod>();
		#endregion
	}
}
