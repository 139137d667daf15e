/*
 * Adds role and role group Guids to a role-shaped user record.
 */
using System;
using System.Collections.Generic;

namespace Ralvatix.Tools.Security
{
    public interface IProjectUser : IProjectRole
    {
        IEnumerable<Guid> Roles { get; }
        IEnumerable<Guid> RoleGroups { get; }
    }
}
