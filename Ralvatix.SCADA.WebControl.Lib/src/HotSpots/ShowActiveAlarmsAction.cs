/*
 * Serializable hot spot action holding the project name and type code for showing active alarms.
 * The one-argument constructor leaves these at null and Guid.Empty.
 */
using System;
using System.Runtime.Serialization;

namespace Ralvatix.SCADA.WebControl.Lib.HotSpots
{
    [Serializable]
    public sealed class ShowActiveAlarmsAction : ActionBase
    {
        private readonly string _projectName;
        private readonly Guid _typeCode;
        /// <summary>
        /// OptionalField lets serialized data that lacks this field still deserialize, leaving it
        /// Guid.Empty.
        /// </summary>
        [OptionalField]private readonly Guid _treeId;

        public ShowActiveAlarmsAction(string primitiveName)
            : base(primitiveName)
        {
        }

        public ShowActiveAlarmsAction(string primitiveName, string projectName,
                                      Guid typeCodeId)
            : base(primitiveName)
        {
            // The type code goes through GuidNotEmpty before it is stored, while the project name
            // is stored unchecked.
            ConstraintUtilities.GuidNotEmpty(typeCodeId, "typeCodeId");
            _typeCode = typeCodeId;
            _projectName = projectName;
        }

        public string ProjectName
        {
            get { return _projectName; }
        }

        public Guid TypeCode
        {
            get { return _typeCode; }
        }
    }
}
