using System;
using System.Collections;
using Ralvatix.Tools.Resources;

namespace Ralvatix.Tools.Binding
{
	/// <summary>
	/// This class serves as a container for object editors.
	/// </summary>
	public sealed class ObjectBinderEditors
	{
		/// <summary>
		/// Only static members are used, so no instance can be made.
		/// </summary>
		private ObjectBinderEditors()
		{
		}

		/// <summary>
		/// Registers an object binder editor.
		/// </summary>
		/// <param name="objectBinderType">
		/// The type of the object binder to register its editor.
		/// </param>
		/// <param name="editor">
		/// The object binder editor.
		/// </param>
		public static void Register( Type objectBinderType, Type editor )
		{
			// Hashtable rejects null keys, and a null editor type could not be created later, so
			// both are refused up front.
			if( objectBinderType == null )
				throw new ArgumentNullException( "objectBinderType", Strings.ArgumentNull );
			if( editor == null )
				throw new ArgumentNullException( "editor", Strings.ArgumentNull );

			// Hashtable.Add throws ArgumentException if the same binder type is registered twice.
			s_editorsMap.Add( objectBinderType, editor );
		}
		
		/// <summary>
		/// Gets all registered object editors.
		/// </summary>
		/// <returns>
		/// The array containing registered object binder editors.
		/// </returns>
		public static IObjectBinderEditor[] GetEditors()
		{
			ArrayList result = new ArrayList();
			foreach( DictionaryEntry entry in s_editorsMap )
			{
				// Each call builds fresh editors; the editor type needs a public parameterless
				// constructor and must implement IObjectBinderEditor or the cast throws.
				IObjectBinderEditor editor = (IObjectBinderEditor)Activator.CreateInstance( (Type)entry.Value );
				editor.ObjectBinderType = (Type)entry.Key;
				result.Add( editor );
			}
			// Initialize runs only after every editor has its ObjectBinderType set.
			foreach( IObjectBinderEditor editor in result )
				editor.Initialize();
			return (IObjectBinderEditor[])result.ToArray( typeof(IObjectBinderEditor) );
		}
	
		private static readonly IDictionary s_editorsMap = new Hashtable();
	}
}
