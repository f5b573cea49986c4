/*
 * Shows a borderless popup that paints one of five resource bitmaps, chosen by the number passed
 * to Set_Up, with a checkbox and a close button over it. Set_Up stores the number and invalidates,
 * so the next OnPaint draws the matching image. Closing the form turns the checkbox state into the
 * DialogResult: OK when checked, Cancel otherwise. The background color is also the transparency
 * key, so pixels of that color are see-through.
 */
using System;
using System.Windows.Forms;
using System.Drawing;

namespace Marbles {

  /// <summary>
  /// Class that represents popup messages from the game (such as
  /// 'you are a client gamer..' or 'Gratulations!!! You got bomb... ' 
  /// </summary>
  public class popupForm1 : Form {
    private System.ComponentModel.IContainer components;
    private System.Drawing.Bitmap marble =
                Marbles.Properties.Resources._1;
    private System.Drawing.Bitmap bonus =
      Marbles.Properties.Resources._2;
    private System.Drawing.Bitmap bonusd =
      Marbles.Properties.Resources._3;
    private System.Drawing.Bitmap bonusa =
      Marbles.Properties.Resources._4;
    private System.Drawing.Bitmap bomb =
      Marbles.Properties.Resources._5;

    private System.Windows.Forms.CheckBox CBAgain;
    private GameButton bok1;
    /// <summary>
    /// OnPaint maps 1 to 5 onto the five bitmaps. Any other value, including the default 0 before
    /// Set_Up is called, draws no image.
    /// </summary>
    private int which_Popup;

    /// <summary>
    /// Class constructor
    /// </summary>
    public popupForm1() {
      InitializeComponent();
      SetStyle(ControlStyles.UserPaint | ControlStyles.SupportsTransparentBackColor |
        ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer, true);
      UpdateStyles();
      BackColor = Color.FromArgb(11, 65, 103);
      TransparencyKey = BackColor;
      // The window takes the size of the first bitmap, replacing the 344x79 set in
      // InitializeComponent.
      ClientSize = new Size(marble.Width, marble.Height);
      FormBorderStyle = FormBorderStyle.None;
    }

    protected override void OnShown(EventArgs e) {
      base.OnShown(e);
    }
    protected override void OnFormClosing(FormClosingEventArgs e) {
      // DialogResult is set here, before base.OnFormClosing, so ShowDialog returns OK or Cancel
      // from the checkbox whichever way the form is closed.
      if (CBAgain.Checked == true) {
        DialogResult = DialogResult.OK;
      } else {
        DialogResult = DialogResult.Cancel;
      }
      base.OnFormClosing(e);
    }
    protected override void OnPaint(PaintEventArgs e) {
      if (which_Popup == 1) {
        e.Graphics.DrawImageUnscaled(marble, 0, 0);
      } else if (which_Popup == 2) {
        e.Graphics.DrawImageUnscaled(bonus, 0, 0);
      } else if (which_Popup == 3) {
        e.Graphics.DrawImageUnscaled(bonusd, 0, 0);
      } else if (which_Popup == 4) {
        e.Graphics.DrawImageUnscaled(bonusa, 0, 0);
      } else if (which_Popup == 5) {
        e.Graphics.DrawImageUnscaled(bomb, 0, 0);
      } 
    }

    public void Set_Up(int _which_Popup)
    {
      which_Popup = _which_Popup;
      this.Invalidate();
    }
    
    private void bok1_Click(object sender, EventArgs e)
    {
      Close();
    }

    #region install
    protected override void Dispose(bool disposing)
    {
      if(disposing)
      {
        if (components != null)
        {
          components.Dispose();
        }
        // The five bitmaps are disposed together with the form.
        marble.Dispose();
        bonus.Dispose();
        bonusd.Dispose();
        bonusa.Dispose();
        bomb.Dispose();
      }
      base.Dispose(disposing);
    }

    #region Windows Form Designer generated code
    /// <summary>
    /// Required method for Designer support - do not modify
    /// the contents of this method with the code editor.
    /// </summary>
    private void InitializeComponent() {
      CBAgain = new System.Windows.Forms.CheckBox();
      bok1 = new Marbles.GameButton();
      this.SuspendLayout();
      // 
      // CBAgain
      // 
      CBAgain.AutoSize = true;
      CBAgain.BackColor = System.Drawing.Color.Transparent;
      CBAgain.ForeColor = System.Drawing.Color.Black;
      CBAgain.Location = new System.Drawing.Point(181, 57);
      CBAgain.Name = "CBAgain";
      CBAgain.Size = new System.Drawing.Size(15, 14);
      CBAgain.TabIndex = 1;
      CBAgain.UseVisualStyleBackColor = false;
      // 
      // bok1
      // 
      bok1.BackColor = System.Drawing.Color.Transparent;
      bok1.BackgroundImage = global::Marbles.Properties.Resources.ok_pop_up;
      bok1.Location = new System.Drawing.Point(304, 7);
      bok1.Name = "bok1";
      bok1.Size = new System.Drawing.Size(21, 20);
      bok1.TabIndex = 2;
      bok1.Click += new System.EventHandler(this.bok1_Click);
      // 
      // popupForm1
      // 
      this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.ClientSize = new System.Drawing.Size(344, 79);
      this.Controls.Add(bok1);
      this.Controls.Add(CBAgain);
      this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
      this.Name = "popupForm1";
      this.ShowIcon = false;
      this.ShowInTaskbar = false;
      this.TransparencyKey = System.Drawing.Color.Transparent;
      this.ResumeLayout(false);
      this.PerformLayout();

    }
    #endregion
    #endregion
  }
}
