/*
 * Stands in as the return parameter for operations whose descriptor declares none, overriding
 * every property that would otherwise read the absent descriptor. It reports direction Return,
 * position 0, type void's full name, an undefined code type and a hidden name. Each instance gets
 * a name generated from a fresh GUID, so lookups by name do not collide with real parameter names.
 */
using Ralvatix.ObjectModel.WebServiceBase.Resources;
using Ralvatix.ObjectModel.WebServicesInterfaces;
using Ralvatix.ObjectModel.WebServicesInterfaces.Runtime;
using System;
using Ralvatix.Tools;

namespace Ralvatix.ObjectModel.WebServiceBase.Runtime
{
    public class WebSvcRuntimeReturnVoidParameter : WebSvcRuntimeParameter
    {
        private readonly string m_Name;

        public WebSvcRuntimeReturnVoidParameter( IWebSvcRuntimeOperation operation )
            : base( operation )
        {
            // The "N" format gives 32 hex digits with no hyphens, so the name is "_" plus 32
            // digits plus "_Result", 40 characters in all.
            m_Name = "_" + Guid.NewGuid().ToString( "N" ) + "_Result";
        }

        public override string Name
        {
            get
            {
                return m_Name;
            }
            // Assignments are ignored so the generated name stays fixed for the instance's
            // lifetime.
            set
            {
            }
        }

        public override string FullName
        {
            get
            {
                // Joins the owning operation's FullName, a '.', the parameter base name resource,
                // then the generated name twice in the form "[name(name)]".
                return string.Format( "{0}{1}{2}[{3}({4})]",
                                          RuntimeOperation.FullName,
                                          '.',
                                          Strings.BaseName_Parameter,
                                          m_Name,
                                          m_Name );
            }
        }

        public override bool IsVisibleName
        {
            get { return false; }
        }


        public override string NativeName
        {
            // The native name equals the generated Name, since there is no service-side name to
            // report.
            get { return Name; }
        }


        public override Ralvatix.Tools.AttributeValue.TypeCode CodeType
        {
            get
            {
                return Ralvatix.Tools.AttributeValue.TypeCode.Undefined;
            }
        }

        public override string FullNameType
        {
            get
            {
                return typeof( void ).FullName;
            }
        }


        public override WebParameterDirection Direction
        {
            get
            {
                return WebParameterDirection.Return;
            }
        }

        public override int Position
        {
            // Position 0 matches the index at which WebSvcRuntimeOperation inserts this
            // placeholder.
            get { return 0; }
        }
    }
}
