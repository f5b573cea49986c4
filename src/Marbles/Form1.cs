using System;
using System.Windows.Forms;
using System.Drawing;
using Marbles.Properties;

namespace Marbles {
  /// <summary>
  /// Class that represents a main game window
  /// </summary>
  public class Form1 : System.Windows.Forms.Form {
    private System.ComponentModel.IContainer components;
    private System.Drawing.Bitmap m_tlo = new System.Drawing.Bitmap(Resources.Nowe_tlo);
    private MyPanel myPanel1;
    private System.Windows.Forms.Timer timer1;
    private NextMarbles nextMarbles1;
    private GameButton gameButton1;
    private GameButton gameButton2;
    private PanelSound panelSound1;
    private GameButton gameButton3;
    private GameButton gameButton4;
    private System.Windows.Forms.ToolTip toolTip1;
    private GameButton gameButton5;
    private GameButton gameButton6;
    // tu tworzy sie okno programu
    public Form1() {

      InitializeComponent();
      // ustawiania wlasne 
      SetStyle(ControlStyles.UserPaint | ControlStyles.AllPaintingInWmPaint, true);
      UpdateStyles();
      // Wired before the first NextMarbles call so that call can hand the upcoming marbles to the
      // preview control.
      myPanel1.stage.DrawMarbles = new Stage.DrawMarblesDelegate(nextMarbles1.Ustaw);
      myPanel1.stage.NextMarbles();
      myPanel1.stage.DrawSound = new Stage.DrawSoundDelegate(panelSound1.Set_Up);
      // The score display is repainted on every RefreshPoints event.
      myPanel1.stage.RefreshPoints += new System.EventHandler(stage_RefreshPoints);
      // ustawiania dla tego okna
      BackColor = Color.FromArgb(11, 65, 103);
      TransparencyKey = BackColor;
      // The window is locked to the background bitmap's size, replacing the designer's 770x600.
      ClientSize = new Size(m_tlo.Width, m_tlo.Height);
      MinimumSize = ClientSize;
      MaximumSize = ClientSize;
      // With no border there is no caption to drag; WndProc makes the client area draggable
      // instead.
      FormBorderStyle = FormBorderStyle.None;
      // digity dorobilem 
      Digits.Load();
      // Reading Handle here creates the window handle, which SetCooperativeLevel needs. Any
      // failure, such as having no sound device, is swallowed.
      try {
        myPanel1.stage.dSound = new Microsoft.DirectX.DirectSound.Device();
        myPanel1.stage.dSound.SetCooperativeLevel(Handle, Microsoft.DirectX.DirectSound.CooperativeLevel.Priority);
        myPanel1.stage.bufD = new Microsoft.DirectX.DirectSound.BufferDescription();
        myPanel1.stage.bufD.Control3D = false;
        myPanel1.stage.bufD.ControlEffects = false;
      } catch {
        // A null device marks sound as unavailable, and the game still starts.
        myPanel1.stage.dSound = null;
      }

    }
    /// <summary>
    /// Event handler that handles RefreshPoints event from a MyPanel class
    /// </summary>
    /// <param name="sender">object that publishes the event</param>
    /// <param name="e">arguments passed to events handlers</param>
    private void stage_RefreshPoints(object sender, EventArgs e) {
      // BeginInvoke queues the repaint on the UI thread whatever thread raises RefreshPoints, and
      // the raiser does not wait for it.
      BeginInvoke(
        (EventHandler)delegate(object s, EventArgs ex) {
          // Invalidating gameButton5 raises its Paint event, which redraws the score through
          // PointsDraw.
          gameButton5.Invalidate();
        });
    }

 #region nego

    protected override CreateParams CreateParams {
      get {
        CreateParams cp = base.CreateParams;
        // XOR flips the maximize-box bit, so the result depends on whether the base style already
        // has it set.
        cp.Style ^= 0x10000; // Toggle maximize box
        // The minimize box and system menu keep minimize, restore and the window menu available
        // for the borderless window.
        cp.Style |= 0x00020000; // Enable minimize box
        cp.Style |= 0x00080000; // Enable system menu
        return cp;
      }
    }
    protected override void WndProc(ref Message m) {
      if (m.Msg == 0x84) {
        // Trap WM_NCHITTEST
        base.WndProc(ref m);
        // Hits on the form's own surface are reported as the caption, so dragging anywhere there
        // moves the window. Child controls do their own hit testing and still get their clicks.
        if ((int)m.Result == 0x1) {
          // Trap HTCLIENT
          m.Result = (IntPtr)0x2;
          // And turn it into an HTCAPTION
        }
      } else {
        base.WndProc(ref m);
      }
    }
 #endregion

