/*
 * Lazily fetches a mnemoscheme from a remote project server, rebuilds it on the client and holds
 * it only through a weak reference. On first access, EnsureMnemoschemeDataReceived gets the
 * server's MnemoschemeProvider (cached for one minute per project item). It then reads the
 * diagram's time stamp (from a static one-minute cache, or from the server together with the time
 * stamps of the diagrams it embeds) and uses that stamp to choose between the local project cache
 * and a fresh download. GetMnemoscheme then deserializes the stored bytes with the deserializer
 * type the server named. If the garbage collector drops the diagram, it is rebuilt from m_info
 * without another server round trip.
 */
using System;
using System.Drawing;
using System.Runtime.CompilerServices;
using System.IO;
using System.Diagnostics;

using Ralvatix.GraphicEngine;
using Ralvatix.ObjectModel.PresentationManaging;
using Ralvatix.ObjectModel.ProjectManaging;
using Ralvatix.ObjectModel.Trees;
using Ralvatix.SCADA.Core.Mnemoschemes;
using Ralvatix.SCADA.Core.Primitives;
using Ralvatix.SCADA.Core.Resources;
using Ralvatix.ObjectModel.Server;
using Ralvatix.Tools;
using Ralvatix.Tools.Binding;
using Ralvatix.Tools.Caching;
using Ralvatix.Tools.DataSources;
using Ralvatix.Tools.Utilities;

namespace Ralvatix.SCADA.Core.Server
{
	/// <summary>
	/// Обертка с повторным использованием для МнемоСхемы, используемая
	/// для передачи по сети.
	/// </summary>
	[Serializable]
	public class MnemoschemePresentationProxy : PresentationProxy, IMnemoSchemePresentation
	{
		#region Fields
		/// <summary>
		/// Starts empty; GetMnemoscheme fills Target after a successful deserialization and
		/// rebuilds the diagram whenever Target has been collected.
		/// </summary>
		private readonly WeakReference m_mnemoSchemeReference = new WeakReference(null);
		/// <summary>
		/// Becomes true only after m_info has been filled, so an exception during the fetch leaves
		/// it false and the next access tries again.
		/// </summary>
		private bool m_isMnemoschemeDataReceived;
		/// <summary>
		/// The server's reply: the deserializer type and the serialized diagram bytes, loaded
		/// either from the local project cache or from the provider.
		/// </summary>
		private MnemoschemeInfo m_info;
		#endregion

		#region IMnemoSchemePresentation Members
		public Mnemoscheme Mnemoscheme
		{
			// Synchronized locks the proxy instance, so concurrent readers are serialized and the
			// second one finds the diagram already in the weak reference.
			[MethodImpl(MethodImplOptions.Synchronized)]
			get
			{
				return GetMnemoscheme();
			}
		}
		#endregion

		#region Properties
		/// <summary>
		/// Возвращает предпочитаемый размер.
		/// </summary>
		/// <value><see cref="Size"/> для <see cref="Presentation"/>.
		/// Если Presentation не установлен, возвращается
		/// размер по умолчанию.
		/// </value>
		public override Size PreferedSize
		{
			// Reading Mnemoscheme here can trigger the whole network fetch on first use; the int
			// casts drop any fractional part of the diagram's width and height.
			get
			{
				if (Mnemoscheme != null)
				{
					return new Size(
						(int) Mnemoscheme.Width,
						(int) Mnemoscheme.Height);
				}

				return base.PreferedSize;
			}
		}

		/// <summary>
		/// Получает полное имя файла связанного проектного элемента.
		/// </summary>
		/// <value>Имя файла.</value>
		public String FullFileName
		{
			// Yields an empty string rather than null when the proxy is not bound to a project
			// item.
			get
			{
				IProjectItem projectItem = this.ProjectItem;
				if (projectItem != null)
				{
					return projectItem.FileName;
				}
				return String.Empty;
			}
		}

		#endregion

		#region Methods
		/// <summary>
		/// Создает новый контрол для текущей презентации.
		/// </summary>
		/// <param name="window">Окно, которое будет располагать контрол.
		/// </param>
		/// <returns>Вновь созданный контрол наследник 
		/// <see cref="IPresentationControl"/>.</returns>
		public override IPresentationControl CreateControl(Ralvatix.InterfaceProvider.Interfaces.IWnd window)
		{
			Size size;
			if (Mnemoscheme != null)
			{
				size = new Size(
					(int)Mnemoscheme.Width,
					(int)Mnemoscheme.Height);
			}
			else
			{
				size = new Size(800, 600);
			}

			// The control is sized from the diagram before Initialize attaches it to the hosting
			// window.
			MnemoschemePresentationControl control = new MnemoschemePresentationControl(size);
			control.Initialize(window);
			return control;
		}

