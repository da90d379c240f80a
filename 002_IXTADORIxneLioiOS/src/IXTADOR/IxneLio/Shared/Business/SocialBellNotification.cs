using System;

namespace IXTADOR.IxneLio.Shared.Business
{
	public enum SocialBellAction { Pending, Approved, Dismissed }

	/// <summary>
	/// A follow request in the bell: who asked (Sender), the request (TargetID) and what became of it (Action).
	/// </summary>
	public class SocialBellNotification
	{
		public class NotificationData
		{
			public string TargetID { get; set; }

			public SocialBellAction Action { get; set; }

			public Sender Sender { get; set; }
		}

		public class Sender
		{
			public string ID { get; set; }

			public string Nickname { get; set; }
		}

		public NotificationData Data { get; set; }

		public DateTime Time { get; set; }
	}

	public class BellCount
	{
		public int Count { get; set; }

		public DateTime Timestamp { get; set; }
	}
}
