/*
 * Shows the upcoming pieces in a transparent, double-buffered panel. Ustaw copies the given list
 * into a new one, so a later Clear on the caller's list leaves the panel's copy intact, and then
 * invalidates. OnPaint stacks the pieces in one column, one Stage.SIZE apart.
 */
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;

namespace Marbles
{
    class NextMarbles : Panel
    {
        private List<Marble> new_marble;


        public NextMarbles()
            : base()
        {
            this.SetStyle(ControlStyles.UserPaint | ControlStyles.SupportsTransparentBackColor | ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer, true);
            this.UpdateStyles();
            this.BackColor = Color.Transparent;

        }


        protected override void OnPaint(PaintEventArgs e)
        {
            Graphics g = e.Graphics;

            if (new_marble != null)
            {
                int i = 0;
                foreach (Marble m in new_marble)
                {
                    // This overwrites each piece's own position fields before it draws itself; the
                    // third piece lands at y = 80.
                    m.currentx = 0;
                    m.currenty = i*Stage.SIZE;
                    i++;
                    m.Draw(g);
                }
            }

        }

        public void Ustaw(List<Marble> _new_marble)
        {
            new_marble = new List<Marble>();
            foreach (Marble m in _new_marble)
            {
                new_marble.Add(m);
            }

            Invalidate();

        }

       
    }
}
