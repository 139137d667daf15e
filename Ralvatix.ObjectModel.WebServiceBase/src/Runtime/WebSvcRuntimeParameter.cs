/*
 * Holds one parameter's value for a runtime operation. Every descriptive property is read through
 * to the parameter descriptor, and only the value is stored here. The public Value setter throws
 * WebSvcException while the owning operation reports IsBusy, which blocks caller writes during a
 * run. InnerValue reads and writes the same field without that check. The one-argument constructor
 * leaves the descriptor null, so the base descriptor-reading properties would throw
 * NullReferenceException. It serves WebSvcRuntimeReturnVoidParameter, which overrides all of them.
 */
using Ralvatix.ObjectModel.WebServiceBase.Resources;
using Ralvatix.ObjectModel.WebServicesInterfaces;
using Ralvatix.ObjectModel.WebServicesInterfaces.Runtime;
using Ralvatix.Tools.Utilities;
using Ralvatix.Clients.WebServiceClient;
using System;

namespace Ralvatix.ObjectModel.WebServiceBase.Runtime
{
	public class WebSvcRuntimeParameter : IWebSvcRuntimeParameter
	{
        // Safe variables
	    private readonly IWebSvcParameter m_Descriptor;
        /// <summary>
        /// Volatile so a value written on one thread is seen by reads on other threads without a
        /// lock.
        /// </summary>
        private volatile object m_Value;
        private readonly IWebSvcRuntimeOperation m_RuntimeOperation;
	    // !Safe Variables
		#region Constructor
        public WebSvcRuntimeParameter( IWebSvcRuntimeOperation operation )
        {
            Constraints.CheckNotNull( operation, "operation" );
            m_RuntimeOperation = operation;
        }

        public WebSvcRuntimeParameter( IWebSvcRuntimeOperation operation, IWebSvcParameter descriptor )
        {
			Constraints.CheckNotNull( operation, "operation" );
			Constraints.CheckNotNull( descriptor, "descriptor" );
            m_RuntimeOperation = operation;
	        m_Descriptor = descriptor;
        }
		#endregion

		#region IWebSvcRuntimeParameter Members

		#region IWebSvcParameter Members
        public virtual string Name
        {
	        get { return m_Descriptor.Name;}
            // Assignments are discarded; the name always comes from the descriptor or an override.
            set { }
        }

        public virtual string FullName
        {
            get { return m_Descriptor.FullName; }
        }

        public virtual bool IsVisibleName
        {
            get { return m_Descriptor.IsVisibleName; }
        }

        public virtual string NativeName
        {
            get { return m_Descriptor.NativeName; }
		}

		public virtual Ralvatix.Tools.AttributeValue.TypeCode CodeType
        {
	        get { return m_Descriptor.CodeType; }
        }

        public virtual string FullNameType
        {
	        get { return m_Descriptor.FullNameType ; }
        }

        public virtual WebParameterDirection Direction
        {
	        get { return m_Descriptor.Direction; }
        }

        public virtual int Position
        {
	        get { return m_Descriptor.Position; }
        }
        #endregion

        #region IWebSvcRuntimeParameter Members

        protected IWebSvcRuntimeOperation RuntimeOperation
        {
            get { return m_RuntimeOperation; }
        }

        public object Value
        {
            get
            {
                return m_Value;
            }
            set
            {
                // The owner's busy flag is read atomically on each assignment; the message names
                // the operation's FullName and this parameter's Name.
                if( m_RuntimeOperation.IsBusy )
                {
                    throw new WebSvcException( StringUtilities.FormatString( Strings.ErrorOperationInExecute,
                                                                       m_RuntimeOperation.FullName,
                                                                       Name ) );
                }
                m_Value = value;
            }
        }

        internal object InnerValue
        {
            get { return m_Value; }
            // Skips the busy check, so internal code can store a value even while the operation is
            // executing.
            set { m_Value = value; }
        }
        #endregion

        #endregion

        public static IWebSvcRuntimeParameter CreateWebSvcRuntimeReturnVoidParameter( IWebSvcRuntimeOperation operation )
        {
            // WebSvcRuntimeOperation uses this to supply the Return slot when the descriptor
            // declares no return parameter.
            return new WebSvcRuntimeReturnVoidParameter( operation );
        }

    }
}
