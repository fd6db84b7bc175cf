/*
 * Runs a 640x480 window as a render loop. Main calls Initialize to create the 3D device, keyboard
 * input and a character model, then calls Run and Application.DoEvents repeatedly while the form
 * exists. Run updates the timer, puts the FPS in the title bar and dispatches on the current
 * screen. MainScreen polls Space and Return to change the character's animation, then draws it
 * from a fixed camera.
 */
using System.Drawing;
using System.Windows.Forms;
using CyberLibrary;

namespace Cyber
{
	public class Cyber : System.Windows.Forms.Form
	{
		private const int	MAIN_SCREEN = 0;

		private int			screen;
		/// <summary>
		/// Starts true, so the first MainScreen frame sets the initial animation.
		/// </summary>
		private bool		changeScreen=true;

		private int			keySpace;
		private int			keyReturn;

		private Cyber3D		cyber3D=new Cyber3D();
		private CyberTimer	timer=new CyberTimer();
		private CyberInput	input=null;

		private Character	character=new Character();

		public Cyber()
		{
			InitializeComponent();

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

		private bool Initialize()
		{
			if(!cyber3D.Create(this,false,false)) return false;

			input=new CyberInput(this);

			character.LoadC3DFile(cyber3D.device,"Hero\\","Hero.c3d");

			return true;
		}

		protected override void Dispose(bool Disposing)
		{
			base.Dispose(Disposing);

			cyber3D.Dispose();
			character.Dispose();
		}

		static void Main()
		{
			using(Cyber app=new Cyber())
			{
				if(!app.Initialize())
				{
					MessageBox.Show("初期化できませんでした");
					return;
				}

				app.Show();

				// Created becomes false once the form is disposed, for example by Escape, which
				// ends the loop.
				while(app.Created)
				{
					app.Run();
					Application.DoEvents();
				}

				app.Dispose();
			}
		}

		protected override void OnPaint(PaintEventArgs e)
		{
			// Repaint requests also draw a frame, besides the loop in Main.
			Run();
		}

		private void ChangeScreen(int scrn)
		{
			changeScreen=true;
			screen=scrn;
		}

		private bool IsScreenChanged()
		{
			// Reads the flag and then clears it, so each screen change is reported to one frame
			// only.
			bool tmp=changeScreen;
			changeScreen=false;
			return tmp;
		}

		private void OnPrivateKeyDown(object sender, KeyEventArgs e)
		{
			if(e.KeyCode==System.Windows.Forms.Keys.Escape)
			{
				this.Dispose();
			}
		}

		private void Run()
		{
			timer.Timer();
			Text="Cyber Library - FPS="+timer.fps;

			switch(screen)
			{
				case MAIN_SCREEN:
					MainScreen();
					break;
			}
		}

		private void MainScreen()
		{
			if(IsScreenChanged())
			{
				character.SetAnimation(0,0,1,false);
			}

			input.GetInputState(Microsoft.DirectX.DirectInput.Key.Space,ref keySpace);
			input.GetInputState(Microsoft.DirectX.DirectInput.Key.Return,ref keyReturn);

			// Space sets the 0 to 60 range and Return sets 60 to 100.
			if(keySpace==(int)CyberInput.Input.Pressed)
			{
				character.SetAnimation(0,60,1,false);
			}

			if(keyReturn==(int)CyberInput.Input.Pressed)
			{
				character.SetAnimation(60,100,1,false);
			}

			cyber3D.BeginScene();
			cyber3D.SetCamera(new Microsoft.DirectX.Vector3(0,0,-500),new Microsoft.DirectX.Vector3(0,0,0));

			character.Draw(cyber3D.device);

			cyber3D.EndScene();
		}
	}
}
