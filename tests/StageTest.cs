/*
 * Checks Stage's rules on boards laid out by Board: moves along a found path, clearing runs in a
 * row, column or diagonal, bonus and bomb pieces, the end of the game on a full board and the
 * colours dealt at start. Search is called directly when only line clearing is tested. Board.Move
 * runs Update until the animation stops, so a whole turn, the preview landing included, is checked
 * there. One case runs PathFinderFast on a grid of its own.
 */
using System.Collections.Generic;
using System.Drawing;
using Algorithms;
using NUnit.Framework;

namespace Marbles.Tests
{
    [TestFixture]
    public class StageTest
    {
        [Test]
        public void MovedMarbleTravelsAroundAnotherAndThePreviewLands()
        {
            Stage stage = Board.Empty();
            Board.Put(stage, 0, 0, MarblesType.red);
            // Blue stands in the cell between the red marble and its target (2, 0), so red cannot
            // go straight there.
            Board.Put(stage, 1, 0, MarblesType.blue);
            Board.Preview(stage, MarblesType.green, MarblesType.gray, MarblesType.pink);

            Marble red = stage.marbles[0, 0];

            Board.Move(stage, 0, 0, 2, 0);

            // The same Marble object ends in the target cell, with its pixels at 2 × 40 = 80.
            Assert.AreSame(red, stage.marbles[2, 0]);
            Assert.AreEqual(new Point(80, 0), new Point(red.currentx, red.currenty));
            // The old cell holds another piece now: an empty one, or a previewed one that landed.
            Assert.AreNotSame(red, stage.marbles[0, 0]);
            // The two pieces plus three landed from the preview make five, and a new preview of
            // three is dealt.
            Assert.AreEqual(5, Board.Pieces(stage));
            Assert.AreEqual(3, stage.new_marbles.Count);
        }

        [Test]
        public void WalledOffTargetMovesNothingAndClearsThePick()
        {
            Stage stage = Board.Empty();
            // Blue at (1, 0) and (0, 1) shut (0, 0) off from orthogonal steps, while (1, 1) stays
            // free. Because a diagonal step would get through, this test also pins that moves only
            // go orthogonally.
            Board.Put(stage, 1, 0, MarblesType.blue);
            Board.Put(stage, 0, 1, MarblesType.blue);
            Board.Put(stage, 5, 5, MarblesType.red);

            Board.Move(stage, 5, 5, 0, 0);

            Assert.AreEqual(MarblesType.red, stage.marbles[5, 5].type);
            Assert.AreEqual(MarblesType.empty, stage.marbles[0, 0].type);
            Assert.AreEqual(3, Board.Pieces(stage));
            // A failed move resets both move points to -1.
            Assert.AreEqual(-1, stage.m_firstM.X);
            Assert.AreEqual(-1, stage.m_secondM.X);
        }

        [Test]
        public void PathIsShortestOrthogonalFromEndBackToStart()
        {
            // Cells outside 10 × 10 stay 0, which PathFinderFast treats as blocked. The test holds
            // only while Stage.EMPTY is non-zero and Stage.BUSY is 0.
            byte[,] grid = new byte[16, 16];
            for (int x = 0; x < 10; x++)
                for (int y = 0; y < 10; y++)
                    grid[x, y] = Stage.EMPTY;
            // A wall on column 1 with its gap at the bottom.
            for (int y = 0; y < 9; y++)
                grid[1, y] = Stage.BUSY;
            PathFinderFast finder = new PathFinderFast(grid);
            finder.Formula = HeuristicFormula.Manhattan;
            finder.Diagonals = false;

            List<PathFinderNode> path = finder.FindPath(new Point(0, 0), new Point(2, 0));

            // The path goes down column 0 to row 9, through the gap, then up column 2: 9 + 2 + 9 =
            // 20 steps, or 21 cells with both ends.
            Assert.AreEqual(21, path.Count);
            Assert.AreEqual(2, path[0].X);
            Assert.AreEqual(0, path[path.Count - 1].X);
            for (int i = 1; i < path.Count; i++)
                Assert.AreEqual(1, System.Math.Abs(path[i].X - path[i - 1].X) + System.Math.Abs(path[i].Y - path[i - 1].Y));
            // (1, 0) is part of the wall, so the end is blocked and FindPath returns null before
            // searching.
            Assert.IsNull(finder.FindPath(new Point(0, 0), new Point(1, 0)));
        }

        [Test]
        public void FiveInARowColumnOrEitherDiagonalClearAndScore()
        {
            // Direction and length of the run.
            int[][] runs = { new int[] { 1, 0, 6 }, new int[] { 0, 1, 5 }, new int[] { 1, 1, 5 }, new int[] { -1, 1, 6 } };
            foreach (int[] d in runs)
            {
                Stage stage = Board.Empty();
                int x0 = d[0] < 0 ? 8 : 1;
                for (int i = 0; i < d[2]; i++)
                    Board.Put(stage, x0 + d[0] * i, 2 + d[1] * i, MarblesType.green);
                Board.Put(stage, 9, 9, MarblesType.red);

                Assert.IsTrue(stage.Search());

                Assert.AreEqual(d[2] * 10, stage.m_points, "direction {0},{1}", d[0], d[1]);
                Assert.AreEqual(1, Board.Pieces(stage), "direction {0},{1}", d[0], d[1]);
            }

            Stage four = Board.Empty();
            for (int i = 0; i < 4; i++)
                Board.Put(four, i, 0, MarblesType.green);
            // Four in a row is not a line: Search reports nothing and leaves all four.
            Assert.IsFalse(four.Search());
            Assert.AreEqual(4, Board.Pieces(four));
        }

