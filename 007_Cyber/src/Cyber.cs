/*
 * Runs a DirectX demo window in which the arrow keys drive a hero model while a knight model turns
 * toward the hero and walks forward every frame. Main builds the form and calls Initialize to
 * create the device, input and both models. It then calls Run in a loop with DoEvents until the
 * form is gone, and OnPaint also calls Run. Run advances the timer, shows the FPS in the title bar
 * and dispatches on the screen field to MainScreen, which reads the keys, rebuilds both transforms
 * and draws. ChangeScreen and IsScreenChanged share a flag so that one-time setup happens on the
 * first frame after a screen switch.
 */
namespace Cyber
{
    using Microsoft.DirectX;
    using Microsoft.DirectX.Direct3D;
    using Microsoft.DirectX.DirectInput;
    using System;
    using System.Drawing;
    using System.Resources;
    using System.Windows.Forms;
    using CyberLibrary;

    public class Cyber : Form
    {
        private const int MAIN_SCREEN = 0;
        private int screen;
        private bool changeScreen = true;

        private Cyber3D cyber3D = new Cyber3D();
        private CyberTimer timer = new CyberTimer();
        private CyberInput input = null;

        private Character character = new Character();
        private Character knight = new Character();

        /// <summary>
        /// Key states filled each frame by GetInputState and compared against CyberInput.Input
        /// values.
        /// </summary>
        private int keyUp;
        private int keyDown;
        private int keyLeft;
        private int keyRight;

        public Cyber()
        {
            InitializeComponent();
            ChangeScreen(MAIN_SCREEN);
        }
        private void InitializeComponent()
        {
            ResourceManager resources = new System.Resources.ResourceManager(typeof(Cyber));
            this.AutoScaleBaseSize = new System.Drawing.Size(5, 12);
            this.ClientSize = new System.Drawing.Size(640, 480);
            this.Icon = (Icon)resources.GetObject("$this.Icon");
            this.Name = "Cyber";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Cyber Library";
            this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.OnPrivateKeyDown);
        }

        private bool Initialize()
        {
            // If creation fails, Main shows a message box and returns before the window is ever
            // shown.
            if (!cyber3D.Create(this, false, true))
            {
                return false;
            }

            input = new CyberInput(this);

            character.LoadC3DFile(cyber3D.device, "Hero\\", "Hero.c3d");
            knight.LoadC3DFile(cyber3D.device, "Knight\\", "Knight.c3d");
            return true;
        }

        /// <summary>
        /// Disposes the form base first, then the 3D wrapper and both models.
        /// </summary>
        protected override void Dispose(bool Disposing)
        {
            base.Dispose(Disposing);
            cyber3D.Dispose();

            character.Dispose();
            knight.Dispose();
        }        

        static void Main()
        {
            using (Cyber cyber = new Cyber())
            {
                if (!cyber.Initialize())
                {
                    MessageBox.Show("初期化できませんでした");
                    return;
                }

                cyber.Show();
                // Created turns false once the form is disposed, for example by pressing Escape,
                // which ends the loop.
                while (cyber.Created)
                {
                    cyber.Run();
                    Application.DoEvents();
                }
                cyber.Dispose();
            }
        }
        protected override void OnPaint(PaintEventArgs e)
        {
            this.Run();
        }
        private void ChangeScreen(int scrn)
        {
            changeScreen = true;
            screen = scrn;
        }

        private bool IsScreenChanged()
        {
            // Read-and-clear: returns true only once after each ChangeScreen call.
            bool result = changeScreen;
            changeScreen = false;
            return result;
        }

        private void OnPrivateKeyDown(Object sender, System.Windows.Forms.KeyEventArgs e)
        {
            if (e.KeyCode == System.Windows.Forms.Keys.Escape)
            {
                this.Dispose();
            }
        }
        private void Run()
        {
            timer.Timer();

            this.Text = "Cyber Library - FPS=" + timer.fps;

            switch (screen)
            {
                case MAIN_SCREEN:
                    this.MainScreen();
                    break;
            }
        }

