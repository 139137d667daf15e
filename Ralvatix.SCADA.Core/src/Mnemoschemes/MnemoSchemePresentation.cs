/*
 * Wraps a graphic-engine mnemoscheme as a presentation of a tagged object, and decides where that
 * scheme lives and when it is loaded, saved, cloned and drawn. While the presentation has no
 * project item, the scheme is held strongly. Once a project item is attached, the scheme is
 * written to that item's custom-object stream under m_id and kept only through a weak reference.
 * From then on, the Mnemoscheme property reloads it on demand. Library presentations never use
 * their own stream; they show a read-only clone of the prototype presentation with the same name.
 * Serialization embeds the scheme unless the context is a ProjectSerializationContext, in which
 * case only the id travels.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Data;
using System.Runtime.Serialization;
using System.Security.Permissions;
using System.Text;
using Ralvatix.GraphicEngine.Algorithms.Reactions;
using Ralvatix.GraphicEngine.Collections;
using Ralvatix.ObjectModel.Binding;
using Ralvatix.ObjectModel.PresentationManaging;
using Ralvatix.SCADA.Core.Resources;
using Ralvatix.Tools.Binding;
using Ralvatix.Tools.DataSources;
using Ralvatix.Tools.Security;
using Ralvatix.GraphicEngine;
using Ralvatix.InterfaceProvider.Interfaces;
using Ralvatix.ObjectModel;
using Ralvatix.ObjectModel.ProjectManaging;
using Ralvatix.ObjectModel.ReservationManaging;
using Ralvatix.ObjectModel.Trees;
using Ralvatix.Tools;
using Ralvatix.Tools.CustomSerialize;
using Ralvatix.Tools.Logging;
using Ralvatix.Tools.TreeWalking;
using Ralvatix.Tools.Utilities;

namespace Ralvatix.SCADA.Core.Mnemoschemes
{
	/// <summary>
	/// Presentation object for Mnemoscheme
	/// </summary>
	[Serializable]
	[LDisplayName( "MnemoSchemePresentationName" )]
    [ValidParent(typeof(TaggedObject))]
    public class MnemoSchemePresentation : Presentation, IMnemoSchemePresentation, IThumbnailPreview
	{
		#region Fields
		/// <summary>
		/// Version of Serialization
		/// </summary>
		private const int Version = 2;

		/// <summary>
		/// Unique id of the stored mnemoscheme
		/// </summary>
		private Guid m_id = Guid.Empty;

		/// <summary>
		/// Strong reference to Ralvatix.GraphicEngine.Mnemoscheme
		/// </summary>
		private Mnemoscheme m_mnemoScheme;

		/// <summary>
		/// Storage weak reference to Ralvatix.GraphicEngine.Mnemoscheme
		/// </summary>
        private WeakReference m_mnemoSchemeReference = new WeakReference(null);

		/// <summary>
		/// True if mnemoscheme is not initialized
		/// </summary>
        private bool m_isNotInitialized;

		/// <summary>
		/// Mnemoschemes collection
		/// </summary>
		[NonSerialized]
        private PrimitiveSerializableCollection m_primitiveCollection;

		/// <summary>
		///  True if is in CloneWithContext -> AssingnLibraryPart method
		/// </summary>
        private bool m_isInAssingnLibraryPart;

        /// <summary>
        /// UTC time of the last Save that actually wrote a dirty scheme; stays MinValue until then,
        /// or when read from a version 1 stream that has no timestamp.
        /// </summary>
        private DateTime m_timeStamp = DateTime.MinValue;

		#endregion Fields

		#region Constructors

		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="name">Name for tablet</param>
		public MnemoSchemePresentation(string name)
			: base(name)
		{
			// A fresh id gives this presentation its own custom-object stream key, separate from
			// every other presentation in the project item.
			m_id = Guid.NewGuid();
			m_mnemoScheme = new Mnemoscheme();
			m_mnemoScheme.OwnerObject = this;
			m_mnemoScheme.Name = Name;
            // There is no project item yet, so OnOpen is deferred until the first access after one
            // is attached (see PeekMnemoscheme and the Mnemoscheme getter).
            m_isNotInitialized = true;
		}


		/// <summary>
		/// Serialization Constructor
		/// </summary>
		/// <param name="info"><see cref="SerializationInfo"/></param>
		/// <param name="context"><see cref="StreamingContext"/></param>
		protected MnemoSchemePresentation(SerializationInfo info,
			StreamingContext context)
			: base(info, context)
		{
			Constraints.CheckNotNull(info, "info");
            // The id is always present; the scheme itself is embedded only for non-project
            // contexts, mirroring GetObjectData.
            m_id = (Guid)info.GetValue("MnemoschemeID", typeof(Guid));
            if (!(context.Context is ProjectSerializationContext))
            {
                // The collection is kept raw here and turned into m_mnemoScheme only in
                // OnCompleteLoading, after the whole object graph has been deserialized.
                m_primitiveCollection = (PrimitiveSerializableCollection)info.GetValue(
                    "Mnemoscheme", typeof(PrimitiveSerializableCollection));
            }
		}

		/// <summary>
        /// Initializes a new instance of the <see cref="MnemoSchemePresentation"/> class.
		/// </summary>
        /// <param name="deserializer">The deserializer.</param>
        public MnemoSchemePresentation(ICustomDeserializer deserializer)
			: base(deserializer)
		{
			// Fields must be read in the same order Serialize writes them: base data, version, id,
			// optional scheme, timestamp ticks.
			var version = deserializer.ReadInt32();
			Constraints.CheckVersion(version, Version);
			m_id = CustomSerializerHelper.ReadGuid(deserializer);
            if (!(deserializer.Context is ProjectSerializationContext))
            {
                // A scheme read here is held strongly; if a project item is attached later,
                // OnProjectItemChanged writes it to the stream and demotes it to the weak
                // reference.
                m_mnemoScheme = (Mnemoscheme)Mnemoscheme.Create(deserializer);
            }
            // Version 1 streams end after the scheme, so the timestamp is read only from version 2
            // onward.
            if (version > 1)
            {
                m_timeStamp = new DateTime(deserializer.ReadInt64(), DateTimeKind.Utc);
            }
		}
		#endregion Constructors

        #region Public methods

        /// <summary>
        /// Invokes when parameter data changed.
        /// Writes the current parameter values to the reservation manager
        /// </summary>
        /// <param name="sender">Sender parameter</param>
        /// <param name="e">Param change event parameter</param>
        private void ParameterDataChanged(object sender, ParamChangeEventArgs e)
        {
            // Handler attached by AdviceToDataProvider. Each parameter change is stored through
            // the reservation manager as an item keyed by the owning tag node's full name and this
            // presentation's name. It returns quietly when the manager, the tagged owner or its
            // tree node is absent.
            var project = Owner.ProjectItem;
            var reservationManager = (ReservationManager)((IServiceProvider)project).GetService(typeof(ReservationManager));
            if (reservationManager == null)
            {
                return;
            }
            var taggedObject = (ITaggedObject)Owner;
            if (taggedObject == null)
            {
                return;
            }
            var thisObject = (ITaggedObjectTreeNode)((IProjectItemBoundObject)taggedObject).Owner;
            if (thisObject == null)
            {
                return;
            }
            var tagFullName = ((TaggedObjectPrimaryTreeNode)thisObject).FullName;
            // For example, tag "Plant.Pump1" and presentation "Main" give an item carrying both
            // names plus the new runtime value and its change time.
            var saveItem = new DataSourcesParametersItem(tagFullName, Name, e.RuntimeParameterValue, e.LastChangingTime);
            reservationManager.SaveLastDataSourcesParametersForReserve(saveItem);
        }

        /// <summary>
        /// Gets the data package.
        /// </summary>
        public override IDataSourcesAndParametersRuntimeProvider GetRuntimeProvider()
        {
            // DataProvider Start
            if (Mnemoscheme != null && Mnemoscheme.DataProvider != null)
            {
                // Reading Mnemoscheme may load the scheme from storage. Runtime is started on
                // every call, before the provider is handed out.
                Mnemoscheme.DataProvider.StartRuntime();
                return Mnemoscheme.DataProvider;
            }
            return null;
        }

        #endregion Public methods
        #region Properties
        /// <summary>
        /// MnemoschemePresentation's name.
        /// </summary>
        /// <value>The MnemoschemePresentation's name.</value>
        /// <exception cref="ArgumentNullException">if <paramref name="value"/> equals to null.</exception>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public override string Name
        {
            get
            {
                return base.Name;
            }
            set
            {
                // Keeps the scheme's own name in step with the presentation. Reading Mnemoscheme
                // here may load the scheme just to rename it.
                if (Mnemoscheme != null) Mnemoscheme.Name = value;
                base.Name = value;
            }
        }

        [Browsable(false)]
        public Guid Id
        {
            // Same value as StorageId: the key of this presentation's custom-object stream.
            get { return m_id; }
        }
        /// <summary>
        /// True if presentation is changed
        /// </summary>
        public override bool IsDirty
        {
            get
            {
                // PeekMnemoscheme is used so that checking dirtiness never loads an unloaded
                // scheme; an unloaded scheme cannot have unsaved edits.
                var mScheme = PeekMnemoscheme();
                // Library schemes are read-only clones of a prototype, so their dirty flag is
                // ignored.
                if (mScheme != null && !IsLibrary && mScheme.IsDirty)
                {
                    return true;
                }
                return base.IsDirty;
            }
        }

        [Browsable(false)]
        public bool IsMnemoschemeDirty
        {
            get
            {
                // Same test as IsDirty but without the presentation's own state, so only unsaved
                // scheme edits count.
                var mScheme = PeekMnemoscheme();
                if (mScheme != null && !IsLibrary && mScheme.IsDirty)
                {
                    return true;
                }
                return false;
            }
        }
        [Browsable(false)]
        public Guid StorageId
        {
            get { return m_id; }
        }
        #endregion Properties
        # region Interface
        /// <summary>
        /// Loads the specified deserializer.
        /// </summary>
        /// <param name="deserializer">The deserializer.</param>
        public static object Load(ICustomDeserializer deserializer)
        {
            // Static factory form of the deserializer constructor.
            MnemoSchemePresentation obj = new MnemoSchemePresentation(deserializer);
            return obj;
        }

		/// <summary>
		/// Provides access to the <see cref="Ralvatix.GraphicEngine.Mnemoscheme"/>
		/// without lazy loading.
		/// </summary>
		/// <returns><see cref="Ralvatix.GraphicEngine.Mnemoscheme"/></returns>
		public Mnemoscheme PeekMnemoscheme()
		{
			// Returns whichever reference currently holds the scheme, or null if it has been
			// collected or never loaded. Nothing is read from storage here.
			var m = m_mnemoScheme ?? (Mnemoscheme)m_mnemoSchemeReference.Target;
            // Even without loading, a held scheme that was never opened is opened once, as soon as
            // the presentation belongs to a project item.
            if (m != null && m_isNotInitialized && ProjectItem != null)
            {
                m_isNotInitialized = false;
                m.OnOpen();
            }
			return m;
		}

		/// <summary>
		/// Resets all references.
		/// </summary>
		public void ResetAllReferences()
		{
			// Dropping both references forces the next Mnemoscheme access to reload from the
			// stream, or to re-clone from the library.
			m_mnemoScheme = null;
			m_mnemoSchemeReference.Target = null;
		}

		/// <summary>
		/// Saves <see cref="Ralvatix.GraphicEngine.Mnemoscheme"/> to ProjectItem's custom stream.
		/// </summary>
        public void Save()
		{
			// Going through the property loads the scheme if needed. Only a dirty scheme is
			// written.
			var mnemoscheme = Mnemoscheme;
			if (mnemoscheme != null)
			{
				if (mnemoscheme.IsDirty)
				{
                    // The write, ResetDirty, the new timestamp, marking the presentation dirty and
                    // clearing the cached thumbnail happen together, so the thumbnail and
                    // timestamp always follow the stored data.
                    SaveCustomObjectWithCustomSerialize(m_id, Mnemoscheme);
					mnemoscheme.ResetDirty();
                    m_timeStamp = DateTime.UtcNow;
					IsDirty = true;
                    ThumbnailPreviewCache.ResetThumbnail(this);
				}
			}
		}

        /// <summary>
        /// Returns the stored bytes of the scheme without deserializing them.
        /// </summary>
        public byte[] GetMnemoschemeRawData()
        {
            if (IsLibrary)
            {
                // A library presentation has no stream of its own, so it asks the prototype
                // presentation with the same name. If none matches, the exception at the end is
                // thrown.
                var ownerObject = (TaggedObject)Owner;
                var ownerNode = (ITaggedObjectTreeNode)ownerObject.LibraryPartLocator.Find(Owner.Owner);
                foreach (IPresentation presentation in ownerNode.StoredObject.Presentations)
                {
                    if (presentation.Name.Equals(Name))
                    {
                        MnemoSchemePresentation m = (MnemoSchemePresentation)presentation;
                        return m.GetMnemoschemeRawData();
                    }
                }
            }
            else
            {
                var persistenceService = (IProjectItemPersistenceService)GetService(typeof(IProjectItemPersistenceService));
                if (persistenceService == null)
                {
                    throw new ObjectModelException(StringUtilities.Format(Strings.ServiceNotSupported, typeof(IProjectItemPersistenceService)));
                }
                // Non-library case: the bytes stored under m_id in this project item's persistence
                // service.
                return persistenceService.GetRawCustomObjectData(m_id);
            }
            throw new ObjectModelException(Strings.MnemoschemeNotFound);
        }

        /// <summary>
        /// Reports the persistence type of the project item's service; it throws if the service is
        /// missing, like GetMnemoschemeRawData.
        /// </summary>
        public Type QueryDeserializerType()
        {
            var persistenceService = (IProjectItemPersistenceService) GetService(typeof(IProjectItemPersistenceService));
            if (persistenceService == null)
            {
                throw new ObjectModelException(StringUtilities.Format(Strings.ServiceNotSupported, typeof(IProjectItemPersistenceService)));
            }
            return persistenceService.ProjectItemPersistenceType;
        }
        #endregion Interface
        #region Overrides

        /// <summary>
        /// Resets child security objects.
        /// </summary>
        public override void ResetChildSecurityObjects()
        {
            // This may load the scheme. Security is then cleared through the whole primitive tree
            // by ResetSecurity.
            Mnemoscheme scheme = Mnemoscheme;
            if (scheme != null)
            {
                ResetSecurity(scheme);
            }
        }
        
        /// <summary>
        /// Resets the dirty state of the presentation and its mnemoscheme.
        /// </summary>
        protected override void ResetDirtyRecursive()
        {
            // A library scheme is a read-only copy, so there is no stored dirty state to reset.
            // Peek avoids loading a scheme just to clear its flag.
            if (!IsLibrary)
            {
                var mnemoscheme = PeekMnemoscheme();
                if (mnemoscheme != null)
                {
                    mnemoscheme.ResetDirty();
                }
            }
            base.ResetDirtyRecursive();
        }

		/// <summary>
		/// Invokes Clone method from inherited classes.
		/// </summary>
		/// <param name="context">Clone context.</param>
		/// <returns>Object inherited from <see cref="Presentation"/>.</returns>
		protected override Presentation CloneWithContext(CloneContext context)
		{

			// The flag stops OnProjectItemChanging from pulling the scheme in and deleting the
			// stream while base cloning moves project items. The finally block clears it on every
			// exit, even after exceptions.
			if (context == CloneContext.AssignLibraryPart) m_isInAssingnLibraryPart = true;
			try
			{
				//Clone the object and member variables.
				MnemoSchemePresentation newMSP = (MnemoSchemePresentation)base.CloneWithContext(context);

				//Create new guid for cloned object
				newMSP.m_id = Guid.NewGuid();

				// A deep copy is made only for a standalone clone (Empty), or when the owner is
				// cloned and this is not a library presentation. In other contexts the clone gets
				// no scheme and later resolves one lazily (library clone or its own stream).
				if (context == CloneContext.Empty ||
					(context == CloneContext.OwnerCloning && !IsLibrary))
				{
					newMSP.m_mnemoScheme = (Mnemoscheme)Mnemoscheme.Clone();
					// The script modules of the scheme and of each dynamic primitive are marked
					// dirty, so the copy's scripts are treated as changed.
					newMSP.m_mnemoScheme.ScriptModule.IsDirty = true;
                    PrimitiveCollection collection = newMSP.m_mnemoScheme.Items;
                    foreach (var item in collection)
                    {
                        var d = item as Ralvatix.GraphicEngine.DynamicPrimitive;
                        if (d != null)
                            ((Ralvatix.GraphicEngine.Primitive)d).ScriptModule.IsDirty = true;
                    }
					// The copy belongs to the new presentation and, like a newly constructed one,
					// is opened only after it gets a project item.
					newMSP.m_mnemoScheme.OwnerObject = newMSP;
					newMSP.m_isNotInitialized = true;
				}
				else
				{
					newMSP.m_mnemoScheme = null;
				}

				// Gives the clone a new, empty weak reference, so its scheme comes only from the
				// branch above or from lazy loading.
				newMSP.m_mnemoSchemeReference = new WeakReference(null);					

				//return cloned object
				return newMSP;
			}
			finally
			{
				m_isInAssingnLibraryPart = false;
			}
		}

		/// <summary>
		/// Invoked when <see cref="Presentation.TaggedObject"/> becomes library item.
		/// Generate new GUID for new assigned library part.
		/// </summary>
		/// <param name="prototype">Prototype presentation.</param>
		/// <param name="targetProjectItem">Target <see cref="ProjectItem"/>.</param>
		protected override void ConvertToLibraryObject(Presentation prototype, IProjectItem targetProjectItem)
		{
			// Loads the source scheme, which is then written into the target project item's store
			// under this presentation's id.
			Mnemoscheme sourceMnemoscheme = Mnemoscheme;
            IProjectItemPersistenceService persistenceService = (IProjectItemPersistenceService)((IServiceProvider)targetProjectItem).GetService(typeof(IProjectItemPersistenceService));
            if (persistenceService == null)
            {
                throw new ObjectModelException(StringUtilities.Format(
                                                   Strings.ServiceNotSupported, typeof(IProjectItemPersistenceService)));
            }

			// Sets new relative path for assigned objects to object inside the mnemoscheme
			LocatorWithContextBag oldLocators = new LocatorWithContextBag();
			// Both schemes list their locators in the same traversal order, so position i in one
			// bag pairs with position i in the other. The prototype's bag must hold at least as
			// many entries as the source's.
			sourceMnemoscheme.GetLocators(oldLocators);
			LocatorWithContextBag newLocators = new LocatorWithContextBag();
			((MnemoSchemePresentation)prototype).Mnemoscheme.GetLocators(newLocators);
			for (Int32 i = 0; i < oldLocators.Count; i++)
			{
				Locator newLocator = newLocators.GetLocatorByPosition(i);
				// Absolute paths and non tree-node locators are left alone. Tree-node locators
				// from the prototype are made relative to their own primitive, then swapped into
				// the matching source primitive.
				if (newLocator.PathType != PathType.Absolute && newLocator is IObjectTreeNodeLocator)
				{
					newLocator = newLocator.ConvertToRelativeAndCheckResult(newLocators.GetContextByPosition(i));
					((Primitive)oldLocators.GetContextByPosition(i)).ReplaceLocator(oldLocators.GetLocatorByPosition(i), newLocator);
				}
			}
			// The scheme is saved through the target item's persistence service, not this
			// presentation's current item.
			persistenceService.SaveCustomObjectWithCustomSerialize(m_id, sourceMnemoscheme);
		}
        /// <summary>
        /// Gets the type's of child's AcceptType array where specified secured object type
        /// </summary>
        /// <returns> type of child; if owner object is SecurityObject </returns>
        public override Type[] GetChildTypes()
        {
            // Child types come from the protection map registered for this presentation type.
            return ProtectedTypesMap.Instance.GetChildTypes(typeof(MnemoSchemePresentation));
        }

        /// <summary>
        /// Resets security aspects.
        /// </summary>
        /// <param name="primitive">Parent primitive.</param>
        private static void ResetSecurity(Primitive primitive)
        {
            // Depth first: a child's sub-items are cleared before the child's own reactions. Every
            // reaction at every level gets a new, empty security collection.
            foreach (Primitive child in primitive.Items)
            {
                if ((child.Items != null) && (child.Items.Count > 0))
                {
                    ResetSecurity(child);
                }

                var reactive = child as IReactionContainer;
                if (reactive != null)
                {
                    foreach (Reaction reaction in reactive.Reactions)
                    {
                        reaction.SecurityObjects = new SecurityObjectCollection();
                    }
                }
            }
        }

        /// <summary>
        /// Gets timestamp of last changes in mnemoscheme.
        /// </summary>
        /// <returns>timestamp.</returns>
        public DateTime GetTimeStamp()
        {
            // This is MinValue until a dirty Save has happened or a version 2 stream has been
            // read.
            return m_timeStamp;
        }
        #endregion Overrides

        #region Overrides of PresentationImpl

        /// <summary>
        /// Returns the object that implements the specified <paramref name="serviceType"/>
        /// </summary>
        /// <param name="serviceType">serviceType is the type of the service to retrieve an object for.</param>
        /// <returns> The object that represent the specified service
        /// or null if the service is not supported</returns>
        public override object GetService(Type serviceType)
        {
            // The scheme acts as the runtime provider, and asking for it may load the scheme.
            if (serviceType == typeof(IDataSourcesAndParametersRuntimeProvider))
            {
                return Mnemoscheme;
            }
            return base.GetService(serviceType);
        }
        #endregion Overrides of PresentationImpl

        #region ISerializable Members
        /// <summary>
        /// Populates a <see cref="SerializationInfo"/> with the data needed to serialize the 
        /// <see cref="MnemoSchemePresentation"/>.
        /// </summary>
        /// <param name="info"> <see cref="SerializationInfo"/> to populate with data. </param>
        /// <param name="context"> <see cref="StreamingContext"/> for this serialization. </param>
		[SecurityPermission(SecurityAction.Demand, SerializationFormatter=true)]
        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            // The scheme is embedded as a one-element collection, except in project contexts,
            // where it is stored separately under MnemoschemeID.
            Constraints.CheckNotNull(info, "info");
            base.GetObjectData(info, context);
            // Add the id
            info.AddValue("MnemoschemeID", m_id);
            if (!(context.Context is ProjectSerializationContext))
            {
                PrimitiveSerializableCollection ps = new PrimitiveSerializableCollection();
                ps.Add(Mnemoscheme);
                info.AddValue("Mnemoscheme", ps);
            }
        }

        /// <summary>
        /// Serializes fields with custom serializer.
        /// </summary>
        /// <param name="serializer">Serializer.</param>
        public override void Serialize(ICustomSerializer serializer)
        {
            // Any failure is wrapped with this presentation's full name, logged and rethrown, so
            // callers always see MnemoSchemePresentationSaveLoadException.
            try
            {
                base.Serialize(serializer);
                // Write order must stay in step with the deserializer constructor. The ticks are
                // written last, so version 1 readers never see them.
                serializer.Write(Version);
                CustomSerializerHelper.WriteGuid(serializer, m_id);
                if (!(serializer.Context is ProjectSerializationContext))
                {
                    Mnemoscheme.Serialize(serializer);
                }
                serializer.Write(m_timeStamp.Ticks);
            }
            catch (Exception ex)
            {
                var exception = new MnemoSchemePresentationSaveLoadException(
                    String.Format("MnemoSchemePresentationSerializationException {0}",
                                  FullName), ex);
                Ralvatix.Tools.Logging.Log.TraceError(
                    ObjectModelLog.Trace, exception, null, false);
                throw exception;
            }
        }
        #endregion ISerializable Members

        #region Mnemoscheme property
		/// <summary>
		/// Gets or sets the referenced <see cref="Ralvatix.GraphicEngine.Mnemoscheme"/> of this presentation.
		/// </summary>
		[Browsable(false)]
		public Mnemoscheme Mnemoscheme
		{
			get
			{
				// Lazy resolution. First the strong or weak reference is tried; if the scheme is
				// missing and an owner exists, it is rebuilt: library presentations clone the
				// same-named prototype's scheme as read-only, others load from the stream under
				// m_id.
				var m = m_mnemoScheme ?? (Mnemoscheme)m_mnemoSchemeReference.Target;
				if (m == null)
				{
					if (Owner != null)
					{
						if (IsLibrary)
						{
							var thisObject = (TaggedObject)Owner;
							// With no prototype node found, null is returned without caching
							// anything.
							ITaggedObjectTreeNode ownerNode = (ITaggedObjectTreeNode)thisObject.LibraryPartLocator.Find(Owner.Owner);
                            if (ownerNode == null) return null;
							foreach (IPresentation presentation in ownerNode.StoredObject.Presentations)
							{
								if (presentation.Name.Equals(Name))
								{
									MnemoSchemePresentation mnemoSchemePresentation = (MnemoSchemePresentation)presentation;
									if (mnemoSchemePresentation != null)
									{
                                        try
                                        {
                                            // A clone keeps the prototype's scheme untouched.
                                            // SetReadOnly stops edits to the library copy.
                                            m = (Mnemoscheme)mnemoSchemePresentation.Mnemoscheme.Clone();
                                            m.SetReadOnly(true);
                                            break;
                                        }
                                        catch (Exception ex)
                                        {
                                            // A failed clone is only logged; the loop ends and the
                                            // property returns null.
                                            var exception = new MnemoSchemePresentationSaveLoadException(
                                                String.Format("MnemoSchemePresentationSerializationException {0}",
                                                              FullName), ex);
                                            Ralvatix.Tools.Logging.Log.TraceError(
                                                ObjectModelLog.Trace, exception, null, false);
                                            break;
                                        }
									}
								}
							}
						}
						else
						{
                            try
                            {
                                // Unlike the library path, a load failure here is wrapped, logged
                                // and rethrown.
                                m = (Mnemoscheme)LoadCustomObject(m_id);
                            }
                            catch (Exception e)
                            {
                                var exception = new MnemoSchemePresentationSaveLoadException(
                                    String.Format(Strings.MnemoSchemePresentationErrorWhenLoading,
                                                  FullName), e);
                                Ralvatix.Tools.Logging.Log.TraceError(
                                    ObjectModelLog.Trace, exception, null, false);
                                throw exception;
                            }
						}
					    // A rebuilt scheme is cached only through the weak reference, so the
					    // collector may drop it once no caller holds it, and a later access loads
					    // it again.
					    if (m != null)
					    {
					        m.OwnerObject = this;
					        m_mnemoSchemeReference.Target = m;
					        m_isNotInitialized = false;
					        m.OnOpen();
					    }
					}
				} else if (m_isNotInitialized && ProjectItem != null)
                {
                    m_isNotInitialized = false;
                    m.OnOpen();
                }
				return m;
			}
		}
		#endregion Mnemoscheme property

		public virtual void AdviceToDataProvider()
		{
			// Subscribes ParameterDataChanged to the scheme's data provider. Each call adds
			// another subscription.
			if (Mnemoscheme != null)
				Mnemoscheme.DataProvider.ParameterDataChanged += ParameterDataChanged;
		}

        /// <summary>
        /// Fallback control size, used by CreateControl when no scheme is available.
        /// </summary>
        const int defaultHeight = 600;
        const int defaultWidth = 800;

        /// <summary>
        /// Gets the prefered size of the presentation.
        /// </summary>
        public override System.Drawing.Size PreferedSize
        {
            get
            {
                // Scheme dimensions are truncated to whole pixels.
                if(Mnemoscheme != null)
                    return new System.Drawing.Size((int) Mnemoscheme.Width, (int) Mnemoscheme.Height);
                return base.PreferedSize;
            }
        }

        /// <summary>
        /// Creates presentation control to edit presentation
        /// </summary>
        /// <param name="window"><see cref="IWnd"/> to host control</param>
        /// <returns><see cref="PresentationControlImpl"/> to edit presentation</returns>
        public override IPresentationControl CreateControl(IWnd window)
        {
            System.Drawing.Size size;
            if (Mnemoscheme != null)
                size = new System.Drawing.Size((int)Mnemoscheme.Width, (int)Mnemoscheme.Height);
            else
                size = new System.Drawing.Size(defaultWidth, defaultHeight);

            // The control is sized to the scheme, or to 800 x 600 when the scheme cannot be
            // resolved.
            var c = new MnemoschemePresentationControl(size);
            c.Initialize(window);
            return c;
        }

        #region IMnemoSchemePresentation Members
        [Browsable(false)]
        public override string FullName
        {
            get
            {
                // Builds the path from right to left: for example, an owner with full name
                // "Area/Tag" gives "Area/Tag" + Primitive.PathSeparator + Name. An owner that is
                // not INamed yields just Name.
                StringBuilder sb = new StringBuilder();
                sb.Insert(0, Name);
                INamed parentResource = Owner as INamed;
                if (parentResource != null)
                {
                    sb.Insert(0, Primitive.PathSeparator);
                    sb.Insert(0, parentResource.FullName);
                }
                return sb.ToString();
            }
        }
        #endregion
        #region ITreeContainer Members

        /// <summary>
        /// Gets the full path to the file.
        /// </summary>
        /// <value>The full path to the file.</value>
        [Browsable(false)]
        public string FullFileName
        {
            get
            {
                // Empty string when not attached to a project item.
                var item = ProjectItem;
                if (item != null)
                {
                    return item.FileName;
                }
                return string.Empty;
            }
        }
        #endregion ITreeContainer Members
        #region IVisitable members
        /// <summary>
        /// Accepts the visitor.
        /// </summary>
        /// <param name="visitor">The visitor.</param>
        public override void AcceptVisitor(Visitor visitor)
        {
            // Going down, the visitor receives the scheme (loaded if needed), then every data
            // source descriptor and every parameter descriptor. Going up, it receives only the
            // owner.
            ArrayList al = new ArrayList();
            if (visitor.IsGoChild())
            {
                al.Add(Mnemoscheme);
                var collection = DataSourceDescriptors as System.Collections.ICollection;
                if (collection != null)
                {
                    al.AddRange(collection);
                }
                collection = ParameterDescriptors as System.Collections.ICollection;
                if (collection != null)
                {
                    al.AddRange(collection);
                }
            }
            else
            {
                al.Add(Owner);
            }
            visitor.Visit(this, al.ToArray());
        }
        #endregion IVisitable members
        #region OnCompleteSaving
        protected override void OnCompleteSaving(SerializationType savingType)
        {
            base.OnCompleteSaving(savingType);

            // Only project saves write the scheme. Peek avoids loading, and library or clean
            // schemes are skipped; the dirty flag is not reset here.
            if (savingType == SerializationType.Project)
            {
                var mnemoscheme = PeekMnemoscheme();
                if (mnemoscheme != null)
                {
                    if (mnemoscheme.IsDirty && !IsLibrary)
                    {
                        SaveCustomObjectWithCustomSerialize(m_id, mnemoscheme);
                    }
                }
            }
        }
        #endregion OnCompleteSaving
        #region OnCompleteLoading
        protected override void OnCompleteLoading(SerializationType loadingType)
        {
            base.OnCompleteLoading(loadingType);
            // Runs after binary deserialization. The first primitive in the collection becomes the
            // strongly held scheme, to be opened on first access. With an empty collection nothing
            // is taken and the field stays set.
            if (m_primitiveCollection != null)
            {
                m_primitiveCollection.InitAfterDeserialize();
                if (m_primitiveCollection.Count > 0)
                {
                    m_mnemoScheme = (Mnemoscheme)m_primitiveCollection[0];
                    m_mnemoScheme.OwnerObject = this;
                    m_isNotInitialized = true;
                    m_primitiveCollection = null;
                }
            }
        }
        #endregion OnCompleteLoading
        #region OnProjectItemChanging
        protected override void OnProjectItemChanging(IProjectItem newProjectItem)
        {
            base.OnProjectItemChanging(newProjectItem);
            // When the presentation is being detached from its project item, outside library
            // assignment, the scheme is first pulled into the strong field. That load must happen
            // while the old stream still exists, before RemoveCustomObjectStream deletes it.
            if (ProjectItem != null && newProjectItem == null && !m_isInAssingnLibraryPart)
            {
                m_mnemoScheme = Mnemoscheme;
                if (m_mnemoScheme != null)
                {
                    // Marked dirty so the copy now held only in memory is treated as unsaved.
                    m_mnemoScheme.MarkDirty();
                }
                if (!IsLibrary)
                {
                    RemoveCustomObjectStream(m_id);
                }
            }
        }
        #endregion OnProjectItemChanging
        #region OnProjectItemChanged
        protected override void OnProjectItemChanged()
        {
            base.OnProjectItemChanged();
            // On attachment, a strongly held scheme is written to the new item's stream (unless
            // library) and then kept only weakly, so later accesses go through lazy loading.
            if (ProjectItem != null && m_mnemoScheme != null)
            {
                if (!IsLibrary)
                {
                    SaveCustomObjectWithCustomSerialize(m_id, m_mnemoScheme);
                }
                m_mnemoSchemeReference.Target = m_mnemoScheme;
                m_mnemoScheme = null;
            }
        }
        #endregion OnProjectItemChanged
        #region OnIsReadOnlyChanged
        protected override void OnIsReadOnlyChanged()
        {
            // The change is passed on only to a scheme already in memory; an unloaded one picks up
            // state when it is next resolved.
            var m = PeekMnemoscheme();
            if (m != null)
            {
                m.OnIsReadOnlyChanged();
            }
            base.OnIsReadOnlyChanged();
        }
        #endregion
        #region OnIsLibraryChanging
        protected override void OnIsLibraryChanging(bool library)
        {
            Mnemoscheme m = PeekMnemoscheme();
            // Becoming a library: the held scheme is made read-only, dropped, and its own stream
            // is deleted. Later accesses clone from the library part instead.
            if (library)
            {
                if (m != null)
                {
                    m.SetReadOnly(true);
                }
                m_mnemoScheme = null;
                RemoveCustomObjectStream(m_id);
            }
            else
            {
                // Leaving library status: the property resolves the scheme, made writable, and
                // saves it under m_id so the presentation again owns a stream.
                m = Mnemoscheme;
                if (m != null)
                {
                    m.SetReadOnly(false);
                    SaveCustomObjectWithCustomSerialize(m_id, Mnemoscheme);
                }
            }
        }
        #endregion OnIsLibraryChanging
		#region IThumbnailPreview Members

		/// <summary>
		/// Gets the thumbnail preview.
		/// </summary>
		/// <param name="maxSize">The max size of the image.</param>
		public System.Drawing.Image GetThumbnailPreview(System.Drawing.Size maxSize)
        {
            try
            {
				// A scheme not sized yet (0 x 0) has no picture: GDI+ refuses an empty bitmap.
				if (Mnemoscheme.Width < 1 || Mnemoscheme.Height < 1)
					return null;
				// Drawing happens on a clone, so the live scheme's owner, dirty state and open
				// state are left untouched.
				var m = (Mnemoscheme) Mnemoscheme.Clone();
                m.OwnerObject = this;
                m.ResetDirty();
                m.OnOpen();
                // The bitmap is the scheme's full truncated size. The background colour is filled
                // first, then the primitives are drawn without their own background.
                System.Drawing.Bitmap bmp = new System.Drawing.Bitmap((int)m.Width, (int)m.Height, System.Drawing.Imaging.PixelFormat.Format32bppArgb);
                using (var g = System.Drawing.Graphics.FromImage(bmp))
                using (var h = new WindowlessHost(System.Drawing.Graphics.FromHwnd(IntPtr.Zero)))
                {
                    h.Mnemoscheme = m;
                    h.Refresh();
                    h.RenderHost();
                    System.Drawing.Rectangle bounds = new System.Drawing.Rectangle(0,0,(int)m.Width,(int)m.Height);
                    using (System.Drawing.SolidBrush b = new System.Drawing.SolidBrush(m.BackgroundBrush.ForegroundColor))
                    {
                        g.FillRectangle(b, bounds);
                    }
                    using (var region = new System.Drawing.Region(bounds))
                    {
                        m.DrawWithoutBackGround(g, region);
                    }
                    // The clone's owner link is cleared once drawing is done.
                    m.OwnerObject = null;
                    if (bmp.Width > maxSize.Width || bmp.Height > maxSize.Height)
                    {
                        // Scales by the tighter ratio to keep proportions: a 1600 x 1200 scheme
                        // with a 400 x 400 limit gives min(0.25, 0.333) = 0.25, so the image is
                        // 400 x 300.
                        float koef = Math.Min(maxSize.Width/m.Width, maxSize.Height/m.Height);
                        var res = bmp.GetThumbnailImage((int) (bmp.Width*koef), (int) (bmp.Height*koef),
                                                 () => false,
                                                 IntPtr.Zero);
                        bmp.Dispose();
                        return res;
                    }
                    return bmp;
                }
            }
            catch (Exception e)
            {
                // Any rendering failure is logged, and no thumbnail is returned.
                Log.TraceError(ObjectModelLog.Trace, e, null, false);
            }
            return null;
        }

        [Browsable(false)]
        public Boolean HasChanges
        {
            // Same value as IsDirty.
            get { return IsDirty; }
        }
		#endregion
    }
}
