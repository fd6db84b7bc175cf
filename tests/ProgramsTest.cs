/*
 * Runs each of the ten programs through the Program harness and checks one job each by reading
 * their private fields and the state the device keeps. The jobs are the window and FPS title,
 * keyframe playback and looping, music looping, materials, switching on a key edge, walking and
 * facing, chasing, sprite timing, mouse picking and the sky texture. Drawn reads where the world
 * transform last set on the device puts a point, which is the world of the last part drawn.
 */
using System;
using System.Diagnostics;
using System.Drawing;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using CyberLibrary;
using Microsoft.DirectX;
using Microsoft.DirectX.AudioVideoPlayback;
using Microsoft.DirectX.Direct3D;
using Xunit;

namespace Cyber.Tests
{
	// One test a job, through the programs' own forms.
	public class ProgramsTest
	{
		/// <summary>
		/// sin 20° and sin 30°: the X that a yaw of that many degrees gives the point (0, 0, 1).
		/// </summary>
		static readonly float Sin20 = (float)Math.Sin(Math.PI / 9), Sin30 = 0.5f;

		static float FrameTime(Program p)
		{
			return ((CyberTimer)p["timer"]).frameTime;
		}

		/// <summary>
		/// (0, 0, 0) gives the drawn position; (0, 0, 1) gives, in X, the sine of the drawn
		/// heading.
		/// </summary>
		static Vector3 Drawn(Program p, float x, float y, float z)
		{
			return Program.At(p.Device.Transform.World, x, y, z);
		}

		[Theory]
		[InlineData("001")] [InlineData("002")] [InlineData("003")] [InlineData("004")] [InlineData("005")]
		[InlineData("006")] [InlineData("007")] [InlineData("008")] [InlineData("009")] [InlineData("010")]
		public void WindowCountsRealFramesAndEscapeEndsIt(string number)
		{
			Program p = new Program(number);
			Assert.Equal(FormStartPosition.CenterScreen, p.form.StartPosition);
			Assert.Equal(number == "009" ? new Size(632, 446) : new Size(640, 480), p.form.ClientSize);
			if (number == "002")
			{
				Assert.Equal(FormBorderStyle.None, p.form.FormBorderStyle);
				Assert.Equal(FormWindowState.Maximized, p.form.WindowState);
			}
			p.form.Show();
			Assert.True(p.form.Created);

			int frames = 0;
			// About 1.2 seconds, so the timer's one-second window closes at least once and fps is
			// set.
			for (Stopwatch watch = Stopwatch.StartNew(); watch.Elapsed.TotalSeconds < 1.2; frames++)
			{
				p.Run();
				Thread.Sleep(5);
			}
			int fps = ((CyberTimer)p["timer"]).fps;
			// fps counts calls within one second, so it cannot exceed the calls made.
			Assert.InRange(fps, 1, frames);
			Assert.Equal(number == "002" ? "Cyber Library" : "Cyber Library - FPS=" + fps, p.form.Text);

			// Escape, then Main and its using dispose the form again.
			p.Key(Keys.Escape, true);
			// Escape alone has disposed the form; the two further calls check that disposing again
			// does not throw.
			Assert.True(p.form.IsDisposed);
			p.form.Dispose();
			p.form.Dispose();
		}

		[Fact]
		public void Hero001PlaysEachRangeOnceAndHoldsItsEnd()
		{
			using (Program p = new Program("001"))
			{
				p.Run(5);
				// Before any key the heading is 0.
				Assert.Equal(0, Drawn(p, 0, 0, 1).X, 3);

				// Held down: frame 44 lies between the keys at 30 (y 30) and 60 (y 0).
				p.Key(Keys.Space, true);
				p.Run(45);
				// t = (44 - 30) / 30, so y = 30 - 30 × 14 / 30 = 16.
				Assert.Equal(16, Drawn(p, 0, 0, 0).Y, 3);
				p.Run(100);
				// The range does not loop, so after its end the frame is held there: y 0 and a 30°
				// heading.
				Assert.Equal(0, Drawn(p, 0, 0, 0).Y, 3);
				Assert.Equal(Sin30, Drawn(p, 0, 0, 1).X, 3);

				p.Key(Keys.Space, false);
				p.Key(Keys.Return, true);
				p.Run(21);
				Assert.Equal(50, Drawn(p, 0, 0, 0).Y, 3);
				p.Run(100);
				// Again held at its end.
				Assert.Equal(100, Drawn(p, 0, 0, 0).Y, 3);
			}
		}

