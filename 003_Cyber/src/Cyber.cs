/*
 * Runs a windowed game loop on a 640x480 form. Main creates the form, builds the 3D, input and
 * audio objects, then alternates Run with message pumping until the window is destroyed. Run
 * updates the timer, shows the FPS in the title bar and dispatches on the screen mode.
 * ChangeScreen sets a flag that IsScreenChanged consumes once, so per-screen setup such as
 * starting the looping MIDI runs only on the first frame after a mode change.
 */
using System.Drawing;
using System.Windows.Forms;
using CyberLibrary;
using Microsoft.DirectX;

namespace Cyber
{
/// <summary>
/// サンプルCyber Library用クラスです
/// </summary>
public class Cyber : System.Windows.Forms.Form
{
	// 画面モード
	const int MAIN_SCREEN = 0;
	/// <summary>
	/// Defaults to 0, which equals MAIN_SCREEN.
	/// </summary>
	int			screen;
	bool		changeScreen = true;

	Cyber3D		cyber3D	= new Cyber3D();
	CyberTimer	timer	= new CyberTimer();
	CyberInput	input	= null;
	CyberAudio	audio   = null;

	/// <summary>
	/// コンストラクタ
	/// </summary>
	public Cyber()
	{
		InitializeComponent();

		// ゲーム画面再生成に必要な処理
		ChangeScreen(MAIN_SCREEN);
	}

	/// <summary>
	/// VisualStudioで変更しやすくするためのメソッド
	/// （このメソッドの内部はVisualStudioで編集してください）
	/// </summary>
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

	/// <summary>
	/// 初期化用メソッド
	/// </summary>
	bool Initialize()
	{
		// Cyber3Dクラスの初期化
		if(!cyber3D.Create(this, false, false))
			return false;
			
		// インプット関連の作成
		input = new CyberInput(this);

		// BGM,MIDI再生クラスの作成
		audio = new CyberAudio(this);

		return true;
	}

	/// <summary>
	/// 領域開放用のメソッド
	/// </summary>
	protected override void Dispose(bool Disposing)
	{
		base.Dispose(Disposing);

		// クラスの領域解放
		cyber3D.Dispose();
		// audio stays null if Initialize failed at cyber3D.Create or never ran.
		if(audio != null)
			audio.Dispose();
	}

	/// <summary>
	/// メインメソッド
	/// </summary>
    static void Main() 
	{
		using(Cyber app = new Cyber())
		{
			// Cyber Libraryの初期化ができない場合は以下の処理で終了
			if(!app.Initialize())
			{
				MessageBox.Show("初期化できませんでした");
				return;
			}

			app.Show();
			
			// Created becomes false once the form is disposed, for example by Escape.
			while(app.Created)
			{
				// ゲームのメインループ
				app.Run();

				// ウィンドウメッセージ処理
				Application.DoEvents();
			}

			app.Dispose();
		}
	}

	protected override void OnPaint(PaintEventArgs e)
	{
		// Repaints also advance a frame, so they count toward the timer's FPS.
		Run();
	}

	/// <summary>
	/// 画面モードを変更する
	/// </summary>
	void ChangeScreen(int scrn)
	{
		changeScreen = true;
		screen = scrn;
	}

	/// <summary>
	/// 画面モードが変更されたかを調べる
	/// </summary>
	bool IsScreenChanged()
	{
		// Only the first call after ChangeScreen returns true, because the flag is cleared here.
		bool temp = changeScreen;
		changeScreen = false;

		return temp;
	}

	/// <summary>
	/// ESCキーがおされたらゲーム終了
	/// </summary>
	private void OnPrivateKeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
	{
		// ESCキーならアプリ終了
		if(e.KeyCode == Keys.Escape)
			Dispose();
	}

	/// <summary>
	/// ゲームのメインループ
	/// </summary>
	void Run()
	{
		// FPS計算
		timer.Timer();
		Text = "Cyber Library - FPS=" + timer.fps;

		switch(screen)
		{
			case MAIN_SCREEN:	MainScreen();	break;
		}
	}

	// --------------------
	// 以下各画面のメソッド
	//

	/// <summary>
	/// メインスクリーンのメソッド
	/// </summary>
	void MainScreen()
	{
		// 画面が変更されたら行う処理
		if(IsScreenChanged())
		{
			// MIDIを再生する(ループ再生)
			audio.LoadPlayAudio("Audio\\Battle.mid", true);
		}

		// 3D描画処理
		cyber3D.BeginScene();

		// The camera sits 1000 units back on the z axis and looks at the origin.
		cyber3D.SetCamera(new Vector3(0, 0, -1000), new Vector3(0, 0, 0));

		cyber3D.EndScene();
	}
}
}
