using System;
using Foundation;

namespace IXTADOR.IxneLio.Shared.Swedish
{
	public class Timer
	{
		/// <summary>Runs the action on the main thread after the seconds.</summary>
		public void DelayActionWithAfter (double seconds, Action action)
		{
			NSTimer.CreateScheduledTimer (seconds, false, t => action ());
		}
	}
}
