/*
 * Submits scores through a HighScore dialog opened with saving on, then reads the list back from
 * one opened with saving off; both talk to the local score server. Submit wires the stage's
 * DrawPoints to the dialog's Set_Up, so calling Points passes the stage's points into the dialog
 * before the name is typed and OK is pressed.
 */
using System.Windows.Forms;
using NUnit.Framework;

namespace Marbles.Tests
{
    [TestFixture]
    public class HighScoreTest
    {
        private static void Submit(int points, string name)
        {
            Stage stage = new Stage();
            stage.m_points = points;
            HighScore dialog = new HighScore(true);
            stage.DrawPoints = dialog.Set_Up;
            stage.Points();
            Ui.Find<TextBox>(dialog, "tbName").Text = name;
            Ui.Click(Ui.Find<GameButton>(dialog, "bok1"));
        }

        private static bool Listed(string points, string name)
        {
            foreach (Score s in new HighScore(false).scores)
                if (s.points == points && s.name == name)
                    return true;
            return false;
        }

        [Test]
        public void OkSubmitsTheScoreUnderTheTypedName()
        {
            Submit(200017, "Jan Nowak");

            Assert.IsTrue(Listed("200017", "Jan Nowak"));
        }

        [Test]
        public void EmptyNameSubmitsNothing()
        {
            Submit(200019, "");

            // Each test uses points of its own, so a score stored by another test cannot match
            // here.
            foreach (Score s in new HighScore(false).scores)
                Assert.AreNotEqual("200019", s.points);
        }
    }
}