        [Test]
        public void MoveThatClearsALineSpawnsNothing()
        {
            Stage stage = Board.Empty();
            for (int i = 0; i < 4; i++)
                Board.Put(stage, i, 0, MarblesType.yellow);
            Board.Put(stage, 4, 5, MarblesType.yellow);
            Board.Preview(stage, MarblesType.green, MarblesType.gray, MarblesType.pink);

            // Moving the fifth yellow into (4, 0) clears all five for 50 points. Nothing from the
            // preview lands, so the board ends empty.
            Board.Move(stage, 4, 5, 4, 0);

            Assert.AreEqual(0, Board.Pieces(stage));
            Assert.AreEqual(50, stage.m_points);
        }

        /// <summary>
        /// Two pieces of the colour, the red_green bonus, then two more: this is a run of five only
        /// if the bonus counts as that colour.
        /// </summary>
        private static Stage RunAroundRedGreenBonus(MarblesType colour)
        {
            Stage stage = Board.Empty();
            Board.Put(stage, 0, 0, colour);
            Board.Put(stage, 1, 0, colour);
            Board.Put(stage, 2, 0, Board.NewBonus(BonusType.red_green));
            Board.Put(stage, 3, 0, colour);
            Board.Put(stage, 4, 0, colour);
            return stage;
        }

        [Test]
        public void ColourPairBonusJoinsItsColoursAndEndsAnother()
        {
            Stage stage = RunAroundRedGreenBonus(MarblesType.red);
            Assert.IsTrue(stage.Search());
            Assert.AreEqual(50, stage.m_points);
            Assert.AreEqual(0, Board.Pieces(stage));

            Stage other = RunAroundRedGreenBonus(MarblesType.blue);
            // Blue is not in the pair, so the bonus splits the run into two pairs and nothing
            // clears.
            Assert.IsFalse(other.Search());
            Assert.AreEqual(5, Board.Pieces(other));
        }

        [Test]
        public void AllMarblesBonusStartsARunOfAnyColour()
        {
            Stage stage = Board.Empty();
            // The allmarbles bonus heads a column of four brown; it counts as brown, so all five
            // clear.
            Board.Put(stage, 0, 3, Board.NewBonus(BonusType.allmarbles));
            for (int i = 1; i < 5; i++)
                Board.Put(stage, 0, 3 + i, MarblesType.brown);
            Assert.IsTrue(stage.Search());
            Assert.AreEqual(0, Board.Pieces(stage));
        }

        [Test]
        public void DynamiteInARunClearsEveryMarbleOfItsColour()
        {
            Stage stage = Board.Empty();
            for (int i = 0; i < 4; i++)
                Board.Put(stage, i, 0, MarblesType.pink);
            Board.Put(stage, 4, 0, Board.NewBonus(BonusType.dynamit));
            Board.Put(stage, 7, 7, MarblesType.pink);
            Board.Put(stage, 8, 8, MarblesType.blue);

            Assert.IsTrue(stage.Search());

            // Four pink and the dynamite make a run of five, for 50 points. The dynamite also
            // clears the pink marble at (7, 7), away from the run, but not the blue one.
            Assert.AreEqual(50, stage.m_points);
            Assert.AreEqual(MarblesType.empty, stage.marbles[7, 7].type);
            Assert.AreEqual(MarblesType.blue, stage.marbles[8, 8].type);
        }

        [Test]
        public void MovedBombClearsItsRowOrColumn()
        {
            foreach (BombType kind in new BombType[] { BombType.horisontalbomb, BombType.verticalbomb })
            {
                Stage stage = Board.Empty();
                Bomb bomb = new Bomb();
                bomb.bombType = kind;
                Board.Put(stage, 0, 0, bomb);
                // Reds at (2, 4) and (7, 4) share the target's row, and reds at (3, 1) and (3, 8)
                // its column. The bomb moved to (3, 4) clears one pair, for 10 points. It sets
                // sbonus and leaves only the other pair, so the bomb itself is gone.
                Board.Put(stage, 2, 4, MarblesType.red);
                Board.Put(stage, 7, 4, MarblesType.red);
                Board.Put(stage, 3, 1, MarblesType.red);
                Board.Put(stage, 3, 8, MarblesType.red);

                Board.Move(stage, 0, 0, 3, 4);

                Assert.AreEqual(10, stage.m_points, kind.ToString());
                Assert.IsTrue(stage.sbonus, kind.ToString());
                Assert.AreEqual(2, Board.Pieces(stage), kind.ToString());
                if (kind == BombType.horisontalbomb)
                    Assert.AreEqual(MarblesType.red, stage.marbles[3, 1].type);
                else
                    Assert.AreEqual(MarblesType.red, stage.marbles[2, 4].type);
            }
        }

        [Test]
        public void FullBoardWithNoLineEndsTheGame()
        {
            Stage stage = Board.Empty();
            Board.FillWithNoLine(stage);

            // One Update on a full board with no line moves the game to end_game.
            stage.Update();

            Assert.AreEqual(GameState.end_game, stage.gameState);
        }

        [Test]
        public void StartingMarblesCanBeBrown()
        {
            Stage stage = new Stage();
            bool brown = false;
            // Deals up to 200 fresh starts and passes on the first with a brown marble, so brown
            // must be among the colours a start can deal.
            for (int i = 0; i < 200 && !brown; i++)
            {
                stage.NewStage();
                foreach (Marble m in stage.marbles)
                    brown |= m.type == MarblesType.brown;
            }
            Assert.IsTrue(brown);
        }
    }
}
