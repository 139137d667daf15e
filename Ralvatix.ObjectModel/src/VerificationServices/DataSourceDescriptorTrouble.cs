/*
 * Describes a verification trouble raised against a data source descriptor and bound to a
 * project-item-bound owner. Its Fix action opens the owner's view controller. When that controller
 * is a PresentationViewController, it runs the verb for editing data sources and parameters.
 */
using System.Diagnostics.CodeAnalysis;
using Ralvatix.ObjectModel.ProjectManaging;
using Ralvatix.ObjectModel.ViewControllers;
using Ralvatix.Tools.ViewControllers;

namespace Ralvatix.ObjectModel.VerificationServices
{
	public class DataSourceDescriptorTrouble : ProjectItemBoundObjectTrouble
	{
        #region Constructors
		
		/// <summary>
		/// The short form passes an empty details string to the full constructor.
		/// </summary>
		public DataSourceDescriptorTrouble(string name, string description, IProjectItemBoundObject troubleOwner) : this(name, description, string.Empty, troubleOwner)
        {
        }

		public DataSourceDescriptorTrouble(string name, string description, string details, IProjectItemBoundObject troubleOwner) : base (name, description, details, troubleOwner)
        {
        }

        #endregion

		#region Properties

		public override bool IsHasFix
		{
			[ExcludeFromCodeCoverage]
			get { return true; }
		}

		#endregion

		#region Methods

		/// <summary>
		/// Any controller other than a PresentationViewController is ignored. The controller is
		/// disposed in either case.
		/// </summary>
		public override void Fix ()
		{
			using (ViewController viewController = ViewController.GetViewController(TroubleOwner))
			{
				var presentationViewController = viewController as PresentationViewController;
				if (presentationViewController != null)
				{
					presentationViewController.DoVerb(PresentationViewController.EditDataSourcesAndParametersVerbId);
				}
			}
		}

		#endregion
		}


}
