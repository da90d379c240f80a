using IXTADOR.IxneLio.Shared.Business.Offline;

namespace IXTADOR.IxneLio.iOS
{
	/// <summary>Plays the finished game back on the result screen.</summary>
	public class PlayControllerAdapter
	{
		public int GameYear { get; private set; }

		public void CurrentGameRallaraYear ()
		{
			GameYear = Model.Instance.Person.CurrentProfile.GameYear;
		}

		/// <summary>True when there is a finished game to play back.</summary>
		public bool OnStartGamePlay () => Model.Instance.ShareGameInfo?.Result != null;
	}

	public class PlaybackControlsHelper
	{
		public PlaybackGame game { get; } = new PlaybackGame ();
	}

	public class PlaybackGame
	{
		public string Moves { get; private set; }

		public void Play (PlayControllerAdapter board, PlayControllerAdapter controls, PlayControllerAdapter clock, Model model, bool fromStart)
		{
			Moves = model.ShareGameInfo.Result;
		}
	}

	/// <summary>The training page "instructions5"; the training screens come with the training plans.</summary>
	public class TrainingVC : UIKit.UIViewController
	{
		public TrainingVC (string page, string nibName, TrainingVCInstructions5OutHandler outHandler, Remote remote) : base (nibName, null)
		{
			Title = page;
		}
	}

	public class TrainingVCInstructions5OutHandler
	{
	}
}
