/*
 * Serializable hot spot action carrying a project name, project item and type code for an events
 * protocol view. The properties have private setters and are set only by the full constructor.
 */
using System;

namespace Ralvatix.SCADA.WebControl.Lib.HotSpots
{
    [Serializable]
    public sealed class ShowEventsProtocolAction : ActionBase
    {
        public ShowEventsProtocolAction(string primitiveName)
            : base(primitiveName)
        {
        }

        public ShowEventsProtocolAction(string primitiveName, string projectName,
                                        Guid projectItemId, Guid typeCode) : base(primitiveName)
        {
            // All three arguments are checked before any property is set. The one-argument
            // constructor skips this and leaves the properties at null and Guid.Empty.
            ConstraintUtilities.GuidNotEmpty(typeCode, "typeCode");
            ConstraintUtilities.NotNull(projectName, "projectName");
            ConstraintUtilities.GuidNotEmpty(projectItemId, "projectItemId");

            ProjectName = projectName;
            TypeOfCode = typeCode;
            ProjectItemId = projectItemId;
        }

        public string ProjectName { get; private set; }

        public Guid TypeOfCode { get; private set; }

        public Guid ProjectItemId { get; private set; }
    }
}
