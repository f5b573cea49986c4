/*
 * Serves as the game's Windows Forms surface: it paints the background, the stage and any overlay,
 * turns mouse clicks into a two-click selection, and advances the stage whenever Tick is called.
 * The first click stores the cell in xf, yf and stage.m_firstM and puts that marble into its
 * picked state. The second click either hands an empty destination to stage.m_secondM or cancels;
 * in every case all four coordinates go back to -1. The first time a kind of piece is clicked, a
 * modal tip popup appears, and an OK answer is remembered in tipses. A special-bonus banner blocks
 * clicks until a two-second timer clears stage.sbonus.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Threading;
using System.Windows.Forms;

namespace Marbles
{
	class MyPanel : Panel
	{
		public Stage stage = new Stage();

		/// <summary>
		/// -1 marks no cell. xf, yf hold the first click and xs, ys the second.
		/// </summary>
		public int xf = -1;
		public int yf = -1;
		public int xs = -1;
		public int ys = -1;

		//zawiera wszystkie slowniki odpowiadajace za tipsy
		public Dictionary<Type, Dictionary<string, bool>> tipses = new Dictionary<Type, Dictionary<string, bool>>();

		private Bitmap m_tlo = new Bitmap(Properties.Resources.ze_ramkou);
		private Bitmap m_high_score = new Bitmap(Properties.Resources.High_scores);
		private Bitmap m_game_over = Properties.Resources.game_over;
		private Bitmap m_special_bonus = Properties.Resources.special_bonus;
		private System.Windows.Forms.Timer m_timer1;
		public MyPanel()
		{
			// Double buffering with all painting done in OnPaint keeps the frequent Invalidate
			// redraws from flickering.
			SetStyle(ControlStyles.UserPaint | ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer, true);
			UpdateStyles();

			// Locks the panel to the background image's size.
			MaximumSize = MinimumSize = Size = new Size(m_tlo.Width, m_tlo.Height);

			// Every clickable piece type needs a key here; a click on a type without one throws
			// "brak slownika".
			tipses.Add(typeof(Marble), new Dictionary<string, bool>());
			tipses.Add(typeof(Bonus), new Dictionary<string, bool>());
			tipses.Add(typeof(Bomb), new Dictionary<string, bool>());
		}
		#region rysowanie
		//////////RYSOWANIE
		protected override void OnPaint(PaintEventArgs e)
		{
			Graphics g = e.Graphics;
			// Drawing order sets the layering: background first, then the stage, then the
			// game-over and special-bonus images on top, each centred on the background.
			g.DrawImageUnscaled(m_tlo, 0, 0);
			stage.Draw(g);
			if (stage.gameState == GameState.game_over)
			{
				g.DrawImageUnscaled(m_game_over, (m_tlo.Width - m_game_over.Width) / 2, (m_tlo.Height - m_game_over.Height) / 2);
			}
			if (stage.sbonus)
			{
				g.DrawImageUnscaled(m_special_bonus, (m_tlo.Width - m_special_bonus.Width) / 2, (m_tlo.Height - m_special_bonus.Height) / 2);
			}

			// The null check keeps it to one timer per banner. Its tick clears sbonus after 2000
			// ms and drops the timer so a later banner can start a new one.
			if (stage.sbonus && m_timer1 == null)
			{
				m_timer1 = new System.Windows.Forms.Timer();
				m_timer1.Tick += new EventHandler(m_timer1_Tick);
				m_timer1.Interval = 2000;
				m_timer1.Start();
			}
		}

		#endregion

		protected override void OnMouseClick(MouseEventArgs e)
		{
			// A first click is accepted only when nothing is picked, no banner is showing and the
			// game is in play.
			if (!stage.m_picked && xf == -1 && yf == -1 && !stage.sbonus && stage.gameState == GameState.play)
			{
				// Pixels become cells by integer division. A click on the far right or bottom edge
				// can yield WIDTH or HEIGHT, which is pulled back to the last cell.
				xf = e.X / Stage.SIZE;
				yf = e.Y / Stage.SIZE;

				if (xf == Stage.WIDTH)
					xf--;
				if (yf == Stage.HEIGHT)
					yf--;
				// Bonus and Bomb pieces are selectable even when their type field is empty.
				if (stage.marbles[xf, yf].type != MarblesType.empty
					|| stage.marbles[xf, yf].GetType() == typeof(Bonus)
					|| stage.marbles[xf, yf].GetType() == typeof(Bomb))
				{
					if (tipses.ContainsKey(stage.marbles[xf, yf].GetType()))
					{

						//tip odnosnie zwykłej kulki
						if (stage.marbles[xf, yf].GetType() == typeof(Marble))
						{
							// The plain-marble tip appears only while its dictionary is empty. OK
							// stores the clicked colour, so one acknowledgement silences it for
							// every colour; any other answer lets it show again next time.
							if (tipses[stage.marbles[xf, yf].GetType()].Count == 0)
							{
								Marble m = stage.marbles[xf, yf];
								Dictionary<string, bool> tips = tipses[m.GetType()];
								popupForm1 p = new popupForm1();
								p.StartPosition = FormStartPosition.Manual;
								// The popup sits one cell to the left of and 15 pixels above the
								// clicked cell, converted to screen coordinates.
								p.Location = PointToScreen(new Point(xf * Stage.SIZE - Stage.SIZE, yf * Stage.SIZE - 15));
								p.Set_Up(1);
								if (p.ShowDialog() == DialogResult.OK)
								{
									tips.Add(stage.marbles[xf, yf].type.ToString(), true);
								}
								p.Dispose();
							}
						}

						//tip odnosnie bonusu
						else if (stage.marbles[xf, yf].GetType() == typeof(Bonus))
						{
							Bonus b = stage.marbles[xf, yf] as Bonus;
							Dictionary<string, bool> tips = tipses[b.GetType()];
							//bonus na wszystkie kulki
							if (b.bonusType == BonusType.allmarbles)
							{
								if (!tips.ContainsKey(BonusType.allmarbles.ToString()))
								{
									popupForm1 p = new popupForm1();
									p.StartPosition = FormStartPosition.Manual;
									p.Location = PointToScreen(new Point(xf * Stage.SIZE - Stage.SIZE, yf * Stage.SIZE - 15));
									p.Set_Up(3);
									if (p.ShowDialog() == DialogResult.OK)
									{
										tips.Add(BonusType.allmarbles.ToString(), true);
									}
									p.Dispose();
								}
							}
							//bomba
							else if (b.bonusType == BonusType.dynamit)
							{
								if (!tips.ContainsKey(BonusType.dynamit.ToString()))
								{
									popupForm1 p = new popupForm1();
									p.StartPosition = FormStartPosition.Manual;
									p.Location = PointToScreen(new Point(xf * Stage.SIZE - Stage.SIZE, yf * Stage.SIZE - 15));
									p.Set_Up(4);
									if (p.ShowDialog() == DialogResult.OK)
									{
										tips.Add(BonusType.dynamit.ToString(), true);
									}
									p.Dispose();
								}
							}
							//bonusy kolorowe
							else if (!tips.ContainsKey(b.bonusType.ToString()))
							{
								// The four colour bonuses share tip 2. OK records all four names
								// at once, so none of them shows it again and these Adds never
								// meet an existing key.
								popupForm1 p = new popupForm1();
								p.StartPosition = FormStartPosition.Manual;
								p.Location = PointToScreen(new Point(xf * Stage.SIZE - Stage.SIZE, yf * Stage.SIZE - 15));
								p.Set_Up(2);
								if (p.ShowDialog() == DialogResult.OK)
								{
									tips.Add(BonusType.blue_pink.ToString(), true);
									tips.Add(BonusType.brown_yellow.ToString(), true);
									tips.Add(BonusType.gray_orange.ToString(), true);
									tips.Add(BonusType.red_green.ToString(), true);
								}
								p.Dispose();
							}
						}

						//tip odnosnie bomby
						else if (stage.marbles[xf, yf].GetType() == typeof(Bomb))
						{
							if (tipses[stage.marbles[xf, yf].GetType()].Count == 0)
							{
								Bomb m = stage.marbles[xf, yf] as Bomb;
								Dictionary<string, bool> tips = tipses[m.GetType()];
								popupForm1 p = new popupForm1();
								p.StartPosition = FormStartPosition.Manual;
								p.Location = PointToScreen(new Point(xf * Stage.SIZE - Stage.SIZE, yf * Stage.SIZE - 15));
								p.Set_Up(5);
								if (p.ShowDialog() == DialogResult.OK)
								{
									tips.Add(stage.marbles[xf, yf].type.ToString(), true);
								}
								p.Dispose();
							}
						}
						else throw new Exception("nieznany typ");
					}
					else
					{
						throw new Exception("brak slownika");
					}

					// Runs after any tip dialog closes, whatever the answer.
					stage.m_firstM.X = xf;
					stage.m_firstM.Y = yf;
					stage.m_picked = true;
					stage.marbles[xf, yf].marbleState = MarbleState.picked;
					stage.playSoundFromResource(SoundType.picked);
				}
				else
				{
					// Clicking an empty plain cell selects nothing.
					xf = -1;
					yf = -1;
					stage.m_picked = false;

				}
			}
			else if (stage.m_picked && xf != -1 && yf != -1 && !stage.sbonus && stage.gameState == GameState.play)
			{
				xs = e.X / Stage.SIZE;
				ys = e.Y / Stage.SIZE;
				if (xs == Stage.WIDTH)
					xs--;
				if (ys == Stage.HEIGHT)
					ys--;
				// Clicking the picked cell again deselects it and lets it grow back to full size.
				if (xf == xs && yf == ys)
				{
					stage.m_picked = false;
					stage.marbles[xs, ys].marbleState = MarbleState.returnToOS;
					xf = -1;
					yf = -1;
					xs = -1;
					ys = -1;
				}
				else
				{
					// Only an empty plain cell is a valid target. It is stored in m_secondM; no
					// move is started in this method.
					if (stage.marbles[xs, ys].type == MarblesType.empty
						&& stage.marbles[xs, ys].GetType() != typeof(Bonus)
						&& stage.marbles[xs, ys].GetType() != typeof(Bomb))
					{
						stage.marbles[xf, yf].marbleState = MarbleState.returnToOS;
						stage.m_secondM.X = xs;
						stage.m_secondM.Y = ys;
						stage.m_picked = false;
						xs = -1;
						ys = -1;
						xf = -1;
						yf = -1;
					}
					else //nie mozna kliknac na takiego marbla
					{
						// Any occupied target cancels the selection with a sound instead of
						// switching the selection to the new piece.
						stage.playSoundFromResource(SoundType.unable_move);
						stage.m_picked = false;
						stage.marbles[xf, yf].marbleState = MarbleState.returnToOS;
						xf = -1;
						yf = -1;
						xs = -1;
						ys = -1;
					}
				}

			}
		}
		public void Tick()
		{
			//do high score
			if(GameState.end_game == stage.gameState)
			{
				// Runs once, because switching to game_over afterwards keeps the modal high-score
				// dialog from reopening; OnPaint then draws the game-over image. stage.DrawPoints
				// is pointed at the dialog's Set_Up before stage.Points() is called.
				HighScore s = new HighScore(true);
				s.StartPosition = FormStartPosition.CenterParent;
				stage.DrawPoints = s.Set_Up;
				stage.Points();
				s.ShowDialog();
				s.Dispose();
				stage.gameState = GameState.game_over;
			}
			// The stage advances on every tick, even right after the dialog, and Invalidate queues
			// the repaint.
			stage.Update();
			Invalidate();
		}
		internal void NewGame()
		{
			// Clears the score, the selection (both here and in the stage) and the banner flag
			// before NewStage rebuilds the board.
			stage.m_points = 0;
			stage.m_firstM.X = -1;
			stage.m_firstM.Y = -1;
			stage.m_secondM.X = -1;
			stage.m_secondM.Y = -1;
			stage.m_picked = false;
			stage.gameState = GameState.play;
			xf = -1;
			yf = -1;
			xs = -1;
			ys = -1;
			stage.sbonus = false;
			stage.NewStage();
			Invalidate();
		}

		private void m_timer1_Tick(object sender, EventArgs e)
		{
			// Fires once per banner. Nulling the timer lets OnPaint create a fresh one the next
			// time sbonus is set.
			stage.sbonus = false;
			m_timer1.Stop();
			m_timer1.Dispose();
			m_timer1 = null;
		}
		internal void HighScore()
		{
			// Only sets the state and requests a repaint.
			stage.gameState = GameState.high_score;
			Invalidate();
		}
	}
}
