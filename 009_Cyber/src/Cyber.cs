/*
 * Shows a Direct3D scene in a Windows Forms window, drawing one model loaded from the Girl folder.
 * Main builds the form and calls Initialize. It then calls Run and pumps messages for as long as
 * the form exists, and OnPaint also calls Run. Run updates the timer, puts the frame rate in the
 * title and hands drawing to the current screen's method. Pressing the mouse on the model sets
 * light 0 to red colours, and releasing the mouse sets it back to white and dark gray.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.IO;
using Microsoft.DirectX;
using Microsoft.DirectX.Direct3D;
using CyberLibrary;

namespace Cyber {
    /// <summary>
    /// フォームのサマリの説明です。
    /// </summary>
    public class Cyber : System.Windows.Forms.Form {
        private const int MAIN_SCREEN = 0;
        /// <summary>
        /// Picks which method Run calls; only MAIN_SCREEN has a case, so any other value draws
        /// nothing.
        /// </summary>
        private int screen;
        /// <summary>
        /// Starts true so the first read reports a change; IsScreenChanged reads it and clears it.
        /// </summary>
        private bool changeScreen = true;
        private CyberLibrary.Cyber3D cyber3D = new CyberLibrary.Cyber3D();
		private CyberTimer timer = new CyberTimer();
        private CyberLibrary.CyberInput input = null;
        private CyberLibrary.Character character = new CyberLibrary.Character();

        public Cyber() {
            //
            // Windows フォーム デザイナ サポートに必要です。
            //
            InitializeComponent();

            ChangeScreen(MAIN_SCREEN);
        }

        private void InitializeComponent() {
            System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(Cyber));
            this.AutoScaleBaseSize = new System.Drawing.Size(5, 12);
            this.ClientSize = new System.Drawing.Size(632, 446);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Name = "Cyber";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Cyber Library";
            this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.OnPrivateKeyDown);
            this.MouseDown += new System.Windows.Forms.MouseEventHandler(this.Cyber_MouseDown);
            this.MouseUp += new System.Windows.Forms.MouseEventHandler(this.Cyber_MouseUp);

        }
        #region 自分で記述するメソッド
        /// <summary>
        /// 要素の初期化
        /// </summary>
        private bool Initialize() {
            // The device must exist before loading, because LoadC3DFile is given cyber3D.device.
            if (!cyber3D.Create(this, false, false)) return false;
            input = new CyberInput(this);
            character.LoadC3DFile(cyber3D.device , "Girl\\" , "Girl.c3d" );		// リソースのロード
            return true;
        }

        protected override void Dispose(bool Disposing) {
            base.Dispose(Disposing);
            cyber3D.Dispose();
            character.Dispose();
        }

        /// <summary>
        /// アプリケーションのメイン エントリ ポイントです。
        /// </summary>
        [STAThread]
        static void Main() {
            using (Cyber frm = new Cyber()) {
                if (!frm.Initialize()) {
                    MessageBox.Show("初期化できませんでした");
                    return;
                }

                frm.Show();
                // Escape disposes the form, which makes Created false and ends this loop.
                while (frm.Created) {
                    frm.Run();
                    Application.DoEvents();
                }
                frm.Dispose();
            }
        }

        protected override void OnPaint(PaintEventArgs e) {
            Run();
        }

        /// <summary>
        /// 現在の画面遷移を指定します。
        /// </summary>
        private void ChangeScreen(int scrn) {
            changeScreen = true;
            screen = scrn;
        }
        /// <summary>
        /// 現在の画面が変更ができるか調べます。
        /// </summary>
        private bool IsScreenChanged() {
            // Reports a change only once, so later calls return false until ChangeScreen sets the
            // flag again.
            bool isScrnChanged = changeScreen;
            changeScreen = false;
            return isScrnChanged;
        }
        /// <summary>
        /// 指定されたキーが押されたことをゲームに知らせます。
        /// </summary>
        private void OnPrivateKeyDown(object sender, System.Windows.Forms.KeyEventArgs e) {
            if (e.KeyCode == Keys.Escape)
                Dispose();
        }

        /// <summary>
        /// アプリケーションのメイン処理
        /// </summary>
        private void Run() {
			timer.Timer();
			this.Text = "Cyber Library - FPS=" + timer.fps;

            switch (screen) {
                case MAIN_SCREEN:			// メイン画面
                    MainScreen();
                    break;
            }
        }

        /// <summary>
        /// メイン画面
        /// </summary>
        private void MainScreen() {
            // The result is ignored; the call only clears the change flag.
            IsScreenChanged();

            cyber3D.BeginScene();			// 描画開始
            // The camera sits 1000 units back on the negative z axis and looks at the origin.
            cyber3D.SetCamera(new Microsoft.DirectX.Vector3(0, 0, -1000), new Microsoft.DirectX.Vector3(0, 0, 0));

            character.Draw(cyber3D.device);

            cyber3D.EndScene();				// 描画終了
        }
        #endregion

        private void Cyber_MouseDown(object sender, System.Windows.Forms.MouseEventArgs e) {
            // The pick ray is cast from the pointer's position in client coordinates; the light
            // changes only when it hits the model.
            if (character.PickRayFromPos(cyber3D.device , e.X , e.Y)) {				// マウスポインタのある位置のポリゴンにレイを当てる
                cyber3D.SetLight0(Microsoft.DirectX.Direct3D.LightType.Directional, Color.Gray, Color.Gray, Color.Red, Color.Red, new Microsoft.DirectX.Vector3(0, -1, 1));
            }
        }

        private void Cyber_MouseUp(object sender, System.Windows.Forms.MouseEventArgs e) {
            cyber3D.SetLight0(Microsoft.DirectX.Direct3D.LightType.Directional, Color.Gray, Color.Gray, Color.White, Color.FromArgb(64,64,64), new Microsoft.DirectX.Vector3(0, -1, 1));
        }
    }
}
