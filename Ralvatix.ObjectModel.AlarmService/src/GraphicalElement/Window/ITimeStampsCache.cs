/*
 * Disposable, index-addressed cache of timestamps; updates are bracketed by BeginUpdate, with
 * optional time bounds, and EndUpdate, and it exposes a CountChanged event.
 */
using System;

namespace Ralvatix.ObjectModel.AlarmService.GraphicalElement.Window
{
    internal interface ITimeStampsCache : IDisposable
    {
        int Count { get; }
        event EventHandler<CountChangedEventArgs> CountChanged;
        void BeginUpdate(DateTime? startTime, DateTime? endTime);
        void EndUpdate();
        void Clear();
        DateTime GetTimeStamp(int index);
        void GetInterval(int middleIndex, int width, out DateTime startTime, out DateTime endTime);
    }
}
