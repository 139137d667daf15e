/*
 * Declares the contracts of a XAML presentation, which bundles presentation, project binding,
 * read-only, visiting, security, naming and data-source roles and exposes its XamlView.
 */
using Ralvatix.ObjectModel.PresentationManaging;
using Ralvatix.ObjectModel.ProjectManaging;
using Ralvatix.Tools;
using Ralvatix.Tools.DataSources;
using Ralvatix.Tools.Security;
using Ralvatix.Tools.TreeWalking;

namespace Ralvatix.ObjectModel.XamlPresentation
{
	#region Интерфейсы (Interfaces)
	public interface IXamlPresentation : IPresentation, IProjectItemBoundObject, IReadOnlyState, IVisitable, ISecurityObject, INamed,
		IDataSourcesAndParametersDescriptorsProvider
	{
		XamlView XamlView { get; }
	}

	public interface IXamlScript
	{
		/// <summary>
		/// Receives the root UI element together with a set of named framework elements keyed by
		/// string.
		/// </summary>
		void InitializeElements(System.Windows.UIElement root, System.Collections.Generic.IDictionary<string, System.Windows.FrameworkElement> namedElements);
	}
	#endregion Интерфейсы (Interfaces)
}
