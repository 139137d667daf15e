/*
 * Holds the verification manager's verifiable objects as a collection whose insert, remove and
 * clear operations are forwarded to the VerificationManager's internal methods, so that class
 * performs the list changes. Replacing an item in place throws InvalidOperationException.
 */
using System;
using System.Collections.Generic;
using Ralvatix.Tools.Collections;
using Ralvatix.Tools.Synchronization;
using Ralvatix.Tools.Utilities;
using Ralvatix.Tools.Resources;

namespace Ralvatix.Tools.VerificationServices 
{
    public sealed class VerificableObjectCollection : OwnedCollection<VerificableObject, SingleThreadSynchronizer, VerificationManager> {
		public VerificableObjectCollection(VerificationManager owner, IList<VerificableObject> items) : base(owner, items) {}
		protected override void InsertItem(int index, VerificableObject item) {
			this.Owner.InternalInsertVerificableObject(index, item);
		}
		protected override void SetItem(int index, VerificableObject item) {
			throw new InvalidOperationException(Strings.NotSupported);
		}

		protected override void RemoveItem(int index) {
			this.Owner.InternalRemoveVerificableObject(index);
		}
		protected override void ClearItems() {
			this.Owner.InternalClearVerificableObjects();
		}
	}
}
