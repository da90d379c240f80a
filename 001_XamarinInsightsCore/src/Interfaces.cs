/*
 * Interfaces the core works through: gathering exception detail (read by ExceptionMessage),
 * network reachability state, a stopwatch for timed tracks, observing the current UI view
 * controller, and HTTP posting.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UIKit;
using Xamarin.InsightsCore.Json;
using Xamarin.InsightsCore.States;

namespace Xamarin.InsightsCore
{
	internal interface IExceptionProcessor
	{
		string GetStackTrace(Exception exception);
		IDictionary GatherExtraDataForException(Exception exception);
		IEnumerable<Log> GatherLogs();
	}

	internal interface INetworkAvailability
	{
		FuzzyNetworkState NetworkState { get; set; }
		bool ForceCommunication { get; set; }
		bool IsActive { get; set; }
		string IsActiveReason { get; }
		int LastCommunicationTime { get; set; }
		bool TestCommunication(string apiHost);
	}

	internal interface IStopwatch
	{
		void Start();
		void Stop();
		void Restart();
		long ElapsedMilliseconds { get; }
	}

	internal interface IUIObserver : IDisposable
	{
		event EventHandler<UIViewController> ViewControllerChanged;
		bool hasChildren { get; }
		UIViewController CurrentView { get; }
		IUIObserver CurrentUIObserver { get; }
	}

	internal interface IWebPoster
	{
		void WebPostBlob(string host, string apikey, ApiBlob blob);
		/// <summary>
		/// When called through this interface, the default is GZip even on implementations whose
		/// own default differs.
		/// </summary>
		void WebPostString(string endpoint, string json, CompressionType compressionType = CompressionType.GZip);
		void WebPostBytes(string endpoint, byte[] data, CompressionType compressionType = CompressionType.GZip);
		IDictionary<string, string> TestPing(string host);
	}
}
