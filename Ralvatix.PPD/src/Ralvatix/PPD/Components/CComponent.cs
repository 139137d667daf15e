/*
 * Gives every concrete component a shared layer for its lifecycle, persistence and links. It works
 * over keyed collections of inputs, outputs and registers, plus algorithm instances built from
 * prototypes that derived classes register. State is written by AllowEdit in two parallel forms:
 * an XmlTextWriter form and an IDataSaver form keyed by DBNames codes. The matching XMLLoadSetting
 * and XMLApplyEdit overloads read it back, so a change to one format needs the mirror change in
 * the other. At run time Start, Execute and Stop drive the algorithms, and TransferData pushes
 * values out through outputs and registers, with virtual hooks around each step. The Swap methods
 * write algorithm, component and queue data out and later restore it by ID.
 */
using System;
using System.Collections.Generic;
using System.Xml;

using Ralvatix.WT.Tools;
using Ralvatix.WT.Tools.BinaryLoadAndSave;
using Ralvatix.TDS.Tools;
using Ralvatix.TDS.Tools.LogSupport;
using Ralvatix.TDS.Tools.Exceptions;

using Ralvatix.TDS.Tools.Algorithms;
using Ralvatix.PPD.Components.Algorithms;
using Ralvatix.PPD.Components.InputsOutputs;
using Ralvatix.PPD.PointManager;
using OBRETIX.Tools.DataExchange;

namespace Ralvatix.PPD.Components
{
	/// <summary>
	/// Абстрактная реализация интерфейса компонента IComponent
	/// </summary>
	public abstract partial class CComponent : IComponent, ILogSupport
	{
		private const string gsTempData = "TempData";
		/// <summary>
		/// Set to true by SwapData once all data has been written; otherwise changed only through
		/// IsSwapSaved.
		/// </summary>
		private bool _IsSwapSaved;

		/// <summary>
		/// Структура содержащая общую информацию о экземпляре компонента
		/// </summary>
		private SComponentInfo m_vInfo;
		/// <summary>
		/// Список алгоритмов
		/// </summary>
		private List<CPPDAlgorithmPrototype> m_pAlgoritmPrototypes = new List<CPPDAlgorithmPrototype>();

		/// <summary>
		/// Список алгоритмов
		/// </summary>
		protected List<IAlgorithm> m_pAlgoritms = new List<IAlgorithm>();
		/// <summary>
		/// Список входов
		/// </summary>
		protected Dictionary<Guid, CInput> m_pInputs = new Dictionary<Guid, CInput>();
		/// <summary>
		/// Список выходов
		/// </summary>
		protected Dictionary<Guid, COutput> m_pOutputs = new Dictionary<Guid, COutput>();
		/// <summary>
		/// Список регистров
		/// </summary>
		protected Dictionary<Guid, CRegister> m_pRegisters = new Dictionary<Guid, CRegister>();
		/// <summary>
		/// признак был ли модифицирован объект
		/// </summary>
		private bool m_bSaveDirty;
		/// <summary>
		/// признак того, что алгоритмы запущены
		/// </summary>
		private bool m_algorithmsStarted;
		/// <summary>
		/// пользователь, запустивший компонент
		/// </summary>
		private Guid m_userID;
		/// <summary>
		/// признак того, что компонент помечен на удаление
		/// </summary>
		private bool m_bMarkToRemove;
		/// <summary>
		/// признак того, что компонент запущен
		/// </summary>
		private bool m_bIsRun;
		/// <summary>
		/// признак обновления компонента
		/// </summary>
		private bool m_bIsUpdated;
		/// <summary>
		/// может ли компонент запустить алгоритмы
		/// </summary>
		private bool m_canStartAlgorithms = true;

		/// <summary>
		/// Конструктор
		/// </summary>
		public CComponent()
		{
			// The abstract name and type overrides run here, before any derived constructor body,
			// so they must not depend on fields that derived constructors set.
			m_vInfo.sName = this.GetComponentDefautName();
			// Each instance gets a fresh ID; loading settings leaves it alone, and only the
			// ComponentInfo setter can replace it.
			m_vInfo.vID = Guid.NewGuid();
			// The edit session ID is regenerated by every ApplyEdit and handed out by AllowEdit,
			// so it changes after each applied edit.
			m_vInfo.vEditSession = Guid.NewGuid();
			m_vInfo.vParent = Guid.Empty;
			// The type ID is set only here; the ComponentInfo setter leaves it untouched.
			m_vInfo.vComponentType = this.GetComponentTypeID();
			m_vInfo.vLastEditUserSessionId = Guid.Empty;
		}

		/// <summary>
		/// Получить тип объекта
		/// </summary>
		/// <returns></returns>
		public abstract Guid GetComponentTypeID();

		/// <summary>
		/// получить Имя типа объекта
		/// </summary>
		/// <returns></returns>
		public abstract string GetComponentDefautName();

		/// <summary>
		/// Регистрация Алгоритма
		/// </summary>
		/// <param name="pObjectPrototype"></param>
		protected void RegisterPrototype(CPPDAlgorithmPrototype pObjectPrototype)
		{
			// Prototypes must be registered before settings are loaded or edited. The load and
			// update paths find them in this list by type ID and create no algorithm for a type
			// without a registered prototype. List order is also the order in which
			// XMLSaveAlgorithmTypes writes the types.
			m_pAlgoritmPrototypes.Add(pObjectPrototype);
			pObjectPrototype.SetComponent(this);
		}

		#region Реализация интерфейса IComponent
		/// <summary>
		/// Состояние сервиса
		/// </summary>
		public SComponentInfo ComponentInfo
		{
			get { return m_vInfo; }
			// The setter copies name, edit session, ID, last editor and parent, but not the
			// component type, which keeps the value the constructor computed.
			set
			{
				m_vInfo.sName = value.sName;
				m_vInfo.vEditSession = value.vEditSession;
				m_vInfo.vID = value.vID;
				m_vInfo.vLastEditUserSessionId = value.vLastEditUserSessionId;
				m_vInfo.vParent = value.vParent;
			}
		}
		/// <summary>
		/// Имя сервиса
		/// </summary>
		public string UserName
		{
			get { return m_vInfo.sName; }
			set { m_vInfo.sName = value; }
		}
		/// <summary>
		/// Идентификатор родителя сервиса (контейнер)
		/// </summary>
		public Guid ParentID
		{
			get { return m_vInfo.vParent; }
			set { m_vInfo.vParent = value; }
		}
		/// <summary>
		/// Идентификатор последнего пользователя, что редактировал компонент
		/// </summary>
		public Guid UserID
		{
			// Backed by vLastEditUserSessionId, which ApplyEdit overwrites with the editing user's
			// ID.
			get { return m_vInfo.vLastEditUserSessionId; }
			set { m_vInfo.vLastEditUserSessionId = value; }
		}
		/// <summary>
		/// Уникальный идентификатор сервиса
		/// </summary>
		public Guid ID
		{
			// Read-only here; the ID can only be changed through the ComponentInfo setter.
			get { return m_vInfo.vID; }
		}
		/// <summary>
		/// Временный добавленный свойства для обеспечения возможности записи в XML
		/// </summary>
		public Guid EditSessinState
		{
			get { return m_vInfo.vEditSession; }
		}


		/// <summary>
		/// Функция вызываемая, когда необходимо создать новый компонент
		/// </summary>
		public virtual void CreateNewComponent()
		{

		}

		/// <summary>
		/// Функция вызывающася для модификации компонента
		/// </summary>
		/// <param name="nEditionType"></param>
		/// <param name="xwriter"></param>
		public virtual void AllowEditFunction(EEditionOptions nEditionType, XmlTextWriter xwriter)
		{

		}

		/// <summary>
		/// Функция запишет все что необходимо для возможности модификации
		/// </summary>
		/// <param name="nEditionType"></param>
		/// <param name="iSaver"></param>
		public virtual void GetCustomSetting(EEditionOptions nEditionType, IDataSaver iSaver)
		{
			// The custom block is wrapped in its own User element and stored as one string value
			// through the saver. LoadCustomSettings(IDataLoadTag) reverses this by parsing the
			// string and picking out that User element.
			iSaver.WriteValue(XMLDict.WriteXML((XmlTextWriter xwriter) =>
			{
				xwriter.WriteStartElement("User");
				//пользовательские значения по сохранению параметров компонента
				AllowEditFunction(nEditionType, xwriter);
				xwriter.WriteEndElement();
			}));
		}

		/// <summary>
		/// Функция вызывающася перед удалением клона
		/// </summary>
		public void BeforeDelete(Guid vUserID)
		{
			// Exceptions from the derived hook are swallowed so that the link teardown below
			// always runs.
			try
			{
				this.BeforeDeleteComponent();
			}
			catch
			{ }

			// Outputs drop their data and their connected inputs, then each input detaches from
			// its source. Registers are not touched here, unlike in PrepareToDelete.
			foreach (COutput pOut in this.m_pOutputs.Values)
			{
				pOut.ClearData();
				pOut.RemoveAllInputs();
			}

			foreach (CInput pIn in this.m_pInputs.Values)
			{
				pIn.DisconnectOutput(true);
				pIn.ClearData();
			}

			// Each algorithm gets its own delete notification after the tags are detached.
			foreach (IAlgorithm pAlgo in this.m_pAlgoritms)
			{
				pAlgo.BeforeDelete();
			}
		}

		/// <summary>
		/// Функция вызывающася перед удалением компонента
		/// </summary>
		public virtual void BeforeDeleteComponent()
		{


		}

		/// <summary>
		/// Записать состояние объекта
		/// </summary>
		/// <param name="nEditionType"></param>
		/// <param name="xwriter"></param>
		/// <param name="vEditSateID"></param>
		public void AllowEdit(EEditionOptions nEditionType, XmlTextWriter xwriter, out Guid vEditSateID)
		{

			// This layout must match what XMLLoadSetting and XMLApplyEdit read. The attributes are
			// vID, sName, vType, vParent and vEditSession, followed by Outputs and, for a full
			// save, Inputs, AlgorithmTypes and User.
			xwriter.WriteStartElement("Component");
			xwriter.WriteAttributeString("vID", ID.ToString());
			xwriter.WriteAttributeString("sName", UserName);
			xwriter.WriteAttributeString("vType", GetComponentTypeID().ToString());
			xwriter.WriteAttributeString("vParent", ParentID.ToString());
			xwriter.WriteAttributeString("vEditSession", EditSessinState.ToString());
			// Outputs are written for every edition type; the other sections only for
			// TotalComponent. Registers are never written by this method.
			xwriter.WriteStartElement("Outputs");
			XMLSaveOutputs(xwriter);
			xwriter.WriteEndElement();
			if (nEditionType == EEditionOptions.TotalComponent)
			{
				xwriter.WriteStartElement("Inputs");
				XMLSaveInputs(xwriter);
				xwriter.WriteEndElement();
				xwriter.WriteStartElement("AlgorithmTypes");
				XMLSaveAlgorithmTypes(xwriter);
				xwriter.WriteEndElement();
				// The User content comes entirely from the derived AllowEditFunction override;
				// with the base implementation the element stays empty.
				xwriter.WriteStartElement("User");
				//пользовательские значения по сохранению параметров компонента
				this.AllowEditFunction(nEditionType, xwriter);
				xwriter.WriteEndElement();
			}
			xwriter.WriteEndElement();

			// сейчас мы не проверяем блокировку компонента
			// потом мыбудем использовать ограничения
			vEditSateID = this.EditSessinState;
		}