        private void MainScreen()
        {
            if (IsScreenChanged())
            {
                // Runs only on the first frame of this screen, so the hero's looping animation is
                // not restarted every frame.
                character.SetAnimation(0f, 60f, 1f, true);
            }

            input.GetInputState(Key.UpArrow, ref keyUp);
            input.GetInputState(Key.DownArrow, ref keyDown);
            input.GetInputState(Key.RightArrow, ref keyRight);
            input.GetInputState(Key.LeftArrow, ref keyLeft);

            // Up gives a negative Z speed and Down a positive one; Up wins if both are held, and
            // the hero stops if neither is held.
            if (keyUp == (int)CyberInput.Input.Pressed || keyUp == (int)CyberInput.Input.Double)
            {
                character.move.Z = -500f;
            }
            else if (keyDown == (int)CyberInput.Input.Pressed || keyDown == (int)CyberInput.Input.Double)
            {
                character.move.Z = 500f;
            }
            else
            {
                character.move.Z = 0f;
            }

            if (keyLeft == (int)CyberInput.Input.Pressed || keyLeft == (int)CyberInput.Input.Double)
            {
                // Scaled by frameTime so the turn depends on elapsed time rather than on frame
                // rate.
                character.rotate.Y -= 150f * timer.frameTime;
            }
            if (keyRight == (int)CyberInput.Input.Pressed || keyRight == (int)CyberInput.Input.Double)
            {
                character.rotate.Y += 150f * timer.frameTime;
            }

            float kakudo = Geometry.DegreeToRadian(character.rotate.Y);
            Vector3 pos = character.GetPos();
            // Moves along the current heading: at rotate.Y = 90 degrees, sin is 1 and cos is 0, so
            // all of move.Z goes into X.
            pos.X += (float)(Math.Sin(kakudo) * character.move.Z * timer.frameTime);
            pos.Z += (float)(Math.Cos(kakudo) * character.move.Z * timer.frameTime);

            // Replaces the whole transform each frame with the heading rotation followed by the
            // new position.
            character.transform = Matrix.RotationY(kakudo) * Matrix.Translation(pos);
            Vector3 charaPos = character.GetPos();
            Vector3 knightPos = knight.GetPos();

            float direction = knightPos.GetDirDegree(charaPos);

            // Shifts heading minus target direction into a positive range before the modulo:
            // heading 10 and direction 350 give (10 - 350 + 360) = 20, which is below 180, so the
            // heading decreases.
            if ((int)(knight.rotate.Y - direction + 360f) % 360 < 180)
            {
                knight.rotate.Y -= 50f * timer.frameTime;
            }
            else
            {
                knight.rotate.Y += 50f * timer.frameTime;
            }

            // Keeps the heading in [0, 360) so the next frame's comparison starts from a
            // normalized angle.
            if (knight.rotate.Y < 0f)
            {
                knight.rotate.Y += 360f;
            }
            else if (knight.rotate.Y >= 360f)
            {
                knight.rotate.Y -= 360f;
            }
            // A forward step of 200 * frameTime along local -Z, rotated by the heading and then
            // added to the knight's current position.
            knight.transform = Matrix.Translation(0f, 0f, -200f * timer.frameTime)
                                * Matrix.RotationY(Geometry.DegreeToRadian(knight.rotate.Y))
                                * Matrix.Translation(knightPos);

            cyber3D.BeginScene();
            // Fixed camera at z = -1000 looking at the origin.
            cyber3D.SetCamera(new Vector3(0f, 0f, -1000f), new Vector3(0f, 0f, 0f));
            character.Draw(cyber3D.device, timer.frameTime);
            knight.Draw(cyber3D.device, timer.frameTime);
            cyber3D.EndScene();
        }
    }
}
