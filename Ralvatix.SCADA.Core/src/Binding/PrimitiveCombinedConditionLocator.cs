using System;
using System.Collections.Generic;
using Ralvatix.GraphicEngine;
using Ralvatix.ObjectModel.Binding;
using Ralvatix.SCADA.Core.Mnemoschemes;
using Ralvatix.Tools.Binding;

namespace Ralvatix.SCADA.Core.Binding
{
	/// <summary>
	/// Missing from the first commit: the combined alarm conditions of one primitive (by name) of the
	/// diagram the owner locator finds, gathered as <see cref="MnemoschemeCombinedConditionLocator"/>
	/// gathers those of the whole diagram.
	/// </summary>
	[Serializable]
	internal sealed class PrimitiveCombinedConditionLocator : MnemoschemeCombinedConditionLocator
	{
		private readonly string m_primitiveName;

		private PrimitiveCombinedConditionLocator(Locator ownerLocator, string primitiveName, PathType pathType)
			: base(ownerLocator, pathType)
		{
			m_primitiveName = primitiveName;
		}

		public override IList<AlarmConditionLocator> GetConditionLocators(object context, object requestor)
		{
			var presentation = OwnerLocator.Find(context) as IMnemoSchemePresentation;
			Primitive primitive = presentation != null && presentation.Mnemoscheme != null
				? presentation.Mnemoscheme.GetPrimitive(m_primitiveName) : null;
			if (primitive == null)
				return new List<AlarmConditionLocator>();
			return GetConditionLocators(context, primitive, requestor);
		}

		internal static PrimitiveCombinedConditionLocator Load(Locator ownerLocator, string primitiveName, PathType pathType)
		{
			var locator = new PrimitiveCombinedConditionLocator(ownerLocator, primitiveName, pathType);
			locator.Initialize(ownerLocator, null, pathType);
			return locator;
		}
	}
}
