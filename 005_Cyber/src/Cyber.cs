/*
 * Runs a Windows Forms window as a frame loop that draws one of two 3D characters and switches
 * between them with the Space key. Main builds the form, calls Initialize to create Direct3D,
 * input and both characters, shows the form, then calls Run and DoEvents until the form is gone.
 * Run updates the timer, shows FPS in the title and draws the screen stored in screen.
 * ChangeScreen sets that screen and raises changeScreen, and each screen method lowers the flag
 * through IsScreenChanged.
 */
using System.IO;
using System.Drawing;
using System.Windows.Forms;
using Microsoft.DirectX;
using Microsoft.DirectX.Direct3D;
using Microsoft.DirectX.DirectInput;
using CyberLibrary;

namespace Cyber
{
	public class Cyber : Form
	{
		// スクリーンのID
		private const int MAIN_SCREEN		= 0;
		private const int MAIN2_SCREEN		= 1;
		
		/// <summary>
		/// Holds MAIN_SCREEN or MAIN2_SCREEN; Run's switch draws nothing for any other value.
		/// </summary>
		private int		  screen;				// 現在のスクリーンを格納する変数

		// 入力状態を取得するための変数
		private int		  keySpace;				// スペースキー入力状態を格納する変数

		private CyberLibrary.Cyber3D	cyber3D		= new CyberLibrary.Cyber3D();
		private	CyberLibrary.CyberTimer	timer		= new CyberLibrary.CyberTimer();
		private CyberLibrary.CyberInput	input		= null;
		private CyberLibrary.Character[] character	= null;

		/// <summary>
		/// Starts true so the first frame also counts as a screen change.
		/// </summary>
		private bool changeScreen	= true;	// スクリーン変更時のみ処理を行うためのフラグ

		public Cyber()
		{
			InitializeComponent();

			// Only picks the first screen; the device, input and characters come later from
			// Initialize, which Main calls before the form is shown.
			ChangeScreen(MAIN_SCREEN);
		}

		private void InitializeComponent()
		{
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(Cyber));
			// 
			// Cyber
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 12);
			this.ClientSize = new System.Drawing.Size(640, 480);
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.Name = "Cyber";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "Cyber Library";
			this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.OnPrivateKeyDown);

		}

		// プログラム全体に関わる初期化
		private bool Initialize()
		{
			// Direct3Dの初期化
			if(!cyber3D.Create(this, false, false))
			{
				return false;
			}

			// 入力デバイスの初期化
			input = new CyberLibrary.CyberInput(this);

			// キャラクターの初期化
			character		= new CyberLibrary.Character[2];
			character[0]	= new CyberLibrary.Character();
			// Index 0 is drawn only by MainScreen, index 1 only by Main2Screen.
			character[0].LoadC3DFile(cyber3D.device, @"Girl\", "Girl.c3d");
			character[1]	= new CyberLibrary.Character();
			character[1].LoadC3DFile(cyber3D.device, @"Hero\", "Hero.c3d");
	
			return true;
		}

		// クリーンアップ
		protected override void Dispose(bool Disposing) 
		{
			base.Dispose(Disposing);

			cyber3D.Dispose();

			// Null, or holding nulls, when Initialize failed before the characters were loaded.
			if(character != null)
			{
				foreach(CyberLibrary.Character chara in character)
				{
					if(chara != null) chara.Dispose();
				}
			}
		}

		// メインループ
		private	static void Main()
		{
			// メイン処理
			using(Cyber app = new Cyber())
			{
				// プログラム全体に関わる初期化
				if(!app.Initialize())
				{
					MessageBox.Show("初期化できませんでした");
					return;
				}

				// メインフォーム表示
				app.Show();

				// Created turns false once the form is disposed, for example by Escape, which ends
				// the loop.
				while(app.Created)
				{
					// １フレーム分の処理
					app.Run();
					// Handles pending key and paint messages between frames.
					Application.DoEvents();
				}

				app.Dispose();
			}
		}

		protected override void OnPaint(PaintEventArgs e)
		{
			// A repaint request renders one frame at once.
			Run();
		}

		// スクリーン切り替え処理
		private void ChangeScreen(int scrn)
		{
			// 次のシーンを設定
			changeScreen	= true;		// スクリーン切り替えのフラグを設定
			screen			= scrn;
		}

		// スクリーン切り替え処理のチェック
		private bool IsScreenChanged()
		{
			// 切り替え処理のチェック
			bool temp	= changeScreen;
			// Read-and-clear: true only on the first call after ChangeScreen.
			changeScreen = false;		// フラグをおろす

			return temp;
		}

		// キー入力処理
		private void OnPrivateKeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
		{
			// Disposing the form here ends Main's loop.
			if(e.KeyCode == Keys.Escape)
				Dispose();
		}

		// フレーム更新処理
		private void Run()
		{
			// タイマー管理
			timer.Timer();
			Text = "Cyber Library - FPS=" + timer.fps;

			// スクリーン描画
			switch(screen)
			{
				case MAIN_SCREEN:
					// メインスクリーン
					MainScreen();
					break;

				case MAIN2_SCREEN:
					// メイン２スクリーン
					Main2Screen();
					break;

				default:
					break;
			}
		}

		// MAIN スクリーン
		private void MainScreen()
		{
			// シーン切り替え処理
			IsScreenChanged();
	
			// 入力状態の取得
			input.GetInputState(Key.Space,		ref keySpace);

			// 入力に応じてシーン切り替え
			if(keySpace == (int)CyberLibrary.CyberInput.Input.Pressed)
			{
				// The new screen takes effect next frame; this frame still draws character 0.
				ChangeScreen(MAIN2_SCREEN);
			}

			// １フレーム分の描画
			cyber3D.BeginScene();							// ３D描画の開始
			cyber3D.SetCamera(new Vector3(0, 0, -1000f), new Vector3(0, 0, 0) );
			
			character[0].Draw(cyber3D.device);

			cyber3D.EndScene();	
		}

		// MAIN2 スクリーン
		private void Main2Screen()
		{
			// シーン切り替え処理
			IsScreenChanged();
	
			// 入力状態の取得
			input.GetInputState(Key.Space,		ref keySpace);

			// 入力に応じてシーン切り替え
			if(keySpace == (int)CyberLibrary.CyberInput.Input.Pressed)
			{
				ChangeScreen(MAIN_SCREEN);
			}

			// １フレーム分の描画
			cyber3D.BeginScene();							// ３D描画の開始
			// Camera sits at -500 instead of -1000, so the character looks closer.
			cyber3D.SetCamera(new Vector3(0, 0, -500f), new Vector3(0, 0, 0) );
			
			character[1].Draw(cyber3D.device);

			cyber3D.EndScene();	
		}
	}
}