		[Fact]
		public void Girl002LoopsForEver()
		{
			using (Program p = new Program("002"))
			{
				p.Run(31);
				Assert.Equal(Sin20, Drawn(p, 0, 0, 1).X, 3);
				// Frames 31 to 60, then 0 to 30 again.
				p.Run(61);
				// With speed 1 a 0 to 60 loop takes 61 draws, because a frame past end goes back
				// to start, so 61 draws return to the same frame.
				Assert.Equal(Sin20, Drawn(p, 0, 0, 1).X, 3);
			}
		}

		[Fact]
		public void Music003StartsOnceLoopsAndStopsOnEscape()
		{
			using (Program p = new Program("003"))
			{
				p.Run();
				// The Audio inside the program's CyberAudio.
				Audio audio = (Audio)p["audio.audio"];
				Assert.True(audio.Playing);
				p.Run(3);
				// Further frames do not load the music again.
				Assert.Same(audio, p["audio.audio"]);

				// The music reaches its end.
				audio.Stop();
				((EventHandler)typeof(Audio).GetField("Ending", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(audio))(audio, EventArgs.Empty);
				// The stub never raises Ending, so the test invokes its delegate by hand;
				// OnEnding's Stop and then Play leaves it playing.
				Assert.True(audio.Playing);

				p.Key(Keys.Escape, true);
				p.form.Dispose();
				// Stopped and released, as CyberAudio.Dispose leaves them.
				Assert.False(audio.Playing);
				Assert.Null(p["audio.audio"]);
			}
		}

		[Fact]
		public void Model004IsDrawnWithItsMaterials()
		{
			using (Program p = new Program("004"))
			{
				Material[] materials = (Material[])p["model.materials"];
				Assert.Equal(2, materials.Length);
				Assert.Equal(Color.White.ToArgb(), materials[0].Diffuse.ToArgb());
				p.Run();
				// The last subset is drawn with Tonia's orange.
				Assert.Equal(Color.FromArgb(255, 127, 0).ToArgb(), p.Device.Material.Diffuse.ToArgb());
				// LoadMesh copied diffuse into ambient.
				Assert.Equal(p.Device.Material.Diffuse, p.Device.Material.Ambient);
			}
		}

		[Fact]
		public void Space005SwitchesGirlAndHeroOncePerPress()
		{
			using (Program p = new Program("005"))
			{
				// Depth of the origin in view space, that is, the camera's distance along its
				// view.
				Func<float> distance = () => Program.At(p.Device.Transform.View, 0, 0, 0).Z;
				p.Run();
				Assert.Equal(1000, distance(), 2);
				Assert.Equal(-Sin20, Drawn(p, 0, 0, 1).X, 3);

				// The switch shows on the next frame; holding Space does not switch back.
				p.Key(Keys.Space, true);
				// Five frames with Space held switch only once.
				p.Run(5);
				Assert.Equal(500, distance(), 2);
				Assert.Equal(0, Drawn(p, 0, 0, 1).X, 3);

				p.Key(Keys.Space, false);
				// A frame with Space up clears the held bit, so the next press is a new edge.
				p.Run();
				p.Key(Keys.Space, true);
				p.Run(2);
				Assert.Equal(1000, distance(), 2);

				// Girl.c3d is not here: Initialize fails after the device, and Main's using disposes the form.
				Environment.CurrentDirectory = "..";
				Form unloaded = (Form)Activator.CreateInstance(p.form.GetType());
				// Initialize runs by reflection, so its exception arrives wrapped.
				Assert.Throws<TargetInvocationException>(() => unloaded.GetType().GetMethod("Initialize", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(unloaded, null));
				unloaded.Dispose();
			}
		}

		/// <summary>
		/// Holds the key over a sleep and one frame, then releases it; the frame's frameTime lets
		/// the caller work out how far the program should have turned or walked.
		/// </summary>
		static float Step(Program p, Keys key, int milliseconds)
		{
			p.Key(key, true);
			Thread.Sleep(milliseconds);
			p.Run();
			p.Key(key, false);
			return FrameTime(p);
		}

		[Fact]
		public void Hero006WalksAndTurnsAndTheKnightFacesIt()
		{
			using (Program p = new Program("006"))
			{
				Character hero = (Character)p["character"], knight = (Character)p["knight"];
				p.Run();
				// The hero starts at x 300.
				Assert.Equal(300, hero.GetPos().X, 3);
				// The knight's -Z points along +X, toward the hero.
				Assert.Equal(1, Program.At(knight.transform, 0, 0, -1).X, 3);

				// Left turns at -150° a second, Right at +150°.
				float turn = -150 * Step(p, Keys.Left, 200);
				Assert.Equal(turn, hero.rotate.Y, 3);
				turn += 150 * Step(p, Keys.Right, 30);
				Assert.Equal(turn, hero.rotate.Y, 3);

				float r = Geometry.DegreeToRadian(turn);
				Vector3 from = hero.GetPos();
				float walk = 500 * Step(p, Keys.Up, 200) - 500 * Step(p, Keys.Down, 30);
				// Walking follows (-sin r, -cos r) at 500 a second, less what Down walked back.
				Assert.Equal(from.X - Math.Sin(r) * walk, hero.GetPos().X, 2);
				Assert.Equal(from.Z - Math.Cos(r) * walk, hero.GetPos().Z, 2);

				// The knight, at the origin, looks along the way to the hero.
				Vector3 look = Program.At(knight.transform, 0, 0, -1), to = hero.GetPos();
				float length = (float)Math.Sqrt(to.X * to.X + to.Z * to.Z);
				// The knight's -Z is the unit vector toward the hero.
				Assert.Equal(to.X / length, look.X, 3);
				Assert.Equal(to.Z / length, look.Z, 3);
			}
		}

		[Fact]
		public void Knight007TurnsTowardTheHeroAndClosesIn()
		{
			using (Program p = new Program("007"))
			{
				Character hero = (Character)p["character"], knight = (Character)p["knight"];
				p.Run();
				// The hero is placed directly, without keys.
				hero.transform = Matrix.Translation(600, 0, 0);
				for (Stopwatch watch = Stopwatch.StartNew(); watch.Elapsed.TotalSeconds < 1; )
				{
					p.Run();
					Thread.Sleep(10);
				}
				// From heading 0 it turns the short way round toward 270, and walks.
				Assert.InRange(knight.rotate.Y, 290f, 330f);
				Vector3 gap = hero.GetPos() - knight.GetPos();
				// The gap has shrunk from where the hero was put.
				Assert.InRange(Math.Sqrt(gap.X * gap.X + gap.Z * gap.Z), 400, 580);
			}
		}

		[Fact]
		public void Lion008AlternatesAndSlidesAcross()
		{
			using (Program p = new Program("008"))
			{
				p.Run();
				// The sprite alternates between animations 0 and 1 as time passes.
				Assert.Equal(0, p["animation"]);
				Thread.Sleep(350);
				p.Run();
				Assert.Equal(1, p["animation"]);
				Thread.Sleep(300);
				p.Run();
				p.Run();
				Assert.Equal(0, p["animation"]);
				// x moves about 200 a second over roughly 0.65 seconds.
				Assert.InRange((float)p["x"], 200 * 0.64f, 200 * 1.2f);

				p.Set("x", (float)p.Device.Viewport.Width);
				Thread.Sleep(10);
				p.Run();
				// Once past the right edge, x wraps to -200.
				Assert.Equal(-200f, p["x"]);

				// As when Initialize fails: no sprite or textures were made, and Main's using disposes the form.
				((Form)Activator.CreateInstance(p.form.GetType())).Dispose();
			}
		}

		[Fact]
		public void Press009OnTheGirlTurnsTheLightRed()
		{
			using (Program p = new Program("009"))
			{
				p.Run();
				Light light = p.Device.Lights[0];
				Action<Color, Color> lit = (diffuse, specular) =>
				{
					Assert.Equal(diffuse.ToArgb(), light.Diffuse.ToArgb());
					Assert.Equal(specular.ToArgb(), light.Specular.ToArgb());
				};

				p.Mouse(true, 20, 20);
				// A click off the girl leaves the light Create set: white diffuse and gray
				// specular.
				lit(Color.White, Color.FromArgb(64, 64, 64));
				p.Mouse(false, 20, 20);

				int x = p.form.ClientSize.Width / 2, y = p.form.ClientSize.Height / 2;
				p.Mouse(true, x, y);
				lit(Color.Red, Color.Red);
				p.Mouse(false, x, y);
				// Releasing the button restores the light.
				lit(Color.White, Color.FromArgb(64, 64, 64));

				// Behind the camera she is not hit.
				((Character)p["character"]).transform = Matrix.Translation(0, 0, -2000);
				// Picking uses the position of the last draw, so she is drawn once at the new
				// place.
				p.Run();
				p.Mouse(true, x, y);
				// The ray counts only hits in front of the camera.
				lit(Color.White, Color.FromArgb(64, 64, 64));
			}
		}

		[Fact]
		public void Sky010IsBehindTheGirl()
		{
			using (Program p = new Program("010"))
			{
				// The sky picture was loaded.
				Assert.NotNull(p["texture"]);
				p.Run();
				// The girl is drawn with a -20° heading.
				Assert.Equal(-Sin20, Drawn(p, 0, 0, 1).X, 3);
			}
		}
	}
}
