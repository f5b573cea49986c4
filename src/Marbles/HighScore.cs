using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Imaging;
using System.Net;
using System.Windows.Forms;

namespace Marbles
{
    /// <summary>
    /// best score list
    /// </summary>
    public class HighScore : Form
    {
        /// <summary>
        /// Y offset between rows
        /// </summary>
        public const int MOVEY = 34;

        /// <summary>
        /// Lists first entry Y-position
        /// </summary>
        public const int POZY = 82;

        /// <summary>
        /// Lists first entry X-position
        /// </summary>
        public const int POZX = 90;

        public List<Score> scores;

        public bool m_save;

        /// <summary>
        /// Name of the player
        /// </summary>
        public string m_name;

        /// <summary>
        /// player's points
        /// </summary>
        public string m_points;

        /// <summary>
        /// background
        /// </summary>
        public Bitmap m_tlo = Properties.Resources.High_scores;

        private char[] m_separator = new char[] {'\n'}; 

        private char[] m_separator2 = new char[] { ' ' };

        /// <summary>
        /// Represent the state of the game in relevance to this window.
        /// </summary>
        public GameState gameState;

        /// <summary>
        /// _save true shows the name box and lets OK submit m_points; false only lists the scores.
        /// </summary>
        public HighScore(bool _save)
        {
            // Must run first, since tbName is created here and selected below.
            InitializeComponent();
            //remove borders
            FormBorderStyle = FormBorderStyle.None;
            //set blue color to window (it's transparent)
            this.BackColor = Color.FromArgb(11, 65, 103);
            //make all background blue transparent (window shape is the same as image blue content)
            TransparencyKey = this.BackColor;
            //set current size to wimndow (direct value of image)
            //minimum
            this.MinimumSize = new Size(m_tlo.Width, m_tlo.Height);
            //maximum
            this.MaximumSize = new Size(m_tlo.Width, m_tlo.Height);
            //set cursor on textBox (name)
            tbName.Select();
            //was set or not
            m_save = _save;
            //init
            scores = new List<Score>();
            this.Dock = DockStyle.Fill;
            //get db
            string list = FetchPage("http://scores.example/free/games/get.php?g=1", 10000);

            // FetchPage returns null on any failure, so an unreachable server leaves the list
            // empty and no rows are drawn.
            if (!string.IsNullOrEmpty(list))
            {
                //string to array (line by line. because of \n)
                string[] lines = list.Split(m_separator, StringSplitOptions.RemoveEmptyEntries);
                
                //for each line
                foreach (string item in lines)
                {
                    //create tmp score object
                    Score _score = new Score();
                    //split line in 2 parts
                    string[] parts = item.Split(m_separator2, 2);
                    //first - points
                    _score.points = parts[0];
                    //second - name
                    _score.name = parts[1];
                    //add/save to list
                    scores.Add(_score);
                }
            }
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            //draw background
            e.Graphics.DrawImageUnscaled(m_tlo, 0, 0);

            // Same colour as the ForeColor of tbName, so drawn text matches typed text.
            var color = Color.FromArgb(196, 214, 227);

            // Without saving, the name box is hidden and the "Name" label is not drawn.
            if (m_save)
            {
                //draw name
                using (var brush = new SolidBrush(color))
                {
                    using (var font = new Font("Times New Roman", 9, FontStyle.Italic))
                    {
                        e.Graphics.DrawString("Name", font, brush, 56, 56);
                    }
                }
            }
            else
            {
                //make sure that there is no textbox
                tbName.Visible = false;
            }

            //scores
            for (int i = 0; i < scores.Count; i++)
            {
                Console.WriteLine(scores[i].name);
                using (var brush = new SolidBrush(color))
                {
                    using (var font = new Font("Times New Roman", 15, FontStyle.Italic))
                    {
                        int w = (int)e.Graphics.MeasureString(scores[i].points, font).Width;
                        // Row i is drawn at y = 82 + i * 34, so the fourth row (i = 3) sits at
                        // 184.
                        e.Graphics.DrawString(scores[i].name, font, brush, POZX, POZY + (i * MOVEY));
                        // Points are right-aligned to x = 405: a string measuring 40 px wide
                        // starts at 365.
                        e.Graphics.DrawString(scores[i].points, font, brush, 405 - w, POZY + (i * MOVEY));
                    }
                }
            }
        }

