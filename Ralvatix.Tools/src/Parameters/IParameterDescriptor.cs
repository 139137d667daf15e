/*
 * Describes a parameter's design-time definition: its Guid, prompt, data type, default and
 * available values each paired with a ParameterValueType, and flags for hidden, multiple, blank
 * and null values. It also brings in naming, cloning, custom serialization, visiting, dirty-state,
 * read-only and change notification contracts.
 */
using System;
using System.ComponentModel;
using Ralvatix.Tools.CustomSerialize;
using Ralvatix.Tools.TreeWalking;
using Ralvatix.Tools.ViewControllers.Trees;

namespace Ralvatix.Tools.Parameters
{
	public interface IParameterDescriptor: INamed, ICloneable, ICustomSerializable, IVisitable, IDirtyState, INotifyPropertyChanged, IReadOnlyState, IClipboardBoundObject
	{
		Guid ParameterID
		{
			get;
			set;
		}

		string Prompt
		{
			get;
			set;
		}

		bool Hidden
		{
			get;
			set;
		}

		Type DataType
		{
			get;
			set;
		}

		object DefaultValue
		{
			get;
			set;
		}

		ParameterValueType DefaultValueType
		{
			get;
			set;
		}

		object AvailableValue
		{
			get;
			set;
		}

		ParameterValueType AvailableValueType
		{
			get;
			set;
		}

		bool MultiValue
		{
			get;
			set;
		}

		bool AllowBlankValue
		{
			get;
			set;
		}

		bool AllowNullValue
		{
			get;
			set;
		}

		/// <summary>
		/// Typed as object, so any instance can be set as the owner.
		/// </summary>
		object Owner
		{
			get;
			set;
		}

		event EventHandler<NameChangedEventArgs> NameChanged;
	}
}
