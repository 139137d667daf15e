/*
 * A primitive that draws another diagram scaled into its own bounds and forwards the runtime
 * provider interface to the presentation its locator finds. Each draw and each provider call
 * resolves the locator again against the host diagram's Context, and nothing is cached. When
 * resolution fails, drawing falls back to a gray frame and the provider members return null or
 * nothing. Persistence uses the same key, version and flag-then-locator order as Scene.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Runtime.Serialization;
using Ralvatix.GraphicEngine;
using Ralvatix.ObjectModel.Binding;
using Ralvatix.ObjectModel.PresentationManaging;
using Ralvatix.ObjectModel.ProjectManaging;
using Ralvatix.SCADA.Core.Mnemoschemes;
using Ralvatix.Tools.CustomSerialize;
using Ralvatix.Tools.DataSources;
using Ralvatix.Tools.Parameters;
using Ralvatix.Tools.Utilities;

namespace Ralvatix.SCADA.Core.Primitives
{
	/// <summary>
	/// Missing from the first commit: the scene primitive, which shows another diagram (the
	/// presentation its <see cref="EmbeddedMnemoschemeLocator"/> finds) scaled into its bounds and
	/// hands that diagram's runtime parameters on.
	/// </summary>
	[Serializable]
	public class Scene2 : DynamicPrimitive, IDataSourcesAndParametersRuntimeProvider
	{
		private const int Version = 1;

		private PresentationLocator m_embeddedMnemoschemeLocator;

		/// <summary>
		/// A new scene is 100 by 100 until resized.
		/// </summary>
		public Scene2()
			: this(new SizeF(100, 100))
		{
		}

		public Scene2(SizeF size)
		{
			// Name takes the localized text that ToString returns.
			Name = ToString();
			Width = size.Width;
			Height = size.Height;
		}

		protected Scene2(SerializationInfo info, StreamingContext context)
			: base(info, context)
		{
			m_embeddedMnemoschemeLocator = (PresentationLocator)info.GetValue("EmbeddedMnemoschemeLocator", typeof(PresentationLocator));
		}

		protected Scene2(ICustomDeserializer deserializer)
			: base(deserializer)
		{
			int version = deserializer.ReadInt32();
			// The version is checked first, then the presence flag decides whether a locator is
			// read or left null.
			Constraints.CheckVersion(version, Version);
			m_embeddedMnemoschemeLocator = deserializer.ReadBoolean() ? (PresentationLocator)PresentationLocator.Create(deserializer) : null;
		}

		public static object Create(ICustomDeserializer deserializer)
		{
			// Post-load processing runs once the whole object has been read.
			var scene = new Scene2(deserializer);
			((Primitive)scene).OnDeserialization(null);
			return scene;
		}

		public override void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			base.GetObjectData(info, context);
			info.AddValue("EmbeddedMnemoschemeLocator", m_embeddedMnemoschemeLocator);
		}

		public override void Serialize(ICustomSerializer serializer)
		{
			base.Serialize(serializer);
			// The order must match the deserializing constructor: version, flag, then the locator
			// only if present.
			serializer.Write(Version);
			serializer.Write(m_embeddedMnemoschemeLocator != null);
			if (m_embeddedMnemoschemeLocator != null)
				m_embeddedMnemoschemeLocator.Serialize(serializer);
		}

		/// <summary>
		/// The presentation whose diagram this scene shows.
		/// </summary>
		public PresentationLocator EmbeddedMnemoschemeLocator
		{
			get { return m_embeddedMnemoschemeLocator; }
			set
			{
				m_embeddedMnemoschemeLocator = value;
				OnPropertyChanged("EmbeddedMnemoschemeLocator");
			}
		}

		/// <summary>
		/// The presentation that holds the diagram this scene sits on.
		/// </summary>
		public ProjectItemBoundObject BaseOwnerObject
		{
			get { return Mnemoscheme != null ? Mnemoscheme.OwnerObject as ProjectItemBoundObject : null; }
		}

		public override string ToString()
		{
			return Resources.Strings.Scene2;
		}

		/// <summary>
		/// The embedded diagram, or null while the locator finds no diagram presentation.
		/// </summary>
		public Mnemoscheme FindEmbeddedMnemoscheme()
		{
			// Both are needed, because the locator is resolved against the host diagram's Context.
			if (m_embeddedMnemoschemeLocator == null || Mnemoscheme == null)
				return null;
			// A found presentation that is not an IMnemoSchemePresentation gives null, as does a
			// failed lookup.
			var presentation = m_embeddedMnemoschemeLocator.Find(Mnemoscheme.Context) as IMnemoSchemePresentation;
			return presentation != null ? presentation.Mnemoscheme : null;
		}

		protected override void OnDraw(Graphics g, Region clipRegion)
		{
			RectangleF bounds = new RectangleF(X, Y, Width, Height);
			Mnemoscheme embedded = FindEmbeddedMnemoscheme();
			// A scene whose locator finds its own host diagram is not drawn through, since drawing
			// that diagram would draw this scene again. Zero sizes are excluded because they are
			// divisors below.
			if (embedded != null && embedded != Mnemoscheme && embedded.Width > 0 && embedded.Height > 0)
			{
				// Restoring in finally undoes the clip and transforms even if the embedded drawing
				// throws.
				var state = g.Save();
				try
				{
					g.SetClip(bounds);
					g.TranslateTransform(X, Y);
					// Scaling is per axis, so the aspect ratio may change. A 200×200 scene showing
					// an 800×400 diagram scales by 0.25 horizontally and 0.5 vertically.
					g.ScaleTransform(Width / embedded.Width, Height / embedded.Height);
					embedded.Draw(g, null);
				}
				finally
				{
					g.Restore(state);
				}
				return;
			}
			// Reached when there is no locator, no host diagram, no diagram presentation, a
			// self-reference or an empty size.
			g.DrawRectangle(Pens.Gray, bounds.X, bounds.Y, bounds.Width, bounds.Height);
		}

		#region IDataSourcesAndParametersRuntimeProvider

		/// <summary>
		/// The cast is to IPresentation rather than IMnemoSchemePresentation, so any found
		/// presentation's runtime provider is used.
		/// </summary>
		private IDataSourcesAndParametersRuntimeProvider EmbeddedProvider
		{
			get
			{
				if (m_embeddedMnemoschemeLocator == null || Mnemoscheme == null)
					return null;
				var presentation = m_embeddedMnemoschemeLocator.Find(Mnemoscheme.Context) as IPresentation;
				return presentation != null ? presentation.GetRuntimeProvider() : null;
			}
		}

		public IDataSourcesCollection GetDataSources()
		{
			IDataSourcesAndParametersRuntimeProvider provider = EmbeddedProvider;
			return provider != null ? provider.GetDataSources() : null;
		}

		public IRuntimeParametersCollection GetRuntimeParameters()
		{
			IDataSourcesAndParametersRuntimeProvider provider = EmbeddedProvider;
			return provider != null ? provider.GetRuntimeParameters() : null;
		}

		/// <summary>
		/// Yields at most one child, the embedded presentation's provider.
		/// </summary>
		public IEnumerable<IDataSourcesAndParametersRuntimeProvider> GetChaildProviders()
		{
			IDataSourcesAndParametersRuntimeProvider provider = EmbeddedProvider;
			if (provider != null)
				yield return provider;
		}

		/// <summary>
		/// When no provider is found the value is dropped without error.
		/// </summary>
		public void SetRuntimeParameterValue(ParameterValue runtimeParameterValue)
		{
			IDataSourcesAndParametersRuntimeProvider provider = EmbeddedProvider;
			if (provider != null)
				provider.SetRuntimeParameterValue(runtimeParameterValue);
		}

		#endregion
	}
}
