/*
 * Base class for algorithm components whose input, output and register containers are chosen
 * through strategy type parameters. The constructor fills new input and output arrays from
 * dictionaries and takes its name from the prototype. Settings are saved either as XML or through
 * an IDataSaver, with Outputs written before Inputs and then a user section produced by
 * overridable hooks. The IDataSaver and IDataLoadTag overloads for custom settings and
 * intermediate data bridge to the XML hooks: saving renders a "User" element into one string value
 * through XMLDict, and loading parses that string and passes its "User" child back to the XmlNode
 * overload. Logging keeps a trace type and gravity that SetTraceLevel replaces.
 */
using System;
using System.Xml;
using Ralvatix.TDS.Tools.Algorithms;
using Ralvatix.WT.Tools;
using System.Collections.Generic;
using Ralvatix.TDS.Tools.LogSupport;
using Ralvatix.TDS.Tools;
using Ralvatix.PPD.Components.InputsOutputs;

namespace Ralvatix.PPD.Components.Algorithms
{
    public abstract partial class CAlgorithm<TInputStrategy, TOutputStrategy, TRegisterStrategy> 
        : IAlgorithm, IAlgorithmTagAccess, ILogSupport
        where TInputStrategy : ITagArray<CInput>, new()
        where TOutputStrategy : ITagArray<COutput>, new()
        where TRegisterStrategy : ITagArray<CRegister>, new()
    {
        /// <summary>
        /// Created in the constructor through the new() constraint, so the strategy type decides
        /// how items are stored and how Save writes them.
        /// </summary>
        private TInputStrategy m_pInputs;
        private TOutputStrategy m_pOutputs;

        public CAlgorithm(CPPDAlgorithmPrototype pPrototype, IDictionary<string, CInput> pInput, IDictionary<string, COutput> pOutput, IDictionary<string , CRegister> pRegister ,Guid vID)
        {
            // The arrays are created first, so they exist, empty, even when the input or output
            // dictionary is null.
            m_pInputs = new TInputStrategy();
            m_pOutputs = new TOutputStrategy();
            // Default gravity until SetTraceLevel replaces it, and GetTraceLevel returns it
            // whatever trace type is asked for.
            _logGravity = LogGravity.Critical | LogGravity.Average;

            m_pPrototype = pPrototype;

            if (pInput != null)
            {
                m_pInputs.AddItems(pInput);
            }

            if (pOutput != null)
            {
                m_pOutputs.AddItems(pOutput);
            }

            m_vID = vID;

            // The name starts as the prototype's name, so pPrototype must not be null; the Name
            // setter can change it later, and SaveSettings writes the current value.
            m_sName = m_pPrototype.Name;
        }

        /// <summary>
        /// The explicit cast throws InvalidCastException if the strategy type does not implement
        /// ITagArrayAccess for its item type.
        /// </summary>
        protected ITagArrayAccess<CInput> Inputs { get { return (ITagArrayAccess<CInput>)m_pInputs; } }
        protected ITagArrayAccess<COutput> Outputs { get { return (ITagArrayAccess<COutput>)m_pOutputs; } }
        protected ITagArrayAccess<CRegister> Registes { get { return null; } }

				protected CPPDAlgorithmPrototype m_pPrototype;

        public IAlgorithmPrototype GetPrototype()
        {
            return m_pPrototype;
        }

        public void SaveSettings(XmlTextWriter xwriter)
        {
            // Outputs are written before Inputs, and the User element comes last, wrapping
            // whatever the subclass hook writes.
            xwriter.WriteStartElement("Algorithm");
            xwriter.WriteAttributeString("sName", m_sName);
            xwriter.WriteAttributeString("vID", m_vID.ToString());

            xwriter.WriteStartElement("Outputs");
            m_pOutputs.Save(xwriter, "Output");
            xwriter.WriteEndElement();

            xwriter.WriteStartElement("Inputs");
            m_pInputs.Save(xwriter, "Input");
            xwriter.WriteEndElement();



            xwriter.WriteStartElement("User");
            SaveCustomSettings(xwriter);
            xwriter.WriteEndElement();

            xwriter.WriteEndElement();
        }

        public void SaveSettings(IDataSaver iSaver)
        {
            // Same nesting as the XML overload, with numeric codes in place of element and
            // attribute names, and m_vID passed as a Guid rather than as its string form.
            iSaver.WriteStartElement(30);
                iSaver.WriteAttribute(14, m_sName);
                iSaver.WriteAttribute(12, m_vID);

				        iSaver.WriteStartElement(23);
					        m_pOutputs.Save(iSaver, 24);
					        iSaver.WriteEndElement();

				        iSaver.WriteStartElement(21);
					        m_pInputs.Save(iSaver, 22);
					        iSaver.WriteEndElement();


				        iSaver.WriteStartElement(31);
                    SaveCustomSettings(iSaver);
                    iSaver.WriteEndElement();

			        iSaver.WriteEndElement();
        }


	    private Guid m_vID;

        public Guid ID
        {
            get { return m_vID; }
        }

        string m_sName;

        public string Name
        {
            get { return m_sName; }
            set { m_sName = value; }
        }

        protected virtual void SaveCustomSettings(XmlTextWriter xwriter)
        {
        }

        /// <summary>
        /// By default this bridges to the XML hook: it renders a User element through XMLDict into
        /// a single string value, so a subclass that overrides only the XmlTextWriter version is
        /// saved by both paths.
        /// </summary>
        protected virtual void SaveCustomSettings(IDataSaver iSaver)
        {
            iSaver.WriteValue(XMLDict.WriteXML(
            xwriter =>
            {
                xwriter.WriteStartElement("User");
                SaveCustomSettings(xwriter);
                xwriter.WriteEndElement();
            }
                ));
        }

        protected virtual void LoadCustomSettings(XmlNode oXml)
        {
        }

        /// <summary>
        /// Mirror of the save bridge: the stored string is parsed, and only the first child named
        /// "User" is passed to the XmlNode hook; if there is no such child, the hook is not called.
        /// </summary>
        protected virtual void LoadCustomSettings(IDataLoadTag iLoader)
        {
            string sData;
            iLoader.GetValue(out sData);

            XMLDict.LoadXML(sData,
                (oNode) =>
                {
                    foreach (XmlNode oChildNode in oNode)
                    {
                        if (oChildNode.Name == "User")
                        {
                            LoadCustomSettings(oChildNode);
                            break;
                        }
                    }
                });
        }

        public virtual void Execute()
        {
        }

        public virtual void Start()
        {
        }

        public virtual void Stop()
        {
        }

        public ITagArray<CInput> InputArray
        {
            get { return m_pInputs; }
        }

        public ITagArray<COutput> OutputArray
        {
            get { return m_pOutputs; }
        }

        public ITagArray<CRegister> RegisterArray
        {
            get { return null ;}
        }

        /// <summary>
        /// Applies user settings from XML by handing the node straight to the XmlNode hook.
        /// </summary>
        public void UpdateUserInfo(XmlNode oXml)
        {
            LoadCustomSettings(oXml);
        }

        public virtual void BeforeDelete()
        {
        }

        public virtual void SaveIntermediateData(XmlWriter xwriter)
        {
        }

        public virtual void LoadIntermediateData(XmlNode oXML)
        {
        }



        #region IAlgorithm Members


        public void UpdateUserInfo(IDataLoadTag iLoader)
        {
            LoadCustomSettings(iLoader);
        }

        /// <summary>
        /// Uses the same pattern as SaveCustomSettings, wrapping the XmlWriter overload's output in
        /// a User element and storing it as one string value.
        /// </summary>
        public virtual void SaveIntermediateData(IDataSaver iSaver)
        {
            iSaver.WriteValue(XMLDict.WriteXML(
            xwriter =>
            {
                xwriter.WriteStartElement("User");
                SaveIntermediateData(xwriter);
                xwriter.WriteEndElement();
            }
                ));
        }

        /// <summary>
        /// The break means only the first "User" child reaches the XmlNode overload, and any later
        /// ones are ignored.
        /// </summary>
        public virtual void LoadIntermediateData(IDataLoadTag iLoader)
        {
            string sData;
            iLoader.GetValue(out sData);

            XMLDict.LoadXML(sData,
                (oNode) =>
                {
                    foreach (XmlNode oChildNode in oNode)
                    {
                        if (oChildNode.Name == "User")
                        {
                            LoadIntermediateData(oChildNode);
                            break;
                        }
                    }
                });
        }

        #endregion

        #region ILogSupport Members

        private int _traceType;

        private LogGravity _logGravity;

        /// <summary>
        /// Holds one trace type and one gravity for the whole algorithm, so a later call overwrites
        /// both.
        /// </summary>
        public void SetTraceLevel(int nTraceType, LogGravity nGravity)
        {
            _traceType = nTraceType;
            _logGravity = nGravity;
        }

        /// <summary>
        /// Builds the message from the project ID, the prototype's component ID and type, and this
        /// algorithm's ID, so the prototype's Component must be set before logging.
        /// </summary>
        public SysLogMessage MakeMessage()
        {
            return new SysLogMessage_Component(
                CSystemEnviroment.ProjectID,
                m_pPrototype.Component.ID,
                m_pPrototype.Component.ComponentInfo.vComponentType,
                m_vID);
        }

        public string ManualTrace(string sInformatonName, string sInformationDescription)
        {
            return string.Empty;
        }

        public LogGravity GetTraceLevel(int nTraceType)
        {
            return _logGravity;
        }

        #endregion
    }
}
