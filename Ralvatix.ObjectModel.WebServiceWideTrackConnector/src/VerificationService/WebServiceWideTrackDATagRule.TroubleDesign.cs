/*
 * Checks a DA tag descriptor and reports a WebServiceWideTrackDATagNotFoundTrouble when its
 * WideTrackTagId is Guid.Empty, which means no WideTrack tag has been chosen for it; a null target
 * adds nothing.
 */
using System;
using Ralvatix.ObjectModel.WebServiceWideTrackConnector.Resources;
using Ralvatix.ObjectModel.WebServiceWideTrackConnector.TagManaging;
using Ralvatix.Tools;
using Ralvatix.Tools.VerificationServices;
using Ralvatix.ObjectModel.ProjectManaging;
using Ralvatix.ObjectModel.VerificationServices;

namespace Ralvatix.ObjectModel.WebServiceWideTrackConnector.VerificationService
{
	internal sealed class WebServiceWideTrackDATagRule : Rule
	{
		/// <summary>
		/// Производит проверку описания доступа к тегу.
		/// </summary>
		/// <param name="target">Объект проверяемый на разрешение.</param>
		/// <param name="group">Дерево проблем времени проекта.</param>
		protected override void Check(Object target, TroubleGroup group)
		{
			var descriptor = (WebServiceWideTrackDATagDescriptor)target;
			if (descriptor == null)
				return;

			// The trouble is bound to descriptor.Owner rather than to the descriptor, and its fix
			// climbs one more Owner level before it runs the group's edit-tags verb; the message
			// is formatted with the descriptor's FullName.
			if (descriptor.WideTrackTagId == Guid.Empty)
				group.Troubles.Add(new WebServiceWideTrackDATagNotFoundTrouble(
									String.Format(Strings.Trouble_WebServiceWideTrackTagNotSet, descriptor.FullName),
			                        Strings.Trouble_WebServiceWideTrackNotFound_Desc, 
									descriptor.Owner));
		}
	}
}
