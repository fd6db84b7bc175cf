// Managed DirectX の代役 (stand-in) for Direct3D: a renderer is not rebuilt, so clearing, drawing and
// presenting do nothing; the device keeps the state the code computes with (transforms, viewport from
// the window, light 0, material), and textures are real pictures read from their files.
using System;
using System.Drawing;
using System.IO;
using System.Windows.Forms;

namespace Microsoft.DirectX.Direct3D
{
	public enum DeviceType { Hardware }
	public enum CreateFlags { SoftwareVertexProcessing }
	public enum SwapEffect { Discard }
	public enum DepthFormat { D16 }
	public enum PresentInterval { Immediate, One }
	public enum Format { A8B8G8R8 }
	public enum Pool { Managed }
	public enum Filter { None }
	public enum SpriteFlags { None }
	public enum LightType { Directional }
	[Flags] public enum ClearFlags { Target = 1, ZBuffer = 2 }

	public class PresentParameters
	{
		public bool Windowed;
		public SwapEffect SwapEffect;
		public bool EnableAutoDepthStencil;
		public DepthFormat AutoDepthStencilFormat;
		public PresentInterval PresentationInterval;
	}

	public struct Viewport
	{
		public int X, Y, Width, Height;
		public float MinZ, MaxZ;
	}

	public class Transforms
	{
		public Matrix World = Matrix.Identity, View = Matrix.Identity, Projection = Matrix.Identity;
	}

	public class RenderStates
	{
		public Color Ambient;
	}

	public class Light
	{
		public LightType Type;
		public Color Ambient, Diffuse, Specular;
		public Vector3 Direction;
		public bool Enabled;
	}

	public struct Material
	{
		public Color Diffuse, Ambient, Specular, Emissive;
		public float SpecularSharpness;
	}

	public class Device
	{
		Control renderWindow;

		public readonly Transforms Transform = new Transforms();
		public readonly RenderStates RenderState = new RenderStates();
		// Only light 0 stands in.
		public readonly Light[] Lights = { new Light() };
		public Material Material;

		/// <summary>
		/// This stub never fails and ignores adapter, flags and parameters, unlike Direct3D, whose
		/// constructor throws when no device can be made, so Create's false branch is never taken
		/// here.
		/// </summary>
		public Device(int adapter, DeviceType deviceType, Control renderWindow, CreateFlags behaviorFlags, params PresentParameters[] presentationParameters)
		{
			this.renderWindow = renderWindow;
		}

		// The whole client area of the window.
		public Viewport Viewport
		{
			// The stub reads the window's client size on each get; a Direct3D viewport keeps the
			// back buffer size it was set to when the window changes.
			get
			{
				Viewport viewport = new Viewport();
				viewport.Width = renderWindow.ClientSize.Width;
				viewport.Height = renderWindow.ClientSize.Height;
				viewport.MaxZ = 1;
				return viewport;
			}
		}

		public void Clear(ClearFlags flags, int color, float zdepth, int stencil) { }
		public void BeginScene() { }
		public void EndScene() { }
		public void Present() { }
		public void SetTexture(int stage, Texture texture) { }
		public void Dispose() { }
	}

	public class Texture
	{
		internal readonly Bitmap bitmap;

		internal Texture(Bitmap bitmap)
		{
			this.bitmap = bitmap;
		}

		public void Dispose()
		{
			bitmap.Dispose();
		}
	}

	public static class TextureLoader
	{
		public static Texture FromFile(Device device, string srcFile)
		{
			return FromFile(device, srcFile, 0, 0, 0, 0, Format.A8B8G8R8, Pool.Managed, Filter.None, Filter.None, 0);
		}

		// Reads the picture at width × height (0: its own size).
		public static Texture FromFile(Device device, string srcFile, int width, int height, int mipLevels, int usage, Format format, Pool pool, Filter filter, Filter mipFilter, int colorKey)
		{
			using (Stream stream = File.OpenRead(srcFile))
			using (Image image = Image.FromStream(stream))
			{
				// Format, filters and colorKey are ignored in this stub; D3DX converts to the
				// format and turns pixels matching a nonzero colorKey into transparent black.
				return new Texture(new Bitmap(image, width > 0 ? width : image.Width, height > 0 ? height : image.Height));
			}
		}
	}

	public class Sprite
	{
		public Sprite(Device device) { }
		public void Begin(SpriteFlags flags) { }
		public void Draw(Texture texture, Rectangle sourceRectangle, Vector3 center, Vector3 position, Color color) { }
		public void Draw2D(Texture texture, Point rotationCenter, float rotationAngle, Point position, Color color) { }
		public void End() { }
		public void Dispose() { }
	}
}
