/*
 * Serializable data holder for one view parameter, passed between server and site. It holds the
 * parameter's identity, its value and default, the allowed values as a DataTable, and flags, and
 * has no behavior of its own.
 */
using System;
using System.Data;

namespace Ralvatix.SCADA.WebControl.Lib.Parameters
{
    /// <summary>
    /// Параметр вида, передаваемый сайту и обратно.
    /// </summary>
    [Serializable]
    public class WebParameter : IWebParameter
    {
        public string Name { get; set; }

        public string VisibleName { get; set; }

        public Guid Id { get; set; }

        public bool IsMultivalue { get; set; }

        public DataTable AvailableValue { get; set; }

        public object DefaultValue { get; set; }

        public object Value { get; set; }

        public Type DataType { get; set; }

        public bool Hidden { get; set; }

        public bool IsBinded { get; set; }
    }
}
