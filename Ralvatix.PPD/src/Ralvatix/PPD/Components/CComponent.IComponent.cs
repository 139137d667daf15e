using System;
using System.Xml;
using Ralvatix.TDS.Tools;

namespace Ralvatix.PPD.Components
{
	/// <summary>
	/// Члены IComponent и ILogSupport, которые сервер вызывает через интерфейс
	/// </summary>
	public abstract partial class CComponent
	{
		/// <summary>
		/// Применить изменения, сделанные в сессии редактирования nSessionID; устаревшая сессия отклоняется,
		/// vUserDenyEdit получает пользователя, внесшего последнее изменение
		/// </summary>
		public bool ApplyEdit(Guid nUserID, Guid nSessionID, EEditionOptions nEditOptions, String pData, out Guid vUserDenyEdit)
		{
			if (!VerifyEditSession(nSessionID))
			{
				vUserDenyEdit = m_vInfo.vLastEditUserSessionId;
				return false;
			}
			vUserDenyEdit = Guid.Empty;
			bool bResult = false;
			XMLDict.LoadXML(pData, delegate(XmlNode oNode)
			{
				bResult = ApplyEdit(nUserID, oNode, CSystemEnviroment.GetProjectFileDBManager());
			});
			return bResult;
		}

		/// <summary>
		/// Остановка компонента от имени сервера
		/// </summary>
		public void SoftStop()
		{
			Stop(Guid.Empty);
		}

		/// <summary>
		/// Проверка компонента; тип компонента переопределяет её
		/// </summary>
		public virtual void Verify()
		{
		}

		/// <summary>
		/// Сессия редактирования действительна, пока компонент не изменён
		/// </summary>
		public bool VerifyEditSession(Guid vSessionID)
		{
			return vSessionID == EditSessinState;
		}

		public string ManualTrace(string sInformatonName, string sInformationDescription)
		{
			return string.Empty;
		}
	}
}
