/******
 * This class inherits Panel and makes it transparent (very well)
 * 
 ******/

using System.Drawing;
using System.Windows.Forms;
 
namespace Marbles
{
    class GameButton : Panel
    {
        public GameButton()
        {
            // SupportsTransparentBackColor must be set before BackColor becomes Transparent, or
            // WinForms throws ArgumentException.
            this.SetStyle(ControlStyles.SupportsTransparentBackColor |
                ControlStyles.OptimizedDoubleBuffer, true);
             this.UpdateStyles();
            this.BackColor = Color.Transparent;

        }

    }
}
