/*
 * A special marble that draws one of six fixed images chosen by its bonusType. Whenever that type
 * is assigned, it also rebuilds two lists of the marble colours and bonus types tied to it. It
 * reuses the inherited position, scale and state fields, so the picked pulse and the return to
 * full size behave as in Marble; only the image lookup differs. The six bitmaps are static, loaded
 * once and shared by every Bonus. Both lists stay null from construction until bonusType is first
 * set through the property.
 */
using System.Collections.Generic;
using System.Drawing;
using Marbles.Properties;


namespace Marbles
{
	public class Bonus : Marble
	{
		/// <summary>
		/// Backing field. Assigning it directly skips FillMarblesList, so marbleList and bonusList
		/// would still describe the previous type.
		/// </summary>
		private BonusType _bonusType;
		public List<MarblesType> marbleList;
		public List<BonusType> bonusList;
		static Bitmap m_rg = new Bitmap(Resources.red_green);
		static Bitmap m_by = new Bitmap(Resources.brown_yellow);
		static Bitmap m_go = new Bitmap(Resources.grey_orange);
		static Bitmap m_bp = new Bitmap(Resources.blue_pink);
		static Bitmap m_al = new Bitmap(Resources.all);
		static Bitmap m_bb = new Bitmap(Resources.bomb);


		public BonusType bonusType
		{
			get { return _bonusType; }
			set
			{
				_bonusType = value;
				// Both lists are replaced with new instances on every assignment, so a caller
				// holding an older list reference keeps the old contents.
				FillMarblesList();
			}
		}

		public Bonus()
		{
			marbleList = null;
			bonusList = null;

		}
		public override void Draw(Graphics g)
		{
			// Any bonusType without a case here leaves picture as whatever it was last set to.
			switch (bonusType)
			{
				case BonusType.red_green:
					picture = m_rg;
					break;
				case BonusType.brown_yellow:
					picture = m_by;
					break;
				case BonusType.gray_orange:
					picture = m_go;
					break;
				case BonusType.blue_pink:
					picture = m_bp;
					break;
				case BonusType.allmarbles:
					picture = m_al;
					break;
				case BonusType.dynamit:
					picture = m_bb;
					break;

			}
			switch (marbleState)
			{
				case MarbleState.normal:
					scale = Stage.SCALE;
					stop = false;
					break;
				case MarbleState.picked:
					// Pulse: scale drops by one per Draw until it equals 50, then climbs back to
					// Stage.SCALE and starts shrinking again. stop holds the current direction.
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
					// Grows one step per Draw. Once scale is back at Stage.SCALE, the marble
					// switches to normal and stays full size.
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
			// scale / Stage.SCALE is the fraction of full size. The image is that fraction of SIZE
			// wide and high and is shifted by half the leftover space, so a half-size marble sits
			// a quarter cell in from each edge and stays centred.
			g.DrawImage(picture, currentx + Stage.OFFSET + (Stage.SIZE - (Stage.SIZE * (scale / Stage.SCALE))) / 2, currenty + Stage.OFFSET + (Stage.SIZE - (Stage.SIZE * (scale / Stage.SCALE))) / 2, Stage.SIZE * (scale / Stage.SCALE), Stage.SIZE * (scale / Stage.SCALE));
		}
		
		public void FillMarblesList()
		{
			// Each colour bonus lists its own two colours plus the allmarbles and dynamit bonus
			// types. allmarbles and dynamit each list all eight colours and every bonus type
			// except themselves.
			switch (bonusType)
			{
				case BonusType.red_green:
					marbleList = new List<MarblesType>();
					marbleList.Add(MarblesType.red);
					marbleList.Add(MarblesType.green);
					bonusList = new List<BonusType>();
					bonusList.Add(BonusType.allmarbles);
					bonusList.Add(BonusType.dynamit);
					break;
				case BonusType.blue_pink:
					marbleList = new List<MarblesType>();
					marbleList.Add(MarblesType.blue);
					marbleList.Add(MarblesType.pink);
					bonusList = new List<BonusType>();
					bonusList.Add(BonusType.allmarbles);
					bonusList.Add(BonusType.dynamit);
					break;
				case BonusType.brown_yellow:
					marbleList = new List<MarblesType>();
					marbleList.Add(MarblesType.brown);
					marbleList.Add(MarblesType.yellow);
					bonusList = new List<BonusType>();
					bonusList.Add(BonusType.allmarbles);
					bonusList.Add(BonusType.dynamit);
					break;
				case BonusType.gray_orange:
					marbleList = new List<MarblesType>();
					marbleList.Add(MarblesType.gray);
					marbleList.Add(MarblesType.orange);
					bonusList = new List<BonusType>();
					bonusList.Add(BonusType.allmarbles);
					bonusList.Add(BonusType.dynamit);
					break;
				case BonusType.allmarbles:
					marbleList = new List<MarblesType>();
					marbleList.Add(MarblesType.gray);
					marbleList.Add(MarblesType.green);
					marbleList.Add(MarblesType.brown);
					marbleList.Add(MarblesType.yellow);
					marbleList.Add(MarblesType.red);
					marbleList.Add(MarblesType.orange);
					marbleList.Add(MarblesType.blue);
					marbleList.Add(MarblesType.pink);
					bonusList = new List<BonusType>();
					bonusList.Add(BonusType.brown_yellow);
					bonusList.Add(BonusType.gray_orange);
					bonusList.Add(BonusType.red_green);
					bonusList.Add(BonusType.blue_pink);
					bonusList.Add(BonusType.dynamit);
					break;
				case BonusType.dynamit:
					marbleList = new List<MarblesType>();
					marbleList.Add(MarblesType.gray);
					marbleList.Add(MarblesType.green);
					marbleList.Add(MarblesType.brown);
					marbleList.Add(MarblesType.yellow);
					marbleList.Add(MarblesType.red);
					marbleList.Add(MarblesType.orange);
					marbleList.Add(MarblesType.blue);
					marbleList.Add(MarblesType.pink);
					bonusList = new List<BonusType>();
					bonusList.Add(BonusType.brown_yellow);
					bonusList.Add(BonusType.gray_orange);
					bonusList.Add(BonusType.red_green);
					bonusList.Add(BonusType.blue_pink);
					bonusList.Add(BonusType.allmarbles);
					break;
			}
		}
	}
}
