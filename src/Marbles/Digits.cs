/*
 * Cuts a horizontal strip of ten DIGIT_SIZE-square digit tiles into separate bitmaps held in the
 * static m_digits array, which stays null until Load has run.
 */
using System.Drawing;
using Marbles.Properties;

namespace Marbles
{
	public class Digits
	{
		public const int DIGIT_SIZE = 23;		
		//digity
		public static Bitmap[] m_digits;

		

		public static void DoDigits(Bitmap[] arr, Bitmap source)
		{
			// Tile i is copied from x = i * DIGIT_SIZE, so digit 3 comes from x = 69. The source
			// must be at least 230 pixels wide, and arr must hold ten entries.
			for (int i = 0; i < 10; i++)
			{
				Bitmap b = new Bitmap(DIGIT_SIZE, DIGIT_SIZE);
				Graphics g = Graphics.FromImage(b);
				g.DrawImage(source,
					new Rectangle(0, 0, DIGIT_SIZE, DIGIT_SIZE),
					new Rectangle(i * DIGIT_SIZE, 0, DIGIT_SIZE, DIGIT_SIZE),
					GraphicsUnit.Pixel);
				g.Dispose();
				arr[i] = b;
			}

		}

		public static void Load()
		{
			m_digits = new Bitmap[10];

			DoDigits(m_digits, Resources.digits_0);
			
		}

		
	}
}