		/// <summary>
		/// Записать состояние объекта
		/// </summary>
		/// <param name="nEditionType"></param>
		/// <param name="iSaver"></param>
		public void AllowEdit(EEditionOptions nEditionType, IDataSaver iSaver)
		{
			// Saver-based mirror of the XML overload: the same sections in the same order, named
			// by DBNames codes instead of element names. They are read back by
			// XMLLoadSetting(IDataLoadTag) and XMLApplyEdit(IDataLoadTag).
			iSaver.WriteStartElement((ushort)DBNames.nComponentsName);
			iSaver.WriteAttribute((ushort)DBNames.aID, ID);
			iSaver.WriteAttribute((ushort)DBNames.aName, UserName);
			iSaver.WriteAttribute((ushort)DBNames.aType, GetComponentTypeID());
			iSaver.WriteAttribute((ushort)DBNames.aParent, ParentID);
			iSaver.WriteAttribute((ushort)DBNames.aEditSession, EditSessinState);
			iSaver.WriteStartElement((ushort)DBNames.nOutputsName);
			XMLSaveOutputs(iSaver);
			iSaver.WriteEndElement();
			if (nEditionType == EEditionOptions.TotalComponent)
			{
				iSaver.WriteStartElement((ushort)DBNames.nInputsName);
				XMLSaveInputs(iSaver);
				iSaver.WriteEndElement();
				iSaver.WriteStartElement((ushort)DBNames.nAlgorithmTypesName);
				XMLSaveAlgorithmTypes(iSaver);
				iSaver.WriteEndElement();
				// Unlike the XML overload, the User section here holds a string value produced by
				// GetCustomSetting, not nested elements. Derived classes therefore customise both
				// formats through AllowEditFunction unless they override GetCustomSetting.
				iSaver.WriteStartElement((ushort)DBNames.nUserName);
				//пользовательские значения по сохранению параметров компонента
				this.GetCustomSetting(nEditionType, iSaver);
				iSaver.WriteEndElement();
			}
			iSaver.WriteEndElement();
		}

		/// <summary>
		/// вынести обновленную информацию в объект
		/// </summary>
		/// <param name="nUserID"></param>
		/// <param name="oNode"></param>
		/// <param name="iProject"></param>
		public bool ApplyEdit(Guid nUserID, XmlNode oNode, IProjectFile iProject)
		{
			// Edits are applied in memory first and the project write comes after, so a failed
			// write still leaves the component changed.
			this.XMLApplyEdit(oNode, iProject);

			// Stamps the editing user and starts a new edit session before serialising, so the
			// stored data already carries the new session ID.
			m_vInfo.vLastEditUserSessionId = nUserID;
			m_vInfo.vEditSession = Guid.NewGuid();

			// Serialises the whole component in XML form, including Inputs, AlgorithmTypes and
			// User, as the data the project stores under this ID.
			string sData = XMLDict.WriteXML(delegate(XmlTextWriter xwriter)
			{
				Guid vTmpGu;
				this.AllowEdit(EEditionOptions.TotalComponent, xwriter, out vTmpGu);
			});
			// Any failure from the project store is swallowed and recorded in m_bSaveDirty, which
			// SaveDirty exposes. The method returns true whenever it gets this far; exceptions
			// from applying the edit itself propagate.
			try
			{
				//проверка ошибок

				iProject.SetComponentData(this.ID, sData);
				iProject.SetComponent(m_vInfo);
			}
			catch
			{
				m_bSaveDirty = true;
				// произошла ошибка в механизме DBFolder, компонент будет сохраняться ПОЗЖЕ :)
			}
			return true;
		}

		/// <summary>
		/// вынести обновленную информацию в объект
		/// </summary>
		/// <param name="nUserID"></param>
		/// <param name="iLoader"></param>
		/// <param name="iProject"></param>
		public bool ApplyEdit(Guid nUserID, IDataLoadTag iLoader, IProjectFile iProject)
		{
			// Same flow as the XML overload, but the stored data comes from SaveSettings, that is,
			// through an XMLDataSaver rather than XMLDict.
			this.XMLApplyEdit(iLoader, iProject);

			m_vInfo.vLastEditUserSessionId = nUserID;
			m_vInfo.vEditSession = Guid.NewGuid();

			string sData = this.SaveSettings();
			try
			{
				//проверка ошибок

				iProject.SetComponentData(this.ID, sData);
				iProject.SetComponent(m_vInfo);
			}
			catch
			{
				m_bSaveDirty = true;
				// произошла ошибка в механизме DBFolder, компонент будет сохраняться ПОЗЖЕ :)
			}
			return true;
		}

		/// <summary>
		/// Загрузка пользовательских настроек компонента
		/// </summary>
		/// <param name="oNode"></param>
		protected virtual void LoadCustomSettings(XmlNode oNode)
		{

		}

		/// <summary>
		/// Загрузка пользовательских настроек компонента
		/// </summary>
		/// <param name="iLoader"></param>
		protected virtual void LoadCustomSettings(IDataLoadTag iLoader)
		{
			// The value is the string written by GetCustomSetting; an empty string means no custom
			// settings were stored, and nothing is loaded.
			string sData;

			iLoader.GetValue(out sData);
			if (sData != string.Empty)
			{
				XMLDict.LoadXML(sData, delegate(XmlNode oNode)
				{
					foreach (XmlNode oSet in oNode)
					{
						// Takes only the first child named User under the node LoadXML hands over
						// and passes it to the XmlNode overload; later matches are ignored.
						if (oSet.Name == "User")
						{
							LoadCustomSettings(oSet);
							break;
						}
					}
				});
			}
		}

		/// <summary>
		/// Установить состояние сервиса
		/// </summary>
		/// <param name="pData"></param>
		public void LoadSettings(string pData)
		{
			// Only root children carrying the component element code are applied. Tags are added
			// to the current collections rather than replacing them, so loading IDs the component
			// already holds throws from Dictionary.Add.
			XMLSavedData pSaveData = new XMLSavedData(pData);
			using (XMLDataLoader pLoader = new XMLDataLoader(pSaveData))
			{
				foreach (IDataLoadTag tag in pLoader.RootTag.Tags)
				{
					if (tag.Name == (ushort)DBNames.nComponentsName)
					{
						XMLLoadSetting(tag);
					}
				}
			}
		}

		/// <summary>
		/// запись настроек
		/// </summary>
		/// <returns></returns>
		public string SaveSettings()
		{
			// Produces the same full-component data that LoadSettings accepts; the string is read
			// from pData only after the using block has disposed the saver.
			ISavedData pData;
			using (XMLDataSaver xSaver = new XMLDataSaver(out pData))
			{
				this.AllowEdit(EEditionOptions.TotalComponent, xSaver);
			}
			return (pData as XMLSavedData).Value;
		}

		/// <summary>
		/// Получение списка связей
		/// </summary>
		public void EnumLinks(ELinkEnumOption nOption, XmlWriter xwriter)
		{
			// With ENone an empty Links element is still written. EInputs and EOutputs are tested
			// as flags and may be combined to list both directions.
			xwriter.WriteStartElement("Links");
			if (nOption != ELinkEnumOption.ENone)
			{
				// Incoming direction: one Link per input that currently has a source output, with
				// this component as vInComponentID. Registers are not listed.
				if ((nOption & ELinkEnumOption.EInputs) != 0)
				{
					IOutput pOut;
					foreach (CInput pIn in this.m_pInputs.Values)
					{
						if (pIn.GetOutput() != null)
						{
							pOut = pIn.GetOutput();
							xwriter.WriteStartElement("Link");
							xwriter.WriteAttributeString("vOutComponentID", pOut.GetComponentID().ToString());
							xwriter.WriteAttributeString("vInComponentID", this.ID.ToString());
							xwriter.WriteAttributeString("vInput", pIn.ID.ToString());
							xwriter.WriteAttributeString("vOutput", pOut.ID.ToString());
							// The names are added only in debug mode as readable extras; the four
							// IDs alone identify the link.
							if (CSystemEnviroment.DebugMode)
							{
								xwriter.WriteAttributeString("sInputName", pIn.Name);
								xwriter.WriteAttributeString("sOutputName", pOut.GetName());
								xwriter.WriteAttributeString("sOutComponentName", pOut.GetComponentUserName());
								xwriter.WriteAttributeString("sInComponentName", m_vInfo.sName);
							}
							//вот она связь которую мы записать должны
							xwriter.WriteEndElement();
						}
					}
				}
				// Outgoing direction: one Link per connected input of each output, with this
				// component as vOutComponentID. For example, an output feeding three inputs yields
				// three Link elements.
				if ((nOption & ELinkEnumOption.EOutputs) != 0)
				{
					foreach (COutput pOut in m_pOutputs.Values)
					{
						foreach (IInput pIn in pOut.GetInputs())
						{
							xwriter.WriteStartElement("Link");
							xwriter.WriteAttributeString("vOutComponentID", this.ID.ToString());
							xwriter.WriteAttributeString("vInComponentID", pIn.GetComponentID().ToString());
							xwriter.WriteAttributeString("vInput", pIn.ID.ToString());
							xwriter.WriteAttributeString("vOutput", pOut.ID.ToString());
							// Unlike the incoming branch, debug mode adds no component names here.
							if (CSystemEnviroment.DebugMode)
							{
								xwriter.WriteAttributeString("sInputName", pIn.GetName());
								xwriter.WriteAttributeString("sOutputName", pOut.Name);
							}
							//вот она связь которую мы записать должны
							xwriter.WriteEndElement();

						}
					}
				}
			}
			xwriter.WriteEndElement();
		}


