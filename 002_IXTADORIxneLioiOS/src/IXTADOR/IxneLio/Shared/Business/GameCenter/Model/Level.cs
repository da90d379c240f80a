/*
 * Pairs a level id with a score; both default to zero.
 */
namespace IXTADOR.IxneLio.Shared.Business.GameCenter.Model
{
	public class Level
	{
		public int Id { get; set; }

		public int Score { get; set; }
	}
}
