/*
 * Event-argument classes that each carry one payload, read-only after construction: an exception,
 * a backgrounded flag, a crash blob with its type, a network state, or a tracked event id with
 * data. Beside them are an interface that exposes an unhandled-exception event and a delegate for
 * a tracked identifier with its data.
 */
using System;
using System.Collections.Generic;
using Xamarin.InsightsCore.States;

namespace Xamarin.InsightsCore
{
	internal class PortableUnhandledExceptionEventArgs : EventArgs
	{
		public readonly Exception Exception;

		public PortableUnhandledExceptionEventArgs(Exception exception)
		{
			Exception = exception;
		}
	}

	internal class BackgroundedChangedEventArgs : EventArgs
	{
		public readonly bool Backgrounded;

		public BackgroundedChangedEventArgs(bool backgrounded)
		{
			Backgrounded = backgrounded;
		}
	}

	internal class PortableCrashBlobEventArgs : EventArgs
	{
		public readonly byte[] Blob;
		public readonly string Type;

		public PortableCrashBlobEventArgs(byte[] blob, string type)
		{
			Blob = blob;
			Type = type;
		}
	}

	internal class FuzzyNetworkChangeEventArgs : EventArgs
	{
		public readonly FuzzyNetworkState NetworkState;

		public FuzzyNetworkChangeEventArgs(FuzzyNetworkState networkState)
		{
			NetworkState = networkState;
		}
	}

	internal class PortableTrackEventArgs : EventArgs
	{
		public readonly string Id;
		/// <summary>
		/// The dictionary passed in is stored as is, so later changes by the caller show through
		/// Data.
		/// </summary>
		public readonly IDictionary<string, string> Data;

		public PortableTrackEventArgs(string id, IDictionary<string, string> data)
		{
			Id = id;
			Data = data;
		}
	}

	/// <summary>
	/// Lets a test raise unhandled exceptions through the platform services.
	/// </summary>
	internal interface IMockUnhandledExceptionEventEmitter
	{
		event EventHandler<PortableUnhandledExceptionEventArgs> UnhandledException;
	}

	internal delegate void TrackHandleReadyEvent(string identifier, IDictionary<string, string> data);
}
