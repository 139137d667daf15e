using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;
using Ralvatix.Reporting.Core.DesignerModel.Utils;
using Ralvatix.Reporting.Core.DesignerModel.XmlSerialization;
using Ralvatix.Tools;
using Ralvatix.Tools.UndoServices;

namespace Ralvatix.Reporting.Core.DesignerModel
{
	/// <summary>
	/// An abstract class to be used as a base for all models like ReportItem or Report.
	/// </summary>
	public abstract class ModelItem : IXmlSerializable, ICloneable, ICustomDirtyState, IDirtyState, IUndoPolicyProvider, IReadOnlyState, IDesignMode, IServiceProvider
	{
		/// <summary>
		/// Gets the instance of <see cref="T:System.IServiceProvider"/>.
		/// </summary>
		/// <value></value>
		[Browsable(false)]
		public abstract IServiceProvider ExternalServices
		{
			get;
		}

		/// <summary>
		/// Gets an undo policy.
		/// </summary>
		/// <value>The undo policy.</value>
		[Browsable(false)]
		public UndoPolicy UndoPolicy
		{
			get
			{
				// Undo defaults to Disabled when there are no services or no UndoPolicy is
				// registered.
				UndoPolicy policy = UndoPolicy.Disabled;
				IServiceProvider services = ExternalServices;
				if (services != null)
				{
					UndoPolicy uPolicy = (UndoPolicy)services.GetService(typeof(UndoPolicy));
					if (uPolicy != null)
					{
						policy = uPolicy;
					}
				}
				return policy;
			}
		}

		/// <summary>
		/// Gets or sets a value indicating whether this object is in design mode.
		/// </summary>
		/// <value><c>true</c> if this instance is design mode; otherwise, <c>false</c>.</value>
		[Browsable(false)]
		public virtual bool IsDesignMode
		{
			get { return _isDesignMode; }
			set
			{
				_isDesignMode = value;
				// The event fires on every assignment, even when the value does not change.
				OnDesignModeChanged();
			}
		}

		/// <summary>
		/// Creates a clone version of the caller-instance.
		/// </summary>
		/// <returns>A reference to the newly-created instance.</returns>
		public virtual object Clone()
		{
			// Make a shallow copy of the object
			ModelItem newItem = (ModelItem)MemberwiseClone();

			//! Clear all object-references, since only the "primitive" types should be copied "as is."
			newItem.IsReadOnlyChanged = null;
			// Descriptors capture the source instance, so the clone gets an empty map instead. A
			// subclass must register again, or the clone's ReadXml skips every element and
			// WriteXml writes nothing.
			newItem._xmlSerializableMembers = new Dictionary<string, IXmlSerializableMemberDescriptor>(_xmlSerializableMembers.Count);


			// Cloning raises the dirty flag of the new object.
			newItem._isDirty = true;

			return newItem;
		}

		/// <summary>
		/// New objects start dirty.
		/// </summary>
		private bool _isDirty = true;

		/// <summary>
		/// Gets or sets a value indicating the object changes order.
		/// </summary>
		/// <value><c>true</c> if this instance is dirty; otherwise, <c>false</c>.</value>
		[Browsable(false)]
		public virtual bool IsDirty
		{
			get { return _isDirty; }
			set { _isDirty = value; }
		}

		/// <summary>
		/// Resets the "Dirty" state of the object.
		/// </summary>
		public virtual void ResetDirty()
		{
			_isDirty = false;
		}

		/// <summary>
		/// Returns the XSD schema abstaract that described the strucutre of the serialized object.
		/// </summary>
		/// <returns></returns>
		public XmlSchema GetSchema()
		{
			return null;
		}

		/// <summary>
		/// Reads the instance from a stream of XML tags.
		/// </summary>
		/// <param name="reader">The reader.</param>
		public virtual void ReadXml(XmlReader reader)
		{
			// This reads sibling elements until the parent's end element, which is left
			// unconsumed, or until EOF. Each descriptor must advance the reader past its element,
			// or the loop repeats on the same node.
			while (!reader.EOF && (reader.NodeType != XmlNodeType.EndElement))
			{
				IXmlSerializableMemberDescriptor member;

				// Element names match registered names exactly, case included.
				if (_xmlSerializableMembers.TryGetValue(reader.Name, out member))
				{
					member.XmlDeserialize(reader);
				}
				else
				{
					reader.Skip();
				}
			}
		}

