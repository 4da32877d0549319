/*
 * Declares a disposable clock that gives the current time and raises TimeChanged events.
 */
using System;

namespace Obmevia.Libraries.Common.Times
{
    public interface ITimeSource : IDisposable
    {
        DateTime Now { get; }
        event TimeChangedHandler TimeChanged;
    }

    public delegate void TimeChangedHandler(object sender, TimeChangedEventArgs e);
}