		/// <summary>
		/// Получает мнемосхему.
		/// </summary>
		/// <returns>Мненосхема.</returns>
		private Mnemoscheme GetMnemoscheme()
		{
			// Copying Target into a local keeps the diagram reachable between the null test and
			// the return.
			Mnemoscheme m = (Mnemoscheme)m_mnemoSchemeReference.Target;
			if (m != null)
			{
				return m;
			}

			EnsureMnemoschemeDataReceived();

			// Activator needs a public parameterless constructor on the type the server reported.
			ProjectItemPersistence deserializer =
				(ProjectItemPersistence)Activator.CreateInstance(m_info.DeserializerType);

			using (MemoryStream stream = new MemoryStream(m_info.GetMnemoschemeData()))
			{
				m = (Mnemoscheme)deserializer.DeserializeCustomObject(stream);
			}

			// OwnerObject is set before OnOpen, so OnOpen already sees this proxy as the diagram's
			// owner.
			m.OwnerObject = this;
			m.OnOpen();

			// The diagram is stored only after OnOpen succeeds, so a failure there leaves nothing
			// cached and the next access rebuilds it.
			m_mnemoSchemeReference.Target = m;
			return m;
		}

		private void EnsureMnemoschemeDataReceived()
		{
			if (m_isMnemoschemeDataReceived)
			{
				return;
			}

			MnemoschemeProvider provider;
			// Timing runs only when Information tracing is on; the finally blocks log the elapsed
			// time even when the lookup throws.
			Stopwatch stopwatch = new Stopwatch();
			if (RemoteErrorPublisher.Trace.Switch.ShouldTrace(TraceEventType.Information))
			{
				stopwatch.Start();
			}
			try
			{
				// The cast requires the bound item to be a RemoteProjectItem; any other item
				// throws InvalidCastException.
				RemoteProjectItem projectItem = (RemoteProjectItem)this.ProjectItem;
				string key = "RemoteMnemoschemeProvider" + projectItem.Id;

				// On a cache miss the service is requested from the server and handed to AddItem
				// for one minute, and whatever AddItem returns is taken as the provider.
				provider =
					Cache.Instance.Get(key) as MnemoschemeProvider ??
					Cache.Instance.AddItem(key, projectItem.Server.GetService(typeof(MnemoschemeProvider)), TimeSpan.FromMinutes(1)) as MnemoschemeProvider;

				if (provider == null)
				{
					throw new ObjectModelServerException(Strings.ErrorWhenGetRemoteMnemoschemeInfoServiceNotSupported);
				}
			}
			finally
			{
				if (RemoteErrorPublisher.Trace.Switch.ShouldTrace(TraceEventType.Information))
				{
					stopwatch.Stop();
					RemoteErrorPublisher.Trace.TraceData(TraceEventType.Information, 0, StringUtilities.Format(@"Время получения сервиса мнемосхем '{0}' - {1}", FullName, stopwatch.ElapsedMilliseconds));
				}
			}

			// The proxy's owner's owner must be the tree node that holds the presentation; its Id
			// and tree type identify the diagram on the server.
			ObjectTreeNode objectTreeNode = (ObjectTreeNode)this.Owner.Owner;

			if (RemoteErrorPublisher.Trace.Switch.ShouldTrace(TraceEventType.Information))
			{
				// Reset then Start makes the second trace entry measure only the time-stamp and
				// data fetch.
				stopwatch.Reset();
				stopwatch.Start();
			}
			try
			{
				Guid projectItemId = this.ProjectItem.Id;
				Guid treeId = objectTreeNode.Tree.TypeId;
				Guid nodeId = objectTreeNode.Id;

				DateTime timeStamp;
				if (!GetMnemoschemeTimeStampFromCache(nodeId, this.Name, out timeStamp))
				{
					// The server puts the requested diagram first, followed by each diagram
					// reachable through embedded scenes, so ts[0] is this diagram's stamp.
					MnemoschemeProvider.MnemoschemeTimeStampInfo[] ts =
						provider.GetMnemoschemeAndScenesTimeStamps(
							projectItemId,
							treeId,
							nodeId,
							this.Name);

					if (ts.Length == 0)
					{
						throw new ObjectModelServerException(Strings.ErrorWhenGetRemoteMnemoschemeInfoServiceNotSupported);
					}

					timeStamp = ts[0].TimeStamp;

					// Every returned stamp is cached. If diagram A embeds B and C, one call caches
					// all three, so opening B or C within the minute needs no time-stamp request.
					Array.ForEach(ts, info => SetMnemoschemeTimeStampFromCache(info.NodeId, info.Name, info.TimeStamp));
				}

				// The time stamp is part of the local cache key, so after the diagram changes on
				// the server the old entry no longer matches and fresh data is downloaded and
				// saved under the new stamp.
				if (ProjectCachingHelper.Instance.IsExistMnemoschemeInfo(projectItemId, treeId, nodeId, Name, timeStamp))
				{
					m_info = ProjectCachingHelper.Instance.LoadMnemoschemeInfo(projectItemId, treeId, nodeId, Name, timeStamp);
				}
				else
				{
					m_info = provider.GetMnemoscheme(projectItemId, treeId, nodeId, Name);
					ProjectCachingHelper.Instance.SaveMnemoschemeInfo(projectItemId, treeId, nodeId, Name, timeStamp, m_info);
				}
			}
			finally
			{
				if (RemoteErrorPublisher.Trace.Switch.ShouldTrace(TraceEventType.Information))
				{
					stopwatch.Stop();
					RemoteErrorPublisher.Trace.TraceData(TraceEventType.Information, 0,
						StringUtilities.Format(@"Время получения мнемосхемы '{0}' - {1}, размер {2}",
						FullName, stopwatch.ElapsedMilliseconds, m_info != null ? m_info.GetMnemoschemeData().Length : 0));
				}
			}

			m_isMnemoschemeDataReceived = true;
		}
		#endregion

