/*
 * Adds a select-all verb to the inherited primitive verbs and passes its execution on to the
 * owning mnemoscheme.
 */
using System;
using System.Drawing;
using Ralvatix.GraphicEngine.Resources;
using Ralvatix.Tools;

namespace Ralvatix.GraphicEngine.BasePrimitives
{
	public class MnemoschemeVerbs : PrimitiveVerbs
	{
		#region Constructors
		public MnemoschemeVerbs(Mnemoscheme owner)
			: base(owner)
		{
			var selectAll = new Verb(SelectAllId, Strings.SelectAll, Strings.SelectAllDescription, LR.GetIcon("Empty.ico"));
			Verbs.Add(selectAll);
		}
		#endregion

		#region Public methods
		public override bool DoVerb(Guid id, PointF localPoint, object tag)
		{
			// Inherited verbs are tried first. SelectAllId is checked only when the base reports
			// the id as unhandled, and false tells the caller that neither matched.
			if (base.DoVerb(id, localPoint, tag))
			{
				return true;
			}
			if (id.Equals(SelectAllId))
			{
				((Mnemoscheme)Owner).SelectAll(id, localPoint, tag);
				return true;
			}
			return false;
		}
		#endregion

		#region Private fields
		/// <summary>
		/// This fixed identifier ties the verb registered in the constructor to its branch in
		/// DoVerb.
		/// </summary>
		private static readonly Guid SelectAllId = new Guid("678EF1D8-907F-4D17-BD9A-72704D35E055");
		#endregion
	}
}
