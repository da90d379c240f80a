/*
 * Posts the stored access token and a user id to "ratings", and gives the returned user to
 * RatingVCCVDataSource before returning the result.
 */
using System.Net.Http;
using System.Threading.Tasks;
using IXTADOR.IxneLio.Shared.Business2.UserData;
using IXTADOR.IxneLio.Shared.Net;

namespace IXTADOR.IxneLio.Shared.Business2
{
	public class RatingService
	{
		readonly string accessToken;

		public RatingService (string accessToken)
		{
			this.accessToken = accessToken;
		}

		/// <summary>
		/// The player's ratings; their history becomes the rating screen's.
		/// </summary>
		public async Task<RatingsResult> GetRatings (string userId)
		{
			try {
				var result = await ServerClient.PostAsync<RatingsResult> ("ratings", new { accessToken, userId });
				iOS.RatingVCCVDataSource.User = result.User;
				return result;
			} catch (HttpRequestException e) {
				return new RatingsResult { Error = e };
			}
		}
	}
}
