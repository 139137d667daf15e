/*
 * Defines the script module for web services: C# code built from an embedded template, with
 * references into the .NET 3.0 and 3.5 reference-assembly folders. A macro table maps two
 * placeholder names to those folder paths on the current machine. Before either kind of
 * serialization, folder paths in SystemReferences are swapped for placeholders, so stored data
 * carries no machine paths. After loading, the table is refilled and the placeholders are expanded
 * back. GenerateCode fills the template with namespace, usings, client type and user code
 * sections, each wrapped in marker comments.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Ralvatix.Tools.CustomSerialize;
using Ralvatix.Tools.Utilities;
using Ralvatix.Tools.Scripting;
using System.Runtime.Serialization;
using System.Security.Permissions;
using System.Security;
using Ralvatix.Tools.Scripting.Arguments;
using System.Collections.Specialized;
using System.Linq;
using Microsoft.Build.Utilities;

namespace Ralvatix.ObjectModel.ProjectManaging.WebServices.Scripting
{
	[Serializable]
	internal class WebServiceScriptModule: ScriptModule
	{
		#region Fields

		private const int Version = 1;

		private const string DR_NETFW_30 = "%_DATARATE_NETFRAMEWORK_30_PATH_%";

		private const string DR_NETFW_35 = "%_DATARATE_NETFRAMEWORK_35_PATH_%";

		public static string GetAssemblyNamespace()
		{
			return "DataRate.WebService.";
		}
		#endregion

		#region Constructor

		/// <summary>
		/// Not serialized: FillMacros builds it from the local machine, and OnDeserialization
		/// rebuilds it after loading.
		/// </summary>
		[NonSerialized]
		private IDictionary<string, string> m_Macros = new Dictionary<string, string>();

		public WebServiceScriptModule()
			: base( new ArgumentEngine() )
		{
			FillMacros();

			// GetSysReferences reads m_Macros, so FillMacros must run first.
			SystemReferences.AddRange(GetSysReferences().ToArray());

			foreach( string sImports in GetSysImports() )
				AddImport( sImports );
		}

		#endregion

		#region Serialize

		protected WebServiceScriptModule( SerializationInfo info , StreamingContext context )
			: base( info , context )
		{
			Constraints.CheckNotNull( info , "info" );
		}

		[SecurityPermission( SecurityAction.Demand , SerializationFormatter = true )]
		public override void GetObjectData( SerializationInfo info , StreamingContext context )
		{
			Constraints.CheckNotNull( info , "info" );

			// After this call the list stays in placeholder form; AfterSave expands it again.
			ExpressionsToMacros( SystemReferences );

			base.GetObjectData( info , context );
		}


		private WebServiceScriptModule( ICustomDeserializer deserializer )
			: base( deserializer )
		{
			int version = deserializer.ReadInt32();
		}

		public static object Load( ICustomDeserializer deserializer )
		{
			WebServiceScriptModule scriptModule = new WebServiceScriptModule( deserializer );

			scriptModule.OnDeserialization( null );

			return scriptModule;
		}

		public override void Serialize( ICustomSerializer serializer )
		{
			Constraints.CheckNotNull( serializer , "serializer" );

			ExpressionsToMacros( SystemReferences );

			base.Serialize( serializer );

			// Expanding right after writing keeps the live module's references usable as real
			// paths.
			MacrosToExpressions( SystemReferences );

			// The version is written after the base data; the deserializing constructor reads it
			// after base(deserializer), so both orders must match.
			serializer.Write( Version );
		}

		public override void OnDeserialization( object sender )
		{
			base.OnDeserialization( sender );

			FillMacros();
			MacrosToExpressions( SystemReferences );
		}

		#endregion


		#region Properties

		public override bool IsUse35Compiler
		{
			get
			{
				return true;
			}
		}

		private ScriptInResource ClassBodyCode
		{
			get
			{
				// A new resource object on each access, so parameters added by one GenerateCode
				// call do not carry over to the next.
				return new ScriptInResource( typeof( WebServiceScriptModule ).Assembly , "Ralvatix.ObjectModel.Resources.Code.CSWebServiceScriptModuleClass.txt" );
			}
		}

		public override string Name
		{
			get
			{
				if( !( Client is WebService ) )
					return base.Name;

				// For example, a WebService client named Orders gives
				// "DataRate.WebService.Orders".
				return WebServiceScriptModule.GetAssemblyNamespace() + ( Client as WebService ).Name;
			}
		}

		#endregion

		#region Methods

		#region macros methods

		private void FillMacros()
		{
			m_Macros.Clear();

			m_Macros[ DR_NETFW_30 ] = Microsoft.Build.Utilities.ToolLocationHelper.GetPathToDotNetFrameworkReferenceAssemblies( TargetDotNetFrameworkVersion.Version30 );
			m_Macros[ DR_NETFW_35 ] = Microsoft.Build.Utilities.ToolLocationHelper.GetPathToDotNetFrameworkReferenceAssemblies( TargetDotNetFrameworkVersion.Version35 );
		}

		#endregion

		public IList<string> GetSysReferences()
		{
			string netFw30 = m_Macros[ DR_NETFW_30 ];
			string netFw35 = m_Macros[ DR_NETFW_35 ];

			// A missing framework path is null, and concatenating null yields just the name, e.g.
			// "System.Core".
			List<string> referenced = new List<string>
			{
				//network
				 "System.Configuration",
				netFw35 + "System.Core",
				netFw30 + "System.Runtime.Serialization",
				netFw30 + "System.ServiceModel",

				//database
				 "System.Data",
				 netFw35 + "System.Data.DataSetExtensions", //linq	
				"System.Xml",
				 netFw35 + "System.Xml.Linq" //linq	
			};
			return referenced;
		}

		public IList<string> GetSysImports()
		{
			List<string> imports = new List<string>
            {
                //network
                "System.Runtime.Serialization",
                "System.ServiceModel",

                //database
                "System.Data",
                "System.Xml",
                "System.Xml.Linq", //linq
			};
			return imports;
		}

		internal void AfterSave()
		{
			// Terminate macroses again
			MacrosToExpressions( SystemReferences );
		}

		private void MacrosToExpressions( StringCollection source )
		{
			List<int> shouldRemove = new List<int>();
			StringCollection shouldInsert = new StringCollection();

			// Example: if DR_NETFW_35 maps to folder F, the entry
			// "%_DATARATE_NETFRAMEWORK_35_PATH_%System.Core" becomes F + "System.Core". Only the
			// first matching placeholder per entry is replaced, because of the break.
			for( int i = 0; i < source.Count; i++ )
			{
				foreach( string current in m_Macros.Keys )
				{
					if( source[i].IndexOf( current , StringComparison.InvariantCulture ) > -1 )
					{
						shouldRemove.Add( i );
						shouldInsert.Add( source[ i ].Replace( current , m_Macros[ current ] ) );
						break;
					}
				}
			}

			// RemoveAt followed by Insert at the same index keeps every position fixed, so the
			// recorded indexes stay valid throughout.
			for( int i = 0; i < shouldRemove.Count; i++ )
			{
				source.RemoveAt( shouldRemove[ i ] );
				source.Insert( shouldRemove[ i ] , shouldInsert[ i ] );
			}
		}

		private void ExpressionsToMacros( StringCollection source )
		{
			List<int> shouldRemove = new List<int>();
			StringCollection shouldInsert = new StringCollection();

			// The reverse of MacrosToExpressions: a folder path found inside an entry is replaced
			// by its placeholder name, one per entry.
			for( int i = 0; i < source.Count; i++ )
			{
				foreach( string current in m_Macros.Keys )
				{
					// A framework folder that is not installed has no path (null), and no entry holds it.
					if( !string.IsNullOrEmpty( m_Macros[ current ] ) && source[i].IndexOf( m_Macros[ current ] , StringComparison.InvariantCulture ) > -1 )
					{
						shouldRemove.Add( i );
						shouldInsert.Add( source[ i ].Replace( m_Macros[ current ] , current ) );
						break;
					}
				}
			}

			for( int i = 0; i < shouldRemove.Count; i++ )
			{
				source.RemoveAt( shouldRemove[ i ] );
				source.Insert( shouldRemove[ i ] , shouldInsert[ i ] );
			}
		}

		#region Base overrides
		public override IScriptChecker CreateScriptChecker()
		{
			return new WebServiceScriptChecker( this );
		}

		/// <summary>
		/// Each section is appended between two copies of the same marker string, so its bounds
		/// stay identifiable in the generated code.
		/// </summary>
		public override string GenerateCode( System.Collections.Generic.ICollection<string> referenсedAssemblies )
		{
			ScriptInResource codeResource = ClassBodyCode;

			codeResource.AddParameter( "{ModuleNamespace}" , Name );

			// Usings
			StringBuilder usingCode = new StringBuilder();
			string[] imports = GetImports();

			usingCode.AppendLine( "/*{A84969B0-7165-4d9c-BB91-B782D26447B5}*/" );
			if( imports.Length > 0 )
			{
				foreach( string importName in imports )
				{
					usingCode.AppendFormat( "\tusing {0};" , importName );
					usingCode.AppendLine();
				}
			}
			usingCode.AppendLine();
			usingCode.AppendLine( "/*{A84969B0-7165-4d9c-BB91-B782D26447B5}*/" );

			codeResource.AddParameter( "{Usings}" , usingCode.ToString() );

			//apply client type
			Type sourceType = Client.GetType();
			if( Client is IScriptClientTypeProvider )
				sourceType = ( Client as IScriptClientTypeProvider ).ScriptClientType;

			codeResource.AddParameter( "{ClientType}" , sourceType.Namespace + "." + sourceType.Name );


			// Refrences
			string sourceTypeAssembly = Client.GetType().Module.Name;
			if( referenсedAssemblies != null && !referenсedAssemblies.Contains( sourceTypeAssembly ) )
				referenсedAssemblies.Add( sourceTypeAssembly );

			// User code
			string scriptCode = string.Empty;
			StringBuilder scriptCodeHandler = new StringBuilder();
			scriptCodeHandler.AppendLine( "/*{A14830FF-566E-4523-8C2B-C9C5D9A1D9B7}*/" );

			if( scriptCode.Length > 0 )
				scriptCodeHandler.Append( scriptCode );
			scriptCodeHandler.AppendLine();

			scriptCodeHandler.AppendLine( "/*{A14830FF-566E-4523-8C2B-C9C5D9A1D9B7}*/" );
			codeResource.AddParameter( "{ScriptUserCode}" , scriptCodeHandler.ToString() );

			// User code
			StringBuilder userCode = new StringBuilder();
			userCode.AppendLine( "/*{2D1BD2D2-1F38-4fca-ACF5-A6258A876063}*/" );

			// LocalCodeUser is inserted verbatim between its markers, and an empty value leaves
			// only the markers and a blank line.
			if( LocalCodeUser.Length > 0 )
				userCode.Append( LocalCodeUser );
			userCode.AppendLine();
			userCode.AppendLine( "/*{2D1BD2D2-1F38-4fca-ACF5-A6258A876063}*/" );


			codeResource.AddParameter( "{LocalUserCode}" , userCode.ToString() );

			// Start user code
			StringBuilder startUserCode = new StringBuilder();
			startUserCode.AppendLine( "/*{320260F9-4B18-4957-BAA1-412C448BEDE7}*/" );

			// ConstructorUser fills {StartUserCode} and DestructorUser fills {StopUserCode}, using
			// the same marker pattern.
			if( ConstructorUser.Length > 0 )
				startUserCode.Append( ConstructorUser );
			startUserCode.AppendLine();
			startUserCode.AppendLine( "/*{320260F9-4B18-4957-BAA1-412C448BEDE7}*/" );


			codeResource.AddParameter( "{StartUserCode}" , startUserCode.ToString() );

			// Stop user code
			StringBuilder stopUserCode = new StringBuilder();
			stopUserCode.AppendLine( "/*{5BEF8C42-CA35-4422-9352-4B0B823408F5}*/" );

			if( DestructorUser.Length > 0 )
				stopUserCode.Append( DestructorUser );
			stopUserCode.AppendLine();
			stopUserCode.AppendLine( "/*{5BEF8C42-CA35-4422-9352-4B0B823408F5}*/" );


			codeResource.AddParameter( "{StopUserCode}" , stopUserCode.ToString() );

			return codeResource.ToString();
		}


		/// <summary>
		/// Only LocalCodeUser is consulted; ConstructorUser and DestructorUser do not affect the
		/// result.
		/// </summary>
		public override bool HaveScripts()
		{
			if( !String.IsNullOrEmpty( LocalCodeUser ) )
				return true;

			return false;
		}

		/// <summary>
		/// Always returns one entry, and its Id is a new Guid on every call, so two calls never
		/// give the same Id.
		/// </summary>
		public override List<ScriptName> GetScriptsName()
		{
			List<ScriptName> result = new List<ScriptName>();
			ScriptName scriptName = new ScriptName();
			scriptName.FullName = Ralvatix.Tools.Utilities.NameUtilities.GetFullName( Client );
			scriptName.Id = Guid.NewGuid();
			scriptName.Client = Client;
			result.Add( scriptName );

			return result;
		}
		public override bool GetLibraryStatus()
		{
			return false;
		}

		#endregion
		#endregion
	}
}