		/// <summary>
		/// Получение списка связей
		/// </summary>
		public void EnumLinks(ELinkEnumOption nOption, IDataSaver iSaver)
		{
			// Saver-based mirror of the XML overload, with the same two directions and the same
			// debug-only name attributes under DBNames codes.
			iSaver.WriteStartElement((ushort)DBNames.nLinksName);
			if (nOption != ELinkEnumOption.ENone)
			{
				if ((nOption & ELinkEnumOption.EInputs) != 0)
				{
					IOutput pOut;
					foreach (CInput pIn in this.m_pInputs.Values)
					{
						if (pIn.GetOutput() != null)
						{
							pOut = pIn.GetOutput();
							iSaver.WriteStartElement((ushort)DBNames.nLinkName);
							iSaver.WriteAttribute((ushort)DBNames.aOutComponentID, pOut.GetComponentID());
							iSaver.WriteAttribute((ushort)DBNames.aInComponentID, this.ID);
							iSaver.WriteAttribute((ushort)DBNames.aInputID, pIn.ID);
							iSaver.WriteAttribute((ushort)DBNames.aOutputID, pOut.ID);

							if (CSystemEnviroment.DebugMode == true)
							{
								iSaver.WriteAttribute((ushort)DBNames.aInputName, pIn.Name);
								iSaver.WriteAttribute((ushort)DBNames.aOutputName, pOut.GetName());
								iSaver.WriteAttribute((ushort)DBNames.aOutComponentName, pOut.GetComponentUserName());
								iSaver.WriteAttribute((ushort)DBNames.aInComponentName, m_vInfo.sName);
							}
							//вот она связь которую мы записать должны
							iSaver.WriteEndElement();
						}
					}
				}
				if ((nOption & ELinkEnumOption.EOutputs) != 0)
				{
					foreach (COutput pOut in m_pOutputs.Values)
					{
						foreach (IInput pIn in pOut.GetInputs())
						{
							iSaver.WriteStartElement((ushort)DBNames.nLinkName);
							iSaver.WriteAttribute((ushort)DBNames.aOutComponentID, this.ID);
							iSaver.WriteAttribute((ushort)DBNames.aInComponentID, pIn.GetComponentID());
							iSaver.WriteAttribute((ushort)DBNames.aInputID, pIn.ID);
							iSaver.WriteAttribute((ushort)DBNames.aOutputID, pOut.ID);
							if (CSystemEnviroment.DebugMode == true)
							{
								iSaver.WriteAttribute((ushort)DBNames.aInputName, pIn.GetName());
								iSaver.WriteAttribute((ushort)DBNames.aOutputName, pOut.Name);
							}
							//вот она связь которую мы записать должны
							iSaver.WriteEndElement();
						}
					}
				}
			}
			iSaver.WriteEndElement();
		}

		/// <summary>
		/// Функция попытается установить связь
		/// </summary>
		/// <param name="vInput"></param>
		/// <param name="vOutput"></param>
		/// <param name="oOut"></param>
		public void ConnectInput(Guid vInput, Guid vOutput, CComponent oOut)
		{
			//находим входной тэг
			IInput pInput = null;
			// The receiving end is looked up among plain inputs first and then among registers, so
			// a register can be the target of a link.
			if (this.m_pInputs.ContainsKey(vInput) == true)
			{
				pInput = this.m_pInputs[vInput];
			}
			else if (this.m_pRegisters.ContainsKey(vInput) == true)
			{
				pInput = this.m_pRegisters[vInput];
			}
			
			if (pInput == null)
			{
				// An unknown input ID throws before the output lookup, so nothing is connected on
				// failure.
				throw new NotFoundException(vInput.ToString());
			}
			//находим выходной тэг
			IOutput pOutput = null;
			// The source is searched in oOut, among its outputs and then its registers; oOut may
			// be this same component.
			if (oOut.m_pOutputs.ContainsKey(vOutput) == true)
			{
				pOutput = oOut.m_pOutputs[vOutput];
			}
			else if (oOut.m_pRegisters.ContainsKey(vOutput) == true)
			{
				pOutput = oOut.m_pRegisters[vOutput];
			}
			
			if (pOutput == null)
			{
				throw new NotFoundException(vOutput.ToString());
			}

			// Both ends record the link: the input stores its source and the output adds a
			// receiver. EnumLinks walks these records in each direction.
			pInput.ConnectOutput(pOutput);
			pOutput.ConnectInput(pInput);
		}

		/// <summary>
		/// Функция попытается разорвать связь
		/// </summary>
		/// <param name="vInput"></param>
		/// <param name="vOutput"></param>
		/// <param name="oOut"></param>
		public void DisconnectInput(Guid vInput, Guid vOutput, CComponent oOut)
		{
			//находим выходной тэг
			IOutput pOut = null;
			// Unlike ConnectInput, unknown IDs make this method return quietly without throwing.
			if (oOut.m_pOutputs.ContainsKey(vOutput) == true)
			{
				pOut = oOut.m_pOutputs[vOutput];
			}
			else if (oOut.m_pRegisters.ContainsKey(vOutput) == true)
			{
				pOut = oOut.m_pRegisters[vOutput];
			}
			if (pOut == null)
			{
				return;
			}

			IInput pInput = null;
			// A plain input is disconnected only when its current source is exactly this output
			// object; if it is linked elsewhere, nothing happens.
			if (this.m_pInputs.ContainsKey(vInput) == true)
			{
				if (this.m_pInputs[vInput].GetOutput() == pOut)
				{
					pInput = this.m_pInputs[vInput];
				}
			}
			else if (this.m_pRegisters.ContainsKey(vInput) == true)
			{
				pInput = this.m_pRegisters[vInput];
			}

			if (pInput == null)
			{
				return;
			}

			pInput.DisconnectOutput(true);
		}

		/// <summary>
		/// Состояние Компонента после обращения ППД
		/// </summary>
		public bool Updated
		{
			get { return m_bIsUpdated; }
			set { m_bIsUpdated = value; }
		}

		/// <summary>
		/// Функция, которая вернет true если разрешено запускать Алгоритм
		/// </summary>
		protected virtual bool BeforeExecuteAlgorithm()
		{
			// Returning false skips the algorithms for this cycle, while BeforeExecute,
			// AfterExecute and TransferData still run.
			return true;
		}

		/// <summary>
		/// Выполнение компонента
		/// </summary>
		public void Execute()
		{
			// A stopped component does nothing in Execute, not even data transfer.
			if (this.IsRun() != true)
			{
				return;
			}

			// Deferred start: if Start ran while CanStartAlgorithms was false, the algorithms
			// start on the first Execute after the flag becomes true, and AfterStart gets the user
			// ID stored by Start. Example: Start(u) runs with the flag false and two Execute calls
			// only transfer data; then the flag is set, and the next Execute starts all
			// algorithms, calls AfterStart(u) and executes them in the same call.
			if (m_algorithmsStarted == false)
			{
				if (this.CanStartAlgorithms)
				{
					foreach (IAlgorithm oAlgo in this.m_pAlgoritms)
					{
						oAlgo.Start();
					}

					m_algorithmsStarted = true;
					AfterStart(m_userID);
				}
				else
				{
					// While the algorithms cannot start, values already held in outputs and
					// registers are still passed on.
					this.TransferData();
					return;
				}
			}

			// Cycle order: BeforeExecute, the algorithms in list order, AfterExecute, then
			// TransferData.
			this.BeforeExecute();

			if (this.BeforeExecuteAlgorithm() == true)
			{
				foreach (IAlgorithm oAlgo in this.m_pAlgoritms)
				{
					oAlgo.Execute();
				}
			}
			this.AfterExecute();
			this.TransferData();
		}
		/// <summary>
		/// Функция вызываемая до начала выполнения алгоритмов
		/// </summary>
		protected virtual void BeforeExecute()
		{
			//виртуальная функция для переопределения
		}

		/// <summary>
		/// Функция вызываемая после выполнения алгоритмов
		/// </summary>
		protected virtual void AfterExecute()
		{
			//виртуальная функция для переопределения
		}		
		/// <summary>
		/// Транспортировка данных по входам выходам и регистрам
		/// </summary>
		public void TransferData()
		{
			// Pushes pending values from outputs and then from registers; inputs only receive and
			// are not touched here.
			foreach (COutput pOut in this.m_pOutputs.Values)
				pOut.TransferData();

			foreach (CRegister pReg in this.m_pRegisters.Values)
				pReg.TransferData();
		}

		/// <summary>
		/// Посылка такой команды объекту, что заставит его обновить значения всех указанным полученными значениями
		/// </summary>
		/// <param name="vPt"></param>
		public void PostAllTagComand(SDataPoint vPt)
		{
			// Each tag gets its own clone, so no two outputs or registers share one data point
			// instance.
			foreach (COutput pOut in this.m_pOutputs.Values)
				pOut.SetValue(vPt.Clone());

			foreach (CRegister pReg in this.m_pRegisters.Values)
				pReg.SetValue(vPt.Clone());
		}

		/// <summary>
		/// подготовка объекта к удалению
		/// </summary>
		public void PrepareToDelete()
		{
			// Builds a simple Int32 point whose command marks removal. It is set on every output
			// and register and transferred while the links still exist, before the loops below
			// disconnect them.
			SDataPoint c = CComplexType.MakeSympleType(ETypeCode.Int32);
			c.nCommand = ECommands.Removed;

			PostAllTagComand(c);
			TransferData();

			// Teardown covers all three kinds of tag. Registers are both disconnected from their
			// source and detached from their receivers, since they serve as input and output.
			foreach (COutput oTag in this.m_pOutputs.Values)
			{
				oTag.RemoveAllInputs();
				oTag.ClearData();
			}

			foreach (CInput oTag in this.m_pInputs.Values)
			{
				oTag.DisconnectOutput(true);
				oTag.ClearData();
			}

			foreach (CRegister pReg in this.m_pRegisters.Values)
			{
                pReg.DisconnectOutput(true);
                pReg.RemoveAllInputs();
				pReg.ClearData();
            }

			//// удалим все алгоритмы
			this.m_pAlgoritms.Clear();
            //// зачистим прототипы
			this.m_pAlgoritmPrototypes.Clear();

			// After this the component holds no tags, algorithms or prototypes, so a later save
			// writes empty sections and Execute has nothing to run.
			this.m_pOutputs.Clear();
			this.m_pInputs.Clear();
			this.m_pRegisters.Clear();
		}

		/// <summary>
		/// Функция запускает выполнение компонента
		/// </summary>
		public void Start(Guid vUserID)
		{
			// Start is refused once MarkToDelete has been called and does nothing if the component
			// is already running; nothing in this class clears the remove mark.
			if (!m_bMarkToRemove && !m_bIsRun)
			{
				// BeforeStart runs before m_bIsRun is set, so IsRun still returns false inside the
				// hook.
				this.BeforeStart(vUserID);
				this.m_bIsRun = true;

				// If the algorithms may not start yet, the component still counts as running, and
				// the user ID is kept for the deferred start done by Execute.
				if (this.CanStartAlgorithms)
				{
					foreach (IAlgorithm oAlgo in this.m_pAlgoritms)
					{
						oAlgo.Start();
					}
					m_algorithmsStarted = true;
					AfterStart(vUserID);
				}
				else
				{
					m_algorithmsStarted = false;
					m_userID = vUserID;
				}
			}
		}
		/// <summary>
		/// Функция что вызывается до запуска Алгоритмов
		/// </summary>
		protected virtual void BeforeStart(Guid vUserID)
		{
			//виртуальная функция для переопределения
		}
		/// <summary>
		/// Функция что вызывается после запуска Алгоритмов
		/// </summary>
		protected virtual void AfterStart(Guid vUserID)
		{
			//виртуальная функция для переопределения
		}

