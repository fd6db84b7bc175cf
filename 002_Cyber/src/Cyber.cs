/*
 * Runs a full-screen window that draws an animated 3D character with DirectX every frame. Main
 * builds the form, calls Initialize to create the device and input and load the model, then loops
 * on Run and message pumping until the window is gone. Run ticks the timer and dispatches on the
 * current screen, and a one-shot flag set by ChangeScreen lets a screen do setup on its first
 * frame.
 */
using System.Drawing;
using System.Windows.Forms;

using CyberLibrary;

using Microsoft.DirectX;
using Microsoft.DirectX.Direct3D;

namespace Cyber
{
	public class Cyber : System.Windows.Forms.Form
	{
		/////////////////////////////////////////////////////////
		//スクリーンの管理

		//スクリーンモード
		private const int MAIN_SCREEN = 0;
		/// <summary>
		/// Set only through ChangeScreen, so the first-frame flag is raised together with it.
		/// </summary>
		private int screen;

		//画面が切り替わった直後かどうか
		private bool changeScreen = true;

		/////////////////////////////////////////////////////////
		//クラスのインスタンス
		Cyber3D cyber3D = new Cyber3D();
		CyberTimer timer = new CyberTimer();
		CyberInput input = null;

		Character character = new Character();

		/////////////////////////////////////////////////////////
		//メソッド

		/// <summary>
		///ウィンドウの初期設定
		/// </summary>
		public Cyber()
		{
			InitializeComponent();

			//スクリーンを設定
			ChangeScreen(MAIN_SCREEN);
		}
		
		/// <summary>
		/// フォーム デザイナで必要なメソッドです。
		/// </summary>
		private void InitializeComponent()
		{
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(Cyber));
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 12);
			this.ClientSize = new System.Drawing.Size(640, 480);
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.Name = "Cyber";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "Cyber Library";
			this.KeyDown += new KeyEventHandler(OnPrivateKeyDown);


			//フルスクリーン設定
			this.FormBorderStyle = FormBorderStyle.None;
			this.WindowState = FormWindowState.Maximized;
		}

		//Directxの初期化
		private bool Initialize()
		{
			//フルスクリーン
			if (cyber3D.Create(this, false, false) == false)
			{
				// Main shows a message and quits when this returns false.
				return false;
			}

			//入力
			input = new CyberInput(this);

			//ファイルの読み込み
			character.LoadC3DFile(cyber3D.device, @"Girl\", @"Girl.c3d");

			return true;
		}

		/// <summary>
		/// 使用されているリソースに後処理を実行します。
		/// </summary>
		protected override void Dispose( bool Disposing )
		{
			base.Dispose(Disposing);

			//終了
			cyber3D.Dispose();
			character.Dispose();
		}
		
		/// <summary>
		/// メインのエントリ ポイント
		/// </summary>
		static void Main()
		{
			using (Cyber cyber = new Cyber())
			{
				//初期化
				if (!cyber.Initialize())
				{
					MessageBox.Show("初期化できませんでした");
					return;
				}

				//ウィンドウを見せる
				cyber.Show();

				//ウィンドウが生きているか
				while (cyber.Created)
				{
					cyber.Run();
					// Lets key presses and closing be processed; a closed form clears Created and
					// ends the loop.
					Application.DoEvents();
				}
			}
		}

		//描画
		protected override void OnPaint(PaintEventArgs e)
		{
			// Also draws on paint requests, outside the Main loop.
			Run();
		}

		//画面切替
		private void ChangeScreen(int scrn)
		{
			changeScreen = true;
			screen = scrn;
		}

		//切替をチェック
		private bool IsScreenChanged()
		{
			//最初に呼ばれる
			bool temp = changeScreen;
			// Reading clears the flag, so only the first call after ChangeScreen returns true.
			changeScreen = false;
			return temp;
		}

		//キーイベント
		private void OnPrivateKeyDown(object sender, KeyEventArgs e)
		{
			//ESCキーでウィンドウを閉じる
			if (e.KeyCode == Keys.Escape)
			{
				// Closing destroys the window, which stops the loop in Main.
				this.Close();
			}
		}

		/// <summary>
		/// 実行
		///	毎フレーム呼ばれる
		/// </summary>
		private void Run()
		{
			//タイマーをセット
			timer.Timer();

			switch (screen)
			{
				case MAIN_SCREEN:
					MainScreen();
				break;

			}
		}

		/// <summary>
		/// メインスクリーンを描画
		/// </summary>
		private void MainScreen()
		{
			//初期化
			if (IsScreenChanged())
			{
				// Runs only on entering the screen, so the animation is not restarted every frame.
				character.SetAnimation(0f, 60f, 1f, true);
			}

			cyber3D.BeginScene();

			//カメラ
			cyber3D.SetCamera(new Vector3(0f, 0f, -1000f), new Vector3(0f, 0f, 0f));

			//キャラクタ
			character.Draw(cyber3D.device);

			cyber3D.EndScene();
		}
	}
}
