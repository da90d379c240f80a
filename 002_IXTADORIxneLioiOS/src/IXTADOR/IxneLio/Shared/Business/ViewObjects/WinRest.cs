namespace IXTADOR.IxneLio.Shared.Business.ViewObjects
{
	/// <summary>The title and text of a game's final state.</summary>
	public class WinRest
	{
		public string Title { get; set; }

		public string RestString { get; set; }
	}
}