		/// <summary>
		/// Может ли компонент запустить алгоритмы
		/// </summary>
		protected bool CanStartAlgorithms
		{
			// Read by Start, and by Execute while a deferred start is pending; once it is set to
			// true, the next Execute starts the algorithms.
			get { return m_canStartAlgorithms; }
			set { m_canStartAlgorithms = value; }
		}

		/// <summary>
		/// Функция прекращает выполнение компонента
		/// </summary>
		public void Stop(Guid vUserID)
		{
			// Stop is ignored on a component that is not running. Stop is called on every
			// algorithm even when m_algorithmsStarted is false, so algorithm Stop code can see a
			// call with no prior Start.
			if (this.m_bIsRun == true)
			{
				this.BeforeStop(vUserID);
				foreach (IAlgorithm pAlgo in this.m_pAlgoritms)
				{
					pAlgo.Stop();
				}
                // Clearing this flag means the next Start, or a deferred Execute, starts the
                // algorithms again.
                m_algorithmsStarted = false;
				this.m_bIsRun = false;
				this.AfterStop(vUserID);
			}
		}
		/// <summary>
		/// Функция что вызывается до остановки выполнения Алгоритмов
		/// </summary>
		protected virtual void BeforeStop(Guid vUserID)
		{
			//виртуальная функция для переопределения
		}
		/// <summary>
		/// Функция что вызывается после остановки выполнения Алгоритмов
		/// </summary>
		protected virtual void AfterStop(Guid vUserID)
		{
			//виртуальная функция для переопределения
		}

		/// <summary>
		/// Проверяет запущен ли компонент
		/// </summary>
		/// <returns></returns>
		public bool IsRun()
		{
			return this.m_bIsRun;
		}

		/// <summary>
		/// Функция для приема запросов по пользовательскому интерфейсу
		/// </summary>
		/// <param name="sInXml"></param>
		/// <param name="sOutXML"></param>
		public virtual void RequestFromEditor(string sInXml, out string sOutXML)
		{
			// The base implementation answers every request with an empty string.
			sOutXML = System.String.Empty;
		}

		/// <summary>
		/// Функция для приема запросов по пользовательскому интерфейсу
		/// </summary>
		/// <param name="iLoader"></param>
		/// <param name="iSaver"></param>
		public virtual void RequestFromEditor(IDataLoadTag iLoader, IDataSaver iSaver)
		{
			//если есть функционал по добавлению данных
			string vValue;
			// Only a present, non-empty request value is forwarded; otherwise nothing is written
			// to the saver.
			if (iLoader.GetValue(out vValue) == true && vValue != String.Empty)
			{
				string sResult;
				RequestFromEditor(vValue, out sResult);
				iSaver.WriteValue(sResult); // собранный ответ запишет в значение тэга
			}
		}

		/// <summary>
		/// Пометить объект на удаление
		/// </summary>
		public void MarkToDelete()
		{
			// Blocks future Start calls; a running component keeps running until Stop.
			m_bMarkToRemove = true;
		}

        /// <summary>
        /// Запись системных событий
        /// </summary>
        /// <param name="sMessage"></param>
        /// <param name="sUnion"></param>
        /// <param name="nSerious"></param>
        protected void SetRollingMessage(string sMessage, string sUnion, EventSerious nSerious)
        {
            // Events are timestamped in UTC and carry the component's current name.
            CSystemEnviroment.SetRollingMessage(new SEventInfo(sMessage, nSerious, DateTime.UtcNow, string.Empty, sUnion, this.m_vInfo.sName));
        }

		/// <summary>
		/// Сохраняет тэги в ProjectFile
		/// </summary>
		/// <param name="m_IProjectFile"></param>
		public void SaveTags(IProjectFile m_IProjectFile)
		{
			// Registers the name and ID of every input, output and register with the project, each
			// under its ETagType and this component's ID.
			foreach (CInput input in this.m_pInputs.Values)
			{
				m_IProjectFile.AddTag(ETagType.Input, this.ID, input.Name, input.ID);
			}
			foreach (COutput output in this.m_pOutputs.Values)
			{
				m_IProjectFile.AddTag(ETagType.Output, this.ID, output.Name, output.ID);
			}
			foreach (CRegister register in this.m_pRegisters.Values)
			{
				m_IProjectFile.AddTag(ETagType.Register, this.ID, register.Name, register.ID);
			}
		}

		/// <summary>
		/// Переинициализация компонента
		/// </summary>
		/// <returns></returns>
		public bool RestartComponent()
		{
			// Returns false for a component that is not running. Otherwise it only posts a restart
			// command carrying this component's ID and returns true; the restart is left to
			// whatever handles that command.
			if (this.m_bIsRun == false) //никогда не запускался
			{
				return false;
			}
			CSystemEnviroment.SendPPDCommand( new SMessageCommand((int)EPPDMsgRoutCommands.RestartComponent,this.ID));
			return true;
		}

        /// <summary>
        /// Unload
        /// </summary>
        public virtual void Unload()
        {
        }
		#endregion

        #region ILogSupport Members

        private int _traceType;
        /// <summary>
        /// Default gravity until SetTraceLevel is called; GetTraceLevel returns this value for any
        /// trace type.
        /// </summary>
        private LogGravity _logGravity = LogGravity.Anything;
        
        public void SetTraceLevel(int nTraceType, LogGravity nGravity)
        {
            _traceType = nTraceType;
            _logGravity = nGravity;
        }

        /// <summary>
        /// Forwards the level to the first algorithm whose ID matches, and only if it implements
        /// ILogSupport; an unknown ID changes nothing.
        /// </summary>
        public void SetAlgorithmTraceLevel(Guid algorithmID, int nTraceType, LogGravity nGravity)
        {
            for (int i = 0; i < this.m_pAlgoritms.Count; i++)
            {
                if (this.m_pAlgoritms[i].ID.Equals(algorithmID))
                {
                    ILogSupport _supportObject = this.m_pAlgoritms[i] as ILogSupport;
                    if (_supportObject == null)
                        return;
                    _supportObject.SetTraceLevel(nTraceType, nGravity);
                    return;
                }
            }
        }

        /// <summary>
        /// Log messages carry the project ID plus this component's ID and type, with an empty final
        /// ID.
        /// </summary>
        public SysLogMessage MakeMessage()
        {
            return new Ralvatix.TDS.Tools.LogSupport.SysLogMessage_Component(CSystemEnviroment.ProjectID, this.m_vInfo.vID, this.m_vInfo.vComponentType, Guid.Empty);
        }

        public LogGravity GetTraceLevel(int nTraceType)
        {
            return this._logGravity;
        }

        #endregion

		#region Инициализация из XML
		/// <summary>
		/// Xml Инициализация
		/// </summary>
		/// <param name="oNode"></param>
		private void XMLLoadSetting(XmlNode oNode)
		{
			// Each child section is optional and handled by name; unrecognised children are
			// ignored.
			foreach (XmlNode oXml in oNode)
			{
				switch (oXml.Name)
				{
					case "Inputs":
						{
							XMLLoadTags<CInput>(oXml, "Input", ref this.m_pInputs, delegate(CComponent d_pComponent, Guid d_vID, string d_sName, ETypeCode d_oType, Guid d_vType)
								{
									return new CInput(d_pComponent, d_vID, d_sName, d_oType, d_vType);
								});
						}
						break;
					case "Outputs":
						{
							XMLLoadTags<COutput>(oXml, "Output", ref this.m_pOutputs, delegate(CComponent d_pComponent, Guid d_vID, string d_sName, ETypeCode d_oType, Guid d_vType)
							{
								return new COutput(d_pComponent, d_vID, d_sName, d_oType, d_vType);
							});
						}
						break;
					case "AlgorithmTypes":
						{
							XMLLoadAlgorithmTypes(oXml);
						}
						break;
					case "User":
						{
							this.LoadCustomSettings(oXml);
						}
						break;
				}
			}
		}

		/// <summary>
		/// Инициализация из сохраненных данных
		/// </summary>
		/// <param name="iLoader"></param>
		private void XMLLoadSetting(IDataLoadTag iLoader)
		{
			// Keyed counterpart used by LoadSettings. Sections are processed in the order written:
			// Outputs, Inputs, then AlgorithmTypes. So the tags that algorithms refer to are
			// already loaded when the algorithms are built.
			foreach (IDataLoadTag oTag in iLoader.Tags)
			{
				switch (oTag.Name)
				{
					case (ushort)DBNames.nInputsName:
						{
							XMLLoadTags<CInput>(oTag, (ushort)DBNames.nInputName, ref this.m_pInputs, delegate(CComponent d_pComponent, Guid d_vID, string d_sName, ETypeCode d_oType, Guid d_vType)
								{
									return new CInput(d_pComponent, d_vID, d_sName, d_oType, d_vType);
								});
						}
						break;
					case (ushort)DBNames.nOutputsName:
						{
							XMLLoadTags<COutput>(oTag, (ushort)DBNames.nOutputName, ref this.m_pOutputs, delegate(CComponent d_pComponent, Guid d_vID, string d_sName, ETypeCode d_oType, Guid d_vType)
							{
								return new COutput(d_pComponent, d_vID, d_sName, d_oType, d_vType);
							});
						}
						break;
					case (ushort)DBNames.nAlgorithmTypesName:
						{
							XMLLoadAlgorithmTypes(oTag);
						}
						break;
					case (ushort)DBNames.nUserName:
						{
							this.LoadCustomSettings(oTag);
						}
						break;
				}
			}
		}

		/// <summary>
		/// функция обработки сложных типов
		/// </summary>
		/// <typeparam name="Tag"></typeparam>
		/// <param name="oXml"></param>
		/// <param name="sXMLTag"></param>
		/// <param name="pTagArray"></param>
		/// <param name="oFunc"></param>
		private void XMLLoadTags<Tag>(XmlNode oXml, string sXMLTag, ref Dictionary<Guid, Tag> pTagArray, CreateTagDelegate oFunc)
		{
			// Reads name, ID, type code and struct type ID from each matching child and lets oFunc
			// build the concrete tag, then casts the object result to Tag. A repeated ID throws
			// ArgumentException from Dictionary.Add.
			string sName;
			Guid vID;
			foreach (XmlNode oChild in oXml)
			{
				if (oChild.Name == sXMLTag)
				{
					sName = oChild.Attributes["sName"].Value;
					vID = new Guid(oChild.Attributes["vID"].Value);
					// nDataType holds the integer value of ETypeCode, matching the cast that
					// XMLSaveInputs and XMLSaveOutputs write.
					pTagArray.Add(vID, (Tag)oFunc(this, vID, sName, (ETypeCode)Convert.ToInt32(oChild.Attributes["nDataType"].Value), new Guid(oChild.Attributes["vDataTypeID"].Value)));
				}
			}
		}

