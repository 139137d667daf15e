using Ralvatix.ObjectModel.ProjectManaging;
using Ralvatix.Tools.Scripting.BrowseScripts;
using Ralvatix.Tools.ViewControllers;

namespace Ralvatix.ObjectModel.VerificationServices
{
	/// <summary>
	/// Compile error in a script descriptor; its fix opens the owner and focuses the failing
	/// script.
	/// </summary>
	internal class ScriptDescriptorScriptNoCompileTrouble :
		ProjectItemBoundObjectTrouble
	{
		#region Constructors

		/// <summary>
		/// Конструктор проблемы нерабочего скрипта
		/// </summary>
		/// <param name="name">Имя</param>
		/// <param name="description">Описание</param>
		/// <param name="tag">Тэг с не компилирующимся скриптом</param>
		public ScriptDescriptorScriptNoCompileTrouble(
			string name,
			string description,
			IProjectItemBoundObject tag)
			:
			base(name, description, tag)
		{
		}

		/// <summary>
		/// Конструктор проблемы нерабочего скрипта
		/// </summary>
		/// <param name="name">Имя</param>
		/// <param name="description">Описание</param>
		/// <param name="tag">Тэг с не компилирующимся скриптом</param>
		/// <param name="details">Детали</param>
		public ScriptDescriptorScriptNoCompileTrouble(
			string name,
			string description,
			string details,
			IProjectItemBoundObject tag)
			:
			base(name, description, details, tag)
		{
		}

		#endregion

		#region Implementation of any iterfaces and inheritance

		#region Overrides of Trouble

		public override bool IsHasFix
		{
			get { return true; }
		}

		/// <summary>
		/// Method performs fixing of the <see cref="Trouble"/> item
		/// </summary>
		public override void Fix()
		{
			// The script is focused even when the owner has no view controller.
			using (ViewController vc =
				ViewController.GetViewController(TroubleOwner))
			{
				if (vc != null)
				{
					vc.DoVerb(vc.DefaultVerb);
				}
			}
			// Details carries the "Name: error" text built by the compile rule and is used to find
			// the trouble script.
			ShowTroubleScript.SetActiveFocusTroubleScript(
				TroubleOwner,
				Details);
		}

		#endregion
		#endregion
	}
}
