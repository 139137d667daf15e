using System;
using Ralvatix.ObjectModel.Server;

namespace Ralvatix.ObjectModel.XamlPresentation.Server
{
	/// <summary>
	/// Represents proxy of the <see cref="XamlPresentation"/> on client or server side.
	/// <br/>
	/// Представляет прокси объекта <see cref="XamlPresentation"/> на стороне клиента или сервера.
	/// </summary>
	[Serializable]
	internal class XamlPresentationProxy : PresentationProxy, IXamlPresentation
	{
		public override void AcceptVisitor(Ralvatix.Tools.TreeWalking.Visitor visitor)
		{
			visitor.Visit(this, visitor.IsGoChild() ? new object[] { XamlView } : new object[] { Owner });
		}

		XamlView m_xaml;

		/// <summary>
		/// Represents path to file, or empty string if there are no <see cref="PresentationProxy.ProjectItem"/>.
		/// <br/>
		/// Представляет путь к файлу или пустую строку, если <see cref="PresentationProxy.ProjectItem"/> отсутствует.
		/// </summary>
		public string FullFileName
		{
			get
			{
				if (ProjectItem == null)
					return string.Empty;
				return ProjectItem.FileName;
			}
		}

		public override PresentationManaging.IPresentationControl CreateControl(InterfaceProvider.Interfaces.IWnd window)
		{
			return new XamlPresentationViewerControl();
		}

		/// <summary>
		/// Represents xaml view, object which encapsulates all needed presentation information. This is dynamically created object
		/// crerated on first access to the <see cref="XamlPresentationProxy.XamlView"/> property.
		/// <br/>
		/// Представляет представление XAML, объект, инкапсулирующий всю необходимую информацию для представления xaml. Это динамически
		/// создаваемый 
		/// объект при первом обращении к свойству <see cref="XamlPresentationProxy.XamlView"/>.
		/// </summary>
		public XamlView XamlView
		{
			get
			{
				EnsureXamlDataReceived();
				return m_xaml;
			}
		}

		/// <summary>
		/// Receives the xaml view from the server on first access.
		/// <br/>
		/// Получает представление XAML с сервера при первом обращении.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
		private void EnsureXamlDataReceived()
		{
			if (m_xaml != null)
				return;

			XamlProvider xamlProvider = (XamlProvider)((ProjectManaging.RemoteProjectItem)ProjectItem).Server.GetService(typeof(XamlProvider));
			if (xamlProvider == null)
				throw new ObjectModelServerException(Resources.Strings.ErrorWhenGetRemoteXamlViewServiceNotSupported);

			Trees.ObjectTreeNode objectTreeNode = (Trees.ObjectTreeNode)Owner.Owner;

			byte[] serializedXaml = xamlProvider.GetXamlView(ProjectItem.Id, objectTreeNode.Tree.TypeId, objectTreeNode.Id, Name);
			System.Runtime.Serialization.Formatters.Binary.BinaryFormatter binFormatter =
				new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter();
			System.IO.MemoryStream br = new System.IO.MemoryStream(serializedXaml);
			m_xaml = (XamlView)binFormatter.Deserialize(br);
		}
	}
}
