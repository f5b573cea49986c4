/*
 * A board piece that draws a colour bitmap scaled according to its marbleState and walks along a
 * cell path, moving half a cell per Update call. Position is kept in pixels as cell * Stage.SIZE;
 * Draw adds Stage.OFFSET and centres the scaled image inside the cell. Before setting
 * AnimState.go, a caller fills marble_path, leaves pathIndex at the starting node and subscribes
 * to JuzKoniec. When the walk ends, JuzKoniec is raised with the first and last node coordinates
 * and pathIndex goes back to 0.
 */
using System.Collections.Generic;
using System.Drawing;
using Marbles.Properties;
using System.Windows.Forms;
using Algorithms;
namespace Marbles
{
	public class Marble
	{
		static Bitmap m_gray = new Bitmap(Resources.grey);
		static Bitmap m_green = new Bitmap(Resources.green);
		static Bitmap m_orange = new Bitmap(Resources.orange);
		static Bitmap m_pink = new Bitmap(Resources.pink);
		static Bitmap m_red = new Bitmap(Resources.red);
		static Bitmap m_blue = new Bitmap(Resources.blue);
		static Bitmap m_yellow = new Bitmap(Resources.yellow);
		static Bitmap m_brown = new Bitmap(Resources.brown);
		
		/// <summary>
		/// Arguments are the path's first node (firstx, firsty) and last node (secondx, secondy),
		/// both in cells.
		/// </summary>
		public delegate void Skonczylam(int firstx,int firsty,int secondx,int secondy);
		public event Skonczylam JuzKoniec;

		public Bitmap picture;
		public MarblesType type;
		public int currentx;
		public int currenty;
		public AnimationState AnimState;
		public List<PathFinderNode> marble_path;
		public int pathIndex;
		/// <summary>
		/// Size as a percentage of SIZE. 100 is full size.
		/// </summary>
		public float scale;
		public MarbleState marbleState;
		public bool stop;
		
		public Marble()
		{
			AnimState.go = false;
			scale = Stage.SCALE;
		}
		
		public virtual void Draw(Graphics g)
		{
			switch (type)
			{
				case MarblesType.gray:
					picture = m_gray;
					break;
				case MarblesType.green:
					picture = m_green;	
					break;
				case MarblesType.orange:
					picture = m_orange;	
					break;
				case MarblesType.pink:
					picture = m_pink;	
					break;
				case MarblesType.red:
					picture = m_red;	
					break;
				case MarblesType.blue:
					picture = m_blue;	
					break;
				case MarblesType.yellow:
					picture = m_yellow;
					break;
				case MarblesType.brown:
					picture = m_brown;
					break;
				// An empty cell draws nothing, and its scale and state are left untouched.
				case MarblesType.empty:
					return;	
			}
			// picked repeatedly shrinks by one per Draw down to 50 and back up to Stage.SCALE.
			// returnToOS grows back to full size, then switches to normal.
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
						marbleState = MarbleState.normal;
						stop = false;
						scale = Stage.SCALE;
					}
					break;
			}
			g.DrawImage(picture, currentx + Stage.OFFSET + (Stage.SIZE - (Stage.SIZE * (scale / Stage.SCALE))) / 2, currenty + Stage.OFFSET + (Stage.SIZE - (Stage.SIZE * (scale / Stage.SCALE))) / 2, Stage.SIZE * (scale / Stage.SCALE), Stage.SIZE * (scale / Stage.SCALE));
		}

		/// <summary>
		/// Moves half a cell per call toward the next path node, so each cell step takes two calls.
		/// Positions match node * SIZE exactly only when SIZE is even.
		/// </summary>
		public void Update()
		{
			if (AnimState.go == true)
			{
				//skonczyl
				if (pathIndex == marble_path.Count - 1)
				{
					// Reached when the path has a single node or pathIndex already points at its
					// last node. The walk then ends without moving.
					AnimState.go = false;
					JuzKoniec(marble_path[0].X, marble_path[0].Y, marble_path[pathIndex].X, marble_path[pathIndex].Y);
					pathIndex = 0;
				}
				else if (currentx == marble_path[pathIndex + 1].X * Stage.SIZE
					&& currenty == marble_path[pathIndex + 1].Y * Stage.SIZE)
				{
					
					// The index advances only once the pixel position lands exactly on the next
					// node's cell. Reaching the last node ends the walk on this same call.
					pathIndex++;
					//skonczyl
					if (pathIndex == marble_path.Count - 1)
					{
						AnimState.go = false;
						JuzKoniec(marble_path[0].X, marble_path[0].Y, marble_path[pathIndex].X, marble_path[pathIndex].Y);
						pathIndex = 0;
					}
				}
				else
				{
                    int shift = Stage.SIZE / 2;

					// X and Y are stepped independently, so a node that differs on both axes is
					// approached diagonally, while an axis that matches stays still.
					if (marble_path[pathIndex].X < marble_path[pathIndex + 1].X)
					{
						currentx += shift;
					}
					else if (marble_path[pathIndex].X > marble_path[pathIndex + 1].X)
					{
						currentx -= shift;
					}

					if (marble_path[pathIndex].Y < marble_path[pathIndex + 1].Y)
					{
						currenty += shift;
					}
					else if (marble_path[pathIndex].Y > marble_path[pathIndex + 1].Y)
					{
						currenty -= shift;
					}
				}
			}
		}

	}
}
