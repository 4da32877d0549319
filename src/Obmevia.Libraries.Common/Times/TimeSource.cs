/*
 * Clocks behind ITimeSource that cut Now to whole seconds and raise TimeChanged when that second
 * moves on. The abstract base polls its own Now on a timer and compares it with the last value it
 * saw; the local and UTC subclasses only supply the raw time. OffsetTimeSource wraps another
 * source, shifts its Now by a fixed span and re-raises the wrapped source's events with itself as
 * sender.
 */
using System;
using System.Threading;
using Obmevia.Libraries.Common.I18N;

namespace Obmevia.Libraries.Common.Times
{
    public abstract class TimeSource : ITimeSource
    {
        private readonly Timer _timer;

        private DateTime _lastTickTime;

        protected TimeSource()
        {
            // The first tick comes after 100 ms and then every 300 ms. System.Threading.Timer runs
            // ticks on thread-pool threads, so TimeChanged handlers run there as well.
            _timer = new Timer(OnTimerTick, null, TimeSpan.FromMilliseconds(100), TimeSpan.FromMilliseconds(300));
        }

        public virtual void Dispose()
        {
            if (_timer != null)
            {
                _timer.Dispose();
            }
        }

        #region ITimeSource Members

        public DateTime Now
        {
            get { return ProduceNormializedTime(GetCurrentTime()); }
        }

        public event TimeChangedHandler TimeChanged;

        #endregion

        /// <summary>
        /// Now has whole-second resolution, so polling every 300 ms raises the event about once a
        /// second and skips ticks that fall within the same second.
        /// </summary>
        private void OnTimerTick(object state)
        {
            DateTime now = Now;
            if (now == _lastTickTime)
            {
                return;
            }

            _lastTickTime = now;
            OnTimeChanged();
        }

        protected abstract DateTime GetCurrentTime();

        /// <summary>
        /// Drops the sub-second part but keeps Kind, so 10:15:30.742 becomes 10:15:30.
        /// </summary>
        private static DateTime ProduceNormializedTime(DateTime time)
        {
            return new DateTime(time.Year, time.Month, time.Day, time.Hour, time.Minute, time.Second, time.Kind);
        }

        protected void OnTimeChanged()
        {
            // Copying the delegate first means a handler removed on another thread between the
            // check and the call cannot turn the call into a null invocation.
            TimeChangedHandler handler = TimeChanged;
            if (handler != null)
            {
                handler(this, new TimeChangedEventArgs(Now));
            }
        }
    }

    /// <summary>
    ///   A time source based on local time.
    /// </summary>
    [Serializable]
    [DescriptionResource("LocalTimeSource_Description")]
    public class LocalTimeSource : TimeSource
    {
        protected override DateTime GetCurrentTime()
        {
            return DateTime.Now;
        }
    }

    /// <summary>
    ///   A time source based on UTC time.
    /// </summary>
    [Serializable]
    [DescriptionResource("UtcTimeSource_Description")]
    public class UtcTimeSource : TimeSource
    {
        protected override DateTime GetCurrentTime()
        {
            return DateTime.UtcNow;
        }
    }

    /// <summary>
    ///   A time source that is offsetted from the original source.
    /// </summary>
    [Serializable]
    [DescriptionResource("OffsetTimeSource_Description")]
    public class OffsetTimeSource : ITimeSource
    {
        private readonly ITimeSource _origin;
        private readonly TimeSpan _offset;

        /// <summary>
        /// Subscribes to the origin at construction, so the origin's ticks drive this source's
        /// events.
        /// </summary>
        public OffsetTimeSource(ITimeSource origin, TimeSpan offset)
        {
            _origin = origin;
            _offset = offset;
            _origin.TimeChanged += OnOriginTimeChanged;
        }

        /// <summary>
        /// This source owns its origin. Disposing it disposes the origin too, which affects anyone
        /// else using that origin.
        /// </summary>
        public void Dispose()
        {
            _origin.Dispose();
        }

        #region ITimeSource Members

        public DateTime Now
        {
            // For example, an origin reading 10:00:00 with an offset of −2 hours reads 08:00:00.
            get { return _origin.Now + _offset; }
        }

        public event TimeChangedHandler TimeChanged;

        #endregion

        private void OnOriginTimeChanged(object sender, TimeChangedEventArgs e)
        {
            OnTimeChanged();
        }

        private void OnTimeChanged()
        {
            TimeChangedHandler handler = TimeChanged;
            if (handler != null)
            {
                handler(this, new TimeChangedEventArgs(Now));
            }
        }
    }
}
