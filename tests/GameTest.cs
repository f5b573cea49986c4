/*
 * Opens the game window as Program.Main does and drives it through its own controls. Ui raises
 * clicks by reflection, and a DialogWatch answers modal dialogs from a timer that ticks while the
 * dialog's message loop runs. Each test gets a fresh Form1 in SetUp, which TearDown disposes.
 * Sound is checked on standard output: the sound library used here writes one line with the byte
 * count on each Play, so tests swap Console.Out and restore it in finally. Score requests go
 * through the default proxy to the local score server set up once for all tests.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using NUnit.Framework;

namespace Marbles.Tests
{
    /// <summary>
    /// The game window as Program.Main opens it, driven through its own controls.
    /// </summary>
    [TestFixture]
    public class GameTest
    {
        private Form1 form;
        private MyPanel panel;

        [SetUp]
        public void Open()
        {
            form = new Form1();
            form.Show();
            // Ui.Find searches nested controls too and takes the first match, so a renamed control
            // makes this line fail with an index error.
            panel = Ui.Find<MyPanel>(form, "myPanel1");
        }

        [TearDown]
        public void CloseForm()
        {
            form.Dispose();
        }

        [Test]
        public void StartShowsFiveMarblesAndThreeInThePreview()
        {
            NextMarbles preview = Ui.Find<NextMarbles>(form, "nextMarbles1");
            // The preview keeps its marbles in a non-public field, read by reflection; if that
            // field is renamed, GetField returns null and this line throws.
            List<Marble> shown = (List<Marble>)typeof(NextMarbles).GetField("new_marble", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(preview);

            // A new game must show five pieces on the board, three in the preview and zero points;
            // the client size pins the window's layout.
            Assert.AreEqual(new Size(770, 610), form.ClientSize);
            Assert.AreEqual(5, Board.Pieces(panel.stage));
            Assert.AreEqual(3, shown.Count);
            Assert.AreEqual(0, panel.stage.m_points);
        }

        [Test]
        public void SoundButtonMutesAndSwitchesItsIcon()
        {
            PanelSound button = Ui.Find<PanelSound>(form, "panelSound1");
            // Output is captured from here on, so each sound played adds one line with its byte
            // count.
            StringWriter output = new StringWriter();
            TextWriter console = Console.Out;
            Console.SetOut(output);
            try
            {
                panel.stage.playSoundFromResource(SoundType.unable_move);
                // Polls up to 50 × 20 ms = 1 s and stops as soon as any line appears, since the
                // line may come after the call returns.
                for (int i = 0; i < 50 && output.ToString() == ""; i++)
                    Thread.Sleep(20);
                StringAssert.Contains("844 bytes", output.ToString());

                // The click mutes; the picked sound played next must leave no line of its byte
                // count, which is checked after 300 ms.
                Ui.MouseClick(button, 5, 5);
                panel.stage.playSoundFromResource(SoundType.picked);
                Thread.Sleep(300);
                StringAssert.DoesNotContain("444 bytes", output.ToString());
            }
            finally
            {
                Console.SetOut(console);
            }

            Assert.IsFalse(panel.stage.m_sound);
            // The button is drawn to a bitmap, and its pixel (1, 1) is compared with the sound_off
            // image to prove the icon switched.
            Bitmap icon = new Bitmap(button.Width, button.Height);
            button.DrawToBitmap(icon, new Rectangle(0, 0, icon.Width, icon.Height));
            Assert.AreEqual(Properties.Resources.sound_off.GetPixel(1, 1), icon.GetPixel(1, 1));
        }

        [Test]
        public void TipComesBackUntilItsBoxIsTicked()
        {
            Stage stage = panel.stage;
            Point cell = new Point(-1, -1);
            // Takes a cell holding a marble from its pixel position divided by Stage.SIZE; the
            // last such cell found is kept.
            foreach (Marble m in stage.marbles)
                if (m.type != MarblesType.empty)
                    cell = new Point(m.currentx / Stage.SIZE, m.currenty / Stage.SIZE);
            // Stage.SIZE is 40, as the 2 × 40 = 80 check in StageTest shows, so adding 20 clicks
            // the centre of the cell.
            int x = cell.X * Stage.SIZE + 20, y = cell.Y * Stage.SIZE + 20;

            // The tip dialog opens on the first two picks; its box is ticked in round 1, so in
            // round 2 it opens no more (Seen 1, 1, then 0).
            for (int round = 0; round < 3; round++)
            {
                using (DialogWatch watch = Ui.OnDialog<popupForm1>(p =>
                {
                    Ui.Find<CheckBox>(p, "CBAgain").Checked = round == 1;
                    Ui.Click(Ui.Find<GameButton>(p, "bok1"));
                }))
                {
                    Ui.MouseClick(panel, x, y);
                    Assert.AreEqual(round < 2 ? 1 : 0, watch.Seen, "round {0}", round);
                }
                // The pick happens whether or not a tip was shown first.
                Assert.IsTrue(stage.m_picked);
                Assert.AreEqual(MarbleState.picked, stage.marbles[cell.X, cell.Y].marbleState);

                // Clicking the picked marble again cancels the pick.
                Ui.MouseClick(panel, x, y);
                Assert.IsFalse(stage.m_picked);
                Assert.AreEqual(-1, panel.xf);
            }
        }

        [Test]
        public void SecondClickOnATakenCellPlaysUnableMoveAndSendsNothing()
        {
            Stage stage = panel.stage;
            Board.Clear(stage);
            Board.Put(stage, 0, 0, MarblesType.red);
            Board.Put(stage, 5, 5, Board.NewBonus(BonusType.allmarbles));
            // The entry marks the red marble's tip as already answered; this test has no
            // DialogWatch, so an open tip dialog would block the click.
            panel.tipses[typeof(Marble)].Add(MarblesType.red.ToString(), true);
            StringWriter output = new StringWriter();
            TextWriter console = Console.Out;
            Console.SetOut(output);
            try
            {
                // The first click picks the red marble in cell (0, 0); the second hits cell (5,
                // 5), at 5 × 40 + 20 = 220, which the bonus holds.
                Ui.MouseClick(panel, 20, 20);
                Ui.MouseClick(panel, 220, 220);
                // The panel itself refuses the cell: no move is handed to the stage.
                Assert.AreEqual(-1, stage.m_secondM.X);
                Assert.IsFalse(stage.m_picked);
                // Waits up to 1 s for the unable_move sound's line.
                for (int i = 0; i < 50 && !output.ToString().Contains("844 bytes"); i++)
                    Thread.Sleep(20);
                StringAssert.Contains("844 bytes", output.ToString());
            }
            finally
            {
                Console.SetOut(console);
            }
        }

        [Test]
        public void FullBoardOpensTheScoreDialogThenGameOver()
        {
            Stage stage = panel.stage;
            // Every cell is filled with no line of one colour, so no move is left; the dialog must
            // then show the 230 points.
            Board.FillWithNoLine(stage);
            stage.m_points = 230;
            string points = null;

            using (DialogWatch watch = Ui.OnDialog<HighScore>(hs =>
            {
                points = hs.m_points;
                Ui.Click(Ui.Find<GameButton>(hs, "bok1"));
            }))
            {
                // Two frames are run; StageTest shows one update is enough to reach end_game, and
                // the score dialog is due from that state.
                form.UpdateFrame();
                form.UpdateFrame();
                Assert.AreEqual(1, watch.Seen);
            }

            Assert.AreEqual("230", points);
            Assert.AreEqual(GameState.game_over, stage.gameState);
            // Once the game is over, a click on a marble no longer picks it.
            Ui.MouseClick(panel, 20, 20);
            Assert.IsFalse(stage.m_picked);
        }

        [Test]
        public void EndGameButtonTakesThePointsThenOnlyShowsTheList()
        {
            // The first press of the end-game button opens the dialog with saving on and ends the
            // game. The second press only shows the list (m_save off), still with the 70 points.
            panel.stage.m_points = 70;
            List<HighScore> dialogs = new List<HighScore>();

            using (Ui.OnDialog<HighScore>(hs =>
            {
                dialogs.Add(hs);
                Ui.Click(Ui.Find<GameButton>(hs, "bok1"));
            }))
            {
                GameButton endGame = Ui.Find<GameButton>(form, "gameButton2");
                Ui.MouseClick(endGame, 5, 5);
                Assert.AreEqual(GameState.game_over, panel.stage.gameState);
                Ui.MouseClick(endGame, 5, 5);
            }

            // The game window answers clicks again once the dialog is gone.
            Assert.IsTrue(form.Enabled);
            Assert.AreEqual(2, dialogs.Count);
            Assert.IsTrue(dialogs[0].m_save);
            Assert.AreEqual("70", dialogs[0].m_points);
            Assert.IsFalse(dialogs[1].m_save);
            Assert.AreEqual("70", dialogs[1].m_points);
        }

        [Test]
        public void HighScoresButtonListsBestFirst()
        {
            // The host in these URLs is not contacted: the default proxy sends both requests to
            // the local score server. 900002 and 900001 are above every other score the tests
            // store, so they lead the best ten.
            HighScore.FetchPage("http://scores.example/free/games/set.php?n=Low&s=900001&g=1", 10000);
            HighScore.FetchPage("http://scores.example/free/games/set.php?n=High&s=900002&g=1", 10000);
            HighScore shown = null;

            using (Ui.OnDialog<HighScore>(hs =>
            {
                shown = hs;
                Ui.Click(Ui.Find<GameButton>(hs, "bok1"));
            }))
            {
                Ui.Click(Ui.Find<GameButton>(form, "gameButton3"));
            }

            Assert.IsFalse(shown.m_save);
            Assert.AreEqual("High", shown.scores[0].name);
            // The higher score comes first and the lower second.
            Assert.AreEqual("900001", shown.scores[1].points);
        }

        [Test]
        public void NewGameButtonStartsAFreshBoard()
        {
            Stage stage = panel.stage;
            // Leftovers of a finished game: points, game_over and seven red marbles in row 9. The
            // new-game button must reset all of them and deal five pieces and three previews.
            stage.m_points = 40;
            stage.gameState = GameState.game_over;
            for (int x = 0; x < 7; x++)
                Board.Put(stage, x, 9, MarblesType.red);

            Ui.Click(Ui.Find<GameButton>(form, "gameButton1"));

            Assert.AreEqual(0, stage.m_points);
            Assert.AreEqual(GameState.play, stage.gameState);
            Assert.AreEqual(5, Board.Pieces(stage));
            Assert.AreEqual(3, stage.new_marbles.Count);
        }

        [Test]
        public void AboutOpensAndItsCloseButtonClosesIt()
        {
            using (DialogWatch watch = Ui.OnDialog<AboutForm>(about => Ui.Click(Ui.Find<GameButton>(about, "gameButton1"))))
            {
                // gameButton6 opens the about dialog, and that dialog's own gameButton1 closes it,
                // so this click returns.
                Ui.Click(Ui.Find<GameButton>(form, "gameButton6"));
                Assert.AreEqual(1, watch.Seen);
            }
        }

        [Test]
        public void MainMovesTheBoardUntilTheCloseButtonEndsIt()
        {
            Stage stage = null;
            Marble moved = null;
            int ticks = 0;
            // Program.Main creates its own Form1 and runs its own loop, so this test steers it
            // from a timer. Application.DoEvents in that loop lets the timer tick. The timer looks
            // for the visible Form1 that is not the SetUp one and lays out the move on its first
            // tick.
            System.Windows.Forms.Timer user = new System.Windows.Forms.Timer();
            user.Interval = 50;
            user.Tick += delegate
            {
                foreach (Form f in Application.OpenForms)
                {
                    if (f is Form1 && f != form && f.Visible)
                    {
                        if (stage == null)
                        {
                            // A marble is sent across the board, as two clicks do.
                            stage = Ui.Find<MyPanel>(f, "myPanel1").stage;
                            Board.Clear(stage);
                            Board.Put(stage, 0, 0, MarblesType.red);
                            moved = stage.marbles[0, 0];
                            // Setting both move points is what two clicks do, so the next frames
                            // of Main's loop move the marble.
                            stage.m_firstM = new Point(0, 0);
                            stage.m_secondM = new Point(9, 9);
                        }
                        else if (stage.marbles[9, 9] == moved || ++ticks > 100)
                        {
                            user.Stop();
                            // gameButton4 closes the window, which makes form.Created false and
                            // ends Main's loop.
                            Ui.Click(Ui.Find<GameButton>(f, "gameButton4"));
                        }
                        return;
                    }
                }
            };
            user.Start();

            // Main is private and static, so it is invoked by reflection; it returns only once its
            // window is gone.
            typeof(Program).GetMethod("Main", BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, null);

            user.Dispose();
            // The same object is looked for: a preview marble may land on (0, 0) after the move.
            Assert.AreSame(moved, stage.marbles[9, 9]);
        }
    }
}