    /// <summary>
    /// Draws m_points left to right, one image per digit, with x advancing by each image's width.
    /// With 20px-wide digits, "305" draws at x = 0, 20 and 40.
    /// </summary>
    private void PointsDraw(Graphics g) {

      Bitmap obraz = null;
      int przesuniecie = 0;
      string punkty = myPanel1.stage.m_points.ToString();
      foreach (char s in punkty) {
        switch (s) {
          case '0':
            obraz = Marbles.Digits.m_digits[0];
            break;
          case '1':
            obraz = Marbles.Digits.m_digits[1];
            break;
          case '2':
            obraz = Marbles.Digits.m_digits[2];
            break;
          case '3':
            obraz = Marbles.Digits.m_digits[3];
            break;
          case '4':
            obraz = Marbles.Digits.m_digits[4];
            break;
          case '5':
            obraz = Marbles.Digits.m_digits[5];
            break;
          case '6':
            obraz = Marbles.Digits.m_digits[6];
            break;
          case '7':
            obraz = Marbles.Digits.m_digits[7];
            break;
          case '8':
            obraz = Marbles.Digits.m_digits[8];
            break;
          case '9':
            obraz = Marbles.Digits.m_digits[9];
            break;
        }
        g.DrawImageUnscaled(obraz, przesuniecie, 0);
        przesuniecie += obraz.Width;

      }
    }
    /// <summary>
    /// Event handler handling OnPaint event from main form
    /// </summary>
    /// <param name="e">arguments connected with this event</param>
    protected override void OnPaint(PaintEventArgs e) {

      e.Graphics.DrawImageUnscaled(m_tlo, 0, 0);
    }

    /// <summary>
    /// Event handler responsible for handling mouse clicks on gameButton2
    /// </summary>
    /// <param name="sender">object publishing the event</param>
    /// <param name="e">arguments connected with this event</param>
    private void gameButton2_MouseClick(object sender, MouseEventArgs e) {
      if (myPanel1.stage.gameState != GameState.game_over) {
        // komunikacja jest taka ze jak jest highscore na miejscu
        // to wysilany jest true, a okno dostaje true aby wiedziec 
        // czy musi wpiac wynik do pliku czy nie
        HighScore hs1 = new HighScore(true);
        hs1.StartPosition = FormStartPosition.CenterParent;
        // DrawPoints is pointed at this dialog before Points() is called, so the score reaches
        // this dialog and not an earlier one.
        myPanel1.stage.DrawPoints = new Stage.DrawPointsDelegate(hs1.Set_Up);
        myPanel1.stage.Points();
        // musi pojsc tu bo musi dostac (highscore)
        hs1.ShowDialog();
        hs1.Dispose();
        // game_over is set only after the modal dialog closes, so the next click takes the
        // read-only branch and cannot submit the same score again.
        myPanel1.stage.gameState = GameState.game_over;
      } else {
        // tu jest false i jak ktos sobie chce zobaczyc wyniki to zobaczy
        // nie bedzie mogl poprawiac swego wyniku
        HighScore hs1 = new HighScore(false);
        hs1.StartPosition = FormStartPosition.CenterParent;
        myPanel1.stage.DrawPoints = new Stage.DrawPointsDelegate(hs1.Set_Up);
        myPanel1.stage.Points();
        hs1.ShowDialog();
        hs1.Dispose();

      }
    }
    /// <summary>
    /// Event handler responsible for handling click event from gameButton1 (new game)
    /// </summary>
    /// <param name="sender">object publishing the event</param>
    /// <param name="e">arguments connected with this event</param>
    private void gameButton1_Click(object sender, EventArgs e) {
      myPanel1.NewGame();
      // Called after NewGame so the preview shows marbles for the fresh game.
      myPanel1.stage.NextMarbles();
    }
    /// <summary>
    /// Event handler responsible for handling MouseClick event from panelSound1
    /// </summary>
    /// <param name="sender">object publishing the event</param>
    /// <param name="e">arguments connected with this event</param>
    private void panelSound1_MouseClick(object sender, MouseEventArgs e) {
      myPanel1.stage.ToggleSound();
    }
    /// <summary>
    /// Event handler responsible for handling click event from gameButton3 (highscores)
    /// </summary>
    /// <param name="sender">object publishing the event</param>
    /// <param name="e">arguments connected with this event</param>
    private void gameButton3_Click(object sender, EventArgs e) {
      if (myPanel1.stage.gameState == GameState.game_over) {
        HighScore hs = new HighScore(false);
        hs.StartPosition = FormStartPosition.CenterParent;
        hs.ShowDialog();
        hs.Dispose();
      } else {
        HighScore hs1 = new HighScore(false);
        hs1.StartPosition = FormStartPosition.CenterParent;
        hs1.ShowDialog();
        hs1.Dispose();

      }
    }
    /// <summary>
    /// Event handler responsible for handling Dispose event from highscores form
    /// </summary>
    /// <param name="sender">object publishing the event</param>
    /// <param name="e">arguments connected with this event</param>
    private void hs_Disposed(object sender, EventArgs e) {
      Controls.Remove(sender as Control);
    }
    /// <summary>
    /// Event handler for handling Click event from gameButton4
    /// </summary>
    /// <param name="sender">object publishing the event</param>
    /// <param name="e">arguments connected with this event</param>
    private void gameButton4_Click(object sender, EventArgs e) {
      Close();
    }
    /// <summary>
    /// Used to enable updating the main panel inside loops outside of main game form (for example 
    /// popup forms)
    /// </summary>
    internal void UpdateFrame() {
      // Advances the board one step, letting loops in other forms keep it animating while they
      // run.
      myPanel1.Tick();
    }

