/*
 * Reads a stored intro text aloud with speech synthesis.
 */
using AVFoundation;

namespace IXTADOR.IxneLio.iOS
{
	/// <summary>
	/// Speaks a screen's intro text.
	/// </summary>
	public class AudioPlayback
	{
		/// <summary>
		/// Static, so every instance shares one synthesizer and IsPlaying reports speech started by
		/// any of them.
		/// </summary>
		static readonly AVSpeechSynthesizer synthesizer = new AVSpeechSynthesizer ();
		string introText;

		public bool IsPlaying () => synthesizer.Speaking;

		public void SetIntroText (string text)
		{
			introText = text;
		}

		public void PlayAudio ()
		{
			synthesizer.SpeakUtterance (new AVSpeechUtterance (introText));
		}
	}
}
