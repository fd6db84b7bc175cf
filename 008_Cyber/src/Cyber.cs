/*
 * Sets up Direct3D in a 640x480 Windows Forms window through CyberLibrary, loads two 200x150
 * images as textures and slides a sprite from left to right while switching between the two
 * images. Main creates the form, calls Initialize, shows the window, then keeps calling Run and
 * pumping messages until the window is gone. OnPaint also calls Run. Run steps the frame timer,
 * puts the FPS in the title bar and then calls the routine for the current screen. MainScreen
 * updates count, animation and x from the timer's frame time and draws one frame.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Microsoft.DirectX;
using Microsoft.DirectX.Direct3D;
using CyberLibrary;

#pragma warning disable 1591

namespace Cyber
{
	public class Cyber : Form
	{
		//*****************************************************************************
		//スクリーン
		private const int MAIN_SCREEN = 0;
		/// <summary>
		/// Chooses which routine Run calls; MAIN_SCREEN is the only value handled, so any other
		/// value draws nothing.
		/// </summary>
		private int screen;

		//オブジェクト
		Cyber3D cyber3D = new Cyber3D();
		CyberTimer timer = new CyberTimer();
		/// <summary>
		/// Input, sprite and textures stay null until Initialize runs, and they remain null if it
		/// fails.
		/// </summary>
		CyberInput input = null;
		Sprite sprite = null;
		Microsoft.DirectX.Direct3D.Texture[] texture = new Microsoft.DirectX.Direct3D.Texture[2];

		//変数
		float count;
		/// <summary>
		/// Indexes texture, so it must stay 0 or 1.
		/// </summary>
		int animation;
		float x;

		//-----------------------------------------------------------------------------
		//コンストラクタ
		public Cyber()
		{
			InitializeComponent();
			ChangeScreen(MAIN_SCREEN);
		}

		//-----------------------------------------------------------------------------
		//フォーム
		private void InitializeComponent()
		{
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(Cyber));

			//ウィンドウ初期化
			AutoScaleBaseSize         = new Size(5, 12);
			ClientSize                = new Size(640, 480);
			Icon                      = (Icon)resources.GetObject("$this.Icon");
			Name                      = "Cyber";
			StartPosition             = FormStartPosition.CenterScreen;
			Text                      = "Cyber Library";

			//イベント設定
			KeyDown                  += new KeyEventHandler(this.OnPrivateKeyDown);
		}

		//-----------------------------------------------------------------------------
		//初期化
		bool Initialize()
		{
			//DirectXを初期化
			if(!cyber3D.Create(this, false, true))
			{
				// Returning here leaves sprite and the textures null, which is why Dispose checks
				// them before disposing.
				return false;
			}

			//インプット
			input = new CyberInput(this);

			//スプライト
			sprite = new Sprite(cyber3D.device);

			//テクスチャー読み込み
			texture[0] = Microsoft.DirectX.Direct3D.TextureLoader.FromFile(cyber3D.device, @"Image\Lion.png", 200 ,150 ,0, 0, Format.A8B8G8R8, Pool.Managed, Filter.None, Filter.None, unchecked((int)0xff000000));
			texture[1] = Microsoft.DirectX.Direct3D.TextureLoader.FromFile(cyber3D.device, @"Image\Lion2.png", 200 ,150 ,0, 0, Format.A8B8G8R8, Pool.Managed, Filter.None, Filter.None, unchecked((int)0xff000000));

			// Main shows the window only after this returns true.
			return true;
		}

		//-----------------------------------------------------------------------------
		///終了処理
		protected override void Dispose(bool Disposing)
		{
			// Every resource that Initialize made is disposed each time Dispose runs, and the form is
			// disposed more than once: by Escape, by the explicit call, and by leaving the using block.
			// Those that a failed Initialize never made are still null.
			base.Dispose(Disposing);

			cyber3D.Dispose();

			//スプライト
			if(sprite != null) sprite.Dispose();

			//テクスチャー
			if(texture[0] != null) texture[0].Dispose();
			if(texture[1] != null) texture[1].Dispose();
		}

		//---------------------------------------------------------------
		//メインループ
		static void Main()
		{
			using(Cyber f = new Cyber())
			{
				//初期化
				if(!f.Initialize())
				{
					MessageBox.Show("初期化できませんでした");
					return;
				}

				//ウィンドウ生成
				f.Show();

				// Pressing Escape disposes the form, so Created becomes false and the loop ends.
				while(f.Created)
				{
					f.Run();
					Application.DoEvents();
				}

				f.Dispose();
			}
		}

		//-----------------------------------------------------------------------------
		//描画
		protected override void OnPaint(PaintEventArgs e)
		{
			// Repaints draw a frame as well, outside the loop in Main.
			Run();
		}

		//-----------------------------------------------------------------------------
		//スクリーンを変える
		void ChangeScreen(int scrn)
		{
			changeScreen = true;
			screen = scrn;			//指定したスクリーンへ
		}


		//-----------------------------------------------------------------------------
		//スクリーンが変わったかチェック
		bool changeScreen = true;

		/// <summary>
		/// Returns the flag and then clears it, so only the first call after ChangeScreen sees
		/// true. MainScreen ignores the result.
		/// </summary>
		bool IsScreenChanged()
		{
			bool returnchange = changeScreen;
			changeScreen = false;
			return returnchange;
		}

		//-----------------------------------------------------------------------------
		//キー押した時の処理
		private void OnPrivateKeyDown(Object sender, KeyEventArgs e)
		{
			if(e.KeyCode == Keys.Escape)
			{
				Dispose();
			}
		}

		//-----------------------------------------------------------------------------
		//メイン
		void Run()
		{
			//フレーム管理
			timer.Timer();

			//FPS表示
			Text = "Cyber Library - FPS=" + timer.fps;

			//プログラム実行
			switch(screen)
			{
				case MAIN_SCREEN:			MainScreen();			break;
			}
		}

		//-----------------------------------------------------------------------------
		//メイン画面
		void MainScreen()
		{
			//画面が変わったかチェック
			IsScreenChanged();

			//アニメーション切り替え
			count += timer.frameTime;

			// Count adds up frame time. Below 0.3 it shows texture 0 and from 0.3 up to 0.6
			// texture 1. After that it resets to 0 and keeps the last image for that one frame.
			if(count < 0.3f)
			{
				animation = 0;
			}
			else if(count < 0.6f)
			{
				animation = 1;
			}
			else { count = 0.0f; }

			//左から右に動かす
			x += 200.0f * timer.frameTime;

			//X座標を画面幅まで行ったら左から動かす
			if(x > cyber3D.device.Viewport.Width)
			{
				// Restarting at -200 puts the 199-pixel-wide source rectangle just off the left
				// edge, so the image slides in again.
				x = -200;
			}

			//描画START
			cyber3D.BeginScene(Color.White);

			//カメラ設定(カメラ位置、ターゲット位置)
			cyber3D.SetCamera(new Vector3(0.0f, 0.0f, -1000.0f), new Vector3(0.0f ,0.0f ,0.0f));

			//---------------------------------------------------------------------------------
			//スプライト描画START
			sprite.Begin(SpriteFlags.None);

			//スプライト描画
			sprite.Draw(texture[animation], new Rectangle(0, 0, 199, 150), new Vector3(0,0,0), new Vector3(x, 150, 0), Color.White); 

			sprite.End();

			//描画EnD
			cyber3D.EndScene();
		}
	}
}
