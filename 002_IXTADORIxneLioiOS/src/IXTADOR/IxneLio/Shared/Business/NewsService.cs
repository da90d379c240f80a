using System.Collections.Generic;
using System.Threading.Tasks;
using IXTADOR.IxneLio.Shared.Net;

namespace IXTADOR.IxneLio.Shared.Business
{
	/// <summary>
	/// An item of a news source's feed, such as a tweet of the game's account.
	/// </summary>
	public class NewsFeed
	{
		public string Name { get; set; }
		public string Handle { get; set; }
		public string Message { get; set; }
		public string Date { get; set; }
		public string Media { get; set; }
		public string Link { get; set; }
	}

	public class NewsService
	{
		/// <summary>
		/// The latest items of the source ("tw" is the game's Twitter account).
		/// </summary>
		public Task<List<NewsFeed>> GetNews (string source) => ServerClient.GetAsync<List<NewsFeed>> ("news/" + source);
	}
}
