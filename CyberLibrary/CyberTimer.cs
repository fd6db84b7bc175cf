using System.Diagnostics;

namespace CyberLibrary
{
	/// <summary>
	/// フレームの時間とFPS
	/// </summary>
	public class CyberTimer
	{
		// 直前の1秒間のフレーム数
		public int fps;
		// 前の Timer() からの秒数
		public float frameTime;

		Stopwatch watch = new Stopwatch();
		double last, second;
		int frames;

		/// <summary>
		/// 毎フレーム1回呼ぶ
		/// </summary>
		public void Timer()
		{
			// 最初の呼び出しから計る
			watch.Start();
			double now = watch.Elapsed.TotalSeconds;
			frameTime = (float)(now - last);
			last = now;
			frames++;
			if (now - second >= 1)
			{
				fps = frames;
				frames = 0;
				second = now;
			}
		}
	}
}
