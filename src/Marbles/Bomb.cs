/*
 * Draws a bomb marble: picks a bitmap from the bomb type, then adjusts its scale from the marble
 * state and draws it. While picked, scale steps down by one per call to 50 and back up to
 * Stage.SCALE, with stop marking the upward leg, giving a pulsing effect. In returnToOS it grows
 * back to Stage.SCALE and then returns to normal.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

using Algorithms;

namespace Marbles
{
    /// <summary>
    /// Bombs
    /// </summary>
    public class Bomb : Marble
    {
        /// <summary>
        /// Static, so every bomb shares one bitmap per bomb type.
        /// </summary>
        private static Bitmap m_hor = new Bitmap(Properties.Resources.horizontal);
        private static Bitmap m_ver = new Bitmap(Properties.Resources.vertical);

        private BombType _bombType;
        /// <summary>
        /// Type of the bomb: horozontal or vertical
        /// </summary>
        public BombType bombType
        {
            get { return _bombType; }
            set { _bombType = value; }
        }

        /// <summary>
        /// Indicates whether bomb was moved in delete array
        /// </summary> 
        public Boolean moved; 

        public override void Draw(Graphics g) 
        {
            // Any other bomb type leaves picture as it was.
            switch (bombType)
            {
                case BombType.horisontalbomb:
                    picture = m_hor;
                    break;
                case BombType.verticalbomb:
                    picture = m_ver;
                    break;
            }

            
            switch (marbleState)
            {
                case MarbleState.normal:
                    scale = Stage.SCALE;
                    stop = false;
                    break;
                case MarbleState.picked:
                    if (!stop)
                    {
                        scale--;
                        if (scale == 50)  
                        {
                            stop = true;
                        }
                    }

                    else if (stop)
                    {
                        scale++;
                        if (scale == Stage.SCALE)
                        {
                            stop = false;
                        }
                    }
                
                    break;
                case MarbleState.returnToOS:
                    if (scale < Stage.SCALE)
                    {
                        scale++;
                    }
                    else if (scale == Stage.SCALE)
                    {
                        // Reaching full size ends the return animation, so later calls take the
                        // normal branch and hold the scale.
                        marbleState = MarbleState.normal;
                        stop = false;
                        scale = Stage.SCALE;
                    }
                    break;
            }

            // When scale equals Stage.SCALE, the drawn size is Stage.SIZE and the centring term is
            // zero. A smaller ratio moves the corner inward by half the lost width.
            g.DrawImage(picture, currentx + Stage.OFFSET + (Stage.SIZE - Stage.SIZE * (scale / Stage.SCALE)) / 2f, currenty + Stage.OFFSET + (Stage.SIZE - Stage.SIZE * (scale / Stage.SCALE)) / 2f, Stage.SIZE * (scale / Stage.SCALE), Stage.SIZE * (scale / Stage.SCALE));
        }
    }
}
