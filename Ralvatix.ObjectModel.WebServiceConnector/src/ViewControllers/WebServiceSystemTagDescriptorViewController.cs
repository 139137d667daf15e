using System;
using Ralvatix.ObjectModel.ViewControllers;
using Ralvatix.ObjectModel.WebServiceConnector.Resources;
using Ralvatix.Tools;
using Ralvatix.Tools.Utilities;

namespace Ralvatix.ObjectModel.WebServiceConnector.ViewControllers
{
	/// <summary>
	/// Represents an object that has the functionality of a view control for a <see cref="WebServiceSystemTagDescriptor"/> class.
	/// </summary>
	/// <threadsafety static="true" instance="true"/>
	internal sealed class WebServiceSystemTagDescriptorViewController : TagDescriptorViewController
	{
		/// <summary>
		/// Initializes the prototype of this <see cref="ViewController"/>.
		/// </summary>
		protected override void InitializePrototype()
		{
			// The icon is registered after the base initialization, which replaces any default
			// icon index that the base may set.
			base.InitializePrototype();
			DefaultSmallIconIndex = RegisterSmallIcon(LR.GetIcon("SystemTag.ico"));
		}

		/// <summary>
		/// Gets the index of the small icon associated with this <see cref="ViewController"/>.
		/// </summary>
		/// <value>The index of the small icon associated with this <see cref="ViewController"/>.</value>
		public override int SmallIconIndex
		{
			get
			{
				return DefaultSmallIconIndex;
			}
		}

		/// <summary>
		/// Gets -- and sets -- the non-qualified name of this <see cref="ViewController"/>.
		/// </summary>
		/// <value>The non-qualified name of this <see cref="ViewController"/>.</value>
		/// <exception cref="ArgumentNullException"><paramref name="value"/> is null.</exception>
		/// <exception cref="ArgumentException"><paramref name="value"/> is an empty string.</exception>
		/// <exception cref="ReadOnlyObjectException">This controller's view control is read-only.</exception>
		public override string Name
		{
			get
			{
				return base.Name;
			}
			set
			{
				// Setting the current name is a no-op.
				if (TagDescriptor.Name.Equals(value))
				{
					return;
				}
                // Any new name other than "System" is refused through the read-only check; even
                // "System" is never stored, because the setter never writes to base.Name.
                if (value != "System")
				{
					Constraints.CheckNotIsReadOnly(true, "Name");
				}
			}
		}

		/// <summary>
		/// Determines whether or not the verb with the specified Verb ID is enabled for this <see cref="ViewController"/>.
		/// </summary>
		/// <param name="verb">The <see cref="Verb"/> that is to be evaluated.</param>
		/// <returns><see langword="true"/> if the verb with the specified identifier is enabled; otherwise, <see langword="false"/>.</returns>
		protected override bool IsVerbEnabledImpl(Verb verb)
		{
			// The system tag cannot be deleted, whatever the base class allows.
			if (verb.Id == DeleteVerbId)
			{
				return false;
			}
			return base.IsVerbEnabledImpl(verb);
		}
	}
}
