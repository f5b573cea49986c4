using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using NUnit.Framework;

namespace Marbles.Tests
{
    /// <summary>
    /// Starts the score server stand-in once for all tests and sends the game's requests to it
    /// as a proxy, as http_proxy does when the game is started.
    /// </summary>
    [SetUpFixture]
    public class ScoreServerSetup
    {
        [SetUp]
        public void StartServer()
        {
            TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            Thread server = new Thread(() => ScoreServer.Program.Main(new string[] { port.ToString() }));
            server.IsBackground = true;
            server.Start();
            Thread.Sleep(300);
            WebRequest.DefaultWebProxy = new WebProxy("127.0.0.1", port);
        }
    }

    /// <summary>
    /// Lays out a Stage's board for a test.
    /// </summary>
    static class Board
    {
        /// <summary>
        /// A fresh board with every cell empty and no line pending.
        /// </summary>
        public static Stage Empty()
        {
            Stage stage = new Stage();
            Clear(stage);
            return stage;
        }

        public static void Clear(Stage stage)
        {
            for (int x = 0; x < Stage.WIDTH; x++)
                for (int y = 0; y < Stage.HEIGHT; y++)
                {
                    stage.marbles[x, y].type = MarblesType.empty;
                    stage.marblesm[x, y] = Stage.EMPTY;
                }
        }

        public static void Put(Stage stage, int x, int y, MarblesType type)
        {
            Marble m = new Marble();
            m.type = type;
            Put(stage, x, y, m);
        }

        /// <summary>
        /// Places a piece as the game does: at its cell's pixels, and told to report to the stage
        /// when its move ends.
        /// </summary>
        public static void Put(Stage stage, int x, int y, Marble piece)
        {
            MethodInfo handler = typeof(Stage).GetMethod("Stage_JuzKoniec", BindingFlags.NonPublic | BindingFlags.Instance);
            piece.JuzKoniec += (Marble.Skonczylam)Delegate.CreateDelegate(typeof(Marble.Skonczylam), stage, handler);
            piece.currentx = x * Stage.SIZE;
            piece.currenty = y * Stage.SIZE;
            stage.marbles[x, y] = piece;
            stage.marblesm[x, y] = Stage.BUSY;
        }

        /// <summary>
        /// Fills every cell so that no two neighbours in any direction share a colour.
        /// </summary>
        public static void FillWithNoLine(Stage stage)
        {
            MarblesType[] colours = { MarblesType.gray, MarblesType.green, MarblesType.orange, MarblesType.pink,
                MarblesType.red, MarblesType.blue, MarblesType.yellow, MarblesType.brown };
            for (int x = 0; x < Stage.WIDTH; x++)
                for (int y = 0; y < Stage.HEIGHT; y++)
                    Put(stage, x, y, colours[(x + 2 * y) % 8]);
        }

        public static Bonus NewBonus(BonusType kind)
        {
            Bonus bonus = new Bonus();
            bonus.bonusType = kind;
            return bonus;
        }

        public static int Pieces(Stage stage)
        {
            return Stage.WIDTH * Stage.HEIGHT - stage.FreeCells();
        }

        /// <summary>
        /// Sends the piece at (x1, y1) to (x2, y2) as two clicks do, and ticks until it has landed.
        /// </summary>
        public static void Move(Stage stage, int x1, int y1, int x2, int y2)
        {
            stage.m_firstM = new System.Drawing.Point(x1, y1);
            stage.m_secondM = new System.Drawing.Point(x2, y2);
            stage.Update();
            for (int i = 0; i < 200 && stage.IsAnimation(); i++)
                stage.Update();
        }

        /// <summary>
        /// The preview holds plain marbles of these colours.
        /// </summary>
        public static void Preview(Stage stage, params MarblesType[] types)
        {
            stage.new_marbles.Clear();
            foreach (MarblesType t in types)
            {
                Marble m = new Marble();
                m.type = t;
                stage.new_marbles.Add(m);
            }
        }
    }

    /// <summary>
    /// Clicks and modal dialogs, as a user meets them.
    /// </summary>
    static class Ui
    {
        public static T Find<T>(Control parent, string name) where T : Control
        {
            return (T)parent.Controls.Find(name, true)[0];
        }

        public static void Click(Control c)
        {
            Raise(c, "OnClick", EventArgs.Empty);
        }

        public static void MouseClick(Control c, int x, int y)
        {
            Raise(c, "OnMouseClick", new MouseEventArgs(MouseButtons.Left, 1, x, y, 0));
        }

        private static void Raise(Control c, string method, EventArgs e)
        {
            typeof(Control).GetMethod(method, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(c, new object[] { e });
        }

        /// <summary>
        /// Runs act on each dialog of type T that opens while the returned watch is alive, and
        /// counts them.
        /// </summary>
        public static DialogWatch OnDialog<T>(Action<T> act) where T : Form
        {
            return new DialogWatch(f => act((T)f), typeof(T));
        }
    }

    class DialogWatch : IDisposable
    {
        public int Seen;
        private List<Form> m_handled = new List<Form>();
        private System.Windows.Forms.Timer m_timer = new System.Windows.Forms.Timer();

        public DialogWatch(Action<Form> act, Type type)
        {
            m_timer.Interval = 50;
            m_timer.Tick += delegate
            {
                foreach (Form f in Application.OpenForms)
                {
                    if (f.GetType() == type && f.Visible && !m_handled.Contains(f))
                    {
                        m_handled.Add(f);
                        Seen++;
                        act(f);
                        return;
                    }
                }
            };
            m_timer.Start();
        }

        public void Dispose()
        {
            m_timer.Dispose();
        }
    }
}
