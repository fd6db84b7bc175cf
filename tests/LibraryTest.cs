/*
 * Checks three library rules with xUnit: CyberInput's two-bit key state over a press and a
 * release, CyberTimer's frame count once a second has passed, and the heading convention of
 * GetDirRadian in each quadrant.
 */
using System;
using System.Threading;
using System.Windows.Forms;
using CyberLibrary;
using Microsoft.DirectX;
using Microsoft.DirectX.DirectInput;
using Xunit;

namespace Cyber.Tests
{
	// The rules the programs rest on.
	public class LibraryTest
	{
		[Fact]
		public void KeyStateIsOneOnTheFirstFrameThreeWhileHeldTwoOnRelease()
		{
			using (Form form = new Form())
			{
				CyberInput input = new CyberInput(form);
				int state = 0;
				// Invokes the form's protected OnKeyDown or OnKeyUp by reflection, which raises
				// the KeyDown or KeyUp event the keyboard follows.
				Action<bool> key = down => typeof(Control).GetMethod(down ? "OnKeyDown" : "OnKeyUp", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance)
					.Invoke(form, new object[] { new KeyEventArgs(Keys.Space) });
				int[] seen = new int[5];
				input.GetInputState(Key.Space, ref state); seen[0] = state;
				key(true);
				input.GetInputState(Key.Space, ref state); seen[1] = state;
				input.GetInputState(Key.Space, ref state); seen[2] = state;
				key(false);
				input.GetInputState(Key.Space, ref state); seen[3] = state;
				input.GetInputState(Key.Space, ref state); seen[4] = state;
				Assert.Equal(new[] { 0, 1, 3, 2, 0 }, seen);
			}
		}

		[Fact]
		public void TimerCountsTheFramesOfTheLastSecond()
		{
			CyberTimer timer = new CyberTimer();
			timer.Timer();
			// The first call starts the stopwatch, so under a second has passed and fps is still
			// 0.
			Assert.Equal(0, timer.fps);
			int frames = 0;
			while (timer.fps == 0)
			{
				Thread.Sleep(20);
				timer.Timer();
				frames++;
				// Each 20 ms sleep keeps frameTime at 0.02 or more.
				Assert.InRange(timer.frameTime, 0.02f, 0.5f);
			}
			// The first call counted one frame too, so fps is the loop's frames plus one.
			Assert.Equal(frames + 1, timer.fps);
		}

		[Fact]
		public void HeadingFacesTheTargetInEveryQuadrant()
		{
			Vector3 from = new Vector3(10, 0, 10);
			// A heading r walks along (-sin r, -cos r).
			Assert.Equal(0, CyberExtension.GetDirRadian(from, new Vector3(10, 0, 0)), 4);
			// atan2(10 - 20, 10 - 10) = atan2(-10, 0) = -90°.
			Assert.Equal(-90, from.GetDirDegree(new Vector3(20, 0, 10)), 3);
			// atan2(0, -10) lies on the ±180° seam, so only its size is checked.
			Assert.Equal(180, Math.Abs(from.GetDirDegree(new Vector3(10, 0, 20))), 3);
			Assert.Equal(90, from.GetDirDegree(new Vector3(0, 0, 10)), 3);
			// atan2(-10, -10) = -135°.
			Assert.Equal(-135, from.GetDirDegree(new Vector3(20, 0, 20)), 3);
		}
	}
}