        /// <summary>
        /// Return content of website or null.
        /// </summary>
        /// <param name="pURL">URL of website</param>
        /// <param name="pTimeout">Timeout in milliseconds</param>
        /// <returns></returns>
        public static string FetchPage(string pURL, int pTimeout)
        {
            // Any exception becomes a null return, and callers must treat null as "no data".
            try
            {
                System.IO.Stream stream = null;
                HttpWebRequest _HttpWRequest = (HttpWebRequest)HttpWebRequest.Create(pURL);
                // NoCacheNoStore makes every call reach the server, so a reopened window shows
                // scores submitted since the last fetch.
                _HttpWRequest.CachePolicy =
                  new System.Net.Cache.RequestCachePolicy(System.Net.Cache.RequestCacheLevel.NoCacheNoStore);
                _HttpWRequest.Timeout = pTimeout;
                HttpWebResponse _HttpWResponse = (HttpWebResponse)_HttpWRequest.GetResponse();
                stream = _HttpWResponse.GetResponseStream();

                System.IO.StreamReader streamRead = new System.IO.StreamReader(stream);
                string s = streamRead.ReadToEnd();
                stream.Close();
                _HttpWResponse.Close();
                streamRead.Close();
                streamRead.Dispose();
                stream.Dispose();
                return s;
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
                return null;
            }
        }

        /// <summary>
        /// OK button clicked.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void bok1_Click(object sender, EventArgs e)
        {
            if (m_save)
            {
                // A failed submit is ignored so that the window still closes.
                try
                {
                    // An empty name skips the submit, but the OK button still closes the window.
                    if (tbName.Text != "")
                    {
                        //save new score
                        m_name = tbName.Text;
                        string s = "http://scores.example/free/games/set.php?n={0}&s={1}&g=1";
                        // The name is escaped because it goes into the query string. m_points
                        // comes from int.ToString, and if Set_Up was never called it is null and
                        // the s parameter is sent empty.
                        string g = string.Format(s, Uri.EscapeDataString(m_name), m_points);
                        FetchPage(g, 10000);
                    }
                }
                catch
                {

                }
            }
            //close window
            Close();
         }

        /// <summary>
        /// set player's points.
        /// </summary>
        /// <param name="_points"></param>
        public void Set_Up(int _points)
        {
            m_points = _points.ToString();
        }

        /// <summary>
        /// Free the window.
        /// </summary>
        /// <param name="disposing"></param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            // The background bitmap is owned by this form and is released only on an explicit
            // dispose.
            if (disposing)
            {
                m_tlo.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Designer generated code

        private IContainer components;
        private TextBox tbName;
        private GameButton bok1;

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.tbName = new System.Windows.Forms.TextBox();
            this.bok1 = new Marbles.GameButton();
            this.SuspendLayout();
            // 
            // tbName
            // 
            this.tbName.BackColor = System.Drawing.Color.Black;
            this.tbName.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.tbName.Font = new System.Drawing.Font("Times New Roman", 12F, System.Drawing.FontStyle.Italic, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
            this.tbName.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(196)))), ((int)(((byte)(214)))), ((int)(((byte)(227)))));
            this.tbName.Location = new System.Drawing.Point(112, 50);
            this.tbName.MaxLength = 10;
            this.tbName.Name = "tbName";
            this.tbName.Size = new System.Drawing.Size(220, 19);
            this.tbName.TabIndex = 0;
            // 
            // bok1
            // 
            this.bok1.BackColor = System.Drawing.Color.Transparent;
            this.bok1.BackgroundImage = global::Marbles.Properties.Resources.ok;
            this.bok1.Location = new System.Drawing.Point(353, 39);
            this.bok1.Name = "bok1";
            this.bok1.Size = new System.Drawing.Size(59, 30);
            this.bok1.TabIndex = 1;
            this.bok1.Click += new System.EventHandler(this.bok1_Click);
            // 
            // HighScore
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.ClientSize = new System.Drawing.Size(478, 504);
            this.Controls.Add(this.bok1);
            this.Controls.Add(this.tbName);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Name = "HighScore";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion
    }
}
