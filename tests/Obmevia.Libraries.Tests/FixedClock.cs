using System;
using Obmevia.Libraries.Common.Times;

namespace Obmevia.Libraries.Tests
{
    /// <summary>
    /// A time source of the tests' own: its time stands still until a test moves it.
    /// </summary>
    public sealed class FixedClock : ITimeSource
    {
        public FixedClock(DateTime now)
        {
            Now = now;
        }

        public DateTime Now { get; private set; }

        public event TimeChangedHandler TimeChanged;

        public bool Disposed { get; private set; }

        /// <summary>
        /// Now is set before TimeChanged is raised, so handlers that read Now see the new time.
        /// </summary>
        public void MoveTo(DateTime now)
        {
            Now = now;
            TimeChanged?.Invoke(this, new TimeChangedEventArgs(now));
        }

        /// <summary>
        /// This only records the call, so tests can check it.
        /// </summary>
        public void Dispose()
        {
            Disposed = true;
        }
    }
}
