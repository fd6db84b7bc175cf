/*
 * Creates a Direct3D device on a form and frames each picture: BeginScene clears colour and depth
 * and opens the scene, SetCamera sets view and projection, the caller draws, and EndScene closes
 * the scene and presents it. Character and Model draw through the public device and read its
 * transforms, so Create has to return true before any other call. Create also switches on light 0
 * as a white directional light with gray ambient.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Microsoft.DirectX;
using Microsoft.DirectX.Direct3D;

namespace CyberLibrary
{
	/// <summary>
	/// Direct3Dデバイスの作成と1フレームの描画
	/// </summary>
	public class Cyber3D
	{
		public Device device;

		/// <summary>
		/// フォームにデバイスを作る (fullScreen: フルスクリーン, vsync: 垂直同期を待つ)
		/// </summary>
		public bool Create(Form form, bool fullScreen, bool vsync)
		{
			PresentParameters presentParams = new PresentParameters();
			presentParams.Windowed = !fullScreen;
			presentParams.SwapEffect = SwapEffect.Discard;
			presentParams.EnableAutoDepthStencil = true;
			presentParams.AutoDepthStencilFormat = DepthFormat.D16;
			// One waits for the vertical retrace at each Present; Immediate presents at once, so
			// the frame rate is not held to the display's.
			presentParams.PresentationInterval = vsync ? PresentInterval.One : PresentInterval.Immediate;
			try
			{
				device = new Device(0, DeviceType.Hardware, form, CreateFlags.SoftwareVertexProcessing, presentParams);
			}
			catch (Exception)
			{
				// A failed creation returns false instead of throwing, and device stays null.
				return false;
			}

			// 通常のライト
			SetLight0(LightType.Directional, Color.Gray, Color.Gray, Color.White, Color.FromArgb(64, 64, 64), new Vector3(0, -1, 1));
			return true;
		}

		/// <summary>
		/// 黒で画面と深度をクリアして描画を始める
		/// </summary>
		public void BeginScene()
		{
			BeginScene(Color.Black);
		}

		public void BeginScene(Color color)
		{
			device.Clear(ClearFlags.Target | ClearFlags.ZBuffer, color.ToArgb(), 1.0f, 0);
			device.BeginScene();
		}

		/// <summary>
		/// カメラの位置と注視点 (左手系, Y が上)
		/// </summary>
		public void SetCamera(Vector3 eye, Vector3 target)
		{
			device.Transform.View = Matrix.LookAtLH(eye, target, new Vector3(0, 1, 0));
			Viewport viewport = device.Viewport;
			// The aspect ratio is read from the viewport at the time of the call (640 × 480 gives
			// 1.333); the field of view is 45° and depth runs from 1 to 10000.
			device.Transform.Projection = Matrix.PerspectiveFovLH((float)Math.PI / 4, (float)viewport.Width / viewport.Height, 1.0f, 10000.0f);
		}

		public void EndScene()
		{
			device.EndScene();
			device.Present();
		}

		/// <summary>
		/// ライト0 (sceneAmbient: シーン全体の環境光)
		/// </summary>
		public void SetLight0(LightType type, Color sceneAmbient, Color ambient, Color diffuse, Color specular, Vector3 direction)
		{
			device.RenderState.Ambient = sceneAmbient;
			Light light = device.Lights[0];
			light.Type = type;
			light.Ambient = ambient;
			light.Diffuse = diffuse;
			light.Specular = specular;
			light.Direction = direction;
			light.Enabled = true;
		}

		public void Dispose()
		{
			// The null check lets Dispose run after Create failed.
			if (device != null) device.Dispose();
		}
	}
}
