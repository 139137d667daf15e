/*
 * Maps string ids to delegates that build Trouble objects, and maps types to those ids. Register
 * fills both maps; then Create builds a trouble by id and GetIdFromType finds the id of a
 * registered type.
 */
using System;
using System.Collections.Generic;
using Ralvatix.Tools.Utilities;

namespace Ralvatix.Tools.VerificationServices {
	public class TroubleFactory {
		#region Subclasses
		public delegate Trouble CreateTroubleDelegate(string name, string description, string details, object viewOwner, object errorObj);
		#endregion

		#region Fields
		private readonly Dictionary<Type, String> typeToId = new Dictionary<Type, String>();
		private readonly Dictionary<String, CreateTroubleDelegate> idToDelegate = new Dictionary<string, CreateTroubleDelegate>();
		#endregion

		#region Methods
		public Trouble Create(string id, string name, string description, string details, object viewOwner, object errorObj)
        {
			// The dictionary indexer throws for an unregistered id, so null is returned only when
			// a null delegate was registered.
			CreateTroubleDelegate del = this.idToDelegate[id];
			if (del != null)
				return del(name, description, details, viewOwner, errorObj);
			return null;
		}
		public void Register(string id, Type type, CreateTroubleDelegate createDelegate) {
			this.typeToId.Add(type, id);
			this.idToDelegate.Add(id, createDelegate);
		}
		public String GetIdFromType(Type type) {
			return this.typeToId[type];
		}
		#endregion
	}
}
