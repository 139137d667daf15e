/*
 * Describes the desktop as an acknowledgement area that has a fixed Guid and a display name and is
 * not available in imitation. It gathers the alarm condition locators of every presentation
 * currently open in desktop windows. Equality and hashing rely only on the Guid.
 */
using System;
using System.Collections.Generic;
using Ralvatix.ObjectModel.Binding;
using Ralvatix.ObjectModel.ConditionManaging;
using Ralvatix.SCADA.Core.Binding;
using Ralvatix.Tools.Binding;

namespace Ralvatix.SCADA.Core.Desktops
{
	[Serializable]
	sealed class DesktopAcknowledgementArea : IAcknowledgementArea
	{
		public static readonly Guid Id = new Guid("{BE9D3817-6F33-463e-8F17-9A23F8DEAF9D}");

		#region Implementation of IIdentified

		public Guid ID { get { return Id; } }

		#endregion

		#region Implementation of IAcknowledgementArea

		public string DisplayName { get { return Resources.Strings.Desktop; } }

		public bool AvailableInImitation { get { return false; } }

		public IList<AlarmConditionLocator> GetConditionLocators(Ralvatix.ObjectModel.PresentationManaging.IPresentation ownerPresentation)
		{
			return GetConditionLocatorsInternal(ownerPresentation);
		}

		#endregion

		public override string ToString()
		{
			return DisplayName;
		}

		public override bool Equals(object obj)
		{
			var o = obj as IAcknowledgementArea;
			// Compares only the ID, so any IAcknowledgementArea with the same Guid counts as equal
			// whatever its type, which keeps this consistent with GetHashCode.
			return o != null && ID.Equals(o.ID);
		}

		public override int GetHashCode()
		{
			return ID.GetHashCode();
		}

		/// <summary>
		/// For each opened presentation locator, it loads the combined locator from the absolute
		/// path resolved against the context, finds the presentation through the base locator, and
		/// appends that presentation's condition locators; with nothing open the list is empty.
		/// </summary>
		private static IList<AlarmConditionLocator> GetConditionLocatorsInternal(object context)
		{
			var res = new List<AlarmConditionLocator>();
			foreach (var presentationLocator in DesktopWindowManager.GetOpenedPresentationLocators())
			{
				var combined = MnemoschemeCombinedConditionLocator.Load(presentationLocator.ConvertToAbsolute(context), PathType.Absolute);
				var presentation = presentationLocator.BaseLocator.Find(context);
				foreach (var locator in combined.GetConditionLocators(presentation, null))
					res.Add(locator);
			}

			return res;
		}
	}
}
