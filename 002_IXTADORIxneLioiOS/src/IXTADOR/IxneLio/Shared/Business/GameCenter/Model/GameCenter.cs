/*
 * One shared instance keeps the news list fetched with "tw". It counts as fetched once the list is
 * non-null, even an empty one, and a failed fetch leaves it as it was.
 */
using System.Collections.Generic;
using System.Threading.Tasks;

namespace IXTADOR.IxneLio.Shared.Business.GameCenter.Model
{
	public class GameCenter
	{
		public static GameCenter Instance { get; } = new GameCenter ();

		public List<NewsFeed> TwitterFeed { get; private set; }

		public bool HasFetchedTwitterFeed => TwitterFeed != null;

		public async Task UpdateTwitterFeed ()
		{
			TwitterFeed = await ChessApp.GetInstance<NewsService> ().GetNews ("tw");
		}
	}
}
