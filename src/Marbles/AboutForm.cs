using System;
using System.Windows.Forms;
using System.Drawing;

namespace Marbles
{
	/// <summary>
	/// Description of AboutForm.
	/// </summary>
	public class AboutForm:Form
	{
   
    private System.ComponentModel.IContainer components;

    private GameButton gameButton1;
   private System.Drawing.Bitmap m_tlo = Marbles.Properties.Resources.About;
		public AboutForm()
		{
			InitializeComponent();
      // The window takes the About bitmap's size, replacing the designer's 337x377, and cannot be
      // resized.
      ClientSize = new Size(m_tlo.Width, m_tlo.Height);
      MinimumSize = ClientSize;
      MaximumSize = ClientSize;
      FormBorderStyle = FormBorderStyle.None;
      // Pixels in this colour become transparent, which shapes the borderless window.
      BackColor = Color.FromArgb(11, 65, 103);
      TransparencyKey = BackColor;
    
		}
    /// <summary>
    /// Handles the OnPaint event
    /// </summary>
    /// <param name="e">arguments connected with this event</param>
    protected override void OnPaint(PaintEventArgs e) {

      e.Graphics.DrawImageUnscaled(m_tlo, 0, 0);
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
        m_tlo.Dispose();
      }
      base.Dispose( disposing );
    }
    /// <summary>
    /// Required method for Designer support - do not modify
    /// the contents of this method with the code editor.
    /// </summary>
    private void InitializeComponent() {
      gameButton1 = new Marbles.GameButton();
      this.SuspendLayout();
      // 
      // gameButton1
      // 
      gameButton1.BackColor = System.Drawing.Color.Transparent;
      gameButton1.BackgroundImage = global::Marbles.Properties.Resources.About_close;
      gameButton1.Location = new System.Drawing.Point(250, 12);
      gameButton1.Name = "gameButton1";
      gameButton1.Size = new System.Drawing.Size(29, 27);
      gameButton1.TabIndex = 0;
      gameButton1.Click += new System.EventHandler(this.gameButton1_Click);
      // 
      // AboutForm
      // 
      this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.ClientSize = new System.Drawing.Size(337, 377);
      this.Controls.Add(gameButton1);
      this.Name = "AboutForm";
      this.ShowIcon = false;
      this.ShowInTaskbar = false;
      this.Text = "AboutForm";
      this.ResumeLayout(false);

    }
 #endregion

    private void gameButton1_Click(object sender, EventArgs e) {
      // With no border, this button is the only on-screen way to close the dialog.
      Close();
    }
   
  }
}
