namespace Ralvatix.Reporting.Core.DesignerModel.Table
{
	using System;

	using Ralvatix.Tools.Utilities;

	/// <summary>
	/// Represents detail information for the table.
	/// </summary>
	internal class TableDetails : TableSection
	{
		#region Fields (3) 

		/// <summary>
		/// Stays null until grouping is read from XML or cloned, so every use checks for null
		/// first.
		/// </summary>
		private GroupingDescriptor _grouping;
		private SortingDescriptor _sorting;
		private VisibilityDescriptor _visibility;

		#endregion Fields 

		#region Constructors (1) 

		/// <summary>
		/// Initializes a new instance of the TableDetails class
		/// </summary>
		/// <param name="owner">The table containing the details</param>
		public TableDetails(TableReportItem owner)
			: base(owner)
		{
			// Visibility and sorting are always created here, so dirty checks and resets use them
			// without a null check.
			this._visibility = new VisibilityDescriptor();
			this._sorting = new SortingDescriptor(this);

            // Add the serializable members
            RegisterXmlSerializableMembers();
		}

		#endregion 

		#region Properties (8) 

		/// <summary>
		/// Gets the visibility descriptor for the table cell
		/// </summary>
		public VisibilityDescriptor Visibility
		{
			get { return this._visibility; }
		}

		/// <summary>
		/// The sorting specification
		/// </summary>
		public SortingDescriptor Sorting
		{
			get { return this._sorting; }
		}

		/// <summary>
		/// Gets or sets a value indicating if the element is dirty or not
		/// </summary>
		public override bool IsDirty
		{
			get
			{
				if (base.IsDirty)
				{
					return true;
				}

				// Grouping can be null, so it counts as clean when absent.
				if ((this._grouping != null) && (this._grouping.IsDirty))
				{
					return true;
				}

				if (this._sorting.IsDirty)
				{
					return true;
				}

				if (this._visibility.IsDirty)
				{
					return true;
				}

				return false;
			}
			// Setting only marks the base state; the descriptors keep their own dirty flags, so
			// setting false does not clear them. Use ResetDirty for that.
			set { base.IsDirty = value; }
		}

		#endregion Properties 

		#region Methods (5) 

		/// <summary>
		/// Resets the dirty state of the details
		/// </summary>
		public override void ResetDirty()
		{
			base.ResetDirty();

			if (this._grouping != null)
			{
				this._grouping.ResetDirty();
			}

			this._sorting.ResetDirty();
			this._visibility.ResetDirty();
		}

		#region ICloneable implementation

		public override object Clone()
		{
			// Get the clone of the base class
			var clone = (TableDetails)base.Clone();

			// Clone the individual components of the details
			clone._visibility = (VisibilityDescriptor)this._visibility.Clone();

			// The sorting descriptor is rebuilt around the clone so that it points at the clone
			// and not at this instance.
			if (this._sorting != null)
			{
				clone._sorting =
					new SortingDescriptor(clone, ArrayUtilities.DeepClone<SortByDescriptor>(this._sorting));
			}

			if (this._grouping != null)
			{
				clone._grouping = (GroupingDescriptor)this._grouping.Clone();
			}

            // registering new cloned members
            clone.RegisterXmlSerializableMembers();

			// Registration is repeated because the registered delegates read this instance's
			// fields; without it the clone would serialize the original's descriptors.
			return clone;
		}

		#endregion
        
		#endregion Methods

		private void RegisterXmlSerializableMembers()
		{
			RegisterXmlSerializableMember(new Ralvatix.Reporting.Core.DesignerModel.XmlSerialization.ConditionalXmlSerializableMemberDescriptor<VisibilityDescriptor>("Visibility",
				delegate
				{
					// Read through the field on every call, so a descriptor replaced later is
					// still the one written.
					return _visibility;
				}, delegate (System.Xml.XmlReader reader)
				{
                    Ralvatix.Reporting.Core.DesignerModel.XmlSerialization.XmlDeserializationUtils.ReadXmlSerializableMember(reader, _visibility);
				}, delegate (VisibilityDescriptor value)
				{
					// Visibility is written only when it has been overridden, so default
					// visibility adds nothing to the XML.
					return value != null && value.IsOverridden;
				}));

			RegisterXmlSerializableMember(new Ralvatix.Reporting.Core.DesignerModel.XmlSerialization.CollectionXmlSerializableMemberDescriptor("Sorting",
				delegate
				{
					return _sorting;
				}, delegate (System.Xml.XmlReader reader)
				{
                    // Reads into the existing sorting collection rather than replacing it, so the
                    // descriptor bound to this details object is kept.
                    Ralvatix.Reporting.Core.DesignerModel.XmlSerialization.XmlDeserializationUtils.ReadXmlSerializableMember(reader, _sorting);
				}));

			RegisterXmlSerializableMember(new Ralvatix.Reporting.Core.DesignerModel.XmlSerialization.ConditionalXmlSerializableMemberDescriptor<GroupingDescriptor>("Grouping",
				delegate
				{
					return _grouping;
				}, delegate (System.Xml.XmlReader reader)
				{
					// Grouping is replaced by a newly deserialized object, unlike visibility and
					// sorting, which are filled in place.
					_grouping = Ralvatix.Reporting.Core.DesignerModel.XmlSerialization.XmlDeserializationUtils.DeserializeNameAttributedMember<GroupingDescriptor>(reader);
				}, delegate (GroupingDescriptor value)
				{
					return value != null && value.IsOverridden;
				}));
		}
	}
}
