namespace IXTADOR.IxneLio.iOS
{
	public static class DataGetter
	{
		/// <summary>The meter section of an engine score: 0 (losing clearly) to 4 (winning clearly).</summary>
		public static int GetSectionFromScore(int score)
		{
			if (score < -300)
				return 0;
			if (score < -100)
				return 1;
			if (score <= 100)
				return 2;
			return score <= 300 ? 3 : 4;
		}
	}
}