		#region IProjectItemBoundObject members
		public void CheckServer()
		{
			// Checks only that the provider service and the owning tree node exist; it bypasses
			// the provider cache and downloads nothing.
			RemoteProjectItem projectItem = (RemoteProjectItem)ProjectItem;

			MnemoschemeProvider provider = (MnemoschemeProvider)projectItem.Server.GetService(typeof(MnemoschemeProvider));
			if (provider == null)
			{
				throw new ObjectModelServerException(Strings.ErrorWhenGetRemoteMnemoschemeInfoServiceNotSupported);
			}

			ObjectTreeNode objectTreeNode = (ObjectTreeNode)Owner.Owner;
			if (objectTreeNode == null)
			{
				throw new ObjectModelServerException(Strings.TreeObjectNotFound);
			}
		}
		#endregion

		#region IServiceProvider Members
		public override Object GetService(Type serviceType)
		{
			// Handing out the diagram here forces its fetch and deserialization on first request.
			if (serviceType == typeof(IDataSourcesAndParametersRuntimeProvider))
			{
				return Mnemoscheme;
			}

			return base.GetService(serviceType);
		}
		#endregion

		#region IVisitable Members
		public override void AcceptVisitor(Ralvatix.Tools.TreeWalking.Visitor visitor)
		{
			// Going down the tree, the visitor's child is the diagram; otherwise it moves on to
			// the proxy's owner.
			visitor.Visit(this, visitor.IsGoChild() ? new object[] { Mnemoscheme } : new object[] { this.Owner });
		}
		#endregion

		#region Methods
		/// <summary>
		/// Shared by every proxy in the process; each entry expires one minute after it is added.
		/// </summary>
		private static readonly Cache _mnemoschemeTimeStampCache = new Cache();

		private static bool GetMnemoschemeTimeStampFromCache(Guid nodeId, string name, out DateTime timeStamp)
		{
			// The key is the node Guid's string followed by the name, e.g. a node Guid plus "Main"
			// gives "<guid>Main".
			object o = _mnemoschemeTimeStampCache.Get(nodeId + name);
			if (o == null)
			{
				timeStamp = DateTime.MinValue;
				return false;
			}

			timeStamp = (DateTime)o;
			return true;
		}

		private static void SetMnemoschemeTimeStampFromCache(Guid nodeId, string name, DateTime timeStamp)
		{
			_mnemoschemeTimeStampCache.AddItem(nodeId + name, timeStamp, TimeSpan.FromMinutes(1));
		}
		#endregion
	}
}
