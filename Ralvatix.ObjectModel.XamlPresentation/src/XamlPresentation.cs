/*
 * A presentation whose content is a single XamlView, linked back to the presentation through the
 * view's Owner property. It supports .NET serialization, storing the view under "m_xamlView". It
 * also supports the custom serializer, which writes a version number and then the view after the
 * base data; Load reads them back in the same order. Initialize sets the view's owner and runs
 * after construction from a name, after loading completes and on clones. For display it creates a
 * XamlPresentationViewerControl, and for tree walking it lists the view plus its descriptors as
 * children.
 */
using System;
using System.Security.Permissions;
using System.Collections;
using System.Runtime.Serialization;
using System.ComponentModel;
using System.Resources;
using System.Collections.Generic;

using Ralvatix.Tools;
using Ralvatix.Tools.CustomSerialize;
using Ralvatix.Tools.Binding;
using Ralvatix.Tools.TreeWalking;
using Ralvatix.Tools.Security;
using Ralvatix.Tools.Utilities;
using Ralvatix.Tools.Scripting;
using Ralvatix.Tools.Scripting.VerificationServices;
using Ralvatix.Tools.DataSources;

using Ralvatix.ObjectModel.ProjectManaging;
using Ralvatix.ObjectModel.PresentationManaging;
using Ralvatix.ObjectModel.Trees;
using Ralvatix.ObjectModel.XamlPresentation;
using Ralvatix.ObjectModel.Server;

using Ralvatix.InterfaceProvider.Interfaces;
using System.Security;

namespace Ralvatix.ObjectModel.XamlPresentation
{
    /// <summary>
    /// Презентация.
    /// </summary>
    [Serializable]
    [ValidParentAttribute(typeof(TaggedObject))]
    internal class XamlPresentation : Presentation, IPresentation, IXamlPresentation
    {
        #region --- Constants ----------------------

        /// <summary>
        /// Written by Serialize and compared by Constraints.CheckVersion with the value read during
        /// custom loading.
        /// </summary>
        private const int Version = 1;

        #endregion

        #region --- Events -------------------------

        [Browsable(false)]
        public event PropertyChangedEventHandler XamlChanged
        {
            add
            {
                // Handlers are kept in the base class's property-changed map under the key "Xaml".
                PropertyChangedEventHandlerMap.AddHandler("Xaml", value);
            }
            remove
            {
                PropertyChangedEventHandlerMap.RemoveHandler("Xaml", value);
            }
        }

        #endregion

        #region --- Constructors and disposer ------

        public XamlPresentation(string name)
            : base(name)
        {
            Initialize();
        }

        public XamlPresentation(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
            // The view's owner is not set here; Initialize, run from OnCompleteLoading, does that.
            m_xamlView = (XamlView)info.GetValue("m_xamlView", typeof(XamlView));
        }

        public XamlPresentation(ICustomDeserializer deserializer)
            : base(deserializer)
        {
            // Reads follow the order Serialize writes: base data, version, then the view.
            Constraints.CheckVersion(deserializer.ReadInt32(), Version);
            m_xamlView = (XamlView)XamlView.Load(deserializer);
        }

        public static object Load(ICustomDeserializer deserializer)
        {
            return new XamlPresentation(deserializer);
        }

        #endregion

        #region --- Serialization ------------------

        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            base.GetObjectData(info, context);
            // This key must match the one read by the serialization constructor.
            info.AddValue("m_xamlView", m_xamlView);
        }

        #endregion

        #region --- Loading ------------------------

        protected override void OnCompleteLoading(SerializationType loadingType)
        {
            // Owner is set before the base completion runs, so the base already sees a fully
            // linked view.
            Initialize();
            base.OnCompleteLoading(loadingType);
        }

        #endregion

        #region --- Clone and Dirty flag -----------

        protected override void ResetDirtyRecursive()
        {
            // The view keeps its own dirty flag, so it is cleared here together with the base
            // reset.
            m_xamlView.IsDirty = false;
            base.ResetDirtyRecursive();
        }

        protected override Presentation CloneWithContext(CloneContext context)
        {
            XamlPresentation presentation = (XamlPresentation)base.CloneWithContext(context);
            // The clone receives its own copy of the view, owned by the clone through Initialize,
            // so editing one presentation leaves the other's view unchanged.
            presentation.m_xamlView = (XamlView)m_xamlView.Clone();
            presentation.Initialize();

            return presentation;
        }

        internal void ApplyFormEditor(XamlView xamlView)
        {
            Constraints.CheckNotNull(xamlView, "xamlView");

            // The given view is stored as is, without cloning, and the presentation is marked
            // dirty.
            m_xamlView = xamlView;
            IsDirty = true;
        }
        #endregion

        #region --- IParent Members ----------------

        [Browsable(false)]
        public object Parent
        {
            get
            {
                // Returns the presentation itself rather than its owner.
                return this;
            }
        }
        #endregion

        #region --- IVisitable Members -------------

        public override void AcceptVisitor(Visitor visitor)
        {
            ArrayList children = new ArrayList();
            // Walking down yields the view first, then data source and parameter descriptors when
            // they are ICollections; walking up yields only Owner.
            if (visitor.IsGoChild())
            {
                children.Add(m_xamlView);

                ICollection dataSourceDescriptors = DataSourceDescriptors as ICollection;
                if (dataSourceDescriptors != null)
                {
                    children.AddRange(dataSourceDescriptors);
                }

                ICollection parameterDescriptors = ParameterDescriptors as ICollection;
                if (parameterDescriptors != null)
                {
                    children.AddRange(parameterDescriptors);
                }
            }
            else
            {
                children.Add(Owner);
            }

            visitor.Visit(this, children.ToArray());
        }

        #endregion

        #region --- IProjectItemBoundObject --------

        [Browsable(false)]
        public string FullFileName
        {
            get
            {
                IProjectItem projectItem = this.ProjectItem;
                if (projectItem != null)
                {
                    return projectItem.FileName;
                }
                // An unbound presentation reports an empty string rather than null.
                return String.Empty;
            }
        }

        #endregion

        #region --- IPresentation ------------------

        public override IPresentationControl CreateControl(IWnd window)
        {
            return new XamlPresentationViewerControl();
        }
        #endregion


        #region --- XamlPresentation Members -------

        [Browsable(false)]
        public XamlView XamlView
        {
            get
            {
                return m_xamlView;
            }
        }

        #endregion

        #region --- Overrided ----------------------

        public override void Serialize(ICustomSerializer serializer)
        {
            base.Serialize(serializer);

            serializer.Write(Version);
            this.XamlView.Serialize(serializer);
        }

        #endregion

        #region --- Initialization -----------------

        /// <summary>
        /// Вызывается в конструкторах после всех остальных действий.
        /// </summary>
        private void Initialize()
        {
            // The show helper reaches this presentation from a view through this link.
            m_xamlView.Owner = this;
        }

        #endregion

        #region --- Data ---------------------------

        /// <summary>
        /// Initialized inline, so a presentation created from a name starts with an empty view; the
        /// deserializing constructors replace it.
        /// </summary>
        private XamlView m_xamlView = new XamlView();   // Xaml.

        #endregion
    }
}
