// Managed DirectX の代役 (stand-in) for AudioVideoPlayback: no sound device, so nothing is heard and the
// end of play never comes by itself; the file is opened and held, so a missing one fails as it would.
using System;
using System.IO;

namespace Microsoft.DirectX.AudioVideoPlayback
{
	public class Audio
	{
		readonly Stream file;

#pragma warning disable 67
		public event EventHandler Ending;
#pragma warning restore 67

		public Audio(string fileName)
		{
			file = File.OpenRead(fileName);
		}

		public bool Playing { get; private set; }

		public void Play()
		{
			Playing = true;
		}

		public void Stop()
		{
			Playing = false;
		}

		public void Dispose()
		{
			Stop();
			file.Dispose();
		}
	}
}
