/*
 * Draws a sound-on or sound-off bitmap at the panel's top-left corner, unscaled, over a
 * transparent double-buffered background. Set_Up stores the flag and invalidates, so the next
 * paint shows the matching image. Both bitmaps are copied from the resources when the panel is
 * built.
 */
using System.Windows.Forms;
using System.Drawing;

namespace Marbles
{
    class PanelSound : Panel
    {
        private bool m_sound = true;
        private Bitmap sound_on = new Bitmap(Marbles.Properties.Resources.sound_on);
        private Bitmap sound_off = new Bitmap(Marbles.Properties.Resources.sound_off);


        public PanelSound()
            : base()
        {
            this.SetStyle(ControlStyles.UserPaint | ControlStyles.SupportsTransparentBackColor | ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer, true);
            this.UpdateStyles();
            this.BackColor = Color.Transparent;
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            if (m_sound == true)
                e.Graphics.DrawImageUnscaled(sound_on, 0, 0);
            if (m_sound == false)
                e.Graphics.DrawImageUnscaled(sound_off, 0, 0);
        }

        public void Set_Up(bool _sound)
        {
            m_sound = _sound;
            Invalidate();

        }

    }
}
