/*
 * Read-only role identity: Guid, name and description.
 */
using System;
using Ralvatix.Tools.HostFramework;

namespace Ralvatix.Tools.Security
{
	public interface IProjectRole
	{
		Guid Id { get; }
		String Name { get; }
		String Description { get; }
	}
}
