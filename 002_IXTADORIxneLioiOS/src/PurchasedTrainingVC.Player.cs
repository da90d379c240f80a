using System;
using IXTADOR.IxneLio.Shared;
using IXTADOR.IxneLio.Shared.Business;
using MediaPlayer;
using StoreKit;

namespace IXTADOR.IxneLio.iOS
{
	public partial class PurchasedTrainingVC
	{
		void playPauseClick (object sender, EventArgs e)
		{
			if (_moviePlayer.PlaybackState == MPMoviePlaybackState.Playing)
				_moviePlayer.Pause ();
			else
				_moviePlayer.Play ();
		}

		void fullscreenClick (object sender, EventArgs e)
		{
			_moviePlayer.SetFullscreen (!_moviePlayer.Fullscreen, true);
		}

		void scrubberFinished (object sender, EventArgs e)
		{
			_moviePlayer.CurrentPlaybackTime = _scrubber.Value * _moviePlayer.Duration;
		}

		/// <summary>
		/// Starts the payment for the video: 0, or 1 for a new one on offer; -3 without a connection, -2 before the store's information, -1 where payments are not allowed.
		/// </summary>
		int unlockProduct ()
		{
			if (!Reachability.IsHostReachable (AppSettings.iapCheckUrl))
				return -3;
			if (Model.instance.GetIapHelper (TrainingItem.id).Product == null)
				return -2;
			if (!SKPaymentQueue.CanMakePayments)
				return -1;
			InAppPurchaseService.BuyProduct (new LocalizedProduct { Pid = TrainingItem.product_id, Name = TrainingItem.title });
			return TrainingItem.message == "new" ? 1 : 0;
		}

		void DisposeCustomerView ()
		{
			_moviePlayer?.Dispose ();
			_moviePlayer = null;
		}
	}
}
