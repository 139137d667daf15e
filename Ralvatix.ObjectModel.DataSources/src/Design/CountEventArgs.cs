/*
 * Event data holding one integer count, set at construction and writable afterwards.
 */
using System;

namespace Ralvatix.ObjectModel.DataSources.Design
{
    public class CountEventArgs : EventArgs
    {
        public CountEventArgs(int count) {
            this.Count = count;
        }

        public int Count { get; set; }
    }
}
