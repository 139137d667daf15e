/*
 * Runs on the project server and is called by clients through remoting, answering for diagrams
 * addressed by project item, tree type, node and presentation name. GetMnemoschemePresentation
 * resolves that address and throws ObjectModelServerException when the presentation is missing or
 * has another type. The public methods build on that lookup to return the diagram packed in
 * MnemoschemeInfo, its time stamp, or the time stamps of it and every diagram it transitively
 * embeds through Scene and Scene2 primitives. The client proxy asks for the time stamps first and
 * requests the diagram itself only when its local cache has no entry for that stamp.
 * GetDesktopManager separately returns a project item's desktops as serialized bytes.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Ralvatix.ObjectModel;
using Ralvatix.Tools.HostFramework;
using Ralvatix.Tools.Utilities;
using Ralvatix.SCADA.Core.Mnemoschemes;
using Ralvatix.ObjectModel.Server;
using Ralvatix.Tools.Binding;
using Ralvatix.ObjectModel.PresentationManaging;
using Ralvatix.ObjectModel.Trees;
using Ralvatix.GraphicEngine;
using Ralvatix.SCADA.Core.Primitives;
using Ralvatix.ObjectModel.Binding;

namespace Ralvatix.SCADA.Core.Server
{
	public class MnemoschemeProvider : MarshalByRefObject
	{
		#region CoreMethods
		/// <summary>
		/// A null lease means the remoted instance never expires while clients still hold
		/// references to it.
		/// </summary>
		public override object InitializeLifetimeService()
		{
			return null;
		}
		#endregion

		/// <summary>
		/// Serializable so that arrays of these entries reach the client by value.
		/// </summary>
		[Serializable]
		public struct MnemoschemeTimeStampInfo
		{
			public readonly Guid NodeId;
			public readonly string Name;
			public readonly DateTime TimeStamp;

			public MnemoschemeTimeStampInfo(Guid nodeId, string name, DateTime timeStamp)
			{
				NodeId = nodeId;
				Name = name;
				TimeStamp = timeStamp;
			}
		}

		public MnemoschemeInfo GetMnemoscheme(Guid projectItemId, Guid treeId, Guid nodeId, string name)
		{
			// The host's language is applied to the calling thread before any resource strings are
			// formatted for trace output or exceptions.
			HostConfiguration.Instance.ApplyLanguageToThread();

			// Lookup failures propagate as they are; only errors from building MnemoschemeInfo are
			// wrapped with the diagram's name.
			MnemoSchemePresentation p = GetMnemoschemePresentation(projectItemId, treeId, nodeId, name);

			if (RemoteErrorPublisher.Trace.Switch.ShouldTrace(System.Diagnostics.TraceEventType.Information))
			{
				RemoteErrorPublisher.Trace.TraceData(System.Diagnostics.TraceEventType.Information, 0, StringUtilities.Format("Запрос мнемосхемы '{0}'", p.FullName));
			}

			try
			{
				return new MnemoschemeInfo(p);
			}
			catch (Exception exc)
			{
				throw new ObjectModelServerException(
					StringUtilities.Format(Resources.Strings.MnemoSchemePresentationErrorWhenLoading, name), exc);
			}
		}

		public MnemoschemeInfo GetMnemoscheme(Locator locator)
		{
			HostConfiguration.Instance.ApplyLanguageToThread();

			if (locator == null)
			{
				// A null locator yields info built from no presentation instead of an exception.
				return new MnemoschemeInfo(null);
			}

			// Find is given no context object, so the locator must resolve on its own.
			IPresentation root = locator.Find(null) as IPresentation;
			if (root == null)
			{
				throw new ObjectModelServerException(
					StringUtilities.Format(Resources.Strings.PresentationNotFound, locator.SavedHintPath));
			}

			MnemoSchemePresentation p = root as MnemoSchemePresentation;
			if (p == null)
			{
				throw new ObjectModelServerException(
					StringUtilities.Format(Resources.Strings.MnemoSchemePresentationInvalidType, locator.SavedHintPath));
			}

			try
			{
				return new MnemoschemeInfo(p);
			}
			catch (Exception exc)
			{
				throw new ObjectModelServerException(
					StringUtilities.Format(Resources.Strings.MnemoSchemePresentationErrorWhenLoading, locator.SavedHintPath), exc);
			}
		}

		public static MnemoSchemePresentation GetMnemoschemePresentation(Guid projectItemId, Guid treeId, Guid nodeId, string name)
		{
			ITaggedObject obj = ProjectStructure.GetTaggedObject(projectItemId, treeId, nodeId);

			IPresentation presentation = obj.Presentations[name];
			if (presentation == null)
			{
				throw new ObjectModelServerException(
					StringUtilities.Format(Resources.Strings.PresentationNotFound, name));
			}

			MnemoSchemePresentation mnemoschemePresentation = presentation as MnemoSchemePresentation;
			if (mnemoschemePresentation == null)
			{
				throw new ObjectModelServerException(
					StringUtilities.Format(Resources.Strings.MnemoSchemePresentationInvalidType, name));
			}

			return mnemoschemePresentation;
		}

		/// <summary>
		/// The desktops of a project item, serialized for the client's <see cref="RemoteDesktopManager"/>: a manager
		/// passed by reference would have the client register the server's desktops, a call back the server cannot make.
		/// </summary>
		public byte[] GetDesktopManager(Guid projectItemId)
		{
			// Returns null when the project item offers no DesktopManager.
			object desktops = ProjectStructure.GetProjectItem(projectItemId).GetService(typeof(Desktops.DesktopManager));
			if (desktops == null)
				return null;
			using (var stream = new System.IO.MemoryStream())
			{
				// The whole manager is copied into the byte array, so the client receives a
				// snapshot rather than a live reference.
				new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter().Serialize(stream, desktops);
				return stream.ToArray();
			}
		}

		public DateTime GetMnemoschemePresentationTimeStamp(Guid projectItemId, Guid treeId, Guid nodeId, string name)
		{
			MnemoSchemePresentation p = GetMnemoschemePresentation(projectItemId, treeId, nodeId, name);

			return p.GetTimeStamp();
		}

		public MnemoschemeTimeStampInfo[] GetMnemoschemeAndScenesTimeStamps(Guid projectItemId, Guid treeId, Guid nodeId, string name)
		{
			// The requested diagram is always the first entry, which the client relies on when it
			// reads ts[0].
			List<MnemoschemeTimeStampInfo> mnemoschemesAndTimestamps = new List<MnemoschemeTimeStampInfo>();

			MnemoSchemePresentation p = GetMnemoschemePresentation(projectItemId, treeId, nodeId, name);

			// The diagrams are walked depth-first with an explicit stack. Each diagram is marked as
			// visited, so a diagram embedded twice is listed once, and embeddings that form a
			// cycle are not walked again.
			Stack<Mnemoscheme> mnemoschemesToProcess = new Stack<Mnemoscheme>();
			HashSet<MnemoSchemePresentation> visited = new HashSet<MnemoSchemePresentation>();
			visited.Add(p);

			mnemoschemesToProcess.Push(p.Mnemoscheme);
			mnemoschemesAndTimestamps.Add(new MnemoschemeTimeStampInfo(nodeId, name, p.GetTimeStamp()));

			while (mnemoschemesToProcess.Count > 0)
			{
				Mnemoscheme current = mnemoschemesToProcess.Pop();

				foreach (PresentationLocator locator in GetLocatorsFromScenes(current))
				{
					if (locator == null)
					{
						continue;
					}
					MnemoSchemePresentation mp =
						locator.Find(((ObjectModel.ProjectManaging.IProjectItemBoundObject)current.OwnerObject).Owner.Owner) as MnemoSchemePresentation;

					if (mp == null || !visited.Add(mp))
					{
						continue;
					}

					ObjectTreeNode node = (ObjectTreeNode)mp.Owner.Owner;
					Mnemoscheme m = mp.Mnemoscheme;
					// The entry carries the embedded diagram's own Name and its owning node's Id,
					// which together form the client's cache key for it.
					mnemoschemesAndTimestamps.Add(new MnemoschemeTimeStampInfo(node.Id, m.Name, mp.GetTimeStamp()));

					mnemoschemesToProcess.Push(m);
				}
			}

			return mnemoschemesAndTimestamps.ToArray();
		}

		/// <summary>
		/// Enumerates lazily, yielding Scene locators before Scene2 locators; a scene without an
		/// embedded diagram yields null, which the caller skips.
		/// </summary>
		private static IEnumerable<PresentationLocator> GetLocatorsFromScenes(Ralvatix.GraphicEngine.Primitive container)
		{
			foreach (Scene scene in container.Items.OfType<Scene>())
			{
				yield return scene.EmbeddedMnemoschemeLocator;
			}

			foreach (Scene2 scene in container.Items.OfType<Scene2>())
			{
				yield return scene.EmbeddedMnemoschemeLocator;
			}
		}
	}
}
