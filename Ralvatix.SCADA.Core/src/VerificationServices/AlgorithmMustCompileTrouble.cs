using System;
using Ralvatix.ObjectModel.PresentationManaging;
using Ralvatix.Tools.Scripting.Algorithms;
using Ralvatix.Tools.Scripting.BrowseScripts;
using Ralvatix.Tools.VerificationServices;
using Ralvatix.Tools.ViewControllers;

namespace Ralvatix.SCADA.Core.VerificationServices
{
	/// <summary>
	/// Missing from the first commit: a reaction or animation script of a presentation (not of a
	/// diagram primitive) that does not compile. Its fix opens the presentation at the script.
	/// </summary>
	public class AlgorithmMustCompileTrouble : Trouble
	{
		private readonly Presentation m_presentation;
		private readonly Algorithm m_algorithm;

		public AlgorithmMustCompileTrouble(String name, String description, String details, bool isWarning,
			Presentation presentation, Algorithm algorithm)
			: base(name, description, details, isWarning)
		{
			m_presentation = presentation;
			m_algorithm = algorithm;
		}

		public Presentation Presentation
		{
			get { return m_presentation; }
		}

		public override bool IsHasFix
		{
			get { return m_presentation != null; }
		}

		public override void Fix()
		{
			using (ViewController viewController = ViewController.GetViewController(m_presentation))
			{
				if (viewController != null)
				{
					viewController.DoVerb(viewController.DefaultVerb);
				}
			}
			if (m_algorithm != null && m_algorithm.Client != null)
			{
				ShowTroubleScript.SetActiveFocusTroubleScript(m_presentation, m_algorithm.Client, Details);
			}
		}
	}
}