    /// <summary>
    /// Handler responsible for handling gameButton5 (points window) Paint event
    /// </summary>
    /// <param name="sender">object publishing the event</param>
    /// <param name="e">arguments connected with this event</param>
    private void gameButton5_Paint(object sender, PaintEventArgs e) {
      PointsDraw(e.Graphics);
    }

    /// <summary>
    /// Event handler responsible for handling gameButton6 (AB) Click event
    /// </summary>
    /// <param name="sender">object publishing the event</param>
    /// <param name="e">arguments connected with this event</param>
    private void gameButton6_Click(object sender, EventArgs e) {
      AboutForm f1 = new AboutForm();
      f1.StartPosition = FormStartPosition.CenterParent;
      f1.ShowDialog();
      f1.Dispose();
    }
    #region install
    /// <summary>
    /// Clean up any resources being used.
    /// </summary>
    protected override void Dispose( bool disposing ) {
      if (disposing) {
        if (components != null) {
          components.Dispose();
        }
      }
      base.Dispose( disposing );
    }

    #region Windows Form Designer generated code
    /// <summary>
    /// Required method for Designer support - do not modify
    /// the contents of this method with the code editor.
    /// </summary>
    private void InitializeComponent() {
      components = new System.ComponentModel.Container();
      System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(Form1));
      timer1 = new System.Windows.Forms.Timer(components);
      toolTip1 = new System.Windows.Forms.ToolTip(components);
      gameButton4 = new Marbles.GameButton();
      gameButton3 = new Marbles.GameButton();
      panelSound1 = new Marbles.PanelSound();
      gameButton2 = new Marbles.GameButton();
      gameButton1 = new Marbles.GameButton();
      nextMarbles1 = new Marbles.NextMarbles();
      gameButton5 = new Marbles.GameButton();
      myPanel1 = new Marbles.MyPanel();
      gameButton6 = new Marbles.GameButton();
      this.SuspendLayout();
      // 
      // gameButton4
      // 
      gameButton4.BackColor = System.Drawing.Color.Transparent;
      gameButton4.BackgroundImage = global::Marbles.Properties.Resources.close;
      gameButton4.Location = new System.Drawing.Point(662, 106);
      gameButton4.Name = "gameButton4";
      gameButton4.Size = new System.Drawing.Size(28, 28);
      gameButton4.TabIndex = 11;
      toolTip1.SetToolTip(gameButton4, "Close game");
      gameButton4.Click += new System.EventHandler(this.gameButton4_Click);
      // 
      // gameButton3
      // 
      gameButton3.BackColor = System.Drawing.Color.Transparent;
      gameButton3.BackgroundImage = global::Marbles.Properties.Resources.high_scores_pink;
      gameButton3.Location = new System.Drawing.Point(92, 489);
      gameButton3.Name = "gameButton3";
      gameButton3.Size = new System.Drawing.Size(100, 37);
      gameButton3.TabIndex = 10;
      toolTip1.SetToolTip(gameButton3, "Show highscores");
      gameButton3.Click += new System.EventHandler(this.gameButton3_Click);
      // 
      // panelSound1
      // 
      panelSound1.BackColor = System.Drawing.Color.Transparent;
      panelSound1.Location = new System.Drawing.Point(647, 514);
      panelSound1.Name = "panelSound1";
      panelSound1.Size = new System.Drawing.Size(39, 39);
      panelSound1.TabIndex = 9;
      toolTip1.SetToolTip(panelSound1, "Turn sound on/off");
      panelSound1.MouseClick += new System.Windows.Forms.MouseEventHandler(this.panelSound1_MouseClick);
      // 
      // gameButton2
      // 
      gameButton2.BackColor = System.Drawing.Color.Transparent;
      gameButton2.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("gameButton2.BackgroundImage")));
      gameButton2.Location = new System.Drawing.Point(92, 215);
      gameButton2.Name = "gameButton2";
      gameButton2.Size = new System.Drawing.Size(99, 40);
      gameButton2.TabIndex = 8;
      toolTip1.SetToolTip(gameButton2, "End current game");
      gameButton2.MouseClick += new System.Windows.Forms.MouseEventHandler(this.gameButton2_MouseClick);
      // 
      // gameButton1
      // 
      gameButton1.BackColor = System.Drawing.Color.Transparent;
      gameButton1.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("gameButton1.BackgroundImage")));
      gameButton1.Location = new System.Drawing.Point(92, 162);
      gameButton1.Name = "gameButton1";
      gameButton1.Size = new System.Drawing.Size(99, 40);
      gameButton1.TabIndex = 7;
      toolTip1.SetToolTip(gameButton1, "New game");
      gameButton1.Click += new System.EventHandler(this.gameButton1_Click);
      // 
      // nextMarbles1
      // 
      nextMarbles1.BackColor = System.Drawing.Color.Transparent;
      nextMarbles1.Location = new System.Drawing.Point(631, 204);
      nextMarbles1.Name = "nextMarbles1";
      nextMarbles1.Size = new System.Drawing.Size(67, 155);
      nextMarbles1.TabIndex = 4;
      toolTip1.SetToolTip(nextMarbles1, "Next marbles");
      // 
      // gameButton5
      // 
      gameButton5.BackColor = System.Drawing.Color.Transparent;
      gameButton5.Location = new System.Drawing.Point(180, 579);
      gameButton5.Name = "gameButton5";
      gameButton5.Size = new System.Drawing.Size(452, 23);
      gameButton5.TabIndex = 12;
      gameButton5.Paint += new System.Windows.Forms.PaintEventHandler(this.gameButton5_Paint);
      // 
      // myPanel1
      // 
      myPanel1.BackColor = System.Drawing.Color.Transparent;
      myPanel1.Location = new System.Drawing.Point(196, 139);
      myPanel1.MaximumSize = new System.Drawing.Size(414, 414);
      myPanel1.MinimumSize = new System.Drawing.Size(414, 414);
      myPanel1.Name = "myPanel1";
      myPanel1.Size = new System.Drawing.Size(414, 414);
      myPanel1.TabIndex = 0;
      // 
      // gameButton6
      // 
      gameButton6.BackColor = System.Drawing.Color.Transparent;
      gameButton6.BackgroundImage = global::Marbles.Properties.Resources.ABOUT_BUTTON;
      gameButton6.Location = new System.Drawing.Point(92, 440);
      gameButton6.Name = "gameButton6";
      gameButton6.Size = new System.Drawing.Size(74, 33);
      gameButton6.TabIndex = 13;
      gameButton6.Click += new System.EventHandler(this.gameButton6_Click);
      // 
      // Form1
      // 
      this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.ClientSize = new System.Drawing.Size(770, 600);
      this.Controls.Add(gameButton6);
      this.Controls.Add(gameButton5);
      this.Controls.Add(gameButton4);
      this.Controls.Add(gameButton3);
      this.Controls.Add(panelSound1);
      this.Controls.Add(gameButton2);
      this.Controls.Add(gameButton1);
      this.Controls.Add(nextMarbles1);
      this.Controls.Add(myPanel1);
      this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
      this.Name = "Form1";
      this.Text = "Marbles";
      this.TransparencyKey = System.Drawing.Color.Transparent;
      this.ResumeLayout(false);

    }
    #endregion
  #endregion
  }
}
