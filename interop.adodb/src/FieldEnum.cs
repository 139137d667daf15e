/*
 * Holds two negative named constants, with no Guid, unlike its sibling enums.
 */
using System.Security;
using System.Security.Permissions;

namespace interop.adodb
{
public enum FieldEnum
{
  adDefaultStream = -1,
  adRecordURL = -2,
}
}