		/// <summary>
		/// функция обработки сложных типов
		/// </summary>
		/// <typeparam name="Tag"></typeparam>
		/// <param name="iLoader"></param>
		/// <param name="nXMLTag"></param>
		/// <param name="pTagArray"></param>
		/// <param name="oFunc"></param>
		private void XMLLoadTags<Tag>(IDataLoadTag iLoader, int nXMLTag, ref Dictionary<Guid, Tag> pTagArray, CreateTagDelegate oFunc)
		{
			// Saver-based counterpart: the four attributes are read by their DBNames codes, and
			// the duplicate-ID rule is the same.
			string sName;
			Guid vID;
			int nDataType;
			Guid vDataType;
			foreach (IDataLoadTag oChild in iLoader.Tags)
			{
				if (oChild.Name == nXMLTag)
				{
					oChild.GetAttribute((ushort)DBNames.aName, out sName);
					oChild.GetAttribute((ushort)DBNames.aID, out vID);
					oChild.GetAttribute((ushort)DBNames.aDataType, out nDataType);
					oChild.GetAttribute((ushort)DBNames.aDataTypeID, out vDataType);
					pTagArray.Add(vID, (Tag)oFunc(this, vID, sName, (ETypeCode)nDataType, vDataType));
				}
			}
		}

