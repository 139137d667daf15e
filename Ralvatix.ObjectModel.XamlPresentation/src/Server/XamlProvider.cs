using System;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;

using Ralvatix.ObjectModel.ProjectManaging;
using Ralvatix.ObjectModel.Server;
using Ralvatix.ObjectModel.XamlPresentation.Resources;

using Ralvatix.Tools;
using Ralvatix.Tools.HostFramework;
using Ralvatix.Tools.Utilities;

namespace Ralvatix.ObjectModel.XamlPresentation.Server
{
	/// <summary>
	/// Представляет MarshalByRefObject объект, который предоставляет определённую информацию XamlPresentation
	/// клиента, за которой обращается xaml презентация на сервере.
	/// </summary>
	public class XamlProvider : MarshalByRefObject
	{
		#region MarshalByRefObject Members

		public override object InitializeLifetimeService()
		{
			// 17.10.07: Позволяет MarshalByRefObject оставаться до тех пор, пока объекты в его делегатах не будут
			// уничтожены сборщиком мусора.
			// Сразу после создания времени жизни у объекта не будет - время жизни останется равным нулю.
			// MSDN (смотри ILease.Lease Свойство): Когда истечёт начальное время жизни объекта, для него будет создан объект аренды через запрос к
			// путем обращения к его методу InitializeLifetimeService. Объект аренды можно использовать для отслеживания и управления временем жизни
			// объекта.
			return null;

		}
		#endregion

		public byte[] GetXamlView(Guid projectItemId, Guid treeId, Guid nodeId, string name)
		{
			HostConfiguration.Instance.ApplyLanguageToThread();
			using (MemoryStream stream = new MemoryStream())
			{
				XamlView xaml = GetXamlPresentation(projectItemId, treeId, nodeId, name).XamlView;
				BinaryFormatter binFormatter = new BinaryFormatter();
				binFormatter.Serialize(stream, xaml);
				return stream.ToArray();	// буфер не покидая пределы AppDU закрывать индивидуально не нужно
			}
		}

		public static IXamlPresentation GetXamlPresentation(Guid projectItemId, Guid treeId, Guid nodeId, string name)
		{
			PresentationManaging.IPresentation presentation = ProjectStructure.GetTaggedObject(projectItemId, treeId, nodeId).Presentations[name];
			if (presentation == null)
				throw new ObjectModel.Server.ObjectModelServerException(
					StringUtilities.Format(Strings.PresentationNotFound, name));
			
			IXamlPresentation xamlPresentation = presentation as IXamlPresentation;
			if (xamlPresentation == null)
				throw new ObjectModelServerException(StringUtilities.Format(Strings.XamlPresentationInvalidType, name));
			return xamlPresentation;
		}
	}
}
