namespace IXTADOR.IxneLio.iOS
{
	/// <summary>
	/// The board's handle on the native engine (Engine): sends a command at once and tells what the
	/// engine is doing.
	/// </summary>
	public class ChessEngine
	{
		// The engine numbers each search request from 1 and echoes that key in its answers.
		static int searchKey;

		public ChessEngine()
		{
			Engine.Start();
		}

		public bool CorrectAngleBrackets { get; set; }

		/// <summary>Score of the engine's last move, in centipawns for the side that made it.</summary>
		public int Score => Engine.LastScore;

		public bool Ready => Engine.Started;

		public bool Busy => Engine.Busy;

		public string LastRequest { get; private set; }

		public void Request(string command)
		{
			LastRequest = command;
			if (command == "go" || command == "go infinite" || command == "ponder")
				searchKey++;
			if (command.StartsWith("go"))
				HintHandler.Begin(searchKey);
			Engine.SendCommand(command);
			Engine.CommitCommands();
		}
	}
}