		/// <summary>
		/// Функция создания типа алгоритма
		/// </summary>
		/// <param name="oXml"></param>
		private void XMLLoadAlgorithmTypes(XmlNode oXml)
		{
			// Each child is one algorithm type, and its prototype is found by type ID among those
			// registered with RegisterPrototype.
			foreach (XmlNode oType in oXml)
			{
				string sTypeName = oType.Attributes["sName"].Value;
				Guid vType = new Guid(oType.Attributes["vID"].Value);
				CPPDAlgorithmPrototype pPrototype = this.m_pAlgoritmPrototypes.Find(delegate(CPPDAlgorithmPrototype cFinder)
					{
						if (cFinder.GetTypeID() == vType)
							return true;
						return false;
					});
				// Only the Algorithms child is read; any other children of the type element are
				// ignored.
				foreach (XmlNode oXmlChild in oType)
				{
					//ищем в нем наши алгоритмы
					if (oXmlChild.Name == "Algorithms")
					{
						foreach (XmlNode oAlgo in oXmlChild)
						{
							if (oAlgo.Name == "Algorithm")
							{
								// Null, returned when the prototype was not found, is not
								// added.
								IAlgorithm pNewAlgo = XMLCreateAlgorithm(oAlgo, pPrototype);
								if (pNewAlgo != null)
									this.m_pAlgoritms.Add(pNewAlgo);
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// Функция создания типа алгоритма
		/// </summary>
		/// <param name="iLoader"></param>
		private void XMLLoadAlgorithmTypes(IDataLoadTag iLoader)
		{
			// Keyed counterpart of the XML overload, with the same prototype lookup by type ID.
			foreach (IDataLoadTag oType in iLoader.Tags)
			{
				string sTypeName;
				Guid vType;
				oType.GetAttribute((ushort)DBNames.aName, out sTypeName);
				oType.GetAttribute((ushort)DBNames.aID, out vType);
				CPPDAlgorithmPrototype pPrototype = this.m_pAlgoritmPrototypes.Find(delegate(CPPDAlgorithmPrototype cFinder)
					{
						if (cFinder.GetTypeID() == vType)
							return true;
						return false;
					});
				foreach (IDataLoadTag oChild in oType.Tags)
				{
					//ищем в нем наши алгоритмы
					if (oChild.Name == (ushort)DBNames.nAlgorithmsName)
					{
						foreach (IDataLoadTag oAlgo in oChild.Tags)
						{
							if (oAlgo.Name == (ushort)DBNames.nAlgorithmName)
							{
								// Null, returned when the prototype was not found, is not
								// added.
								IAlgorithm pNewAlgo = XMLCreateAlgorithm(oAlgo, pPrototype);
								if (pNewAlgo != null)
									this.m_pAlgoritms.Add(pNewAlgo);
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// Xml Сохранение
		/// </summary>
		/// <param name="xwriter"></param>
		private void XMLSaveInputs(XmlTextWriter xwriter)
		{
			if (this.m_pInputs == null)
				return;

			foreach (CInput pIn in this.m_pInputs.Values)
			{
				// Each input is written with ID, name, integer type code and struct type ID, the
				// four values that XMLLoadTags and XMLUpdateTags read back.
				xwriter.WriteStartElement("Input");
				xwriter.WriteAttributeString("vID", pIn.ID.ToString());
				xwriter.WriteAttributeString("sName", pIn.Name);
				xwriter.WriteAttributeString("nDataType", ((int)(pIn.DataType)).ToString());
				xwriter.WriteAttributeString("vDataTypeID", pIn.StructType.ToString());
				xwriter.WriteEndElement();
			}
		}
		/// <summary>
		/// Сохранение входов
		/// </summary>
		/// <param name="iSaver"></param>
		private void XMLSaveInputs(IDataSaver iSaver)
		{
			if (this.m_pInputs == null)
				return;

			foreach (CInput pIn in this.m_pInputs.Values)
			{
				iSaver.WriteStartElement((ushort)DBNames.nInputName);
				iSaver.WriteAttribute((ushort)DBNames.aID, pIn.ID);
				iSaver.WriteAttribute((ushort)DBNames.aName, pIn.Name);
				iSaver.WriteAttribute((ushort)DBNames.aDataType, (int)(pIn.DataType));
				iSaver.WriteAttribute((ushort)DBNames.aDataTypeID, pIn.StructType);
				iSaver.WriteEndElement();
			}
		}
		/// <summary>
		/// Xml Сохранение
		/// </summary>
		/// <param name="xwriter"></param>
		private void XMLSaveOutputs(XmlTextWriter xwriter)
		{

			if (this.m_pOutputs == null)
				return;

			foreach (COutput pOut in this.m_pOutputs.Values)
			{
				// Outputs use the same four attributes; the attribute order differs from inputs,
				// but readers look attributes up by name.
				xwriter.WriteStartElement("Output");
				xwriter.WriteAttributeString("sName", pOut.Name);
				xwriter.WriteAttributeString("vID", pOut.ID.ToString());
				xwriter.WriteAttributeString("nDataType", ((int)(pOut.DataType)).ToString());
				xwriter.WriteAttributeString("vDataTypeID", pOut.StructType.ToString());
				xwriter.WriteEndElement();
			}
		}
		/// <summary>
		/// Сохранение выходов
		/// </summary>
		/// <param name="iSaver"></param>
		private void XMLSaveOutputs(IDataSaver iSaver)
		{
			if (this.m_pOutputs == null)
				return;

			foreach (COutput pOut in this.m_pOutputs.Values)
			{
				iSaver.WriteStartElement((ushort)DBNames.nOutputName);
				iSaver.WriteAttribute((ushort)DBNames.aName, pOut.Name);
				iSaver.WriteAttribute((ushort)DBNames.aID, pOut.ID);
				iSaver.WriteAttribute((ushort)DBNames.aDataType, (int)(pOut.DataType));
				iSaver.WriteAttribute((ushort)DBNames.aDataTypeID, pOut.StructType);
				iSaver.WriteEndElement();
			}
		}
		/// <summary>
		/// Xml Сохранение
		/// </summary>
		/// <param name="xwriter"></param>
		private void XMLSaveAlgorithmTypes(XmlTextWriter xwriter)
		{
			if (this.m_pAlgoritmPrototypes == null)
				return;

			// Algorithms are grouped under the prototype they were installed from, compared by
			// reference; an algorithm whose prototype is not in this list is not written.
			foreach (CPPDAlgorithmPrototype pType in this.m_pAlgoritmPrototypes)
			{
				xwriter.WriteStartElement("AlgorithmType");
				// The prototype writes its own identity here, and it must include the sName and
				// vID attributes the loaders read to find it again.
				pType.GetPrototype(xwriter);
				xwriter.WriteStartElement("Algorithms");
				foreach (IAlgorithm pAlgo in this.m_pAlgoritms)
				{
					if (pAlgo.GetPrototype() == pType)
					{
						pAlgo.SaveSettings(xwriter);
					}
				}
				xwriter.WriteEndElement();
				xwriter.WriteEndElement();
			}
		}
		/// <summary>
		/// Сохранение типов алгоритмов
		/// </summary>
		/// <param name="iSaver"></param>
		private void XMLSaveAlgorithmTypes(IDataSaver iSaver)
		{
			if (this.m_pAlgoritmPrototypes == null)
				return;

			// Saver-based mirror with the same grouping by prototype reference.
			foreach (CPPDAlgorithmPrototype pType in this.m_pAlgoritmPrototypes)
			{
				iSaver.WriteStartElement((ushort)DBNames.nAlgorithmTypeName);
				pType.GetPrototype(iSaver);
				iSaver.WriteStartElement((ushort)DBNames.nAlgorithmsName);
				foreach (IAlgorithm pAlgo in this.m_pAlgoritms)
				{
					if (pAlgo.GetPrototype() == pType)
					{
						pAlgo.SaveSettings(iSaver);
					}
				}
				iSaver.WriteEndElement();
				iSaver.WriteEndElement();
			}
		}
		#endregion

		#region Апдейт из XML
		/// <summary>
		/// Обновление списка тэгов компонента из XML
		/// </summary>
		private void XMLUpdateTags<Tag>(XmlNode oXml, string sXMLTag, ref Dictionary<Guid, Tag> pTagArray, CreateTagDelegate oFunc, IProjectFile iProject, ETagType nTagType)
			where Tag : CInOutElement
		{
			string sName;
			ETypeCode cstruType;
			Guid cstructGuid;
			Guid vID;
			Tag pTag;
			// Applies an edit list: each matching child carries an nEdit marker saying what to do
			// with the tag of that ID. Children without the marker are skipped, and project
			// failures are recorded in m_bSaveDirty instead of stopping the loop.
			foreach (XmlNode oChild in oXml)
			{
				if (oChild.Name == sXMLTag)
				{
					sName = oChild.Attributes["sName"].Value;
					cstruType = (ETypeCode)Convert.ToInt32(oChild.Attributes["nDataType"].Value);
					cstructGuid = new Guid(oChild.Attributes["vDataTypeID"].Value);
					vID = new Guid(oChild.Attributes["vID"].Value);
					if (oChild.Attributes["nEdit"] != null)
					{
						switch (oChild.Attributes["nEdit"].Value)
						{
							// Create builds the tag, adds it locally and registers it with the
							// project inside one try block. A duplicate ID or a project failure
							// therefore only marks the component dirty, and if the project call
							// fails, the tag still exists locally.
							case "Create":
								{
									try
									{
										pTag = (Tag)oFunc(this, vID, sName, cstruType, cstructGuid);
										pTagArray.Add(vID, pTag);
										iProject.AddTag(nTagType, this.ID, sName, vID);
									}
									catch
									{
										m_bSaveDirty = true;
									}
								}
								break;
							case "Delete":
								{
									// Delete ignores unknown IDs. Links are cleared before the
									// project and local entries are removed, and the local removal
									// happens even when the project call fails.
									if (pTagArray.ContainsKey(vID) == false)
										break;

									pTag = pTagArray[vID];
									pTag.ClearLinks(iProject);

									try
									{
										iProject.DeleteTag(nTagType, this.ID, vID);
									}
									catch
									{
										m_bSaveDirty = true;
									}
									pTagArray.Remove(vID);

								}
								break;
							case "Update":
								{
									// Update expects the ID to exist; otherwise the indexer throws
									// KeyNotFoundException, which is not caught here. It renames
									// only when the name differs and retypes only when the type
									// code or struct type ID differs.
									Tag pT = pTagArray[vID];
									if (pT.Name != sName)
									{
										Tag pTwo = pTagArray[vID];
										pTwo.Name = sName;
										try
										{
											iProject.RenameTag(nTagType, this.ID, vID, sName);
										}
										catch
										{
											m_bSaveDirty = true;
										}
									}
									Tag pTwor = pTagArray[vID];
									if (pTwor.DataType != cstruType ||
										cstructGuid != pTagArray[vID].StructType)
									{
										Tag pTT = pTagArray[vID];
										pTT.UpdateType(cstruType, cstructGuid);
									}
								}
								break;
							case "Rename":
								{
									// Rename sets the name and calls the project even when the
									// name is unchanged.
									Tag pT = pTagArray[vID];
									pT.Name = sName;
									try
									{
										iProject.RenameTag(nTagType, this.ID, vID, sName);
									}
									catch
									{
										m_bSaveDirty = true;
									}
								}
								break;
						}
					}
				}
			}
		}
		/// <summary>
		/// Обновление списка тэгов компонента из сохраненных данных
		/// </summary>
		private void XMLUpdateTags<Tag>(IDataLoadTag iLoader, int nXMLTag, ref Dictionary<Guid, Tag> pTagArray, CreateTagDelegate oFunc, IProjectFile iProject, ETagType nTagType)
			where Tag : CInOutElement
		{
			// Keyed counterpart: the edit kind is an integer EEditState read from the edit-state
			// attribute rather than an nEdit string, with the same four cases and error handling.
			string sName;
			int nValue;
			ETypeCode cstruType;
			Guid cstructGuid;
			Guid vID;
			Tag pTag;
			foreach (IDataLoadTag oChild in iLoader.Tags)
			{
				if (oChild.Name == nXMLTag)
				{
					oChild.GetAttribute((ushort)DBNames.aName, out sName);
					oChild.GetAttribute((ushort)DBNames.aDataType, out nValue);
					cstruType = (ETypeCode)nValue;
					oChild.GetAttribute((ushort)DBNames.aDataTypeID, out cstructGuid);
					oChild.GetAttribute((ushort)DBNames.aID, out vID);
					if (oChild.ContainsAttributes((ushort)DBNames.aEditState))
					{
						oChild.GetAttribute((ushort)DBNames.aEditState, out nValue);
						switch ((EEditState)nValue)
						{
							case EEditState.Create:
								{
									try
									{
										pTag = (Tag)oFunc(this, vID, sName, cstruType, cstructGuid);
										pTagArray.Add(vID, pTag);
										iProject.AddTag(nTagType, this.ID, sName, vID);
									}
									catch
									{
										m_bSaveDirty = true;
									}
								}
								break;
							case EEditState.Delete:
								{
									if (pTagArray.ContainsKey(vID) == false)
										break;

									pTag = pTagArray[vID];
									pTag.ClearLinks(iProject);

									try
									{
										iProject.DeleteTag(nTagType, this.ID, vID);
									}
									catch
									{
										m_bSaveDirty = true;
									}
									pTagArray.Remove(vID);
								}
								break;
							case EEditState.Update:
								{
									Tag pT = pTagArray[vID];
									if (pT.Name != sName)
									{
										Tag pTwo = pTagArray[vID];
										pTwo.Name = sName;
										try
										{
											iProject.RenameTag(nTagType, this.ID, vID, sName);
										}
										catch
										{
											m_bSaveDirty = true;
										}
									}
									Tag pTwor = pTagArray[vID];
									if (pTwor.DataType != cstruType ||
										cstructGuid != pTagArray[vID].StructType)
									{
										Tag pTT = pTagArray[vID];
										pTT.UpdateType(cstruType, cstructGuid);
									}
								}
								break;
							case EEditState.Rename:
								{
									Tag pT = pTagArray[vID];
									pT.Name = sName;
									try
									{
										iProject.RenameTag(nTagType, this.ID, vID, sName);
									}
									catch
									{
										m_bSaveDirty = true;
									}
								}
								break;
						}
					}
				}
			}
		}
		/// <summary>
		/// Обновление информации по Типам алгоритмов из XML
		/// </summary>
		/// <param name="oXml"></param>
		private void XMLUpdateAlgorithmTypes(XmlNode oXml)
		{
			// Uses the same prototype lookup as loading, but hands each Algorithms child to
			// XMLUpdateAlgorithms, which applies per-algorithm edit markers to the existing list.
			foreach (XmlNode oType in oXml)
			{
				string sTypeName = oType.Attributes["sName"].Value;
				Guid vType = new Guid(oType.Attributes["vID"].Value);
				CPPDAlgorithmPrototype pPrototype = this.m_pAlgoritmPrototypes.Find(delegate(CPPDAlgorithmPrototype cFinder)
					{
						if (cFinder.GetTypeID() == vType)
							return true;
						return false;
					});

				foreach (XmlNode oXmlChild in oType)
				{
					//ищем в нем наши алгоритмы
					if (oXmlChild.Name == "Algorithms")
					{
						this.XMLUpdateAlgorithms(oXmlChild, pPrototype);
					}
				}
			}
		}
		/// <summary>
		/// Обновление информации по Типам алгоритмов из сохраненных данных
		/// </summary>
		/// <param name="iLoader"></param>
		private void XMLUpdateAlgorithmTypes(IDataLoadTag iLoader)
		{
			// Keyed counterpart of the XML overload with the same flow.
			foreach (IDataLoadTag oType in iLoader.Tags)
			{
				string sTypeName;
				Guid vType;
				oType.GetAttribute((ushort)DBNames.aName, out sTypeName);
				oType.GetAttribute((ushort)DBNames.aID, out vType);
				CPPDAlgorithmPrototype pPrototype = this.m_pAlgoritmPrototypes.Find(delegate(CPPDAlgorithmPrototype cFinder)
					{
						if (cFinder.GetTypeID() == vType)
							return true;
						return false;
					});

				foreach (IDataLoadTag oChild in oType.Tags)
				{
					//ищем в нем наши алгоритмы
					if (oChild.Name == (ushort)DBNames.nAlgorithmsName)
					{
						this.XMLUpdateAlgorithms(oChild, pPrototype);
					}
				}
			}
		}
		/// <summary>
		/// Обновление списка алгоритмов из XMl
		/// </summary>
		/// <param name="oXml"></param>
		/// <param name="cAlgoType"></param>
		private void XMLUpdateAlgorithms(XmlNode oXml, CPPDAlgorithmPrototype cAlgoType)
		{
			IAlgorithm pAlgo;

			// Only Algorithm children with an nEdit marker are processed, and the ID is parsed
			// before the switch, so a marked child needs a vID.
			foreach (XmlNode oChild in oXml)
			{
				if (oChild.Name == "Algorithm")
				{
					if (oChild.Attributes["nEdit"] != null)
					{
						Guid vID = new Guid(oChild.Attributes["vID"].Value);

						Predicate<IAlgorithm> delFinder = delegate(IAlgorithm iFind)
						{
							if (iFind.ID == vID)
								return true;
							return false;
						};

						Predicate<IAlgorithm> updFinder = delegate(IAlgorithm iFind)
						{
							if (iFind.ID == vID)
								return true;
							return false;
						};

						switch (oChild.Attributes["nEdit"].Value)
						{
							case "Create":
								// Create goes through XMLCreateAlgorithm, which returns null when
								// no prototype matched; nothing is added in that case.
								pAlgo = this.XMLCreateAlgorithm(oChild, cAlgoType);
								if (pAlgo != null)
									this.m_pAlgoritms.Add(pAlgo);
								break;
							case "Delete":
								// Delete removes the algorithm with this ID. If none exists, Find
								// yields null and Remove finds nothing, since null is never added
								// to this list.
								pAlgo = this.m_pAlgoritms.Find(delFinder);
								this.m_pAlgoritms.Remove(pAlgo);
								break;
							case "Update":
								// Update changes the existing algorithm in place; unknown IDs are
								// ignored.
								pAlgo = this.m_pAlgoritms.Find(updFinder);
								if (pAlgo != null)
									this.XMLUpdateAlgorithm(oChild, pAlgo, cAlgoType);
								break;
						}
					}
				}
			}
		}
		/// <summary>
		/// Обновление списка алгоритмов из сохраненных данных
		/// </summary>
		/// <param name="iLoader"></param>
		/// <param name="cAlgoType"></param>
		private void XMLUpdateAlgorithms(IDataLoadTag iLoader, CPPDAlgorithmPrototype cAlgoType)
		{
			IAlgorithm pAlgo;
			int nEdit;

			// Keyed counterpart: the edit-state check is part of the name test, and one predicate
			// serves both Delete and Update.
			foreach (IDataLoadTag oChild in iLoader.Tags)
			{
				if (oChild.Name == (ushort)DBNames.nAlgorithmName && oChild.ContainsAttributes((ushort)DBNames.aEditState))
				{
					Guid vID;
					oChild.GetAttribute((ushort)DBNames.aID, out vID);
					oChild.GetAttribute((ushort)DBNames.aEditState, out nEdit);

					Predicate<IAlgorithm> pFinder = delegate(IAlgorithm iFind)
					{
						return iFind.ID == vID;
					};

					switch ((EEditState)nEdit)
					{
						case EEditState.Create:
							pAlgo = this.XMLCreateAlgorithm(oChild, cAlgoType);
							if (pAlgo != null)
								this.m_pAlgoritms.Add(pAlgo);
							break;
						case EEditState.Delete:
							pAlgo = this.m_pAlgoritms.Find(pFinder);
							this.m_pAlgoritms.Remove(pAlgo);
							break;
						case EEditState.Update:
							pAlgo = this.m_pAlgoritms.Find(pFinder);
							if (pAlgo != null)
								this.XMLUpdateAlgorithm(oChild, pAlgo, cAlgoType);
							break;
					}
				}
			}
		}
		/// <summary>
		/// Обновление алгоритма по данным из XML
		/// </summary>
		/// <param name="oXml"></param>
		/// <param name="iAlgo"></param>
		/// <param name="cAlgoType"></param>
		private void XMLUpdateAlgorithm(XmlNode oXml, IAlgorithm iAlgo, CPPDAlgorithmPrototype cAlgoType)
		{
			// Renames the algorithm and reinstalls it through its prototype, then refills its
			// output and input arrays from the matching children and applies its user data.
			iAlgo.Name = oXml.Attributes["sName"].Value;
			Guid vAlgo = new Guid(oXml.Attributes["vID"].Value);
			// The tag arrays and user data are reached through IAlgorithmTagAccess, to which the
			// algorithm is cast here.
			IAlgorithmTagAccess pTagAc = iAlgo as IAlgorithmTagAccess;
			cAlgoType.ReInstallAlgorithm(iAlgo);
			foreach (XmlNode oNodeChild in oXml)
			{
				switch (oNodeChild.Name)
				{
					case "Outputs":
						this.XMLUpdateAlgoTags<COutput>(oNodeChild, "Output", pTagAc.OutputArray, this.m_pOutputs);
						break;
					case "Inputs":
						this.XMLUpdateAlgoTags<CInput>(oNodeChild, "Input", pTagAc.InputArray, this.m_pInputs);
						break;
					case "User":
						pTagAc.UpdateUserInfo(oNodeChild);
						break;
				}
			}
		}
		/// <summary>
		/// Обновление алгоритма по сохраненным данным
		/// </summary>
		/// <param name="iLoader"></param>
		/// <param name="iAlgo"></param>
		/// <param name="cAlgoType"></param>
		private void XMLUpdateAlgorithm(IDataLoadTag iLoader, IAlgorithm iAlgo, CPPDAlgorithmPrototype cAlgoType)
		{
			// Keyed counterpart with the same order: rename, reinstall, then tag arrays and user
			// data.
			string sAlgoName;
			iLoader.GetAttribute((ushort)DBNames.aName, out sAlgoName);
			iAlgo.Name = sAlgoName;
			Guid vAlgo;
			iLoader.GetAttribute((ushort)DBNames.aID, out vAlgo);
			IAlgorithmTagAccess pTagAc = iAlgo as IAlgorithmTagAccess;
			cAlgoType.ReInstallAlgorithm(iAlgo);
			foreach (IDataLoadTag oChild in iLoader.Tags)
			{
				switch (oChild.Name)
				{
					case (ushort)DBNames.nOutputsName:
						this.XMLUpdateAlgoTags<COutput>(oChild, (ushort)DBNames.nOutputName, pTagAc.OutputArray, this.m_pOutputs);
						break;
					case (ushort)DBNames.nInputsName:
						this.XMLUpdateAlgoTags<CInput>(oChild, (ushort)DBNames.nInputName, pTagAc.InputArray, this.m_pInputs);
						break;
					case (ushort)DBNames.nUserName:
						pTagAc.UpdateUserInfo(oChild);
						break;
				}
			}
		}
		/// <summary>
		/// Создание алгоритма по данным из XML
		/// </summary>
		/// <param name="oXml"></param>
		/// <param name="cAlgoType"></param>
		/// <returns></returns>
		private IAlgorithm XMLCreateAlgorithm(XmlNode oXml, CPPDAlgorithmPrototype cAlgoType)
		{
			// Collects name-keyed maps of the component outputs and inputs the algorithm should
			// use and keeps the User node aside. Only then does it ask the prototype to install
			// the algorithm, so user data is applied to the finished instance. A map stays null
			// when its section is absent or has no matching child.
			string sAlgoName = oXml.Attributes["sName"].Value;
			Guid vAlgo = new Guid(oXml.Attributes["vID"].Value);
			Dictionary<string, CInput> pInputs = null;
			Dictionary<string, COutput> pOutputs = null;
			// No register map is built here; InstallAlgorithm receives null for it.
			Dictionary<string, CRegister> pRegs = null;
			XmlNode oUserDataNode = null;
			foreach (XmlNode oNodeChild in oXml)
			{
				switch (oNodeChild.Name)
				{
					case "Outputs":
						this.XMLLoadAlgoTags<COutput>(oNodeChild, "Output", ref pOutputs, this.m_pOutputs);
						break;
					case "Inputs":
						this.XMLLoadAlgoTags<CInput>(oNodeChild, "Input", ref pInputs, this.m_pInputs);
						break;
					case "User":
						oUserDataNode = oNodeChild;
						break;
				}
			}
			// Without a prototype, the tag maps are built but discarded and null is returned.
			if (cAlgoType != null)
			{
				IAlgorithm pAlgo = cAlgoType.InstallAlgorithm(pInputs, pOutputs, pRegs, vAlgo);
				pAlgo.Name = sAlgoName;

				if (oUserDataNode != null)
				{
					IAlgorithmTagAccess pTagAc = pAlgo as IAlgorithmTagAccess;
					pTagAc.UpdateUserInfo(oUserDataNode);
				}


				return pAlgo;
			}
			return null;
		}

		/// <summary>
		/// Создание алгоритма по сохраненным данным
		/// </summary>
		/// <param name="iLoader"></param>
		/// <param name="cAlgoType"></param>
		/// <returns></returns>
		private IAlgorithm XMLCreateAlgorithm(IDataLoadTag iLoader, CPPDAlgorithmPrototype cAlgoType)
		{
			// Keyed counterpart with the same order of steps and the same null result when no
			// prototype is given.
			string sAlgoName;
			iLoader.GetAttribute((ushort)DBNames.aName, out sAlgoName);
			Guid vAlgo;
			iLoader.GetAttribute((ushort)DBNames.aID, out vAlgo);
			Dictionary<string, CInput> pInputs = null;
			Dictionary<string, COutput> pOutputs = null;
			Dictionary<string, CRegister> pRegs = null;
			IDataLoadTag oUserDataTag = null;
			foreach (IDataLoadTag oChild in iLoader.Tags)
			{
				switch (oChild.Name)
				{
					case (ushort)DBNames.nOutputsName:
						this.XMLLoadAlgoTags<COutput>(oChild, (ushort)DBNames.nOutputName, ref pOutputs, this.m_pOutputs);
						break;
					case (ushort)DBNames.nInputsName:
						this.XMLLoadAlgoTags<CInput>(oChild, (ushort)DBNames.nInputName, ref pInputs, this.m_pInputs);
						break;
					case (ushort)DBNames.nUserName:
						oUserDataTag = oChild;
						break;
				}
			}
			if (cAlgoType != null)
			{
				IAlgorithm pAlgo = cAlgoType.InstallAlgorithm(pInputs, pOutputs, pRegs, vAlgo);
				pAlgo.Name = sAlgoName;

				if (oUserDataTag != null)
				{
					IAlgorithmTagAccess pTagAc = pAlgo as IAlgorithmTagAccess;
					pTagAc.UpdateUserInfo(oUserDataTag);
				}

				return pAlgo;
			}
			return null;
		}

		/// <summary>
		/// Обновление списка сигналов алгоритма
		/// </summary>
		/// <typeparam name="Tag"></typeparam>
		/// <param name="oXml"></param>
		/// <param name="sXML"></param>
		/// <param name="iArray"></param>
		/// <param name="pComponentTags"></param>
		private void XMLUpdateAlgoTags<Tag>(XmlNode oXml, string sXML, ITagArray<Tag> iArray, Dictionary<Guid, Tag> pComponentTags) where Tag : CInOutElement
		{
			// An algorithm that exposes the empty placeholder array, or no array, has no tags to
			// update.
			if (iArray is CTagArrayEmpty<Tag>)
				return;
			if (iArray == null)
				return;
			// The array is cleared and refilled from the edit, so a tag left out of the edit is no
			// longer bound to the algorithm.
			iArray.Clear();
			Guid vTag;
			string sTagForAlgo;
			foreach (XmlNode oChild in oXml)
			{
				if (oChild.Name == sXML)
				{
					vTag = new Guid(oChild.Attributes["vID"].Value);
					// The algorithm-side name is sAlgoName when present, otherwise the component
					// tag's own name. Example: input X named "Temp" with no sAlgoName is added as
					// "Temp"; with sAlgoName "T1" it is added as "T1".
					if (oChild.Attributes["sAlgoName"] != null)
						sTagForAlgo = oChild.Attributes["sAlgoName"].Value;
					else
					{
						Tag pTag = pComponentTags[vTag];
						sTagForAlgo = pTag.Name;
					}
					// Tag IDs must exist in the component's dictionary; the indexer throws
					// KeyNotFoundException for an unknown ID.
					iArray.AddItem(sTagForAlgo, pComponentTags[vTag]);
				}
			}
		}

		/// <summary>
		/// Обновление списка сигналов алгоритма по сохраненным данным
		/// </summary>
		/// <typeparam name="Tag"></typeparam>
		/// <param name="iLoader"></param>
		/// <param name="nXML"></param>
		/// <param name="iArray"></param>
		/// <param name="pComponentTags"></param>
		private void XMLUpdateAlgoTags<Tag>(IDataLoadTag iLoader, int nXML, ITagArray<Tag> iArray, Dictionary<Guid, Tag> pComponentTags) where Tag : CInOutElement
		{
			// Keyed counterpart with the same clear-and-refill and name fallback.
			if (iArray is CTagArrayEmpty<Tag>)
				return;
			if (iArray == null)
				return;
			iArray.Clear();
			Guid vTag;
			string sTagForAlgo;
			foreach (IDataLoadTag oChild in iLoader.Tags)
			{
				if (oChild.Name == nXML)
				{
					oChild.GetAttribute((ushort)DBNames.aID, out vTag);
					if (oChild.ContainsAttributes((ushort)DBNames.aAlgoName))
						oChild.GetAttribute((ushort)DBNames.aAlgoName, out sTagForAlgo);
					else
					{
						Tag pTag = pComponentTags[vTag];
						sTagForAlgo = pTag.Name;
					}
					iArray.AddItem(sTagForAlgo, pComponentTags[vTag]);
				}
			}
		}

		/// <summary>
		/// Builds the name-to-tag map a prototype gets when an algorithm is created. The map is
		/// created on the first matching child, so it stays null when none matches. A tag ID
		/// unknown to the component adds no entry, and a repeated algorithm-side name throws from
		/// Dictionary.Add.
		/// </summary>
		private void XMLLoadAlgoTags<Tag>(XmlNode oXml, string sXML, ref Dictionary<string, Tag> pTagForAlgo, Dictionary<Guid, Tag> pComponentTags) where Tag : CInOutElement
		{
			Guid vTag;
			string sTagForAlgo;
			foreach (XmlNode oChild in oXml)
			{
				if (oChild.Name == sXML)
				{
					if (pTagForAlgo == null)
					{
						pTagForAlgo = new Dictionary<string, Tag>();
					}
					vTag = new Guid(oChild.Attributes["vID"].Value);
					if (oChild.Attributes["sAlgoName"] != null)
						sTagForAlgo = oChild.Attributes["sAlgoName"].Value;
					else
					{
						Tag pTag;
						pComponentTags.TryGetValue(vTag, out pTag);
						// Without sAlgoName the component tag's name is used; the name is null
						// only for unknown IDs, which the next check leaves out.
						sTagForAlgo = (pTag != null) ? pTag.Name : null;
					}
					if (pComponentTags.ContainsKey(vTag) == true)
					{
						pTagForAlgo.Add(sTagForAlgo, pComponentTags[vTag]);
					}
					else
					{

						try
						{
							throw new NotFoundException(vTag.ToString());
						}
						catch { }
					}
				}
			}
		}

		/// <summary>
		/// Keyed counterpart with the same lazy map creation, name fallback and handling of unknown
		/// IDs.
		/// </summary>
		private void XMLLoadAlgoTags<Tag>(IDataLoadTag iLoader, int nXML, ref Dictionary<string, Tag> pTagForAlgo, Dictionary<Guid, Tag> pComponentTags) where Tag : CInOutElement
		{
			Guid vTag;
			string sTagForAlgo;
			foreach (IDataLoadTag oChild in iLoader.Tags)
			{
				if (oChild.Name == nXML)
				{
					if (pTagForAlgo == null)
					{
						pTagForAlgo = new Dictionary<string, Tag>();
					}
					oChild.GetAttribute((ushort)DBNames.aID, out vTag);
					if (oChild.ContainsAttributes((ushort)DBNames.aAlgoName))
						oChild.GetAttribute((ushort)DBNames.aAlgoName, out sTagForAlgo);
					else
					{
						Tag pTag;
						pComponentTags.TryGetValue(vTag, out pTag);
						sTagForAlgo = (pTag != null) ? pTag.Name : null;
					}
					if (pComponentTags.ContainsKey(vTag) == true)
					{
						pTagForAlgo.Add(sTagForAlgo, pComponentTags[vTag]);
					}
					else
					{
						try
						{
							throw new NotFoundException(vTag.ToString());
						}
						catch { }
					}
				}
			}
		}


		/// <summary>
		/// применение модификации компонента
		/// </summary>
		/// <param name="oNode"></param>
		/// <param name="iProject"></param>
		private void XMLApplyEdit(XmlNode oNode, IProjectFile iProject)
		{
			//tags
			foreach (XmlAttribute pAtt in oNode.Attributes)
			{
				// Only the sName and vParent attributes are applied; any ID, type or edit session
				// in the element is ignored, and ApplyEdit sets a new edit session right after.
				switch (pAtt.Name)
				{
					case "sName":
						m_vInfo.sName = pAtt.Value;
						break;
					case "vParent":
						m_vInfo.vParent = new Guid(pAtt.Value);
						break;
				}

			}
			// Inputs and outputs go through the edit-marker updater with matching constructors and
			// project tag kinds; there is no register section here.
			foreach (XmlNode oChild in oNode)
			{
				switch (oChild.Name)
				{
					case "Inputs":
						{
							this.XMLUpdateTags<CInput>(oChild, "Input", ref m_pInputs, delegate(CComponent d_pComponent, Guid d_vID, string d_sName, ETypeCode d_oType, Guid d_vType)
								{
									return new CInput(d_pComponent, d_vID, d_sName, d_oType, d_vType);
								}, iProject, ETagType.Input);
						}
						break;
					case "Outputs":
						{
							this.XMLUpdateTags<COutput>(oChild, "Output", ref m_pOutputs, delegate(CComponent d_pComponent, System.Guid d_vID, string d_sName, ETypeCode d_oType, System.Guid d_vType)
								{
									return new COutput(d_pComponent, d_vID, d_sName, d_oType, d_vType);

								}, iProject, ETagType.Output);
						}
						break;
					case "AlgorithmTypes":
						{
							this.XMLUpdateAlgorithmTypes(oChild);
						}
						break;
					case "User":
						{
							this.LoadCustomSettings(oChild);
						}
						break;
				}
			}
		}

		/// <summary>
		/// применение модификации компонента
		/// </summary>
		/// <param name="iLoader"></param>
		/// <param name="iProject"></param>
		private void XMLApplyEdit(IDataLoadTag iLoader, IProjectFile iProject)
		{
			// Name and parent are read straight into m_vInfo through out parameters before the
			// child sections are applied.
			iLoader.GetAttribute((ushort)DBNames.aName, out m_vInfo.sName);
			iLoader.GetAttribute((ushort)DBNames.aParent, out m_vInfo.vParent);
			foreach (IDataLoadTag oChild in iLoader.Tags)
			{
				switch (oChild.Name)
				{
					case (ushort)DBNames.nInputsName:
						{
							this.XMLUpdateTags<CInput>(oChild, (ushort)DBNames.nInputName, ref m_pInputs, delegate(CComponent d_pComponent, Guid d_vID, string d_sName, ETypeCode d_oType, Guid d_vType)
								{
									return new CInput(d_pComponent, d_vID, d_sName, d_oType, d_vType);
								}, iProject, ETagType.Input);
						}
						break;
					case (ushort)DBNames.nOutputsName:
						{
							this.XMLUpdateTags<COutput>(oChild, (ushort)DBNames.nOutputName, ref m_pOutputs, delegate(CComponent d_pComponent, Guid d_vID, string d_sName, ETypeCode d_oType, Guid d_vType)
								{
									return new COutput(d_pComponent, d_vID, d_sName, d_oType, d_vType);
								}, iProject, ETagType.Output);
						}
						break;
					case (ushort)DBNames.nAlgorithmTypesName:
						{
							this.XMLUpdateAlgorithmTypes(oChild);
						}
						break;
					case (ushort)DBNames.nUserName:
						{
							this.LoadCustomSettings(oChild);
						}
						break;
				}
			}
		}
        #endregion

        #region SWAP обработка
        /// <summary>
        /// признак того что данные компонента выгружены из памяти
        /// </summary>
        public bool IsSwapSaved
        {
            get { return _IsSwapSaved; }
            set { _IsSwapSaved = value; }
        }

        /// <summary>
        /// Подготовка данных компонента для Swap
        /// </summary>
        protected virtual bool SwapPause()
        {
            // Returning false makes SwapData return null without writing anything.
            return true;
        }

        /// <summary>
        /// Вызов функции перед началом выгрузки тэгов
        /// </summary>
        protected virtual void SwapStart()
        { 
        }

        /// <summary>
        /// Вызов функции по окончании сбора данных компонента
        /// </summary>
        protected virtual void SwapEnd()
        {
        
        }

        /// <summary>
        /// Функция экспорта данных в Savedata
        /// </summary>
        /// <param name="pSaver"></param>
        protected virtual void SwapGetData(IDataSaver pSaver)
        {

        }

        /// <summary>
        /// Функция установки данных из тэга
        /// </summary>
        /// <param name="iLoader"></param>
        protected virtual void SwapSetData(IDataLoadTag iLoader)
        {

        }

        /// <summary>
        /// Функция выгрузки данных компонента
        /// </summary>
        /// <returns></returns>
        public ISavedData SwapData()
        {
            ISavedData pRet;

            if (this.SwapPause() == false )
                return null;
            
            //данные интерфейсов остаются нетронутыми

            // геттинг доп. данных алгоритмов
            using (BINDataSaver iSaver = new BINDataSaver(out pRet))
            {
                //сие необходимо для сохранения дополнительных данных алгоритмов (доп. фичи разработчика)
                foreach (IAlgorithm algo in this.m_pAlgoritms)
                {
                    // Each algorithm is written as its own element keyed by ID, so SwapRestore can
                    // match the data to an algorithm in any order.
                    iSaver.WriteStartElement((ushort)DBNames.nAlgorithmName);
                    iSaver.WriteAttribute((ushort)DBNames.aID, algo.ID);
                    algo.SaveIntermediateData(iSaver);
                    iSaver.WriteEndElement();
                }

                // SwapStart and SwapEnd bracket the component-level data that SwapGetData writes
                // under the component element code.
                this.SwapStart();

                iSaver.WriteStartElement((ushort)DBNames.nComponentsName);
                this.SwapGetData(iSaver);
                iSaver.WriteEndElement();

                this.SwapEnd();
                // The flag is set only after all data has been written.
                this._IsSwapSaved = true;

                // Returning inside the using block still disposes the saver as the method exits;
                // pRet is the object the saver was created with.
                return pRet;
            }
        }

        /// <summary>
        /// Функция выгрузки данных по входам и выходам
        /// </summary>
        public void SwapTagData(SwapTagDataDelegate pFunc)
        {
            SDataPoint[] points;
            foreach (CInput pIn in this.m_pInputs.Values)
            {
                // Inputs and outputs with a null or empty queue are not reported. Inputs pass
                // their freeze state with the points, while outputs always pass false; registers
                // are not handled here.
                points = pIn.SwapQueue(false);
                if (points != null && points.Length > 0)
                    pFunc(pIn.ID, points, pIn.IsFreezed);
            }

            foreach (COutput pOut in this.m_pOutputs.Values)
            {
                points = pOut.SwapQueue(false);
                if (points != null && points.Length > 0)
                    pFunc(pOut.ID, points, false);
            }
        }

        /// <summary>
        /// Функция восстановления данных компонента
        /// </summary>
        /// <param name="pData"></param>
        public void SwapRestore(ISavedData pData)
        {
            // Root tags are handled by name in any order; algorithm data whose ID matches no
            // current algorithm is dropped.
            using (IDataLoader loader = ClientQueryTools.CreateDataLoader(pData))
            {
                IAlgorithm algo;
                Guid vID;
                foreach (IDataLoadTag Tag in loader.RootTag.Tags)
                {
                    switch (Tag.Name)
                    {
                        case (ushort)DBNames.nComponentsName:
                            {
                                // Component-level data goes to the derived SwapSetData, which
                                // reads what SwapGetData wrote.
                                this.SwapSetData(Tag);
                                break;
                            }
                        case (ushort)DBNames.nAlgorithmName:
                            {
                                Tag.GetAttribute((ushort)DBNames.aID, out vID);
                                algo = this.m_pAlgoritms.Find(delegate(IAlgorithm iFind)
                                {
                                    return iFind.ID == vID;
                                });

                                if (null != algo)
                                {
                                    algo.LoadIntermediateData(Tag);
                                }

                                break;
                            }
                    }
                }
            }
        }

        /// <summary>
        /// Функция восстановления данных по входам и выходам
        /// </summary>
        public void SwapDataTagRestore(SwapMoveToCash pFuncMove, SwapLoadDataInToQueue pFuncLoad)
        {
            SDataPoint[] points;
            // Every input and output asks pFuncLoad for its points, whether or not SwapTagData
            // reported any, and hands the result to SwapRestoreQueue.
            foreach (CInput pIn in this.m_pInputs.Values)
            {
                pFuncLoad(pIn.ID, out points);
                pIn.SwapRestoreQueue(points);
            }

            foreach (COutput pOut in this.m_pOutputs.Values)
            {
                pFuncLoad(pOut.ID, out points);
                pOut.SwapRestoreQueue(points);
            }
        }
        #endregion

		/// <summary>
		/// Функция устанавливает и снимает необходимость объекта в сохранении
		/// </summary>
		public bool SaveDirty
		{
			// Set to true by failed project writes in ApplyEdit and in the tag updaters; nothing
			// in this class resets it except through this setter.
			set { this.m_bSaveDirty = value; }
			get { return this.m_bSaveDirty; }
		}

		/// <summary>
		/// Делегат создания тэга компонента
		/// </summary>
		private delegate object CreateTagDelegate(CComponent pComponent, Guid vID, string sName, ETypeCode oType, Guid vType);
	}
}
