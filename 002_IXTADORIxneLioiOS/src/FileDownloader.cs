/*
 * Declares a training item field and an empty download-progress handler; nothing here starts a
 * download.
 */
namespace IXTADOR.IxneLio.iOS
{
	using System.Net;
	using IXTADOR.IxneLio.Shared.Business;

	public class FileDownloader
	{
		private TrainingItemVO _trainingItem;

		public FileDownloader()
		{
		}

		void DownloadProgressCallback(object sender, DownloadProgressChangedEventArgs e)
		{
		}

	}
}
