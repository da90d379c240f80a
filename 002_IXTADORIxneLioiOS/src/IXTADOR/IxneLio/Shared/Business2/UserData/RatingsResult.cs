using System;
using System.Collections.Generic;
using System.Text.Json.Serialization;
using IXTADOR.IxneLio.Shared.Business;

namespace IXTADOR.IxneLio.Shared.Business2.UserData
{
	/// <summary>
	/// A player's rating now (none before the first game) and its history, or why there is none: the server's ErrorText or the Error of the call.
	/// </summary>
	public class RatingsResult
	{
		public List<UserRating> Ratings { get; set; }

		public RatingUser User { get; set; }

		public string ErrorText { get; set; }

		[JsonIgnore]
		public Exception Error { get; set; }
	}

	public class RatingUser
	{
		public List<UserRating> History { get; set; }
	}
}
