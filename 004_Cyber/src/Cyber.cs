/*
 * A Windows Forms window that creates a 3D device, input and a loaded mesh, then runs a manual
 * game loop from Main. Each pass updates the frame timer, shows the FPS in the title bar, and
 * switches on the current screen to draw the model from a fixed camera. ChangeScreen and
 * IsScreenChanged share a one-shot flag, so a screen can detect its first frame after a switch.
 * Escape disposes the form, which ends the loop.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using CyberLibrary;

namespace Cyber
{
	public class Cyber : System.Windows.Forms.Form
	{

		private const int MAIN_SCREEN = 0;

		private int screen;
		private bool changeScreen = true;

		Cyber3D cyber3D = new Cyber3D();
		CyberTimer timer = new CyberTimer();
		CyberInput input = null;

		Model model = new Model();

		public Cyber()
		{
			InitializeComponent();

			//画面をMAIN_SCREENに設定
			ChangeScreen(MAIN_SCREEN);
		}

		private void InitializeComponent()
		{
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(Cyber));
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 12);
			this.ClientSize = new System.Drawing.Size(640, 480);
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.Name = "Cyber";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "Cyber Library";
			this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.OnPrivateKeyDown);

		}

		//デバイスの初期化
		private bool Initialize()
		{
			// お約束のデバイス作成
			if (cyber3D.Create(this, false, false) == false){
				return false;
			}
			//入力の作成
			input = new CyberInput(this);
			//メッシュの読み込み
			model.LoadMesh(cyber3D.device, "Model\\", "Tonia.x");

			return true;
		}

		//リソースの開放
		protected override void Dispose(Boolean Disposing)
		{
			base.Dispose(Disposing);
			//3Dデバイスの破棄
			cyber3D.Dispose();
			//モデルデータの破棄
			model.Dispose();
		}

		static void Main()
		{
			using(Cyber frm = new Cyber()){
				//3Dデバイスやバッファを初期化
				if(frm.Initialize()==false){
					MessageBox.Show("初期化できませんでした");
					return;
				}
				//実際に画面を表示する
				frm.Show();

				// The loop runs until the form is destroyed. DoEvents lets window messages,
				// including key presses, be handled between frames.
				while (frm.Created){
					//Runメソッドを毎フレーム実行
					frm.Run();
					Application.DoEvents();
				}
				frm.Dispose();
			}
		}

		//強制的に描画メッセージを処理(ビジュアル的)
		protected override void OnPaint(PaintEventArgs e)
		{
			//ゲームループ
			Run();
		}

		//スクリーンの切り替え開始
		private void ChangeScreen(int scrn)
		{
			changeScreen = true;
			screen = scrn;
		}
		//スクリーンの切り替え
		private bool IsScreenChanged()
		{
			// Returns true only on the first call after ChangeScreen, because the flag is cleared
			// here.
			bool ret = changeScreen;
			changeScreen = false;
			return ret;
		}

		private void OnPrivateKeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
		{
			if(e.KeyCode == Keys.Escape){
				this.Dispose();
			}
		}

		//ゲームループ
		private void Run()
		{
			timer.Timer();
			this.Text = "Cyber Library - FPS=" + timer.fps;
			switch(screen){
				case MAIN_SCREEN:
					MainScreen();
					break;
			}
		}

		//スクリーン表示
		private void MainScreen()
		{
			IsScreenChanged();
			cyber3D.BeginScene();
			cyber3D.SetCamera(new Microsoft.DirectX.Vector3(0, 0, -1000),
					new Microsoft.DirectX.Vector3(0, 0, 0));
			model.Draw(cyber3D.device);
			cyber3D.EndScene();
		}
	}
}
