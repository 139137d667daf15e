/*
 * Verification support for graphic primitives that passes grouping on to the primitive's owner
 * object. As a result, troubles on a primitive appear in the group of the object that contains it.
 * Targets that are not a Primitive get Guid.Empty and no group. GetFullName builds a dotted path
 * that starts with the project name.
 */
using System;
using Ralvatix.Tools;
using Ralvatix.Tools.Utilities;
using Ralvatix.Tools.Collections;
using Ralvatix.Tools.VerificationServices;

using Ralvatix.GraphicEngine;
using Ralvatix.ObjectModel.ProjectManaging;
using Ralvatix.ObjectModel.PresentationManaging;
using Ralvatix.ObjectModel.VerificationServices;
using Ralvatix.InterfaceProvider;


using OBM = Ralvatix.ObjectModel;
using HST = Ralvatix.ObjectModel.HistoricalService;



namespace Ralvatix.ObjectModel.HistoricalService.VerificationServices
{
	public class PrimitiveVerificationSupport : ProjectItemBoundObjectVerificationSupport
	{
		public override Guid GetGroupId(object target)
		{
			if (target is Primitive)
			{
				Primitive primitive = (Primitive)target;
				// The group id comes from the base support applied to the owner, not to the
				// primitive itself.
				return base.GetGroupId(primitive.OwnerObject);
			}
			return Guid.Empty;
		}

		public override TroubleGroup CreateGroup(object target)
		{
			if (target is Primitive)
			{
				Primitive primitive = (Primitive)target;
				return base.CreateGroup(primitive.OwnerObject);
			}
			// Returning null means no group is created for a target that is not a Primitive.
			return null;
		}

		public override string GetFullName(object target)
		{
			// A null target casts to null and yields an empty name, while any other non-Primitive
			// target throws InvalidCastException.
			Primitive primitive = (Primitive)target;
			if (primitive != null)
			{
				Presentation presentation = primitive.OwnerObject as Presentation;
				if (presentation != null)
				{
					// Project "P", item "Screens", presentation "Main" and primitive "Pen1" give
					// "P.Screens.Main.Pen1".
					return Project.Instance.Name + "." + presentation.ProjectItem.Name + "." + presentation.FullName + "." + primitive.FullName;
				}
				// When the owner is not a Presentation, only the project name and the primitive's
				// own full name are used.
				return Project.Instance.Name + "." + primitive.FullName;
			}
			return string.Empty;
		}

		public static void Register()
		{
			VerificationManager.RegisterVerificationSupport(typeof(Primitive), new PrimitiveVerificationSupport());
		}
	}
}
