// Stand-in for the iOS main run loop: one main thread that runs posted work, await continuations and timers.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Threading;

namespace IOSHost
{
	static class MainLoop
	{
		const int QuietMilliseconds = 150;

		static readonly object gate = new object ();
		static readonly Queue<Action> queue = new Queue<Action> ();
		static readonly List<Foundation.NSTimer> timers = new List<Foundation.NSTimer> ();
		static readonly Stopwatch clock = Stopwatch.StartNew ();
		static Thread mainThread;
		static int operations;
		static long lastActivity;

		public static bool IsMainThread => Thread.CurrentThread == mainThread;

		public static double Now => clock.Elapsed.TotalSeconds;

		public static void Start ()
		{
			mainThread = Thread.CurrentThread;
			SynchronizationContext.SetSynchronizationContext (new MainContext ());
			DiagnosticListener.AllListeners.Subscribe (new HttpRequests ());
		}

		public static void Post (Action action)
		{
			lock (gate) {
				queue.Enqueue (action);
				Monitor.PulseAll (gate);
			}
		}

		public static void Send (Action action)
		{
			if (mainThread == null || IsMainThread) {
				action ();
				return;
			}
			Exception failure = null;
			using (var done = new ManualResetEventSlim ()) {
				Post (() => {
					try {
						action ();
					} catch (Exception e) {
						failure = e;
					} finally {
						done.Set ();
					}
				});
				done.Wait ();
			}
			if (failure != null)
				throw failure;
		}

		public static void AddTimer (Foundation.NSTimer timer)
		{
			lock (gate) {
				timers.Add (timer);
				Monitor.PulseAll (gate);
			}
		}

		public static void RemoveTimer (Foundation.NSTimer timer)
		{
			lock (gate)
				timers.Remove (timer);
		}

		static void Touch ()
		{
			Interlocked.Exchange (ref lastActivity, clock.ElapsedMilliseconds);
		}

		public static void OperationStarted ()
		{
			Interlocked.Increment (ref operations);
			Touch ();
		}

		public static void OperationCompleted ()
		{
			Interlocked.Decrement (ref operations);
			Touch ();
			lock (gate)
				Monitor.PulseAll (gate);
		}

		/// <summary>
		/// Runs posted work and due timers until nothing is left to do and nothing has been posted for
		/// a short while, or until the time given has passed.
		/// </summary>
		public static void RunUntilIdle (int maxMilliseconds = 20000)
		{
			Run (maxMilliseconds, true);
		}

		public static void RunFor (int milliseconds)
		{
			Run (milliseconds, false);
		}

		/// <summary>
		/// Posted work, continuations and timers run only inside RunUntilIdle or RunFor, on the
		/// thread that calls them; on iOS the main run loop keeps running for the whole life of the
		/// app.
		/// </summary>
		static void Run (int milliseconds, bool stopWhenIdle)
		{
			long end = clock.ElapsedMilliseconds + milliseconds;
			Touch ();
			while (true) {
				Action next = null;
				Foundation.NSTimer due = null;
				lock (gate) {
					if (queue.Count > 0)
						next = queue.Dequeue ();
					else {
						foreach (var t in timers) {
							if (t.FireAt <= Now && (due == null || t.FireAt < due.FireAt))
								due = t;
						}
					}
					if (next == null && due == null) {
						long now = clock.ElapsedMilliseconds;
						if (now >= end)
							return;
						if (stopWhenIdle && Volatile.Read (ref operations) <= 0 && now - Interlocked.Read (ref lastActivity) >= QuietMilliseconds)
							return;
						Monitor.Wait (gate, 10);
						continue;
					}
				}
				Touch ();
				if (next != null)
					next ();
				else
					due.Fire ();
			}
		}

		/// <summary>
		/// A request the app has sent keeps the loop from counting as idle until its answer has come.
		/// </summary>
		class HttpRequests : IObserver<DiagnosticListener>, IObserver<KeyValuePair<string, object>>
		{
			public void OnNext (DiagnosticListener listener)
			{
				if (listener.Name == "HttpHandlerDiagnosticListener")
					listener.Subscribe (this);
			}

			public void OnNext (KeyValuePair<string, object> e)
			{
				if (e.Key == "System.Net.Http.Request")
					OperationStarted ();
				else if (e.Key == "System.Net.Http.Response")
					OperationCompleted ();
			}

			public void OnCompleted ()
			{
			}

			public void OnError (Exception error)
			{
			}
		}

		class MainContext : SynchronizationContext
		{
			public override void Post (SendOrPostCallback d, object state) => MainLoop.Post (() => d (state));

			public override void Send (SendOrPostCallback d, object state) => MainLoop.Send (() => d (state));

			public override void OperationStarted () => MainLoop.OperationStarted ();

			public override void OperationCompleted () => MainLoop.OperationCompleted ();

			public override SynchronizationContext CreateCopy () => this;
		}
	}
}
