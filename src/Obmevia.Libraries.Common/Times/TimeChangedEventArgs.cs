/*
 * Carries the time a clock reports when it raises its change event.
 */
using System;

namespace Obmevia.Libraries.Common.Times
{
	public class TimeChangedEventArgs : EventArgs
	{
		public TimeChangedEventArgs(DateTime time)
		{
			Time = time;
		}

		public DateTime Time { get; private set; }
	}
}