		/// <summary>
		/// Writes the instance to a stream of XML tags.
		/// </summary>
		/// <param name="writer">The writer.</param>
		public virtual void WriteXml(XmlWriter writer)
		{
			foreach (IXmlSerializableMemberDescriptor descriptor in _xmlSerializableMembers.Values)
			{
				descriptor.XmlSerialize(writer);
			}
		}


		/// <summary>
		/// Gets service with the type specified.
		/// </summary>
		/// <param name="serviceType">Type of the object to return.</param>
		/// <returns>an instance of <paramref name="serviceType"/></returns>
		public virtual object GetService(Type serviceType)
		{
			if (ExternalServices == null)
			{
				return null;
			}

			return ExternalServices.GetService(serviceType);
		}

		/// <summary>
		/// Gets service with the type specified.
		/// </summary>
		/// <typeparam name="T">Type of the object to return.</typeparam>
		/// <returns>an instance of <typeparamref name="T"/></returns>
		public virtual T GetService<T>()
		{
			if (ExternalServices != null)
			{
				// With no services, the default of T is returned. A missing service requested as a
				// value type throws on the cast.
				return (T)ExternalServices.GetService(typeof(T));
			}
			return default(T);
		}

		protected void RegisterXmlSerializableMember(IXmlSerializableMemberDescriptor descriptor)
		{
			// Duplicate names throw, which is why a clone needs a fresh map before registering
			// again.
			if (_xmlSerializableMembers.ContainsKey(descriptor.MemberName))
			{
				throw new ReportingException(Resources.Strings.MemberWithGivenNameAlreadyRegistered);
			}

			_xmlSerializableMembers[descriptor.MemberName] = descriptor;
		}

		protected virtual Transaction CreatePropertyChangeUndoTransaction<PropertyType>(string transactionName, string propertyName, PropertyType oldValue)
		{
			// Derived classes can override this to change how undo entries are created for the
			// setters that call it.
			return PropertyCommand<PropertyType>.CreateTransaction(UndoPolicy, transactionName, this, propertyName, oldValue);
		}

		private Dictionary<string, IXmlSerializableMemberDescriptor> _xmlSerializableMembers = new Dictionary<string, IXmlSerializableMemberDescriptor>();

		#region IReadOnlyState Members

		// Note, that the field "_isDesignMode" is set to "true",
		// so the new-created object will be "updateable" by default.
		// If you create a new report item, then the ReportDesignMode
		// should be initialized by the value from ReportItemsContainer consistently.
		private bool _isDesignMode = true;

		///<summary>
		///Fired when the <see cref="P:Ralvatix.Tools.IReadOnlyState.IsReadOnly"></see> value is changed
		///</summary>
		public event PropertyChangedEventHandler IsReadOnlyChanged;

		/// <summary>
		/// Gets a myself instance IsReadOnly boolean object property.
		/// </summary>
		/// <value></value>
		[Browsable(false)]
		public bool IsReadOnly
		{
			get
			{
				// Read-only is exactly the inverse of design mode, and GetPropertyReadOnlyState
				// applies it to every property name alike.
				return !IsDesignMode;
			}
		}

		/// <summary>
		/// Gets the read-only state of the specified property.
		/// </summary>
		/// <param name="propertyName">The name of the property to check for read-only attribute.</param>
		/// <returns>
		/// 	<value>true</value> if the specified property is read-only, otherwise - <value>false</value>.
		/// </returns>
		public bool GetPropertyReadOnlyState(string propertyName)
		{
			return IsReadOnly;
		}

		private void OnDesignModeChanged()
		{
			if (IsReadOnlyChanged != null)
			{
				IsReadOnlyChanged(this, new PropertyChangedEventArgs("IsReadOnly"));
			}
		}

		#endregion
	}
}
