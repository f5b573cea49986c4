using System;
using System.Threading;
using System.Windows.Forms;

namespace Marbles
{
    static class Program
    {
        /// <summary>
        /// Shows the game window and advances the board about every 20 ms until the window closes.
        /// A loop and not a timer: MyPanel.Tick opens a modal dialog at game end, and a timer would
        /// tick into it again.
        /// </summary>
        [STAThread]
        static void Main()
        {
            Form1 form = new Form1();
            form.Show();
            while (form.Created)
            {
                form.UpdateFrame();
                Application.DoEvents();
                Thread.Sleep(20);
            }
        }
    }
}
