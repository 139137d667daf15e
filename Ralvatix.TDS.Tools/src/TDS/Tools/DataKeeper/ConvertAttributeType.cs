/*
 * Maps a type code onto the keeper's storage value category. Boolean and the integer types up to
 * Int32 become Int, Single and Double become Float, DateTime stays DateTime, and the remaining
 * listed types become String.
 */
using System;
using Ralvatix.TDS.Tools.Exceptions;

namespace Ralvatix.TDS.Tools.DataKeeper {
	public class ConvertAttributeType {
		public static KeeperValueType GetAttributeType(ETypeCode dataType) {
			switch (dataType) {
				case ETypeCode.Boolean:
				case ETypeCode.Byte:
				case ETypeCode.Int16:
				case ETypeCode.Int32:
					return KeeperValueType.Int;
				case ETypeCode.Single:
				case ETypeCode.Double:
					return KeeperValueType.Float;
				case ETypeCode.DateTime:
					return KeeperValueType.DateTime;
				case ETypeCode.Int64:
				case ETypeCode.Decimal:
				case ETypeCode.Guid:
				case ETypeCode.String:
					return KeeperValueType.String;
				default:
					// Any other code throws NotFoundException carrying the code's name.
					throw new NotFoundException(dataType.ToString());
			}
		}
	}
}
