/*
 * Runs a Direct3D window with its own frame loop. Main builds the form, calls Initialize to create
 * the device, input, sprite, background texture and character model, then alternates Run with
 * message pumping until the form is gone. Run updates the timer, shows the frame rate in the title
 * bar and draws the current screen. Escape disposes the form, which ends the loop.
 */
using System.Drawing;
using System.Windows.Forms;
using Microsoft.DirectX;
using Microsoft.DirectX.Direct3D;
using CyberLibrary;

namespace Cyber {
	/// <summary>
	/// Cyber の概要の説明をします。
	/// </summary>
	public class Cyber : Form {			//Form を継承
		private const int MAIN_SCREEN = 0;		//メイン画面の番号

		private int screen;						//現在の画面
		/// <summary>
		/// Starts true, so the first frame of the main screen sees a change.
		/// </summary>
		private bool changeScreen = true;		//画面変化フラグ
		private Cyber3D cyber3D = new Cyber3D();			//3D汎用クラス
		private CyberTimer timer = new CyberTimer();		//タイマークラス
		private CyberInput input = null;					//入力管理クラス
		private Sprite sprite = null;			//スプライトオブジェクト
		private Texture texture = null;			//テクスチャオブジェクト
		private Character character = new Character();

		/// <summary>
		/// コンストラクタ
		/// </summary>
		public Cyber() {
			InitializeComponent();			//コンポーネントの初期化

			//画面の初期化
			ChangeScreen( MAIN_SCREEN );	//メイン画面へ

		}

		/// <summary>
		/// コンポーネントの初期化
		/// </summary>
		private void InitializeComponent() {
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(Cyber));
			// 
			// Cyber
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 12);
			this.ClientSize = new System.Drawing.Size(640, 480);
			this.Icon = ((Icon)(resources.GetObject("$this.Icon")));
			this.Name = "Cyber";
			this.StartPosition = FormStartPosition.CenterScreen;
			this.Text = "Cyber Library";
			this.KeyDown += new KeyEventHandler( this.OnPrivateKeyDown );
		}

		/// <summary>
		/// 初期化
		/// </summary>
		private bool Initialize() {
			//3Dデバイスの作成
			if ( cyber3D.Create( this, false, false ) == false ) {
				// Main then shows a message and returns before the window is ever shown.
				return false;
			}

			//入力処理の初期化
			input = new CyberInput( this );

			//2D用初期化
			sprite = new Sprite( cyber3D.device );
			// Loaded at 640x480 to match the client size, so the background fills the window when
			// drawn at the origin.
			texture = TextureLoader.FromFile( cyber3D.device, "Image\\Sky.jpg", 640, 480, 0, 0, Format.A8B8G8R8, Pool.Managed, Filter.None, Filter.None, unchecked( (int)0xFF000000 ) );

			//テスト
			character.LoadC3DFile( cyber3D.device, "Girl\\", "Girl.c3d" );

			return true;
		}

		/// <summary>
		/// 後始末
		/// </summary>
		protected override void Dispose(bool Disposing) {
			base.Dispose( Disposing );
			cyber3D.Dispose();
			// Null checks cover an Initialize that failed before these were created.
			if ( sprite != null ) sprite.Dispose();
			if ( texture != null ) texture.Dispose();
			character.Dispose();
		}

		/// <summary>
		/// すべての開始点
		/// </summary>
		static void Main() {
			using ( Cyber cyber = new Cyber() ) {
				//初期化
				if ( cyber.Initialize() == false ) {
					MessageBox.Show( "初期化できませんでした" );
					return;
				}

				//ウィンドウ表示
				cyber.Show();

				//メッセージループ
				while ( cyber.Created ) {
					// DoEvents lets KeyDown and close messages run between frames; once the form
					// is disposed, Created turns false and the loop stops.
					cyber.Run();
					Application.DoEvents();
				}
				cyber.Dispose();
			}
		}

		/// <summary>
		/// ぺイント
		/// </summary>
		protected override void OnPaint(PaintEventArgs e) {
			Run();
		}

		/// <summary>
		/// 画面の切り替え
		/// </summary>
		/// <param name="scrn"></param>
		private void ChangeScreen( int scrn ) {
			changeScreen = true;
			screen = scrn;
		}

		/// <summary>
		/// 切り替えの必要があるか調べる
		/// </summary>
		private bool IsScreenChanged() {
			// Reads the flag and clears it, so each change is reported once.
			bool retValue = changeScreen;
			changeScreen = false;
			return retValue;
		}

		/// <summary>
		/// KeyDown に対応
		/// </summary>
		private void OnPrivateKeyDown( object sender, KeyEventArgs e ) {
			switch ( e.KeyCode ) {
			case	Keys.Escape :		//ESCキー
				// Disposing destroys the window, which is what stops Main's loop.
				Dispose();				//終了
				break;
			}
		}

		/// <summary>
		/// すべてを実行
		/// </summary>
		private void Run() {
			//時間チェック
			timer.Timer();
			this.Text = "Cyber Library - FPS=" + timer.fps;

			//画面別メイン
			switch ( screen ) {
			case	MAIN_SCREEN :
				MainScreen();
				break;
			}
		}

		/// <summary>
		/// メイン画面
		/// </summary>
		private void MainScreen() {
			IsScreenChanged();

			//描画開始
			cyber3D.BeginScene();

			// Camera sits 1000 units back on the negative Z axis, looking at the origin.
			cyber3D.SetCamera( new Vector3( 0.0F, 0.0F, -1000.0F ), new Vector3( 0, 0, 0 ) );

			//2D
			sprite.Begin( SpriteFlags.None );
			sprite.Draw2D( texture, new Point( 0, 0 ), 0.0F, new Point( 0, 0 ), Color.White );
			sprite.End();

			//クリア
			cyber3D.device.Clear( ClearFlags.ZBuffer, 0, 1.0F, 0 );

			// The depth buffer was cleared after the background sprite, so the character is drawn
			// in front of it.
			character.Draw( cyber3D.device );


			//描画終了
			cyber3D.EndScene();
		}

	}

}
