namespace Xamarin.InsightsCore.Resources
{
	internal struct Numbers
	{
		/// <summary>
		/// 262144 bytes, which is 256 KiB, the journal size limit.
		/// </summary>
		public const int MaxJournalSize = 262144;

		/// <summary>
		/// Revision of the envelope format that the service is told each blob follows.
		/// </summary>
		public const int ApiRevision = 1;
	}
}
