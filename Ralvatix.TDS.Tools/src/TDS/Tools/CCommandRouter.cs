/*
 * Abstract base for a single-threaded command loop and an XML control-command responder. Any
 * thread can queue IServerCommand objects with PostMessage, which takes a lock on the instance.
 * The thread that calls CommandRouterStart then takes them off the queue and dispatches them
 * through ProcssMessageFunc until StopDataTread or CommandRouterStop clears the run flag. When the
 * queue is empty, ProcssIdleFunc runs, and a true result makes the loop sleep 100 ms.
 * ExecuteCommands builds XML replies through XMLDict, either listing the registered command names
 * or echoing each requested name back.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Xml;
using Ralvatix.Tools.ControlCommands;

namespace Ralvatix.TDS.Tools
{
    public abstract class CCommandRouter
    {
        /// <summary>
        /// FIFO of pending commands, enqueued and dequeued under lock(this) and drained by the loop
        /// in CommandRouterStart.
        /// </summary>
        protected Queue<IServerCommand> m_MsgList = new Queue<IServerCommand>();
        /// <summary>
        /// Read on every loop pass; because CommandRouterStart sets it back to true, a stop request
        /// made before the loop starts is lost.
        /// </summary>
        protected bool m_bMastRun = true;
        /// <summary>
        /// Registered control commands keyed by name; the keys are both the listing ExecuteCommands
        /// returns and the set that requested names are checked against.
        /// </summary>
        protected Dictionary<string, IControlCommand> m_pCommands = new Dictionary<string, IControlCommand>();

        public virtual void PostMessage(IServerCommand sMessage)
        {
            lock (this)
            {
                m_MsgList.Enqueue(sMessage);
            }
        }

        /// <summary>
        /// Queue.Dequeue throws InvalidOperationException on an empty queue, so this is only called
        /// after a Count &gt; 0 check, as CommandRouterStart does.
        /// </summary>
        protected IServerCommand GetMessage()
        {
            lock (this)
            {
                return m_MsgList.Dequeue();
            }
        }

        public void StopDataTread()
        {
            m_bMastRun = false;
        }

        /// <summary>
        /// Blocks the calling thread until the run flag is cleared; a stop takes effect only after
        /// the current message, idle call or 100 ms sleep has finished.
        /// </summary>
        public void CommandRouterStart()
        {
            m_bMastRun = true;
            while (m_bMastRun)
            {
                if (m_MsgList.Count > 0)
                {
                    ProcssMessageFunc(GetMessage());
                }
                else
                {
                    // An override returning false makes the loop poll the queue again at once
                    // without sleeping.
                    if (ProcssIdleFunc())
                    {
                        Thread.Sleep(100);
                    }
                }
            }
        }

        public void CommandRouterStop()
        {
            m_bMastRun = false;
        }

        /// <summary>
        /// Runs the command on the loop thread; an exception from DoCommand is not caught here, so
        /// it leaves CommandRouterStart and ends the loop.
        /// </summary>
        protected virtual void ProcssMessageFunc(IServerCommand sMessage)
        {
            sMessage.DoCommand();
        }

        protected virtual bool ProcssIdleFunc()
        {
            return true;
        }

        #region ControlCommand
        /// <summary>
        /// String.Empty selects the listing reply; any other text, null included, takes the parsing
        /// branch.
        /// </summary>
        protected String ExecuteCommands(Guid vSessionID, String sCmdInXML)
        {
            WriteXMLInnerDelegete pXMLInnerDelegete = null;
            if (sCmdInXML == String.Empty)
            {
                if (pXMLInnerDelegete == null)
                {
                    // Listing layout: three section elements, Execute, Help and Info, each holding
                    // a single space, then one Command element per registered command with its
                    // name in the m_name attribute.
                    pXMLInnerDelegete = delegate(XmlTextWriter xwriter)
                    {
                        xwriter.WriteStartElement("Execute");
                        xwriter.WriteString(" ");
                        xwriter.WriteEndElement();
                        xwriter.WriteStartElement("Help");
                        xwriter.WriteString(" ");
                        xwriter.WriteEndElement();
                        xwriter.WriteStartElement("Info");
                        xwriter.WriteString(" ");
                        xwriter.WriteEndElement();

                        // Перечисляем доступные комманды
                        foreach (IControlCommand pairCmd in m_pCommands.Values)
                        {
                            xwriter.WriteStartElement("Command");
                            xwriter.WriteAttributeString("m_name", pairCmd.Name);
                            xwriter.WriteEndElement();
                        }
                    };
                }
                return XMLDict.WriteXML(pXMLInnerDelegete);
            }
            else
            {
                // Parsing runs inside the writer callback so that each result goes into the same
                // reply document.
                return XMLDict.WriteXML(delegate(XmlTextWriter xwriter)
                {
                    XMLDict.LoadXML(sCmdInXML, delegate(XmlNode oXml)
                    {
                        ExecuteCommandsPrivate(oXml, xwriter);
                    });
                });
            }
        }

        /// <summary>
        /// Looks at each child of the supplied node; inside Execute, Help and Info children alike,
        /// every Command element is echoed with its m_name, and other elements are ignored. A
        /// Command without an m_name attribute throws NullReferenceException.
        /// </summary>
        private void ExecuteCommandsPrivate(XmlNode oXml, XmlTextWriter xwriter)
        {
            string sCmdName;
            foreach (XmlNode oCmdLine in oXml)
            {
                switch (oCmdLine.Name)
                {
                    case "Execute":
                        {
                            foreach (XmlNode oCmd in oCmdLine)
                            {
                                if (oCmd.Name == "Command")
                                {
                                    sCmdName = oCmd.Attributes["m_name"].Value;
                                    xwriter.WriteStartElement("Command");
                                    xwriter.WriteAttributeString("m_name", sCmdName);

                                    // Only unknown names get the text ERROR; a known name yields
                                    // an empty element, and the command object is not invoked
                                    // here.
                                    if (!m_pCommands.ContainsKey(sCmdName))
                                    {
                                        xwriter.WriteString("ERROR");
                                    }

                                    xwriter.WriteEndElement();
                                }
                            }
                            break;
                        }
                    case "Help":
                        {
                            foreach (XmlNode oCmd in oCmdLine)
                            {
                                if (oCmd.Name == "Command")
                                {
                                    sCmdName = oCmd.Attributes["m_name"].Value;
                                    xwriter.WriteStartElement("Command");
                                    xwriter.WriteAttributeString("m_name", sCmdName);

                                    if (!m_pCommands.ContainsKey(sCmdName))
                                    {
                                        xwriter.WriteString("ERROR");
                                    }

                                    xwriter.WriteEndElement();
                                }
                            }
                            break;
                        }
                    case "Info":
                        {
                            foreach (XmlNode oCmd in oCmdLine)
                            {
                                if (oCmd.Name == "Command")
                                {
                                    sCmdName = oCmd.Attributes["m_name"].Value;
                                    xwriter.WriteStartElement("Command");
                                    xwriter.WriteAttributeString("m_name", sCmdName);

                                    if (!m_pCommands.ContainsKey(sCmdName))
                                    {
                                        xwriter.WriteString("ERROR");
                                    }

                                    xwriter.WriteEndElement();
                                }
                            }
                            break;
                        }
                    default:
                        break;
                }
            }
        }


        #endregion
    }
}
