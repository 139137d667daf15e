/*
 * An action set exposes an ID, a name and its ActionInfo entries; a configurator edits security
 * for one such set.
 */
using System;
using System.Collections.Generic;

namespace Ralvatix.TDS.Tools.Security
{
    public interface ISecurityActions
    {
        Guid ID { get; }
        string Name { get; }
        IEnumerable<ActionInfo> Actions { get; }   
    }

    public interface ISecurityConfigurator
    {
        void EditSecurity(ISecurityActions iAction);
    }    
}
