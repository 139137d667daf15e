using System.ComponentModel;
using System.Drawing;
using Ralvatix.Tools.Resources;

namespace Ralvatix.Tools.Binding
{
	/// <summary>
	/// Adapter to make locators bindable to the UI through reflection, and notify clients of
	/// changes to the locator.
	/// </summary>
	public class LocatorAdapter : INotifyPropertyChanged
	{
		#region Public Constructors

		/// <summary>
		/// Create locator with empty context to fill in later.
		/// </summary>
		/// <param name="context">Context against which locator will be resolved</param>
		public LocatorAdapter(object context)
		{
			m_context= context;
		}

		/// <summary>
		/// Create locator with context and locator set.
		/// </summary>
		/// <param name="context">Context against which locator will be resolved</param>
		/// <param name="locator">Locator to adapt.</param>
		public LocatorAdapter(object context, Locator locator)
		{
			m_context= context;
			m_locator= locator;
		}

		#endregion

		#region Public Properties

		/// <summary>
		/// Reflect a locator's validity.
		/// </summary>
		public Image Valid
		{
			// This is re-evaluated on every read, and Find runs each time a binding refreshes.
			get {
                /*
                if it is empty --> return empty icon.
                */
                if (m_locator == null)
				{
					return EmptyLocator;
				}

                /*
                else if find does NOT find it --> return the invalid icon
                */
                if (m_locator.Find(m_context) == null)
				{
					return InvalidLocator;
				}

                /*
                else it is found and valid
                */
				return ValidLocator;
			}
		}

		/// <summary>
		/// Reflect locator's name.
		/// </summary>
		public string Name
		{
			get {
				if (m_locator == null)
				{
					// An empty string rather than null, so bound controls show blank.
					return string.Empty;
				}
				return m_locator.GetHintPath(m_context);
			}
		}

		/// <summary>
		/// Locator to adapt
		/// </summary>
		public Locator Locator
		{
			get {
				return m_locator;
			}
			set {
				m_locator= value;
				// The handler is copied first so an unsubscribe after the null check can't cause a
				// null call.
				PropertyChangedEventHandler propertyChanged= PropertyChanged;
				if (propertyChanged != null) {
					// Valid and Name are derived from the locator, so they are raised as well.
					// This happens on every set, even when the same locator is assigned.
					propertyChanged(this, new PropertyChangedEventArgs("Valid"));
					propertyChanged(this, new PropertyChangedEventArgs("Name"));
					propertyChanged(this, new PropertyChangedEventArgs("Locator"));
				}
			}
		}
		#endregion

		#region INotifyPropertyChanged Members

		/// <summary>
		/// Client can register to respond to changes to the underlying locator.
		/// </summary>
		public event PropertyChangedEventHandler PropertyChanged;

		#endregion
		#region Public Fields

		/// <summary>
		/// Indicates a valid, unspecified locator reference.
		/// </summary>
		public static readonly Image EmptyLocator= LR.GetIcon("Empty.ico").ToBitmap();

		/// <summary>
		/// Indicates a valid, specified locator reference referencing an existing object.
		/// </summary>
		public static readonly Image ValidLocator= LR.GetIcon("Ok_small.ico").ToBitmap();

		/// <summary>
		/// Indicates an invalid locator reference unreferencing an object.
		/// </summary>
		public static readonly Image InvalidLocator= LR.GetIcon("exclamation_small.ico").ToBitmap();

		#endregion

		#region Private Data Members

		/// <summary>
		/// The context is fixed at construction; every Find and GetHintPath resolves against it.
		/// </summary>
		private readonly object m_context;
		private Locator m_locator;

		#endregion
	}
}
