/*
 * Base for a named, Guid-keyed group of troubles whose TroubleCollection forwards edits to the
 * internal methods here. Inserting sets the trouble's owner and raises TroublesChanged. Removing
 * raises it, then disposes the trouble. A group emptied by single removals drops itself from the
 * verification manager's group list, but clearing suppresses that through the clearing flag.
 */
using System;
using System.ComponentModel;
using System.Collections.Generic;
using Ralvatix.Tools.Utilities;

namespace Ralvatix.Tools.VerificationServices {
	public abstract class TroubleGroup : IDisposable
    {
		#region Private members
		private readonly Guid m_id;
		private readonly IList<Trouble> m_troubleList = new List<Trouble>();
		private readonly TroubleCollection m_troubles;
		private bool m_isClearing;
		#endregion

        #region Constructors
        protected TroubleGroup(Guid id)
        {
			this.m_id = id;
			this.m_troubles = new TroubleCollection(this, this.m_troubleList);
        }
        #endregion

        #region Abstract members
        public abstract string Name { get; }
        #endregion

        #region Public interface
        public Guid Id {
			get {
				return this.m_id;
			}
		}
		public virtual void ReVerify() {

		}
		public TroubleCollection Troubles {
			get {
				return this.m_troubles;
			}
		}
		protected void OnTroublesChanged(Trouble trouble, CollectionChangeAction action) {
			CollectionChangeEventHandler handler = this.TroublesChanged;
			if (handler != null) handler(this, new CollectionChangeEventArgs(action, trouble));
		}
		public event CollectionChangeEventHandler TroublesChanged;
		#endregion

		#region IDisposable Members
		public virtual void Dispose() {

		}
		#endregion
		#region Internal methods
		internal void InternalInsertTrouble(int index, Trouble trouble) {
			if (trouble == null) throw new ArgumentNullException("trouble", Resources.Strings.ArgumentNull);
			// An index of -1 appends; any other value inserts at that position.
			if(index != -1) {
				this.m_troubleList.Insert(index, trouble);
			}
			else {
				this.m_troubleList.Add(trouble);
			}
			trouble.m_owner = this;
			this.OnTroublesChanged(trouble, CollectionChangeAction.Add);
		}
		internal void InternalRemoveTrouble(int index) {
			// The trouble is disposed only after the Remove event, so handlers still see it
			// intact.
			using(Trouble trouble=this.m_troubleList[index]) {
				this.m_troubleList.RemoveAt(index);
				this.OnTroublesChanged(trouble, CollectionChangeAction.Remove);
			}
			if(this.m_isClearing == false) {
				if(this.m_troubleList.Count == 0) {
					VerificationManager.Instance.TroubleGroups.Remove(this);
				}
			}
		}
		internal void InternalClearTroubles() {
			this.m_isClearing = true;
			try {
				// Removing from the end keeps the indices valid: with three troubles it removes
				// index 2, then 1, then 0.
				while(this.m_troubleList.Count > 0) {
					this.InternalRemoveTrouble(this.m_troubleList.Count - 1);
				}
			}
			finally {
				// Reset even if a removal throws, so later single removals can again drop an
				// emptied group.
				this.m_isClearing = false;
			}
		}
		#endregion
	}
}
