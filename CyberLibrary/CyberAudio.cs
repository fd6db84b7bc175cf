using System;
using System.Windows.Forms;
using Microsoft.DirectX.AudioVideoPlayback;

namespace CyberLibrary
{
	/// <summary>
	/// BGM (MIDI など) の再生
	/// </summary>
	public class CyberAudio
	{
		Audio audio;

		// AudioVideoPlayback needs no window: the form is taken as the programs hand it.
		public CyberAudio(Form form)
		{
		}

		/// <summary>
		/// 今の曲を止めて file を再生する (loop: 終わったら最初から)
		/// </summary>
		public void LoadPlayAudio(string file, bool loop)
		{
			Dispose();
			audio = new Audio(file);
			if (loop) audio.Ending += new EventHandler(OnEnding);
			audio.Play();
		}

		void OnEnding(object sender, EventArgs e)
		{
			audio.Stop();
			audio.Play();
		}

		public void Dispose()
		{
			if (audio == null) return;
			audio.Dispose();
			audio = null;
		}
	}
}
