/*
 * Marker attribute for classes, carrying no data and allowed once per class.
 */
using System;

namespace Ralvatix.ObjectModel.HistoricalServiceInterfaces {
    [Serializable]
    [AttributeUsage(AttributeTargets.Class)]
    public class CustomHistorySourceAttribute : Attribute {
        public CustomHistorySourceAttribute() {
        }
    }
}
