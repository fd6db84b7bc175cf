/*
 * Hosts a DirectX render loop inside a Windows Forms window. Main builds the form and calls
 * Initialize, which creates the 3D device, the input reader and two loaded models. It then calls
 * Run repeatedly alongside Application.DoEvents until the form is no longer created. Each Run
 * ticks the timer, shows frames per second in the title and dispatches to the active screen.
 * MainScreen turns and moves one character with the arrow keys, turns the second model to face it,
 * and draws both.
 */
using Microsoft.DirectX;
using Microsoft.DirectX.DirectInput;
using Microsoft.DirectX.Direct3D;

using System;
using System.Drawing;
using System.Resources;
using System.Windows.Forms;
using CyberLibrary;

namespace Cyber
{
  public class Cyber : System.Windows.Forms.Form
  {
    Cyber3D cyber3D = new Cyber3D();
    CyberTimer timer = new CyberTimer();
    CyberInput input = null;

    Character character = new Character();
    Character knight = new Character();

    int keyUp;
    int keyDown;
    int keyLeft;
    int keyRight;

    const int MAIN_SCREEN = 0;
    int screen;
    bool changeScreen = true;

    #region コンストラクタ
    public Cyber()
    {
      InitializeComponent();
      // Setting the flag here makes MainScreen run its one-time setup on the first frame.
      ChangeScreen(MAIN_SCREEN);
    }
		
    private void InitializeComponent()
    {
      ResourceManager   resources = new ResourceManager(typeof(Cyber));
      this.AutoScaleBaseSize = new System.Drawing.Size(5, 12);
      this.ClientSize        = new System.Drawing.Size(640, 480);
      this.Icon              = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
      this.Name              = "Cyber";
      this.StartPosition     = System.Windows.Forms.FormStartPosition.CenterScreen;
      this.Text              = "Cyber Library";
      this.KeyDown          += new System.Windows.Forms.KeyEventHandler(this.OnPrivateKeyDown);
    }

    bool Initialize()
    {
      if(!cyber3D.Create(this, false, true))
      {
        return false;
      }
      // Input is created only after the device succeeds, and MainScreen uses it without a null
      // check, so Initialize must succeed before Run.
      input = new CyberInput(this);

      character.LoadC3DFile(cyber3D.device, "Hero\\", "Hero.c3d");
      knight.LoadC3DFile(cyber3D.device, "Knight\\", "Knight.c3d");

      return true;
    }

    protected override void Dispose( bool Disposing )
    {
      base.Dispose( Disposing );

			cyber3D.Dispose();
			character.Dispose();
			knight.Dispose();
    }
    #endregion

    static void Main() 
    {
      using (Cyber app = new Cyber())
      {
        if(!app.Initialize())
        {
          MessageBox.Show("初期化できませんでした");
          return;
        }

        app.Show();

        // Created turns false once the form is disposed, for example by Escape, which ends the
        // loop.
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
      // Repaints also render a frame, so the window is redrawn when it is invalidated.
      Run();
    }

    void ChangeScreen(int scrn)
    {
      changeScreen= true;
      screen      = scrn;
    }

    bool IsScreenChanged()
    {
      // Read-and-clear: returns true only on the first call after ChangeScreen.
      bool ret    = changeScreen;
      changeScreen= false;
      return ret;
    }

    void OnPrivateKeyDown(object sender, KeyEventArgs e)
    {
	    // [Esc] Exit
	    if(e.KeyCode==Keys.Escape) 
	    {
		    Dispose();
      }
    }

    void Run()
    {
      timer.Timer();

      this.Text = "Cyber Library - FPS=" + timer.fps;

      switch(screen)
      {
        case MAIN_SCREEN:
          MainScreen();
        break;
      }
    }

    void MainScreen()
    {
      if(IsScreenChanged())
      {
        character.SetAnimation(0,60,1,true);
        character.transform = Matrix.Translation(new Vector3(300,0,0));
      }

      input.GetInputState(Key.UpArrow,ref keyUp);
      input.GetInputState(Key.DownArrow,ref keyDown);
      input.GetInputState(Key.RightArrow,ref keyRight);
      input.GetInputState(Key.LeftArrow,ref keyLeft);

      // Both Pressed and Double count as held, and Up wins over Down when both are held.
      if(keyUp==(int)CyberInput.Input.Pressed || keyUp==(int)CyberInput.Input.Double)
      {
        character.move.Z = -500;
      }
      else
      if(keyDown==(int)CyberInput.Input.Pressed || keyDown==(int)CyberInput.Input.Double)
      {
        character.move.Z = 500;
      }
      else
      {
        character.move.Z = 0;
      }

      if(keyLeft==(int)CyberInput.Input.Pressed || keyLeft==(int)CyberInput.Input.Double)
      {
        // The turn rate scales with frame time, so a frameTime of 0.02 turns 3 degrees in that
        // frame.
        character.rotate.Y -= 150 * timer.frameTime;
      }
      if(keyRight==(int)CyberInput.Input.Pressed || keyRight==(int)CyberInput.Input.Double)
      {
        character.rotate.Y += 150 * timer.frameTime;
      }

      float rad = Geometry.DegreeToRadian(character.rotate.Y);

      // Moves along the heading: at rotate.Y 90 degrees, sin is 1 and cos is 0, so with move.Z at
      // -500 and frameTime 0.02, X shifts by -10 and Z is unchanged.
      Vector3 pos = character.GetPos();
      pos.X += (float)(Math.Sin(rad) * 
        character.move.Z * timer.frameTime);
      pos.Z += (float)(Math.Cos(rad) * 
        character.move.Z * timer.frameTime);
      // Rotating before translating turns the model about its own origin and then places it at
      // pos.
      character.transform = Matrix.RotationY(rad) * 
                            Matrix.Translation(pos);

      Vector3 look = character.GetPos();
      Vector3 knightPos = knight.GetPos();
      // Yaw points the knight from its own position toward the character.
      rad = CyberExtension.GetDirRadian(knightPos, look);
      knight.transform = Matrix.RotationY(rad) * 
                         Matrix.Translation(knightPos);

      cyber3D.BeginScene();

      // The camera is fixed at z = -1000 and looks at the origin.
      cyber3D.SetCamera(new Vector3(0,0,-1000),new Vector3(0,0,0));

      character.Draw(cyber3D.device,timer.frameTime);
      knight.Draw(cyber3D.device,timer.frameTime);

      cyber3D.EndScene();
    }
  }
}
