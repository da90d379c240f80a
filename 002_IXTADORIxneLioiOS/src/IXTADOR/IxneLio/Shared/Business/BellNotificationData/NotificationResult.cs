using System;
using System.Collections.Generic;

namespace IXTADOR.IxneLio.Shared.Business.BellNotificationData
{
	/// <summary>
	/// The bell's notifications, newest first, and when the server gave them.
	/// </summary>
	public class NotificationResult
	{
		public List<SocialBellNotification> Notifications { get; set; }

		public DateTime FetchTime { get; set; }
	}
}
